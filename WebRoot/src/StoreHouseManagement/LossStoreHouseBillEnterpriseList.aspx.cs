/*
 * Serves a paged list of scrap bills, along with deleting them and exporting them to Excel.
 * Page_Load registers the class with AjaxPro and hides the add, delete and export buttons the user
 * has no right to. If the request carries DoExport and the user has the print right, it writes the
 * bill list (1) or one bill's asset details (2). Script calls Grid for one page as escaped XML
 * whose cells hold ready-made HTML, including approval links for the bill's creator. Grid and
 * DoExport build the same query parameters from a condition string plus the user ID and view
 * right.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WyglClass.StoreHouseNew;
using BelleRia;
using BelleRia.Base;
using Newtonsoft.Json;
using System.Text;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using BelleRia.Tools;
using WyglClass.StoreHouseNew.Entity.Enums;
using BelleRia.Ado;
using BPM;
using WyglClass.StoreHouseNew.Entity;
using WyglClass.StoreHouse;

namespace WebRoot.StoreHouseManagement
{
    public partial class LossStoreHouseBillEnterpriseList : BasePage
    {
        /// <summary>
        /// Page_Load runs on every request, so the export branches fire on any load that carries
        /// DoExport; both are also gated on the print right, the same right that decides whether
        /// the export buttons are shown.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(LossStoreHouseBillEnterpriseList));
            Authorization oAuthorization = new Authorization("30502035");
            if (oAuthorization.Add == false) btnAdd.Visible = false;
            if (oAuthorization.Delete == false) btnDel.Visible = false;
            if (oAuthorization.Print == false) { this.btnExcelBillOut.Visible = false; this.btnExcelOut.Visible = false; }
            // The two checks are separate ifs on the same value, so at most one export runs: 1
            // gives the list export, 2 gives the detail export.
            if (oAuthorization.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1) DoExport();
            if (oAuthorization.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 2) DoDetailExport();
        }
        /// <summary>
        /// Returns one page of bills as an XML string passed through JScript escape, so the script
        /// must unescape it before parsing.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public String Grid(int PageSize, int CurrentPage, String Condition)
        {
            string json = string.Empty;
            StringBuilder oXML = new StringBuilder();
            // A page size of zero or less falls back to 10.
            PageSize = PageSize > 0 ? PageSize : 10;
            // The client sends a one-based page number and the query takes a zero-based one: 3
            // becomes 2, and 1, 0 or a negative number all become 0.
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                // Hashtable.Add throws if Condition already holds @SearchUserID; the catch then
                // returns the escaped exception message instead of XML.
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                ht.Add("@SearchUserID", SystemUsers.UserID);
                // Paging values already in Condition win over the method arguments, whereas
                // DoExport overwrites them.
                if (!ht.ContainsKey("@PageNum")) ht.Add("@PageNum", CurrentPage);
                if (!ht.ContainsKey("@PageSize")) ht.Add("@PageSize", PageSize);
                Int32 iViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502035");
                ht.Add("@ViewRight", iViewRight.ToString());
                long RecordCount = 0;

                // The query returns the current page's rows and, through RecordCount, the total
                // number of matches, which the client needs to draw the pager.
                DataTable oTable = new InOutStock().QueryInOutBillList(ht, out RecordCount);

                oXML.Append("<TABLE>");
                oXML.Append("<Count>" + RecordCount + "</Count>");
                oXML.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                // This is the zero-based page actually queried, not the number the client sent.
                oXML.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

                foreach (DataRow dr in oTable.Rows)
                {
                    oXML.Append("<Item>");
                    oXML.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox value is the bill ID, which the client collects for Delete and
                    // for the detail export's CID.
                    oXML.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    oXML.Append("</ID>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    // The bill number is HTML-encoded inside the link text; the ID passes through
                    // CNullToInt64 before it goes into the onclick call.
                    oXML.Append("<![CDATA[\n" +
                        " <a href='#' onclick=\"BFBill.Detail('" + PublicFuction.CNullToInt64(dr["ID"]) + "',0)\">" +
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BillNo"])) +
                        "</a> \n]]>");
                    oXML.Append("</z>");
                    // This cell holds the LanLingBPMIncident value but is marked display none, so
                    // it travels with the row without being shown.
                    oXML.Append("<z display=\"none\" CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["LanLingBPMIncident"])) +
                        " \n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CompanyName"])) +
                        " \n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HouseName"])) +
                        "\n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["StoreHouseName"])) +
                        " \n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ApplyUserName"])) +
                        "\n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["DeptName"])) +
                        "\n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    // Date cells go through CNullToDateString and are not HTML-encoded like the
                    // text cells.
                    oXML.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["SubmitDate"]) +
                        "\n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\">");
                    oXML.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["InOutStockDate"]) +
                        "\n]]>");
                    oXML.Append("</z>");
                    //审批状态
                    Int32 iCheckStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    oXML.Append("<z CLASS=\"ColL CheckStatusName\">");
                    // Enum.GetName gives null for a status not defined in CheckStatusName, and
                    // concatenating null adds nothing, so such a row shows an empty status cell.
                    oXML.Append("<![CDATA[\n " + Enum.GetName(typeof(CheckStatusName), iCheckStatus) +
                        "\n]]>");
                    oXML.Append("</z>");
                    oXML.Append("<z CLASS=\"ColL\"><![CDATA[\n");
                    // Action links are built only for the user who created the bill; other users
                    // get an empty cell.
                    if (PublicFuction.CNullToInt64(dr["CreateUserID"]) == SystemUsers.UserID)
                    {
                        // Status 0 offers start approval; 1 and 4 offer only view flow; 2 offers
                        // view flow plus withdraw; 3 offers re-approve and abandon. Any other
                        // value yields no link.
                        switch (iCheckStatus)
                        {
                            case 0:
                                // With no incident yet, the literal '0' is passed as the incident,
                                // and this passes the link element to LLBPMSubmit.
                                oXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" + PublicFuction.CNullToInt(dr["ID"]) + ",'0',this)\">发起审批</a>");
                                break;
                            case 1:
                                // The flow URL comes from the row's BPMURL and is
                                // attribute-encoded because it sits inside href.
                                oXML.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                                break;
                            case 2:
                                oXML.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                                // A non-empty BPMIncident routes the action to the BPM script
                                // functions with that incident. Otherwise the LLBPM functions
                                // receive LanLingBPMIncident.
                                if (PublicFuction.CNullToStr(dr["BPMIncident"]).Length > 0)
                                {
                                    oXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGetBack'," + PublicFuction.CNullToInt(dr["ID"]) + ",'" + JsAttr(dr["BPMIncident"]) + "')\">撤回</a>");
                                }
                                else
                                {
                                    oXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGetBack'," + PublicFuction.CNullToInt(dr["ID"]) + ",'" + JsAttr(dr["LanLingBPMIncident"]) + "')\">撤回</a>");
                                }
                                break;
                            case 3:
                                if (PublicFuction.CNullToStr(dr["BPMIncident"]).Length > 0)
                                {
                                    oXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMSubmit(" + PublicFuction.CNullToInt(dr["ID"]) + ",'" + JsAttr(dr["BPMIncident"]) + "')\">重新审批</a>");
                                    oXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGiveUp'," + PublicFuction.CNullToInt(dr["ID"]) + ",'" + JsAttr(dr["BPMIncident"]) + "')\">废弃</a>");
                                }
                                else
                                {
                                    oXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" + PublicFuction.CNullToInt(dr["ID"]) + ",'" + JsAttr(dr["LanLingBPMIncident"]) + "',this)\">重新审批</a>");
                                    oXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGiveUp'," + PublicFuction.CNullToInt(dr["ID"]) + ",'" + JsAttr(dr["LanLingBPMIncident"]) + "')\">废弃</a>");
                                }
                                break;
                            case 4:
                                oXML.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                                break;
                            default:
                                break;
                        }
                    }
                    oXML.Append("\n]]></z>");
                    oXML.Append("</Item>");
                }
                oXML.Append("</TABLE>");
                // The whole document is escaped as one string; an exception returns its message
                // through the same call, escaped the same way.
                json = Microsoft.JScript.GlobalObject.escape(oXML.ToString());
            }
            catch (Exception e)
            {
                json = Microsoft.JScript.GlobalObject.escape(e.Message);
            }

            return json;
        }
        /// <summary>
        /// Makes a value safe as a single-quoted JavaScript literal inside a double-quoted onclick
        /// attribute. It JavaScript-encodes first and attribute-encodes second, because the browser
        /// decodes the attribute before running the script. Example: O'Neil becomes O\'Neil, then
        /// O\&amp;#39;Neil in the markup, which the browser turns back into O\'Neil for the script.
        /// </summary>
        private static string JsAttr(object value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(value)));
        }
        /// <summary>
        /// 删除报废单据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(String ids)
        {
            // Because the method can be called directly from script, the delete right is checked
            // here too, not only by hiding btnDel. Without it the caller gets a single row-like
            // object with ID 0, an empty BillNo and a Reason saying there is no delete permission.
            if (!new Authorization("30502035").Delete)
                return JsonConvert.SerializeObject(new[] { new { ID = 0, BillNo = "", Reason = "没有删除权限" } });
            // The raw ids string from the client is passed on unchanged, with the current user,
            // and the returned table is serialized whole.
            DataTable resultDT = new InOutStock().DeleteOutBill(ids, SystemUsers.UserID);
            return JsonConvert.SerializeObject(resultDT);
        }
        /// <summary>
        /// Writes the bills matching the posted Condition as an Excel file. Page 0 and page size
        /// 5000 are forced, so the file holds at most the first 5000 matches.
        /// </summary>
        public void DoExport()
        {
            string Condition = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable ht = PublicFunction.Str2HashTable(Condition);

            ht.Add("@SearchUserID", SystemUsers.UserID);
            // The indexer overwrites any paging value that came in Condition, unlike Grid, which
            // keeps it.
            if (!ht.ContainsKey("@PageNum")) ht.Add("@PageNum", 0); else ht["@PageNum"] = 0;
            if (!ht.ContainsKey("@PageSize")) ht.Add("@PageSize", 5000); else ht["@PageSize"] = 5000;
            Int32 iViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502035");
            ht.Add("@ViewRight", iViewRight.ToString());
            long RecordCount = 0;

            DataTable oTable = new InOutStock().QueryInOutBillList(ht, out RecordCount);
            DataTable newTable = new DataTable();
            newTable.Columns.Add("序号");
            newTable.Columns.Add("报废单号");
            newTable.Columns.Add("地区物业公司");
            newTable.Columns.Add("申请项目");
            newTable.Columns.Add("仓库名称");
            newTable.Columns.Add("申请人");
            newTable.Columns.Add("申请部门");
            newTable.Columns.Add("申请日期");
            newTable.Columns.Add("审核状态");
            newTable.Columns.Add("创建日期");
            // The serial number counts from 1 within the exported rows: the third source row gets
            // 3.
            for (int ii = 0; ii < oTable.Rows.Count; ii++)
            {
                DataRow dr = oTable.Rows[ii];
                DataRow newDR = newTable.NewRow();
                newDR["序号"] = ii + 1;
                newDR["报废单号"] = PublicFuction.CNullToStr(dr["BillNo"]);
                newDR["地区物业公司"] = PublicFuction.CNullToStr(dr["CompanyName"]);
                newDR["申请项目"] = PublicFuction.CNullToStr(dr["HouseName"]);
                newDR["仓库名称"] = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                newDR["申请人"] = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                newDR["申请部门"] = PublicFuction.CNullToStr(dr["DeptName"]);
                // The apply-date column takes InOutStockDate, and the creation-date column below
                // takes SubmitDate.
                newDR["申请日期"] = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                newDR["审核状态"] = Enum.GetName(typeof(CheckStatusName), PublicFuction.CNullToInt(dr["CheckStatus"]));
                // A DBNull submit date becomes an empty cell; otherwise the value is converted to
                // DateTime and formatted as yyyy-MM-dd.
                newDR["创建日期"] = dr["SubmitDate"] is DBNull ? "" : Convert.ToDateTime(dr["SubmitDate"]).ToString("yyyy-MM-dd");
                newTable.Rows.Add(newDR);
            }
            // The file name carries the current server date, for example the scrap bill list name
            // followed by (2024-05-06).
            string exportName = "报废单据列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            oTable = new Excel().FormatData(newTable);//导出格式
            new Excel().ToExcelFast(null, oTable, exportName);
        }


        protected HtmlInputButton btnAdd;
        protected HtmlInputButton btnDel;
        protected HtmlInputButton btnExcelBillOut;
        protected HtmlInputButton btnExcelOut;
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected HtmlGenericControl Excel;
        protected Label lbl_BillNo;
        protected Label lbl_DepartmentID;
        protected HtmlInputText CompanyName;
        protected HtmlInputHidden hidCompanyId;
        protected Label Label2;
        protected Label lbl_CheckStatus;
        protected Label Label8;
        protected Label Label1;
        protected Label lbl_House;
        protected HtmlInputText PrecinctName;
        protected HtmlInputHidden hidHouseId;
        protected Label lbl_ApplyBuyDate;

        /// <summary>
        /// Exports the asset lines of the single bill whose ID arrives as CID; this is the same
        /// value the Grid checkboxes carry.
        /// </summary>
        public void DoDetailExport()
        {
            // CID is read as one 64-bit ID, so the detail export covers one bill per request.
            long StockID = PublicFuction.CNullToInt64(Request["CID"]);
            DataTable oTable = new InOutStock().QueryBuyInStockDetailInfo(StockID, null);
            DataTable newTable = new DataTable();
            newTable.Columns.Add("序号");
            newTable.Columns.Add("资产分类编码");
            newTable.Columns.Add("资产名称");
            newTable.Columns.Add("品牌");
            newTable.Columns.Add("规格");
            newTable.Columns.Add("型号");
            newTable.Columns.Add("资产类别");
            newTable.Columns.Add("资产编码");
            newTable.Columns.Add("财务NC编码");
            newTable.Columns.Add("最小计量单位");
            newTable.Columns.Add("最小计量单位数量");
            newTable.Columns.Add("最小计量单位单价");
            newTable.Columns.Add("总金额");
            newTable.Columns.Add("入库单号");
            newTable.Columns.Add("发票抬头");
            newTable.Columns.Add("购置/入库日期");
            newTable.Columns.Add("生产日期");
            newTable.Columns.Add("质保期");
            newTable.Columns.Add("使用年限");
            newTable.Columns.Add("已用年限");
            newTable.Columns.Add("报废原因");
            newTable.Columns.Add("备注");
            for (int ii = 0; ii < oTable.Rows.Count; ii++)
            {
                DataRow dr = oTable.Rows[ii];
                DataRow newDR = newTable.NewRow();

                newDR["序号"] = ii + 1;
                newDR["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                newDR["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                newDR["品牌"] = PublicFuction.CNullToStr(dr["Brand"]);
                newDR["规格"] = PublicFuction.CNullToStr(dr["Spec"]);
                newDR["型号"] = PublicFuction.CNullToStr(dr["Model"]);
                newDR["资产类别"] = PublicFuction.CNullToStr(dr["AssetClassName"]);
                newDR["资产编码"] = PublicFuction.CNullToStr(dr["AssetCode"]);
                newDR["财务NC编码"] = PublicFuction.CNullToStr(dr["NCCode"]);
                newDR["最小计量单位"] = PublicFuction.CNullToStr(dr["MinUnitName"]);
                // Quantity and unit price are converted to decimal and then passed through
                // KeepFourDec before they go into the sheet.
                newDR["最小计量单位数量"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]));
                newDR["最小计量单位单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"]));
                newDR["入库单号"] = PublicFuction.CNullToStr(dr["FromBillNo"]);
                newDR["发票抬头"] = PublicFuction.CNullToStr(dr["Invoice"]);
                newDR["购置/入库日期"] = PublicFuction.CNullToDateString(dr["RKDate"]);
                string prtime = PublicFuction.CNullToDateString(dr["ProductionDate"]);
                // The date 1900-01-01 is treated as no date and exported as an empty cell; any
                // other date string stays as it is.
                if (prtime == "1900-01-01") prtime = "";
                newDR["生产日期"] = prtime;
                string ztime = PublicFuction.CNullToDateString(dr["Warranty"]);
                if (ztime == "1900-01-01") ztime = "";
                newDR["质保期"] = ztime;
                newDR["使用年限"] = PublicFuction.CNullToStr(dr["UseTime"]);
                newDR["已用年限"] = PublicFuction.CNullToStr(dr["HasUseTime"]);
                newDR["报废原因"] = PublicFuction.CNullToStr(dr["BFReason"]);
                newDR["备注"] = PublicFuction.CNullToStr(dr["Remark"]);
                newTable.Rows.Add(newDR);
            }
            // The file name is the asset-list title followed by the current server date, in the
            // same form as the bill list export.
            string exportName = "报废单据内资产列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            oTable = new Excel().FormatData(newTable);//导出格式
            new Excel().ToExcelFast(null, oTable, exportName);
        }
    }
}
