/// <summary>
/// 常见问题选取
/// </summary>
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using ServiceLib;
using BelleRia.Base;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ContentSelect : BasePage
    {
        /// <summary>
        /// 页面事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request so the client can call Grid. setData runs only on the
            // first GET.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ContentSelect));
            if (!(Page.IsPostBack))
            {
                setData();
            }

        }
        /// <summary>
        /// 绑定常见问题
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string Condition)
        {
            //默认20条
            pageSize = pageSize > 0 ? pageSize : 20;
            // The one-based client page becomes zero-based and is clamped at 0.
            currentPage -= 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            StringBuilder sb = new StringBuilder();
            //实例化
            ServiceContentEntity sEntity = new ServiceContentEntity();
            int recordCount = 0;
            // Condition must be non-null with at least three '§'-separated parts: house id, style
            // id and content text. Fewer parts make the indexing throw.
            string[] sp = Condition.Split('§');
            //赋值
            sEntity.HouseID = sp[0];
            sEntity.StyleID = sp[1];
            sEntity.Content = sp[2];

            List<ServiceContentEntity> sList = new ServiceLib.ServiceContent().GetListByQuery(pageSize, currentPage, sEntity, "", out recordCount);
            sb.Append("<TABLE>");
            // The count is the total from GetListByQuery's out parameter, not the length of this
            // page's list.
            sb.Append("<Count>" + recordCount + "</Count>");
            sb.Append("<PageSize>" + pageSize + "</PageSize>");
            sb.Append("<CurrentPage>" + currentPage + "</CurrentPage>");
            foreach (ServiceContentEntity sver in sList)
            {
                sb.AppendLine("<Item>");
                sb.AppendLine("<ID CLASS=\"Col0\">");
                // The content is JavaScript-string-encoded first and attribute-encoded second,
                // because the browser decodes the attribute before it runs the onclick script.
                // Select_Content then receives the original text and the checkbox element.
                sb.AppendLine("             <![CDATA[\n" + "<input type=checkbox  onclick='Select_Content(\"" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(sver.Content)) + "\",this);' name=\"cbxId\" style=\"border:0:padding:0;\">" + "\n]]>");
                sb.AppendLine("         </ID>");
                // The full text goes into the title attribute, while the div below clips the
                // visible text to 150px with an ellipsis.
                sb.Append("<Content title=\"" + HttpUtility.HtmlEncode(sver.Content) + "\"><![CDATA[\n");
                sb.Append("<div style=\"width:150px;white-space: nowrap;text-overflow:ellipsis; overflow:hidden;\">" + HttpUtility.HtmlEncode(sver.Content) + "</div></td>");
                sb.Append("\n]]></Content>");
                sb.Append("</Item>");
            }
            sb.Append("</TABLE>");
            // Escaped with JScript escape, so the client must unescape the result before parsing
            // it.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());

        }
    }
}
