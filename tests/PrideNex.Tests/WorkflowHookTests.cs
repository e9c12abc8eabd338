/*
 * Runs the engine example's process hooks through Engine.Run against a live database and checks
 * the rows they leave behind. WorkflowDatabase is the shared xUnit collection fixture: its
 * constructor runs start-db.sh ensure, then loads the site's settings, so each class in the
 * "workflow database" collection starts only once the database is ready. Scalar handles all the
 * seeding and reading the tests do. Form builds the XForm document that some hook calls receive.
 * Each test seeds BPMInstTasks and form rows first, then runs approve, reject, delete or save, and
 * asserts on the status columns afterwards.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using BPMEngineExample;
using Xunit;

namespace PrideNex.Tests
{
    /// <summary>Starts the database stand-in (start-db.sh ensure) and reads the site's database settings (App.config).</summary>
    public class WorkflowDatabase
    {
        public WorkflowDatabase()
        {
            // Walks up from the test binaries' folder until a folder holds
            // stubs/SqlServer/start-db.sh. If no folder does, dir ends as null and Path.Combine
            // throws.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs/SqlServer/start-db.sh"))) dir = Path.GetDirectoryName(dir);
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs/SqlServer/start-db.sh") + "\" ensure")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                // Reads both streams before waiting, so a failing run can report everything the
                // script printed.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A non-zero exit fails the fixture, and with it every test in the collection,
                // carrying the script's output as the message.
                if (p.ExitCode != 0) throw new InvalidOperationException("start-db.sh failed: " + output);
            }
            // Runs only after the script succeeds, so the DataSource queries that tests and hooks
            // make find the database up.
            SysConfig.OnApplicationStart(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>Runs T-SQL with parameters @p0, @p1, ... and gives the first column of its first row.</summary>
        public static object Scalar(string sql, params object[] values)
        {
            // Parameters are named by position: Scalar("... @p0, @p1", task1, first) binds task1
            // to @p0 and first to @p1.
            var pl = new ParameterList();
            for (int i = 0; i < values.Length; i++) pl.addParameter("@p" + i, values[i]);
            var dt = new DataTable();
            // Any result code other than 100 fails the test right here, so a bad seed statement
            // stops at its own line instead of surfacing as a wrong status later.
            Assert.Equal(100, DataSource.Query(sql, pl, dt).Code);
            // Gives null when no row comes back, which is why the seed statements end with SELECT
            // 1 or SELECT SCOPE_IDENTITY(). A NULL cell comes back as DBNull.Value, not null.
            return dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
        }

        /// <summary>
        /// fields are name/value pairs: each even index is an element name and the next index holds
        /// its text. Form("T", "A", "1") gives
        /// &lt;XForm&gt;&lt;FormData&gt;&lt;T&gt;&lt;A&gt;1&lt;/A&gt;&lt;/T&gt;&lt;/FormData&gt;&lt;/XForm&gt;.
        /// An odd count throws on the last name, and values are inserted unescaped, so a &lt; in
        /// one makes LoadXml throw.
        /// </summary>
        public static XmlDocument Form(string table, params string[] fields)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<XForm><FormData><" + table + ">" + string.Concat(fields.Select((f, i) => i % 2 == 0 ? "<" + f + ">" + fields[i + 1] + "</" + f + ">" : ""))
                + "</" + table + "></FormData></XForm>");
            return doc;
        }
    }

    /// <summary>
    /// Ties the collection name to the fixture, so xUnit builds one WorkflowDatabase for every
    /// class tagged with it and runs those classes one after another, not in parallel.
    /// </summary>
    [CollectionDefinition("workflow database")]
    public class WorkflowDatabaseCollection : ICollectionFixture<WorkflowDatabase> { }

    /// <summary>Process hooks run by the engine's example in the engine's order, against the database stand-in.</summary>
    [Collection("workflow database")]
    public class WorkflowHookTests
    {
        /// <summary>
        /// Taking the fixture as a parameter is what makes xUnit start the database before these
        /// tests run; the instance itself is not used.
        /// </summary>
        public WorkflowHookTests(WorkflowDatabase db) { }

        [Fact]
        public void HrSalaryConfirmationFollowsItsTaskFromSubmissionToApprovalAndRejection()
        {
            // One batch with two details, each linked to its own task through
            // HR_Salary_GrantConfirm_Process, so approving one and rejecting the other can be
            // checked separately.
            long batch = Convert.ToInt64(WorkflowDatabase.Scalar(@"INSERT INTO HR_Salary_GrantConfirm (GrantMonth, Title) VALUES ('2026-11', @p0)
SELECT SCOPE_IDENTITY()", "十一月工资"));
            long first = Convert.ToInt64(WorkflowDatabase.Scalar("INSERT INTO HR_Salary_GrantConfirm_Detail (GrantConfirmID, UserID, Amount) VALUES (@p0, 1, 5000) SELECT SCOPE_IDENTITY()", batch));
            long second = Convert.ToInt64(WorkflowDatabase.Scalar("INSERT INTO HR_Salary_GrantConfirm_Detail (GrantConfirmID, UserID, Amount) VALUES (@p0, 2, 6000) SELECT SCOPE_IDENTITY()", batch));
            int task1 = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, State) VALUES (@p0, 'Running') SELECT SCOPE_IDENTITY()", "工资发放确认"));
            int task2 = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, State) VALUES (@p0, 'Running') SELECT SCOPE_IDENTITY()", "工资发放确认"));
            WorkflowDatabase.Scalar("INSERT INTO HR_Salary_GrantConfirm_Process (TaskID, GrantConfirmDetailID) VALUES (@p0, @p1), (@p2, @p3) SELECT 1", task1, first, task2, second);
            // TaskStatus values used below: 1 in approval, 2 approved, 3 rejected, 0 after
            // deletion.
            Func<long, object> status = id => WorkflowDatabase.Scalar("SELECT TaskStatus FROM HR_Salary_GrantConfirm_Detail WHERE ID = @p0", id);

            // submitted: the detail joins its task and is in approval
            var calls = Engine.Run(Engine.Create("PrideNex.Process.SalaryGrantConfirm", task1, 1), "approve", "Post", false, true,
                WorkflowDatabase.Form("HR_Salary_GrantConfirm_Process", "GrantConfirmDetailID", first.ToString(), "StepFlag", "1"));
            // A submission runs exactly these three hooks, in this order.
            Assert.Equal(new[] { "BeforeStepApproved", "DoCustomBusiness", "StepBtachApproved" }, calls.Select(c => c.Hook));
            // These asserts compare boxed values, so they hold only when the column reads back as
            // the same integer type as the expected value.
            Assert.Equal(1, status(first));
            Assert.Equal(task1, WorkflowDatabase.Scalar("SELECT TaskID FROM HR_Salary_GrantConfirm_Detail WHERE ID = @p0", first));

            // the last step (StepFlag 2) approves it and counts the batch's confirmed details
            Engine.Run(Engine.Create("PrideNex.Process.SalaryGrantConfirm", task1, 2), "approve", "Process", true, true,
                WorkflowDatabase.Form("HR_Salary_GrantConfirm_Process", "StepFlag", "2"));
            // After the last step the first detail is approved.
            Assert.Equal(2, status(first));
            // One of the two details is confirmed, so ConfirmCount is 1 and UnConfirmCount is 1.
            Assert.Equal(1, WorkflowDatabase.Scalar("SELECT ConfirmCount FROM HR_Salary_GrantConfirm WHERE ID = @p0", batch));
            Assert.Equal(1, WorkflowDatabase.Scalar("SELECT UnConfirmCount FROM HR_Salary_GrantConfirm WHERE ID = @p0", batch));

            // the other detail's task is rejected, then deleted
            Assert.Equal("", Engine.Run(Engine.Create("PrideNex.Process.SalaryGrantConfirm", task2, 1), "reject").Last().Result);
            // The rejected detail gets status 3.
            Assert.Equal(3, status(second));
            Engine.Run(Engine.Create("PrideNex.Process.SalaryGrantConfirm", task2, 1), "delete");
            // Deleting the task returns its detail to status 0.
            Assert.Equal(0, status(second));
        }

        [Fact]
        public void OaWorkContactCarbonCopyStepIsClosedOnSaveAndMeetingWithoutItsFormIsRefused()
        {
            // The process name picks the hook the engine runs.
            int task = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, State) VALUES (@p0, 'Running') SELECT SCOPE_IDENTITY()", "工作联系单"));
            // A step on the carbon-copy node owned by admin, which the save hook is expected to
            // close.
            int step = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstProcSteps (TaskID, ProcessName, NodeName, OwnerAccount) VALUES (@p0, @p1, @p2, 'admin') SELECT SCOPE_IDENTITY()",
                task, "工作联系单", "抄送部门处理"));

            // A save runs a single hook, hence Single().
            var calls = Engine.Run(Engine.Create("PrideNex.Process.WorkContact", task, step), "save");
            Assert.Equal("", calls.Single().Result);
            // The step now has a FinishAt time.
            Assert.NotNull(WorkflowDatabase.Scalar("SELECT FinishAt FROM BPMInstProcSteps WHERE StepID = @p0", step));
            // A routing row points into the step with FromStepID -1.
            Assert.Equal(-1, WorkflowDatabase.Scalar("SELECT FromStepID FROM BPMInstRouting WHERE ToStepID = @p0", step));

            // a meeting task whose form row is missing: the check before approval refuses with the code's message
            calls = Engine.Run(Engine.Create("PrideNex.Process.OA.Meeting", task + 100000, 1), "approve", "Process");
            // Only an error entry is returned: the check refuses before any of the approve hooks
            // run.
            Assert.Equal(new[] { "error" }, calls.Select(c => c.Hook));
            // The message is the hook's own text, with no leading "-".
            Assert.Equal("更新数据失败，找不到对应的流程信息。", calls[0].Result);
        }
    }
}
