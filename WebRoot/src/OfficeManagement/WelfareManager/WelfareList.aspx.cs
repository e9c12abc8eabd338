/*
 * Serves a paged welfare list to browser script through AjaxPro. Page_Load registers the class so
 * its AjaxMethod members can be called from the page. Grid turns a '§'-separated filter string
 * into stored-procedure parameters via CreateParameter and runs Welfare_GetWelfareList. It then
 * cuts one page of rows in memory and returns it as escaped XML-like markup with checkbox, ID,
 * title, time and edit/delete links. Delete passes an ID to the welfare business object and
 * returns its message text.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia;
using Microsoft.JScript;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.WelfareManager
{
    public partial class WelfareList : BasePage
    {
        global::RegisterManager.Welfare.WelfareManage welfareBll = new global::RegisterManager.Welfare.WelfareManage();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load so the client-side proxies for Grid and Delete are emitted into
            // the page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WelfareList));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            string userID=Session["UserID"].ToString();
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client's page number is one-based; this makes it a zero-based index, clamped at
            // 0.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            ParameterList pl = CreateParameter(condition);
            DataTable dt = new DataTable();

            DataSource.RunProc("Welfare_GetWelfareList", pl, dt);
            // The whole result set is fetched and then paged here. A page past the end falls back
            // to the last partial page: with 45 rows, pageSize 20 and index 3, 60 > 45, so start =
            // 45 - 5 = 40 and finish = 45.
            int start = currentPage * pageSize > dt.Rows.Count ? dt.Rows.Count - dt.Rows.Count % pageSize : currentPage * pageSize;
            int finish = start + pageSize > dt.Rows.Count ? dt.Rows.Count : start + pageSize;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TABLE>");
            sb.AppendLine("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            sb.AppendLine("<PageSize>" + pageSize + "</PageSize>");
            // This is the zero-based index, not the number the client sent.
            sb.AppendLine("<CurrentPage>" + currentPage + "</CurrentPage>");
            for (int i = start; i < finish; i++)
            {
                string welfareID = dt.Rows[i]["ID"].ToString();
               
                sb.AppendLine("<Item>");
                sb.AppendLine("<chk CLASS=\"Col0\">");
                sb.AppendLine("<![CDATA[\n<input type=checkbox   value='" + welfareID + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;\">\n]]>");
                sb.AppendLine("</chk>");
                sb.AppendLine("<ID CLASS=\"Col0\" width=\"50\">");
                sb.AppendLine("<![CDATA[\n" + welfareID + "\n]]>");
                sb.AppendLine("</ID>");
                sb.AppendLine("<WelfareTitle CLASS=\"ColL\">");
                // Only the title is HTML-encoded; the other columns are written as stored.
                sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["WelfareTitle"].ToString()) + "\n]]>");
                sb.AppendLine("</WelfareTitle>");
                sb.AppendLine("<CreateTime CLASS=\"ColL\">");
                sb.AppendLine("<![CDATA[\n" + dt.Rows[i]["CreateTime"].ToString() + "\n]]>");
                sb.AppendLine("</CreateTime>");
                sb.AppendLine("<op CLASS=\"ColC\">");
                // The ID goes unquoted into the script call as its argument.
                sb.AppendLine("<![CDATA[\n<a href='#' onclick='GoEdit(" + welfareID + ")'>修改</a>\n]]>");
                sb.AppendLine("<![CDATA[\n<a href='#' onclick='Delete("+ welfareID + ")'>删除</a>\n]]>");
                sb.AppendLine("</op>");
                sb.AppendLine("</Item>");
            }
            sb.AppendLine("</TABLE>");
            // escape percent-encodes the markup as JavaScript's escape does, so the client must
            // unescape it before parsing.
            return GlobalObject.escape(sb.ToString());
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string id)
        {
            ReturnCode returnCode = welfareBll.deleteWelfare(id);
            return returnCode.Message.ToString();
        }

        private static ParameterList CreateParameter(string condition)
        {
            if (string.IsNullOrEmpty(condition)){
                // This default yields @WelfareTitle, @BeginTime and @EndTime, each with an empty
                // value.
                condition = "WelfareTitle_§BeginTime_§EndTime_§";
            }
            ParameterList pl = new ParameterList();
            if (condition.Length == 0)
            {
                return pl;
            }
            else
            {
                // Each segment has the form Name_Value. For example, "WelfareTitle_abc§" gives
                // @WelfareTitle = "abc" as NVarChar(50). The empty segment after the final '§' is
                // skipped, and text after a second underscore is dropped.
                foreach (string item in condition.Split('§'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        string[] items = item.ToString().Split('_');
                        pl.addParameter("@" + items[0], SqlDbType.NVarChar, 50, items[1]);
                    }
                }
                return pl;
            }
        }
    }
}
