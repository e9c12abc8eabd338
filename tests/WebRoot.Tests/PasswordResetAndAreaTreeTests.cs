/*
 * Runs two password-reset flows and the area-tree handler against the site database. Each reset
 * test deletes and re-inserts a fixed user ID and phone, so every run starts from the same rows.
 * It then asks for a code, reads the code that was actually issued from the database, and tries it
 * wrong and right in a set order, checking the stored password at the end. The area test makes two
 * requests one after the other and copies the first request's session values into the second, so
 * they behave as one session.
 */
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>
    /// The password reset by SMS code and the area picker, through their pages on the database stand-in.
    /// </summary>
    [Collection("site database")]
    public class PasswordResetAndAreaTreeTests
    {
        /// <summary>
        /// Both area requests go to this path and differ only in the method query value.
        /// </summary>
        const string AreaPage = "/publicInfo/OfficeManagement/ShowSelect/AreaModel/AreaTreeMany.aspx";

        // RetrievePassword/ModifyPassword: a code typed wrong once is spent; the right code afterwards resets nothing.
        [Fact]
        public void ResetCodeTypedWrongIsSpent()
        {
            SiteContext.Begin("POST", "/RetrievePassword/ModifyPassword.aspx");
            // The old user and old messages are removed first. Otherwise a rerun would collide on
            // UserID 9049, and the query below could read a code sent in an earlier run.
            DataSource.Execute("DELETE FROM System_Users WHERE UserID = 9049", null);
            DataSource.Execute("DELETE FROM CRM_MessageSend WHERE Destination = '13900000049'", null);
            DataSource.Execute("INSERT INTO System_Users (UserID, CompanyID, Account, UserName, Password, MobilePhone) VALUES (9049, 1, 'm49reset', N'测试重置', 'old', '13900000049')", null);
            RetrievePassword.ModifyPassword page = new RetrievePassword.ModifyPassword();
            Assert.Contains("Code:100", Microsoft.JScript.GlobalObject.unescape(page.GetCode("m49reset", "13900000049")));
            DataTable sent = new DataTable();
            DataSource.Query("SELECT TemplateParamJson FROM CRM_MessageSend WHERE Destination = '13900000049'", null, sent);
            // Treats the stored template parameters as {"code":N} and strips the wrapper, leaving
            // only the code.
            string code = sent.Rows[0][0].ToString().Replace("{\"code\":", "").Replace("}", "");
            // Picks a wrong code that is sure to differ: if the real code happens to be 123456,
            // 654321 is used instead.
            string wrong = code == "123456" ? "654321" : "123456";

            // The wrong code is answered with -103. After that, the right code is answered with
            // -102, because the first wrong try has spent the code. The password must still be
            // "old".
            Assert.Contains("Code:-103", Microsoft.JScript.GlobalObject.unescape(page.Save("m49reset", "13900000049", wrong, "Wq8Lp3Mz7")));
            Assert.Contains("Code:-102", Microsoft.JScript.GlobalObject.unescape(page.Save("m49reset", "13900000049", code, "Wq8Lp3Mz7")));
            DataTable user = new DataTable();
            DataSource.Query("SELECT Password FROM System_Users WHERE UserID = 9049", null, user);
            Assert.Equal("old", user.Rows[0][0].ToString());
        }

        // SystemUsers.SendResetPassWord: a code sent to the phone and typed wrong once is spent; the right code afterwards resets nothing.
        [Fact]
        public void PhoneResetCodeTypedWrongIsSpent()
        {
            SiteContext.Begin("POST", "/Login.aspx");
            DataSource.Execute("DELETE FROM System_Users WHERE UserID = 9053", null);
            // The permission row has to exist, because the issued code is stored in its CheckCode
            // column and read back from there.
            DataSource.Execute("DELETE FROM System_UserPermission WHERE UserID = 9053", null);
            DataSource.Execute("INSERT INTO System_Users (UserID, CompanyID, Account, UserName, Password, MobilePhone, UserStatus) VALUES (9053, 1, 'm53reset', N'测试重置', 'old', '13900000053', 1)", null);
            DataSource.Execute("INSERT INTO System_UserPermission (UserID) VALUES (9053)", null);
            BelleRia.Ado.SystemUsers users = new BelleRia.Ado.SystemUsers();
            // The one-argument overload issues a code for the phone. The two-argument overload
            // checks a code, and the three-argument overload also sets the password.
            Assert.True(users.SendResetPassWord("13900000053").Code >= 0);
            DataTable sent = new DataTable();
            DataSource.Query("SELECT CheckCode FROM System_UserPermission WHERE UserID = 9053", null, sent);
            string code = sent.Rows[0][0].ToString();
            // A wrong code that is sure to differ from the real one, in the same way as 249 but
            // with four digits.
            string wrong = code == "1234" ? "4321" : "1234";

            // The wrong code gets -100. The right code afterwards must fail with some negative
            // code, and the password must stay "old".
            Assert.Equal(-100, users.SendResetPassWord("13900000053", wrong).Code);
            Assert.True(users.SendResetPassWord("13900000053", code, "Wq8Lp3Mz7").Code < 0);
            DataTable user = new DataTable();
            DataSource.Query("SELECT Password FROM System_Users WHERE UserID = 9053", null, user);
            Assert.Equal("old", user.Rows[0][0].ToString());
        }

        // SystemUsers.SendResetPassWord: the right code sent to the phone sets the new password.
        [Fact]
        public void PhoneResetCodeSetsThePassword()
        {
            SiteContext.Begin("POST", "/Login.aspx");
            DataSource.Execute("DELETE FROM System_Users WHERE UserID = 9054", null);
            DataSource.Execute("DELETE FROM System_UserPermission WHERE UserID = 9054", null);
            DataSource.Execute("INSERT INTO System_Users (UserID, CompanyID, Account, UserName, Password, MobilePhone, UserStatus) VALUES (9054, 1, 'm54reset', N'测试重置', 'old', '13900000054', 1)", null);
            DataSource.Execute("INSERT INTO System_UserPermission (UserID) VALUES (9054)", null);
            BelleRia.Ado.SystemUsers users = new BelleRia.Ado.SystemUsers();
            Assert.True(users.SendResetPassWord("13900000054").Code >= 0);
            DataTable sent = new DataTable();
            DataSource.Query("SELECT CheckCode FROM System_UserPermission WHERE UserID = 9054", null, sent);
            string code = sent.Rows[0][0].ToString();
            // Here the right code is the first one tried. The Summary is shown if the call fails.
            // Only a change from "old" is checked, not the new stored value.
            ReturnCode rc = users.SendResetPassWord("13900000054", code, "Wq8Lp3Mz7");
            Assert.True(rc.Code >= 0, rc.Summary);
            DataTable user = new DataTable();
            DataSource.Query("SELECT Password FROM System_Users WHERE UserID = 9054", null, user);
            Assert.NotEqual("old", user.Rows[0][0].ToString());
        }

        // AreaTreeMany: the whole area tree asked for after the top areas in one session still has its cities and districts.
        [Fact]
        public void WholeAreaTreeAfterTopAreasKeepsItsChildren()
        {
            // The first request asks only for the top areas. The reply must contain a
            // province-level name and none of its districts.
            FakeWorkerRequest wr = SiteContext.Begin("GET", AreaPage + "?method=GetTopAreaJson");
            HttpContext.Current.Session["UserID"] = "1";
            new publicInfo.OfficeManagement.ShowSelect.AreaAjax().ProcessRequest(HttpContext.Current);
            Assert.Contains("北京市", wr.ResponseJson);
            Assert.DoesNotContain("东城区", wr.ResponseJson);
            // The session is kept here because the next Begin replaces HttpContext.Current and its
            // session.
            System.Web.SessionState.HttpSessionState session = HttpContext.Current.Session;

            wr = SiteContext.Begin("GET", AreaPage + "?method=GetAllArea");
            // Copying every key makes the second request see the state the first request left
            // behind. That is the state under which the full tree must still contain its
            // districts.
            foreach (string key in session.Keys) HttpContext.Current.Session[key] = session[key];
            new publicInfo.OfficeManagement.ShowSelect.AreaAjax().ProcessRequest(HttpContext.Current);
            Assert.Contains("东城区", wr.ResponseJson);
        }
    }
}
