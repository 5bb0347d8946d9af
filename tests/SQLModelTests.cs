/*
 * Checks that fetchData lets the SqlException from an unreachable SQL Server propagate instead of
 * returning an empty result.
 */
using System.Data.SqlClient;
using Xunit;

namespace Paytm.Tests
{
    public class SQLModelTests
    {
        [Fact]
        public void FetchData_WithNoSqlServerReachable_ThrowsInsteadOfReturningEmpty()
        {
            Assert.Throws<SqlException>(() => new SQLModel("RPOS7").fetchData("select 1", "base"));
        }
    }
}
