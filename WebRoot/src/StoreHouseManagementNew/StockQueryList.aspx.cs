/*
 * Serves a paged stock ledger and its Excel export. Grid runs AssetManage.StockQuery with the
 * caller's condition, the current user id and paging values, then renders the rows as an escaped
 * XML-like <TABLE> of <Item> elements with CDATA cells. DoExport runs the same query as one large
 * page, copies the same fields under Chinese headers and writes them as an Excel file. Page_Load
 * fills the storehouse-type dropdown on first load, registers the Ajax type and starts the export
 * when the request asks for it.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using Microsoft.JScript;
using BelleRia;
namespace WebRoot.StoreHouseManagementNew
{
    public partial class StockQueryList : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request lets view state carry the dropdown's items and
            // selection across postbacks instead of rebinding and resetting them.
            if (!IsPostBack)
            {
                new BelleRia.BindData("30500505", this.dStoreHouseType, 1, ""); 
            }
            // Registration runs on every request, postback or not, and before the export check.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StockQueryList));
            // The export is requested through a DoExport value of 1 in the request values rather
            // than a server control event, and it reads its Condition the same way.
            if (PublicFuction.CNullToInt(Request["DoExport"]) == 1)
                DoExport();
        }

        /// <summary>
        /// Returns the grid document: Count, PageSize and CurrentPage headers followed by one
        /// &lt;Item&gt; per row. On any exception it returns only the escaped exception message.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string error = string.Empty;
            StringBuilder sb = new StringBuilder();
            // A page size of zero or less falls back to 20.
            PageSize = PageSize > 0 ? PageSize : 20;
            // The caller's page number is one-based and is turned into a clamped zero-based index.
            // For example, 3 becomes 2, while 0 or -5 becomes 0. The zero-based value goes to the
            // query and back out in <CurrentPage>.
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                // The current user's id is always added as @SearchUserID. Unlike the guarded
                // paging keys below, Hashtable.Add throws here if Condition already holds that
                // key, and the catch then returns the message.
                ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);

                // Paging keys already present in Condition take precedence. The method arguments
                // only fill in missing keys.
                if (!ht.ContainsKey("@pageNo"))
                {
                    ht.Add("@pageNo", CurrentPage);
                }
                if (!ht.ContainsKey("@pageSize"))
                {
                    ht.Add("@pageSize", PageSize);
                }

                // total comes back through the out parameter and goes into <Count> unchanged. The
                // Item loop is driven by dt.Rows alone.
                long total = 0;
                DataTable dt = new AssetManage().StockQuery(ht, out total);
                sb.Append("<TABLE>");
                sb.Append("<Count>" + total + "</Count>");
                sb.Append("<PageSize>" + PageSize + "</PageSize>");
                sb.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
                int i = 0;

                // Cells repeat the tag names ID and z rather than naming their fields, so their
                // order is what places each value. The order is a checkbox, the running number,
                // the data fields, then a history link.
                foreach (DataRow dr in dt.Rows)
                {
                    i++;
                    sb.Append("<Item>");
                    sb.Append("<ID CLASS=\"Col0\" >");
                    // RKDetailId is the checkbox value, so a checked box identifies the row's
                    // detail record.
                    sb.Append("<![CDATA[\n<input type=checkbox   value='" + PublicFuction.CNullToStr(dr["RKDetailId"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    sb.Append("</ID>");
                    sb.Append("<ID CLASS=\"Col0\">");
                    // Numbering continues across pages. With PageSize 20 and zero-based page 2,
                    // the first row shows 20*2+1 = 41.
                    sb.Append("<![CDATA[\n" + (PageSize * CurrentPage + i).ToString() + "\n]]>");
                    sb.Append("</ID>");
                    sb.Append("<z CLASS=\"ColL\">");
                    // Text fields are HTML-encoded before going into CDATA, so characters such as
                    // < and & in the data stay literal text.
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["DepartmentName"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ResName"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<ID CLASS=\"Col0\">");
                    sb.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["StoreHouseName"])) + " \n]]>");
                    sb.Append("</ID>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])) + " \n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])) + " \n]]>");
                    sb.Append("</z>");   
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialClassName"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCodeFromMB"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["NCCode"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    // Numeric fields go through CNullToDec and KeepFourDec instead of HtmlEncode.
                    // DoExport treats the same four fields the same way, so the screen and the
                    // file agree.
                    sb.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["RemainAmount"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalPrice"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["FreezeAmount"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["IBInvoice"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["ApplyDate"]) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["InOutStockDate"]) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Supplier"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z><![CDATA[\n");
                    // The last cell links to the client-side Stock.InOutLog with this row's
                    // RKDetailId.
                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"Stock.InOutLog('" + PublicFuction.CNullToStr(dr["RKDetailId"]) + "')\">出入库历史记录</a>");
                    sb.Append("\n]]></z>");
                    sb.Append("</Item>");

                }
                sb.Append("</TABLE>");
            }
            catch (Exception e)
            {
                // Rows built before the failure are discarded, and the reply has no <TABLE>
                // wrapper.
                error = e.Message;
                return GlobalObject.escape(error);
            }
            // GlobalObject.escape applies JavaScript escape encoding to the whole document, so the
            // text reaches the client percent-encoded.
            return GlobalObject.escape(sb.ToString());
        }


        /// <summary>
        /// Condition comes from the request values and gets the current user id. Unless Condition
        /// sets them, the request asks for page index 0 with a page size of 50000. A missing
        /// Condition is passed through CNullToStr before parsing.
        /// </summary>
        public void DoExport()
        {
            string condition = BelleRia.Base.PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable ht = BelleRia.Base.PublicFunction.Str2HashTable(condition);
            ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);

            if (!ht.ContainsKey("@pageNo"))
            {
                ht.Add("@pageNo", 0);
            }
            if (!ht.ContainsKey("@pageSize"))
            {
                ht.Add("@pageSize", 50000);
            }

            long total = 0;
            DataTable dt = new AssetManage().StockQuery(ht, out total);
            // These Chinese headers become the spreadsheet's column titles. They mirror Grid's
            // cells in the same order, minus the checkbox and the history link.
            DataTable dtout = new DataTable();
            dtout.Columns.Add("序号");
            dtout.Columns.Add("地区物业公司");
            dtout.Columns.Add("项目名称");
            dtout.Columns.Add("仓库名称");
            dtout.Columns.Add("资产名称");
            dtout.Columns.Add("资产分类编码");
            dtout.Columns.Add("品牌");
            dtout.Columns.Add("规格");
            dtout.Columns.Add("型号");
            dtout.Columns.Add("资产类别");
            dtout.Columns.Add("资产编码");
            dtout.Columns.Add("财务NC编码");
            dtout.Columns.Add("库存数量");
            dtout.Columns.Add("单位");
            dtout.Columns.Add("单价");
            dtout.Columns.Add("总金额");            
            dtout.Columns.Add("冻结数量");
            dtout.Columns.Add("发票抬头");
            dtout.Columns.Add("购置时间");
            dtout.Columns.Add("入库日期");
            dtout.Columns.Add("供应商");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow drnew = dtout.NewRow();
                // The serial number is one-based over the exported rows (the third row gets 3),
                // whatever paging Condition requested.
                drnew["序号"] = (i + 1);
                drnew["地区物业公司"] = BelleRia.Base.PublicFuction.CNullToStr(dr["DepartmentName"]);
                drnew["项目名称"] = BelleRia.Base.PublicFuction.CNullToStr(dr["ResName"]);
                drnew["仓库名称"] = BelleRia.Base.PublicFuction.CNullToStr(dr["StoreHouseName"]);
                drnew["资产名称"] = BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialName"]);
                drnew["资产分类编码"] = BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialCode"]);
                drnew["品牌"] = BelleRia.Base.PublicFuction.CNullToStr(dr["Brand"]);
                drnew["规格"] = BelleRia.Base.PublicFuction.CNullToStr(dr["Spec"]);
                drnew["型号"] = BelleRia.Base.PublicFuction.CNullToStr(dr["Model"]);
                drnew["资产类别"] = BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialClassName"]);
                drnew["资产编码"] = BelleRia.Base.PublicFuction.CNullToStr(dr["AssetCodeFromMB"]);
                drnew["财务NC编码"] = BelleRia.Base.PublicFuction.CNullToStr(dr["NCCode"]);
                drnew["库存数量"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["RemainAmount"]));
                drnew["单位"] = BelleRia.Base.PublicFuction.CNullToStr(dr["MinUnitName"]);
                drnew["单价"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["StockPrice"]));
                drnew["总金额"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["TotalPrice"]));
                drnew["冻结数量"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["FreezeAmount"]));
                drnew["发票抬头"] = BelleRia.Base.PublicFuction.CNullToStr(dr["IBInvoice"]);
                drnew["购置时间"] = BelleRia.Base.PublicFuction.CNullToDateString(dr["ApplyDate"]);
                drnew["入库日期"] = BelleRia.Base.PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                drnew["供应商"] = BelleRia.Base.PublicFuction.CNullToStr(dr["Supplier"]);
                dtout.Rows.Add(drnew);
            }


            // The file name carries the current server date formatted as yyyy-MM-dd.
            string filename = "资产台账列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            // FormatData's result replaces dt. That table, not dtout itself, is what ToExcelFast
            // writes under filename.
            dt = new BelleRia.Tools.Excel().FormatData(dtout);
            new BelleRia.Tools.Excel().ToExcelFast(null, dt, filename);
        }

   

    }
}
