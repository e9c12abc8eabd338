/*
 * Training registration is driven end to end against the site database through page methods,
 * RegisterManagerLib classes and raw SQL, mostly signed in as user 1. SignIn and Post set up the
 * HttpContext and session. Rows and Scalar run SQL directly, and NewTerm, NewTrainingClass and
 * NewRegistration build fixtures, the last two through the pages' own save and import methods.
 * Page subclasses set the controls their markup would create, by hand or through reflection,
 * before ProcessRequest runs. Tests check saved columns, replies beginning 100#, refusals for
 * users given rights on only one menu, and exported Excel or Word content. The Mark suffix on
 * codes and names keeps each run's rows apart.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Microsoft.JScript;
using Xunit;
using RM = WebRoot.OfficeManagement.RegisterManager;

namespace WebRoot.Tests
{
    /// <summary>
    /// Training registration (OfficeManagement/RegisterManager) on the database stand-in with the schema of App_Data/7xx:
    /// each job through its page methods and library classes as the site calls them, signed in as the administrator.
    /// Names carry a per-run mark, so runs against a database that already holds rows stay apart.
    /// </summary>
    [Collection("site database")]
    public class TrainingRegisterJobTests
    {
        /// <summary>
        /// Time of day to the millisecond, for example 142305123, taken once when the class loads,
        /// so every test in a run shares the same Mark.
        /// </summary>
        static readonly string Mark = DateTime.Now.ToString("HHmmssfff");

        /// <summary>
        /// Asserts the site root is known, starts a POST to the member list and fills the
        /// administrator's session values. Tests that switch users later overwrite
        /// Session["UserID"] on this same context.
        /// </summary>
        static void SignIn()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/OfficeManagement/RegisterManager/MemberList.aspx");
            HttpContext.Current.Session["UserID"] = "1";
            HttpContext.Current.Session["UserName"] = "admin";
            HttpContext.Current.Session["DepartmentID"] = "1";
        }

        /// <summary>
        /// Page methods answer with JavaScript-escaped text; JScript's unescape decodes the %XX and
        /// %uXXXX sequences so assertions can compare plain Chinese text.
        /// </summary>
        static string Text(string escaped) { return GlobalObject.unescape(escaped); }

        static DataTable Rows(string sql)
        {
            DataTable dt = new DataTable();
            // A negative Code from Query means the statement failed; the SQL is the assertion
            // message, so the failing statement shows in the test output.
            Assert.True(DataSource.Query(sql, null, dt).Code >= 0, sql);
            return dt;
        }

        /// <summary>
        /// Reads the first column of the first row. INSERT statements end with SELECT
        /// SCOPE_IDENTITY() to hand back the new ID, and statements with no result of their own end
        /// with SELECT 0 so there is a row to read; an empty result throws on Rows[0].
        /// </summary>
        static long Scalar(string sql) { return PublicFuction.CNullToInt64(Rows(sql).Rows[0][0]); }

        /// <summary>A page posted as a form (or opened with a query string), signed in as the administrator; what it sent back.</summary>
        static System.IO.Stream Post(System.Web.IHttpHandler page, string path, string form, string userID = "1")
        {
            // The form-urlencoded content type makes the form string parse into Request.Form; a
            // query string in path is kept as the request's own.
            SiteContext.Begin("POST", path, form, new System.Collections.Generic.Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } });
            // The session user can be changed per call; the default is the administrator.
            HttpContext.Current.Session["UserID"] = userID;
            System.IO.MemoryStream sent = new System.IO.MemoryStream();
            // Setting the response filter captures everything the page writes once it is flushed.
            HttpContext.Current.Response.Filter = sent;
            // Response.End aborts the thread; ResetAbort cancels that so the test continues and
            // can read what was already written.
            try { page.ProcessRequest(HttpContext.Current); } catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
            // Flush pushes buffered output through the filter into sent.
            HttpContext.Current.Response.Flush();
            // A fresh stream over the captured bytes starts at position zero, ready for Workbook,
            // XWPFDocument or StreamReader.
            return new System.IO.MemoryStream(sent.ToArray());
        }

        /// <summary>A term of a new category over a new class held 2026-12-20 to 12-23, with students 1..n (names 生i); returns the term ID.</summary>
        static long NewTerm(string code, int n)
        {
            // code serves as the category code and the term number, and each insert returns its
            // new ID for the next row.
            long cate = Scalar("INSERT INTO Register_TrainingCategory (TrainingCode, TrainingName) VALUES ('" + code + "', N'类" + code + "')\nSELECT SCOPE_IDENTITY()");
            // The class runs four days, first to last inclusive; these are the days the sign-in
            // sheet test expects as columns.
            long cls = Scalar("INSERT INTO Register_TrainingClass (TrainingClassName, TrainingBeginDate, TrainingEndDate) VALUES (N'班" + code + "', '2026-12-20', '2026-12-23')\nSELECT SCOPE_IDENTITY()");
            long term = Scalar("INSERT INTO Register_TrainingTerm (TermNo, TrainingCategoryID, TrainingClassID, TermName) VALUES ('" + code + "', " + cate + ", " + cls + ", N'期')\nSELECT SCOPE_IDENTITY()");
            for (int i = 1; i <= n; i++)
            {
                // Student i gets RegisterID code+i, name 生 followed by i and JobTitle i, so
                // NewTerm(x, 4) yields job titles 1 to 4 for the market report.
                long member = Scalar("INSERT INTO Register_Member (RegisterID, MemberName, JobTitle) VALUES ('" + code + i + "', N'生" + i + "', '" + i + "')\nSELECT SCOPE_IDENTITY()");
                // Every student is added with Status 2 and student number code+i.
                Scalar("INSERT INTO Register_TrainingTermStudent (TermID, MemberID, StudentNo, Status) VALUES (" + term + ", " + member + ", '" + code + i + "', 2)\nSELECT 0");
            }
            return term;
        }

        /// <summary>A training notice with one class, through TrainingClassEdit; returns the class ID.</summary>
        static long NewTrainingClass(string className, decimal price)
        {
            // The positional arguments are what the notice form posts; the third is the user ID
            // the page posts, and the seventh is the course start date read back in a later test.
            string saved = Text(new RM.TrainingClassEdit().Save("0", "0", "1", "通知" + className, "", "2026-12-01", "2026-12-20", "协会", "2026-12-25", "30", "0",
                0, "", "企业报名表", "个人报名表", 0, 0, 0, 0, "", "1111", 1, "", "", 0, "0", "0"));
            // The reply's second $-separated piece is the new resource ID; a reply without a $
            // throws here.
            string resourceId = saved.Split('$')[1];
            // Class fields are Name∝Value pairs joined by §, with the class name wrapped in single
            // quotes.
            new RM.TrainingClassEdit().InsertUpdateClasses("ResourceID∝" + resourceId + "§TrainingClassName∝'" + className + "'§Price∝" + price + "§Status∝0");
            // The Mark-suffixed class name is unique, so one ID comes back.
            return Scalar("SELECT ID FROM Register_TrainingClass WHERE TrainingClassName = N'" + className + "'");
        }

        /// <summary>One registration of one student in the class, through the upload page's Import; returns the registration ID.</summary>
        static long NewRegistration(string className, string name, string card, string fee)
        {
            // One row in the import staging table: the card number is both login and ID number,
            // the training fee is fee, and lodging is 100. With fee 800, the registration's
            // ShouldBalance comes out 900.
            long importId = Scalar("INSERT INTO [学员数据样表] ([登录名],[姓名],[身份证号码],[手机],[培训费],[住宿费],[餐费],[培训班名称]) VALUES ('" + card + "', N'" + name
                + "', '" + card + "', '13900000001', '" + fee + "', '100', '0', N'" + className + "')\nSELECT SCOPE_IDENTITY()");
            // Import replies with text beginning "100#" on success.
            Assert.StartsWith("100#", new RM.MemberRegisterUpload().Import(importId));
            // The registration is found through the member's CardID, which Import filled from the
            // card column.
            return Scalar("SELECT R.ID FROM Register_MemberRegister R INNER JOIN Register_Member M ON M.ID = R.MemberID WHERE M.CardID = '" + card + "'");
        }

        [Fact]
        public void MembersAreAddedFoundEditedAndDeleted()
        {
            SignIn();
            RM.MemberEdit edit = new RM.MemberEdit();
            // Save takes Name∝Value pairs joined by §. Two members of different types both get
            // RegisterIDs starting m+Mark, so the LIKE filter below matches exactly these two.
            Assert.Equal("100", edit.Save("MemberType∝2§RegisterID∝m" + Mark + "a§MemberName∝会员甲" + Mark + "§Mobile∝13800000001"));
            Assert.Equal("100", edit.Save("MemberType∝1§RegisterID∝m" + Mark + "b§MemberName∝会员乙" + Mark + "§LinkMan∝联系人"));
            // Conditions read Prefix_Column_Type_Operator_Value§; here RegisterID is a string
            // matched with LIKE.
            string grid = Text(new RM.MemberList().Grid(20, 1, "A_RegisterID_S_LIKE_m" + Mark + "§"));
            Assert.Contains("<Count>2</Count>", grid);
            Assert.Contains("单位会员", grid);
            long id = Scalar("SELECT ID FROM Register_Member WHERE RegisterID = 'm" + Mark + "a'");
            // Sending an ID updates that member; only MemberName is sent and only it is checked.
            Assert.Equal("100", edit.Save("ID∝" + id + "§MemberName∝会员丙" + Mark));
            Assert.Equal("会员丙" + Mark, new RegisterManagerLib.Member().GetMemberById(id.ToString()).Rows[0]["MemberName"].ToString());
            // After Del only the second member still matches the filter.
            new RM.MemberList().Del(id.ToString());
            Assert.Contains("<Count>1</Count>", Text(new RM.MemberList().Grid(20, 1, "A_RegisterID_S_LIKE_m" + Mark + "§")));
        }

        [Fact]
        public void RegistrationIsImportedAuditedPaidAndACancelledPaymentLeavesTheBalance()
        {
            SignIn();
            long classId = NewTrainingClass("班" + Mark, 800);
            long regId = NewRegistration("班" + Mark, "学员" + Mark, "C" + Mark, "800");
            DataRow reg = Rows("SELECT * FROM Register_MemberRegister WHERE ID = " + regId).Rows[0];
            // An imported registration starts in Status 1.
            Assert.Equal("1", reg["Status"].ToString());
            // 900 is the training fee 800 plus the 100 lodging from the import row.
            Assert.Equal(900m, PublicFuction.CNullToDec(reg["ShouldBalance"]));
            // After the class's start date is moved, Query must report the new date, so the date
            // it returns follows the class row.
            Scalar("UPDATE Register_TrainingClass SET TrainingBeginDate = '2026-12-25' WHERE ID = " + classId + "\nSELECT 0");
            Assert.Equal(new DateTime(2026, 12, 25), new RegisterManagerLib.MemberRegister().Query(" and a.ID = " + regId).Rows[0]["TrainingBeginDate"]);

            // The row linking the registration to its class; Audit's fee list addresses it by this
            // ID.
            long linkId = Scalar("SELECT ID FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = " + regId);
            // The fee list is the link ID followed by four amounts. With 800 and 200 the
            // registration's ShouldBalance becomes 1000, checked next.
            Assert.StartsWith("100#", Text(new RM.MemberRegisterAudit().Audit(regId.ToString(), "2", "通过", "", "R" + Mark, "1", "1", "0", "", "", 0, 1, "1", 0, 1,
                linkId + ",800,200,0,0", "", "")));
            Assert.Equal(1000m, PublicFuction.CNullToDec(Scalar("SELECT ShouldBalance FROM Register_MemberRegister WHERE ID = " + regId)));

            RM.MemberRegisterPaymentConfirm pay = new RM.MemberRegisterPaymentConfirm();
            // A payment naming class 0 with amount 0 is refused with a reply starting with a minus
            // sign.
            Assert.StartsWith("-", pay.Pay(regId.ToString(), "0", "0", "0", "1", "", "2026-12-13", ""));
            // Payments of 600 and then 400 cover the 1000 balance, after which Status is 3.
            Assert.StartsWith("100#", pay.Pay(regId.ToString(), classId.ToString(), "600", "0", "1", "P1", "2026-12-13", ""));
            Assert.StartsWith("100#", pay.Pay(regId.ToString(), classId.ToString(), "400", "0", "2", "P2", "2026-12-13", ""));
            Assert.Equal("3", Scalar("SELECT Status FROM Register_MemberRegister WHERE ID = " + regId).ToString());

            // The highest payment ID for the registration is the 400 payment.
            long second = Scalar("SELECT MAX(ID) FROM Register_MemberRegisterPayment WHERE MemberRegisterID = " + regId);
            // After it is cancelled, the list shows the remaining 600 paid and the audit-passed
            // state.
            new RegisterManagerLib.MemberRegisterPayment().Cancel(second.ToString());
            string list = Text(new RM.MemberRegisterPaymentIndex().Grid(20, 1, "A_RegisterID_S_=_R" + Mark + "§"));
            Assert.Contains("600.0000", list);
            Assert.Contains("审核通过", list);
        }

        [Fact]
        public void MessageToARegistrationIsLoggedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn();
            // A bare registration in Status 2 is enough for SendMsg to log a message.
            long reg = Scalar("INSERT INTO Register_MemberRegister (RegisterID, Status) VALUES ('M" + Mark + "', 2)\nSELECT SCOPE_IDENTITY()");
            // The reply is a JavaScript object literal beginning ({Code:100,; the logged UserID
            // must be the session's 1.
            Assert.StartsWith("({Code:100,", new RM.MemberRegister_SendMsg().SendMsg(1, reg, "13900000001", "已通过审核", 0));
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_SendMsg WHERE MemberRegisterID = " + reg));
        }

        [Fact]
        public void InvoiceReportFindsARegistrationByThePaymentDateOfItsClass()
        {
            SignIn();
            long reg = Scalar("INSERT INTO Register_MemberRegister (RegisterID, Status) VALUES ('V" + Mark + "', 3)\nSELECT SCOPE_IDENTITY()");
            // A first link row with no payment makes the paid link's ID differ from the
            // registration's ID, so the report is seen to reach the payment through the link row.
            Scalar("INSERT INTO Register_MemberRegisterTrainingClass (MemberRegisterID) VALUES (" + reg + ")\nSELECT 0");
            long link = Scalar("INSERT INTO Register_MemberRegisterTrainingClass (MemberRegisterID) VALUES (" + reg + ")\nSELECT SCOPE_IDENTITY()");
            // Confirms that premise before the report runs.
            Assert.NotEqual(reg, link);
            // One invoice and a payment of 300 on the second link, dated on the first day of the
            // report's fee range.
            Scalar("INSERT INTO Register_Invoice (RegisterID, kind) VALUES (" + reg + ", 1)\nINSERT INTO Register_MemberRegisterPayment (MemberRegisterTrainingClassID, MemberRegisterID, OccurBalacne, OperatorDate) VALUES ("
                + link + ", " + reg + ", 300, '2026-12-10')\nSELECT 0");
            // The report ID and the fee date range travel in the query string, which the report
            // reads from Request.
            SiteContext.Begin("GET", "/OfficeManagement/RegisterManager/Report/MemberRegisterPaymentDetailReportResult.aspx?ReportID=1070900525&FeeBeginDate=2026-12-10&FeeEndDate=2026-12-11");
            HttpContext.Current.Session["UserID"] = "1";
            // the report's rows (GetDataTable) for the request's query string, with the Request and the viewer the page gets when it is served
            var page = new RM.Report.MemberRegisterPaymentDetailReportResult();
            System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Gives the page the current Request through Page's private _request field, as serving
            // the page would.
            typeof(System.Web.UI.Page).GetField("_request", own).SetValue(page, HttpContext.Current.Request);
            // GetDataTable uses the viewer control, which is set through its private field.
            page.GetType().GetField("ReportViewerControl1", own).SetValue(page, new WebRoot.ExtendControl.ReportViewerControl());
            // GetDataTable is non-public, so it is invoked by reflection with the report ID.
            DataTable dt = (DataTable)page.GetType().GetMethod("GetDataTable", own).Invoke(page, new object[] { "1070900525" });
            // Single also asserts that exactly one row belongs to this registration; its
            // OperatorDate must be the payment's date.
            Assert.Equal(new DateTime(2026, 12, 10), dt.Select("regid = 'V" + Mark + "'").Single()["OperatorDate"]);
        }

        [Fact]
        public void ExamScoresCertificatesAndPermitsAreKeptPerClassAndSummed()
        {
            SignIn();
            long classId = NewTrainingClass("考班" + Mark, 500);
            NewRegistration("考班" + Mark, "考生甲" + Mark, "E" + Mark + "1", "500");
            NewRegistration("考班" + Mark, "考生乙" + Mark, "E" + Mark + "2", "500");
            // QueryForExamScore answers with the class's students as text in which each student ID
            // is followed by ∝.
            string students = Text(new RM.TrainingClassStudentSelectMore().QueryForExamScore("", classId.ToString()));
            // Two registrations in the class give two IDs.
            string[] ids = Regex.Matches(students, @"(\d+)∝").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(2, ids.Length);

            // ID 0 adds a score; every ID in the comma-joined list gets 80.
            Assert.StartsWith("100#", new RM.MemberExamScoreAdd().Save("0", classId.ToString(), string.Join(",", ids), "期末", "80", "2026-12-22", "1", ""));
            // The lowest score ID in the class is the first score row saved, reopened below.
            long scoreId = Scalar("SELECT MIN(ID) FROM Register_MemberExamScore WHERE TrainingClassID = " + classId);
            // Saving with that ID rewrites one score as 40, leaving one of two at 80, so
            // GetSummary gives PassCount 1 and PassRate 50.
            Assert.StartsWith("100#", new RM.MemberExamScoreAdd().Save(scoreId.ToString(), classId.ToString(), ids[0], "期末", "40", "2026-12-22", "1", "补考"));
            DataRow sum = new RegisterManagerLib.MemberExamScore().GetSummary(classId).Rows[0];
            Assert.Equal("1", sum["PassCount"].ToString());
            Assert.Equal(50m, PublicFuction.CNullToDec(sum["PassRate"]));

            // One certificate number for both students; Query by that number then returns two
            // rows.
            Assert.StartsWith("100#", new RM.MemberCertificateAdd().Save("0", string.Join(",", ids), "上岗证", "Z" + Mark, "1", "协会", "2026-12-22", "2029-12-21", ""));
            Assert.Equal(2, new RegisterManagerLib.MemberCertificate().Query(" and A.CertificateID='Z" + Mark + "'").Rows.Count);

            long roomId = Scalar("INSERT INTO Register_TrainingClassRoom (TrainingClassID, ClassRoomName, AMSignInTime) VALUES (" + classId + ", N'一室', '08:30')\nSELECT SCOPE_IDENTITY()");
            // Permits for both students in the new room; the last argument is a folder path, here
            // the temp folder.
            Assert.StartsWith("100#", new RM.MemberClassPermitAdd().Save("0", string.Join(",", ids), "", classId.ToString(), "", roomId, "", System.IO.Path.GetTempPath()));
            DataTable permits = new RegisterManagerLib.MemberClassPermit().Query(" and A.TrainingClassID=" + classId, "A.StudentID");
            // Ordered by StudentID, the class's permits are numbered 1 and 2.
            Assert.Equal("1,2", permits.Rows[0]["StudentID"] + "," + permits.Rows[1]["StudentID"]);
        }

        [Fact]
        public void PermitPrintListsTheStudentsOfTheTermItIsOpenedFor()
        {
            SignIn();
            // A term of two students; the condition in the address selects by term ID as an
            // integer equality.
            long term = NewTerm(Mark + "p", 2);
            PermitPrintPage page = new PermitPrintPage();
            Post(page, "/OfficeManagement/RegisterManager/Training/MemberPermitPrint.aspx?Condition=" + HttpUtility.UrlEncode("A_TermID_I_=_" + term + "§"), "");
            // The repeater holds one item per student of that term.
            Assert.Equal(2, page.Permits.Items.Count);
        }

        /// <summary>The permit print with the repeater its markup declares.</summary>
        class PermitPrintPage : RM.Training.MemberPermitPrint
        {
            /// <summary>
            /// The repeater is the control the test reads, set here because a page built with new
            /// gets none from markup.
            /// </summary>
            public PermitPrintPage() { rptPermit = new System.Web.UI.WebControls.Repeater(); }
            public System.Web.UI.WebControls.Repeater Permits { get { return rptPermit; } }
        }

        [Fact]
        public void ExamScoreIsRecordedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn();
            long member = Scalar("INSERT INTO Register_Member (RegisterID, MemberName) VALUES ('X" + Mark + "', N'考生')\nSELECT SCOPE_IDENTITY()");
            // The seventh argument 90015 is the user ID the page posts; the row must still record
            // the session's user 1, on this add and on the update below.
            Assert.StartsWith("100#", new RM.MemberExamScoreAdd().Save("0", "0", member.ToString(), "期中" + Mark, "80", "2026-12-22", "90015", ""));
            long scoreId = Scalar("SELECT ID FROM Register_MemberExamScore WHERE ExamName = N'期中" + Mark + "'");
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_MemberExamScore WHERE ID = " + scoreId));
            Assert.StartsWith("100#", new RM.MemberExamScoreAdd().Save(scoreId.ToString(), "0", member.ToString(), "期中" + Mark, "60", "2026-12-22", "90015", ""));
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_MemberExamScore WHERE ID = " + scoreId));
        }

        [Fact]
        public void FeedbackIsRepliedAndTeachingEvaluationsListed()
        {
            SignIn();
            long fb = Scalar("INSERT INTO Register_Feedback (FeedbackTitle, IsReply) VALUES (N'反馈" + Mark + "', 0)\nSELECT SCOPE_IDENTITY()");
            // After the reply is saved the feedback list shows the feedback as replied.
            Assert.StartsWith("100#", Text(new RM.FeedbackAdd().Save(fb, 1, 1, "答复", "已处理")));
            Assert.Contains("已回复", Text(new RM.FeedbackList().Grid(20, 1, "A_FeedbackTitle_S_LIKE_" + Mark + "§")));

            // A permit with member and class 0 and StudentID 1, enough for an evaluation to refer
            // to.
            long permit = Scalar("INSERT INTO Register_MemberClassPermit (MemberID, TrainingClassID, StudentID) VALUES (0, 0, 1)\nSELECT SCOPE_IDENTITY()");
            Assert.StartsWith("100#", new RM.TeachingEvaluationDetail().Save(0, 0, permit, "法规", "张老师" + Mark, "实操", "李老师", "好", ""));
            // GetByQuery finds the evaluation by its Mark-suffixed theory teacher.
            Assert.Equal(1, new RegisterManagerLib.TeachingEvaluation().GetByQuery(20, 0, " and V.TheoryTeacher='张老师" + Mark + "'", "").Rows.Count);
        }

        [Fact]
        public void FeedbackReplyIsRecordedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn();
            long fb = Scalar("INSERT INTO Register_Feedback (FeedbackTitle, IsReply) VALUES (N'答复人" + Mark + "', 0)\nSELECT SCOPE_IDENTITY()");
            // ReplyUserID must be the session's user 1 whatever user number the call passes.
            Assert.StartsWith("100#", Text(new RM.FeedbackAdd().Save(fb, 1, 0, "答复", "已处理")));
            Assert.Equal(1, Scalar("SELECT ReplyUserID FROM Register_Feedback WHERE ID = " + fb));
        }

        [Fact]
        public void AttendanceImportMarksLateSignInsAgainstTheRoomTime()
        {
            SignIn();
            long classId = NewTrainingClass("勤班" + Mark, 100);
            // The room's morning sign-in time is 08:30.
            long roomId = Scalar("INSERT INTO Register_TrainingClassRoom (TrainingClassID, ClassRoomName, AMSignInTime) VALUES (" + classId + ", N'一室', '08:30')\nSELECT SCOPE_IDENTITY()");
            // The permit's StudentID 7 is the student number the attendance rows below carry.
            long permit = Scalar("INSERT INTO Register_MemberClassPermit (MemberID, TrainingClassID, TrainingClassRoomID, StudentID) VALUES (0, " + classId + ", " + roomId + ", 7)\nSELECT SCOPE_IDENTITY()");
            // 08:20 falls before the room's 08:30 and 08:45 after it.
            foreach (string time in new[] { "2026-12-21 08:20", "2026-12-22 08:45" })
            {
                // Each attendance row is staged and imported on its own by its ID.
                long row = Scalar("INSERT INTO [学员考勤样表] ([学号],[学员姓名],[培训班名称],[签到时间]) VALUES ('7', N'甲', N'勤班" + Mark + "', '" + time + "')\nSELECT SCOPE_IDENTITY()");
                Assert.StartsWith("100#", new RM.StudentAttendanceUpload().Import(row));
            }
            DataTable dt = new RegisterManagerLib.StudentAttendance().GetByQuery(20, 0, " and A.MemberClassPermitID=" + permit, "A.SignInTime");
            // Ordered by SignInTime, the 08:20 row is normal and the 08:45 row late.
            Assert.Equal("正常", dt.Rows[0]["SignInStatusName"].ToString());
            Assert.Equal("迟到", dt.Rows[1]["SignInStatusName"].ToString());
        }

        [Fact]
        public void ClassRoomsAndNoticesAreSavedPerClass()
        {
            SignIn();
            long classId = NewTrainingClass("室班" + Mark, 100);
            // The room is saved with its class, name, place and four times of day.
            Assert.StartsWith("100#", Text(new RM.TrainingClassRoomAdd().Save(0, classId, "教室" + Mark, "一楼", "", "08:30", "12:00", "14:00", "17:30", "", "")));
            long roomId = Scalar("SELECT ID FROM Register_TrainingClassRoom WHERE ClassRoomName = N'教室" + Mark + "'");
            // Get joins the room back to its class's name.
            Assert.Equal("室班" + Mark, new RegisterManagerLib.TrainingClassRoom().Get(roomId).Rows[0]["TrainingClassName"].ToString());
            RM.TrainingNoticeAdd notice = new RM.TrainingNoticeAdd();
            // IsExist answers 0 before a notice of kind 1 exists for the room and 1 after it is
            // saved.
            Assert.Equal(0, notice.IsExist(roomId, 1));
            Assert.StartsWith("100#", Text(notice.Save(0, roomId, 1, "开课" + Mark, "2026-12-15", 10, "内容", 1)));
            Assert.Equal(1, notice.IsExist(roomId, 1));
            Assert.Contains("教室" + Mark, Text(new RM.TrainingNoticeList().Grid(20, 1, "A_NoticeTitle_S_LIKE_" + Mark + "§")));
            // The index grid is filtered by notice title, which NewTrainingClass built as 通知 plus
            // the class name.
            Assert.Contains("<fStartData><![CDATA[\n2026-12-25", Text(new RM.TrainingClassIndex().Grid(20, 1, "a_Title_S_LIKE_通知室班" + Mark + "§")));   // the notice's start date
        }

        [Fact]
        public void TheNoticeEditListsTheClassesOfItsResource()
        {
            SignIn();
            long classId = NewTrainingClass("列班" + Mark, 100);
            // The class's ResourceID is the notice it was saved under.
            long resourceId = Scalar("SELECT ResourceID FROM Register_TrainingClass WHERE ID = " + classId);
            // Filtered by that resource, the edit grid lists exactly the one class.
            string grid = Text(new RM.TrainingClassEdit().Grid(20, 1, "A_ResourceID_I_=_" + resourceId + "§"));
            Assert.Contains("<Count>1</Count>", grid);
            Assert.Contains("列班" + Mark, grid);
        }

        [Fact]
        public void TrainingNoticeIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn();
            // The third argument posts user 90015; WEB_Resource.CreateBy must still be the
            // session's 1.
            Text(new RM.TrainingClassEdit().Save("0", "0", "90015", "通知人" + Mark, "", "2026-12-01", "2026-12-20", "协会", "2026-12-25", "30", "0",
                0, "", "企业报名表", "个人报名表", 0, 0, 0, 0, "", "1111", 1, "", "", 0, "0", "0"));
            Assert.Equal(1, Scalar("SELECT CreateBy FROM WEB_Resource WHERE Title = N'通知人" + Mark + "'"));
        }

        [Fact]
        public void ANewTrainingNoticeKeepsItsCourseStartDate()
        {
            SignIn();
            NewTrainingClass("始班" + Mark, 100);
            // The course start date NewTrainingClass passed must read back unchanged, formatted
            // yyyy-MM-dd.
            Assert.Equal("2026-12-20", PublicFuction.CNullToDate(Rows("SELECT CourseStartDate FROM WEB_Resource WHERE Title = N'通知始班" + Mark + "'").Rows[0][0], "yyyy-MM-dd"));
        }

        /// <summary>
        /// Exposes the protected ToChinaMoney of download.
        /// </summary>
        class TaxDeclaration : RM.download { public string Words(decimal money) { return ToChinaMoney(money); } }

        [Fact]
        public void TheTaxDeclarationWritesTheAmountInWordsWithItsTenThousands()
        {
            // 100500 is ten ten-thousands, a zero for the empty thousands place, then five
            // hundreds.
            Assert.Equal("壹拾万零伍佰元", new TaxDeclaration().Words(100500m));
        }

        [Fact]
        public void TeacherCoursesFollowTheSavedList()
        {
            SignIn();
            long c1 = Scalar("INSERT INTO Register_Course (CourseName, TrainType) VALUES (N'课一" + Mark + "', '1')\nSELECT SCOPE_IDENTITY()");
            long c2 = Scalar("INSERT INTO Register_Course (CourseName, TrainType) VALUES (N'课二" + Mark + "', '2')\nSELECT SCOPE_IDENTITY()");
            // The teacher goes as JSON; ID 0 creates a new teacher.
            string teacher = "{\"ID\":0,\"TeacherName\":\"师" + Mark + "\",\"JobTitle\":1}";
            // After § come course rows joined by |, each ID#CourseID#Level, with ID 0 for a new
            // row.
            Assert.Contains("\"Code\":100", Text(new RM.Course.TrainingTeacherAdd().Save(teacher + "§0#" + c1 + "#高级|0#" + c2 + "#中级")));
            long id = Scalar("SELECT ID FROM Register_TrainingTeacher WHERE TeacherName = N'师" + Mark + "'");
            var bll = new RegisterManagerLib.Training.TrainingTeacher();
            Assert.Equal(2, bll.GetCourse(id.ToString()).Rows.Count);
            // A phone that was never sent reads back as an empty string.
            Assert.Equal("", bll.GetEntity(id).Phone);
            // The second course's row keeps its ID into the next save.
            long keep = Scalar("SELECT ID FROM Register_TrainingTeacherCourse WHERE TeacherID = " + id + " AND CourseID = " + c2);
            teacher = "{\"ID\":" + id + ",\"TeacherName\":\"师" + Mark + "\",\"JobTitle\":1}";
            // Saving the teacher with only that row drops the first course and changes the kept
            // row's level.
            Assert.Contains("\"Code\":100", Text(new RM.Course.TrainingTeacherAdd().Save(teacher + "§" + keep + "#" + c2 + "#特级")));
            DataTable courses = bll.GetCourse(id.ToString());
            Assert.Equal(1, courses.Rows.Count);
            Assert.Equal("特级", courses.Rows[0]["TeachLevel"].ToString());
        }

        [Fact]
        public void TermStudentsAreLoadedNumberedCertifiedAndAGroupedStudentIsNotDeleted()
        {
            SignIn();
            var category = new global::RegisterManager.Training.Category();
            // The exam list goes as XML items. ZS and 4 set the form the certificate numbers below
            // must match: ZS followed by four digits.
            Assert.Equal(100, category.CategorySave(0, "K" + Mark, "班别" + Mark, "", "", "证书", "", "ZS", 4, "", 1, "", "<root><item ID=\"\" ExamCode=\"\" ExamName=\"考试\" ExamKind=\"1\" StudyHours=\"8\"></item></root>", null).Code);
            // A second category with the same code is refused.
            Assert.NotEqual(100, category.CategorySave(0, "K" + Mark, "重复", "", "", "", "", "", 0, "", 1, "", "", null).Code);
            long cate = Scalar("SELECT ID FROM Register_TrainingCategory WHERE TrainingCode = 'K" + Mark + "'");
            var term = new global::RegisterManager.Training.Term();
            // This call differs from the next only in the term name and its last date; it must be
            // refused and the next saved.
            Assert.NotEqual(100, term.TermSave(0, "T" + Mark, cate.ToString(), "0", "0", "期", "期", 0, "", "2026", "2026-12-20", "2026-12-01", "", "", 1).Code);
            Assert.Equal(100, term.TermSave(0, "T" + Mark, cate.ToString(), "0", "0", "期" + Mark, "期", 0, "", "2026", "2026-12-20", "2026-12-25", "", "", 1).Code);
            long termId = Scalar("SELECT ID FROM Register_TrainingTerm WHERE TermNo = 'T" + Mark + "'");

            long classId = NewTrainingClass("期班" + Mark, 100);
            foreach (string n in new[] { "1", "2" })
            {
                long reg = NewRegistration("期班" + Mark, "期生" + n + Mark, "T" + Mark + n, "100");
                // Status 2 is set on each registration before the students are loaded into the
                // term.
                DataSource.Execute("UPDATE Register_MemberRegister SET Status = 2 WHERE ID = " + reg, null);
            }
            // The condition carries the class ID, then ~1~ and the term ID.
            string loadable = Text(new RM.Training.StudentLoad().Grid(20, 1, "F_ID_I_=_" + classId + "§~1~" + termId));
            // Student IDs are taken from the value='n' attributes in the grid's markup and joined
            // by commas.
            string ids = string.Join(",", Regex.Matches(loadable, @"value='(\d+)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
            Assert.StartsWith("100#", Text(new RM.Training.StudentLoad().LoadStu(ids, termId)));
            DataTable students = new global::RegisterManager.Training.TermStudent().GetStusNoByTermId(termId.ToString());
            // Student numbers are the term number followed by a three-digit sequence, 001 then
            // 002.
            Assert.Equal("T" + Mark + "001", students.Rows[0]["StudentNo"].ToString());
            Assert.Equal("T" + Mark + "002", students.Rows[1]["StudentNo"].ToString());

            var cert = new global::RegisterManager.Training.Certificate();
            // CreateAll numbers certificates for every student of the term.
            string created = Text(new RM.Training.CertificateIndex().CreateAll(cate, termId, "", "", "", "2026-12-26"));
            string first = cert.GetCerNoByTermStudentId(students.Rows[0]["ID"].ToString()).Rows[0]["CertificateID"].ToString();
            string second = cert.GetCerNoByTermStudentId(students.Rows[1]["ID"].ToString()).Rows[0]["CertificateID"].ToString();
            Assert.Matches("^ZS[0-9]{4}$", first);
            // Numbers are consecutive, so ZS0007 for the first student would mean ZS0008 for the
            // second.
            Assert.Equal(int.Parse(first.Substring(2)) + 1, int.Parse(second.Substring(2)));
            Assert.Matches("^1#.*#" + second + "$", created);   // the category's highest number
            long secondCert = Scalar("SELECT ID FROM Register_TrainingCertificate WHERE TermStudentID = " + students.Rows[1]["ID"]);
            // Unlocking the second certificate answers with the same highest number.
            Assert.Matches("^1#.*#" + second + "$", Text(new RM.Training.CertificateIndex().Unlock(secondCert.ToString(), termId.ToString(), cate.ToString())));

            // The group string is ID, name and a third value, with ID 0 for a new group;
            // StudentAdd then puts the first student in it.
            Assert.Equal(100, new RegisterManagerLib.Training.TrainingGroup().Save(termId, "0,一组" + Mark + ",1", 1).Code);
            long group = Scalar("SELECT ID FROM Register_TrainingGroup WHERE TermID = " + termId);
            Assert.Equal(100, new RegisterManagerLib.Training.TrainingGroup().StudentAdd(group, students.Rows[0]["ID"].ToString()).Code);
            // The grouped student's delete answers with a minus-led refusal after the #. The
            // ungrouped student is deleted, leaving one in the term.
            Assert.Equal("-已设置学员分组，无法删除", Text(new RM.Training.StudentList().Delete(students.Rows[0]["ID"].ToString())).Split('#')[1]);
            Assert.StartsWith("100#", Text(new RM.Training.StudentList().Delete(students.Rows[1]["ID"].ToString())));
            Assert.Equal(1, new global::RegisterManager.Training.TermStudent().GetStusNoByTermId(termId.ToString()).Rows.Count);
        }
        [Fact]
        public void TermGroupsCopiesAndMessagesAreRecordedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn();
            // The first term has one student and the second none, so the copied student is the
            // only row in other.
            long term = NewTerm("G" + Mark, 1), other = NewTerm("H" + Mark, 0);
            long student = Scalar("SELECT ID FROM Register_TrainingTermStudent WHERE TermID = " + term);
            // Gives the student a mobile number for the message to go to.
            Scalar("UPDATE Register_Member SET Mobile = '13900000002' WHERE ID = (SELECT MemberID FROM Register_TrainingTermStudent WHERE ID = " + student + ")\nSELECT 0");
            // Each of the three records below must carry UserID 1, the session user, whatever the
            // calls pass.
            new RM.Training.TrainingGroupAdd().Save(term, "0,组" + Mark + ",1", 0);
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_TrainingGroup WHERE TermID = " + term));
            new RM.Training.StudentCopyTo().CopyTo(other, student.ToString(), 0);
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_TrainingTermStudent WHERE TermID = " + other));
            new RM.Training.StudentListSendMsg().SendMsg(student.ToString(), "", "开课通知", 0);
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_TrainingTermStudentMsg WHERE TermStudentID = " + student));
        }

        [Fact]
        public void ExamAndEvaluationReportSumsTheScoresEntered()
        {
            SignIn();
            var category = new global::RegisterManager.Training.Category();
            // A category with two exams, so each loaded student gets two exam score rows.
            Assert.Equal(100, category.CategorySave(0, "S" + Mark, "汇总" + Mark, "", "", "", "", "", 0, "", 1, "",
                "<root><item ID=\"\" ExamCode=\"\" ExamName=\"理论\" ExamKind=\"1\" StudyHours=\"8\"></item><item ID=\"\" ExamCode=\"\" ExamName=\"实操\" ExamKind=\"1\" StudyHours=\"8\"></item></root>", null).Code);
            long cate = Scalar("SELECT ID FROM Register_TrainingCategory WHERE TrainingCode = 'S" + Mark + "'");
            Assert.Equal(100, new global::RegisterManager.Training.Term().TermSave(0, "U" + Mark, cate.ToString(), "0", "0", "汇总期", "期", 0, "", "2026", "2026-12-20", "2026-12-25", "", "", 1).Code);
            long termId = Scalar("SELECT ID FROM Register_TrainingTerm WHERE TermNo = 'U" + Mark + "'");
            NewTrainingClass("汇班" + Mark, 100);
            long reg = NewRegistration("汇班" + Mark, "汇生" + Mark, "U" + Mark, "100");
            long classStudent = Scalar("SELECT S.ID FROM Register_TrainingClassStudent S INNER JOIN Register_MemberRegisterTrainingClass C ON C.ID = S.MemberRegisterTrainingClassID WHERE C.MemberRegisterID = " + reg);
            var students = new global::RegisterManager.Training.TermStudent();
            // Loading the class student into the term creates its score rows, two here.
            Assert.Equal(100, students.LoadTermStudent(classStudent.ToString(), termId, 1).Code);

            DataTable scores = Rows("SELECT X.ID FROM Register_TrainingExamScore X INNER JOIN Register_TrainingTermStudent S ON S.ID = X.TermStudentID WHERE S.TermID = " + termId + " ORDER BY X.ID");
            Assert.Equal(2, scores.Rows.Count);
            // 70 and 85 go to the two rows in ID order; the summary then totals 155.
            Assert.StartsWith("100#", Text(new RM.Training.ExamScoreIndex().Save(scores.Rows[0][0] + "," + scores.Rows[1][0], "70,85", "1")));
            DataRow sum = students.ExamEvalSum(termId, "1", "").Rows[0];
            Assert.Equal(155m, PublicFuction.CNullToDec(sum["TotalScore"]));
            // With "0" in place of "1" the summary returns no rows.
            Assert.Equal(0, students.ExamEvalSum(termId, "0", "").Rows.Count);
        }

        [Fact]
        public void ExamScoreUploadKeepsTheImportTableWhenASheetLacksTheColumns()
        {
            // the score sheet and an empty second sheet, as Excel saves a workbook
            Assert.Contains("文件上传成功", UploadExamScores("学员名称,身份证号码,培训班名称,考试名称,考试得分,考试日期,备注", true));
            // Its one data row reaches the staging table.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM [学员考试成绩样表] WHERE [学员名称] = N'考生" + Mark + "'"));
            // a sheet without the columns: refused, and the uploaded rows stay
            Assert.DoesNotContain("文件上传成功", UploadExamScores("学员名称,考试得分", false));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM [学员考试成绩样表] WHERE [学员名称] = N'考生" + Mark + "'"));
        }

        /// <summary>Posts a workbook of one sheet (columns, one row) to the exam-score upload page; answers its reply.</summary>
        static string UploadExamScores(string columns, bool emptySheet)
        {
            // Sheet 0 gets the column names in row 0 and one data row: the Mark-suffixed student
            // name in the first column and "1" in the rest.
            Aspose.Cells.Workbook book = new Aspose.Cells.Workbook();
            string[] cols = columns.Split(',');
            for (int c = 0; c < cols.Length; c++)
            {
                book.Worksheets[0].Cells[0, c].PutValue(cols[c]);
                book.Worksheets[0].Cells[1, c].PutValue(c == 0 ? "考生" + Mark : "1");
            }
            // An extra worksheet is added empty, as a workbook saved from Excel carries more than
            // one sheet.
            if (emptySheet) book.Worksheets.Add();
            System.IO.MemoryStream body = new System.IO.MemoryStream();
            // Boundary b matches UploadRequest's Content-Type; the workbook bytes go between this
            // part header and the closing boundary.
            byte[] head = System.Text.Encoding.UTF8.GetBytes("--b\r\nContent-Disposition: form-data; name=\"f\"; filename=\"s.xls\"\r\n\r\n");
            body.Write(head, 0, head.Length);
            // Saved in the Excel 97-2003 format to match the part's s.xls file name.
            book.Save(body, Aspose.Cells.SaveFormat.Excel97To2003);
            byte[] tail = System.Text.Encoding.UTF8.GetBytes("\r\n--b--\r\n");
            body.Write(tail, 0, tail.Length);

            SignIn();
            // The session from SignIn is kept and attached to a new context built on the upload
            // request.
            System.Web.SessionState.IHttpSessionState session = System.Web.SessionState.SessionStateUtility.GetHttpSessionStateFromContext(HttpContext.Current);
            UploadRequest wr = new UploadRequest("/OfficeManagement/RegisterManager/MemberExamScoreImport.aspx", body.ToArray());
            // A new HttpContext is built because the multipart body comes from this worker
            // request.
            HttpContext.Current = new HttpContext(wr);
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
            new RM.MemberExamScoreImport().ProcessRequest(HttpContext.Current);
            return wr.ResponseJson;
        }

        /// <summary>A multipart upload: the posted body as bytes.</summary>
        class UploadRequest : FakeWorkerRequest
        {
            /// <summary>
            /// The whole multipart body, handed to the runtime as preloaded.
            /// </summary>
            readonly byte[] data;
            public UploadRequest(string path, byte[] data)
                : base("POST", path, null, new System.Collections.Generic.Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=b" } })
            {
                this.data = data;
            }
            /// <summary>
            /// The body is reported as fully preloaded, so the runtime reads it from this array
            /// alone.
            /// </summary>
            public override byte[] GetPreloadedEntityBody() { return data; }
            public override int GetTotalEntityBodyLength() { return data.Length; }
            public override int GetPreloadedEntityBodyLength() { return data.Length; }
            public override string GetKnownRequestHeader(int index)
            {
                // Content-Length is answered with the body's size; other headers come from the
                // base request.
                return index == HeaderContentLength ? data.Length.ToString() : base.GetKnownRequestHeader(index);
            }
        }

        [Fact]
        public void StudentQueryTakesTwoConditionsOnOneColumn()
        {
            SignIn();
            NewTerm(Mark + "q", 3);
            // Each condition is §field§operator§value, joined by |and. In a term of three students
            // numbered Mark+q1 to Mark+q3, at least q2 and at most q3 leaves students 2 and 3.
            Aspose.Cells.Cells cells = new Aspose.Cells.Workbook(Post(new RM.Training.RegisterMemberQuery(), "/OfficeManagement/RegisterManager/Training/RegisterMemberQuery.aspx",
                "fileds=StudentNo,MemberName&conditions=" + HttpUtility.UrlEncode("§StudentNo§>=§" + Mark + "q2|and§StudentNo§<=§" + Mark + "q3"))).Worksheets[0].Cells;
            Assert.Equal("生2,生3", string.Join(",", new[] { cells[1, 1].StringValue, cells[2, 1].StringValue }.OrderBy(s => s)));   // rows in no set order
            // MaxRow is zero-based, so 2 means a header row and two data rows.
            Assert.Equal(2, cells.MaxRow);
        }

        [Fact]
        public void SignInSheetHasAColumnForEachDayOfTheClass()
        {
            SignIn();
            long term = NewTerm(Mark + "g", 1);
            // selTerm posts the term; the page answers with the sign-in sheet as a workbook.
            Aspose.Cells.Cells cells = new Aspose.Cells.Workbook(Post(new StudentListPage(), "/OfficeManagement/RegisterManager/Training/StudentList.aspx", "selTerm=" + term)).Worksheets[0].Cells;
            // In row 1 the four class days fill columns 3 to 6; the first and last are checked.
            Assert.Equal("12月20日,12月23日", cells[1, 3].StringValue + "," + cells[1, 6].StringValue);
            // MaxColumn 6 is zero-based: three columns before the four day columns.
            Assert.Equal(6, cells.MaxColumn);
        }

        [Fact]
        public void StudentEditShowsNoPasswordAndKeepsItWhenLeftEmpty()
        {
            SignIn();
            // Encrypt gives the stored form the saves below are compared against.
            string stored = PublicFuction.Encrypt("Pw" + Mark);
            long member = Scalar("INSERT INTO Register_Member (RegisterID, Password, MemberName) VALUES ('e" + Mark + "', '" + stored + "', N'编" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            const string path = "/OfficeManagement/RegisterManager/Training/StudentEdit.aspx";
            StudentEditPage page = new StudentEditPage();
            // Opened by Id, the page fills its fields; the password box must stay empty.
            Post(page, path + "?Id=" + member, "");
            Assert.Equal("e" + Mark, page.Shown("txtUserName"));
            Assert.Equal("", page.Shown("txtPassword"));

            // Saving with mPassword empty keeps the stored cipher; with a new password, its
            // encrypted form is stored.
            Post(new StudentEditPage(), path, "method=save&id=" + member + "&mName=" + HttpUtility.UrlEncode("编" + Mark) + "&mPassword=");
            Assert.Equal(stored, Rows("SELECT Password FROM Register_Member WHERE ID = " + member).Rows[0][0].ToString());
            Post(new StudentEditPage(), path, "method=save&id=" + member + "&mName=" + HttpUtility.UrlEncode("编" + Mark) + "&mPassword=New" + Mark);
            Assert.Equal(PublicFuction.Encrypt("New" + Mark), Rows("SELECT Password FROM Register_Member WHERE ID = " + member).Rows[0][0].ToString());
        }

        /// <summary>The student edit page with the controls its markup declares; what a text field shows.</summary>
        class StudentEditPage : RM.Training.StudentEdit
        {
            public StudentEditPage()
            {
                // Every non-public field of StudentEdit whose type is a Control gets a new
                // instance of that type, so the page's code finds its controls set.
                foreach (System.Reflection.FieldInfo field in typeof(RM.Training.StudentEdit).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                    if (typeof(System.Web.UI.Control).IsAssignableFrom(field.FieldType)) field.SetValue(this, Activator.CreateInstance(field.FieldType));
            }

            public string Shown(string field)
            {
                // Reads the named field as an HtmlInputText and returns its Value; a field of
                // another type makes the cast throw.
                return ((System.Web.UI.HtmlControls.HtmlInputText)typeof(RM.Training.StudentEdit).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this)).Value;
            }
        }

        /// <summary>The student list with the controls its markup declares.</summary>
        class StudentListPage : RM.Training.StudentList
        {
            public StudentListPage()
            {
                // One button instance is assigned to all five button fields.
                btnShowDelete = btnSend = btnAlter = btnCopy = btnAddAlter = new System.Web.UI.HtmlControls.HtmlInputButton();
                CT1 = new RM.UserControl.CategoryTermStu();
            }
        }

        /// <summary>A user of a role with the given rights (MenuRight) on one menu; returns the user ID.</summary>
        static string UserWithRight(string menuID, string menuRight)
        {
            // Random.Next(999999) gives 0 to 999998, so the ID lies between 49000000 and 49999998.
            // It serves as both role and user ID, making the role this user's alone.
            long user = 49000000 + new Random().Next(999999);
            // The rights string is written as both MenuRight and ViewRight on the one menu.
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")\n" +
                "INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (" + user + ", '" + menuID + "', '" + menuRight + "', '" + menuRight + "')", null);
            return user.ToString();
        }

        /// <summary>The payment list with the controls its markup declares.</summary>
        class PaymentIndexPage : RM.MemberRegisterPaymentIndex
        {
            public PaymentIndexPage()
            {
                // The two controls the page sets, created here in place of its markup.
                litTrainingClassType = new System.Web.UI.WebControls.Literal();
                sltTrainingCate = new System.Web.UI.HtmlControls.HtmlSelect();
            }
        }

        // The payment list is refused to a user without its rights, also when its address names a menu that user may open
        [Fact]
        public void PaymentListIsRefusedWithoutItsRightWhateverMenuTheAddressNames()
        {
            SignIn();
            // The user holds rights on menu 106015 only; naming that menu in the address must
            // still bring the no-right message, while the administrator's post without it does
            // not.
            string user = UserWithRight("106015", "1000000000");
            string sent = new System.IO.StreamReader(Post(new PaymentIndexPage(), "/OfficeManagement/RegisterManager/MemberRegisterPaymentIndex.aspx?MenuID=106015", "", user)).ReadToEnd();
            Assert.Contains(Authorization.NoRightMessage, sent);
            Assert.DoesNotContain(Authorization.NoRightMessage, new System.IO.StreamReader(Post(new PaymentIndexPage(), "/OfficeManagement/RegisterManager/MemberRegisterPaymentIndex.aspx", "")).ReadToEnd());
        }

        /// <summary>The category page with the controls its markup declares.</summary>
        class CategoryAddPage : RM.Training.CategoryAdd
        {
            public CategoryAddPage()
            {
                foreach (System.Reflection.FieldInfo field in typeof(RM.Training.CategoryAdd).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                    if (typeof(System.Web.UI.Control).IsAssignableFrom(field.FieldType)) field.SetValue(this, Activator.CreateInstance(field.FieldType));
            }
            public string ExamRows { get { return strBuilder.ToString(); } }
        }

        // A category keeps the names of its exams as they are typed, quotes, ampersands and brackets too
        [Fact]
        public void CategoryKeepsItsExamNamesAsTyped()
        {
            SignIn();
            // examStr fields are separated by #; the name holds quotes, an ampersand and angle
            // brackets and must be stored exactly as typed.
            Post(new CategoryAddPage(), "/OfficeManagement/RegisterManager/Training/CategoryAdd.aspx", "method=save&tCode=Q" + Mark + "&tName=" + HttpUtility.UrlEncode("班别")
                + "&tFileCard=&examStr=" + HttpUtility.UrlEncode("#物业\"实务\" & <法规>#8##1"));
            Assert.Equal("物业\"实务\" & <法规>", Rows("SELECT E.ExamName FROM Register_TrainingCategoryExam E INNER JOIN Register_TrainingCategory C ON C.ID = E.TrainingCategoryID WHERE C.TrainingCode = 'Q" + Mark + "'").Rows[0][0].ToString());
        }

        // The category's edit page writes the stored codes and names of its exams into the rows' fields as text
        [Fact]
        public void CategoryEditWritesItsExamNamesIntoTheFieldsAsText()
        {
            SignIn();
            long cate = Scalar("INSERT INTO Register_TrainingCategory (TrainingCode, TrainingName) VALUES ('N" + Mark + "', N'班别')\nSELECT SCOPE_IDENTITY()");
            // The doubled single quotes in the SQL store a name containing apostrophes.
            Scalar("INSERT INTO Register_TrainingCategoryExam (TrainingCategoryID, ExamCode, ExamName, ExamKind) VALUES (" + cate + ", 'N" + Mark + "01', N'物业''实务''', 1)\nSELECT 0");
            CategoryAddPage page = new CategoryAddPage();
            Post(page, "/OfficeManagement/RegisterManager/Training/CategoryAdd.aspx?id=" + cate, "");
            // The edit page writes the name into a single-quoted value attribute with each
            // apostrophe as &#39;.
            Assert.Contains("value='物业&#39;实务&#39;'", page.ExamRows);
        }

        // A category is saved by a user with the modify right, not by one who may only open the page
        [Fact]
        public void CategoryIsNotSavedWithoutTheModifyRight()
        {
            SignIn();
            string user = UserWithRight("10601505", "1000000000");
            string form = "method=save&tName=" + HttpUtility.UrlEncode("班别" + Mark) + "&tFileCard=&examStr=&tCode=";
            // Whatever the refused save throws is swallowed; only the absence of the row is
            // checked.
            try { Post(new CategoryAddPage(), "/OfficeManagement/RegisterManager/Training/CategoryAdd.aspx", form + "R" + Mark, user); } catch (Exception) { }
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_TrainingCategory WHERE TrainingCode = 'R" + Mark + "'"));
            // Posted as the administrator, the default user, the same form saves one category.
            Post(new CategoryAddPage(), "/OfficeManagement/RegisterManager/Training/CategoryAdd.aspx", form + "M" + Mark);
            Assert.Equal(1, Scalar("SELECT COUNT(1) FROM Register_TrainingCategory WHERE TrainingCode = 'M" + Mark + "'"));
        }

        // An attendance is saved by a user with the add right, not by one who may only open the list
        [Fact]
        public void AttendanceIsNotSavedWithoutTheAddRight()
        {
            SignIn();
            long permit = Scalar("INSERT INTO Register_MemberClassPermit (MemberID, TrainingClassID, StudentID) VALUES (0, 0, 1)\nSELECT SCOPE_IDENTITY()");
            // With the limited user in the session, Save must throw UnauthorizedAccessException
            // and write nothing.
            HttpContext.Current.Session["UserID"] = UserWithRight("10602520", "1000000000");
            Assert.Throws<UnauthorizedAccessException>(() => new RM.StudentAttendanceAdd().Save(0, permit, "2026-12-21", "2026-12-21 08:20", 1));
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_StudentAttendance WHERE MemberClassPermitID = " + permit));
            // Back as the administrator, the same save adds one row.
            HttpContext.Current.Session["UserID"] = "1";
            new RM.StudentAttendanceAdd().Save(0, permit, "2026-12-21", "2026-12-21 08:20", 1);
            Assert.Equal(1, Scalar("SELECT COUNT(1) FROM Register_StudentAttendance WHERE MemberClassPermitID = " + permit));
        }

        // A teaching evaluation is deleted by a user with the delete right, not by one who may only open the list
        [Fact]
        public void TeachingEvaluationIsNotDeletedWithoutTheDeleteRight()
        {
            SignIn();
            long eval = Scalar("INSERT INTO Register_TeachingEvaluation (TheoryTeacher) VALUES (N'删" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            // With the limited user, Delete must throw and the evaluation stays.
            HttpContext.Current.Session["UserID"] = UserWithRight("10605005", "1000000000");
            Assert.Throws<UnauthorizedAccessException>(() => new RM.TeachingEvaluationList().Delete(eval.ToString()));
            Assert.Equal(1, Scalar("SELECT COUNT(1) FROM Register_TeachingEvaluation WHERE ID = " + eval));
            HttpContext.Current.Session["UserID"] = "1";
            new RM.TeachingEvaluationList().Delete(eval.ToString());
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_TeachingEvaluation WHERE ID = " + eval));
        }

        // A training class is deleted by a user with the delete right, not by one who may only open the page
        [Fact]
        public void TrainingClassIsNotDeletedWithoutTheDeleteRight()
        {
            SignIn();
            long cls = Scalar("INSERT INTO Register_TrainingClass (TrainingClassName) VALUES (N'删班" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            // With the limited user, Delete must throw and the class stays; as the administrator
            // it is removed.
            HttpContext.Current.Session["UserID"] = UserWithRight("101000", "1000000000");
            Assert.Throws<UnauthorizedAccessException>(() => new RM.TrainingClassAdd().Delete(cls.ToString()));
            Assert.Equal(1, Scalar("SELECT COUNT(1) FROM Register_TrainingClass WHERE ID = " + cls));
            HttpContext.Current.Session["UserID"] = "1";
            new RM.TrainingClassAdd().Delete(cls.ToString());
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_TrainingClass WHERE ID = " + cls));
        }

        // QR codes are written into the folder the call names when it lies in the site's folder, and nowhere else
        [Fact]
        public void QRCodesAreWrittenOnlyIntoAFolderOfTheSite()
        {
            SignIn();
            // The one student of a new one-student term.
            string student = Scalar("SELECT ID FROM Register_TrainingTermStudent WHERE TermID = " + NewTerm(Mark + "c", 1)).ToString();
            // A folder under the temp path, outside the site: CreateCode must reply "-1#" and must
            // not create it.
            string outside = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "qr" + Mark) + "/";
            Assert.StartsWith("-1#", new RM.Training.QRCodeStudentList().CreateCode(student, outside));
            Assert.False(System.IO.Directory.Exists(outside));
            // A folder under the site's upload/file folder is accepted and gets one jpg for the
            // one student.
            string inside = SiteContext.Site + "upload/file/qr" + Mark + "/";
            try
            {
                Assert.StartsWith("100#", new RM.Training.QRCodeStudentList().CreateCode(student, inside));
                Assert.Single(System.IO.Directory.GetFiles(inside, "*.jpg"));
            }
            finally { if (System.IO.Directory.Exists(inside)) System.IO.Directory.Delete(inside, true); }
        }

        // The member edit pages show no password; a save with the field left empty (or holding the cipher of an empty one) keeps it
        [Fact]
        public void MemberEditPagesShowNoPasswordAndKeepItWhenLeftEmpty()
        {
            SignIn();
            string stored = PublicFuction.Encrypt("Pw" + Mark);
            long member = Scalar("INSERT INTO Register_Member (RegisterID, Password, MemberName, MemberType) VALUES ('q" + Mark + "', '" + stored + "', N'编" + Mark + "', 1)\nSELECT SCOPE_IDENTITY()");
            // Both member edit pages are checked the same way: their Control fields are filled by
            // reflection, then each is opened by ID.
            foreach (System.Web.UI.Page page in new System.Web.UI.Page[] { new RM.MemberEdit(), new RM.PersonMemberEdit() })
            {
                System.Reflection.FieldInfo[] fields = page.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                foreach (System.Reflection.FieldInfo field in fields)
                    if (typeof(System.Web.UI.Control).IsAssignableFrom(field.FieldType)) field.SetValue(page, Activator.CreateInstance(field.FieldType));
                Post(page, "/OfficeManagement/RegisterManager/" + page.GetType().Name + ".aspx?ID=" + member, "");
                // Reads a named HtmlInputText field of the page and returns its Value.
                Func<string, string> shown = name => ((System.Web.UI.HtmlControls.HtmlInputText)fields.First(f => f.Name == name).GetValue(page)).Value;
                Assert.Equal("q" + Mark, shown("RegisterID"));
                Assert.Equal("", shown("PassWord"));
            }
            foreach (Func<string, string> save in new Func<string, string>[] { new RM.MemberEdit().Save, new RM.PersonMemberEdit().Save })
                foreach (string empty in new[] { "", PublicFuction.Encrypt("") })
                {
                    Assert.Equal("100", save("ID∝" + member + "§MemberName∝编" + Mark + "§PassWord∝" + empty));
                    Assert.Equal(stored, Rows("SELECT Password FROM Register_Member WHERE ID = " + member).Rows[0][0].ToString());
                }
            // A non-empty cipher replaces the stored password.
            Assert.Equal("100", new RM.PersonMemberEdit().Save("ID∝" + member + "§PassWord∝" + PublicFuction.Encrypt("New" + Mark)));
            Assert.Equal(PublicFuction.Encrypt("New" + Mark), Rows("SELECT Password FROM Register_Member WHERE ID = " + member).Rows[0][0].ToString());
        }

        [Fact]
        public void MarketReportCountsJobTitlesUnderTheirOwnHeadings()
        {
            SignIn();
            // Four students with job titles 1 to 4 in one term.
            long term = NewTerm(Mark + "r", 4);
            string cate = Scalar("SELECT TrainingCategoryID FROM Register_TrainingTerm WHERE ID = " + term).ToString();
            // The report comes back as a Word document, read here with NPOI.
            var doc = new NPOI.XWPF.UserModel.XWPFDocument(Post(new RM.Report.Training.MarketReportDetail(), "/OfficeManagement/RegisterManager/Report/Training/MarketReportDetail.aspx?termid=" + term + "&cateid=" + cate, ""));
            // Paragraph texts are joined before the check; the four job titles must fall under the
            // headings with counts 2, 0 and 2.
            Assert.Contains("总裁、董事长（2）、总经理、副总（0）、项目经理、部门经理（2）", string.Concat(doc.Paragraphs.Select(p => p.Text)));
        }
    }
}
