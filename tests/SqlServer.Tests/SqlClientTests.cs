using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace SqlServer.Tests
{
    /// <summary>T-SQL through System.Data.SqlClient against the stand-in.</summary>
    [Collection("stand-in")]
    public class SqlClientTests
    {
        readonly StandInFixture db;
        public SqlClientTests(StandInFixture db) { this.db = db; }

        DataTable Fill(SqlCommand cmd)
        {
            var dt = new DataTable();
            new SqlDataAdapter(cmd).Fill(dt);
            return dt;
        }

        [Fact]
        public void ParameterisedSelectWithNolockAndTop()
        {
            using (var c = new SqlConnection(db.ConnectionString))
            {
                var cmd = new SqlCommand("SELECT TOP 2 [ID], Name, ISNULL(Amount, 0) AS Amount FROM dbo.SqlServerTest_Item WITH(NOLOCK) WHERE Amount > @Min ORDER BY Amount DESC", c);
                cmd.Parameters.Add("@Min", SqlDbType.Decimal).Value = 5m;
                DataTable dt = Fill(cmd);
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal("丙", dt.Rows[0]["Name"]);
                Assert.Equal(30.25m, dt.Rows[0]["Amount"]);
                Assert.Equal("乙", dt.Rows[1]["Name"]);
            }
        }

        [Fact]
        public void BatchWithDeclareAndSelectAssignment()
        {
            using (var c = new SqlConnection(db.ConnectionString))
            {
                var cmd = new SqlCommand(@"DECLARE @Total decimal(18,2), @Count int
SELECT @Total = SUM(Amount), @Count = COUNT(*) FROM SqlServerTest_Item WITH(NOLOCK) WHERE Name <> @Skip
IF @Count > 1
BEGIN
    SET @Total = @Total + 1
END
SELECT @Count AS Cnt, @Total AS Total", c);
                cmd.Parameters.Add("@Skip", SqlDbType.NVarChar, 50).Value = "甲";
                DataTable dt = Fill(cmd);
                Assert.Equal(2, dt.Rows[0]["Cnt"]);
                Assert.Equal(51.25m, dt.Rows[0]["Total"]);
            }
        }

        [Fact]
        public void StoredProcedureWithOutputParameterAndResultSet()
        {
            using (var c = new SqlConnection(db.ConnectionString))
            {
                var cmd = new SqlCommand("SqlServerTest_GetItems", c) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.Add("@MinAmount", SqlDbType.Decimal).Value = 15m;
                cmd.Parameters.Add("@Total", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("ReturnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                DataTable dt = Fill(cmd);
                Assert.Equal(2, cmd.Parameters["@Total"].Value);
                Assert.Equal(1, cmd.Parameters["ReturnValue"].Value);
                Assert.Equal(new object[] { "乙", "丙" }, new[] { dt.Rows[0]["Name"], dt.Rows[1]["Name"] });
            }
        }

        [Fact]
        public void BadStatementComesBackAsSqlException()
        {
            using (var c = new SqlConnection(db.ConnectionString))
            {
                c.Open();
                var ex = Assert.Throws<SqlException>(() => new SqlCommand("SELECT Name FROM SqlServerTest_Missing", c).ExecuteScalar());
                Assert.Equal(208, ex.Number);
                Assert.Contains("sqlservertest_missing", ex.Message);
                // the connection stays usable after the error
                Assert.Equal(3, new SqlCommand("SELECT COUNT(*) FROM SqlServerTest_Item", c).ExecuteScalar());
            }
        }
    }
}
