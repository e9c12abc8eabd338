/*
 * Builds a page for picking material classes. On load it emits a script that draws a client-side
 * WebFXTree whose top-level items are the root classes, and each item fetches its children on
 * demand from MaterialClassTreeChildren.aspx. The page type is registered with AjaxPro so the
 * browser can call MaterialClassGrid. That method pages through classes matching a condition
 * string and returns an escaped XML-like table whose rows carry checkboxes. Tree clicks call the
 * client function ItemAction and row double-clicks call AddRowToRight.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using BelleRia.Base;
using AjaxPro;
namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public class MaterialClassCheckBox : BasePage
    {
        protected HtmlForm Form1;
        protected PlaceHolder jsPc;
        protected ListBox lstSUser;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every load, postbacks included, so the AjaxPro proxy for
            // MaterialClassGrid is always present in the rendered page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.StoreHouseManagementNew.Common.ShowSelect.MaterialClassCheckBox));
            TreeInit();
        }

        private void TreeInit()
        {
            StringBuilder sb = new StringBuilder();
            string icon = string.Empty;
            WyglClass.StoreHouse.MaterialClass dao = new WyglClass.StoreHouse.MaterialClass();
            // "0" is passed as the parent ID to get the top-level classes.
            DataTable dt = dao.QueryChildNodes("0");
            sb.AppendLine("<script language=javascript> ");
            sb.AppendLine("var tree1 = new WebFXTree('资产分类',\"javascript:checkAll()\",\"\",\"\",\"\"); ");
            string expression = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                expression = string.Empty;
                // The class name is HTML-encoded and then JavaScript-string-encoded because it
                // lands inside a double-quoted script literal. The second argument is the URL the
                // tree calls to load this node's children, and expression is always empty here.
                sb.AppendLine("tree1.add(new WebFXLoadTreeItem(\"" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(dr["ClassName"].ToString())) + "\", \"" + IPATH + "/StoreHouseManagementNew/Common/ShowSelect/MaterialClassTreeChildren.aspx?Action=GetChildNodes&ParentID=" + dr["ID"].ToString() + "\", \"javascript:ItemAction('" + dr["ID"].ToString() + "')\", \"\", \"" + expression + "\", \"" + expression + "\"));");
            }
            // document.write renders the tree at the spot where the literal sits, which is inside
            // the jsPc placeholder.
            sb.AppendLine("document.write(tree1); ");
            sb.AppendLine("</script>");
            this.jsPc.Controls.Add(new LiteralControl(sb.ToString()));
        }
        /// <summary>
        /// 加载分类表格
        /// </summary>
        /// <param name="PageSize">页面尺寸</param>
        /// <param name="CurrentPage">当前页码</param>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string MaterialClassGrid(int PageSize, int CurrentPage, string Condition)
        {
            string errMsg = string.Empty;
            StringBuilder str = new StringBuilder();
            // A PageSize of zero or less falls back to 10.
            PageSize = PageSize > 0 ? PageSize : 10;
            // The client sends a 1-based page number and the query takes a 0-based one: 1 becomes
            // 0 and 3 becomes 2, while 0 or a negative value is clamped to 0.
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                Hashtable ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
                // Paging values are added only when the condition string lacks them, so keys sent
                // by the caller take precedence.
                if (!ht.ContainsKey("@PageNum")) { ht.Add("@PageNum", CurrentPage); }
                if (!ht.ContainsKey("@PageSize")) { ht.Add("@PageSize", PageSize); }
                WyglClass.StoreHouse.MaterialClass dao = new WyglClass.StoreHouse.MaterialClass();
                long RecordCount = 0;
                DataTable dt = dao.GetMatericalClassList(ht, out RecordCount);
                str.Append("<TABLE>");
                // The total record count from the query is placed ahead of the rows so the client
                // can work out the page count, along with the page size and the 0-based page
                // actually used.
                str.Append("<Count>" + RecordCount + "</Count>");
                str.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                str.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                foreach (DataRow row in dt.Rows)
                {
                    str.Append("<Item id=\"" + BelleRia.Base.PublicFuction.CNullToInt(row["ID"]) + "\"" + " ONDBLCLICK=\"AddRowToRight('" + BelleRia.Base.PublicFuction.CNullToInt(row["ID"]) + "')\">");
                    str.Append("<ID CLASS=\"Col0\" >");//显示复选框
                    // The checkbox value is the row ID, and every row shares the name CID so the
                    // client can collect the checked IDs as one group.
                    str.Append("<![CDATA[\n<input type=checkbox  value='" + BelleRia.Base.PublicFuction.CNullToInt(row["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    str.Append("</ID>");
                    str.Append("<ClassName class=\"ClassName\">");
                    str.Append(HttpUtility.HtmlEncode(row["ClassName"].ToString()));
                    str.Append("</ClassName>");
                    str.Append("<AncestorName class=\"AncestorName\">");
                    str.Append(HttpUtility.HtmlEncode(row["AncestorName"].ToString()));
                    str.Append("</AncestorName>");
                    str.Append("<ClassCode class=\"ClassCode\">");
                    str.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(row["ClassCode"]) + "\n]]>");
                    str.Append("</ClassCode>");
                    str.Append("<ClassID class=\"ClassID\" display=\"none\">");
                    str.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(row["ClassID"]) + "\n]]>");
                    str.Append("</ClassID>");
                    str.Append("</Item>");
                }
                str.Append("</TABLE>");
                // The whole table is escaped with JScript escape semantics, so the client must
                // unescape it before parsing.
                return Microsoft.JScript.GlobalObject.escape(str.ToString());
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            // On failure only the exception message is returned, escaped the same way and without
            // the TABLE wrapper.
            return Microsoft.JScript.GlobalObject.escape(errMsg);

        }
    }
}
