/*
 * Drives the certificate numbering page. Grid lists certificates with editable date inputs, show
 * and audit flags, and an unlock link. The other Ajax methods create certificate numbers, unlock,
 * update dates and toggle web display through one Certificate business object. Grid splits the
 * client's condition at its first '(': the head is reformatted, and the tail is appended only if
 * it matches ExtraCondition. After a result code of 1, Create, CreateAll and Unlock also return
 * the category's current maximum certificate ID. All replies are '#'-joined and escaped.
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
    public class CertificateIndex : BasePage
    {
        protected string examKind;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnCreate;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnUpdateDate;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnShow;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnUnShow;
        protected WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStuNo CT1;

        /// <summary>
        /// This one business object serves every query and update on the page.
        /// </summary>
        private global::RegisterManager.Training.Certificate bll = new global::RegisterManager.Training.Certificate();

        // 括号后的附加条件：只允许“and/or 列 比较 常量”（如学号范围）
        private static readonly System.Text.RegularExpressions.Regex ExtraCondition = new System.Text.RegularExpressions.Regex(
            @"^(?:\s*(?:and|or)\s+(?:\w+\.)?\w+\s*(?:(?:=|<>|>=|<=|>|<|like)\s*V|between\s+V\s+and\s+V|(?:not\s+)?in\s*\(\s*V(?:\s*,\s*V)*\s*\)))*\s*$"
            .Replace("V", @"(?:'[^']*'|-?\d+(?:\.\d+)?)"), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        protected void Page_Load(object sender, EventArgs e)
        {
            // The CT1 user control receives the base page's IPATH value on every load.
            CT1.IPATH = BasePage.IPATH;
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CertificateIndex));

        }
        #region ajax



        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A page size of zero or less means 2000 rows.
            pageSize = pageSize > 0 ? pageSize : 2000;
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int count = 0;
            // Everything after the first '(' is treated as an extra filter. ExtraCondition accepts
            // zero or more clauses, each made of and/or, a column with an optional alias prefix,
            // and one of these: a comparison, a between, or a (not) in list. The values must be
            // quoted strings or plain numbers.
            int intIndex = condition.IndexOf('(');
            DataTable dt = null;
            string sqlIn = "";
            // The query runs only when '(' appears after position 0 and the tail matches. For
            // example, " and b.StudentNo between '001' and '050'" matches, and an empty tail
            // matches as zero clauses. " and b.StudentNo = b.ID" fails because b.ID is neither
            // quoted nor numeric. On failure dt stays null, and the reply is an empty table with
            // Count 0.
            if (intIndex > 0 && ExtraCondition.IsMatch(condition.Substring(intIndex + 1)))
            {
                sqlIn = condition.Substring(intIndex + 1);
                // Only the text up to and including '(' goes through FormatCondition; the matched
                // tail is appended after it unchanged.
                condition = BelleRia.PublicFrame.FormatCondition(condition.Substring(0, intIndex + 1));
                condition += sqlIn;
                dt = GetByQuery(pageSize, currentPage, condition, out count);
            }

            System.Text.StringBuilder sbData = new System.Text.StringBuilder();
            sbData.AppendLine("<TABLE>");
            sbData.AppendLine("     <Count>" + count + "</Count>");
            sbData.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sbData.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            // A null table leaves just the header in the reply.
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string id = BelleRia.Base.PublicFuction.CNullToStr(row["ID"]);

                    sbData.AppendLine(" <Item>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    // This checkbox holds the row ID but, unlike the audit page, has no name
                    // attribute.
                    sbData.AppendLine("<![CDATA[" + "\n" + " <input type='checkbox' value='" + id + "'/>" + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + BelleRia.Base.PublicFuction.CNullToStr(row["StudentNo"])
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["MemberName"]))
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + BelleRia.Base.PublicFuction.CNullToStr(row["CertificateID"])
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");

                    // The start, end and certificate date cells are text inputs that open
                    // WdatePicker on focus. Each keeps the loaded date in both oldvalue and value.
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                    + " <input type='text' id='txtDate" + row["ID"] + "' oldvalue='" + BelleRia.Base.PublicFuction.CNullToDateString(row["TermBeginDate"]) + "' value='" + BelleRia.Base.PublicFuction.CNullToDateString(row["TermBeginDate"]) + "' onfocus=\"WdatePicker();\"  class=\"DTB Wdate\" />"
                    + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                    + " <input type='text' id='txtDate" + row["ID"] + "' oldvalue='" + BelleRia.Base.PublicFuction.CNullToDateString(row["TermEndDate"]) + "' value='" + BelleRia.Base.PublicFuction.CNullToDateString(row["TermEndDate"]) + "' onfocus=\"WdatePicker();\"  class=\"DTB Wdate\" />"
                    + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                      + " <input type='text' id='txtDate" + row["ID"] + "' oldvalue='" + BelleRia.Base.PublicFuction.CNullToDateString(row["CertificateDate"]) + "' value='"
                      + BelleRia.Base.PublicFuction.CNullToDateString(row["CertificateDate"]) + "' onfocus=\"WdatePicker();\"  class=\"DTB Wdate\" />"
                      + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColC\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + (row["IsWebShow"].ToString() == "1" ? "是" : "否")
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    sbData.AppendLine("<z CLASS=\"ColC\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                   + (row["IsCanPrint"].ToString() == "1" ? "已审核" : "未审核")
                   + "\n" + "]]>");
                    sbData.AppendLine("</z>");
                    // The last cell holds an 解锁 link only when IsLocked converts to 1. The link
                    // calls CertificateIndex.Unlock in the page script with the row ID.
                    sbData.AppendLine("<z CLASS=\"ColL\">");
                    sbData.AppendLine("<![CDATA[" + "\n"
                       + (BelleRia.Base.PublicFuction.CNullToInt(row["IsLocked"]) == 1 ?
                       string.Format("<a href='#' onclick='CertificateIndex.Unlock({0})'>解锁</a>", id)
                       : "")
                       + "\n" + "]]>");
                    sbData.AppendLine("</z>");

                    sbData.AppendLine("</Item>");
                }
            }
            sbData.AppendLine("</TABLE>");
            // The client must unescape the reply before reading the table.
            return Microsoft.JScript.GlobalObject.escape(sbData.ToString());
        }


        public DataTable GetByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // totalCount is assigned because it is an out parameter; the business object call then
            // supplies the total.
            totalCount = 0;

            // The sort text puts longer certificate IDs first, then equal-length IDs ascending,
            // then student number ascending within the same ID.
            DataTable dt = bll.GetByQuery(pageSize, currentPage, condition, "len(A.CertificateID)desc,A.CertificateID asc,b.StudentNo asc", out totalCount);
            return dt;
        }


        /// <summary>
        /// 生成证书编号
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Create(string cerIds, string startCerID, string cerDate, string cateId)
        {
            // Passes the selected certificate IDs, the starting number, the date and the category,
            // all as text, to CreateCertificateNo.
            BelleRia.Base.ReturnCode re = bll.CreateCertificateNo(cerIds, startCerID, cerDate, cateId);

            string strMaxId = "";
            // The category's maximum certificate ID is fetched only when Code is 1. With any other
            // code, such as 0, the reply looks like "0#summary#", with an empty third part.
            if (re.Code == 1)
            {
                strMaxId = bll.GetMaxCerID(cateId);
            }
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary + "#" + strMaxId);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Unlock(string cerId, string termID, string cateID)
        {
            // Unlocks cerId within termID. cateID is used only for the maximum-ID lookup after a
            // result code of 1.
            BelleRia.Base.ReturnCode re = bll.UnLock(cerId, termID);
            string strMaxId = "";
            if (re.Code == 1)
            {
                strMaxId = bll.GetMaxCerID(cateID);
            }
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary + "#" + strMaxId);
        }



        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string UpdateDate(string cerIds)
        {
            // Updates the dates for the listed certificate IDs and replies with escaped
            // "Code#Summary".
            BelleRia.Base.ReturnCode re = bll.UpdateDate(cerIds);
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary);
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string UpdateDateAll(long termID, string stuNoB, string stuNoE, string certDate)
        {
            // This UpdateDate overload works on a student-number range within a term, from stuNoB
            // to stuNoE, and sets it to certDate.
            BelleRia.Base.ReturnCode re = bll.UpdateDate(termID, stuNoB, stuNoE, certDate);
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary);
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string CreateAll(long cateId, long termID, string stuNoB, string stuNoE, string certId, string certDate)
        {
            // Numbers a student-number range within termID, starting at certId. cateId is not
            // passed here; after a result code of 1 it is converted to text only for GetMaxCerID.
            BelleRia.Base.ReturnCode re = bll.CreateCertificateNo(termID, stuNoB, stuNoE, certId, certDate);
            string strMaxId = "";
            if (re.Code == 1)
            {
                strMaxId = bll.GetMaxCerID(cateId.ToString());
            }
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary + "#" + strMaxId);
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string ShowOnWeb(long termID, string ids, int isWebShow)
        {
            // Sets the web-display flag to isWebShow for the listed IDs within termID.
            BelleRia.Base.ReturnCode re = bll.ShowOnWeb(termID, ids, isWebShow);
            // The reply uses the same escaped "Code#Summary" form as the date updates.
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary);
        }

        #endregion






    }
}
