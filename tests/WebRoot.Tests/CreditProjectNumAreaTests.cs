/*
 * Checks that CompanyDeveloperInfo.UpdateNumArea recounts a declaration's totals from its
 * projects' SonProperty XML only when the save's ReturnCode succeeded. It also checks that the
 * ProjectAudit page, driven as member 9101 through a fake worker request, refuses edits and
 * deletes that touch another member's project. The first test rebuilds the fixed declarations 9001
 * and 9002 on each run. The second test creates its declarations and projects by identity.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManager.Activity;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// CreditManager/ProjectAudit: after a project list is saved, CompanyDeveloperInfo.UpdateNumArea recounts the declaration's
    /// project numbers and building areas per property type from the projects' SonProperty on the database stand-in;
    /// a member edits and deletes only the projects of its own declaration.
    /// </summary>
    [Collection("site database")]
    public class CreditProjectNumAreaTests
    {
        static readonly string[] Counted = { "MutipleFloorNum", "MutipleFloorArea", "HignFloorNum", "HighFloorArea", "SingleFloorNum", "OneFloorArea",
            "OfficeNum", "OfficeArea", "IndustryNum", "IndustryArea", "SchoolNum", "SchoolArea", "HospitalNum", "HospitalArea", "BusinessNum", "BusinessArea",
            "ArenaNum", "ArenaArea", "OtherNum", "OtherArea", "HouseProjectNum", "HouseProjectArea", "OtherProjectNum", "OtherProjectArea", "ManagerProjectNum", "ManagerProjectArea" };

        /// <summary>
        /// Reads declaration 9001 again on each call, so it sees what UpdateNumArea wrote.
        /// </summary>
        static DataRow Declaration()
        {
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM Register_CompanyDeveloperInfo WHERE ID=9001", null, dt);
            return dt.Rows[0];
        }

        [Fact]
        public void SavedProjectsAreCountedPerPropertyTypeAndAFailedSaveChangesNothing()
        {
            Assert.NotNull(SiteContext.Site);
            // the schema's tables (WebRoot/src/App_Data); this test's declarations 9001 and 9002
            Assert.Equal(100, DataSource.Execute("DELETE FROM Register_CompanyProject WHERE developId IN (9001, 9002);\n" +
                "DELETE FROM Register_CompanyDeveloperInfo WHERE ID = 9001;\n" +
                "SET IDENTITY_INSERT Register_CompanyDeveloperInfo ON;\n" +
                "INSERT INTO Register_CompanyDeveloperInfo (ID, WebResourceActivityID) VALUES (9001, 10);\n" +
                "SET IDENTITY_INSERT Register_CompanyDeveloperInfo OFF;\n" +
                "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (9001, N'甲', N'<Items><Item PropertyType=\"1\" buildArea=\"2.5\" CostStandard=\"1\" /><Item PropertyType=\"2\" buildArea=\"1.5\" CostStandard=\"1\" /><Item PropertyType=\"1\" buildArea=\"0.5\" CostStandard=\"1\" /></Items>')\n" +
                "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (9001, N'乙', N'<Items><Item PropertyType=\"4\" buildArea=\"3\" CostStandard=\"2\" /><Item PropertyType=\"6\" buildArea=\"1\" CostStandard=\"2\" /></Items>')\n" +
                "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (9002, N'丙', N'<Items><Item PropertyType=\"3\" buildArea=\"9\" CostStandard=\"2\" /></Items>')", null).Code);

            CompanyDeveloperInfo bll = new CompanyDeveloperInfo();
            // A save that failed with code -100 must leave the new row's totals empty, which read
            // as 0.
            ReturnCode failed = new ReturnCode();
            failed.Code = -100;
            bll.UpdateNumArea(failed, "9001");
            Assert.Equal(0m, PublicFuction.CNullToDec(Declaration()["ManagerProjectNum"]));

            ReturnCode saved = new ReturnCode();
            saved.Code = 100;
            // On success the code passed in comes back unchanged.
            Assert.Equal(100, bll.UpdateNumArea(saved, "9001").Code);
            DataRow row = Declaration();
            // Counted per project, not per item, so 甲's two type-1 items give 1.
            Assert.Equal(1m, PublicFuction.CNullToDec(row["MutipleFloorNum"]));
            // 2.5 + 0.5 from 甲's type-1 items.
            Assert.Equal(3m, PublicFuction.CNullToDec(row["MutipleFloorArea"]));
            Assert.Equal(1.5m, PublicFuction.CNullToDec(row["HighFloorArea"]));
            // Type 3 appears only in 9002's project.
            Assert.Equal(0m, PublicFuction.CNullToDec(row["SingleFloorNum"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["OfficeNum"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["SchoolNum"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["HouseProjectNum"]));
            // 2.5 + 1.5 + 0.5, all of 甲.
            Assert.Equal(4.5m, PublicFuction.CNullToDec(row["HouseProjectArea"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["OtherProjectArea"]));
            // Both projects of 9001; the area is 4.5 from 甲 plus 3 + 1 from 乙 = 8.5, with 丙's 9
            // left out.
            Assert.Equal(2m, PublicFuction.CNullToDec(row["ManagerProjectNum"]));
            Assert.Equal(8.5m, PublicFuction.CNullToDec(row["ManagerProjectArea"]));
        }

        /// <summary>The project page as a site serves it to a member, where the page is made login-free (setting 90100513).</summary>
        class ProjectAuditPage : WebRoot.OfficeManagement.CreditManager.ProjectAudit
        {
            /// <summary>
            /// The base OnPreInit is replaced with nothing, so none of its steps run for this
            /// request.
            /// </summary>
            protected override void OnPreInit(System.EventArgs e) { }
        }

        /// <summary>
        /// SCOPE_IDENTITY is appended to the insert's batch, so the ID of the row just inserted is
        /// returned.
        /// </summary>
        static long Id(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql + "\nSELECT SCOPE_IDENTITY()", null, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        /// <summary>A request of the project page by the member 9101 (its session's WEBUserID); returns what it answers.</summary>
        static string Member(string query, string form)
        {
            // A form-encoded body, so the page reads fields such as ProjectName from the form.
            FakeWorkerRequest wr = SiteContext.Begin("POST", "/OfficeManagement/CreditManager/ProjectAudit.aspx?" + query, form,
                new System.Collections.Generic.Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } });
            System.Web.HttpContext.Current.Session["WEBUserID"] = "9101";
            // Ending the response throws ThreadAbortException, and ResetAbort stops it being
            // raised again after the catch.
            try { new ProjectAuditPage().ProcessRequest(System.Web.HttpContext.Current); }
            catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
            return wr.ResponseJson;
        }

        // A member edits and deletes the projects of its own declaration, not those of another company's
        [Fact]
        public void MemberEditsAndDeletesOnlyTheProjectsOfItsOwnDeclaration()
        {
            Assert.NotNull(SiteContext.Site);
            // The inner insert makes 9101's declaration, and the outer insert gives it the project
            // 本.
            long own = Id("INSERT INTO Register_CompanyProject (developId, ProjectName) VALUES (" + Id("INSERT INTO Register_CompanyDeveloperInfo (CreateUserID) VALUES (9101)") + ", N'本')");
            long other = Id("INSERT INTO Register_CompanyProject (developId, ProjectName) VALUES (" + Id("INSERT INTO Register_CompanyDeveloperInfo (CreateUserID) VALUES (9102)") + ", N'他')");
            Assert.Contains("\"code\":-1", Member("method=save&id=" + other, "ProjectName=" + System.Web.HttpUtility.UrlEncode("改")));
            Assert.Contains("\"code\":-1", Member("method=del&id=" + own + "," + other, ""));
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ProjectName FROM Register_CompanyProject WHERE ID IN (" + own + ", " + other + ") ORDER BY ID", null, dt);
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("他", dt.Rows[1][0].ToString());
            Assert.Contains("\"code\":100", Member("method=save&id=" + own, "ProjectName=" + System.Web.HttpUtility.UrlEncode("改")));
            Assert.Contains("\"code\":100", Member("method=del&id=" + own, ""));
            dt = new DataTable();
            DataSource.Query("SELECT ID FROM Register_CompanyProject WHERE ID IN (" + own + ", " + other + ")", null, dt);
            // Only the other member's project remains.
            Assert.Equal(1, dt.Rows.Count);
        }
    }
}
