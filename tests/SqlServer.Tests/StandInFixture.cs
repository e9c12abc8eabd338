using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using BelleRia.Base;
using Xunit;

namespace SqlServer.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer/start-db.sh ensure) unless it runs already,
    /// reads the database settings as the site does (SysConfig, from this project's App.config), and
    /// makes the table and the procedure the tests read.
    /// </summary>
    public class StandInFixture
    {
        public StandInFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs/SqlServer/start-db.sh"))) dir = Path.GetDirectoryName(dir);
            if (dir == null) throw new InvalidOperationException("stubs/SqlServer/start-db.sh not found above " + AppDomain.CurrentDomain.BaseDirectory);
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs/SqlServer/start-db.sh") + "\" ensure")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("start-db.sh failed: " + output);
            }

            SysConfig.OnApplicationStart(AppDomain.CurrentDomain.BaseDirectory);
            ConnectionString = SysConfig.ConnectionString;
            using (var c = new SqlConnection(ConnectionString))
            {
                c.Open();
                new SqlCommand(@"IF OBJECT_ID('SqlServerTest_Item') IS NOT NULL DROP TABLE SqlServerTest_Item
CREATE TABLE SqlServerTest_Item (ID int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(50), Amount decimal(18,2))
INSERT INTO SqlServerTest_Item (Name, Amount) VALUES (N'甲', 10.5)
INSERT INTO SqlServerTest_Item (Name, Amount) VALUES (N'乙', 20)
INSERT INTO SqlServerTest_Item (Name, Amount) VALUES (N'丙', 30.25)
CREATE OR REPLACE FUNCTION SqlServerTest_GetItems(MinAmount numeric, OUT Total integer, OUT Items refcursor, OUT ReturnValue integer) AS $$
BEGIN
  SELECT count(*) INTO Total FROM SqlServerTest_Item WHERE Amount >= MinAmount;
  OPEN Items FOR SELECT ID, Name, Amount FROM SqlServerTest_Item WHERE Amount >= MinAmount ORDER BY ID;
  ReturnValue := 1;
END $$ LANGUAGE plpgsql", c).ExecuteNonQuery();
            }
        }

        /// <summary>The connection string as SysConfig reads it (the site's web.config setting).</summary>
        public string ConnectionString { get; private set; }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture> { }
}
