/*
 * Maps a product name to three database names and runs single-value queries against one of them.
 * fetchData chooses the database by type and opens a new connection on each call to a named SQL
 * Server instance on the local machine. It returns the first column of the first row as text.
 */
using System;
using System.Data.SqlClient;


namespace Paytm
{
    public class SQLModel
    {
        public string connectionString { get; set; }

        public string baseDbName { get; set; }
        public string TracDbName { get; set; }
        public string AudDbName { get; set; }
        public string productName { get; set; }
        /// <summary>
        /// "RPOS7" and "RPOS6" get their own database names; any other value, including null, falls
        /// back to the third set.
        /// </summary>
        public SQLModel(string productName)
        {
            this.productName = productName;
            if (productName == "RPOS7")
            {
                baseDbName = "RPOS7";
                TracDbName = "RPOS7TracDB";
                AudDbName = "MedAudDBRPOS7";
            }
            else if (productName == "RPOS6")
            {
                baseDbName = "medishopdb";
                TracDbName = "RPOSTracDB";
                AudDbName = "rposauditdb";
            }
            else
            { 
                baseDbName = "RayMedi";
                TracDbName = "DETRACDB";
                AudDbName = "MedAudDBDE";
            }
        }
        public string fetchData(string query, string type)
        {
            try
            {
                string dbname = "";
                // Only "base" and "trac" are matched; any other type, null included, selects the
                // audit database. Example: new SQLModel("RPOS6").fetchData(q, "trac") queries
                // RPOSTracDB.
                if (type == "base")
                {
                    dbname = baseDbName;
                }
                else if (type == "trac")
                {
                    dbname = TracDbName;
                }
                else
                {
                    dbname = AudDbName;
                }
                // Rebuilt on every call, so connectionString always reflects the database queried
                // last.
                connectionString = "Data Source=.\\solbenia;Initial Catalog=" + dbname + ";User id=sa;Password=<password>;";

                using (SqlConnection conn = new SqlConnection(connectionString))
                using (SqlCommand cmd = new SqlCommand(query, conn))
                {
                    conn.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // Returns on the first row; a DBNull value becomes an empty string.
                        while (dr.Read())
                        {
                            return dr[0].ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Connection and query errors are rethrown to the caller.
                throw;
            }
            // Reached only when the query returns no rows.
            return "";
        }
    }
}
