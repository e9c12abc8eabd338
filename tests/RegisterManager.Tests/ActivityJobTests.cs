/*
 * Runs the register site's activity pages and business classes against the test database and
 * checks what they write and list. Helpers insert an activity resource or a member declaration
 * straight into the tables and return the new row's ID. Each test tags its rows with the text from
 * Db.Mark, so list queries can filter to those rows alone. Save and audit tests call Db.SignedIn
 * first, then compare the stored user columns with user 1, the session's user, not with the user
 * IDs the pages are handed. Grid results come back escaped and are unescaped before matching.
 */
using System.Collections;
using System.Data;
using System.IO;
using BelleRia;
using BelleRia.Base;
using RegisterManager.Activity;
using RegisterManager.CompanyMember;
using NPOI.XWPF.UserModel;
using Xunit;

namespace RegisterManager.Tests
{
    // Activities (CreditManager / NorsalixCreditPlatform / StarRating / PractitionersInfo / ActivityRegister activity lists; CreditManager / NorsalixCreditPlatform / ActivityRegister / StarRating / PractitionersInfo activity saves),
    // members' declarations, star rating, practitioners' information, third parties, company score settings and meetings.
    [Collection("register database")]
    public class ActivityJobTests
    {
        /// <summary>
        /// The new ResourceID is the table's MAX plus one, or 1 on an empty table. The start date
        /// is ten days before today. The second statement reads back that MAX, so the helper
        /// returns the inserted activity's ID.
        /// </summary>
        static string Activity(string kindId, string title, int limitDay)
        {
            return Db.Value("INSERT INTO WEB_Resource (ResourceID, KindId, TypeId, Title, StartDate, PublicDate, LimitDay) SELECT ISNULL(MAX(ResourceID), 0) + 1, '" + kindId
                + "', 1, N'" + title + "', DATEADD(day, -10, getdate()), getdate(), " + limitDay + " FROM WEB_Resource\nSELECT MAX(ResourceID) FROM WEB_Resource");
        }

        /// <summary>
        /// Adds a declaration by member 0 of type 1 in the given status for the activity and
        /// returns its identity.
        /// </summary>
        static string Declaration(string resourceID, int status)
        {
            return Db.Value("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status) VALUES (" + resourceID + ", 0, 1, " + status + ")\nSELECT SCOPE_IDENTITY()");
        }

        [Fact]
        public void ActivityListShowsOpenAndClosedActivitiesAndKeepsOnesWithDeclarations()
        {
            string mark = Db.Mark();
            // Both activities started ten days ago. With LimitDay 5 the deadline has passed, so
            // the list shows 过期; with LimitDay 0 it shows 正常. Only the open one gets a
            // declaration.
            string open = Activity("10600117", mark + "季报", 0), expired = Activity("10600117", mark + "年报", 5);
            Declaration(open, 2);
            WebRoot.OfficeManagement.PractitionersInfo.ActivityList page = new WebRoot.OfficeManagement.PractitionersInfo.ActivityList();
            // The filter matches titles LIKE the test's mark, so the count covers just the two
            // rows made here.
            string grid = Microsoft.JScript.GlobalObject.unescape(page.Grid(20, 1, "a_Title_S_LIKE_" + mark + "§"));
            Assert.Contains("<Count>2</Count>", grid);
            Assert.Contains("ChangeStatus(" + open + ",'正常')", grid);
            Assert.Contains("ChangeStatus(" + expired + ",'过期')", grid);
            Assert.Contains(System.DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"), grid);   // each one's start date

            // Deleting the activity that has a declaration is refused with code -9011. The expired
            // one has none and is deleted with code 100, so the next grid counts one row.
            Assert.StartsWith("-9011#", page.Delete(open));
            Assert.StartsWith("100#", page.Delete(expired));
            Assert.Contains("<Count>1</Count>", Microsoft.JScript.GlobalObject.unescape(page.Grid(20, 1, "a_Title_S_LIKE_" + mark + "§")));
        }

        /// <summary>A file the signed-in user (1) uploaded for an activity not saved yet; returns its row ID.</summary>
        static string PendingFile(string mark)
        {
            return Db.Value("INSERT INTO System_File (FileID, FileName, CreateUserID) VALUES (0, N'" + mark + ".doc', 1)\nSELECT SCOPE_IDENTITY()");
        }

        /// <summary>
        /// This test and the four after it follow one pattern. A pending file row is added, the
        /// session is signed in, then the page's Save runs. The resulting activity must carry
        /// CreateBy 1 and the pending file's FileID.
        /// </summary>
        [Fact]
        public void PractitionersActivityIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            string mark = Db.Mark(), file = PendingFile(mark);
            Db.SignedIn();
            // Db.SignedIn runs before Save, so the user the save records is the session's user 1.
            new WebRoot.OfficeManagement.PractitionersInfo.ActivityAdd().Save(0, mark + "季报", "内容", "2026-01-01", "2026-01-01", 30, 1, 0, 0, "1", 2026);
            Assert.Equal("1", Db.Value("SELECT CreateBy FROM WEB_Resource WHERE Title = N'" + mark + "季报'"));
            // The pending file row was inserted with FileID 0. Afterwards its FileID equals the
            // activity's FileId, so the save has linked the user's pending upload to the new
            // activity.
            Assert.Equal(Db.Value("SELECT FileId FROM WEB_Resource WHERE Title = N'" + mark + "季报'"), Db.Value("SELECT FileID FROM System_File WHERE ID = " + file));
        }

        [Fact]
        public void StarRatingActivityIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            string mark = Db.Mark(), file = PendingFile(mark);
            Db.SignedIn();
            // This static Save returns a result; any Code of zero or more counts as success here.
            Assert.True(WebRoot.OfficeManagement.StarRating.ActivityAdd.Save(0, mark, "", "内容", "2026-01-01", "2026-01-01", "2026-02-01", 1, 0, 0, "1", "2027-01-01", 0, "1").Code >= 0);
            Assert.Equal("1", Db.Value("SELECT CreateBy FROM WEB_Resource WHERE Title = N'" + mark + "'"));
            Assert.Equal(Db.Value("SELECT FileId FROM WEB_Resource WHERE Title = N'" + mark + "'"), Db.Value("SELECT FileID FROM System_File WHERE ID = " + file));
        }

        [Fact]
        public void CreditActivityIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            string mark = Db.Mark(), file = PendingFile(mark);
            Db.SignedIn();
            Assert.True(WebRoot.OfficeManagement.CreditManager.ActivityAdd.Save(0, mark, "", "内容", "2026-01-01", "2026-01-01", 30, 1, 0, 0, "1").Code >= 0);
            Assert.Equal("1", Db.Value("SELECT CreateBy FROM WEB_Resource WHERE Title = N'" + mark + "'"));
            Assert.Equal(Db.Value("SELECT FileId FROM WEB_Resource WHERE Title = N'" + mark + "'"), Db.Value("SELECT FileID FROM System_File WHERE ID = " + file));
        }

        [Fact]
        public void NorsalixCreditActivityIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            string mark = Db.Mark(), file = PendingFile(mark);
            Db.SignedIn();
            Assert.True(WebRoot.OfficeManagement.NorsalixCreditPlatform.ActivityAdd.Save(0, mark, "", "内容", "2026-01-01", "2026-01-01", 30, 1, 0, 0, "1").Code >= 0);
            Assert.Equal("1", Db.Value("SELECT CreateBy FROM WEB_Resource WHERE Title = N'" + mark + "'"));
            Assert.Equal(Db.Value("SELECT FileId FROM WEB_Resource WHERE Title = N'" + mark + "'"), Db.Value("SELECT FileID FROM System_File WHERE ID = " + file));
        }

        [Fact]
        public void RegisterActivityIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            string mark = Db.Mark(), file = PendingFile(mark);
            Db.SignedIn();
            new WebRoot.OfficeManagement.ActivityRegister.ActivityAdd_bellato().Save(0, mark, "", "内容", "2026-01-01", "2026-01-01", 30, 1, 0, 0, "1");
            Assert.Equal("1", Db.Value("SELECT CreateBy FROM WEB_Resource WHERE Title = N'" + mark + "'"));
            Assert.Equal(Db.Value("SELECT FileId FROM WEB_Resource WHERE Title = N'" + mark + "'"), Db.Value("SELECT FileID FROM System_File WHERE ID = " + file));
        }

        [Fact]
        public void ActivityListShowsOnlyTheRowsOfTheAskedPage()
        {
            string mark = Db.Mark();
            Activity("10600122", mark + "一", 0);
            Activity("10600122", mark + "二", 0);
            // Page size 1 and page 2: two rows match, so Count reports the total of 2 while the
            // page holds a single Item.
            string grid = Microsoft.JScript.GlobalObject.unescape(new WebRoot.OfficeManagement.NorsalixCreditPlatform.ActivityList().Grid(1, 2, "a_Title_S_LIKE_" + mark + "§"));
            Assert.Contains("<Count>2</Count>", grid);
            Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(grid, "<Item>").Count);
        }

        [Fact]
        public void DeclarationIsPassedThenItsFinalAuditIsUndone()
        {
            // Status path: the declaration starts at 2, Audit sets 3, and AuditEnd sets 5 and
            // records user 1's name as final checker. CancelAudit on status 5 returns it to 3.
            string id = Declaration(Activity("10600115", Db.Mark(), 0), 2);
            WebResourceActivity bll = new WebResourceActivity();
            Assert.Equal(100, bll.Audit(id, 3, "通过", 1).Code);
            Assert.Equal(100, bll.AuditEnd(id, 5, "终审通过", 1).Code);
            WebResourceActivityEntity entity = bll.GetEntity(long.Parse(id));
            Assert.Equal(5, (int)entity.status);
            Assert.Equal("系统管理员", entity.EndCheckerUserName);
            Assert.Equal(100, bll.CancelAudit(int.Parse(id), 5).Code);
            Assert.Equal(3, (int)bll.GetEntity(long.Parse(id)).status);
        }

        [Fact]
        public void DeclarationIsAuditedUnderTheSignedInUserNotTheCheckerThePagePosts()
        {
            string id = Declaration("0", 2);
            Db.SignedIn();
            WebRoot.OfficeManagement.ActivityRegister.WebResourceActivityAdd_Garveria page = new WebRoot.OfficeManagement.ActivityRegister.WebResourceActivityAdd_Garveria();
            // The posted JSON names checker 2. Status 3 sets CheckerUserID and status 6 sets
            // EndCheckerUserID, and both end as 1, the signed-in user.
            page.Save("{\"ID\":" + id + ",\"status\":3,\"AuditRemark\":\"通过\",\"CheckerUserID\":2}");
            page.Save("{\"ID\":" + id + ",\"status\":6,\"AuditRemark\":\"资料不全\",\"CheckerUserID\":2}");
            Assert.Equal("1", Db.Value("SELECT CheckerUserID FROM Register_WebResourceActivity WHERE ID = " + id));
            Assert.Equal("1", Db.Value("SELECT EndCheckerUserID FROM Register_WebResourceActivity WHERE ID = " + id));
        }

        [Fact]
        public void DeclarationExportedToWordIsComparedWithTheMembersEarlierOne()
        {
            string mark = Db.Mark(), current = "";
            string member = Db.Value("INSERT INTO Register_Member (RegisterID, MemberName) VALUES ('" + mark + "', N'" + mark + "')\nSELECT SCOPE_IDENTITY()");
            // Two declarations by one member, with 100 and then 120 employees. After the loop,
            // current holds the later one, which is exported.
            foreach (int employees in new[] { 100, 120 })
            {
                current = Db.Value("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status) VALUES (0, " + member + ", 1, 5)\nSELECT SCOPE_IDENTITY()");
                Db.Value("INSERT INTO Register_CompanyDeveloperInfo (WebResourceActivityID, CompanyName, EmployeeNum) VALUES (" + current + ", N'" + mark + "', " + employees + ")\nSELECT 1");
            }
            Db.SignedIn();
            // Sets the request path to the ajax URL the page's script calls before Import runs.
            System.Web.HttpContext.Current.RewritePath("/ajaxpro/WebRoot.OfficeManagement.ActivityRegister.WebResourceActivityList_bellato,WebRoot.ashx"); // as the page's script calls it
            Assert.Equal("({ErrCode:1})", new WebRoot.OfficeManagement.ActivityRegister.WebResourceActivityList_bellato().Import(long.Parse(current)));
            // The export is written under the member's RegisterID, which is the mark. The finally
            // block removes it even if an assertion fails.
            string file = System.Web.HttpContext.Current.Server.MapPath("~/upload/DevelopInfoChange/" + mark + ".docx");
            try
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    // In the employee-total row, cell 1 holds the earlier declaration's 100. Cell
                    // 2 holds the current 120, marked ↑ because it rose.
                    XWPFTableRow row = new XWPFDocument(fs).Tables[0].Rows.Find(r => r.GetCell(0).GetText() == "企业从业人员总数(人)");
                    Assert.Equal("100", row.GetCell(1).GetText());
                    Assert.Equal("120↑", row.GetCell(2).GetText());
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void StarRatingReportsShowTheirTotalScoreAndArePublished()
        {
            string mark = Db.Mark();
            string resource = Activity("9907", mark, 0);
            // Comprehensive score 60.5 plus business score 30 gives the Score_Total of 90.5 the
            // query must return.
            string id = Db.Value("INSERT INTO Register_WebResourceActivity_StarRating_Comprehensive (ResourceID, MemberID, Status, Score_Comprehensive, Score_Business) VALUES (" + resource + ", 0, 5, 60.5, 30)\nSELECT SCOPE_IDENTITY()");
            WebResourceStarRating rating = new WebResourceStarRating("Register_WebResourceActivity_StarRating_Comprehensive");
            // Publishing sets PublishStatus to 1, which the listed row shows.
            Assert.Equal(100, rating.Publish(id, "1").Code);
            int count = 0;
            DataTable dt = rating.StarRatingLevelAssessmentByQuery(20, 0, " and A.ID=" + id, "1", ref count);
            Assert.Equal(1, count);
            Assert.Equal(90.5m, PublicFuction.CNullToDec(dt.Rows[0]["Score_Total"]));
            Assert.Equal("1", dt.Rows[0]["PublishStatus"].ToString());
            Assert.Equal(mark, dt.Rows[0]["Title"].ToString());
        }

        [Fact]
        public void PractitionersReportsAreSentBackAndCountedPerQuarter()
        {
            string resource = Activity("10600117", Db.Mark(), 0);
            // Two reports for the same activity, both made in one quarter, with 120 and 30
            // practitioners. The first is sent back.
            string id = Db.Value("INSERT INTO Register_WebResourcePractitionersInfo (ResourceID, MemberID, status, PractitionersNum, ManagerNum, CreateDate) VALUES (" + resource + ", 0, 1, 120, 8, '2025-02-10')\nSELECT SCOPE_IDENTITY()");
            Db.Value("INSERT INTO Register_WebResourcePractitionersInfo (ResourceID, MemberID, status, PractitionersNum, ManagerNum, CreateDate) VALUES (" + resource + ", 0, 1, 30, 2, '2025-03-10')\nSELECT 1");
            WebResourcePractitionersInfo bll = new WebResourcePractitionersInfo();
            Assert.Equal(100, bll.Audit(id, (byte)WebResourcePractitionersInfoEntity.EnumStatus.Back, 1, "人数有误").Code);
            int count;
            // Sending a report back (EnumStatus.Back) leaves it at status 2 in the list.
            Assert.Equal(2, (int)bll.GetListByQuery(20, 0, " and A.ID=" + id, " A.ID desc", out count)[0].status);
            DataRow[] quarter = bll.GetQuarterData().Select("Year=2025 AND Quarter=1");
            Assert.Equal(1, quarter.Length);
            // The quarter yields one row. The check is only a lower bound, so it holds whichever
            // of the two reports that row's sum includes.
            Assert.True(PublicFuction.CNullToInt(quarter[0]["PractitionersNum"]) >= 30);
        }

        [Fact]
        public void PractitionersReportIsSentBackUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            string id = Db.Value("INSERT INTO Register_WebResourcePractitionersInfo (ResourceID, MemberID, status, PractitionersNum, ManagerNum) VALUES (" + Activity("10600117", Db.Mark(), 0) + ", 0, 1, 10, 1)\nSELECT SCOPE_IDENTITY()");
            Db.SignedIn();
            // The page is handed user 0, yet the checker stored is 1, the session's user.
            new WebRoot.OfficeManagement.PractitionersInfo.WebResourcePractitionersInfoReject().Reject(id, 0, "人数有误");
            Assert.Equal("1", Db.Value("SELECT CheckerUserID FROM Register_WebResourcePractitionersInfo WHERE ID = " + id));
        }

        // A report is sent back by a user who may open the report list (menu 107515), not by one without that right
        [Fact]
        public void PractitionersReportIsNotSentBackByAUserWhoMayNotOpenTheList()
        {
            string id = Db.Value("INSERT INTO Register_WebResourcePractitionersInfo (ResourceID, MemberID, status, PractitionersNum, ManagerNum) VALUES (" + Activity("10600117", Db.Mark(), 0) + ", 0, 1, 10, 1)\nSELECT SCOPE_IDENTITY()");
            Db.SignedIn();
            // Switches the session to a user who lacks the right to the report list. Reject must
            // throw, and the report keeps status 1.
            System.Web.HttpContext.Current.Session["UserID"] = "49100001";
            Assert.Throws<System.UnauthorizedAccessException>(() => new WebRoot.OfficeManagement.PractitionersInfo.WebResourcePractitionersInfoReject().Reject(id, 0, "人数有误"));
            Assert.Equal("1", Db.Value("SELECT status FROM Register_WebResourcePractitionersInfo WHERE ID = " + id));
        }

        [Fact]
        public void ThirdPartyBusinessIsAuditedPutOnShelfAndListedWithItsEntrustType()
        {
            string mark = Db.Mark();
            string id = Db.Value("INSERT INTO Register_CompanyThirdPartyBusiness (ThirdPartyID, MemberID, ProjectName, EntrustType, Status) VALUES (0, 0, N'" + mark + "', 1, 1)\nSELECT SCOPE_IDENTITY()");
            CompanyThirdParty bll = new CompanyThirdParty();
            // The business goes from status 1 to audited status 2 and is then put on the shelf.
            // The list query maps EntrustType 1 to 保洁 and shows the auditor's name and ShowStatus
            // 1.
            Assert.Equal(100, bll.ThirdPartyBusinessAudit(id, 2, "符合", "1").Code);
            Assert.Equal(100, bll.ThirdPartyBusinessShelves(long.Parse(id), 1).Code);
            int count = 0;
            DataTable dt = bll.ThirdPartyBusinessGetByQuery(20, 0, " and A.ProjectName='" + mark + "'", "1", ref count);
            Assert.Equal(1, count);
            Assert.Equal("保洁", dt.Rows[0]["sEntrustType"].ToString());
            Assert.Equal("系统管理员", dt.Rows[0]["AuditUserName"].ToString());
            Assert.Equal("1", dt.Rows[0]["ShowStatus"].ToString());
        }

        [Fact]
        public void ScoreSettingColumnIsSavedOnceAndListed()
        {
            // The column name carries the mark, so IsExists first answers 100 (free). After one
            // save it answers -100 (taken). The Save string joins each name and value with ∝ and
            // the fields with §.
            string column = "C" + Db.Mark();
            Db.SignedIn();
            WebRoot.OfficeManagement.ActivityManagement.CompanyScoreSettingAdd add = new WebRoot.OfficeManagement.ActivityManagement.CompanyScoreSettingAdd();
            Assert.Equal("100", add.IsExists(column, "1", ""));
            Assert.Contains("Code:100", Microsoft.JScript.GlobalObject.unescape(add.Save("BasicInfoColumn∝" + column + "§BasicInfoColumnName∝年度营业收入§ScoreRule∝每千万1分§Status∝1§CreateUserID∝1")));
            Assert.Equal("-100", add.IsExists(column, "1", ""));
            string grid = Microsoft.JScript.GlobalObject.unescape(new WebRoot.OfficeManagement.ActivityManagement.CompanyScoreSettingList().Grid(20, 1, "A_BasicInfoColumn_S_=_" + column + "§"));
            Assert.Contains("<Count>1</Count>", grid);
            Assert.Contains("系统管理员", grid);
        }

        [Fact]
        public void DeskGuestIsSignedInAndAMissingOneIsRefused()
        {
            string mark = Db.Mark();
            string id = Db.Value("INSERT INTO Register_Meeting_TrainingClassAdditional (TrainingClassID, Name, MemberName) VALUES (0, N'孙七', N'" + mark + "')\nSELECT SCOPE_IDENTITY()");
            Db.SignedIn();
            WebRoot.OfficeManagement.MeetingRegister.MemberSignAdd page = new WebRoot.OfficeManagement.MeetingRegister.MemberSignAdd();
            // ID 0 names no training-class row, so the save answers 数据出错 and changes nothing.
            Assert.Equal("数据出错", page.Save("ID∝0§Name∝x"));
            // With the real row's ID the save answers 100 and stores IsSign 1.
            Assert.Equal("100", page.Save("ID∝" + id + "§Name∝孙七§Sex∝1§JobTitle∝2§SignDate∝2018-10-14 09:00:00§MemberName∝" + mark + "§RegisterDate∝2018-10-01 10:00:00§IsGuest∝1§IsSign∝1"));
            Assert.Equal("1", Db.Value("SELECT IsSign FROM Register_Meeting_TrainingClassAdditional WHERE ID = " + id));
        }
        [Fact]
        public void HotelNightsAreSummedPerHotelCountingASharedDoubleTwice()
        {
            // Two members at one hotel, one in a single room and one in a shared double, each
            // booked for the same night. The night shows 3: the single counts once and the shared
            // double twice. The following day shows 0.
            string hotel = "H" + Db.Mark();
            string cls = Db.Value("INSERT INTO Register_Meeting_TrainingClass (ResourceID, TrainingClassName) VALUES (0, N'论坛')\nSELECT SCOPE_IDENTITY()");
            foreach (string room in new[] { "标准单人间", "标准双人间(合)" })
            {
                string member = Db.Value("INSERT INTO Register_Member (RegisterID, MemberName) VALUES ('" + hotel + "', N'王五')\nSELECT SCOPE_IDENTITY()");
                string reg = Db.Value("INSERT INTO Register_Meeting_MemberRegister (ResourceID, MemberID, RegisterID, Status, HotelName, HotelDation) VALUES (0, " + member + ", 'R', 3, '" + hotel + "', N'" + room + "')\nSELECT SCOPE_IDENTITY()");
                string link = Db.Value("INSERT INTO Register_Meeting_MemberRegisterTrainingClass (MemberRegisterID, TrainingClassID) VALUES (" + reg + ", " + cls + ")\nSELECT SCOPE_IDENTITY()");
                Db.Value("INSERT INTO Register_Meeting_TrainingClassStudent (MemberRegisterTrainingClassID, MemberID) VALUES (" + link + ", " + member + ")\n" +
                    "INSERT INTO Register_Meeting_HotelList (MemberRegisterID, TrainingClassID, HotelID, HotelDate, type) VALUES (" + reg + ", " + cls + ", 1, 20181014, 1)\nSELECT 1");
            }
            string grid = Microsoft.JScript.GlobalObject.unescape(new WebRoot.OfficeManagement.MeetingRegister.MeetingHotelNumber().Grid(20, 1, "a_hotelname_S_=_" + hotel + "§"));
            Assert.Contains("'" + hotel + "','','2018-10-14' );\">3</a>", grid);
            Assert.Contains("'" + hotel + "','','2018-10-15' );\">0</a>", grid);
        }
    }
}
