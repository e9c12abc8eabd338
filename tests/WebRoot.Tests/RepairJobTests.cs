/*
 * Tests that drive the repair management pages' Ajax methods against the site database, the way
 * the site calls them, and then check the rows those methods leave behind. The constructor signs
 * in user "1" and adds a precinct house and a room house under it. Tests file repair orders
 * against these two houses. The static helpers unescape and parse the pages' answers: Code reads a
 * JSON "Code" field, and TreeCode reads the number before the first '#'. NewVisa and NewRepair
 * chain page Save calls, feeding each returned ID into the next call. Every name and code carries
 * the instance's tag, so grid filters and SQL lookups find only the current test's rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Microsoft.JScript;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebRoot.CrmManagement.RepairManagement;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// CrmManagement/RepairManagement on the database stand-in: each job through its pages' Ajax methods as the site calls
    /// them (signed in as the administrator), over the schema of App_Data/200_repair.sql and 210_repair_orders.sql.
    /// </summary>
    [Collection("site database")]
    public class RepairJobTests
    {
        /// <summary>
        /// The first eight hex digits of a new GUID. xUnit builds a new instance for each fact, so
        /// each test has its own tag, and its LIKE filters and uniqueness checks don't meet rows
        /// from other tests or runs.
        /// </summary>
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Both are set by the constructor. roomID's parent and PrecinctID are both precinctID.
        /// </summary>
        long precinctID, roomID;

        /// <summary>
        /// Runs before every fact. The request context and the session user must exist before any
        /// page method runs, because the pages read Session["UserID"] for rights and for the
        /// CreateUserID/UpdateUserID columns.
        /// </summary>
        public RepairJobTests()
        {
            Assert.NotNull(SiteContext.Site);
            // Opens a POST request so HttpContext.Current and its Session are available to the
            // pages and to the session assignment below.
            SiteContext.Begin("POST", "/CrmManagement/RepairManagement/RepairAdd.aspx");
            HttpContext.Current.Session["UserID"] = "1";
            // Level 1 with parent 0. Passing precinct 0 makes NewHouse point the new row's
            // PrecinctID at its own ID.
            precinctID = NewHouse("项目" + tag, 0, 1, 0);
            // The room sits at level 3, directly under the precinct, and belongs to it.
            roomID = NewHouse("房" + tag, precinctID, 3, precinctID);
        }

        /// <summary>
        /// Inserts one CRM_HouseInfo row with parameters. The name fills both HouseName and
        /// HouseCode, and the level fills both LayerID and Level. AncestorID is built in SQL as
        /// '|0|' + parent + '|', so parent 57 gives '|0|57|' and parent 0 gives '|0|0|'. The row's
        /// SCOPE_IDENTITY is returned.
        /// </summary>
        static long NewHouse(string name, long parentID, int level, long precinct)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Name", SqlDbType.NVarChar, 200, name);
            pl.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            pl.addParameter("@Level", SqlDbType.Int, 4, level);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinct);
            DataTable dt = new DataTable();
            DataSource.Query("INSERT INTO CRM_HouseInfo (HouseName, HouseCode, ParentID, AncestorID, LayerID, Level, PrecinctID, DeliverDate) " +
                "VALUES (@Name, @Name, @ParentID, '|0|' + CAST(@ParentID AS varchar(20)) + '|', @Level, @Level, @PrecinctID, '2026-03-15'); SELECT SCOPE_IDENTITY() AS ID", pl, dt);
            long id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            // A row passed precinct 0 is its own precinct. Its ID is only known after the insert,
            // so PrecinctID is set by a second statement.
            if (precinct == 0) DataSource.Execute("UPDATE CRM_HouseInfo SET PrecinctID = ID WHERE ID = " + id, null);
            return id;
        }

        /// <summary>
        /// The pages answer with escaped text. GlobalObject.unescape reverses the escaping, and the
        /// JSON object's "Code" field is returned as an int.
        /// </summary>
        static int Code(string answer)
        {
            return (int)JObject.Parse(GlobalObject.unescape(answer))["Code"];
        }

        /// <summary>
        /// Used for answers of the form "number#text". For example, "-100#..." gives -100, and a
        /// saved tree node answers with its ID before the '#'.
        /// </summary>
        static int TreeCode(string answer)
        {
            return int.Parse(GlobalObject.unescape(answer).Split('#')[0]);
        }

        /// <summary>
        /// Runs raw SQL with no parameters and returns all result rows. Tests use it to read back
        /// what the pages wrote.
        /// </summary>
        static DataTable Rows(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Builds a three-level visa tree under the test's precinct. A top node "签证"+tag under
        /// parent 0, then a group with code "F"+tag, then the priced item with unit ㎡, code "N"+tag
        /// and the given calTaxRate. Each Save's TreeCode becomes the next Save's parent, and the
        /// item's ID is returned. The 10 and 5 after the price feed the first test's unit price, 20
        /// × 1.1 + 5 = 27.
        /// </summary>
        long NewVisa(string name, double price, int calTaxRate)
        {
            RepairVisaAdd page = new RepairVisaAdd();
            long top = TreeCode(page.Save(0, "签证" + tag, 0, 1, "", 1, "", "", "", 0, 0, 0, 0, "", 0, precinctID.ToString(), 0, ""));
            long group = TreeCode(page.Save(0, "分类" + tag, top, 1, "", 1, "", "", "", 0, 0, 0, 0, "F" + tag, 0, precinctID.ToString(), 0, ""));
            return TreeCode(page.Save(0, name, group, 1, "", 1, "", "㎡", "否", price, 10, 5, 0, "", 0, precinctID.ToString(), calTaxRate, "N" + tag));
        }

        /// <summary>
        /// Posts a new order (ID 0) as the form JSON for the test's precinct and room. The
        /// reception date lies inside the range the report test queries. The remark "墙面" is what
        /// the search test relies on not containing the tag. detailStr carries detail rows joined
        /// by '|', with '^'-separated fields; the last field may hold visaID*quantity. The returned
        /// Code is the new order's ID.
        /// </summary>
        long NewRepair(string contact, string detailStr)
        {
            string json = JsonConvert.SerializeObject(new
            {
                ID = 0, PrecinctID = precinctID, CustomerRoomID = roomID, CustomerID = 0, ContactName = contact, ContactPhone = "13900000000",
                ServiceKind = 0, ReceptionUserID = 1, ReceptionDate = "2026-12-01 09:00", State = 0, Remark = "墙面"
            });
            return Code(new RepairAdd().Save(json, detailStr));
        }

        [Fact]
        public void RepairOrderIsEnteredListedPrintedWithItsVisaSumAndDiscardedOnce()
        {
            // Two detail rows: the first takes two of the visa item, the second has no visa.
            long visa = NewVisa("腻子" + tag, 20, 0);
            long id = NewRepair("联系人" + tag, "0^客厅墙面开裂^0^0^" + visa + "*2|0^卧室渗水^0^0^");
            Assert.True(id > 0);

            // The filter's first №-separated field is the operator code the list filters by.
            // Conditions follow as alias_field_type_operator_value, each ended by '§'.
            string grid = GlobalObject.unescape(new RepairList().Grid(20, 1, "1№0№B_ContactName_S_LIKE_" + tag + "§"));
            Assert.Contains("联系人" + tag, grid);
            Assert.Contains("房" + tag, grid);
            // 非管理员只看所管管理处（CRM_OperatorHouse）的单
            Assert.DoesNotContain("联系人" + tag, GlobalObject.unescape(new RepairList().Grid(20, 1, "90015№0№B_ContactName_S_LIKE_" + tag + "§")));
            // Linking operator 90015 to the precinct in CRM_OperatorHouse is what lets the same
            // query, repeated below, find the order.
            DataSource.Execute("INSERT INTO CRM_OperatorHouse (OperatorCode, HouseID) VALUES (90015, " + precinctID + ")", null);
            Assert.Contains("联系人" + tag, GlobalObject.unescape(new RepairList().Grid(20, 1, "90015№0№B_ContactName_S_LIKE_" + tag + "§")));

            // 单价 = 20 × (1 + 10%) + 5 = 27，小计 27 × 2
            DataTable total = new ServiceLib.RepairManagement.Repair().GetSpecialTotal(id.ToString(), "");
            // Only the visa row adds to the sum: 27 × 2 = 54. TotalChN is that amount written in
            // Chinese capital numerals.
            Assert.Equal(54m, PublicFuction.CNullToDec(total.Rows[0]["Total"]));
            Assert.Equal("伍拾肆元整", total.Rows[0]["TotalChN"].ToString());
            // Both detail rows come back, including the one without a visa.
            Assert.Equal(2, new ServiceLib.RepairManagement.Repair().GetRepairDetail(id.ToString(), "").Tables[0].Rows.Count);

            // Audit answers -2 for this order, and its message says property orders need no audit.
            Assert.Equal(-2, Code(new RepairAdd().Audit(id, 1, "物业单不需审核")));
            // The first delete answers 1. A second delete of the same ID answers -1, and the order
            // then drops out of the administrator's grid.
            Assert.Equal(1, Code(new RepairList().Delete(id.ToString())));
            Assert.Equal(-1, Code(new RepairList().Delete(id.ToString())));
            Assert.DoesNotContain("联系人" + tag, GlobalObject.unescape(new RepairList().Grid(20, 1, "1№0№B_ContactName_S_LIKE_" + tag + "§")));
        }

        [Fact]
        public void RepairListFindsOrdersByEitherOfTwoFieldsBySeveralNamesAndByAStateListWithNull()
        {
            // Two orders whose contact names differ but both carry the tag.
            NewRepair("甲" + tag, "0^漏水^0^0^");
            NewRepair("乙" + tag, "0^漏水^0^0^");
            // 备注（墙面）不含所查的值，联系人含有
            Assert.Contains("<Count>2</Count>", GlobalObject.unescape(new RepairList().Grid(20, 1, "1№0№B_Remark^ContactName_S_LIKE_" + tag + "§")));
            // With EQUEL, a comma-separated value matches each listed name exactly, so both orders
            // are counted.
            Assert.Contains("<Count>2</Count>", GlobalObject.unescape(new RepairList().Grid(20, 1, "1№0№B_ContactName_S_EQUEL_甲" + tag + ",乙" + tag + "§")));
            // The IN list mixes 0 and NULL. New orders are saved with State 0, and both are still
            // counted when a second condition is added.
            Assert.Contains("<Count>2</Count>", GlobalObject.unescape(new RepairList().Grid(20, 1, "1№0№B_ContactName_S_LIKE_" + tag + "§B_State_I_IN_0,NULL§")));
        }

        [Fact]
        public void AssignJobIsSavedCheckedReviewedAndLoggedAndRefusedWithoutAPerson()
        {
            // A new person (ID 0) in the test's precinct. The answer carries no ID, so the row is
            // found by its tagged name.
            Assert.Equal(100, Code(new RepairPersonAdd().Save(JsonConvert.SerializeObject(new { ID = 0, PrecinctID = precinctID.ToString(), Name = "师傅" + tag, RepairJob = 1 }))));
            long person = PublicFuction.CNullToInt64(Rows("SELECT ID FROM SR_RepairPerson WHERE Name = '师傅" + tag + "'").Rows[0][0]);
            long repair = NewRepair("派工" + tag, "0^漏水^0^0^");
            long detail = PublicFuction.CNullToInt64(Rows("SELECT ID FROM SR_RepairDetail WHERE RepairID = " + repair).Rows[0][0]);

            RepairAssignJobAdd add = new RepairAssignJobAdd();
            // The fifth '^' field is the person. With 0 there, the job is refused with -2; with
            // the person set on the next line, it saves with 1.
            Assert.Equal(-2, Code(add.Save("0^" + repair + "^" + detail + "^6^0^1^1^^")));
            Assert.Equal(1, Code(add.Save("0^" + repair + "^" + detail + "^6^" + person + "^2^1.5^2026-12-02 09:00^先修")));
            // A job not tied to a repair, for the same person. This is why two SR_RepairAssignJob
            // rows are counted at the end.
            Assert.Equal(1, Code(new RepairOtherAssignJobAdd().Save(precinctID + "^9^" + person + "^1^1^^巡检")));
            // The repair's jobs come back as a JSON array; its first element is the job saved
            // above.
            long job = (long)JArray.Parse(GlobalObject.unescape(add.GetAssignJobJson(repair)))[0]["ID"];

            // After Check, the job can no longer be deleted, so Delete answers -1.
            Assert.Equal(1, Code(new RepairAssignJobCheckList().Check(job.ToString())));
            Assert.Equal(-1, Code(add.Delete(job)));
            // Reviewing makes the log grid show "已审阅" and the person's name. The filter is also
            // accepted with a leading '#'.
            Assert.Equal(1, Code(new RepairAssignJobReviewList().Review(job.ToString())));
            string log = GlobalObject.unescape(new RepairAssignJobLogList().Grid(20, 1, "a_ID_I_=_" + job + "§"));
            Assert.Contains("已审阅", log);
            Assert.Contains("师傅" + tag, log);
            Assert.Contains("师傅" + tag, GlobalObject.unescape(new RepairAssignJobLogList().Grid(20, 1, "#a_ID_I_=_" + job + "§")));
            // Cancelling the review leaves the job at Status 3.
            Assert.Equal(1, Code(new RepairAssignJobReviewList().Cancel(job.ToString())));
            Assert.Equal(3, PublicFuction.CNullToInt(Rows("SELECT Status FROM SR_RepairAssignJob WHERE ID = " + job).Rows[0][0]));
            Assert.Equal(2, Rows("SELECT ID FROM SR_RepairAssignJob WHERE PersonID = " + person).Rows.Count);
        }

        [Fact]
        public void TreeBaseDataRefusesDuplicatesAndDeletingAParentItem()
        {
            // Builds a three-level question tree: kind, then wall, then item. Each TreeCode is the
            // new node's ID.
            RepairQuestionAdd question = new RepairQuestionAdd();
            long kind = TreeCode(question.Save(0, 0, 1, "问题" + tag, "", "", "", "", "", "", ""));
            long wall = TreeCode(question.Save(0, kind, 1, "墙面" + tag, "", "", "", "", "", "", ""));
            long item = TreeCode(question.Save(0, wall, 1, "开裂" + tag, "标签", "土建", "", "", "", "", ""));
            // The same name under the same parent is refused with -100, even with a different
            // second argument.
            Assert.Equal(-100, TreeCode(question.Save(0, wall, 2, "开裂" + tag, "", "", "", "", "", "", "")));
            // Saving with an existing ID edits that node in place and answers with the same ID.
            Assert.Equal(item, TreeCode(question.Save(item, wall, 1, "裂缝" + tag, "标签", "土建", "", "", "", "", "")));
            // The keyword search returns the node's full path, with ancestors' names joined by
            // '-'.
            Assert.Contains("问题" + tag + "-墙面" + tag + "-裂缝" + tag, GlobalObject.unescape(new RepairQuestionSelect().GetByKeyword(10, "裂缝" + tag)));
            // The kind still has children, so deleting it answers "-1#...".
            Assert.StartsWith("-1#", question.Delete(kind));

            RepairConstructionAddTop top = new RepairConstructionAddTop();
            long unit = TreeCode(top.Save(0, 0, "T" + tag, "单位" + tag, 0, 1, "", 1, 0));
            // A second top unit with the same name is refused with -200.
            Assert.Equal(-200, TreeCode(top.Save(0, 0, "U" + tag, "单位" + tag, 0, 2, "", 1, 0)));
            RepairConstructionAdd team = new RepairConstructionAdd();
            long team1 = TreeCode(team.Save(0, precinctID, "G" + tag, "班组" + tag, unit, 1, "", 1, 0, "139"));
            // A team code already used under the unit is refused with -100, even with a new name.
            Assert.Equal(-100, TreeCode(team.Save(0, precinctID, "G" + tag, "班组二" + tag, unit, 2, "", 1, 0, "")));
            Assert.Contains("班组" + tag, GlobalObject.unescape(new RepairConstructionSelect().GetByKeyword(10, precinctID, tag)));
            // The team page refuses to delete the unit, which has a team under it, but deletes the
            // team itself.
            Assert.StartsWith("-1#", team.Delete(unit));
            Assert.StartsWith("1#", team.Delete(team1));

            // calTaxRate 1 here. The item's group is read back from its ParentID to try duplicates
            // under it.
            long visa = NewVisa("乳胶漆" + tag, 30, 1);
            RepairVisaAdd visaPage = new RepairVisaAdd();
            long group = PublicFuction.CNullToInt64(Rows("SELECT ParentID FROM SR_RepairVisa WHERE ID = " + visa).Rows[0][0]);
            // The same visa name under the same group is refused with -2. A new name with an
            // existing code "N"+tag is refused with -1.
            Assert.Equal(-2, TreeCode(visaPage.Save(0, "乳胶漆" + tag, group, 2, "", 1, "", "", "", 0, 0, 0, 0, "", 0, precinctID.ToString(), 0, "")));
            Assert.Equal(-1, TreeCode(visaPage.Save(0, "另一项" + tag, group, 3, "", 1, "", "", "", 0, 0, 0, 0, "", 0, precinctID.ToString(), 0, "N" + tag)));
            Assert.Contains("乳胶漆" + tag, GlobalObject.unescape(new RepairVisaSelect().GetByKeyword(10, precinctID, tag)));
        }

        [Fact]
        public void VisaIsSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            RepairVisaAdd page = new RepairVisaAdd();
            // The sixth argument is the posted user ID: 0 on insert, then 90015 on the edit.
            long visa = TreeCode(page.Save(0, "签证人" + tag, 0, 1, "", 0, "", "", "", 0, 0, 0, 0, "", 0, precinctID.ToString(), 0, ""));
            Assert.Equal(visa, TreeCode(page.Save(visa, "签证人" + tag, 0, 1, "", 90015, "", "", "", 0, 0, 0, 0, "", 0, precinctID.ToString(), 0, "")));
            DataRow row = Rows("SELECT CreateUserID, UpdateUserID FROM SR_RepairVisa WHERE ID = " + visa).Rows[0];
            // Both columns hold 1, the session user, so the posted values are ignored.
            Assert.Equal(1L, PublicFuction.CNullToInt64(row["CreateUserID"]));
            Assert.Equal(1L, PublicFuction.CNullToInt64(row["UpdateUserID"]));
        }

        [Fact]
        public void ConstructionUnitAndTeamAreSavedUnderTheSignedInUserNotTheUserIDThePagePosts()
        {
            // Unit and team are posted with user 90015. Sorting by ID puts the unit first and the
            // team second.
            long unit = TreeCode(new RepairConstructionAddTop().Save(0, 0, "W" + tag, "签单位" + tag, 0, 1, "", 90015, 0));
            long team = TreeCode(new RepairConstructionAdd().Save(0, precinctID, "WG" + tag, "签班组" + tag, unit, 1, "", 90015, 0, ""));
            Assert.Equal(team, TreeCode(new RepairConstructionAdd().Save(team, precinctID, "WG" + tag, "签班组" + tag, unit, 1, "", 90015, 0, "")));
            DataTable rows = Rows("SELECT CreateUserID, UpdateUserID FROM SR_RepairConstruction WHERE ID IN (" + unit + ", " + team + ") ORDER BY ID");
            Assert.Equal(1L, PublicFuction.CNullToInt64(rows.Rows[0]["CreateUserID"]));
            Assert.Equal(1L, PublicFuction.CNullToInt64(rows.Rows[1]["CreateUserID"]));
            Assert.Equal(1L, PublicFuction.CNullToInt64(rows.Rows[1]["UpdateUserID"]));
        }

        // A team is added, edited and deleted by a user with the add or modify right, not by one who may only open the page
        [Fact]
        public void ConstructionTeamIsNotSavedOrDeletedWithoutTheRights()
        {
            // The unit and team are created while the session user is still "1", before the
            // limited user is signed in.
            long unit = TreeCode(new RepairConstructionAddTop().Save(0, 0, "R" + tag, "权单位" + tag, 0, 1, "", 1, 0));
            long team = TreeCode(new RepairConstructionAdd().Save(0, precinctID, "RG" + tag, "权班组" + tag, unit, 1, "", 1, 0, ""));
            long user = 49000000 + new Random().Next(999999);
            // A role and user sharing one random ID get menu 602220 with MenuRight '1000000000'.
            // The test's comment treats this as the right to open the page only.
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")\n" +
                "INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (" + user + ", '602220', '1000000000', '1000000000')", null);
            HttpContext.Current.Session["UserID"] = user.ToString();
            RepairConstructionAdd page = new RepairConstructionAdd();
            // Adding and editing both answer -1, and Delete answers "-1#...". The unit is left
            // with only its original, unrenamed team.
            Assert.Equal(-1, TreeCode(page.Save(0, precinctID, "RK" + tag, "权新班组" + tag, unit, 2, "", 1, 0, "")));
            Assert.Equal(-1, TreeCode(page.Save(team, precinctID, "RG" + tag, "权改班组" + tag, unit, 1, "", 1, 0, "")));
            Assert.StartsWith("-1#", page.Delete(team));
            DataTable teams = Rows("SELECT ConstructionName FROM SR_RepairConstruction WHERE ParentID = " + unit);
            Assert.Equal(1, teams.Rows.Count);
            Assert.Equal("权班组" + tag, teams.Rows[0][0].ToString());
        }

        // Visa items, repair persons, check dates and assign jobs are changed by a user with the right each page shows its buttons by,
        // not by one who may only open the pages
        [Fact]
        public void RepairBaseDataAndAssignJobsAreNotChangedByAUserWhoMayOnlyOpenTheirPages()
        {
            long visa = NewVisa("权签证" + tag, 30, 0);
            // The same kind of open-only role as above, given four menus at once through a VALUES
            // list.
            long user = 49000000 + new Random().Next(999999);
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")\n" +
                "INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) SELECT " + user + ", MenuID, '1000000000', '1000000000' " +
                "FROM (VALUES ('602210'), ('602270'), ('602255'), ('602290')) m (MenuID)", null);
            HttpContext.Current.Session["UserID"] = user.ToString();
            Assert.Throws<UnauthorizedAccessException>(() => new RepairVisaAdd().Save(visa, "改" + tag, 0, 1, "", 1, "", "", "", 0, 0, 0, 0, "", 0, precinctID.ToString(), 0, ""));
            Assert.Throws<UnauthorizedAccessException>(() => new RepairVisaAdd().Delete(visa));
            Assert.Throws<UnauthorizedAccessException>(() => new RepairPersonAdd().Save(JsonConvert.SerializeObject(new { ID = 0, PrecinctID = precinctID.ToString(), Name = "权师傅" + tag, RepairJob = 1 })));
            Assert.Throws<UnauthorizedAccessException>(() => new RepairCheckDateAdd().Save(roomID + "$2026-05-01"));
            Assert.Throws<UnauthorizedAccessException>(() => new RepairCheckDateAdd().Cancel(roomID.ToString()));
            Assert.Throws<UnauthorizedAccessException>(() => new RepairOtherAssignJobAdd().Save(precinctID + "^9^0^1^1^^巡检"));
            // Check and Cancel on the assign job check list don't throw here; they answer an empty
            // string.
            Assert.Equal("", new RepairAssignJobCheckList().Check("0"));
            Assert.Equal("", new RepairAssignJobCheckList().Cancel("0"));
            // The visa keeps its name, and no person row was added.
            Assert.Equal("权签证" + tag, Rows("SELECT VisaName FROM SR_RepairVisa WHERE ID = " + visa).Rows[0][0].ToString());
            Assert.Equal(0, Rows("SELECT ID FROM SR_RepairPerson WHERE Name = '权师傅" + tag + "'").Rows.Count);
        }

        [Fact]
        public void DeletingATopConstructionUnitRemovesItsTeamsFromTheListAndThePicker()
        {
            // The team is saved under the unit, and the grid below counts two rows: the unit and
            // its team.
            long unit = TreeCode(new RepairConstructionAddTop().Save(0, 0, "D" + tag, "删单位" + tag, 0, 1, "", 1, 0));
            Assert.True(TreeCode(new RepairConstructionAdd().Save(0, precinctID, "DG" + tag, "删班组" + tag, unit, 1, "", 1, 0, "")) > 0);
            RepairConstructionList list = new RepairConstructionList();
            Assert.Contains("<Count>2</Count>", GlobalObject.unescape(list.Grid(20, 1, "a_AncestorName_S_LIKE_删单位" + tag + "§")));
            // the list deletes the checked unit's row first, then its teams by the unit's name
            list.Delete(unit.ToString());
            // After the delete, the ancestor-name filter finds nothing, and the picker no longer
            // offers the team.
            Assert.Contains("<Count>0</Count>", GlobalObject.unescape(list.Grid(20, 1, "a_AncestorName_S_LIKE_删单位" + tag + "§")));
            Assert.DoesNotContain("删班组" + tag, GlobalObject.unescape(new RepairConstructionSelect().GetByKeyword(10, precinctID, tag)));
        }

        [Fact]
        public void PersonsRegionsCoefficientsAndTaxRatesAreAddedListedEditedAndDeleted()
        {
            RepairPersonAdd person = new RepairPersonAdd();
            // RepairJob 2 shows as "维修技师" in the grid, next to the precinct's name.
            Assert.Equal(100, Code(person.Save(JsonConvert.SerializeObject(new { ID = 0, PrecinctID = precinctID.ToString(), Name = "甲" + tag, IDCardNum = "1", EMSAccount = "e1", RepairJob = 2 }))));
            string grid = GlobalObject.unescape(new RepairPersonList().Grid(20, 1, "a_Name_S_LIKE_" + tag + "§"));
            Assert.Contains("甲" + tag, grid);
            Assert.Contains("维修技师", grid);
            Assert.Contains("项目" + tag, grid);

            // RegionSync answers a positive code, after which the test precinct has an
            // SR_RepairRegion row. Save takes "id#region#name".
            Assert.True(Code(new RepairRegionList().RegionSync()) > 0);
            long region = PublicFuction.CNullToInt64(Rows("SELECT ID FROM SR_RepairRegion WHERE PrecinctID = " + precinctID).Rows[0][0]);
            Assert.Equal(100, Code(new RepairRegionAdd().Save(region + "#华南" + tag + "#物业" + tag)));
            Assert.Contains("华南" + tag, GlobalObject.unescape(new RepairRegionList().Grid(20, 1, "b_RegionName_S_LIKE_" + tag + "§#0")));

            RepairCoefficientAdd coefficient = new RepairCoefficientAdd();
            // 777 is used as a marker to find the new row, since Save answers only 100. The second
            // Save, with that ID, changes it to 778.
            Assert.Equal(100, Code(coefficient.Save("{\"ID\":0,\"DaysFromContract\":777,\"Coefficient\":1.2,\"HouseCountRate\":0.5}")));
            long cid = PublicFuction.CNullToInt64(Rows("SELECT MAX(ID) FROM SR_RepairCoefficient WHERE DaysFromContract = 777").Rows[0][0]);
            Assert.Equal(100, Code(coefficient.Save("{\"ID\":" + cid + ",\"DaysFromContract\":778,\"Coefficient\":1.5,\"HouseCountRate\":0.5}")));
            Assert.Contains("778", GlobalObject.unescape(new RepairCoefficientList().Grid(20, 1, "a_ID_I_=_" + cid + "§")));
            Assert.Equal(100, Code(new RepairCoefficientList().Delete(cid.ToString())));

            // The tax rate row is listed with the precinct's name. The filter counts exactly one
            // row for the precinct.
            Assert.Equal(100, Code(new RepairTaxRateAdd().Save("{\"ID\":0,\"PrecinctID\":" + precinctID + ",\"SumRate\":10,\"ProfitRate\":5,\"TaxRate\":3,\"IsClose\":0}")));
            string taxes = GlobalObject.unescape(new RepairTaxRateList().Grid(20, 1, "a_PrecinctID_I_=_" + precinctID + "§"));
            Assert.Contains("项目" + tag, taxes);
            Assert.Contains("<Count>1</Count>", taxes);
        }

        [Fact]
        public void CheckDatesExemptionsAndExamineSettingsAreSetAndCancelled()
        {
            // SyncPrecinct answers a positive code. Check dates are saved as "houseID$date", and
            // the grid filter takes "precinct##flag".
            Assert.True(Code(new RepairCheckDateList().SyncPrecinct()) > 0);
            RepairCheckDateAdd check = new RepairCheckDateAdd();
            Assert.True(Code(check.Save(roomID + "$2026-05-01")) > 0);
            string set = GlobalObject.unescape(new RepairCheckDateList().Grid(20, 1, precinctID + "##1"));
            Assert.Contains("2026-05-01", set);
            // After Cancel, the room is counted once under flag 0.
            Assert.Equal(100, Code(check.Cancel(roomID.ToString())));
            Assert.Contains("<Count>1</Count>", GlobalObject.unescape(new RepairCheckDateList().Grid(20, 1, precinctID + "##0")));

            // Exemptions are saved as "houseID#value" for the precinct and the room. Deleting the
            // room's row by its ID leaves none for the room.
            Assert.True(Code(new RepairExemptAdd().Save(precinctID + "#1")) > 0);
            Assert.True(Code(new RepairExemptAdd().Save(roomID + "#2")) > 0);
            Assert.Contains("房" + tag, GlobalObject.unescape(new RepairExemptList().Grid(20, 1, "#" + roomID)));
            Assert.Equal(100, Code(new RepairExemptList().Delete(Rows("SELECT ID FROM SR_RepairExempt WHERE HouseID = " + roomID).Rows[0][0].ToString())));
            Assert.Equal(0, Rows("SELECT ID FROM SR_RepairExempt WHERE HouseID = " + roomID).Rows.Count);

            RepairExamineSet examine = new RepairExamineSet();
            // Two saves for the same MenuID leave a single row, holding the second MaxDay.
            Assert.Equal(100, Code(examine.Save("{\"MenuID\":\"" + tag + "\",\"MaxDay\":90,\"DayCoefficient\":0.5}")));
            Assert.Equal(100, Code(examine.Save("{\"MenuID\":\"" + tag + "\",\"MaxDay\":60,\"DayCoefficient\":0.5}")));
            JArray saved = JArray.Parse(examine.GetRepairCoefficientJson(tag));
            Assert.Single(saved);
            Assert.Equal(60, (int)saved[0]["MaxDay"]);
        }

        [Fact]
        public void RepairReportsSumTheOrdersEntered()
        {
            // A visa item at price 100 with calTaxRate 0, then two orders: one with one of that
            // item, and one with no visa that is marked State 1.
            long visa = NewVisa("防水" + tag, 100, 0);
            NewRepair("报表一" + tag, "0^渗水^0^0^" + visa + "*1");
            long done = NewRepair("报表二" + tag, "0^开裂^0^0^");
            DataSource.Execute("UPDATE SR_Repair SET State = 1 WHERE ID = " + done, null);

            // the views run the procedures on the partition the report page lists (System_ParamValue 90100585)
            string conn = new DBAccessPageUrl().GetServerConnStringByDBID(2);
            ParameterList pl = new ParameterList();
            pl.addParameter("@Mode", SqlDbType.Int, 0, "0");
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID.ToString());
            pl.addParameter("@StatBegin", SqlDbType.DateTime, 8, "2026-11-01");
            pl.addParameter("@StatEnd", SqlDbType.DateTime, 8, "2026-12-31");
            DataTable dt = new DataTable();
            DataSource.RunProc(new SqlConnection(PublicFuction.Decrypt(conn)), "SR_RepairCompleteHouse_Get", pl, dt);
            // Both orders are counted, and only the State 1 order counts as complete. The visa
            // amount is 100 × 1.1 + 5 = 115.
            Assert.Equal(2, PublicFuction.CNullToInt(dt.Rows[0]["RepairCount"]));
            Assert.Equal(1, PublicFuction.CNullToInt(dt.Rows[0]["CompleteCount"]));
            Assert.Equal(115m, PublicFuction.CNullToDec(dt.Rows[0]["VisaAmount"]));

            ParameterList leave = new ParameterList();
            leave.addParameter("@ReportMenuID", SqlDbType.NVarChar, -1, "");
            leave.addParameter("@PrecinctIDs", SqlDbType.NVarChar, -1, precinctID.ToString());
            leave.addParameter("@BatchYearMonthF", SqlDbType.VarChar, 10, "2026-03");
            leave.addParameter("@BatchYearMonthT", SqlDbType.VarChar, 10, "2026-03");
            leave.addParameter("@BatchMonthF", SqlDbType.VarChar, 10, "");
            leave.addParameter("@BatchMonthT", SqlDbType.VarChar, 10, "");
            leave.addParameter("@StatDateF", SqlDbType.VarChar, 10, "2026-11-01");
            leave.addParameter("@StatDateT", SqlDbType.VarChar, 10, "2026-12-31");
            DataTable left = new DataTable();
            DataSource.RunProc(new SqlConnection(PublicFuction.Decrypt(conn)), "SR_RepairLeaveComplete_Get", leave, left);
            // Each order has one detail row, so two are counted, and one of them is counted as
            // left.
            Assert.Equal(2, PublicFuction.CNullToInt(left.Rows[0]["DetailCount"]));
            Assert.Equal(1, PublicFuction.CNullToInt(left.Rows[0]["LeaveCount"]));
        }
    }
}
