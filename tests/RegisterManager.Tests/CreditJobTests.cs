/*
 * Drives the credit audit, publishing and pre-fill flows against the register database. Each test
 * inserts its own rows with Db.Value, tags them with a fresh Db.Mark() company name, runs a page
 * or business class, and reads the result back with SQL. Declaration creates an activity row and a
 * declaration linked to it, and Status follows the same link back. OpenPreAudit runs the pre-fill
 * audit page through a full request so that its permission check sees a session user. The xUnit
 * collection attribute keeps these tests from running in parallel with others in the same
 * collection.
 */
using System.Collections.Specialized;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using RegisterManager.Activity;
using WebRoot.OfficeManagement.CreditManager;
using Xunit;

namespace RegisterManager.Tests
{
    // CreditManager (the checkers' audits of companies' credit declarations) and NorsalixCreditPlatform (pre-fills and
    // credit reports), through the pages and CompanyDeveloperInfo / CreditInfoProject.
    [Collection("register database")]
    public class CreditJobTests
    {
        // the declaration and check type that CheckOperate's Page_Load keeps in the session for CheckSave
        static void Open(string developId, string type)
        {
            // Writes to HttpContext.Current.Session, so a context with a session must already be
            // current; the test calls Db.SignedIn() first.
            HttpContext.Current.Session["CheckOperate_developId"] = developId;
            HttpContext.Current.Session["CheckOperate_type"] = type;
        }

        /// <summary>
        /// Returns the new declaration's ID. Its activity carries the given status, and its company
        /// name is the test's mark, so later queries can narrow to this test's rows.
        /// </summary>
        static string Declaration(string mark, int status)
        {
            // SCOPE_IDENTITY hands back the activity ID just inserted, and the next insert uses it
            // as the declaration's WebResourceActivityID.
            string activity = Db.Value("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status, ReportDate) VALUES (0, 0, 1, " + status + ", getdate())\nSELECT SCOPE_IDENTITY()");
            return Db.Value("INSERT INTO Register_CompanyDeveloperInfo (WebResourceActivityID, CompanyName, Area, YearCapital) VALUES (" + activity + ", N'" + mark + "', '330106', 5000)\nSELECT SCOPE_IDENTITY()");
        }

        static string Status(string developId)
        {
            // Reads the status from the activity, not from the declaration, through the
            // WebResourceActivityID join; Db.Value returns it as a string such as "3".
            return Db.Value("SELECT A.status FROM Register_WebResourceActivity A INNER JOIN Register_CompanyDeveloperInfo D ON D.WebResourceActivityID = A.ID WHERE D.ID = " + developId);
        }

        [Fact]
        public void DistrictAuditPassesAReportedDeclarationAndTheCityCannotSkipIt()
        {
            string mark = Db.Mark();
            // The two declarations share the same mark but start at activity status 2 and 4.
            string reported = Declaration(mark, 2), refused = Declaration(mark, 4);
            Db.SignedIn();
            Open(reported, "totalFirstCheck");
            // CheckSave returns an escaped string, which is unescaped before the JSON is checked;
            // passing with status 1 under totalFirstCheck moves the activity from 2 to 3.
            Assert.Contains("\"result\":true", Microsoft.JScript.GlobalObject.unescape(new CheckOperate().CheckSave("{\"status\":\"1\",\"AuditRemark\":\"区县通过\"}")));
            Assert.Equal("3", Status(reported));

            // A finalCheck pass on the declaration at status 4 is rejected, and the next assert
            // shows its status unchanged.
            Open(refused, "finalCheck");
            Assert.Contains("\"result\":false", Microsoft.JScript.GlobalObject.unescape(new CheckOperate().CheckSave("{\"status\":\"1\",\"AuditRemark\":\"越级\"}")));
            Assert.Equal("4", Status(refused));

            DataTable list = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@companyName", SqlDbType.NVarChar, 50, mark);
            p.addParameter("@userId", SqlDbType.VarChar, 20, "1");
            // The procedure, filtered by the mark, returns exactly this test's two declarations:
            // the one left at status 4 first with its failed label, then the one moved to 3 with
            // its passed label.
            DataSource.RunProc("Credit_GetCheckList", p, list);
            Assert.Equal(2, list.Rows.Count);
            Assert.Equal("区县级未通过", list.Rows[0]["TotalStatus"].ToString());
            Assert.Equal("区县级通过", list.Rows[1]["TotalStatus"].ToString());
        }

        [Fact]
        public void PublishingMarksTheDeclarationsActivityAndLogsIt()
        {
            string developId = Declaration(Db.Mark(), 5);
            // Code 100 is the result the test treats as success; the declaration's activity starts
            // at status 5.
            Assert.Equal(100, new CompanyDeveloperInfo().PublishInfo("1", developId, "1", "batch", "").Code);
            Assert.Equal("1", Db.Value("SELECT A.PublishState FROM Register_WebResourceActivity A INNER JOIN Register_CompanyDeveloperInfo D ON D.WebResourceActivityID = A.ID WHERE D.ID = " + developId));
            Assert.Equal("发布（批量）", Db.Value("SELECT Remark FROM Register_DevelopOperateLogs WHERE ProjectID = " + developId));
        }

        [Fact]
        public void PreFillIsAuditedOnceAndTheAssociationScoresAReport()
        {
            string mark = Db.Mark();
            // A bare pre-fill row under the test's mark; its ID comes back as a string.
            string pre = Db.Value("INSERT INTO Register_CreditInfoPre (MemberID, CompanyName) VALUES (0, N'" + mark + "')\nSELECT SCOPE_IDENTITY()");
            CreditInfoProject credit = new CreditInfoProject();
            Assert.Equal(100, credit.PrePass(pre, "1").Code);
            // A second audit of the same pre-fill returns a negative code, and the next assert
            // shows the first pass's ReportingStatus of "2" still in place.
            Assert.True(credit.PreNoPass(pre, "1", "重复审核").Code < 0);
            Assert.Equal("2", credit.GetCreditInfoPreById(pre).Rows[0]["ReportingStatus"].ToString());

            // The report starts at ReportingStatus 0 so the pass below has to set each of the
            // checked fields.
            string report = Db.Value("INSERT INTO Register_CreditInfoProject (ResourceID, MemberID, CompanyName, ReportingStatus) VALUES (0, 0, N'" + mark + "', 0)\nSELECT SCOPE_IDENTITY()");
            NameValueCollection form = new NameValueCollection();
            form["status"] = "2";
            form["Score"] = "92.5";
            form["CreditRating"] = "AAA";
            // The form's Score of "92.5" is read back from the NorsalixScore column as 92.5m,
            // along with status 2 and rating AAA.
            Assert.Equal(100, credit.ActityPass(form, report, "1").Code);
            DataRow row = credit.GetCreditInfoReportingInfoById(report).Rows[0];
            Assert.Equal("2", row["ReportingStatus"].ToString());
            Assert.Equal(92.5m, PublicFuction.CNullToDec(row["NorsalixScore"]));
            Assert.Equal("AAA", row["CreditRating"].ToString());
            int count = 0;
            // The where fragment limits the query to this company, and the scored report is its
            // only row.
            Assert.Equal(1, credit.GetCreditScoreReleaseByQuery(20, 0, " and A.CompanyName='" + mark + "'", ref count).Rows.Count);
        }

        /// <summary>The pre-fill audit page with the controls its markup declares.</summary>
        class PreAuditPage : WebRoot.OfficeManagement.NorsalixCreditPlatform.CreditInfoPreAudit
        {
            /// <summary>
            /// The page class is built directly rather than from its markup, so its hidden-field
            /// control is created here instead of being left null.
            /// </summary>
            public PreAuditPage() { hidID = new System.Web.UI.HtmlControls.HtmlInputHidden(); }
        }

        // the pre-fill audit page opened with a pre-fill's ID by a user, as the site serves it; what it sent
        static string OpenPreAudit(string pre, string userID)
        {
            Db.SignedIn();
            System.IO.StringWriter sent = new System.IO.StringWriter();
            // The request carries the pre-fill ID in its query string and writes the page's
            // response into the StringWriter.
            HttpContext context = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("OfficeManagement/NorsalixCreditPlatform/CreditInfoPreAudit.aspx", "id=" + pre, sent));
            // An in-process session is attached so the page can read Session["UserID"] set below.
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(context, new System.Web.SessionState.HttpSessionStateContainer("preaudit",
                new System.Web.SessionState.SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            HttpContext.Current = context;
            context.Session["UserID"] = userID;
            // A page that ends its response throws ThreadAbortException; ResetAbort cancels it so
            // the test can go on and read the output.
            try { new PreAuditPage().ProcessRequest(context); } catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
            // Pushes buffered output into the writer before it is read.
            context.Response.Flush();
            return sent.ToString();
        }

        [Fact]
        public void PreFillAuditIsRefusedToAnInstitutionsUser()
        {
            string pre = Db.Value("INSERT INTO Register_CreditInfoPre (MemberID, CompanyName) VALUES (0, N'" + Db.Mark() + "')\nSELECT SCOPE_IDENTITY()");
            // Next(999999) gives 0 to 999998, so the user ID falls between 49000000 and 49998998,
            // away from user 1.
            string user = (49000000 + new System.Random().Next(999999)).ToString();
            // Gives the user an authorization row of Kind '0'; the trailing SELECT 0 only gives
            // Db.Value a value to return.
            Db.Value("INSERT INTO Register_CreditUserAuth (Kind, UserID, AuthCode) VALUES ('0', " + user + ", '0')\nSELECT 0");
            Assert.Contains("你没有操作的权限", OpenPreAudit(pre, user));
            Assert.DoesNotContain("你没有操作的权限", OpenPreAudit(pre, "1"));   // the association's user
        }

        [Fact]
        public void ReportOpensForAuditWithItsLinesAndTheirScores()
        {
            // the report, its lines and their scores as the members' site writes them; ActivityAudit reads them
            string report = Db.Value("INSERT INTO Register_CreditInfoProject (ResourceID, MemberID, CompanyName, ReportingStatus, EvaluationApplyForJob) VALUES (0, 0, N'" + Db.Mark() + "', 0, N'总经理')\nSELECT SCOPE_IDENTITY()");
            // One work, one award and one bad-credit line, each pointing at the report through
            // MainID.
            Db.Value("INSERT INTO Register_CreditInfoWork (MainID, WorkType, WorkName, WorkLevel, Score1_WorkLevel, Score3_CreditWork) VALUES (" + report + ", 1, N'标准', 2, 3, 4)\n"
                + "INSERT INTO Register_CreditInfoAward (MainID, AwardName, AwardLevel, Score2_AwardLevel, Score3_CreditAward) VALUES (" + report + ", N'优秀', 1, 2, 2)\n"
                + "INSERT INTO Register_CreditInfoBad (MainID, BadName, Score1_Bad, Score2_CreditBadCredit) VALUES (" + report + ", N'投诉', 1, 1)\nSELECT 0");
            CreditInfoProject credit = new CreditInfoProject();
            Assert.Equal("总经理", credit.GetCreditInfoReportingInfoById(report).Rows[0]["EvaluationApplyForJob"].ToString());
            DataRow work = credit.GetCreditInfoWorkByMainId(report).Rows[0], award = credit.GetCreditInfoAwardByMainId(report).Rows[0];
            // Equals on the boxed value holds only when the column comes back as an Int32 with
            // that value.
            Assert.True(work["WorkType"].Equals(1) && work["WorkLevel"].Equals(2) && award["AwardLevel"].Equals(1));   // the page's radio checks
            // Comparing with 3m shows that the score columns come back as decimals.
            Assert.Equal(3m, work["Score1_WorkLevel"]);
            Assert.Equal(4m, work["Score3_CreditWork"]);
            Assert.Equal(2m, award["Score3_CreditAward"]);
            Assert.Equal(1m, credit.GetBadCreditByMainId(report).Rows[0]["Score2_CreditBadCredit"]);
        }
    }
}
