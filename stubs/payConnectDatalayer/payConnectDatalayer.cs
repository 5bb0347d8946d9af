// Stand-in for the POS maker's data layer (payConnectDatalayer.dll), which can't be had.
// The POS's SQL Server can't run here: queries go to PostgreSQL through Npgsql, with the
// connection settings from POS_DB_CONNECTION (default: this machine's server) and the
// database named by the caller. T-SQL's leading "TOP n" becomes a trailing "LIMIT n".
using System;
using System.Text.RegularExpressions;
using Npgsql;

namespace payConnectDatalayer
{
    public class payConnectDatalayer
    {
        public string baseDbName { get; set; }
        public string AudDbName { get; set; }

        public payConnectDatalayer(string productName, bool isClientOffline)
        {
            if (productName == "RPOS7")
            {
                baseDbName = "RPOS7";
                AudDbName = "MedAudDBRPOS7";
            }
            else if (productName == "RPOS6")
            {
                baseDbName = "medishopdb";
                AudDbName = "rposauditdb";
            }
            else
            {
                baseDbName = "RayMedi";
                AudDbName = "MedAudDBDE";
            }
        }

        public string getValueFromTbl(string query, string dbName, bool isClientOffline)
        {
            Match top = Regex.Match(query, @"^\s*select\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
                query = "select " + query.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            string settings = Environment.GetEnvironmentVariable("POS_DB_CONNECTION") ?? "Host=localhost;Username=postgres;Password=postgres";
            using (NpgsqlConnection conn = new NpgsqlConnection(settings + ";Database=" + dbName))
            using (NpgsqlCommand cmd = new NpgsqlCommand(query, conn))
            {
                conn.Open();
                object value = cmd.ExecuteScalar();
                return value == null || value is DBNull ? "" : value.ToString();
            }
        }
    }
}
