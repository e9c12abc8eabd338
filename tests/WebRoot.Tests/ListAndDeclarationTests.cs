/*
 * Drives page classes and library classes against the shared site database, signed in as user 1,
 * and checks both what they return and the rows they leave behind. Each test seeds its own rows
 * with raw SQL and reads new identities back through Scalar. Inserted names and numbers carry
 * Mark, so rows from different runs can be told apart. Page replies come back escaped, so they
 * pass through GlobalObject.unescape before their text is searched. The collection attribute puts
 * these tests in one xUnit collection with the other classes that use the same database, so they
 * never run in parallel with them.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Microsoft.JScript;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// The class-move list, the park-fee group message details and the member declarations (delete from the list, pass and fail,
    /// the audit page's checkers, city audits) through their pages and library classes, on the database stand-in, signed in as the administrator.
    /// </summary>
    [Collection("site database")]
    public class ListAndDeclarationTests
    {
        /// <summary>
        /// Formed once for the type, so every test in a run shares it. It separates runs only to
        /// the millisecond. For example, a start at 14:03:07.123 gives "140307123".
        /// </summary>
        static readonly string Mark = DateTime.Now.ToString("HHmmssfff");

        /// <summary>
        /// Must run before a page is constructed, because it creates the HttpContext.Current that
        /// the pages and the session depend on. The assert stops the test early when the site could
        /// not be set up.
        /// </summary>
        static void SignIn(string path)
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", path);
            HttpContext.Current.Session["UserID"] = "1";
            HttpContext.Current.Session["UserName"] = "admin";
            HttpContext.Current.Session["DBAccessID"] = "1";
        }

        /// <summary>
        /// Fails the test, showing the SQL, when the query code is negative, and otherwise returns
        /// the first cell of the first row. Inserts end in SELECT SCOPE_IDENTITY() to get the new
        /// ID. Inserts whose ID is not needed end in SELECT 1, so there is still a row to read.
        /// </summary>
        static long Scalar(string sql)
        {
            DataTable dt = new DataTable();
            Assert.True(DataSource.Query(sql, null, dt).Code >= 0, sql);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        [Fact]
        public void ClassMoveListShowsTheRegistrationNumberNotTheMembersLogin()
        {
            SignIn("/OfficeManagement/RegisterManager/Training/StudentList.aspx");
            // Builds the chain member → registration → class link → class student → term → term
            // student. The member's RegisterID starts with "L" and the registration's starts with
            // "R", so the grid below shows which of the two numbers it printed.
            long member = Scalar("INSERT INTO Register_Member (RegisterID, MemberName) VALUES ('L" + Mark + "', N'转班" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            long reg = Scalar("INSERT INTO Register_MemberRegister (RegisterID, MemberID, Status) VALUES ('R" + Mark + "', " + member + ", 2)\nSELECT SCOPE_IDENTITY()");
            long link = Scalar("INSERT INTO Register_MemberRegisterTrainingClass (MemberRegisterID) VALUES (" + reg + ")\nSELECT SCOPE_IDENTITY()");
            long student = Scalar("INSERT INTO Register_TrainingClassStudent (MemberRegisterTrainingClassID, MemberID) VALUES (" + link + ", " + member + ")\nSELECT SCOPE_IDENTITY()");
            long term = Scalar("INSERT INTO Register_TrainingTerm (TermNo, TermName) VALUES ('T" + Mark + "', N'期" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            long termStudent = Scalar("INSERT INTO Register_TrainingTermStudent (TermID, MemberID, TrainingClassStudentID, StudentNo) VALUES (" + term + ", " + member + ", " + student
                + ", 'T" + Mark + "001')\nSELECT SCOPE_IDENTITY()");
            // The second argument 1 selects the kind of move. A reply that starts with "100#" is
            // taken as success.
            Assert.StartsWith("100#", GlobalObject.unescape(new OfficeManagement.RegisterManager.Training.StudentList().Alter(termStudent.ToString(), 1)));

            // The filter "A_OrgTermID_I_=_<term>§" selects the moves out of the seeded term. There
            // must be exactly one row, showing the registration's "R" number and not the member's
            // "L" login.
            string grid = GlobalObject.unescape(new OfficeManagement.RegisterManager.Training.TrainingGroupStudent_AlterLoad().Grid(20, 1, "A_OrgTermID_I_=_" + term + "§"));
            Assert.Contains("<Count>1</Count>", grid);
            Assert.Contains("R" + Mark, grid);
            Assert.DoesNotContain("L" + Mark, grid);
        }

        [Fact]
        public void ClassMoveIsRecordedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn("/OfficeManagement/RegisterManager/Training/StudentList.aspx");
            // TermID and MemberID are 0 because only the move record matters here, not a real
            // member or term.
            long termStudent = Scalar("INSERT INTO Register_TrainingTermStudent (TermID, MemberID, StudentNo) VALUES (0, 0, 'A" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            Assert.StartsWith("100#", GlobalObject.unescape(new OfficeManagement.RegisterManager.Training.StudentList().Alter(termStudent.ToString(), 0)));
            // The move record must carry user 1 from the session, not any user ID the page call
            // could supply.
            Assert.Equal(1, Scalar("SELECT UserID FROM Register_TrainingTermStudentAlter WHERE TermStudentID = " + termStudent));
        }

        [Fact]
        public void ParkFeeDetailListGivesTheGroupsParkChargeDateAndFiltersByIt()
        {
            SignIn("/CrmManagement/MessageGroup/MessageSend_Detail_Park.aspx");
            // A park-fee group (kind '5') whose park charge date falls at the end of the month the
            // filters below test.
            long group = Scalar("INSERT INTO CRM_MessageGroup (MessageGroupKind, MessageContent, Remark, ParkChargeDateBegin) VALUES ('5', N'车位费', '" + Mark + "', '2026-11-30')\n"
                + "SELECT SCOPE_IDENTITY()");
            // Both statements run in one batch. SCOPE_IDENTITY() in the second statement is the
            // message just inserted, which links it to the group. Code 100 is expected back.
            Assert.Equal(100, DataSource.Execute("INSERT INTO CRM_MessageSend (Destination, MessageContent) VALUES ('13944440001', N'车位费到期')\n"
                + "INSERT INTO CRM_MessageSendPreUpload (MessageGroupID, MessageSendPreID, MessageSendID) VALUES (" + group + ", 0, SCOPE_IDENTITY())", null).Code);
            var page = new CrmManagement.MessageGroup.MessageSend_Detail_Park();

            // This filter uses "key∝value§" pairs. The range ends on the group's own date, so the
            // one message is listed, and the date appears as DateTime.ToString renders it in the
            // current culture.
            string grid = GlobalObject.unescape(page.Grid(20, 1, "MessageGroupID∝" + group + "§ParkChargeDateBegin∝2026-11-01§ParkChargeDateEnd∝2026-11-30§"));
            Assert.Contains("<Count>1</Count>", grid);
            Assert.Contains(new DateTime(2026, 11, 30).ToString(), grid);
            // A start date after the group's date must leave nothing, which shows the filter works
            // on the group's date.
            Assert.Contains("<Count>0</Count>", GlobalObject.unescape(page.Grid(20, 1, "MessageGroupID∝" + group + "§ParkChargeDateBegin∝2026-12-01§")));
        }

        [Fact]
        public void ParkFeePreGeneratedListFiltersByTheGroupsParkChargeDate()
        {
            SignIn("/CrmManagement/MessageGroup/MessageSend_Detail_Generate_Park.aspx");
            long group = Scalar("INSERT INTO CRM_MessageGroup (MessageGroupKind, MessageContent, Remark, ParkChargeDateBegin) VALUES ('5', N'车位费', '" + Mark + "', '2026-11-30')\n"
                + "SELECT SCOPE_IDENTITY()");
            // A pre-generated room row for the group. The pre-send message below is linked to it,
            // not to the group directly.
            long room = Scalar("INSERT INTO CRM_MessageGroupRoomPre (MessageGroupID, HouseID, HouseName) VALUES (" + group + ", 0, N'车位" + Mark + "')\nSELECT SCOPE_IDENTITY()");
            Assert.Equal(100, DataSource.Execute("INSERT INTO crm_messagesendpre (Destination, MessageContent) VALUES ('13944440002', N'车位费到期')\n"
                + "INSERT INTO crm_messagegrouproomsendpre (MessageGroupRoomPreID, MessageSendPreID) VALUES (" + room + ", SCOPE_IDENTITY())", null).Code);
            var page = new CrmManagement.MessageGroup.MessageSend_Detail_Generate_Park();

            // Same date range check as the detail list, but against the pre-generated lists: one
            // row inside the range, none when the start is after the group's date.
            Assert.Contains("<Count>1</Count>", GlobalObject.unescape(page.Grid(20, 1, "MessageGroupID∝" + group + "§ParkChargeDateBegin∝2026-11-01§ParkChargeDateEnd∝2026-11-30§")));
            Assert.Contains("<Count>0</Count>", GlobalObject.unescape(page.Grid(20, 1, "MessageGroupID∝" + group + "§ParkChargeDateBegin∝2026-12-01§")));
        }

        [Fact]
        public void DeclarationDeletedFromTheListGoesWithItsFormWhileACityAuditIsDeletedByItsOwnID()
        {
            SignIn("/OfficeManagement/ActivityRegister/WebResourceActivityList.aspx");
            // Two declarations of types 7 and 6, each with its own form row. Each is deleted
            // through a different list page.
            long theme = Scalar("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status) VALUES (0, 0, 7, 2)\nSELECT SCOPE_IDENTITY()");
            Scalar("INSERT INTO Register_ThemeActivity (WebResourceActivityID, Content) VALUES (" + theme + ", N'" + Mark + "')\nSELECT 1");
            long integrity = Scalar("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status) VALUES (0, 0, 6, 2)\nSELECT SCOPE_IDENTITY()");
            Scalar("INSERT INTO Register_IntegrityActivity (WebResourceActivityID, Promise) VALUES (" + integrity + ", N'" + Mark + "')\nSELECT 1");

            // Delete takes "ID|type". Both pages must answer Code 100.
            Assert.Contains("\"Code\":100", GlobalObject.unescape(new OfficeManagement.ActivityRegister.WebResourceActivityList_bellato().Delete(theme + "|7")));
            Assert.Contains("\"Code\":100", GlobalObject.unescape(new OfficeManagement.ActivityRegister.WebResourceActivityList_Garveria().Delete(integrity + "|6")));
            // The declarations and both form rows must be gone, not only the main rows.
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_WebResourceActivity WHERE ID IN (" + theme + ", " + integrity + ")"));
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_ThemeActivity WHERE WebResourceActivityID = " + theme));
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_IntegrityActivity WHERE WebResourceActivityID = " + integrity));

            // The class is built with the city-audit table name. The audit is then deleted by the
            // ID that InsertCityAudit returns, not by a declaration ID.
            var starRating = new global::RegisterManager.Activity.WebResourceStarRating("Register_StarRating_CityAudit");
            long cityAudit;
            Assert.True(starRating.InsertCityAudit(new Hashtable { { "ProjectName", Mark } }, out cityAudit).Code >= 0 && cityAudit > 0);
            Assert.Equal(100, starRating.DeleteCityAudit(cityAudit.ToString()).Code);
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_StarRating_CityAudit WHERE ID = " + cityAudit));
        }

        [Fact]
        public void DeclarationsArePassedAndFailedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn("/OfficeManagement/ActivityRegister/WebResourceActivityList.aspx");
            // Four pending declarations, one for each page and verdict pair, so pass and fail are
            // checked on both pages.
            string[] ids = new string[4];
            for (int i = 0; i < ids.Length; i++)
                ids[i] = Scalar("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status) VALUES (0, 0, 1, 2)\nSELECT SCOPE_IDENTITY()").ToString();
            // Every call passes 0 as its last argument. Even so, all four rows must record checker
            // 1, the user in the session.
            new OfficeManagement.ActivityRegister.WebResourceActivityList_bellato().Pass(ids[0], 0);
            new OfficeManagement.ActivityRegister.WebResourceActivityList_bellato().NoPass(ids[1], "资料不全", 0);
            new OfficeManagement.ActivityRegister.WebResourceActivityList_Garveria().Pass(ids[2], 0);
            new OfficeManagement.ActivityRegister.WebResourceActivityList_Garveria().NoPass(ids[3], "资料不全", 0);
            Assert.Equal(4, Scalar("SELECT COUNT(1) FROM Register_WebResourceActivity WHERE CheckerUserID = 1 AND ID IN (" + string.Join(",", ids) + ")"));
        }

        [Fact]
        public void CityAuditIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            SignIn("/OfficeManagement/StarRating/CityAuditEdit.aspx");
            OfficeManagement.StarRating.CityAuditEdit page = new OfficeManagement.StarRating.CityAuditEdit();
            // Saving with ID 0 creates the record, which is then found by its Mark-tagged project
            // name. Saving again with that ID updates it.
            page.Save(0, 2026, "城审" + Mark, "", "", 1, "", "", "2026-01-01", "2026-12-31", 90015);
            long id = Scalar("SELECT ID FROM Register_StarRating_CityAudit WHERE ProjectName = N'城审" + Mark + "'");
            page.Save(id, 2026, "城审" + Mark, "", "", 1, "", "", "2026-01-01", "2026-12-31", 90015);
            // Both the creator and the updater must be user 1 from the session, not taken from
            // 90015, the last argument passed to Save.
            Assert.Equal(1, Scalar("SELECT CreateUserID FROM Register_StarRating_CityAudit WHERE ID = " + id));
            Assert.Equal(1, Scalar("SELECT UpdateUserID FROM Register_StarRating_CityAudit WHERE ID = " + id));
        }

        [Fact]
        public void UnauditedDeclarationGivesTheAuditPageEmptyCheckerNames()
        {
            // Nobody signs in and no check is recorded. The entity must still load, and the
            // checker names must come back as empty strings, not null.
            long id = Scalar("INSERT INTO Register_WebResourceActivity (ResourceID, MemberID, TypeID, status) VALUES (0, 0, 1, 2)\nSELECT SCOPE_IDENTITY()");
            var entity = new global::RegisterManager.Activity.WebResourceActivity().GetEntity(id);
            Assert.Equal(id, entity.ID);
            Assert.Equal("", entity.CheckerUserName);
            Assert.Equal("", entity.EndCheckerUserName);
        }
    }
}
