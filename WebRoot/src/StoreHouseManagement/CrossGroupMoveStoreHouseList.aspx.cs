/*
 * Serves the list page for cross-group transfer-out bills: Page_Load hides buttons the user lacks
 * rights for and, on an export request, writes an Excel file instead of the normal page. The
 * AjaxPro methods back the page's client script: Grid returns one page of bills as escaped
 * XML-like markup, and the others delete bills, void a workflow, test whether a bill is under
 * approval, or fetch a workflow step ID. Grid and DoExport share one query path. The client's
 * condition string is parsed into a Hashtable, the current user ID and view right are added, and
 * the result goes to CrossGroupQueryInOutBillList.
 */
#region Using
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
using System.Data.SqlClient;
using System.Net;
using Newtonsoft.Json.Linq;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using Newtonsoft.Json;

#endregion

namespace WebRoot.StoreHouseManagement
{
    /// <summary>
    /// Code-behind for the list page; every public method marked AjaxMethod can be called directly
    /// from client script once the type is registered in Page_Load.
    /// </summary>
    public class CrossGroupMoveStoreHouseList : BasePage
    {
        #region protected control declaration
        /// <summary>
        /// Server-side handles that ASP.NET binds to the markup elements with the same ID.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnExcelBillOut;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected System.Web.UI.WebControls.Label lbl_BillNo;
        protected System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected System.Web.UI.WebControls.Label lbl_House;
        protected System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label lbl_CheckStatus;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lbl_ApplyBuyDate;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.HtmlControls.HtmlInputText ApplyUserName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ApplyUserID;
        #endregion
        #region Event handler
        /// <summary>
        /// Runs on every request to the page, including export requests, which reuse this URL with
        /// a DoExport query value.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //注册AJAX调用
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CrossGroupMoveStoreHouseList));
            // Registers the workflow list page's type as well, so its AJAX methods are also
            // callable from this page's script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.BPMSite.WorkFlow.Business2BPMList));

            //是否有新加的权限
            BelleRia.Base.Authorization org = new BelleRia.Base.Authorization("30502030");
            // Add, Delete and Print are read from permission code "30502030", the same code Grid,
            // Delete and DoExport use for their own checks.
            if (!org.Add)
            {
                btnAdd.Visible = false;
            }
            if (!org.Delete)
            {
                btnDel.Visible = false;
            }
            // The Print right controls both export buttons together.
            if (!org.Print)
            {
                btnExcelBillOut.Visible = false;
                btnExcelOut.Visible = false;
            }

            // DoExport=1 exports the bill list and DoExport=2 exports one bill's assets; both also
            // need Print, so a request with the parameter but without the right just renders the
            // page.
            if (org.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1)
                DoExport();

            if (org.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 2)
                DoDetailExport();
        }
        #endregion

        #region 获取数据网格形式
        /// <summary>
        /// Returns the grid as XML-like markup with Count, PageSize, CurrentPage and one Item per
        /// bill, escaped for the client to unescape.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string result = String.Empty;

            StringBuilder htmlStr = new StringBuilder();
            //每页行数
            PageSize = PageSize > 0 ? PageSize : 10;
            //初始化当前页数，前台从1开始返回，sql中按0开始
            CurrentPage--;
            // The client sends 1-based pages and the query expects 0-based ones, e.g. CurrentPage
            // 3 becomes 2, and 1, 0 or negative values become 0; a PageSize of 0 or less falls
            // back to 10.
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            try
            {
                Hashtable condition = PublicFunction.Str2HashTable(Condition);
                // Hashtable.Add throws if the parsed condition already holds @SearchUserID or
                // @ViewRight; the catch below then returns the exception message instead of
                // markup.
                condition.Add("@SearchUserID", SystemUsers.UserID);

                // Paging values from the client's condition string take precedence over the
                // PageSize and CurrentPage arguments.
                if (!condition.ContainsKey("@PageNum"))
                {
                    condition.Add("@PageNum", CurrentPage);
                }

                if (!condition.ContainsKey("@PageSize"))
                {
                    condition.Add("@PageSize", PageSize);
                }

                //添加储物的查看权限 
                int iview = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502030");
                // The view-right level for this permission code is passed to the query as a string
                // along with the other parameters.
                condition.Add("@ViewRight", iview.ToString());

                long total = 0;
                // total fills the Count element used by the client pager, independent of how many
                // rows dt holds.
                DataTable dt = new InOutStock().CrossGroupQueryInOutBillList(condition, out total);

                htmlStr.Append("<TABLE>");
                htmlStr.Append("<Count>" + total + "</Count>");
                htmlStr.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                // The page number echoed back is the 0-based value, not the one the client sent.
                htmlStr.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

                foreach (DataRow row in dt.Rows)
                {
                    htmlStr.Append("<Item>");
                    htmlStr.Append("<ID CLASS=\"Col0\" >");
                    // The first cell is a checkbox named CID carrying the bill ID; the rows' text
                    // values below are HtmlEncoded before being placed in CDATA.
                    htmlStr.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(row["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    htmlStr.Append("</ID>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n <a href='#' onclick=\"MoveBill.Detail('" + PublicFuction.CNullToInt64(row["ID"]) + "',0)\">" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BillNo"])) + "</a> \n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CompanyName"])) + " \n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["HouseName"])) + "\n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["StoreHouseName"])) + " \n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["InGroupName"])) + " \n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["InCompanyName"])) + " \n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["InDeptName"])) + " \n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ApplyUserName"])) + "\n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(row["CreateDate"]) + "\n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(row["InOutStockDate"]) + "\n]]>");
                    htmlStr.Append("</z>");

                    // CheckStatus drives both the status text and the action links; Enum.GetName
                    // returns null for a value the enum doesn't define, which concatenates as an
                    // empty cell.
                    int iProcessID = PublicFuction.CNullToInt(row["CheckStatus"]);
                    htmlStr.Append("<z CLASS=\"ColL\">");
                    htmlStr.Append("<![CDATA[\n " + Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), iProcessID) + "\n]]>");
                    htmlStr.Append("</z>");

                    htmlStr.Append("<z CLASS=\"ColL\"><![CDATA[\n");

                    //登陆人是创建者才显示流程按钮
                    if (PublicFuction.CNullToInt64(row["CreateUserID"]) == SystemUsers.UserID)
                    {
                        // Status 0 offers submit, 1 view flow, 2 withdraw and view flow, 3
                        // resubmit and void, and 4 and 5 view flow only; any other status renders
                        // no links.
                        switch (iProcessID)
                        {
                            case 0:
                                // Before a first submit there is no task ID, so '' is passed; the
                                // bill number is JavaScript-encoded for the string literal and
                                // then HTML-encoded because it sits inside an attribute.
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + ",'','提交','" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["BillNo"]))) + "',this)\">提交</a>");
                                break;
                            case 1:
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'查看流程','',this)\">查看流程</a>");
                                break;
                            case 2:
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'撤回','',this)\">撤回</a>");
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'查看流程','',this)\">查看流程</a>");
                                break;
                            case 3:
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'重新提交','',this)\">重新提交</a>");
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'作废','',this)\">作废</a>");
                                break;
                            case 4:
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'查看流程','',this)\">查看流程</a>");
                                break;
                            case 5:
                                htmlStr.Append("<a href='#' onclick=\"CrossssGroupMove.Process(" + PublicFuction.CNullToInt64(row["ID"]) + "," + PublicFuction.CNullToInt64(row["DBID"]) + "," + PublicFuction.CNullToInt64(row["ProcessTaskID"]) + ",'查看流程','',this)\">查看流程</a>");
                                break;
                        }
                    }
                    htmlStr.Append("\n]]></z>");

                    htmlStr.Append("</Item>");
                }
                htmlStr.Append("</TABLE>");
                result = htmlStr.ToString();
            }
            catch (Exception ex)
            {

                // On any failure the client receives the exception text in place of markup,
                // escaped the same way.
                result = ex.Message;
            }
            // JScript escape percent-encodes the string, so the client has to unescape it before
            // parsing the markup.
            return Microsoft.JScript.GlobalObject.escape(result);
        }
        #endregion

        #region 删除
        /// <summary>
        /// Deletes the bills listed in ids on behalf of the current user and returns the result
        /// table as JSON.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // The right is checked here as well because hiding btnDel doesn't stop a direct AJAX
            // call; a denial comes back as a single row with ID 0, an empty BillNo and the reason
            // text.
            if (!new BelleRia.Base.Authorization("30502030").Delete)
                return JsonConvert.SerializeObject(new[] { new { ID = 0, BillNo = "", Reason = "没有删除权限" } });
            DataTable dt = new InOutStock().DeleteCrossGroupOutBill(ids, SystemUsers.UserID);
            // Json.NET serializes a DataTable as an array of row objects keyed by column name.
            return JsonConvert.SerializeObject(dt);
        }
        #endregion

        #region 流程作废
        /// <summary>
        /// Sets status 5 for the given task and detail IDs; Grid then shows such a bill with only
        /// the view-flow link, in place of the resubmit and void links of status 3.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string InvalidCrossGroupMove(string TaskID, string DetailID)
        {
            ReturnCode rc = new InOutStock().UpdateCrossGroupMoveStatus(5, TaskID, DetailID, "");
            return JsonConvert.SerializeObject(rc);
        }

        #endregion

        #region 判断流程是否已提交
        /// <summary>
        /// Returns 1 when the bill with this ID has CheckStatus 1 and a non-null ProcessTaskID,
        /// otherwise 0, which includes an ID that doesn't exist.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public int CheckTaskSubmitted(long DetailID)
        {
            DataTable dt = new DataTable();
            // NOLOCK lets the check read uncommitted rows instead of waiting on locks held by a
            // concurrent update.
            string sql = " SELECT 1 FROM SH_AssetCrossGroupStockBill WITH (NOLOCK) WHERE CheckStatus in(1) AND ProcessTaskID IS NOT NULL AND ID=@DetailID";

            ParameterList param = new ParameterList();
            // The ID is passed as a BigInt parameter rather than being concatenated into the SQL
            // text.
            param.addParameter("@DetailID", SqlDbType.BigInt, 64, DetailID);
            DataSource.Query(sql, param, dt);

            if (dt.Rows.Count > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 盘点流程流程引擎中取节点

        /// <summary>
        /// Passes the task ID to Inventory and returns its string unchanged.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetInventoryBPMStepID(string TaskID)
        {
            return new Inventory().GetInventoryBPMStepID(TaskID);
        }
        #endregion

        /// <summary>
        /// 导出跨集团调拨出库列表信息Excel
        /// </summary>
        public void DoExport()
        {
            // Builds the condition the same way Grid does, but without a try/catch, so any query
            // or parsing error propagates out of the request.
            string Condition = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable condition = PublicFunction.Str2HashTable(Condition);
            condition.Add("@SearchUserID", SystemUsers.UserID);
            int iview = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502030");
            condition.Add("@ViewRight", iview.ToString());

            // Client paging values are overwritten so the export asks for page 0 with 5000 rows,
            // regardless of what the grid was showing.
            if (!condition.ContainsKey("@PageNum"))
            {
                condition.Add("@PageNum", 0);
            }
            else
            {

                condition["@PageNum"] = 0;
            }

            if (!condition.ContainsKey("@PageSize"))
            {
                condition.Add("@PageSize", 5000);
            }
            else
            {
                condition["@PageSize"] = 5000;
            }

            long total = 0;
            DataTable dt = new InOutStock().CrossGroupQueryInOutBillList(condition, out total);
            // Chinese column headers become the sheet headers; each output row gets a 1-based
            // serial number, e.g. the third bill gets 3.
            DataTable dtExport = new DataTable();
            dtExport.Columns.Add("序号");
            dtExport.Columns.Add("调拨单号");
            dtExport.Columns.Add("调出物业公司");
            dtExport.Columns.Add("调出项目");
            dtExport.Columns.Add("调出仓库");
            dtExport.Columns.Add("调入集团");
            dtExport.Columns.Add("调入公司");
            dtExport.Columns.Add("调入部门");
            dtExport.Columns.Add("申请人");
            dtExport.Columns.Add("申请日期");
            dtExport.Columns.Add("审核状态");
            dtExport.Columns.Add("创建日期");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DataRow dr = dtExport.NewRow();
                dr["序号"] = i + 1;
                dr["调拨单号"] = PublicFuction.CNullToStr(row["BillNo"]);
                dr["调出物业公司"] = PublicFuction.CNullToStr(row["CompanyName"]);
                dr["调出项目"] = PublicFuction.CNullToStr(row["HouseName"]);
                dr["调出仓库"] = PublicFuction.CNullToStr(row["StoreHouseName"]);
                dr["调入集团"] = PublicFuction.CNullToStr(row["InGroupName"]);
                dr["调入公司"] = PublicFuction.CNullToStr(row["InCompanyName"]);
                dr["调入部门"] = PublicFuction.CNullToStr(row["InDeptName"]);
                dr["申请人"] = PublicFuction.CNullToStr(row["ApplyUserName"]);
                // 申请日期 takes InOutStockDate, while 创建日期 takes CreateDate formatted yyyy-MM-dd and
                // is empty when the column is DBNull.
                dr["申请日期"] = PublicFuction.CNullToDateString(row["InOutStockDate"]);
                dr["审核状态"] = Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), PublicFuction.CNullToInt(row["CheckStatus"]));
                dr["创建日期"] = row["CreateDate"] is DBNull ? "" : Convert.ToDateTime(row["CreateDate"]).ToString("yyyy-MM-dd");
                dtExport.Rows.Add(dr);
            }

            // The file name carries today's date; the table returned by FormatData replaces dt and
            // is handed to ToExcelFast.
            string fileName = "跨集团调拨出库单据列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            dt = new BelleRia.Tools.Excel().FormatData(dtExport);
            new BelleRia.Tools.Excel().ToExcelFast(null, dt, fileName);

        }

        /// <summary>
        /// 导出跨集团调拨出库列表Detail信息Excel
        /// </summary>
        public void DoDetailExport()
        {
            // CID from the query string selects the bill whose asset lines are exported; the
            // second argument of the detail query is null.
            long CID = PublicFuction.CNullToInt64(Request["CID"]);
            DataTable dt = new InOutStock().CrossGroupQueryBuyInStockDetailInfo(CID, null);

            DataTable dtExport = new DataTable();
            dtExport.Columns.Add("序号");
            dtExport.Columns.Add("资产分类编码");
            dtExport.Columns.Add("资产名称");
            dtExport.Columns.Add("品牌");
            dtExport.Columns.Add("规格");
            dtExport.Columns.Add("型号");
            dtExport.Columns.Add("资产类别");
            dtExport.Columns.Add("资产编码");
            dtExport.Columns.Add("财务NC编码");
            dtExport.Columns.Add("最小计量单位");
            dtExport.Columns.Add("最小计量单位数量");
            dtExport.Columns.Add("最小计量单位单价");
            dtExport.Columns.Add("总金额");
            dtExport.Columns.Add("购置日期");
            dtExport.Columns.Add("发票抬头");
            dtExport.Columns.Add("备注");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DataRow dr = dtExport.NewRow();
                dr["序号"] = i + 1;
                dr["资产分类编码"] = PublicFuction.CNullToStr(row["MaterialCode"]);
                dr["资产名称"] = PublicFuction.CNullToStr(row["MaterialName"]);
                dr["品牌"] = PublicFuction.CNullToStr(row["Brand"]);
                dr["规格"] = PublicFuction.CNullToStr(row["Spec"]);
                dr["型号"] = PublicFuction.CNullToStr(row["Model"]);
                dr["资产类别"] = PublicFuction.CNullToStr(row["AssetClassName"]);
                dr["资产编码"] = PublicFuction.CNullToStr(row["AssetCode"]);
                dr["财务NC编码"] = PublicFuction.CNullToStr(row["NCCode"]);
                dr["最小计量单位"] = PublicFuction.CNullToStr(row["MinUnitName"]);
                // Quantity, unit price and total are passed through KeepFourDec before they are
                // written to the sheet.
                dr["最小计量单位数量"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["MinUnitAmount"]));
                dr["最小计量单位单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["StockPrice"]));
                dr["总金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["TotalMoney"])); 
                // RKDate has no DBNull check, and Convert.ToDateTime throws on DBNull, so every
                // row must carry a value; 1900-01-01 is treated as no purchase date and written as
                // empty.
                string dtRkDate = Convert.ToDateTime(row["RKDate"]).ToString("yyyy-MM-dd");
                if (dtRkDate == "1900-01-01")
                    dtRkDate = "";  
                dr["购置日期"] = dtRkDate;
                dr["发票抬头"] = PublicFuction.CNullToStr(row["InvoiceName"]);
                dr["备注"] = PublicFuction.CNullToStr(row["Remark"]);
                dtExport.Rows.Add(dr);
            }

            // Named and written the same way as the list export, with today's date in the file
            // name.
            string fileName = "跨集团调拨出库单据内资产列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            dt = new BelleRia.Tools.Excel().FormatData(dtExport);
            new BelleRia.Tools.Excel().ToExcelFast(null, dt, fileName);
        }
    }
}
