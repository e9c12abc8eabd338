/*
 * Integration test of CCheckResultDetailRecode against the local SQL Server. It clears detail
 * 18018's records, adds a type 4 problem and points the problem's ipadId at its own new ID. It
 * then adds a type 0 note whose ipadParentId is that ID and checks listing and lookups. Finally it
 * edits the problem and deletes both rows with one condition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BelleRia.Base;
using NewSee.CheckHouseLib;
using Xunit;

namespace CheckHouseLib.Tests
{
    // CheckHouseManagement/Check ResultRecodeAdd and ResultAdd: a problem record (type 4) and its note (type 0, child of it
    // by ipadParentId) are added, listed under their result detail, edited, and deleted together.
    public class ResultRecodeJobTests
    {
        public ResultRecodeJobTests()
        {
            // Walks up to the start script and runs it with "ensure", failing with its output on a
            // nonzero exit. The settings are loaded only once the database is up.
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

        [Fact]
        public void ProblemRecordAndItsNoteAreAddedListedEditedAndDeletedTogether()
        {
            var recode = new CCheckResultDetailRecode();
            // Clearing first means the Single and Empty checks below do not depend on earlier
            // runs.
            recode.Delete("where CheckResultDetailID=18018");
            var problem = new CCheckResultDetailRecodeBase
            {
                CheckResultDetailID = "18018", Type = "4", Content = "窗框变形", Remark = "主卧", AssistName = "需更换",
                ipadId = "0", ipadParentId = "0", OrderID = "0", AssistID = "0", ipadLinkId = "0",
                CreateUserID = "1", UpdateUserID = "1", CreateDate = DateTime.Now, UpdateDate = DateTime.Now
            };
            int id;
            recode.Add(problem, out id);
            Assert.True(id > 0);
            // The problem refers to itself through ipadId. Update is needed because the ID is
            // known only after Add.
            problem.ID = problem.ipadId = id.ToString();
            recode.Update(problem);
            // The same object is reused as the note, whose parent is the problem; Add stores it as
            // a new row, with its ID returned in noteId.
            problem.ipadParentId = id.ToString();
            problem.Type = "0";
            problem.Content = problem.AssistName;
            int noteId;
            recode.Add(problem, out noteId);

            // Only the type 4 row matches, so the note is not counted.
            List<CCheckResultDetailRecodeBase> problems = recode.List(" where type='4' and CheckResultDetailID=18018");
            Assert.Single(problems);
            Assert.Equal("主卧", problems[0].Remark);
            Assert.Equal(id.ToString(), problems[0].ipadId);
            Assert.Equal(id.ToString(), recode.QueryByID(noteId).ipadParentId);

            CCheckResultDetailRecodeBase edited = recode.QueryByID(id);
            edited.Content = "窗框变形严重";
            recode.Update(edited);
            Assert.Equal("窗框变形严重", recode.QueryByID(id).Content);

            // One condition removes the problem and every note whose ipadParentId is its ID.
            Assert.True(recode.Delete("where (ID = " + id + " or ipadParentId=" + id + ")"));
            Assert.Empty(recode.List(" where CheckResultDetailID=18018"));
        }
    }
}
