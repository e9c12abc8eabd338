/*
 * Checks that ServersType.DepSelect lists service types in tree order with layer-based
 * indentation. Before each test the constructor ensures the SQL Server database is up and loads
 * configuration. The test inserts a three-level chain, where each FatherID holds the parent's ID
 * as text and the root's FatherID is empty. It then looks for the chain in the filled drop-down
 * list.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Web.UI.WebControls;
using BelleRia.Base;
using Xunit;

namespace ServiceLib.Tests
{
    // The service-type drop-down (ServersType.DepSelect) over SR_ServiceType on the SQL Server stand-in.
    public class ServersTypeTests
    {
        public ServersTypeTests()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs/SqlServer/start-db.sh"))) dir = Path.GetDirectoryName(dir);
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs/SqlServer/start-db.sh") + "\" ensure")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("start-db.sh failed: " + output);
            }
            SysConfig.OnApplicationStart(AppDomain.CurrentDomain.BaseDirectory);
        }

        // Each type is listed right after its parent, indented one "--" a layer.
        [Fact]
        public void DepSelect_ListsEachTypeUnderItsParent()
        {
            // The delete and the three inserts run as one batch on a direct connection, with
            // SCOPE_IDENTITY feeding each child's FatherID.
            using (var c = new SqlConnection(SysConfig.ConnectionString))
            {
                c.Open();
                // this test's three types, left from an earlier run, go first
                new SqlCommand(@"DELETE FROM SR_ServiceType WHERE ServiceTypeName LIKE 'DepSelect-%'
DECLARE @a bigint, @b bigint
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, LayerID, OrderID) VALUES ('DepSelect-A', '', 1, 99)
SET @a = SCOPE_IDENTITY()
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, LayerID, OrderID) VALUES ('DepSelect-B', CONVERT(varchar(20), @a), 2, 1)
SET @b = SCOPE_IDENTITY()
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, LayerID, OrderID) VALUES ('DepSelect-C', CONVERT(varchar(20), @b), 3, 1)", c).ExecuteNonQuery();
            }

            DropDownList ddl = new DropDownList();
            new ServersType().DepSelect(ddl, "");
            // Other types may already be in the list, so positions are counted from DepSelect-A.
            int a = ddl.Items.IndexOf(ddl.Items.FindByText("DepSelect-A"));
            Assert.True(a >= 0);
            // B at layer 2 gets two dashes and C at layer 3 gets four, each directly after its
            // parent.
            Assert.Equal("--DepSelect-B", ddl.Items[a + 1].Text);
            Assert.Equal("----DepSelect-C", ddl.Items[a + 2].Text);
        }
    }
}
