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
            using (var c = new SqlConnection(SysConfig.ConnectionString))
            {
                c.Open();
                new SqlCommand("IF OBJECT_ID('CheckHouse_CheckResult') IS NOT NULL DROP TABLE CheckHouse_CheckResult", c).ExecuteNonQuery();
                new SqlCommand("IF OBJECT_ID('CheckHouse_CheckResultDetail') IS NOT NULL DROP TABLE CheckHouse_CheckResultDetail", c).ExecuteNonQuery();
                new SqlCommand("IF OBJECT_ID('CheckHouse_CheckClass') IS NOT NULL DROP TABLE CheckHouse_CheckClass", c).ExecuteNonQuery();
                new SqlCommand(@"CREATE TABLE CheckHouse_CheckClass (ID bigint IDENTITY(1,1) PRIMARY KEY, ClassName nvarchar(100), Type int)
INSERT INTO CheckHouse_CheckClass (ClassName, Type) VALUES (N'墙面', 0)
INSERT INTO CheckHouse_CheckClass (ClassName, Type) VALUES (N'门窗', 0)
CREATE TABLE CheckHouse_CheckResult (ID bigint IDENTITY(1,1) PRIMARY KEY, CheckPlanDetailID bigint, HouseID bigint, Title nvarchar(200), Result varchar(50), UpdateUserID bigint, UpdateDate datetime)
CREATE TABLE CheckHouse_CheckResultDetail (ID bigint IDENTITY(1,1) PRIMARY KEY, CheckResultID bigint, CheckClassID bigint, Result varchar(50), Remark nvarchar(500), Import int,
 CreateUserID bigint, CreateDate datetime, UpdateUserID bigint, UpdateDate datetime)
INSERT INTO CheckHouse_CheckResult (CheckPlanDetailID, HouseID, Title) VALUES (1, 1, N'验房')", c).ExecuteNonQuery();
            }
        }

        private static string ParentResult()
        {
            DataTable dt = new DataTable();
            DataSource.Query("select Result from CheckHouse_CheckResult where ID=1", null, dt);
            return dt.Rows[0]["Result"].ToString();
        }

        [Fact]
        public void OneFailedDetailFailsTheCheckResultUntilItIsMended()
        {
            var detail = new CCheckResultDetail();
            var passed = new CCheckResultDetailBase { CheckResultID = "1", CheckClassID = "1", Result = "1", UpdateUserID = "1", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            var failed = new CCheckResultDetailBase { CheckResultID = "1", CheckClassID = "2", Result = "0", UpdateUserID = "1", CreateDate = DateTime.Now, UpdateDate = DateTime.Now };
            int id;
            detail.Add(passed, out id);
            detail.Add(failed, out id);
            detail.SetParentResult(failed);
            Assert.Equal("0", ParentResult());

            failed.ID = id.ToString();
            failed.Result = "1";
            detail.Update(failed);
            detail.SetParentResult(failed);
            Assert.Equal("1", ParentResult());
            Assert.Equal("门窗", detail.LoadCheckResultDetail(id).ClassName);
        }
    }
}
