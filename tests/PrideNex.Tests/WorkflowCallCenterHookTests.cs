using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using BPMEngineExample;
using Xunit;

namespace PrideNex.Tests
{
    /// <summary>
    /// The call centre group of process hooks (the complaint process 投诉处理流程) run by the engine's example in the engine's order:
    /// the call record the complaint came from follows its task (status 2 while it runs, 3 when it finishes, 1 again with the
    /// link cleared when the task is deleted) and the next handler is texted.
    /// </summary>
    [Collection("workflow database")]
    public class WorkflowCallCenterHookTests
    {
        public WorkflowCallCenterHookTests(WorkflowDatabase db) { }

        // the call record as the property system's post (CallCenterForWuye) saves it, inside a request of the site
        static long CallRecord(string title)
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            var context = new HttpContext(new HttpRequest("CallCenterForWuye.aspx", "http://127.0.0.1/CallCenterForWuye.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("cc", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                var ht = new Hashtable { { "Title", title }, { "PrecinctID", "0" }, { "HouseName", "1-101" }, { "ContactName", "王先生" },
                    { "CallInPhone", "13911112222" }, { "Content", title }, { "Kind", "8" }, { "KindID", "8" }, { "Status", "1" },
                    { "CreateUserID", "1" }, { "IsFromWuye", "1" } };
                return new ServiceLib.CallCenter.Record().AddReturnRecordID(ht);
            }
            finally { HttpContext.Current = null; }
        }

        // the engine's task, its steps and the complaint form it saves; the handler of the steps is the admin (phone 13800000000)
        static int Task(long record, string serial, params string[] nodes)
        {
            int task = Convert.ToInt32(WorkflowDatabase.Scalar("INSERT INTO BPMInstTasks (ProcessName, SerialNum, State) VALUES (@p0, @p1, 'Running') SELECT SCOPE_IDENTITY()",
                "投诉处理流程", serial));
            foreach (string node in nodes)
                WorkflowDatabase.Scalar("INSERT INTO BPMInstProcSteps (TaskID, ProcessName, NodeName, OwnerAccount) VALUES (@p0, @p1, @p2, 'admin') SELECT 1", task, "投诉处理流程", node);
            WorkflowDatabase.Scalar("INSERT INTO BPM_投诉处理单 (TaskID, RecordID, ServicesID, ProcessType, precinctID, 主责部门全称) VALUES (@p0, @p1, @p2, 0, 0, 'admin') SELECT 1",
                task, record, serial);
            return task;
        }

        static int Step(int task, string node)
        {
            return Convert.ToInt32(WorkflowDatabase.Scalar("SELECT StepID FROM BPMInstProcSteps WHERE TaskID = @p0 AND NodeName = @p1", task, node));
        }

        static XmlDocument Form(string stepName, long record)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<XForm><Header><StepName>" + stepName + "</StepName></Header><FormData><BPM_投诉处理单><RecordID>" + record
                + "</RecordID></BPM_投诉处理单></FormData></XForm>");
            return doc;
        }

        [Fact]
        public void CallRecordFollowsItsComplaintTaskAndIsFreedWhenTheTaskIsDeleted()
        {
            long record = CallRecord("楼道噪音投诉"), record2 = CallRecord("垃圾未清运");
            string serial = "TS" + record, serial2 = "TS" + record2;
            Func<long, string, object> field = (id, col) => WorkflowDatabase.Scalar("SELECT " + col + " FROM CRM_Record WHERE ID = @p0", id);
            Func<string, object> texts = s => WorkflowDatabase.Scalar("SELECT COUNT(*) FROM CRM_MessageSend WHERE Destination = '13800000000' AND MessageContent LIKE @p0", "%" + s + "%");

            // bralera: the form is first posted (not a re-save): the record takes the task and is in hand, the handler is texted
            int task = Task(record, serial, "填写投诉单", "物业服务中心客服专员处理");
            var calls = Engine.Run(Engine.Create("PrideNex.Process.bralera.CallCenterWorkflow", task, Step(task, "填写投诉单")), "approve", "Post", false, false,
                Form("填写投诉单", record));
            Assert.Equal(new[] { "BeforeStepApproved", "DoCustomBusiness", "StepBtachApproved" }, calls.Select(c => c.Hook));
            Assert.Equal("", calls[1].Result);
            Assert.Equal(task, Convert.ToInt32(field(record, "TaskID")));
            Assert.Equal(2, field(record, "Status"));
            Assert.Equal(1, Convert.ToInt32(texts(serial)));

            // the last step finishes it
            Engine.Run(Engine.Create("PrideNex.Process.bralera.CallCenterWorkflow", task, Step(task, "物业服务中心客服专员处理")), "approve", "Process", true, true,
                Form("物业服务中心客服专员处理", record));
            Assert.Equal(3, field(record, "Status"));

            // fennoro: submitted, then the task is deleted: the record is back to 待受理 without its task
            int task2 = Task(record2, serial2, "填写投诉单");
            Engine.Run(Engine.Create("PrideNex.Process.fennoro.CallCenterWorkflow", task2, Step(task2, "填写投诉单")), "approve", "Post", false, true,
                Form("填写投诉单", record2));
            Assert.Equal(2, field(record2, "Status"));
            Assert.Equal(task2, Convert.ToInt32(field(record2, "TaskID")));
            calls = Engine.Run(Engine.Create("PrideNex.Process.fennoro.CallCenterWorkflow", task2, Step(task2, "填写投诉单")), "delete");
            Assert.Equal("", calls.Last().Result);
            Assert.Equal(1, field(record2, "Status"));
            Assert.Equal(DBNull.Value, field(record2, "TaskID"));
        }
    }
}
