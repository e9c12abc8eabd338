using System.Data;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace SqlServer.Tests
{
    /// <summary>BelleRia's own data access (DataSource / Database, ParameterList) on the stand-in, with the site's settings.</summary>
    [Collection("stand-in")]
    public class BelleRiaDataTests
    {
        public BelleRiaDataTests(StandInFixture db) { }

        [Fact]
        public void QueryWithNolockAndTop()
        {
            var param = new ParameterList();
            param.addParameter("@Min", SqlDbType.Decimal, 0, 15m);
            var dt = new DataTable();
            ReturnCode rc = DataSource.Query("SELECT TOP 1 ID, Name FROM SqlServerTest_Item WITH(NOLOCK) WHERE Amount > @Min ORDER BY ID", param, dt);
            Assert.Equal(100, rc.Code);
            Assert.Single(dt.Rows);
            Assert.Equal("乙", dt.Rows[0]["Name"]);
        }

        [Fact]
        public void RunProcWithOutputParameterAndResultSet()
        {
            var param = new ParameterList();
            param.addParameter("@MinAmount", SqlDbType.Decimal, 0, 10m);
            param.addParameter("@Total", SqlDbType.Int, 4);
            var dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SqlServerTest_GetItems", param, dt);
            Assert.Equal(1, rc.Code);
            Assert.Equal(3, param.getParameter(1).Value);
            Assert.Equal(3, dt.Rows.Count);
            Assert.Equal("甲", dt.Rows[0]["Name"]);
        }

        [Fact]
        public void BadStatementGivesTheErrorCodeAndMessage()
        {
            var dt = new DataTable();
            ReturnCode rc = DataSource.Query("SELECT Name FROM SqlServerTest_Missing WITH(NOLOCK)", new ParameterList(), dt);
            Assert.Equal(-110, rc.Code);
            Assert.Contains("sqlservertest_missing", rc.Summary);
        }
    }
}
