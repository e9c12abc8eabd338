/*
 * Runs the stock-in bill list page: Page_Load hides the add, delete and export buttons according
 * to the user's rights and, on a first load with DoExport set to 1 or 2, writes an Excel file of
 * either the bill list or one bill's asset lines. Grid, Delete and AllotInApproval are AjaxPro
 * methods called from the browser. Grid returns an escaped XML page of rows with approval links
 * that depend on each bill's status; the other two return JSON from InOutStock. Grid and DoExport
 * both parse a serialized condition string into a Hashtable of @-prefixed parameters. They then
 * add the current user and the view right, and query through QueryInOutBillList.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections;
using System.Text;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using BelleRia.Base;
using Microsoft.JScript;
using Newtonsoft.Json;
using WyglClass.StoreHouseNew.Entity.Enums;
using WebRoot.BPMSite.WorkFlow;

namespace WebRoot.StoreHouseManagement
{
    public partial class MaterialStoreHouseBillEnterpriseList : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so AJAX calls from the
            // rendered page can reach this class.
            AjaxPro.Utility.RegisterTypeForAjax(typeof (MaterialStoreHouseBillEnterpriseList));
            if (!IsPostBack)
            {
                AjaxPro.Utility.RegisterTypeForAjax(typeof (MaterialStoreHouseBillEnterpriseList));
                // Business2BPMList is registered only on the first load, alongside this page, so
                // its AJAX methods are also callable from the page's script.
                AjaxPro.Utility.RegisterTypeForAjax(typeof (Business2BPMList));
                // The same right code is passed to GetViewRight in Grid and DoExport, so button
                // visibility and row visibility use one permission entry.
                Authorization auth = new Authorization("30502020");
                if (!auth.Add)
                {
                    btnAdd.Visible = false;
                }
                if (!auth.Delete)
                {
                    btnDel.Visible = false;
                }
                if (!auth.Print)
                {
                    btnExcelBillOut.Visible = false;//单据导出
                    btnExcelOut.Visible = false;//清单导出
                }
                // Exports run only on a non-postback request and only when the Print right is
                // held. DoExport=1 exports the filtered bill list and DoExport=2 exports one
                // bill's asset lines; any other value renders the page normally.
                if (auth.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1)       //根据条件筛选列表，点击导出按钮进行列表数据的导出
                    DoExport();
                if (auth.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 2)       //列表中，点击导出按钮进行详细信息的导出（即每条入库单信息中的资产信息的导出）
                    DoDetailExport();
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string errorInfo = string.Empty;
            StringBuilder strXML = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 10;
            // Converts the client's 1-based page number to 0-based and clamps it at zero. For
            // example, 1 becomes 0 and 0 becomes -1, which is then clamped to 0. The 0-based value
            // is what goes into both the query and the returned CurrentPage element.
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                // Hashtable.Add throws if the parsed condition already holds @SearchUserID or
                // @ViewRight. That exception is caught below and its message is returned in place
                // of the XML.
                Hashtable condition = PublicFunction.Str2HashTable(Condition);
                condition.Add("@SearchUserID", SystemUsers.UserID);
                // Paging values sent inside Condition take precedence over the PageSize and
                // CurrentPage arguments.
                if (!condition.ContainsKey("@PageNum"))
                {
                    condition.Add("@PageNum", CurrentPage);
                }
                if (!condition.ContainsKey("@PageSize"))
                {
                    condition.Add("@PageSize", PageSize);
                }

                //1. 获取权限
                int viewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502020");
                condition.Add("@ViewRight", viewRight.ToString());

                long totalRecord = 0;
                // totalRecord is the full match count used for paging, while TABLE holds only the
                // requested page.
                DataTable TABLE =
                    new WyglClass.StoreHouseNew.InOutStock().
                        QueryInOutBillList(condition, out totalRecord);
                // The reply is a TABLE root holding Count, PageSize and CurrentPage, then one Item
                // per row. Each Item has a checkbox cell followed by z cells in fixed column
                // order, and every cell's HTML is wrapped in CDATA.
                strXML.Append("<TABLE>");
                strXML.Append("<Count>" + totalRecord + "</Count>");
                strXML.Append("<PageSize>" + PageSize + "</PageSize>");
                strXML.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
                foreach (DataRow dr in TABLE.Rows)
                {
                    strXML.Append("<Item>");
                    strXML.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox value is the bill ID; checked boxes are what get collected for
                    // deletion.
                    strXML.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(dr["ID"]) +
                                  "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strXML.Append("</ID>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    // Text fields are HTML-encoded before going into the markup, while numeric IDs
                    // go in after integer conversion.
                    strXML.Append("<![CDATA[\n <a href='#' onclick=\"UnBuyInStockBill.Detail('" +
                                  PublicFuction.CNullToInt64(dr["ID"]) + "',0)\">" +
                                  HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BillNo"])) + "</a> \n]]>");
                    strXML.Append("</z>");
                    // This column is emitted with display none, so it travels to the client but is
                    // not shown.
                    strXML.Append("<z display=\"none\" CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["LanLingBPMIncident"])) +
                                  " \n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CompanyName"])) + " \n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["StoreHouseName"])) + " \n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HouseName"])) + "\n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["SubmitDate"]) + "\n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["InOutStockDate"]) +
                                  "\n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    // Enum.GetName returns null for a number that has no BusType member, and
                    // concatenating null yields an empty cell instead of an error.
                    strXML.Append("<![CDATA[\n " + Enum.GetName(typeof (BusType), PublicFuction.CNullToInt(dr["BusType"])) + "\n]]>");//入库类型
                    strXML.Append("</z>");
                    int checkStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    // The extra CheckStatusName class marks the status cell separately from the
                    // other left-aligned cells.
                    strXML.Append("<z CLASS=\"ColL CheckStatusName\">");
                    strXML.Append("<![CDATA[\n " +
                                  Enum.GetName(typeof (CheckStatus), checkStatus) + "\n]]>");
                    strXML.Append("</z>");
                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CreateUserName"])) + "\n]]>");
                    strXML.Append("</z>");

                    // The operations cell is always emitted, but it stays empty unless the bill
                    // was entered manually and the current user created it.
                    strXML.Append("<z CLASS=\"ColL\"><![CDATA[\n");
                    if (PublicFuction.CNullToInt(dr["IsImport"]) == 0) //IsImport 0手动录入 1外部导入
                    {
                        //当前用户若是入库单据的制单人，则可以进行操作
                        if (PublicFuction.CNullToInt64(dr["CreateUserID"]) == SystemUsers.UserID)
                        {
                            // Transfer-in bills get only an AllotInSubmit link, and only while
                            // 待审核; in every other status their cell stays empty.
                            if (PublicFuction.CNullToInt(dr["BusType"]) == (int)BusType.调拨入库单据)
                            {
                                if (checkStatus == (int)CheckStatus.待审核)
                                {
                                    strXML.Append("<a href=\"javascript:void(0);\" onclick=\"AllotInSubmit(" +
                    PublicFuction.CNullToInt(dr["ID"]) + ")\">发起审批</a>");
                                }

                            }
                            else
                            {
                            // The BPMRead link goes with an empty BPMURL. The switch below
                            // therefore runs when the status is 待审核 or when BPMURL is set. For
                            // example, status 已审核 with an empty URL shows BPMRead, while 待审核
                            // always reaches the switch whatever the URL is.
                            if (checkStatus != (int)CheckStatus.待审核 && PublicFuction.CNullToStr(dr["BPMURL"]) == "")
                            {
                                strXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMRead(" +
                                                PublicFuction.CNullToInt(dr["BPMIncident"]) +
                                                ")\">查看流程</a>");
                            }
                            else
                            {
                            switch (checkStatus)
                            {
                                case (int)CheckStatus.待审核:
                                    // The literal '0' is passed as the incident argument when
                                    // submitting for the first time.
                                    strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" +
                                                    PublicFuction.CNullToInt(dr["ID"]) +
                                                    ",'0',this)\">发起审批</a>");
                                    break;
                                // One link opens BPMURL in a new window. A withdraw link is also
                                // added: it uses BPMOper with BPMIncident when that value is
                                // non-empty, and otherwise LLBPMOper with LanLingBPMIncident.
                                case (int)CheckStatus.已审核:
                                    strXML.Append("<a href=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BPMURL"])) +
                                                "\" target= \"_blank\">查看流程</a>");
                                    if (PublicFuction.CNullToStr(dr["BPMIncident"]).Length > 0)
                                    {
                                        strXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGetBack'," +
                                                        PublicFuction.CNullToInt(dr["ID"]) +
                                                        ",'" + PublicFuction.CNullToStr(dr["BPMIncident"]) +
                                                        "')\">撤回</a>");
                                    }
                                    else
                                    {
                                        strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGetBack'," +
                                                        PublicFuction.CNullToInt(dr["ID"]) +
                                                        ",'" + PublicFuction.CNullToStr(dr["LanLingBPMIncident"]) +
                                                        "')\">撤回</a>");
                                    }
                                    break;
                                // A 废弃 bill offers both a resubmit link and a give-up link. The
                                // same test as the withdraw branch picks between the BPMIncident
                                // and LanLingBPMIncident sets of functions.
                                case (int)CheckStatus.废弃:
                                    if (PublicFuction.CNullToStr(dr["BPMIncident"]).Length > 0)
                                    {
                                        strXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMSubmit(" +
                                                        PublicFuction.CNullToInt(dr["ID"]) +
                                                        ",'" + PublicFuction.CNullToStr(dr["BPMIncident"]) +
                                                        "')\">重新审批</a>");
                                        strXML.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGiveUp'," +
                                                PublicFuction.CNullToInt(dr["ID"]) +
                                                ",'" + PublicFuction.CNullToStr(dr["BPMIncident"]) + "')\">废弃</a>");
                                    }
                                    else
                                    {
                                        strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" +
                                                        PublicFuction.CNullToInt(dr["ID"]) +
                                                        ",'" + PublicFuction.CNullToStr(dr["LanLingBPMIncident"]) +
                                                        "',this)\">重新审批</a>");
                                        strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGiveUp'," +
                                                PublicFuction.CNullToInt(dr["ID"]) +
                                                ",'" + PublicFuction.CNullToStr(dr["LanLingBPMIncident"]) + "')\">废弃</a>");
                                    }
                                    break;
                                // 被回退 and 审批中 only offer viewing the process at BPMURL. Any status
                                // not named in this switch leaves the cell empty.
                                case (int)CheckStatus.被回退:
                                    strXML.Append("<a href=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BPMURL"])) +
                                                "\" target= \"_blank\">查看流程</a>");
                                    break;
                                case (int)CheckStatus.审批中:
                                    strXML.Append("<a href=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BPMURL"])) +
                                                  "\" target= \"_blank\">查看流程</a>");
                                    break;
                            }
                            }
                        }
                    }
                    }

                    strXML.Append("\n]]></z>");
                    strXML.Append("</Item>");
                }
                strXML.Append("</TABLE>");
                // Microsoft.JScript's escape applies JavaScript-style escaping, so the client has
                // to unescape the string before parsing it as XML.
                errorInfo = GlobalObject.escape(strXML.ToString());
            }
            catch (Exception ex)
            {
                // Errors come back through the same escaped string, carrying only the exception
                // message instead of XML.
                errorInfo = GlobalObject.escape(ex.Message);
            }
            return errorInfo;
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // The ids string is passed unchanged, together with the current user, and the
            // InOutStock result is returned as JSON.
            var data = new InOutStock().DeleteUnBuyInBill(ids, SystemUsers.UserID);
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Reads the filter from the Condition request value and builds the bill list as a
        /// DataTable with display headers. It then hands that table to the Excel helper, which
        /// writes the file.
        /// </summary>
        public void DoExport()       //列表导出
        {
            string condition = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable query = PublicFunction.Str2HashTable(condition);
            query.Add("@SearchUserID", SystemUsers.UserID);
            // Paging is forced to page 0 with size 5000, overwriting any values in the condition,
            // so the export covers at most the first 5000 matching bills.
            if (!query.ContainsKey("@PageNum"))
            {
                query.Add("@PageNum", 0);
            }
            else
            {
                query["@PageNum"] = 0;
            }
            if (!query.ContainsKey("@PageSize"))
            {
                query.Add("@PageSize", 5000);
            }
            else
            {
                query["@PageSize"] = 5000;
            }
            int viewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502020");
            // The indexer replaces any @ViewRight in the condition instead of throwing, unlike the
            // Add call in Grid.
            query["@ViewRight"] = viewRight.ToString();
            long totalRecord;
            DataTable TABLE = new InOutStock().QueryInOutBillList(query, out totalRecord);
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("入库单号");
            dt.Columns.Add("地区物业公司");
            dt.Columns.Add("仓库名称");
            dt.Columns.Add("申请项目");
            dt.Columns.Add("入库日期");
            dt.Columns.Add("入库类型");
            dt.Columns.Add("审核状态");
            dt.Columns.Add("创建人");
            dt.Columns.Add("创建日期");
            for (int i = 0; i < TABLE.Rows.Count; i++)
            {
                DataRow row = TABLE.Rows[i];
                DataRow newRow = dt.NewRow();
                // The sequence number is 1-based and follows the query's row order.
                newRow["序号"] = (i + 1);
                newRow["入库单号"] = (PublicFuction.CNullToStr(row["BillNo"]));
                newRow["地区物业公司"] = (PublicFuction.CNullToStr(row["CompanyName"]));
                newRow["仓库名称"] = (PublicFuction.CNullToStr(row["StoreHouseName"]));
                newRow["申请项目"] = (PublicFuction.CNullToStr(row["HouseName"]));
                newRow["入库日期"] = (PublicFuction.CNullToDateString(row["InOutStockDate"]));
                newRow["入库类型"] = Enum.GetName(typeof(BusType), PublicFuction.CNullToInt(row["BusType"]));//入库类型
                // The status text comes from the CheckStatusName enum, not from CheckStatus as in
                // Grid; an undefined number gives a null cell.
                newRow["审核状态"] = Enum.GetName(typeof(CheckStatusName), PublicFuction.CNullToInt(row["CheckStatus"]));
                newRow["创建人"] = (PublicFuction.CNullToStr(row["CreateUserName"]));
                // The 创建日期 column holds SubmitDate. It is empty for DBNull and otherwise formatted
                // as yyyy-MM-dd, so a submit time of 14:30 on 2 March of some year comes out as
                // just that year's -03-02.
                newRow["创建日期"] = (row["SubmitDate"] is DBNull ? "" : System.Convert.ToDateTime(row["SubmitDate"]).ToString("yyyy-MM-dd"));
                dt.Rows.Add(newRow);
            }
            // The file name ends with today's date in yyyy-MM-dd, in parentheses.
            string name = "非购置入库单据列表清单(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")";
            // TABLE is reused to hold the table returned by FormatData, and that formatted table
            // is what ToExcelFast writes.
            TABLE = new BelleRia.Tools.Excel().FormatData(dt);
            new BelleRia.Tools.Excel().ToExcelFast(null, TABLE, name);

        }

        public void DoDetailExport()            //详细信息导出（与导出单据信息相区别，该导出条目为：非购置入库记录中的单项资产，入库数据列表中，点击“导出”按钮导出此信息）
        {
            // The CID request value selects the single bill whose asset lines are exported.
            long MID = PublicFuction.CNullToInt64(Request["CID"]);
            DataTable TABLE = new InOutStock().QueryBuyInStockDetailInfo(MID, null);
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("资产分类编码");
            dt.Columns.Add("资产名称");
            dt.Columns.Add("品牌");
            dt.Columns.Add("规格");
            dt.Columns.Add("型号");
            dt.Columns.Add("资产类别");
            dt.Columns.Add("资产编码");
            dt.Columns.Add("财务NC编码");
            dt.Columns.Add("单位");
            dt.Columns.Add("单价");
            dt.Columns.Add("最小计量单位");
            dt.Columns.Add("最小计量单位数量");
            dt.Columns.Add("最小计量单位单价");
            dt.Columns.Add("单位/最小计量单位换算比例");
            dt.Columns.Add("总金额");
            dt.Columns.Add("质保期");
            dt.Columns.Add("生产日期");
            dt.Columns.Add("备注");
            for (int i = 0; i < TABLE.Rows.Count; i++)
            {
                DataRow row = TABLE.Rows[i];
                DataRow newRow = dt.NewRow();
                newRow["序号"] = (i + 1);
                newRow["资产分类编码"] = (PublicFuction.CNullToStr(row["MaterialCode"]));
                newRow["资产名称"] = (PublicFuction.CNullToStr(row["MaterialName"]));
                newRow["品牌"] = (PublicFuction.CNullToStr(row["Brand"]));
                newRow["规格"] = (PublicFuction.CNullToStr(row["Spec"]));
                newRow["型号"] = (PublicFuction.CNullToStr(row["Model"]));
                newRow["资产类别"] = (PublicFuction.CNullToStr(row["AssetClassName"]));
                newRow["资产编码"] = (PublicFuction.CNullToStr(row["AssetCode"]));
                newRow["财务NC编码"] = (PublicFuction.CNullToStr(row["NCCode"]));
                newRow["单位"] = (PublicFuction.CNullToStr(row["Unit"]));
                newRow["单价"] = (PublicFuction.CNullToStr(row["Price"]));
                newRow["最小计量单位"] = (PublicFuction.CNullToStr(row["MinUnitName"]));
                newRow["最小计量单位数量"] = (PublicFuction.CNullToStr(row["MinUnitAmount"]));
                newRow["最小计量单位单价"] = (PublicFuction.CNullToStr(row["StockPrice"]));
                // The F format uses the culture's default number of decimal places (two in the
                // invariant culture), so a rate of 1.5 is written as 1.50.
                newRow["单位/最小计量单位换算比例"] = (string.Format("{0:F}", PublicFuction.CNullToDec(row["UnitConvertRate"])));
                newRow["总金额"] = (string.Format("{0:F}", PublicFuction.CNullToDec(row["TotalMoney"])));
                // Convert.ToDateTime throws on DBNull, so this column has to hold a date. A value
                // on 1900-01-01 is blanked, so only real dates appear in the sheet.
                var warranty = System.Convert.ToDateTime(row["Warranty"]).ToString("yyyy-MM-dd");
                if (warranty == "1900-01-01") warranty = "";
                newRow["质保期"] = warranty;
                // This uses the same 1900-01-01 rule as the warranty column; for example,
                // 1900-01-01 00:00 becomes an empty cell.
                var productionDate = System.Convert.ToDateTime(row["ProductionDate"]).ToString("yyyy-MM-dd");
                if (productionDate == "1900-01-01") productionDate = "";
                newRow["生产日期"] = productionDate;
                newRow["备注"] = (PublicFuction.CNullToStr(row["Remark"]));
                dt.Rows.Add(newRow);
            }
            string name = "非购置入库单据内资产列表清单(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")";
            TABLE = new BelleRia.Tools.Excel().FormatData(dt);
            new BelleRia.Tools.Excel().ToExcelFast(null, TABLE, name);
        }

        //发起调拨入库审批
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string AllotInApproval(int CID)
        {
            // The browser passes the transfer-in bill ID, and the InOutStock result is returned as
            // JSON.
            var data = new InOutStock().AllotInApproval(CID);
            return JsonConvert.SerializeObject(data);
        }
    }
}
