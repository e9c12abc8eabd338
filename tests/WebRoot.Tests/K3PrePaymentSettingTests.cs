using System;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Xunit;
using K3 = WebRoot.PropertyManagement.FinancialInterface.K3;

namespace WebRoot.Tests
{
    /// <summary>
    /// K3 prepayment settings: deleting needs the delete right, and a setting that is not saved is not reported saved.
    /// </summary>
    [Collection("site database")]
    public class K3PrePaymentSettingTests
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static long Id(string sql)
        {
            DataTable dt = new DataTable();
            Assert.True(DataSource.Query(sql + "\nSELECT SCOPE_IDENTITY()", null, dt).Code >= 0, sql);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        static string Value(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt.Rows[0][0].ToString();
        }

        static void SignedIn(long userID)
        {
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            HttpContext.Current.Session["UserID"] = userID.ToString();
        }

        // A user who may view and edit the settings but not delete them deletes none.
        [Fact]
        public void SettingsAreNotDeletedWithoutTheDeleteRight()
        {
            long user = 49000000 + new Random().Next(999999);
            SignedIn(user);
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")\n" +
                "INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (" + user + ", '30350550', '1110000000', '1110000000')", null);
            long id = Id("INSERT INTO Wygl_Charge_PrePaymentSetting (PreSettingCode, PreSettingName) VALUES ('D" + tag + "', N'预交')");
            K3.ChargeSetting list = new K3.ChargeSetting();
            Assert.Equal("没有删除权限", list.DelChargeSettingList(id.ToString()));
            Assert.Equal("没有删除权限", list.DelChargeSettingListAll());
            Assert.Equal("1", Value("SELECT COUNT(*) FROM Wygl_Charge_PrePaymentSetting WHERE ID = " + id));
        }

        // A setting whose code is too long for its column is not saved, and Add does not answer "1" (saved).
        [Fact]
        public void SettingThatIsNotSavedIsNotReportedSaved()
        {
            SignedIn(1);
            Assert.Throws<Exception>(() => new K3.ChargeSettingAdd().Add("txt_id￡" + new string('C', 60) + "§txt_name￡预交§chkCharge￡§IsDevelopCharge￡0", "0"));
        }
    }
}
