/*
 * Serves a paged error log to client script through AjaxPro. Grid takes a condition of the form
 * type#filter, queries the log for that message type, and clamps the requested page to the rows
 * found. It returns the rows as a tag string wrapped in escape().
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using System.Text;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public class MemberExamScoreImportLog : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox BeginDate;
        protected System.Web.UI.WebControls.TextBox EndDate;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberExamScoreImportLog));
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // The part before the first '#' is the message type and the part after it is the
            // filter. A '#' must be present, and any text after a second '#' is ignored.
            string MessageType = Condition.Split('#')[0];
            Condition = Condition.Split('#')[1];
            if (Condition != null && !Condition.Equals(""))
            {
                Condition = BelleRia.PublicFrame.FormatCondition(Condition);
            }
            else
            { Condition = ""; }

            StringBuilder strB = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 20;
            // The client sends a 1-based page; this makes it 0-based and never negative.
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            DataTable de = new ExamManagerLib.Question().queryErrorLog(Condition, MessageType);

            // A start past the end moves to the last partial page. With 45 rows, PageSize 20 and
            // page 5, 100 > 45, so beginrow = 45 - 5 = 40 and endrow = 45.
            int beginrow = ((CurrentPage) * PageSize) > de.Rows.Count ? de.Rows.Count - de.Rows.Count % PageSize : (CurrentPage) * PageSize;
            int endrow = ((beginrow + PageSize) > de.Rows.Count ? de.Rows.Count : (beginrow + PageSize));
            strB.Append("<TABLE>");
            strB.Append("<Count>" + de.Rows.Count.ToString() + "</Count>");
            strB.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            // The page written back is the 0-based value.
            strB.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            for (int i = beginrow; i < endrow; i++)
            {
                strB.Append("<Item >");
                strB.Append("<ID CLASS=\"Col0\" CID=\"" + de.Rows[i]["ID"].ToString() + "\">");
                // The row number shown is the position i+1 in the result, not the ID.
                strB.Append("<![CDATA[\n" + (i + 1).ToString());
                strB.Append("\n]]></ID>");

                strB.Append("<Content WIDTH=\"800px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                //错误信息应该是程序错误，比如说丢失连接本身的问题，不应该显示给用户看
                strB.Append(HttpUtility.HtmlEncode(de.Rows[i]["Content"].ToString().Replace("未知应用程序错误!", "")));
                strB.Append("\n]]></Content>");

                strB.Append("<OpDate>");
                strB.Append(de.Rows[i]["OpDate"].ToString());
                strB.Append("</OpDate>");
                
                strB.Append("</Item>");
            }
            strB.Append("</TABLE>");
            // The result is escaped, so the client must unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(strB.ToString());
        }
      

    }
}
