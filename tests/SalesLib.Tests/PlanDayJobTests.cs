/*
 * Tests PlanDayService's save, read, previous-plan and audit calls, the SalesPlanHandler audit
 * path, and a serializer round trip against the SQL Server database that a shell script starts.
 * xUnit creates a new instance for each test, so the constructor runs before every test: it
 * ensures the database is up, loads configuration and deletes the plans of users 18 and 19, so
 * each test sees only the plans it saves. HandlerAudit builds a request context and session by
 * hand and returns the handler's reply text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.SessionState;
using BelleRia.Base;
using BelleRia.Tools.Json;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;
using ObteLix.Sales.SalesProcess.SalesPlan.Service;
using webroot.SalesManagement.SalesProcess;
using Xunit;

namespace SalesLib.Tests
{
    // SalesPlanHandler.ashx daysave / day / audit: a day plan is saved, read back for its day only, is the previous
    // plan of the next day, and is edited and audited in place.
    public class PlanDayJobTests
    {
        public PlanDayJobTests()
        {
            // Walks up parent directories from the test output folder until one contains the
            // database script.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs/SqlServer/start-db.sh"))) dir = Path.GetDirectoryName(dir);
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs/SqlServer/start-db.sh") + "\" ensure")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A non-zero exit fails the test's setup with the script's combined output.
                if (p.ExitCode != 0) throw new InvalidOperationException("start-db.sh failed: " + output);
            }
            // Loads configuration before any DataSource call below.
            SysConfig.OnApplicationStart(AppDomain.CurrentDomain.BaseDirectory);
            // Removes plans left by earlier runs for the two users these tests save under.
            BelleRia.DataSource.Execute("DELETE FROM Sales_PlanDay WHERE UserID IN (18, 19)", null);
        }

        [Fact]
        public void DayPlanIsSavedReadBackForItsDayEditedAndAudited()
        {
            var service = new PlanDayService();
            // A plan for 3 June 2025 whose NextCall of 6 is later read back as the previous plan
            // of 4 June.
            var plan = new PlanDay { UserID = 18, PrecinctID = 8, PlanDate = new DateTime(2025, 6, 3), CallPlan = 8, VisitPlan = 3,
                PlanResultJson = "[]", NextCall = 6, NextCustomer = 2, NextVisitJson = "[{\"nextplan\":\"拜访王先生\"}]", Sta = 0 };
            int id = service.Save(plan);
            Assert.True(id > 0);

            // A 15:00 time on the same day still finds the plan, so the lookup matches on the
            // date.
            PlanDay read = service.Get("18", "8", new DateTime(2025, 6, 3, 15, 0, 0), true);
            Assert.Equal(id, read.ID);
            Assert.Equal(8, read.CallPlan);
            Assert.Null(service.Get("18", "8", new DateTime(2025, 6, 4), true));
            // With no plan on 4 June, GetPrev returns the 3 June plan.
            Assert.Equal(6, service.GetPrev("18", "8", new DateTime(2025, 6, 4)).NextCall);

            read.CallPlan = 9;
            // The plan read back keeps its ID, so Save updates that row and returns the same ID.
            Assert.Equal(id, service.Save(read));
            service.Audit("admin", "同意", id, 1);
            // An empty precinct with false still finds the plan by user and date.
            PlanDay audited = service.Get("18", "", new DateTime(2025, 6, 3), false);
            Assert.Equal(9, audited.CallPlan);
            Assert.Equal(1, audited.Sta);
            Assert.Equal("同意", audited.Opinion);
        }

        [Fact]
        public void HandlerAuditsOnlyAPlanOfTheSignedInUsersUnderling()
        {
            // the administrator's underling is user 18: his plan is audited, user 19's is not, whatever user the request names
            var service = new PlanDayService();
            int own = service.Save(new PlanDay { UserID = 18, PrecinctID = 8, PlanDate = new DateTime(2025, 6, 3), PlanResultJson = "[]", NextVisitJson = "[]" });
            int other = service.Save(new PlanDay { UserID = 19, PrecinctID = 8, PlanDate = new DateTime(2025, 6, 3), PlanResultJson = "[]", NextVisitJson = "[]" });
            // Makes user 18 the administrator's only underling; the finally block sets it back to
            // NULL for other tests.
            BelleRia.DataSource.Execute("UPDATE System_Users SET UnderLings = '18' WHERE UserID = 1", null);
            try
            {
                // Both requests name userid 18, but the second one carries user 19's plan ID and
                // is refused; the Sta asserts show that only user 18's plan changed.
                Assert.Equal("审核成功！", HandlerAudit(own, "18"));
                Assert.Equal("无权审核！", HandlerAudit(other, "18"));
                Assert.Equal(1, service.Get("18", "", new DateTime(2025, 6, 3), false).Sta);
                Assert.Equal(0, service.Get("19", "", new DateTime(2025, 6, 3), false).Sta);
            }
            finally
            {
                BelleRia.DataSource.Execute("UPDATE System_Users SET UnderLings = NULL WHERE UserID = 1", null);
            }
        }

        /// <summary>SalesPlanHandler.ashx?method=audit for the signed-in administrator (user 1); answers its reply.</summary>
        static string HandlerAudit(int id, string userid)
        {
            // this folder as the web application's (its web configuration, read under a request)
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            // Together with the line above, maps the application root to the test output folder at
            // virtual path "/".
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            var writer = new StringWriter();
            // The query string asks for a day-plan audit with sta=1 of the given plan ID.
            var context = new HttpContext(new HttpRequest("SalesPlanHandler.ashx", "http://127.0.0.1/SalesManagement/SalesProcess/SalesPlanHandler.ashx",
                "method=audit&leader=admin&opinion=ok&audittype=day&sta=1&id=" + id + "&userid=" + userid), new HttpResponse(writer));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Request.ContentEncoding = System.Text.Encoding.UTF8;
            // The signed-in user is the administrator, user 1, whose underlings were set by the
            // caller.
            context.Session["UserID"] = "1";
            HttpContext.Current = context;
            try
            {
                new SalesPlanHandler().ProcessRequest(context);
            }
            finally
            {
                // Clears the current context even when the handler throws, so later tests do not
                // inherit it.
                HttpContext.Current = null;
            }
            return writer.ToString();
        }

        [Fact]
        public void DayPlanIsSavedBackInTheFormTheHandlerSendsIt()
        {
            // SalesPlanHandler day / daysave: the page gets the plan through SerializerFactory's serializer, its date as
            // {"DateTime":"2025-06-03"}, and posts it back in that form.
            var service = new PlanDayService();
            int id = service.Save(new PlanDay { UserID = 18, PrecinctID = 8, PlanDate = new DateTime(2025, 6, 3), CallPlan = 8, PlanResultJson = "[]", NextVisitJson = "[]" });
            var serializer = SerializerFactory.Create();
            // Serializes the plan as read, then deserializes it, the same way the page receives
            // and posts it back.
            PlanDay posted = serializer.Deserialize<PlanDay>(serializer.Serialize(service.Get("18", "8", new DateTime(2025, 6, 3), true)));
            Assert.Equal(new DateTime(2025, 6, 3), posted.PlanDate);

            posted.CallPlan = 9;
            // The round-tripped plan keeps its ID, so Save updates rather than inserts.
            Assert.Equal(id, service.Save(posted));
            Assert.Equal(9, service.Get("18", "8", new DateTime(2025, 6, 3), true).CallPlan);
        }
    }
}
