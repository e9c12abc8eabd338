/*
 * Serves the list page for outbound stock bills. On a first (non-postback) load it hides the add,
 * delete and export buttons according to one permission check. When the DoExport request value is
 * 1 or 2 and the print right is held, it streams an Excel file instead of the normal page. From
 * the browser, AjaxPro calls Grid, which turns a condition string into a parameter hashtable, adds
 * user, paging and view-right keys, runs the bill query and returns escaped XML rows that include
 * per-row workflow links. Delete hands ids to the data layer and returns JSON. DoExport reuses
 * Grid's query keys but pins the paging.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.JScript;
using System.Text;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagement
{
    /// <summary>
    /// ASP.NET binds each protected field to the markup control whose ID matches its name, so
    /// renaming a field or a control ID breaks that binding.
    /// </summary>
    public class OutStoreHouseBillEnterpriseList : BelleRia.Base.BasePage
    {

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnExcelBillOut;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected System.Web.UI.WebControls.Label lbl_BillNo;
        protected System.Web.UI.WebControls.Label lbl_RepairNo;
        protected System.Web.UI.HtmlControls.HtmlInputHidden DrawUserID;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label lbl_CheckStatus;
        protected System.Web.UI.WebControls.Label lbl_BusType;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtDepartmentName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidDepartmentID;
        protected System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected System.Web.UI.WebControls.Label lbl_House;
        protected System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label lbl_ApplyBuyDate;
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This registration runs on every request, postbacks included, so the client proxies
            // for this page's and the workflow list page's AjaxMethod members always exist.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(OutStoreHouseBillEnterpriseList));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.BPMSite.WorkFlow.Business2BPMList));
            if (!this.IsPostBack)
            {
                // The same right code is passed to GetViewRight in Grid and DoExport. Changing it
                // here alone would split button visibility from row visibility.
                BelleRia.Base.Authorization compAuth = new BelleRia.Base.Authorization("30502025");
                if (!compAuth.Add)
                {
                    this.btnAdd.Visible = false;
                }
                if (!compAuth.Delete)
                {
                    this.btnDel.Visible = false;
                }
                // The Print flag hides both export buttons and also guards the export branches
                // below, so adding DoExport to the URL alone cannot trigger a download.
                if (!compAuth.Print)
                {
                    this.btnExcelBillOut.Visible = false;
                    this.btnExcelOut.Visible = false;
                }

                // Only the values 1 and 2 start an export; any other value renders the page
                // normally. Both branches sit inside the first-load check, so an export is never
                // started by a postback.
                if (compAuth.Print && BelleRia.Base.PublicFuction.CNullToInt(Request["DoExport"]) == 1)
                    this.DoExport();

                if (compAuth.Print && BelleRia.Base.PublicFuction.CNullToInt(Request["DoExport"]) == 2)
                    this.DoDetailExport();
            }

        }

        /// <summary>
        /// Session state is opened read-only for this client-callable method; it returns a string
        /// rather than throwing, because exceptions are caught below.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string strErr = string.Empty;         
            StringBuilder strb = new StringBuilder();
            // PageSize falls back to 10 when it is zero or negative. CurrentPage arrives 1-based
            // and is turned 0-based and clamped, e.g. 3 becomes 2, while 1, 0 or -5 all become 0.
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                // Keys in the parsed condition are used directly as query parameter names, so
                // filters must already carry the @ prefix.
                System.Collections.Hashtable ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition);

                // Hashtable.Add throws on a duplicate key, so a condition that already holds
                // @SearchUserID or @ViewRight ends in the catch below and returns that message.
                ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);

                // Paging keys present in the condition take precedence over the method arguments;
                // the arguments only fill in missing keys.
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }

                // The view right for the current user is cast to int and stored as a string, the
                // same form DoExport uses.
                int ViewRight = (int)(new BelleRia.Ado.SystemRoleRight()).GetViewRight(BelleRia.Ado.SystemUsers.UserID,"30502025");
                ht.Add("@ViewRight", ViewRight.ToString());

                long lngRecordCount = 0;
                // lngRecordCount receives the total matching count across all pages, while dt
                // holds only the requested page; the count goes into the Count header element.
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryInOutBillList(ht, out lngRecordCount);

                // The layout is a TABLE root with Count, PageSize and CurrentPage headers, then
                // one Item per row. Each cell is an element with a CLASS attribute and its content
                // is wrapped in CDATA so embedded HTML passes through as text.
                strb.Append("<TABLE>");
                strb.Append("<Count>" + lngRecordCount + "</Count>");
                strb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                strb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                foreach (DataRow row in dt.Rows)
                {
                    strb.Append("<Item>");
                    strb.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox name CID is the same request key that DoDetailExport reads as
                    // the bill id.
                    strb.Append("<![CDATA[\n<input type=checkbox  value='" + BelleRia.Base.PublicFuction.CNullToInt(row["ID"]) +
                        "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strb.Append("</ID>");
                    strb.Append("<z CLASS=\"ColL\">");
                    // The bill number is HTML-encoded for display, while the id passed to
                    // OutStockBill.Detail is forced numeric by CNullToInt64, followed by the
                    // literal 0.
                    strb.Append("<![CDATA[\n <a href='#' onclick=\"OutStockBill.Detail('" + BelleRia.Base.PublicFuction.CNullToInt64(row["ID"]) + "',0)\">" + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["BillNo"]))
                     + "</a> \n]]>");
                    strb.Append("</z>");
                    // This cell is marked display none and carries the second incident value for
                    // client script rather than for display.
                    strb.Append("<z display=\"none\"  CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["LanLingBPMIncident"]) + " \n]]>");
                    strb.Append("</z>");
                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["CompanyName"])) + " \n]]>");
                    strb.Append("</z>");

                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["StoreHouseName"])) + " \n]]>");
                    strb.Append("</z>");
                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["HouseName"])) + "\n]]>");
                    strb.Append("</z>");
                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["DeptName"])) + "\n]]>");
                    strb.Append("</z>");
                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["ApplyUserName"])) + "\n]]>");
                    strb.Append("</z>");
                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToDateString(row["SubmitDate"]) + "\n]]>");
                    strb.Append("</z>");
                    strb.Append("<z CLASS=\"ColL\">");
                    strb.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToDateString(row["InOutStockDate"]) + "\n]]>");
                    strb.Append("</z>");
                    // The status is parsed once and feeds both the status-name cell and the action
                    // switch. Enum.GetName returns null for a number not defined in
                    // CheckStatusName, and concatenating null leaves the cell blank.
                    int checkstatus = BelleRia.Base.PublicFuction.CNullToInt(row["CheckStatus"]);
                    strb.Append("<z CLASS=\"ColL CheckStatusName\">");
                    strb.Append("<![CDATA[\n " + Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), checkstatus) + "\n]]>");
                    strb.Append("</z>");

                    // The action cell is always emitted so every Item has the same number of
                    // cells. Links appear only for rows that are not imported and were created by
                    // the current user; other rows get an empty cell.
                    strb.Append("<z CLASS=\"ColL\"><![CDATA[\n");
                    if (BelleRia.Base.PublicFuction.CNullToInt(row["IsImport"]) == 0
                        && BelleRia.Base.PublicFuction.CNullToInt64(row["CreateUserID"]) == BelleRia.Ado.SystemUsers.UserID)
                    {

                        // A row that is past BPMUnSubmit but has no BPMURL gets only a BPMRead
                        // link with the numeric BPMIncident. BPMUnSubmit rows always reach the
                        // switch, and other statuses reach it only when BPMURL is non-empty.
                        if (checkstatus != (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.BPMUnSubmit
                            && PublicFuction.CNullToStr(row["BPMURL"]) == "")
                        {
                            strb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMRead(" + PublicFuction.CNullToInt(row["BPMIncident"]) + ")\">查看流程</a>");
                        }
                        else
                        {
                            int DetailsCount = PublicFuction.CNullToInt(row["DetailsCount"]);
                            // DetailsCount is reduced to a 0/1 flag for LLBPMSubmit, e.g. 3 detail
                            // lines give 1 and none gives 0.
                            int IsAddOtherInfo = DetailsCount > 0 ? 1 : 0;
                            switch (checkstatus)
                            {
                                case (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.BPMUnSubmit:
                                    // A first submission passes '0' in the incident position,
                                    // where a resubmission passes the existing incident value.
                                    strb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" + PublicFuction.CNullToInt(row["ID"]) + ",'0'," + IsAddOtherInfo + ",this)\">发起审批</a>");
                                    break;
                                case (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.BPMProcessing:
                                    strb.Append( "<a href=\"" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                                        break;
                                // A finished check shows the process link plus a withdraw link.
                                // BPMOper is used when BPMIncident is non-empty, otherwise
                                // LLBPMOper with the second incident column.
                                case (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.BPMCheckOver:
                                    strb.Append("<a href=\"" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                                    if (PublicFuction.CNullToStr(row["BPMIncident"]).Length>0)
                                        {
                                        strb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGetBack'," + PublicFuction.CNullToInt(row["ID"]) + ",'" + PublicFuction.CNullToStr(row["BPMIncident"]) + "')\">撤回</a>");
                                    }
                                    else
                                    {
                                        strb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGetBack'," + PublicFuction.CNullToInt(row["ID"]) + ",'" + PublicFuction.CNullToStr(row["LanLingBPMIncident"]) + "')\">撤回</a>");
                                    }
                                        break;
                                // A rejected bill offers resubmit and abandon links, choosing the
                                // incident column and client function by the same BPMIncident test
                                // as above.
                                case (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.BPMUnPass:
                                    if (PublicFuction.CNullToStr(row["BPMIncident"]).Length > 0)
                                        {
                                        strb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMSubmit(" + PublicFuction.CNullToInt(row["ID"]) + ",'" + PublicFuction.CNullToStr(row["BPMIncident"]) + "')\">重新审批</a>");
                                        strb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGiveUp'," + PublicFuction.CNullToInt(row["ID"]) + ",'" + PublicFuction.CNullToStr(row["BPMIncident"]) + "')\">废弃</a>");
                                    }
                                    else
                                    {
                                        strb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" + PublicFuction.CNullToInt(row["ID"]) + ",'" + PublicFuction.CNullToStr(row["LanLingBPMIncident"]) + "'," + IsAddOtherInfo + ",this)\">重新审批</a>");
                                        strb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGiveUp'," + PublicFuction.CNullToInt(row["ID"]) + ",'" + PublicFuction.CNullToStr(row["LanLingBPMIncident"]) + "')\">废弃</a>");
                                    }
                                    break;
                                // Statuses not listed in this switch, such as BPMUnSubmit reached
                                // without the else branch, produce no links.
                                case (int)WyglClass.StoreHouseNew.Entity.Enums.CheckStatus.AssetOver:
                                    strb.Append("<a href=\"" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                                    break;
                            }
                        }
                    }
                    strb.Append("\n]]></z>");
                    strb.Append("</Item>");
                }
                strb.Append("</TABLE>");

                // Both the XML and the error text go through the JavaScript-style escape, so the
                // caller gets one escaped string either way and must unescape it.
                strErr = Microsoft.JScript.GlobalObject.escape(strb.ToString());
            }
            catch (Exception e)
            {
                strErr = Microsoft.JScript.GlobalObject.escape(e.Message);
            }
            return strErr;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // The ids string is passed unchanged along with the current user. Json.NET writes the
            // returned DataTable as an array of row objects. Nothing is caught here, so a failure
            // surfaces through AjaxPro.
            DataTable dt = new WyglClass.StoreHouseNew.InOutStock().DeleteOutBill(ids,BelleRia.Ado.SystemUsers.UserID);
            return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
        }


        /// <summary>
        /// Reads Condition from the request in the same format Grid receives. It builds the same
        /// parameter set, except that paging is overwritten rather than filled in.
        /// </summary>
        public void DoExport()
        {
            string Condition = BelleRia.Base.PublicFuction.CNullToStr(Request["Condition"]);
            System.Collections.Hashtable ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition);

            ht.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);

            // The first page and 5000 rows are forced over any paging in the condition, so one
            // export covers at most the first 5000 bills.
            if (!ht.ContainsKey("@PageNum"))
            {
                ht.Add("@PageNum", 0);
            }
            else
            {
                ht["@PageNum"] = 0;
            }
            if (!ht.ContainsKey("@PageSize"))
            {
                ht.Add("@PageSize", 5000);
            }
            else 
            {
                ht["@PageSize"] = 5000;
            }
            int ViewRight = (int)(new BelleRia.Ado.SystemRoleRight()).GetViewRight(BelleRia.Ado.SystemUsers.UserID, "30502025");
            // The indexer overwrites a @ViewRight already in the condition instead of throwing,
            // unlike the Add used for @SearchUserID above.
            ht["@ViewRight"] = ViewRight.ToString();
            long lngRecordCount = 0;
            DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryInOutBillList(ht, out lngRecordCount);
            // Columns added by name alone are string-typed, so every exported value, including the
            // serial number, is stored as text under the Chinese header names.
            DataTable dtNew = new DataTable();
            dtNew.Columns.Add("序号");
            dtNew.Columns.Add("出库单号");
            dtNew.Columns.Add("地区物业公司");
            dtNew.Columns.Add("仓库名称");
            dtNew.Columns.Add("领用项目");
            dtNew.Columns.Add("领用部门");
            dtNew.Columns.Add("领用人");
            dtNew.Columns.Add("出库日期");
            dtNew.Columns.Add("出库类型");
            dtNew.Columns.Add("审核状态");
            dtNew.Columns.Add("创建日期");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DataRow rowNew = dtNew.NewRow();
                string bustype = "";
                // BusType codes 9201 to 9208 map to fixed Chinese labels; any other code or an
                // empty value leaves the type column blank.
                switch (BelleRia.Base.PublicFuction.CNullToStr(row["BusType"]))
                {
                    case "9201": bustype = "客户服务类"; break;
                    case "9202": bustype = "秩序维护类"; break;
                    case "9203": bustype = "案场服务类"; break;
                    case "9204": bustype = "采购经营类"; break;
                    case "9205": bustype = "工程维护类"; break;
                    case "9206": bustype = "人事行政类"; break;
                    case "9207": bustype = "培训类"; break;
                    case "9208": bustype = "借用出库"; break;
                    default:break;
                }

                // The serial number is the 1-based loop position, e.g. the first row gets 1, not
                // the bill id.
                rowNew["序号"] = i + 1;
                rowNew["出库单号"] = BelleRia.Base.PublicFuction.CNullToStr(row["BillNo"]);
                rowNew["地区物业公司"] = BelleRia.Base.PublicFuction.CNullToStr(row["CompanyName"]);
                rowNew["仓库名称"] = BelleRia.Base.PublicFuction.CNullToStr(row["StoreHouseName"]);
                rowNew["领用项目"] = BelleRia.Base.PublicFuction.CNullToStr(row["HouseName"]);
                rowNew["领用部门"] = BelleRia.Base.PublicFuction.CNullToStr(row["DeptName"]);
                rowNew["领用人"] = BelleRia.Base.PublicFuction.CNullToStr(row["ApplyUserName"]);
                rowNew["出库日期"] = BelleRia.Base.PublicFuction.CNullToDateString(row["InOutStockDate"]);
                rowNew["出库类型"] = bustype;
                rowNew["审核状态"] = Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), BelleRia.Base.PublicFuction.CNullToInt(row["CheckStatus"]));
                // A DBNull SubmitDate gives an empty cell. Any other value goes through
                // Convert.ToDateTime and is written as yyyy-MM-dd, so a non-date value throws
                // here.
                rowNew["创建日期"] = row["SubmitDate"] is DBNull ? "" : System.Convert.ToDateTime(row["SubmitDate"]).ToString("yyyy-MM-dd");
                dtNew.Rows.Add(rowNew);
            }
            // The server's current date in yyyy-MM-dd is appended in parentheses to the file name.
            string fileName = "资产领用单据列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";

            // ToExcelFast receives the table returned by FormatData, not dtNew itself, and null in
            // the first argument.
            dt = new BelleRia.Tools.Excel().FormatData(dtNew);
            new BelleRia.Tools.Excel().ToExcelFast(null, dt, fileName);
        }

        public void DoDetailExport()
        {
            // The bill id comes from the CID request key written by the Grid checkboxes; the
            // second query argument is null.
            long billid = BelleRia.Base.PublicFuction.CNullToInt64(Request["CID"]);
            DataTable Details = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfo(billid, null);

            DataTable dtNew = new DataTable();
            dtNew.Columns.Add("序号");
            dtNew.Columns.Add("资产分类编码");
            dtNew.Columns.Add("资产名称");
            dtNew.Columns.Add("品牌");
            dtNew.Columns.Add("规格");
            dtNew.Columns.Add("型号");
            dtNew.Columns.Add("资产类别");
            dtNew.Columns.Add("资产编码");
            dtNew.Columns.Add("财务NC编码");
            dtNew.Columns.Add("最小计量单位");
            dtNew.Columns.Add("最小计量单位数量");
            dtNew.Columns.Add("最小计量单位单价");
            dtNew.Columns.Add("总金额");
            dtNew.Columns.Add("用途");
            dtNew.Columns.Add("使用位置");
            dtNew.Columns.Add("备注");

            for (int i = 0; i < Details.Rows.Count; i++)
            {
                DataRow row = Details.Rows[i];
                DataRow rowNew = dtNew.NewRow();
                rowNew["序号"] = i + 1;
                rowNew["资产分类编码"] = BelleRia.Base.PublicFuction.CNullToStr(row["MaterialCode"]);
                rowNew["资产名称"] = BelleRia.Base.PublicFuction.CNullToStr(row["MaterialName"]);
                rowNew["品牌"] = BelleRia.Base.PublicFuction.CNullToStr(row["Brand"]);
                rowNew["规格"] = BelleRia.Base.PublicFuction.CNullToStr(row["Spec"]);
                rowNew["型号"] = BelleRia.Base.PublicFuction.CNullToStr(row["Model"]);
                rowNew["资产类别"] = BelleRia.Base.PublicFuction.CNullToStr(row["AssetClassName"]);
                rowNew["资产编码"] =BelleRia.Base.PublicFuction.CNullToStr(row["AssetCode"]);
                rowNew["财务NC编码"] = BelleRia.Base.PublicFuction.CNullToStr(row["NCCode"]);
                rowNew["最小计量单位"] = BelleRia.Base.PublicFuction.CNullToStr(row["MinUnitName"]);
                // Quantity, unit price and total are each read through CNullToDec and then passed
                // through KeepFourDec before being stored as text.
                rowNew["最小计量单位数量"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(row["MinUnitAmount"]));
                rowNew["最小计量单位单价"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(row["StockPrice"]));
                rowNew["总金额"] = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(row["TotalMoney"]));
                rowNew["用途"] = BelleRia.Base.PublicFuction.CNullToStr(row["UsedTo"]);
                rowNew["使用位置"] = BelleRia.Base.PublicFuction.CNullToStr(row["UsePlace"]);
                rowNew["备注"] = BelleRia.Base.PublicFuction.CNullToStr(row["Remark"]);
                dtNew.Rows.Add(rowNew);
            }
            string fileName = "资产领用单据内资产列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";

            Details = new BelleRia.Tools.Excel().FormatData(dtNew);
            // The cast only decides which ToExcelFast overload is bound at compile time; the value
            // passed is still null, as in DoExport.
            new BelleRia.Tools.Excel().ToExcelFast((System.Web.UI.HtmlControls.HtmlForm)null, Details, fileName);
        }
    }
}
