/*
 * Lists web resources of one fixed kind and offers edit, delete and status-change actions.
 * Page_Load registers the class with AjaxPro. Grid loads every row that matches the client filter
 * plus a fixed KindId, pages the rows in memory and returns escaped XML whose rows link to the
 * ChangeStatus and Delete AJAX methods. Those two methods write to the database through a stored
 * procedure and an update statement, and each answers as code#summary text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

using BelleRia;
using BelleRia.Base;


using HumanResourceLib.Recruitting;


namespace WebRoot.OfficeManagement.NorsalixCreditPlatform
{
    public partial class ActivityList : BasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEndDate;

        private Resource bllResource = new Resource();

        protected void Page_Load(object sender, EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(ActivityList));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string Condition)
        {

            //创建查询条件
            Condition = PublicFrame.FormatCondition(Condition);
            // The filter is always narrowed to this one KindId, whatever the client sends.
            Condition += " and  a.KindId = '10600122' ";
            bllResource.find(Condition);
            // A null result from find becomes an empty table, so the grid returns a Count of 0 and
            // no items.
            DataTable sysData = bllResource.Datatable == null ? new DataTable() : bllResource.Datatable;
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            // The whole match set is loaded, so recordCount is simply its row count and paging is
            // done in memory below.
            int recordCount = sysData.Rows.Count;
            //创建XML
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TABLE>");
            sb.AppendLine("     <Count>" + recordCount + "</Count>");
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int num = 0;
            // Skip and Take select the page: with pageSize 20 and client page 3, currentPage is 2,
            // so rows 41 to 60 are written. A page past the end yields no items but still reports
            // the full Count.
            foreach (System.Data.DataRow dr in sysData.Rows.Cast<System.Data.DataRow>().Skip(currentPage * pageSize).Take(pageSize))
            {
                num++;
                sb.AppendLine("<Item>");
                //checkbox
                sb.Append("<z CLASS=\"Col0\">");
                sb.Append("<![CDATA[\n<input type=checkbox  value='" + dr["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");//ID
                sb.Append("</z>");
                sb.Append("<ID CLASS=\"Col0\" >");
                // num restarts at 1 on every page, so it is the position within the page, not
                // within the whole list.
                sb.Append(num.ToString());
                sb.Append("</ID>");


                sb.AppendLine("     <b><![CDATA[\n");
                sb.AppendLine(dr["Title"].ToString());
                sb.AppendLine("     \n]]></b>");

                sb.AppendLine("     <c CLASS=\"ColC\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToDate(dr["fStartData"]).ToString("yyyy-MM-dd"));
                sb.AppendLine("     \n]]></c>");
                sb.AppendLine("     <d CLASS=\"ColC\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToDate(dr["PublicDate"]).ToString("yyyy-MM-dd").ToString());
                sb.AppendLine("     \n]]></d>");
                sb.AppendLine("     <d1 CLASS=\"ColC\"><![CDATA[\n");
                // The link passes ResourceID and the raw Status text to ChangeStatus; only the
                // displayed text has one status word replaced by another.
                sb.AppendLine("         <a href=\"javascript:ActivityList.ChangeStatus(" + dr["ResourceID"].ToString() + ",'" + dr["Status"].ToString() + "');\" >" + (dr["Status"].ToString().Replace("过期","关闭")) + "</a>");
                sb.AppendLine("     \n]]></d1>");
                sb.AppendLine("     <e CLASS=\"ColC\"><![CDATA[\n");
                // Editing is keyed by ID, while deleting and status changes use ResourceID, so
                // each row needs both columns.
                sb.AppendLine("         <a href=\"javascript:ActivityList.GoEdit(" + dr["ID"].ToString() + ");\" >修改</a>");
                sb.AppendLine("         <a href=\"javascript:ActivityList.Delete(" + dr["ResourceID"].ToString() + ");\" >删除</a>");
                sb.AppendLine("     \n]]></e>");
                sb.AppendLine("</Item>");
            }
            sb.AppendLine("</TABLE>");

            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first, so getParameter(0) reads it back after the call; it is given
            // no input value.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);

            // ids reaches the procedure as one string of up to 2000 characters, and the procedure
            // splits it.
            paramList.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);
            ReturnCode rc = DataSource.RunProc("Register_WebResource_Delete", paramList);
            // Codes at or below -9010 replace the summary with the procedure's @ErrMsg text; other
            // codes keep the summary from RunProc.
            if (rc.Code <= -9010)
            {
                rc.Summary = paramList.getParameter(0).Value.ToString();
            }
            // The reply is plain code#summary text and is not escaped like the grid XML.
            return rc.Code + "#" + rc.Summary;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string ChangeStatus(long resourceID, string statusName)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@StatusName", SqlDbType.NVarChar, 50, statusName);
            // The CASE sets limitday to -999 when it is currently 0 or when statusName equals the
            // literal shown, and to 0 otherwise. For example, a row at 0 always becomes -999,
            // while a row at 30 with any other statusName becomes 0.
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Execute("update WEB_Resource set limitday = case when limitday=0 then -999 when @StatusName=N'正常' then -999 else 0 end where ResourceID=" + resourceID, paramList);

            return rc.Code + "#" + rc.Summary;
        }


        /// <summary>
        /// Maps type codes "1" to "7" to labels; any other code gives an empty string.
        /// </summary>
        private string GetTypeName(string typeID)
        {
            switch (typeID)
            {
                case "1":
                    return "企业发展情况报告";
                case "2":
                    return "市优住宅小区";
                case "3":
                    return "市优大厦、工业区";
                case "4":
                    return "市优项目经理";
                case "5":
                    return "市优服务能手";
                case "6":
                    return "诚信承诺 ";
                case "7":
                    return "与业主同心主题活动 ";
                default:
                    return "";
            }
        }
    }
}
