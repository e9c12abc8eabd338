/*
 * List and soft delete page for sensitive keywords. Page_Load registers the page for AjaxPro and
 * hides the add and delete buttons based on the user's permissions. Grid builds a filtered query
 * and pages the rows in memory. It returns the page as an escaped XML table with a checkbox per
 * row. Delete takes the checked IDs, marks those rows as deleted and reports how many rows
 * changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using AjaxPro;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WebRoot.CrmManagement.MemberManagement.InformManagement.InformExecute
{
    /// <summary>
    /// SensitiveWordsManage 的摘要说明。
    /// </summary>
    public class SensitiveWordsManage : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;

        protected System.Web.UI.WebControls.Label lbl_KeyWord;
        protected System.Web.UI.HtmlControls.HtmlInputText KeyWord;
        protected System.Web.UI.WebControls.Label lbl_Creator;
        protected System.Web.UI.HtmlControls.HtmlInputText Creator;
        protected System.Web.UI.WebControls.Label Label1;

        /// <summary>
        /// 页面事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SensitiveWordsManage));
            BelleRia.Base.Authorization CAuthorization = new BelleRia.Base.Authorization("702008");
            if (!CAuthorization.Add)
            {
                btnAdd.Visible = false;
            }
            if (!CAuthorization.Delete)
            {
                btnDel.Visible = false;
            }
        }

        /// <summary>
        /// Called from the client through AjaxPro; Condition is a packed string of search fields
        /// parsed by Str2HashTable.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string result = string.Empty;
            StringBuilder xmlBuilder = new StringBuilder();
            // PageSize defaults to 10 when not positive; CurrentPage arrives 1-based and becomes
            // 0-based, clamped at 0.
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            try
            {
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                PageSize = PageSize > 0 ? PageSize : 20;
                CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
                System.Data.DataTable dataTable = new System.Data.DataTable();

                ParameterList parameterList = new ParameterList();
                string where = "";
                //搜索
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(ht["KeyWord"])))
                {
                    where += " and A.KeyWord like @KeyWord";
                    parameterList.addParameter("@KeyWord", "%" + PublicFuction.CNullToStr(ht["KeyWord"]) + "%");
                }
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(ht["Creator"])))
                {
                    where += " and U1.UserName like @Creator";
                    parameterList.addParameter("@Creator", "%" + PublicFuction.CNullToStr(ht["Creator"]) + "%");
                }
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(ht["IsDel"])))
                {
                    List<string> isDelValues = new List<string>();
                    // Each comma-separated IsDel value is converted to an int before joining, so
                    // only numbers reach the IN list, e.g. "0, 1" becomes "0,1".
                    foreach (string value in PublicFuction.CNullToStr(ht["IsDel"]).Split(','))
                    {
                        isDelValues.Add(PublicFuction.CNullToInt(value.Trim()).ToString());
                    }
                    where += " and A.ISDel IN (" + string.Join(",", isDelValues) + ")";
                }

                string strSql = @"SELECT A.*,U1.UserName CreateUserName,U2.UserName UpdateUserName
FROM Msg_SensitiveKeyWords A WITH (NOLOCK)
LEFT JOIN System_Users U1 WITH (NOLOCK) ON A.CreateUserID=U1.UserID
LEFT JOIN System_Users U2 WITH (NOLOCK) ON A.UpdateUserID=U2.UserID
WHERE 1=1 " + where;

                DataSource.Query(strSql, parameterList, dataTable);

                // Paging is done on the full result in memory. With 25 rows and PageSize 10, page
                // index 1 gives rows 10 to 19, and index 5 (start 50 > 25) falls back to 25 - 5 =
                // 20, giving rows 20 to 24. When the count is an exact multiple of PageSize, or
                // equals the start index, the page comes back empty.
                int startIndex = CurrentPage * PageSize > dataTable.Rows.Count ? dataTable.Rows.Count - dataTable.Rows.Count % PageSize : CurrentPage * PageSize;
                int endIndex = startIndex + PageSize > dataTable.Rows.Count ? dataTable.Rows.Count : startIndex + PageSize;

                //拼接XML
                xmlBuilder.Append("<TABLE>");
                xmlBuilder.Append("<Count>" + dataTable.Rows.Count + "</Count>");
                xmlBuilder.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                xmlBuilder.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

                for (int i = startIndex; i < endIndex; i++)
                {
                    DataRow row = dataTable.Rows[i];

                    xmlBuilder.Append("<Item>");
                    xmlBuilder.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox value is the row ID; all checkboxes share the name CID, which
                    // lets the checked IDs be gathered for Delete.
                    xmlBuilder.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(row["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    xmlBuilder.Append("</ID>");

                    xmlBuilder.Append("<z CLASS=\"ColL\">");
                    xmlBuilder.Append("<![CDATA[\n <a href='#' onclick=\"KeyWords.Detail(" + PublicFuction.CNullToInt64(row["ID"]) + ")\">" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["KeyWord"])) + "</a> \n]]>");
                    xmlBuilder.Append("</z>");

                    xmlBuilder.Append("<z CLASS=\"ColL\">");
                    xmlBuilder.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CreateUserName"])) + " \n]]>");
                    xmlBuilder.Append("</z>");

                    xmlBuilder.Append("<z CLASS=\"ColL\">");
                    xmlBuilder.Append("<![CDATA[\n " + Convert.ToDateTime(row["CreateDate"]).ToString("yyyy-MM-dd") + "\n]]>");
                    xmlBuilder.Append("</z>");

                    xmlBuilder.Append("<z CLASS=\"ColL\">");
                    xmlBuilder.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["UpdateUserName"])) + "\n]]>");
                    xmlBuilder.Append("</z>");

                    xmlBuilder.Append("<z CLASS=\"ColL\">");
                    xmlBuilder.Append("<![CDATA[\n " + Convert.ToDateTime(row["UpdateDate"]).ToString("yyyy-MM-dd") + "\n]]>");
                    xmlBuilder.Append("</z>");

                    xmlBuilder.Append("<z CLASS=\"ColL\">");
                    // ISDel 0 is shown as enabled (启用), any other value as disabled (停用).
                    xmlBuilder.Append("<![CDATA[\n" + (PublicFuction.CNullToInt(row["ISDel"]) == 0 ? "启用" : "停用") + " \n]]>");
                    xmlBuilder.Append("</z>");

                    xmlBuilder.Append("</Item>");
                }
                xmlBuilder.Append("</TABLE>");
                // The XML, or the exception message on failure, is passed through JScript escape
                // before returning.
                result = Microsoft.JScript.GlobalObject.escape(xmlBuilder.ToString());
            }
            catch (Exception ex)
            {
                result = Microsoft.JScript.GlobalObject.escape(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // Without delete permission it returns a serialized empty DataTable instead of
            // throwing.
            BelleRia.Base.Authorization CAuthorization = new BelleRia.Base.Authorization("702008");
            if (!CAuthorization.Delete)
            {
                return JsonConvert.SerializeObject(new DataTable());
            }
            List<string> idValues = new List<string>();
            foreach (string value in PublicFuction.CNullToStr(ids).Split(','))
            {
                // Each ID is converted to Int64 before joining, e.g. "3, 7" becomes "3,7".
                idValues.Add(PublicFuction.CNullToInt64(value.Trim()).ToString());
            }
            StringBuilder strSql = new StringBuilder();
            // Soft delete: IsDel is set to 1 only on rows still at 0, so rows that are already
            // deleted keep their stamps. @@ROWCOUNT then returns the number of rows changed as a
            // one-column RowNum table, serialized to JSON.
            strSql.AppendFormat("update Msg_SensitiveKeyWords set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where  ISDel=0 and ID in ({1})", SystemUsers.UserID, string.Join(",", idValues));
            strSql.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return JsonConvert.SerializeObject(dt);
        }
    }
}
