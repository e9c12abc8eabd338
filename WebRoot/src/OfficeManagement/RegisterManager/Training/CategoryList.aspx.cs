/*
 * Backs the training-category list page. The browser calls the methods marked with AjaxMethod.
 * Grid builds one page of categories as an escaped XML-like table string, using GetByQuery.
 * ShowSet and Delete pass a change to the shared bll business object and return its code and
 * summary. Every string reply goes through JavaScript-style escape, so the client has to unescape
 * it before it can parse the reply.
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
    /// <summary>
    /// 培训类别
    /// </summary>
    public class CategoryList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;

        /// <summary>
        /// 培训类别业务对象
        /// </summary>
        private global::RegisterManager.Training.Category bll = new global::RegisterManager.Training.Category();
        /// <summary>
        /// Registering the type with AjaxPro gives the page script proxies for the AjaxMethod
        /// members; without it, the client has no way to call Grid, ShowSet or Delete.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CategoryList));

        }
        #region ajax

        /// <summary>
        /// 生成网格列表
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A page size of zero or less falls back to 20 rows.
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a one-based page number, but the query takes a zero-based index
            // that is clamped at 0. For example, 3 becomes 2, and both 0 and -5 become 0.
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int count = 0;
            // The client's raw condition goes through FormatCondition before it reaches the query.
            condition = BelleRia.PublicFrame.FormatCondition(condition);

            // count receives the total number of matching rows, not just the rows on this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, out count);
            System.Text.StringBuilder sbData = new System.Text.StringBuilder();
            sbData.AppendLine("<TABLE>");
            // The header holds the total, the page size and the zero-based page index, so a reply
            // for page 3 carries CurrentPage 2.
            sbData.AppendLine("     <Count>" + count + "</Count>");
            sbData.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sbData.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            // Each data row becomes one Item with one z cell per column. The values are wrapped in
            // CDATA sections inside the outer tag structure.
            foreach (DataRow row in dt.Rows)
            {
                sbData.AppendLine("     <Item>");
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
                + BelleRia.Base.PublicFuction.CNullToStr(row["TrainingCode"]) + "\n" + "]]>");
                sbData.AppendLine("         </z>");

                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
              + BelleRia.Base.PublicFuction.CNullToStr(row["TrainingName"])
              + "</a>" + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
              + BelleRia.Base.PublicFuction.CNullToStr(row["TrainingEnterprise"]) + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
              + BelleRia.Base.PublicFuction.CNullToStr(row["CertificateName"]) + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
              + BelleRia.Base.PublicFuction.CNullToStr(row["CertificateNameSecond"]) + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
              + BelleRia.Base.PublicFuction.CNullToStr(row["CertificatePrefix"]) + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
              + BelleRia.Base.PublicFuction.CNullToStr(row["Certificatelength"]) + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                // IsShow is compared as text. Only "1" displays 加载; any other value, including
                // empty, displays 未加载.
                string isShow = BelleRia.Base.PublicFuction.CNullToStr(row["IsShow"]);
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                sbData.AppendLine("             <![CDATA[" + "\n"
                 + (isShow == "1" ? "加载" : "未加载") + "\n" + "]]>");
                sbData.AppendLine("         </z>");

                // The row ID is written into the action links. These call the page-script
                // functions CategoryList.Edit, Del and ShowSet.
                string id = BelleRia.Base.PublicFuction.CNullToStr(row["ID"]);
                sbData.AppendLine("         <z CLASS=\"ColL\">");
                // The toggle link stores the row's current IsShow in an isshow attribute. Its
                // label offers the opposite state: 取消加载 when the row is shown, 加载 otherwise.
                sbData.AppendLine("             <![CDATA[" + "\n"
              + " <a href='#'   onclick=\"return CategoryList.Edit('" + id + "')\" >修改</a>"
              + "<a href='#' onclick=\"return CategoryList.Del('" + id + "')\" >删除</a>"
              + "<a href='#'  isshow='" + isShow + "'  onclick=\"return CategoryList.ShowSet(this,'" + id + "' )\" >"
               + (isShow == "1" ? "取消加载" : "加载") + "</a>"
              + "\n" + "]]>");
                sbData.AppendLine("         </z>");
                sbData.AppendLine("     </Item>");
            }
            sbData.AppendLine("</TABLE>");
            // escape percent-encodes the whole table text, including the tags and the CDATA
            // markers.
            return Microsoft.JScript.GlobalObject.escape(sbData.ToString());
        }


        /// <summary>
        /// Sets the show state of the categories listed in ids to isShow.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string ShowSet(string ids, string isShow)
        {
            // Session["UserID"] is converted with ToString and passed with the change, so the
            // session must already hold a UserID.
            BelleRia.Base.ReturnCode re = bll.CategoryShow(ids, isShow, Session["UserID"].ToString());
            // The reply is Code and Summary joined by '#', then escaped.
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary);
        }

        /// <summary>
        /// 分页查询培训类别
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // totalCount is an out parameter, so it must be assigned here; the business object
            // call then supplies the real total.
            totalCount = 0;

            // An empty sort expression is passed, which leaves the row order to the business
            // object.
            DataTable dt = bll.GetByQuery(pageSize, currentPage, condition, "", out totalCount);
            return dt;
        }

        /// <summary>
        /// 删除培训类别
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string id)
        {
            // Deletes a single category by ID and replies with the escaped "Code#Summary" text.
            BelleRia.Base.ReturnCode re = bll.CategoryDelete(id);
            return Microsoft.JScript.GlobalObject.escape(re.Code + "#" + re.Summary);
        }

        #endregion
    }
}
