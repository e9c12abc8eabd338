/*
 * Serves the student attendance list. Its AjaxPro-callable methods return a paged grid as escaped
 * XML, or apply deletes and sign-in status changes, through one StudentAttendance2 instance.
 * Page_Load registers the class with AjaxPro so client script can call Grid, Delete and
 * UpdateSignInStatus. On first load it shows or hides the delete and search buttons from the
 * rights Authorization grants for MenuID. The two changing methods check those rights again on
 * each call rather than relying on button visibility.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using RegisterManager.Training;
using System.Text;
using BelleRia.Base;
using RegisterManagerLib;
using BelleRia.Tools;
using WebRoot.OfficeManagement.RegisterManager.Training;
using Microsoft.JScript;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class StudentAttendanceList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnUpload;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button3;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button4;
        protected WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu CT1;

        #region 当前菜单
        /// <summary>
        /// Menu key read by Authorization in Page_Load, Delete and UpdateSignInStatus.
        /// </summary>
        string MenuID = "10602530";
        #endregion

        /// <summary>
        /// Shared by Grid (through GetByQuery), Delete and UpdateSignInStatus.
        /// </summary>
        StudentAttendance2 bllStudentAttendance = new StudentAttendance2();

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StudentAttendanceList));
            if (!IsPostBack)
            {
                Authorization au = new Authorization(this.MenuID);
                btnDelete.Visible = au.Delete;
                btnSearch.Visible = au.Read;
            }
        }

        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            StringBuilder strb = new StringBuilder();
            // A non-positive page size falls back to 20. The client's 1-based page becomes 0-based
            // and is clamped at 0, so pageSize 0 and currentPage 3 give 20 and 2.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int totalCount = 0;

            condition = PublicFrame.FormatCondition(condition);
            DataTable dt = GetByQuery(pageSize, currentPage, condition, out totalCount);

            // Count is the total across all pages, and CurrentPage is echoed back 0-based.
            strb.AppendLine("<TABLE>");
            strb.AppendLine("     <Count>" + totalCount + "</Count>");
            strb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            strb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");


            int i = 0;
            foreach (DataRow dr in dt.Rows)
            {
                i++;
                // Double-clicking a row passes its ID to the client's RowDBLClick handler; the
                // first cell's checkbox, named cbxId, carries the same ID for selecting rows.
                strb.AppendLine("     <Item ONDBLCLICK=\"StudentAttendanceList.Grid.RowDBLClick('" + dr["ID"].ToString() + "')\">");
                strb.AppendLine("         <ID CLASS=\"Col0\">");
                strb.AppendLine("             <![CDATA[\n<input type=checkbox value='" + dr["ID"] + "' ID=\"cbxId" + dr["ID"] + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                strb.AppendLine("         </ID>");

                strb.AppendLine("         <ID CLASS=\"Col0\">");
                // Running row number across pages: with pageSize 20 and client page 3, currentPage
                // is 2 and the first row shows 41.
                strb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i) + "\n]]>");
                strb.AppendLine("         </ID>");
                strb.AppendLine("         <z CLASS=\"ColL\">");
                // Only MemberName is HTML-encoded; the other columns go into their CDATA sections
                // as stored.
                strb.AppendLine("             <![CDATA[\n " + HttpUtility.HtmlEncode(dr["MemberName"].ToString()) + " \n]]>");
                strb.AppendLine("         </z>");

                strb.AppendLine("         <z CLASS=\"ColL\">");
                strb.AppendLine("             <![CDATA[\n" + dr["StudentNo"] + "\n]]>");
                strb.AppendLine("         </z>");


                strb.AppendLine("         <SignInTime CLASS=\"ColL\">");
                strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(dr["SignInTime"], "yyyy-MM-dd HH:mm") + "\n]]>");
                strb.AppendLine("         </SignInTime>");

                strb.AppendLine("         <SignInStatus CLASS=\"ColL\">");
                strb.AppendLine("             <![CDATA[\n" + dr["SignInStatusName"] + "\n]]>");
                strb.AppendLine("         </SignInStatus>");

                strb.AppendLine("         <SignDate CLASS=\"ColL\">");
                // Shows the sign date and the part-of-day name as yyyy-MM-dd/StudyDatePartName.
                strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(dr["SignDate"], "yyyy-MM-dd") + "/" + dr["StudyDatePartName"] + "\n]]>");
                strb.AppendLine("         </SignDate>");



                strb.AppendLine("         <z CLASS=\"ColL\">");
                strb.AppendLine("             <![CDATA[\n" + dr["TrainingName"] + "\n]]>");
                strb.AppendLine("         </z>");


                strb.AppendLine("         <z CLASS=\"ColL\">");
                strb.AppendLine("             <![CDATA[\n" + dr["TermShortName"] + "\n]]>");
                strb.AppendLine("         </z>");

                strb.AppendLine("     </Item>");
            }
            strb.AppendLine("</TABLE>");
            // GlobalObject.escape percent-encodes the whole reply, so the client must unescape it
            // before parsing.
            return GlobalObject.escape(strb.ToString());
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string ids)
        {
            // A caller without Delete rights gets UnauthorizedAccessException instead of a result.
            if (!new Authorization(this.MenuID).Delete) throw new UnauthorizedAccessException();
            ReturnCode rc = bllStudentAttendance.Delete(ids);
            // Result is "code#summary", escaped like Grid's reply.
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string UpdateSignInStatus(string ids, int signInStatus)
        {
            // Changing sign-in status needs only Read rights.
            if (!new Authorization(this.MenuID).Read) throw new UnauthorizedAccessException();
            ReturnCode rc = bllStudentAttendance.UpdateSignInStatus(ids, signInStatus);
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }


        /// <summary>
        /// 查询数据列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // The sort text is handed to StudentAttendance2 as is; totalCount comes back from the
            // same call and feeds Grid's Count.
            DataTable dt = bllStudentAttendance.GetByQuery(pageSize, currentPage, condition, " b.StudentNo asc ", out totalCount);
            return dt;
        }
    }
}
