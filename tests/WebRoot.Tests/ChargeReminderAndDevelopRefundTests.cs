/*
 * Each test starts a fake signed-in request, inserts rows whose names carry a per-instance tag,
 * calls a charge page's method directly and reads the database back to check the result. The
 * reminder list is read by unescaping the method's text and loading it as XML, and a tick made in
 * one session is checked against a fresh session. Config saving and pushing are tried first as a
 * user with no rights, then as user 1. A developer refund is cancelled twice to check its amount
 * is restored once.
 */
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
        /// <summary>
        /// The first 8 hex characters of a new GUID go into names and remarks, so each test finds
        /// its own rows in a shared database that keeps rows from earlier runs.
        /// </summary>
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static void SignedIn()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            System.Web.HttpContext.Current.Session["UserID"] = "1";
        }

        /// <summary>
        /// Returns the first column of the first row as Int64; a query that finds no row throws at
        /// Rows[0].
        /// </summary>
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
            // A detail with LackChargeSum 100 on the new house, so the house has arrears to list.
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, CalcStartDate, CalcEndDate, ShouldCharge, ActualChargeSum, LackChargeSum, PrecinctID) VALUES ("
                + house + ", 0, 1, '2026-01-01', '2026-01-31', 100, 100, 100, " + house + ")", null);
            long detail = Id("SELECT ID FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID = " + house);
            // Fields are separated by '§', and each name from its value by '∝'; only HouseID has a
            // value.
            string condition = "HouseID∝" + house + "§CustomerType∝§ChargeSumStart∝§ChargeSumEnd∝§AppPushStatus∝";

            var page = new PropertyManagement.charge.ChargeReminder.ChargeReminderApp();
            // The detail is ticked before listing, so its ID cell should carry checkbox markup.
            page.AddCheck(1, detail + "#");
            XmlDocument list = new XmlDocument();
            list.LoadXml(Microsoft.JScript.GlobalObject.unescape(page.QueryData(10, 1, condition)));
            Assert.Equal("1栋&2栋" + tag, list.SelectSingleNode("/TABLE/Item/HouseName").InnerText);
            Assert.Contains("checked=\"checked\"", list.SelectSingleNode("/TABLE/Item/ID").InnerText);

            SignedIn(); // another user's session
            Assert.DoesNotContain("checked=\"checked\"", Microsoft.JScript.GlobalObject.unescape(page.QueryData(10, 1, condition)));
        }

        // ChargeReminderAppDialog.SaveConfig and ChargeReminderApp.SendCheck: a user with the page's config and push rights saves
        // the houses' notice settings and pushes the ticked rows; a user without them does neither.
        [Fact]
        public void ReminderConfigAndPushNeedTheirRights()
        {
            SignedIn();
            DataSource.Execute("INSERT INTO CRM_HouseInfo (HouseName, ParentID, AncestorID, ResKind) VALUES (N'催" + tag + "', 0, '|0|', 2)", null);
            long house = Id("SELECT ID FROM CRM_HouseInfo WHERE HouseName = N'催" + tag + "'");
            DataSource.Execute("INSERT INTO Wygl_Charge_CustomerChargeDetail (HouseID, CustomerID, ChargeItemID, CalcStartDate, CalcEndDate, ShouldCharge, ActualChargeSum, LackChargeSum, PrecinctID) VALUES ("
                + house + ", 0, 1, '2026-01-01', '2026-01-31', 100, 100, 100, " + house + ")", null);
            long detail = Id("SELECT ID FROM Wygl_Charge_CustomerChargeDetail WHERE HouseID = " + house);
            var dialog = new PropertyManagement.charge.ChargeReminder.ChargeReminderAppDialog();
            var page = new PropertyManagement.charge.ChargeReminder.ChargeReminderApp();

            // A random ID from 49000000 to 49998998, so the user holds no rights from earlier
            // data.
            long user = 49000000 + new Random().Next(999999);
            // The user's only role has the same number as the user.
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")", null);
            System.Web.HttpContext.Current.Session["UserID"] = user.ToString();
            Assert.Equal("0", dialog.SaveConfig("5", "15", "2", house.ToString()));
            Assert.StartsWith("0|", Microsoft.JScript.GlobalObject.unescape(page.SendCheck(detail.ToString(), "1")));
            Assert.Equal(0, Id("SELECT ISNULL(NoticeCount, 0) FROM CRM_HouseInfo WHERE ID = " + house));
            Assert.Equal(0, Id("SELECT COUNT(1) FROM Wygl_Charge_ReminderAppPush WHERE ReminderID = " + detail));

            System.Web.HttpContext.Current.Session["UserID"] = "1";
            Assert.Equal("1", dialog.SaveConfig("5", "15", "2", house.ToString()));
            Assert.StartsWith("1|", Microsoft.JScript.GlobalObject.unescape(page.SendCheck(detail.ToString(), "1")));
            // The third argument of SaveConfig, "2", is expected in NoticeCount.
            Assert.Equal(2, Id("SELECT NoticeCount FROM CRM_HouseInfo WHERE ID = " + house));
            Assert.Equal(1, Id("SELECT COUNT(1) FROM Wygl_Charge_ReminderAppPush WHERE ReminderID = " + detail));
        }

        // DevelopOperationDetail.CancelBackMoney: a refund cancelled twice (a double click) gives its amount back once.
        [Fact]
        public void RefundCancelledTwiceIsGivenBackOnce()
        {
            SignedIn();
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelpChargeDetail (BatchID, ChargeBatchID, ShouldCharge, Remark) VALUES (0, 0, 800, '" + tag + "')", null);
            long detail = Id("SELECT ID FROM Wygl_Charge_DevelpChargeDetail WHERE Remark = '" + tag + "'");
            // A refund of -200 against a detail of 800.
            DataSource.Execute("INSERT INTO Wygl_Charge_DevelopReturnMoney (DevelopChargeDetailID, Type, Amount, SubjectCode, UserID) VALUES (" + detail + ", 0, -200, '30100302', 1)", null);
            long refund = Id("SELECT ID FROM Wygl_Charge_DevelopReturnMoney WHERE DevelopChargeDetailID = " + detail);

            var page = new PropertyManagement.charge.Develop.DevelopOperationDetail();
            Assert.Equal("", page.CancelBackMoney((int)refund));
            Assert.Equal("", page.CancelBackMoney((int)refund));
            // 800 - (-200) = 1000; a second give-back would make it 1200.
            Assert.Equal(1000, Id("SELECT ShouldCharge FROM Wygl_Charge_DevelpChargeDetail WHERE ID = " + detail));
        }
    }
}
