/*
 * Serves the data for a material picker over assets in inventory deficit. GridDataBand and
 * GridDataBand2 are AjaxPro methods. Each takes a 1-based page number, a page size and a condition
 * string, adds the current user and paging defaults, and queries Inventory. Each returns one page
 * as a small XML table, escaped for JavaScript, whose rows carry visible columns plus hidden
 * inputs. The two methods differ in the query they run and in GridDataBand's extra default filter.
 * TreeInit writes a WebFXTree script of top-level material classes into the jsPc placeholder, and
 * StrReplace turns certain ASCII punctuation into full-width forms.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Web.UI;
using BelleRia.Base;
using Microsoft.JScript;
using WyglClass.StoreHouseNew;

namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    /// <summary>
    /// 物资选择
    /// </summary>
    public partial class InventoryDeficitMaterialSelectMore : BasePage
    {
        /// <summary>
        /// Refreshed on every request, postbacks included, from the StoreHouseID query value. The
        /// value is passed through CNullToInt64 and back to a string, so the page exposes a number
        /// rather than the raw query text.
        /// </summary>
        protected string StoreHouseID = "0";

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registration lets client script call GridDataBand and GridDataBand2 through AjaxPro.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryDeficitMaterialSelectMore));
            if (!IsPostBack)
            {

            }
            StoreHouseID = PublicFuction.CNullToInt64(Request["StoreHouseID"]).ToString();
        }

        /// <summary>
        /// Builds the whole tree script as one string. It starts with a root node whose click runs
        /// checkAll(), then adds one lazily loaded node for each class returned for parent "0".
        /// Each node's children come from MaterialClassTreeChildren.aspx with Action=GetChildNodes
        /// and the class ID as ParentID, and clicking the node runs ItemAction with that ID.
        /// </summary>
        private void TreeInit()
        {
            StringBuilder sb = new StringBuilder();
            string ParentPath = string.Empty;

            //1.生成树的根节点(主键为IDVALUE)
            DataTable DT = new WyglClass.StoreHouse.MaterialClass().QueryChildNodes("0");
            sb.AppendLine("<script language=javascript> ");
            sb.AppendLine("var tree1 = new WebFXTree('资产分类（盘亏待处理）',\"javascript:checkAll()\",\"\",\"\",\"\"); ");
            foreach (DataRow dr in DT.Rows)
            {
                //生成树的子节点
                string Path = string.Empty;
                // Path is empty here, so the last two arguments of every node are empty strings.
                sb.AppendLine("tree1.add(new WebFXLoadTreeItem(\"" + dr["ClassName"].ToString() + "\", \"" + IPATH + "/StoreHouseManagementNew/Common/ShowSelect/MaterialClassTreeChildren.aspx?Action=GetChildNodes&ParentID=" + dr["ID"].ToString() + "\", \"javascript:ItemAction('" + dr["ID"].ToString() + "')\", \"\", \"" + Path + "\", \"" + Path + "\"));");
            }
            //2.生成javascript代码
            sb.AppendLine("document.write(tree1); ");
            sb.AppendLine("</script>");
            // The finished script is added to jsPc as a literal control, so it renders wherever
            // that placeholder sits in the page.
            jsPc.Controls.Add(new LiteralControl(sb.ToString()));
        }
        /// <summary>
        /// 字符串全角化！
        /// </summary>
        private string StrReplace(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each character found in the ASCII list is swapped for the character at the same
                // index in the full-width list. IndexOf returns the first match, so a straight
                // double quote always becomes “ and a straight single quote always becomes ‘; for
                // example, A:"B" becomes A：“B“.
                int index = ":\"\"''&#".IndexOf(chars[i]);
                if (index != -1)
                    chars[i] = "：“”‘’＆＃"[index];
            }
            return new string(chars);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sb = new StringBuilder();
            // PageSize falls back to 10 when it is zero or negative. CurrentPage arrives 1-based
            // and is made 0-based, clamped at 0: 3 becomes 2, while 1, 0 and -5 all become 0.
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                // Keys parsed from Condition win over the paging defaults below, because each
                // default is added only when its key is missing. @SearchUserID is added
                // unconditionally, and Hashtable.Add throws if Condition already holds that key;
                // the catch then returns the exception message.
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                // Defaults the deficit query to records that can still be compensated.
                if (!ht.ContainsKey("@OnlyShowCanCompensation"))
                {
                    ht.Add("@OnlyShowCanCompensation", 1);   // 只显示可以赔偿的
                }
                long RecordTotal = 0;
                // RecordTotal receives the total count from the query. It is reported in Count
                // alongside the page size and the 0-based page number, while DT holds the rows to
                // render.
                DataTable DT = new Inventory().QueryInventoryDeficitList(ht, out RecordTotal);

                sb.Append("<TABLE>");
                sb.Append("<Count>" + RecordTotal + "</Count>");
                sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                for (int ItemCount = 0; ItemCount < DT.Rows.Count; ItemCount++)
                {
                    // Double-clicking a row calls the client function AddRowToRight with the row's
                    // AssetStatus and FromDetailID. The rows column supplies both the CID
                    // attribute and the checkbox value for the row.
                    sb.Append("<Item  " + "ONDBLCLICK=\"AddRowToRight(" + PublicFuction.CNullToInt(DT.Rows[ItemCount]["AssetStatus"]) + "," + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["FromDetailID"]) + ")\"" + ">");
                    sb.Append("<ID  CLASS=\"Col0\" CID=\"" + DT.Rows[ItemCount]["rows"].ToString() + "\">");
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + DT.Rows[ItemCount]["rows"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    sb.Append("\n]]></ID>");
                    // Most text fields are wrapped in CDATA, so characters such as < and & inside
                    // them stay text. MaterialClassName, AssetCode, NCCode and MinUnitName are
                    // written without it. Cells marked display="none" (MaterialID, MaterialType
                    // and NCCode) are carried but not shown.
                    sb.Append("<MaterialCode class=\"MaterialCode\"><![CDATA[\n");
                    sb.Append(DT.Rows[ItemCount]["MaterialCode"].ToString());
                    sb.Append("\n]]></MaterialCode>");
                    sb.Append("<MaterialID class=\"MaterialID\" display=\"none\"><![CDATA[\n");
                    sb.Append(DT.Rows[ItemCount]["MaterialID"].ToString());
                    sb.Append("\n]]></MaterialID>");
                    sb.Append("<MaterialName class=\"MaterialName\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(DT.Rows[ItemCount]["MaterialName"].ToString());
                    sb.Append(" \n]]>");
                    sb.Append("</MaterialName>");
                    sb.Append("<MaterialClassName class=\"MaterialClassName\">");
                    sb.Append(DT.Rows[ItemCount]["MaterialTypeName"].ToString());
                    sb.Append("</MaterialClassName>");
                    sb.Append("<MaterialType class=\"MaterialType\" display=\"none\"><![CDATA[\n");
                    sb.Append(DT.Rows[ItemCount]["MaterialType"].ToString());
                    sb.Append("\n]]></MaterialType>");
                    sb.Append("<AssetCode class=\"AssetCode\">");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["AssetCode"]));
                    sb.Append("</AssetCode>");
                    sb.Append("<NCCode class=\"NCCode\" display=\"none\">");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["NCCode"]));
                    sb.Append("</NCCode>");
                    sb.Append("<MinUnitName class=\"MinUnitName\">");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["MinUnitName"]));
                    sb.Append("</MinUnitName>");
                    //价格
                    sb.Append("<Price class=\"Price\">");
                    // Price is AccountPrice run through KeepFourDec; AppendLine adds a line break
                    // inside the element.
                    sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(DT.Rows[ItemCount]["AccountPrice"])));
                    sb.Append("</Price>");
                    sb.Append("<Brand class=\"Brand\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["Brand"]));
                    sb.Append(" \n]]>");
                    sb.Append("</Brand>");
                    sb.Append("<Spec class=\"Spec\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["Spec"]) + "\n]]>");
                    sb.Append("</Spec>");
                    sb.Append("<Model class=\"Model\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["Model"]));
                    sb.Append(" \n]]>");
                    sb.Append("</Model>");
                    sb.Append("<AssetStatusName class=\"AssetStatusName\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["AssetStatusName"]) + "\n]]>");
                    sb.Append("</AssetStatusName>");
                    sb.Append("<DrawUserName class=\"DrawUserName\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["DrawUserName"]) + "\n]]>");
                    sb.Append("</DrawUserName>");
                    sb.Append("<StockDate class=\"StockDate\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(DT.Rows[ItemCount]["StockDate"]) + "\n]]>");
                    sb.Append("</StockDate>");
                    sb.Append("<PlanName class=\"PlanName\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["PlanName"]) + "\n]]>");
                    sb.Append("</PlanName>");
                    sb.Append("<BillNo class=\"BillNo\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["BillNo"]) + "\n]]>");
                    sb.Append("</BillNo>");
                    sb.Append("<Others class=\"Others\">");
                    sb.Append("<![CDATA[\n ");
                    // The Others cell holds hidden inputs with the row's ids, amounts and dates.
                    // Each value sits in a single-quoted attribute.
                    sb.AppendLine("<input type=\"hidden\" name=\"DrawUserID\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["DrawUserID"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"RKDetailID\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["RKDetailID"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"AssetStatus\" value = '" + PublicFuction.CNullToInt(DT.Rows[ItemCount]["AssetStatus"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"FromDetailID\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["FromDetailID"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"StockAmount\" value = '" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(DT.Rows[ItemCount]["StockAmount"])) + "'>");
                    // LeftCompensationAmount is sent as its absolute value, so -3.5 and 3.5
                    // produce the same figure.
                    sb.AppendLine("<input type=\"hidden\" name=\"LeftCompensationAmount\" value = '" + PublicFuction.KeepFourDec(Math.Abs(PublicFuction.CNullToDec(DT.Rows[ItemCount]["LeftCompensationAmount"]))) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"BuyDate\" value = '" + PublicFuction.CNullToDateString(DT.Rows[ItemCount]["BuyDate"]) + "'>");
                    // Invoice is HTML-encoded and its single quotes are turned into &#39;, because
                    // the value attribute is delimited by single quotes.
                    sb.AppendLine("<input type=\"hidden\" name=\"Invoice\" value = '" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(DT.Rows[ItemCount]["Invoice"])).Replace("'", "&#39;") + "'>");

                    sb.Append(" \n]]>");
                    sb.Append("</Others>");
                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");
                // GlobalObject.escape percent-encodes the whole XML string as JavaScript escape()
                // does, so the client receives it encoded.
                return GlobalObject.escape(sb.ToString());
            }
            catch (Exception e)
            {
                // On any failure, the exception message is appended after whatever XML was built
                // so far. That text is escaped and returned instead of an exception.
                sb.Append(e.Message);
            }
            return GlobalObject.escape(sb.ToString());
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand2(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sb = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                // Condition is the only source of filters here apart from the user and the paging
                // defaults.
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                long RecordTotal = 0;
                // RecordTotal again fills Count, with the same 0-based CurrentPage reported next
                // to it.
                DataTable DT = new Inventory().QueryCompensateList(ht, out RecordTotal);

                sb.Append("<TABLE>");
                sb.Append("<Count>" + RecordTotal + "</Count>");
                sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                for (int ItemCount = 0; ItemCount < DT.Rows.Count; ItemCount++)
                {
                    // Rows double-click into AddRowToRight with AssetStatus and FromDetailID,
                    // exactly as in GridDataBand.
                    sb.Append("<Item  " + "ONDBLCLICK=\"AddRowToRight(" + PublicFuction.CNullToInt(DT.Rows[ItemCount]["AssetStatus"]) + "," + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["FromDetailID"]) + ")\"" + ">");
                    sb.Append("<ID  CLASS=\"Col0\" CID=\"" + DT.Rows[ItemCount]["rows"].ToString() + "\">");
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + DT.Rows[ItemCount]["rows"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    sb.Append("\n]]></ID>");
                    sb.Append("<MaterialCode class=\"MaterialCode\"><![CDATA[\n");
                    sb.Append(DT.Rows[ItemCount]["MaterialCode"].ToString());
                    sb.Append("\n]]></MaterialCode>");
                    sb.Append("<MaterialID class=\"MaterialID\" display=\"none\"><![CDATA[\n");
                    sb.Append(DT.Rows[ItemCount]["MaterialID"].ToString());
                    sb.Append("\n]]></MaterialID>");
                    sb.Append("<MaterialName class=\"MaterialName\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(DT.Rows[ItemCount]["MaterialName"].ToString());
                    sb.Append(" \n]]>");
                    sb.Append("</MaterialName>");
                    sb.Append("<MaterialClassName class=\"MaterialClassName\">");
                    sb.Append(DT.Rows[ItemCount]["MaterialTypeName"].ToString());
                    sb.Append("</MaterialClassName>");
                    sb.Append("<MaterialType class=\"MaterialType\" display=\"none\"><![CDATA[\n");
                    sb.Append(DT.Rows[ItemCount]["MaterialType"].ToString());
                    sb.Append("\n]]></MaterialType>");
                    sb.Append("<AssetCode class=\"AssetCode\">");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["AssetCode"]));
                    sb.Append("</AssetCode>");
                    sb.Append("<NCCode class=\"NCCode\" display=\"none\">");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["NCCode"]));
                    sb.Append("</NCCode>");
                    sb.Append("<MinUnitName class=\"MinUnitName\">");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["MinUnitName"]));
                    sb.Append("</MinUnitName>");
                    //价格
                    sb.Append("<Price class=\"Price\">");
                    sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(DT.Rows[ItemCount]["AccountPrice"])));
                    sb.Append("</Price>");
                    sb.Append("<Brand class=\"Brand\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["Brand"]));
                    sb.Append(" \n]]>");
                    sb.Append("</Brand>");
                    sb.Append("<Spec class=\"Spec\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["Spec"]) + "\n]]>");
                    sb.Append("</Spec>");
                    sb.Append("<Model class=\"Model\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(DT.Rows[ItemCount]["Model"]));
                    sb.Append(" \n]]>");
                    sb.Append("</Model>");
                    sb.Append("<AssetStatusName class=\"AssetStatusName\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["AssetStatusName"]) + "\n]]>");
                    sb.Append("</AssetStatusName>");
                    sb.Append("<DrawUserName class=\"DrawUserName\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["DrawUserName"]) + "\n]]>");
                    sb.Append("</DrawUserName>");
                    sb.Append("<StockDate class=\"StockDate\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(DT.Rows[ItemCount]["StockDate"]) + "\n]]>");
                    sb.Append("</StockDate>");
                    sb.Append("<PlanName class=\"PlanName\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["PlanName"]) + "\n]]>");
                    sb.Append("</PlanName>");
                    sb.Append("<BillNo class=\"BillNo\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToStr(DT.Rows[ItemCount]["BillNo"]) + "\n]]>");
                    sb.Append("</BillNo>");
                    sb.Append("<Others class=\"Others\">");
                    sb.Append("<![CDATA[\n ");
                    sb.AppendLine("<input type=\"hidden\" name=\"DrawUserID\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["DrawUserID"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"RKDetailID\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["RKDetailID"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"AssetStatus\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["AssetStatus"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"FromDetailID\" value = '" + PublicFuction.CNullToInt64(DT.Rows[ItemCount]["FromDetailID"]) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"StockAmount\" value = '" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(DT.Rows[ItemCount]["StockAmount"])) + "'>");
                    // As in GridDataBand, the remaining compensation amount is sent as an absolute
                    // value.
                    sb.AppendLine("<input type=\"hidden\" name=\"LeftCompensationAmount\" value = '" + PublicFuction.KeepFourDec(Math.Abs(PublicFuction.CNullToDec(DT.Rows[ItemCount]["LeftCompensationAmount"]))) + "'>");
                    sb.AppendLine("<input type=\"hidden\" name=\"BuyDate\" value = '" + PublicFuction.CNullToDateString(DT.Rows[ItemCount]["BuyDate"]) + "'>");
                    // Single quotes are encoded because the attribute is single-quoted.
                    sb.AppendLine("<input type=\"hidden\" name=\"Invoice\" value = '" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(DT.Rows[ItemCount]["Invoice"])).Replace("'", "&#39;") + "'>");

                    sb.Append(" \n]]>");
                    sb.Append("</Others>");
                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");
                // The escaped XML is returned in the same form as GridDataBand's result.
                return GlobalObject.escape(sb.ToString());
            }
            catch (Exception e)
            {
                // A failure returns the escaped exception message appended to any partial XML, as
                // in GridDataBand.
                sb.Append(e.Message);
            }
            return GlobalObject.escape(sb.ToString());
        }

    }
}
