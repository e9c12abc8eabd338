/*
 * Lists teaching evaluations a page at a time and deletes them for an AjaxPro-driven client page.
 * Page_Load registers the class so client script can call Grid and Delete, and on first load shows
 * the search button only when the menu grants read access. Grid turns the client's one-based page
 * number into a zero-based one, queries through GetByQuery and builds an XML-like table of rows.
 * That table is escaped before it is returned. Delete checks delete permission for the same menu
 * ID and returns the business layer's code and summary.
 */
using System;
using System.Data;
using System.Text;
using Microsoft.JScript;
using AjaxPro;
using BelleRia;
using BelleRia.Base;
using System.Web.UI.WebControls;

using RegisterManagerLib;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TeachingEvaluationList : BasePage
    {
        /// <summary>
        /// Menu key used by both Page_Load and Delete to look up read and delete permissions.
        /// </summary>
        string MenuID = "10605005";
        /// <summary>
        /// Single business object per page instance, shared by Delete and GetByQuery.
        /// </summary>
        TeachingEvaluation bllTeachingEvaluation = new TeachingEvaluation();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the client proxies for Grid and Delete
            // are always registered.
            Utility.RegisterTypeForAjax(typeof(TeachingEvaluationList));
            if (!IsPostBack)
            {
                Authorization mr = new Authorization(MenuID);
                // Without read permission the search button is hidden.
                btnSearch.Visible = mr.Read;
            }
        }
        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="pageSize">每页的数据条数</param>
        /// <param name="currentPage">当前数据页</param>
        /// <param name="condition">查询条件</param>
        /// <returns>返回标准DataGrid格式XML字串</returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // Non-positive sizes fall back to 20; e.g. pageSize 0 becomes 20.
            pageSize = pageSize > 0 ? pageSize : 20;
            // Client pages are one-based: page 1 becomes 0, and page 0 or below clamps to 0;
            // CurrentPage in the output reports this zero-based value.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;

            int totalCount = 0;
            // Condition passes through PublicFrame.FormatCondition before reaching the query.
            condition = PublicFrame.FormatCondition(condition);
            DataTable dt = GetByQuery(pageSize, currentPage, condition, out totalCount);

            System.Text.StringBuilder returnValue = new System.Text.StringBuilder();
            returnValue.AppendLine("<TABLE>");
            returnValue.AppendLine("     <Count>" + totalCount + "</Count>");
            returnValue.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            returnValue.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");

            int row = 0;


            foreach (DataRow dr in dt.Rows)
            {
                row++;
                returnValue.AppendLine("     <Item ONDBLCLICK=\"TeachingEvaluationList.Grid.RowDBLClick('" + dr["ID"].ToString() + "')\">");
                returnValue.AppendLine("         <ID CLASS=\"Col0\">");
                // Checkbox column whose value and id carry the row ID, all sharing the name cbxId.
                returnValue.AppendLine("             <![CDATA[\n<input type=checkbox value='" + dr["ID"] + "' ID=\"cbxId" + dr["ID"] + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                returnValue.AppendLine("         </ID>");

                returnValue.AppendLine("         <ID CLASS=\"Col0\">");
                // Running number across pages, e.g. pageSize 20, zero-based page 2, third row
                // gives 20*2+3=43.
                returnValue.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + row) + "\n]]>");
                returnValue.AppendLine("         </ID>");

                returnValue.AppendLine("         <z>");
                // Text columns are HTML-encoded before wrapping in CDATA.
                returnValue.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(dr["MemberName"].ToString()) + "\n]]>");
                returnValue.AppendLine("         </z>");
                returnValue.AppendLine("         <z WIDTH=\"200px\" CLASS=\"WordWarp\" >");
                returnValue.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(dr["TrainingClassName"].ToString()) + "\n]]>");
                returnValue.AppendLine("         </z>");
                returnValue.AppendLine("         <z WIDTH=\"200px\" CLASS=\"WordWarp\" >");
                returnValue.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(dr["TrainingClassRoomName"].ToString()) + "\n]]>");
                returnValue.AppendLine("         </z>");
                returnValue.AppendLine("         <z WIDTH=\"300px\" CLASS=\"WordWarp\" >");
                returnValue.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(dr["EvaluationContent"].ToString()) + "\n]]>");
                returnValue.AppendLine("         </z>");
                returnValue.AppendLine("         <EvaluationDate CLASS=\"ColL\">");
                // Date shown as yyyy-MM-dd via CNullToDate.
                returnValue.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(dr["EvaluationDate"], "yyyy-MM-dd") + "\n]]>");
                returnValue.AppendLine("         </EvaluationDate>");
                
                returnValue.AppendLine("         <z>");
                returnValue.AppendLine("             <![CDATA[\n <a href=\"#\" onclick=\"TeachingEvaluationList.Grid.GoDetail('" + dr["ID"] + "')\" >评价明细</a> \n]]>");
                returnValue.AppendLine("         </z>");
                returnValue.AppendLine("     </Item>");
            }
            returnValue.AppendLine("</TABLE>");
            // The whole table goes through JScript escape, so the client must unescape it before
            // parsing.
            return GlobalObject.escape(returnValue.ToString());
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // Permission is checked on each call; without delete rights an exception is thrown
            // before anything is deleted.
            Authorization mr = new Authorization(MenuID);
            if (!mr.Delete)
                throw new UnauthorizedAccessException();
            ReturnCode rc = bllTeachingEvaluation.Delete(ids);
            // Result reaches the client as "Code#Summary", escaped the same way as Grid's output.
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }
        /// <summary>
        /// 查询符合条件的数据，返回分页DataTable
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="totalCount">数据的总条数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {

            // Sort is fixed to v.id descending, so higher IDs come first; totalCount is filled by
            // the business layer for the Count element.
            DataTable dt = bllTeachingEvaluation.GetByQuery(pageSize, currentPage, condition, "v.id desc", out totalCount);
            return dt;
        }
    }
}
