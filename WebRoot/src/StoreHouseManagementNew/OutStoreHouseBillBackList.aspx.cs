/*
 * Serves the list page for asset-return bills, returned from stock-out, in three ways: AJAX calls
 * for the paged grid, delete and approve, and Excel downloads on a first-load GET. Grid and
 * DoExport turn a client condition string into a Hashtable of stored-procedure parameters and pass
 * it to InOutStock.QueryInOutBillList. Grid returns escaped XML rows, while DoExport copies the
 * same rows into a DataTable with Chinese column headers and streams it as Excel. DoDetailExport
 * lists the assets in one bill. Permission code 30502029 gates the buttons, the exports and
 * Delete.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagementNew
{
    /// <summary>
    /// Page code-behind whose public AjaxPro methods are called from the page's script; the
    /// non-Ajax methods only run from Page_Load.
    /// </summary>
    public class OutStoreHouseBillBackList : BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected HtmlInputButton btnAdd;
        protected HtmlInputButton btnDel;
        protected HtmlInputButton btnExcelBillOut;
        protected HtmlInputButton btnExcelOut;
        protected HtmlGenericControl Excel;
        protected Label lbl_BillNo;
        protected Label lbl_FromBillNo;
        protected Label Label2;
        protected Label lbl_CheckStatus;
        protected Label Label8;
        protected Label Label1;
        protected Label lbl_ApplyBuyDate;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both registrations run on every request, postbacks included, so the script proxies
            // for this page and for Business2BPMList are always emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(OutStoreHouseBillBackList));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.BPMSite.WorkFlow.Business2BPMList));
            // Button hiding and exports happen only on the first GET; on a postback the buttons
            // keep the visibility saved in view state.
            if (!this.IsPostBack)
            {
                BelleRia.Base.Authorization objAuth = new BelleRia.Base.Authorization("30502029");
                if (!objAuth.Add)
                {
                    btnAdd.Visible = false;
                }
                if (!objAuth.Delete)
                {
                    btnDel.Visible = false;
                }
                // Print rights gate both export buttons together, since both lead to the DoExport
                // branches below.
                if (!objAuth.Print)
                {
                    btnExcelBillOut.Visible = false;
                    btnExcelOut.Visible = false;
                }
                // An export is a plain GET with DoExport=1 (bill list) or DoExport=2 (assets of
                // one bill); without print rights the parameter is ignored and the normal page
                // renders.
                if (objAuth.Print && BelleRia.Base.PublicFuction.CNullToInt(Request["DoExport"]) == 1) DoExport();
                if (objAuth.Print && BelleRia.Base.PublicFuction.CNullToInt(Request["DoExport"]) == 2) DoDetailExport();

            }
        }
        /// <summary>
        /// 查询Xml
        /// </summary>
        /// <param name="PageSize">分页数</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Condition">查询条件的Hashtable</param>
        /// <returns>单据列表的Xml</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // Filled only by the catch block, so a failed query sends back the escaped exception
            // text instead of XML.
            string Message = string.Empty;
            StringBuilder sb = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 10;
            // The client sends a 1-based page number and the query takes a 0-based one, e.g. 1
            // becomes 0; 0 or a negative value becomes -1 and is clamped to 0.
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                //返回一个条件的HashTable表
                Hashtable htb = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
                // Hashtable.Add throws if Condition already holds @SearchUserID; the catch below
                // then returns that exception's message.
                htb.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);
                // Paging keys sent inside Condition take precedence over the PageSize and
                // CurrentPage arguments.
                if (!htb.ContainsKey("@PageNum"))
                {
                    htb.Add("@PageNum", CurrentPage);
                }
                if (!htb.ContainsKey("@PageSize"))
                {
                    htb.Add("@PageSize", PageSize);
                }
                // The user's view-right level for this permission code is passed to the query as a
                // string, so the data layer can narrow which bills this user sees.
                int iRight = (int)new SystemRoleRight().GetViewRight(BelleRia.Ado.SystemUsers.UserID, "30502029");
                htb.Add("@ViewRight", iRight.ToString());
                long count = 0;
                // count is the total number of matching bills across all pages, not the number of
                // rows in res, so the client can build its pager.
                DataTable res = new WyglClass.StoreHouseNew.InOutStock().QueryInOutBillList(htb, out count);

                // Each Item holds one column per child element, in grid order: checkbox, bill
                // number link, HouseName, applicant, department, submit date, stock date, status,
                // actions. Cell HTML sits inside CDATA so the markup survives XML parsing.
                sb.Append("<TABLE>");
                sb.Append("<Count>" + count + "</Count>");
                sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                foreach (DataRow Dr in res.Rows)
                {
                    sb.Append("<Item>");
                    sb.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox value is the bill ID, and every row shares name CID, so the
                    // client can collect the checked IDs for Delete or the detail export.
                    sb.Append("<![CDATA[\n<input type=checkbox  value='" + BelleRia.Base.PublicFuction.CNullToInt(Dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    sb.Append("</ID>");
                    sb.Append("<z CLASS=\"ColL\">");
                    // Text fields are HTML-encoded before going into the cell; the IDs and dates
                    // are produced by converters and are not encoded.
                    sb.Append("<![CDATA[\n <a href='#' onclick=\"BackStockBill.Detail('" + BelleRia.Base.PublicFuction.CNullToInt64(Dr["ID"]) + "')\">" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(Dr["BillNo"])) + "</a> \n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(Dr["HouseName"])) + " \n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(Dr["ApplyUserName"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(Dr["DeptName"])) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToDateString(Dr["SubmitDate"]) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToDateString(Dr["InOutStockDate"]) + "\n]]>");
                    sb.Append("</z>");
                    int CheckStatus = BelleRia.Base.PublicFuction.CNullToInt(Dr["CheckStatus"]);
                    sb.Append("<z CLASS=\"ColL CheckStatusName\">");
                    // Enum.GetName returns null when the status number has no member in
                    // CheckStatusName, and the concatenation then leaves the cell blank.
                    sb.Append("<![CDATA[\n " + Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), CheckStatus) + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\"><![CDATA[\n");
                    // The menu right is looked up again for every row, and approve/reject links
                    // appear only when it is granted and the bill is still waiting for review.
                    if (new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3050202905"))
                    {
                        if (CheckStatus == (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.CheckWait)
                        {
                            // The second argument (1 for approve, 4 for reject) reaches Check as
                            // its CheckStatus parameter.
                            sb.Append("<a href=\"javascript:void(0);\" onclick=\"BillCheck(" + BelleRia.Base.PublicFuction.CNullToInt(Dr["ID"]) + ",1)\">审核</a>");
                            sb.Append("<a href=\"javascript:void(0);\" onclick=\"BillCheck(" + BelleRia.Base.PublicFuction.CNullToInt(Dr["ID"]) + ",4)\">拒绝</a>");
                        }
                    }
                    // The action cell is always closed, so rows without links still have the same
                    // column count.
                    sb.Append("\n]]></z>");
                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");
                // The whole XML string is escaped in the JavaScript escape() format, so the client
                // must unescape it before parsing.
                return Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            catch (Exception e)
            {
                Message = e.Message;
            }

            return Microsoft.JScript.GlobalObject.escape(Message);
        }

        /// <summary>
        /// 整单删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string ids)
        {
            // Json.NET writes a DataTable as an array of row objects, so the refusal is shaped as
            // a one-element array with ID 0, an empty BillNo and a reason.
            if (!new BelleRia.Base.Authorization("30502029").Delete)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(new[] { new { ID = 0L, BillNo = "", Reason = "没有删除权限" } });
            }
            // ids is passed through unparsed; the per-bill outcome comes back as a DataTable and
            // is serialized as it stands.
            DataTable Dt = new WyglClass.StoreHouseNew.InOutStock().DeleteBackBill(ids, BelleRia.Ado.SystemUsers.UserID);
            return Newtonsoft.Json.JsonConvert.SerializeObject(Dt);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Check(long id, int CheckStatus)
        {
            // id, the requested status and the current user go straight to BackBillCheck, and its
            // ReturnCode is returned as JSON.
            BelleRia.Base.ReturnCode rcode = new WyglClass.StoreHouseNew.InOutStock().BackBillCheck(id, CheckStatus, BelleRia.Ado.SystemUsers.UserID);
            return Newtonsoft.Json.JsonConvert.SerializeObject(rcode);
        }
        
        /// <summary>
        /// Runs the Grid query without paging for a spreadsheet; it reads the same Condition string
        /// from the request and writes the file to the response.
        /// </summary>
        public void DoExport()
        {
            string Condition = BelleRia.Base.PublicFuction.CNullToStr(Request["Condition"]);

            //返回一个条件的HashTable表
            Hashtable htb = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
            htb.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);
            // Any paging in the condition is overwritten: page 0 with a size of 5000, so at most
            // 5000 bills are exported.
            if (!htb.ContainsKey("@PageNum"))
            {
                htb.Add("@PageNum", 0);
            }
            else
            {
                htb["@PageNum"] = 0;
            }
            if (!htb.ContainsKey("@PageSize"))
            {
                htb.Add("@PageSize", 5000);
            }
            else
            {
                htb["@PageSize"] = 5000;
            }
            long count = 0;
            DataTable res = new WyglClass.StoreHouseNew.InOutStock().QueryInOutBillList(htb, out count);
            DataTable datasource = new DataTable();

            datasource.Columns.Add("序号");
            datasource.Columns.Add("归还单号");
            datasource.Columns.Add("出库单号");
            datasource.Columns.Add("项目名称");
            datasource.Columns.Add("仓库名称");
            datasource.Columns.Add("归还人");
            datasource.Columns.Add("归还部门");
            datasource.Columns.Add("归还日期");
            datasource.Columns.Add("审核状态");
            datasource.Columns.Add("创建日期");

            for (int i = 0; i < res.Rows.Count; i++)
            {
                DataRow Dr = res.Rows[i];
                DataRow dr = datasource.NewRow();
                // The row is attached first and filled after; the values still land in the table
                // because dr is the same object.
                datasource.Rows.Add(dr);
                // Row numbers run from 1 in query order, independent of the bill ID.
                dr["序号"] = i + 1;
                dr["归还单号"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["BillNo"]);
                dr["出库单号"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["FromBillNo"]);
                dr["项目名称"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["HouseName"]);
                dr["仓库名称"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["StoreHouseName"]);
                dr["归还人"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["ApplyUserName"]);
                dr["归还部门"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["DeptName"]);
                dr["归还日期"] = BelleRia.Base.PublicFuction.CNullToDateString(Dr["InOutStockDate"]);
                dr["审核状态"] = Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), BelleRia.Base.PublicFuction.CNullToInt(Dr["CheckStatus"]));
                // Unlike the other date columns, a null SubmitDate becomes an empty string here,
                // and other values are formatted as yyyy-MM-dd.
                dr["创建日期"] = Dr["SubmitDate"] is DBNull ? "" : Convert.ToDateTime(Dr["SubmitDate"]).ToString("yyyy-MM-dd");
            }
            // The file name carries today's date in yyyy-MM-dd form, so exports made on different
            // days get different names.
            string filename = "资产归还单据列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";

            // FormatData's result replaces res, and only that formatted table is handed to
            // ToExcelFast.
            res = new BelleRia.Tools.Excel().FormatData(datasource);
            new BelleRia.Tools.Excel().ToExcelFast(null, res, filename);
        }
        
        public void DoDetailExport()
        {
            // CID comes from the query string or the form; a missing or non-numeric value gives 0.
            long StockID = BelleRia.Base.PublicFuction.CNullToInt64(Request["CID"]);
            // Asset lines of one bill are read with QueryBuyInStockDetailInfo and a null second
            // argument.
            DataTable dtInfo = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfo(StockID, null);
            DataTable datasource = new DataTable();

            datasource.Columns.Add("序号");
            datasource.Columns.Add("资产分类编码");
            datasource.Columns.Add("资产名称");
            datasource.Columns.Add("品牌");
            datasource.Columns.Add("规格");
            datasource.Columns.Add("型号");
            datasource.Columns.Add("资产类别");
            datasource.Columns.Add("资产编码");
            datasource.Columns.Add("财务NC编码");
            datasource.Columns.Add("最小计量单位");
            datasource.Columns.Add("最小计量单位数量");
            datasource.Columns.Add("最小计量单位单价");
            datasource.Columns.Add("总金额");
            datasource.Columns.Add("剩余未归还");
            datasource.Columns.Add("备注");

            for (int i = 0; i < dtInfo.Rows.Count; i++)
            {
                DataRow Dr = dtInfo.Rows[i];
                DataRow dr = datasource.NewRow();
                datasource.Rows.Add(dr);
                dr["序号"] = i + 1;
                dr["资产分类编码"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["MaterialCode"]);
                dr["资产名称"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["MaterialName"]);
                dr["品牌"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["Brand"]);
                dr["规格"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["Spec"]);
                dr["型号"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["Model"]);
                dr["资产类别"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["AssetClassName"]);
                dr["资产编码"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["AssetCode"]);
                dr["财务NC编码"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["NCCode"]);
                dr["最小计量单位"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["MinUnitName"]);
                // Quantity, unit price, total and remaining-unreturned amounts all pass through
                // KeepFourDec, so nulls become a zero decimal before formatting.
                dr["最小计量单位数量"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(Dr["MinUnitAmount"]));
                dr["最小计量单位单价"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(Dr["StockPrice"]));
                dr["总金额"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(Dr["TotalMoney"]));
                dr["剩余未归还"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(Dr["BuyUnInStockAmount"]));
                dr["备注"] = BelleRia.Base.PublicFuction.CNullToStr(Dr["Remark"]);
            }

            string filename = "资产归还单据内资产列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";

            dtInfo = new BelleRia.Tools.Excel().FormatData(datasource);
            new BelleRia.Tools.Excel().ToExcelFast(null, dtInfo, filename);
        }
    }
}
