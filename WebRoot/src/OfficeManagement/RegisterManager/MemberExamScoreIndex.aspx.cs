/*
 * Backs the member exam score list under menu 106040. Page_Load shows the add and delete buttons
 * by permission. Grid loads every matching row, limits other users to their own records, and lets
 * BelleRia.Grid choose the page window. It emits one tag block per row with permitted edit and
 * delete links. Delete checks the delete right again before deleting the selected IDs, then
 * returns code#summary.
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
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public class MemberExamScoreIndex : BasePage
    {
        /// <summary>
        /// Only Grid uses this instance; Delete creates its own.
        /// </summary>
        RegisterManagerLib.MemberExamScore bllMExamScore = new RegisterManagerLib.MemberExamScore();
        /// <summary>
        /// All three methods build Authorization from this menu ID.
        /// </summary>
        private const string MenuID = "106040";

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnImport;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidTrainClassID;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberExamScoreIndex));
            // This only hides buttons; Delete repeats its own permission check.
            Authorization au = new Authorization(MemberExamScoreIndex.MenuID);
            btnAdd.Visible = au.Add;
            this.btnDelete.Visible = au.Delete;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder strB = new StringBuilder();
            Condition = BelleRia.PublicFrame.FormatCondition(Condition);
            // The filter is skipped only when UserID is "1" and the name is "admin". Either test
            // failing restricts the query to the caller's own rows. Both session keys must be set,
            // or ToString fails.
            if (Session["UserID"].ToString() != "1" || Session["UserName"].ToString().ToLower() != "admin")
            {
                // This appends an and-clause, so FormatCondition must return a fragment that can
                // be extended this way.
                Condition = Condition + " and e.UserID=" + Session["UserID"].ToString();
            }
            // The whole result is loaded here and paged in memory.
            DataTable dt = bllMExamScore.Query(Condition);
            int recordCount = 0;
            // A null table leaves recordCount at 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                recordCount = dt.Rows.Count;
            }
            // Grid works out BeginRow, EndRow and the header from the count. The loop indexes dt
            // directly with these rows.
            BelleRia.Grid objPage = new BelleRia.Grid(PageSize, CurrentPage, recordCount);
            strB.Append(objPage.GridHead);

            // Permissions are read once and applied to every row's links.
            Authorization au = new Authorization(MemberExamScoreIndex.MenuID);
            for (int i = objPage.BeginRow; i < objPage.EndRow; i++)
            {
                strB.Append("<Item>");
                strB.Append("<ID CLASS=\"Col0\" CID=\"" + dt.Rows[i]["ID"].ToString() + "\">");
                // The checkbox value is the row ID. Checked boxes named CID supply the IDs for
                // Delete.
                strB.Append("<![CDATA[\n<input type=checkbox  value='" + dt.Rows[i]["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                strB.Append("\n]]></ID>");

                strB.Append("<MemberID ><![CDATA[\n");
                strB.Append(dt.Rows[i]["B_MemberID"].ToString());
                strB.Append("\n]]></MemberID>");

                strB.Append("<MemberName WIDTH=\"150px\" CLASS=\"WordWarp\"><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["MemberName"].ToString()));
                strB.Append("\n]]></MemberName>");

                strB.Append("<TrainingClassName WIDTH=\"150px\" CLASS=\"WordWarp\"><![CDATA[\n");
                strB.Append(dt.Rows[i]["TrainingClassName"].ToString());
                strB.Append("\n]]></TrainingClassName>");

                strB.Append("<ExamName WIDTH=\"150px\" CLASS=\"WordWarp\"><![CDATA[\n");
                strB.Append(dt.Rows[i]["ExamName"].ToString());
                strB.Append("\n]]></ExamName>");

                strB.Append("<ExamScore ><![CDATA[\n");
                strB.Append(dt.Rows[i]["ExamScore"].ToString());
                strB.Append("\n]]></ExamScore>");

                strB.Append("<ExamDate ><![CDATA[\n");
                // The exam date is formatted with a two-digit year.
                strB.Append(PublicFuction.CNullToDate(dt.Rows[i]["ExamDate"], "yy-MM-dd"));
                strB.Append("\n]]></ExamDate>");

                strB.Append("<Remark WIDTH=\"150px\" CLASS=\"WordWarp\"><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["Remark"].ToString()));
                strB.Append("\n]]></Remark>");

                strB.Append("<Action CLASS=\"ColC\" ><![CDATA[\n");
                if (au.Modify)
                {
                    // Edit gets the ID as a bare number, while Delete gets it as a quoted string.
                    strB.Append("<a href=\"#\" onclick=\"javascript:Grid.Edit(" + dt.Rows[i]["ID"].ToString() + ");\" >编辑</a>");
                }
                if (au.Delete)
                {
                    strB.Append("<a href=\"#\" onclick=\"javascript:Grid.Delete('" + dt.Rows[i]["ID"].ToString() + "');\" >删除</a>");
                }
                strB.Append("\n]]></Action>");
                strB.Append("</Item>");
            }
            strB.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(strB.ToString());
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string IDCollection)
        {
            // The check runs again here because the method can be called directly, whatever the
            // button's visibility.
            Authorization au = new Authorization(MemberExamScoreIndex.MenuID);
            if (!au.Delete)
            {
                throw new UnauthorizedAccessException("No delete permission.");
            }
            ReturnCode OprationResult = new RegisterManagerLib.MemberExamScore().DeleteMore(IDCollection);
            // The reply is Code#Summary, escaped for the client.
            return Microsoft.JScript.GlobalObject.escape(OprationResult.Code + "#" + OprationResult.Summary);
        }

    }
}
