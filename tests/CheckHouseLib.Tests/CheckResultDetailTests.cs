/*
 * Integration test against a local SQL Server. The constructor makes sure the database is up,
 * loads the settings and resets check result 9001. The test adds a passed and a failed detail and
 * lets SetParentResult derive the parent's result. It then mends the failed detail and checks the
 * result and the class name again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using BelleRia;
using BelleRia.Base;
using NewSee.CheckHouseLib;
using Xunit;

namespace CheckHouseLib.Tests
{
    // A check result is failed ('0') while one of its details is failed, passed ('1') otherwise:
    // CCheckResultDetail.Add / Update write the details, SetParentResult sets the result.
    public class CheckResultDetailTests
    {
        public CheckResultDetailTests()
        {
            // Walks up the parent folders from the test output folder until the database start
            // script is found.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs/SqlServer/start-db.sh"))) dir = Path.GetDirectoryName(dir);
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs/SqlServer/start-db.sh") + "\" ensure")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                // Both streams are read before WaitForExit, so their text is available for the
                // error message.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("start-db.sh failed: " + output);
            }
            // Settings are loaded only after the database is up and before the connection string
            // is read below.
            SysConfig.OnApplicationStart(AppDomain.CurrentDomain.BaseDirectory);
            using (var c = new SqlConnection(SysConfig.ConnectionString))
            {
                // Details are deleted before their result. IDENTITY_INSERT lets the fixed ID 9001
                // be inserted again on every run.
                c.Open();
                // the schema's tables (WebRoot/src/App_Data; check classes 1 墙面 and 2 门窗 are seeded); this test's result 9001
                new SqlCommand(@"DELETE FROM CheckHouse_CheckResultDetail WHERE CheckResultID = 9001
DELETE FROM CheckHouse_CheckResult WHERE ID = 9001
SET IDENTITY_INSERT CheckHouse_CheckResult ON
INSERT INTO CheckHouse_CheckResult (ID, CheckPlanDetailID, HouseID, Title) VALUES (9001, 1, 1, N'验房')
SET IDENTITY_INSERT CheckHouse_CheckResult OFF", c).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads result 9001's Result column as text; a database null would give an empty string.
        /// </summary>
        private static string ParentResult()
        {
            DataTable dt = new DataTable();
            DataSource.Query("select Result from CheckHouse_CheckResult where ID=9001", null, dt);
            return dt.Rows[0]["Result"].ToString();
        }

        [Fact]
        public void OneFailedDetailFailsTheCheckResultUntilItIsMended()
        {
            var detail = new CCheckResultDetail();
            var passed = new CCheckResultDetailBase { CheckResultID = "9001", CheckClassID = "1", Result = "1", UpdateUserID = "1", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            var failed = new CCheckResultDetailBase { CheckResultID = "9001", CheckClassID = "2", Result = "0", UpdateUserID = "1", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            int id;
            detail.Add(passed, out id);
            detail.Add(failed, out id);
            // One detail is '0', so the parent becomes '0'.
            detail.SetParentResult(failed);
            Assert.Equal("0", ParentResult());

            // id still holds the value from the second Add, which is the failed detail's row.
            failed.ID = id.ToString();
            failed.Result = "1";
            detail.Update(failed);
            // All details are now '1', so the parent becomes '1'.
            detail.SetParentResult(failed);
            Assert.Equal("1", ParentResult());
            // The loaded detail carries the name of its class 2.
            Assert.Equal("门窗", detail.LoadCheckResultDetail(id).ClassName);
        }
    }
}
