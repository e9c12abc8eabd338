/*
 * Backs the certificate audit page. Grid returns one page of certificates as an escaped XML-like
 * table. Each row starts with a checkbox holding the row ID and ends with display, audit, payment
 * and bill columns. Audit applies an audit flag to a set of IDs within a term. Both methods use
 * one Certificate business object, and Grid uses its procedure-based paging. Audit replies with
 * the whole ReturnCode serialized as JSON, not as a '#'-joined string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class CertificateAuditList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch10;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAudit;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnUnAudit;
        /// <summary>
        /// CT1 is a user control on the page; Page_Load gives it the base page's IPATH value.
        /// </summary>
        protected WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu CT1;

        /// <summary>
        /// One business object instance serves both the grid query and the audit update.
        /// </summary>
        private global::RegisterManager.Training.Certificate bll = new global::RegisterManager.Training.Certificate();

        /// <summary>
        /// 页面加载事件
        /// 初始化页面控件
        /// 绑定事件
        /// </summary>
        /// <param name="sender">事件触发对象</param>
        /// <param name="e">事件参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every load, so the user control receives IPATH before the page is
            // registered for AjaxPro.
            CT1.IPATH = BasePage.IPATH;
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CertificateAuditList));

        }
        #region ajax
        /// <summary>
        /// 生成网格列表
        /// </summary>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <returns>报表HTML字符串</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // This page uses a larger default: a page size of zero or less means 100 rows.
            pageSize = pageSize > 0 ? pageSize : 100;
            // The one-based page from the client becomes a zero-based index that never goes below
            // 0; for example, page 1 becomes 0.
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            condition = BelleRia.PublicFrame.FormatCondition(condition);


            int count = 0;
            // The sort text puts longer certificate IDs first and sorts IDs of equal length
            // ascending. For example, "1000" comes before "999", and "120" comes before "121".
            DataTable dt = bll.GetByQuery_Proc(pageSize, currentPage, condition, " len(A.CertificateID)desc,A.CertificateID asc ", out count);

            System.Text.StringBuilder sbData = new System.Text.StringBuilder();
            sbData.AppendLine("<TABLE>");
            sbData.AppendLine("     <Count>" + count + "</Count>");
            sbData.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sbData.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            // If the table or its row collection is null, the reply has only the header, and Count
            // is still filled in.
            if (dt != null && dt.Rows != null)
            {


                foreach (DataRow row in dt.Rows)
                {
                    string id = BelleRia.Base.PublicFuction.CNullToStr(row["ID"]);

                    sbData.AppendLine(" <Item>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    // The checkbox is named cbxId and holds the row ID, so the ticked rows can be
                    // read back by that name.
                    sbData.AppendLine("<![CDATA[" + "\n" + " <input type='checkbox' name='cbxId' value='" + id + "'/>" + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + BelleRia.Base.PublicFuction.CNullToStr(row["StudentNo"])
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    // MemberName is HTML-encoded before it goes into its cell.
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["MemberName"]))
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + BelleRia.Base.PublicFuction.CNullToStr(row["CertificateID"])
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                    + BelleRia.Base.PublicFuction.CNullToDateString(row["TermBeginDate"])
                    + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + BelleRia.Base.PublicFuction.CNullToDateString(row["TermEndDate"])
                    + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine(
                    BelleRia.Base.PublicFuction.CNullToDateString(row["CertificateDate"]));
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColC\">");
                    // IsWebShow and IsCanPrint are compared as text with "1". "1" shows 是 or 已审核;
                    // any other value, including DBNull (whose ToString is empty), shows 否 or 未审核.
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + (row["IsWebShow"].ToString() == "1" ? "是" : "否")
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColC\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + (row["IsCanPrint"].ToString() == "1" ? "已审核" : "未审核")
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColC\">");
                    // Status "3" shows 已付费. Every other status, including empty, shows 审核通过.
                    sbData.AppendLine("     <![CDATA[" + "\n"
                   + (BelleRia.Base.PublicFuction.CNullToStr(row["Status"]) == "3" ? "已付费" : "审核通过")
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColC\">");
                    // BillNo is concatenated directly, so a DBNull value renders as empty text.
                    sbData.AppendLine("     <![CDATA[" + "\n"
                   + row["BillNo"] + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("</Item>");
                }
            }
            sbData.AppendLine("</TABLE>");
            // The escaped text must be unescaped by the client before it can read the tags.
            return Microsoft.JScript.GlobalObject.escape(sbData.ToString());
        }



        /// <summary>
        /// 审核证书
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Audit(long termID, string ids, int isCanPrint)
        {
            // Passes termID, the ID list and the isCanPrint value to the business object's Audit.
            BelleRia.Base.ReturnCode re = bll.Audit(termID, ids, isCanPrint);
            // The ReturnCode is serialized with Json.NET and then escaped, so the client must
            // unescape the text before parsing it as JSON.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(re));
        }

        #endregion





    }
}
