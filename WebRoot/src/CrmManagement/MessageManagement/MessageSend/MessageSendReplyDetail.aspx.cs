/*
 * Lists the replies to a sent message for a client-side grid. Grid fetches the reply rows matching
 * the condition string and returns them as XML-like markup with a count and paging header. The
 * result is escaped, so the client must unescape it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia.Ado;
using Microsoft.JScript;

namespace WebRoot.CrmManagement.MessageManagement.MessageSend
{
    public partial class MessageSendReplyDetail : BasePage
    {
        ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CrmManagement.MessageManagement.MessageSend.MessageSendReplyDetail)); //初始化
            if (!IsPostBack)
            {
            }
        }

        #region AJAXPRO 方法
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // The rows are written as tags whose CLASS attributes give the grid's column styles.
            StringBuilder sb = new StringBuilder();
            DataTable dt = bll.GetMessageReplyList(condition);
            sb.Append("<TABLE>");
            // Count is the total row count. PageSize is fixed at 99999 and CurrentPage at 0, so
            // every reply arrives in a single page, whatever pageSize and currentPage are passed
            // in.
            sb.Append("<Count>" + dt.Rows.Count + "</Count>");
            sb.Append("<PageSize>" + 99999 + "</PageSize>");
            sb.Append("<CurrentPage>" + 0 + "</CurrentPage>");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append("<Item >");
                sb.Append("<ID CLASS=\"Col0\">");
                // ID holds a running number starting at 1, not a database key.
                sb.Append("<![CDATA[\n" + (i + 1) + "\n]]>");
                sb.Append("</ID>");
                sb.Append("<Content CLASS=\"ColL\"><![CDATA[\n");
                // The reply content sits inside CDATA, so markup characters in it do not break the
                // structure.
                sb.Append(dt.Rows[i]["Content"]);
                sb.Append("\n]]></Content>");
                sb.Append("<ReplyDate CLASS=\"ColL\"><![CDATA[\n");
                // The reply date is reformatted as yyyy-MM-dd HH:mm:ss; a value that cannot be
                // parsed throws.
                sb.Append(DateTime.Parse(dt.Rows[i]["ReplyDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("\n]]></ReplyDate>");
                sb.Append("</Item>");
            }
            sb.Append("</TABLE>");
            // JScript escape encodes the markup for the AjaxPro response, and the client must
            // unescape it.
            return GlobalObject.escape(sb.ToString());
        }

        #endregion
    }
}
