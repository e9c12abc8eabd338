using System;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using Microsoft.JScript;
using Xunit;
using RM = WebRoot.OfficeManagement.RegisterManager;

namespace WebRoot.Tests
{
    /// <summary>
    /// OfficeManagement/RegisterManager agencies (AgencyAdd, AgencyList, menu 106011) and training notices (TrainingNoticeList,
    /// menu 10602515) through their Ajax methods as the site calls them, on the database stand-in: deleting needs the delete right.
    /// </summary>
    [Collection("site database")]
    public class RegisterManagerRightsTests
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        static long Scalar(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        /// <summary>Signs in a user of a role that may open the menu but not delete (MenuRight 1100000000).</summary>
        static void SignInWithoutTheDeleteRight(string menuID)
        {
            long user = 49000000 + new Random().Next(999999);
            DataSource.Execute("INSERT INTO System_RoleUser (RoleID, UserID) VALUES (" + user + ", " + user + ")\n" +
                "INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (" + user + ", '" + menuID + "', '1100000000', '1100000000')", null);
            HttpContext.Current.Session["UserID"] = user.ToString();
        }

        // Agencies are added, listed and deleted; a user who may open the list but not delete deletes none
        [Fact]
        public void AgencyIsDeletedOnlyByAUserWithTheDeleteRight()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            HttpContext.Current.Session["UserID"] = "1";
            Assert.StartsWith("100#", GlobalObject.unescape(new RM.AgencyAdd().Save(0, "A" + tag, "机构甲" + tag, "", "", "", "", 1, 0)));
            Assert.StartsWith("100#", GlobalObject.unescape(new RM.AgencyAdd().Save(0, "B" + tag, "机构乙" + tag, "", "", "", "", 1, 0)));
            RM.AgencyList list = new RM.AgencyList();
            Assert.Contains("<Count>2</Count>", GlobalObject.unescape(list.Grid(20, 1, "a_AgencyName_S_LIKE_" + tag + "§")));
            long first = Scalar("SELECT ID FROM Register_Agency WHERE AgencyCode = 'A" + tag + "'");
            long second = Scalar("SELECT ID FROM Register_Agency WHERE AgencyCode = 'B" + tag + "'");

            SignInWithoutTheDeleteRight("106011");
            Assert.Throws<UnauthorizedAccessException>(() => list.DeleteOne(first));
            Assert.Throws<UnauthorizedAccessException>(() => list.Delete(first + "," + second));
            Assert.Equal(2, Scalar("SELECT COUNT(1) FROM Register_Agency WHERE AgencyCode LIKE '%" + tag + "'"));

            HttpContext.Current.Session["UserID"] = "1";
            Assert.StartsWith("100#", GlobalObject.unescape(list.DeleteOne(first)));
            Assert.StartsWith("100#", GlobalObject.unescape(list.Delete(second.ToString())));
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_Agency WHERE AgencyCode LIKE '%" + tag + "'"));
        }

        // A training notice is deleted by a user with the delete right, not by one who may only open the list
        [Fact]
        public void TrainingNoticeIsDeletedOnlyByAUserWithTheDeleteRight()
        {
            Assert.NotNull(SiteContext.Site);
            SiteContext.Begin("POST", "/ajaxpro/test.ashx");
            long notice = Scalar("INSERT INTO Register_TrainingNotice (NoticeTitle) VALUES (N'通知" + tag + "')\nSELECT SCOPE_IDENTITY()");
            SignInWithoutTheDeleteRight("10602515");
            Assert.Throws<UnauthorizedAccessException>(() => new RM.TrainingNoticeList().Delete(notice.ToString()));
            Assert.Equal(1, Scalar("SELECT COUNT(1) FROM Register_TrainingNotice WHERE ID = " + notice));
            HttpContext.Current.Session["UserID"] = "1";
            Assert.StartsWith("100#", GlobalObject.unescape(new RM.TrainingNoticeList().Delete(notice.ToString())));
            Assert.Equal(0, Scalar("SELECT COUNT(1) FROM Register_TrainingNotice WHERE ID = " + notice));
        }
    }
}
