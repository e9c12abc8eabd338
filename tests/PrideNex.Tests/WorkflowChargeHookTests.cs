using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using BPMEngineExample;
using Xunit;

namespace PrideNex.Tests
{
    /// <summary>
    /// The charges group of process hooks run by the engine's example in the engine's order. The hooks read the operator from
    /// the site's session (HttpContext.Current.Session["UserID"]), so each call is made inside a request of the site as the
    /// engine's call reaches it.
    /// </summary>
    [Collection("workflow database")]
    public class WorkflowChargeHookTests
    {
        public WorkflowChargeHookTests(WorkflowDatabase db) { }

        static T InRequest<T>(Func<T> call)
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            var context = new HttpContext(new HttpRequest("BPMService.asmx", "http://127.0.0.1/BPMService.asmx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("bpm", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["UserID"] = 1;
            HttpContext.Current = context;
            try { return call(); }
            finally { HttpContext.Current = null; }
        }

        static int Task(string serial)
        {
            int task = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, SerialNum, State) VALUES (@p0, @p1, 'Running') SELECT SCOPE_IDENTITY()",
                "应收款调整流程", serial));
            // the engine's form saves the process row and the batch it carries (the DefGuid merged on the page)
            WorkflowDatabase.Scalar("INSERT INTO Wygl_BPM_ShouldChargeModify (TaskID, UserID) VALUES (@p0, 1) INSERT INTO Wygl_BPM_ShouldChargeModifyInfo (TaskID, DefGuid) VALUES (@p0, @p1) SELECT 1",
                task.ToString(), serial);
            return task;
        }

        [Fact]
        public void ReceivableAdjustmentIsBookedOnApprovalAndFreedOnRejectionAndDeletion()
        {
            long house = Convert.ToInt64(WorkflowDatabase.Scalar("INSERT INTO CRM_HouseInfo (HouseName) VALUES (@p0) SELECT SCOPE_IDENTITY()", "调整1-101"));
            long detail = Convert.ToInt64(WorkflowDatabase.Scalar(@"INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ShouldCharge, ActualChargeSum, LackChargeSum)
VALUES (@p0, 1, 100, 100, 100) SELECT SCOPE_IDENTITY()", house));
            string serial = "TZ" + detail, serial2 = "TZB" + detail;
            // the page's merge (ShouldChargeModifyForBPMEmpty, MergeSelct): 30 off the receivable, under the batch's DefGuid
            WorkflowDatabase.Scalar("EXEC Charge_ShouldChargeModify_SelectMerge @ItemInfo = @p0, @DefGuid = @p1, @UserID = 1", detail + "∝30", serial);
            WorkflowDatabase.Scalar("EXEC Charge_ShouldChargeModify_SelectMerge @ItemInfo = @p0, @DefGuid = @p1, @UserID = 1", detail + "∝10", serial2);
            int task = Task(serial), task2 = Task(serial2);
            Func<int, string, object> form = (t, col) => WorkflowDatabase.Scalar("SELECT " + col + " FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @p0", t.ToString());

            // submitted: the batch takes the task, the form is in approval with its totals and serial number
            var calls = InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeModify", task, 1), "approve"));
            Assert.Equal(new[] { "BeforeStepApproved", "DoCustomBusiness", "StepBtachApproved" }, calls.Select(c => c.Hook));
            Assert.Equal("", calls.Last().Result);
            Assert.Equal(1, form(task, "IsSubmitCheck"));
            Assert.Equal(serial, form(task, "Number"));
            Assert.Equal(30m, Convert.ToDecimal(form(task, "TotalModifyAmount")));
            Assert.Equal(task.ToString(), WorkflowDatabase.Scalar("SELECT TaskID FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE DefGuid = @p0", serial));

            // the last step books the adjustment once
            InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeModify", task, 2), "approve", "Process", true));
            Assert.Equal(3, form(task, "IsSubmitCheck"));
            Assert.Equal(70m, Convert.ToDecimal(WorkflowDatabase.Scalar("SELECT LackChargeSum FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @p0", detail)));
            Assert.Equal("成功", WorkflowDatabase.Scalar("SELECT ErrorMsg FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE DefGuid = @p0", serial));

            // an approved adjustment can't be deleted: the check before the delete stops it with the procedure's message
            calls = InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeModify", task, 2), "delete"));
            Assert.Equal(new[] { "error" }, calls.Select(c => c.Hook));
            Assert.Equal("-应收款调整流程已审批通过，不能删除", calls[0].Result);   // ReturnCode keeps a summary with a leading "-"

            // the second adjustment is rejected (state 2), then deleted (cancelled); the receivable is untouched
            Assert.Equal("", InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeModify", task2, 1), "reject")).Last().Result);
            Assert.Equal(2, form(task2, "IsSubmitCheck"));
            Assert.Equal("", InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeModify", task2, 1), "delete")).Last().Result);
            Assert.Equal(1, form(task2, "IsCanceled"));
            Assert.Equal(70m, Convert.ToDecimal(WorkflowDatabase.Scalar("SELECT LackChargeSum FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @p0", detail)));
        }

        [Fact]
        public void DiscountStepStopsWithTheProcedureMessageWhenTheProcedureRefusesIt()
        {
            Func<object> newTask = () => WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, State) VALUES (@p0, 'Running') SELECT SCOPE_IDENTITY()", "应收数减免申请");
            int task = Convert.ToInt32(newTask()), lost = Convert.ToInt32(newTask());
            WorkflowDatabase.Scalar("INSERT INTO Wygl_BPM_ShouldChargeDiscount (TaskID, UserID) VALUES (@p0, 1) SELECT 1", task.ToString());

            // the form row is there: the step goes on
            var calls = InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeDiscount", task, 1), "approve"));
            Assert.Equal("", calls[1].Result);
            Assert.Equal(1, WorkflowDatabase.Scalar("SELECT IsSubmitCheck FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @p0", task.ToString()));

            // no form row for the task: the procedure refuses, and the step stops with its message
            calls = InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.ShouldChargeDiscount", lost, 1), "approve"));
            Assert.Equal("DoCustomBusiness", calls[1].Hook);
            Assert.Equal("-找不到对应的流程信息", calls[1].Result);
        }

        [Fact]
        public void FundPlanFinalApprovalStopsWhenThePlanIsNoLongerThere()
        {
            Func<string, int> plan = title =>
            {
                int t = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, State) VALUES (@p0, 'Running') SELECT SCOPE_IDENTITY()", "资金计划申报流程"));
                WorkflowDatabase.Scalar("INSERT INTO Sales_FundPlan (TaskID, PlanMonth, Title, PlanAmount) VALUES (@p0, '2026-12', @p1, 5000) SELECT 1", t, title);
                return t;
            };
            int task = plan("十二月资金计划"), gone = plan("十二月资金计划(撤销)");

            // the last step's exit approves the plan
            Assert.Equal("", InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.FundPlan", task, 2), "approve", "Process", true)).Last().Result);
            Assert.Equal(2, WorkflowDatabase.Scalar("SELECT States FROM Sales_FundPlan WHERE TaskID = @p0", task));

            // a plan deleted meanwhile: the approval procedure finds none and the approval stops with its message
            WorkflowDatabase.Scalar("UPDATE Sales_FundPlan SET IsDeleted = 1 WHERE TaskID = @p0 SELECT 1", gone);
            var calls = InRequest(() => Engine.Run(Engine.Create("PrideNex.Process.FundPlan", gone, 2), "approve", "Process", true));
            Assert.Equal("StepBtachApproved", calls.Last().Hook);
            Assert.Equal("-找不到对应的资金计划", calls.Last().Result);
        }
    }
}
