using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManager.Activity;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// CreditManager/ProjectAudit: after a project list is saved, CompanyDeveloperInfo.UpdateNumArea recounts the declaration's
    /// project numbers and building areas per property type from the projects' SonProperty on the database stand-in.
    /// </summary>
    [Collection("site database")]
    public class CreditProjectNumAreaTests
    {
        static readonly string[] Counted = { "MutipleFloorNum", "MutipleFloorArea", "HignFloorNum", "HighFloorArea", "SingleFloorNum", "OneFloorArea",
            "OfficeNum", "OfficeArea", "IndustryNum", "IndustryArea", "SchoolNum", "SchoolArea", "HospitalNum", "HospitalArea", "BusinessNum", "BusinessArea",
            "ArenaNum", "ArenaArea", "OtherNum", "OtherArea", "HouseProjectNum", "HouseProjectArea", "OtherProjectNum", "OtherProjectArea", "ManagerProjectNum", "ManagerProjectArea" };

        static DataRow Declaration()
        {
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM Register_CompanyDeveloperInfo WHERE ID=1", null, dt);
            return dt.Rows[0];
        }

        [Fact]
        public void SavedProjectsAreCountedPerPropertyTypeAndAFailedSaveChangesNothing()
        {
            Assert.NotNull(SiteContext.Site);
            string columns = string.Join(" decimal(18,4) DEFAULT 0, ", Counted) + " decimal(18,4) DEFAULT 0";
            Assert.Equal(100, DataSource.Execute("IF OBJECT_ID('Register_CompanyProject') IS NOT NULL DROP TABLE Register_CompanyProject;\n" +
                "IF OBJECT_ID('Register_CompanyDeveloperInfo') IS NOT NULL DROP TABLE Register_CompanyDeveloperInfo;\n" +
                "IF OBJECT_ID('System_Area') IS NULL CREATE TABLE System_Area (AreaCode varchar(20), AreaName nvarchar(50), ParentAreaCode varchar(20), status int);\n" +
                "CREATE TABLE Register_CompanyDeveloperInfo (ID bigint PRIMARY KEY, WebResourceActivityID bigint, " + columns + ")\n" +
                "CREATE TABLE Register_CompanyProject (ID int IDENTITY(1,1) PRIMARY KEY, developId bigint, ProjectName nvarchar(50), Province varchar(20), City varchar(20), Area varchar(20), SonProperty nvarchar(2000))\n" +
                "INSERT INTO Register_CompanyDeveloperInfo (ID, WebResourceActivityID) VALUES (1, 10)\n" +
                "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (1, N'甲', N'<Items><Item PropertyType=\"1\" buildArea=\"2.5\" CostStandard=\"1\" /><Item PropertyType=\"2\" buildArea=\"1.5\" CostStandard=\"1\" /><Item PropertyType=\"1\" buildArea=\"0.5\" CostStandard=\"1\" /></Items>')\n" +
                "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (1, N'乙', N'<Items><Item PropertyType=\"4\" buildArea=\"3\" CostStandard=\"2\" /><Item PropertyType=\"6\" buildArea=\"1\" CostStandard=\"2\" /></Items>')\n" +
                "INSERT INTO Register_CompanyProject (developId, ProjectName, SonProperty) VALUES (2, N'丙', N'<Items><Item PropertyType=\"3\" buildArea=\"9\" CostStandard=\"2\" /></Items>')", null).Code);

            CompanyDeveloperInfo bll = new CompanyDeveloperInfo();
            ReturnCode failed = new ReturnCode();
            failed.Code = -100;
            bll.UpdateNumArea(failed, "1");
            Assert.Equal(0m, PublicFuction.CNullToDec(Declaration()["ManagerProjectNum"]));

            ReturnCode saved = new ReturnCode();
            saved.Code = 100;
            Assert.Equal(100, bll.UpdateNumArea(saved, "1").Code);
            DataRow row = Declaration();
            Assert.Equal(1m, PublicFuction.CNullToDec(row["MutipleFloorNum"]));
            Assert.Equal(3m, PublicFuction.CNullToDec(row["MutipleFloorArea"]));
            Assert.Equal(1.5m, PublicFuction.CNullToDec(row["HighFloorArea"]));
            Assert.Equal(0m, PublicFuction.CNullToDec(row["SingleFloorNum"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["OfficeNum"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["SchoolNum"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["HouseProjectNum"]));
            Assert.Equal(4.5m, PublicFuction.CNullToDec(row["HouseProjectArea"]));
            Assert.Equal(1m, PublicFuction.CNullToDec(row["OtherProjectArea"]));
            Assert.Equal(2m, PublicFuction.CNullToDec(row["ManagerProjectNum"]));
            Assert.Equal(8.5m, PublicFuction.CNullToDec(row["ManagerProjectArea"]));
        }
    }
}
