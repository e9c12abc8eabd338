using System;
using System.Data;
using System.IO;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// Discounts, build-check QR codes, data sync and adjustment failures, through their pages as the site calls
    /// them, with the names the code and the schema share (the bank-claim list: WyglClass.Tests ChargeBankWaterClaimListTests).
    /// </summary>
    [Collection("site database")]
    public class ChargeSchemaNamesTests
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static void SignedIn()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            System.Web.HttpContext.Current.Session["UserID"] = "1";
        }

        static DataTable Rows(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        static long Id(string sql)
        {
            return PublicFuction.CNullToInt64(Rows(sql).Rows[0][0]);
        }

        /// <summary>A project named name with one room; returns project and room.</summary>
        static long[] Project(string name)
        {
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind) VALUES (N'项目" + name + "', 0, '|0|', 1)", null);
            long project = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'项目" + name + "'");
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind, PrecinctID) VALUES (N'房" + name + "', " + project
                + ", '|0|" + project + "|', 5, " + project + ")", null);
            return new[] { project, Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'房" + name + "'") };
        }

        // ShouldChargeDiscountForBPMEmpty.CheckHouse counts the projects of the rooms chosen when there are more than one.
        [Fact]
        public void CheckHouseCountsTheProjectsOfRoomsOfTwoProjects()
        {
            SignedIn();
            long[] a = Project("A" + tag), b = Project("B" + tag);
            var page = new PropertyManagement.charge.ChargeCalc.ShouldChargeDiscountForBPMEmpty();
            Assert.Equal("2", page.CheckHouse(a[1] + "," + b[1]));
            Assert.Equal("0", page.CheckHouse(a[1].ToString()));
        }

        // BuildCheckItemList.GenerateQRCode writes the item's image under the site's upload/QRCode/BuildCheckItem, where its URL points.
        [Fact]
        public void QRCodeImageIsWrittenWhereItsUrlPoints()
        {
            SignedIn();
            DataSource.Execute("INSERT INTO Wygl_Build_BuildCheckItem (ItemName, BuildClassID, HouseID) VALUES (N'点检" + tag + "', 1, 1)", null);
            long item = Id("SELECT ID FROM Wygl_Build_BuildCheckItem WHERE ItemName = N'点检" + tag + "'");
            string file = Path.Combine(SiteContext.Site, "upload", "QRCode", "BuildCheckItem", item + ".jpg");
            Assert.Equal("1#", new Webroot.PropertyManagement.Build.Build.BuildCheckItemList().GenerateQRCode(item.ToString()));
            Assert.True(File.Exists(file));
            File.Delete(file);
        }

        // DoSync reads System_Configs: this single database is the main one (partition 1), which the sync skips.
        [Fact]
        public void DoSyncFindsThisDatabaseTheMainOne()
        {
            SignedIn();
            Assert.Equal(100, new PropertyManagement.charge.ChargeSet.ChargeBankQuotaList().DoSync());
            BelleRia.Ado.SystemConfigsEntity config = new BelleRia.Ado.SystemConfigs().GetSystemConfigsByDB();
            Assert.NotNull(config);
            Assert.Equal(1, config.IsMainDB);
            Assert.Equal(1, config.DBPartitionID);
        }

        // ChargeModifyFailList: an adjustment row not yet succeeded names its room, not the project of the charge standard.
        [Fact]
        public void ModifyFailureRowNamesItsRoom()
        {
            SignedIn();
            long[] e = Project("M" + tag);
            DataSource.Execute("INSERT INTO Wygl_Charge_ChargeStandard (ChargeName, HouseID) VALUES (N'标准" + tag + "', " + e[0] + ")", null);
            long standard = Id("SELECT ID FROM Wygl_Charge_ChargeStandard WHERE ChargeName = N'标准" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, ChargeID, CalcStartDate, CalcEndDate, ShouldCharge, ActualChargeSum, LackChargeSum, PrecinctID) VALUES ("
                + e[1] + ", 0, 1, " + standard + ", '2026-11-01', '2026-11-30', 300, 300, 300, " + e[0] + ")", null);
            long detail = Id("SELECT ID FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID = " + e[1]);
            new PropertyManagement.charge.ChargeCalc.ShouldChargeModifyForBPMEmpty().MergeSelct(detail + "∝50");
            string grid = Microsoft.JScript.GlobalObject.unescape(new PropertyManagement.charge.ChargePay.ChargeModifyFailList().Grid(20, 1, " and a.ChargeDetailID = " + detail));
            Assert.Contains("房M" + tag, grid);
            Assert.DoesNotContain("项目M" + tag, grid);
        }
    }
}
