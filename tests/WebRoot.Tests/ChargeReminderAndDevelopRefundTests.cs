using System;
using System.Data;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>The arrears reminder list and the developer refund cancel, through their pages' methods.</summary>
    [Collection("site database")]
    public class ChargeReminderAndDevelopRefundTests
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static void SignedIn()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            System.Web.HttpContext.Current.Session["UserID"] = "1";
        }

        static long Id(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        // ChargeReminderApp: a room named with '&' lists as well-formed XML, and the rows one user ticks stay that user's.
        [Fact]
        public void ReminderListKeepsNamesAndEachUsersTicks()
        {
            SignedIn();
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind) VALUES (N'1栋&2栋" + tag + "', 0, '|0|', 2)", null);
            long house = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'1栋&2栋" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, CalcStartDate, CalcEndDate, ShouldCharge, ActualChargeSum, LackChargeSum, PrecinctID) VALUES ("
                + house + ", 0, 1, '2026-01-01', '2026-01-31', 100, 100, 100, " + house + ")", null);
            long detail = Id("SELECT ID FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID = " + house);
            string condition = "HouseID∝" + house + "§CustomerType∝§ChargeSumStart∝§ChargeSumEnd∝§AppPushStatus∝";

            var page = new PropertyManagement.charge.ChargeReminder.ChargeReminderApp();
            page.AddCheck(1, detail + "#");
            XmlDocument list = new XmlDocument();
            list.LoadXml(Microsoft.JScript.GlobalObject.unescape(page.QueryData(10, 1, condition)));
            Assert.Equal("1栋&2栋" + tag, list.SelectSingleNode("/TABLE/Item/HouseName").InnerText);
            Assert.Contains("checked=\"checked\"", list.SelectSingleNode("/TABLE/Item/ID").InnerText);

            SignedIn(); // another user's session
            Assert.DoesNotContain("checked=\"checked\"", Microsoft.JScript.GlobalObject.unescape(page.QueryData(10, 1, condition)));
        }

        // DevelopOperationDetail.CancelBackMoney: a refund cancelled twice (a double click) gives its amount back once.
        [Fact]
        public void RefundCancelledTwiceIsGivenBackOnce()
        {
            SignedIn();
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (BatchID, ChargeBatchID, ShouldCharge, Remark) VALUES (0, 0, 800, '" + tag + "')", null);
            long detail = Id("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE Remark = '" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelopReturnMoney (DevelopChargeDetailID, Type, Amount, SubjectCode, UserID) VALUES (" + detail + ", 0, -200, '30100302', 1)", null);
            long refund = Id("SELECT ID FROM Wygl_Charge_DevelopReturnMoney WHERE DevelopChargeDetailID = " + detail);

            var page = new PropertyManagement.charge.Develop.DevelopOperationDetail();
            Assert.Equal("", page.CancelBackMoney((int)refund));
            Assert.Equal("", page.CancelBackMoney((int)refund));
            Assert.Equal(1000, Id("SELECT ShouldCharge FROM Wygl_Charge_DevelpChargeDetail WHERE ID = " + detail));
        }
    }
}
