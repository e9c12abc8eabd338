/*
 * Serves the inventory-count detail page for one plan detail and the Ajax calls its client script
 * makes. On first load, Page_Load reads PlanDetailID and Action from the request and hides the
 * editing buttons unless the plan's status is 已登记 or 待盘点. When DoExport is 1 it also sends an
 * Excel export. The AjaxPro methods return the paged grid as an escaped XML-like string, save and
 * batch-update counted rows, add or remove appended assets, report counting progress and close the
 * count. SaveAdjuestBill builds a surplus stock-in bill and a shortage stock-out bill from rows
 * the Inventory class returns, with header data read from the store house record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;
using System.Data;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using Newtonsoft.Json;
using BelleRia.Tools;
using WyglClass.StoreHouseNew.Entity;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class InventoryDetail : BasePage
    {
        /// <summary>
        /// Plan detail id taken from the PlanDetailID request value on first load; InitForm queries
        /// by it, so it must be set before InitForm runs.
        /// </summary>
        protected long CID = 0;
        protected string Action;
        /// <summary>
        /// Store house of the plan detail, filled by InitForm from the first plan row; stays 0 when
        /// the plan detail is not found.
        /// </summary>
        protected long StoreHouseID = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so client script can call
            // the methods marked AjaxMethod.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryDetail));
            // Request values, form setup and export are handled only on the first, non-postback
            // request.
            if (!this.IsPostBack)
            {
                CID = PublicFuction.CNullToInt64(Request["PlanDetailID"]);
                Action = PublicFuction.CNullToStr(Request["Action"]);

                // Runs after CID is assigned because InitForm looks up the plan detail by CID.
                InitForm();

                // A DoExport value of 1 produces the Excel file during this request, after
                // InitForm has set the button visibility.
                if (PublicFuction.CNullToInt(Request["DoExport"])==1)
                {
                    DoExport();
                }
            }
        }
        /// <summary>
        /// 初始化窗体
        /// </summary>
        public void InitForm()
        {

            // Only the first row is used. SchemeStatus stays 0 when no row comes back, so the
            // buttons are hidden unless one of the two allowed statuses has that value.
            DataTable dt = new Inventory().QueryInventoryPlanDetailById(CID);
            int SchemeStatus = 0;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                SchemeStatus = PublicFuction.CNullToInt(dr["SchemeStatus"]);
                StoreHouseID = PublicFuction.CNullToInt64(dr["StoreHouseID"]);
            }
            // Any status other than 已登记 or 待盘点 hides all six add, save, delete and batch buttons;
            // the search, export and back buttons are left as they are.
            if (SchemeStatus != (int)WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus.已登记 && SchemeStatus != (int)WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus.待盘点)
            {
                btnSave.Visible = false;
                btn_Save2.Visible = false;
                btnAddRow.Visible = false;
                btnSaveRow.Visible = false;
                btnAddDel.Visible = false;
                btnBatchInv.Visible = false;
            }
        }

        /// <summary>
        /// 加载盘点详细列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            // Holds either the escaped grid markup or the escaped exception message, so the client
            // always gets one string back.
            string Result = string.Empty;
            try
            {
                // A zero or negative page size falls back to 20.
                PageSize = PageSize > 0 ? PageSize : 20;
                // The client sends 1-based pages and the query takes 0-based ones. For example, 1
                // becomes 0, and 0 becomes -1, which the next line clamps to 0.
                CurrentPage--;
                CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                // Page values already present in Condition take precedence over the PageSize and
                // CurrentPage arguments.
                if (!ht.ContainsKey("@pageNo"))
                {
                    ht.Add("@pageNo", CurrentPage);
                }
                if (!ht.ContainsKey("@pageSize"))
                {
                    ht.Add("@pageSize", PageSize);
                }
                // Condition must carry @Action; the key is removed afterwards so it is not passed
                // on to QueryInventoryDetail.
                Action = ht["@Action"].ToString();
                ht.Remove("@Action");

                // Condition must also carry @PlanDetailID. Status is read from the first row, so a
                // plan detail with no row throws, and the catch returns the exception message.
                DataTable sdt = new Inventory().QueryInventoryPlanDetailById(PublicFuction.CNullToInt64(ht["@PlanDetailID"].ToString()));
                int SchemeStatus = PublicFuction.CNullToInt(sdt.Rows[0]["SchemeStatus"]);
                // Outside Details mode, the first grid load of a registered plan calls
                // InventoryInitData. The local status is then treated as 待盘点 without re-reading
                // it, so this same response already renders checkboxes and operation links.
                if (SchemeStatus == (int)WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus.已登记 && Action != "Details")
                {
                    new Inventory().InventoryInitData(PublicFuction.CNullToInt64(ht["@PlanDetailID"].ToString()));
                    SchemeStatus = (int)WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus.待盘点;
                }

                long recordCount = 0;
                // recordCount is the total across all pages and goes into the Count element; dt
                // holds only the requested page.
                DataTable dt = new Inventory().QueryInventoryDetail(ht, out recordCount);

                StringBuilder sb = new StringBuilder();
                sb.Append("<TABLE>");
                // The header echoes the 0-based CurrentPage, not the 1-based page the client sent.
                sb.Append("<Count>" + recordCount + "</Count>");
                sb.Append("<PageSize>" + PageSize + "</PageSize>");
                sb.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");

                foreach (DataRow dr in dt.Rows)
                {
                    int IsInventory = PublicFuction.CNullToInt(dr["IsInventory"]);

                    sb.Append("<Item>");

                    sb.Append("<ID CLASS=\"Col0\" >");
                    // While the plan is 待盘点, the checkbox is disabled for 领用品 rows that were not
                    // added by hand (IsAddRow other than 1). In every other status the checkbox is
                    // enabled.
                    if (SchemeStatus == (int)WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus.待盘点)
                    {
                        if (PublicFuction.CNullToInt64(dr["MaterialType"]) == (int)WyglClass.StoreHouseNew.Entity.Enums.MaterialType.领用品 && PublicFuction.CNullToInt64(dr["IsAddRow"]) != 1)
                        {
                            sb.Append("<![CDATA[\n" + "<input type=checkbox  disabled ='disabled' IsAddRow = '" + PublicFuction.CNullToInt(dr["IsAddRow"]) + "'  value='" + PublicFuction.CNullToStr(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n" + "]]>");
                        }
                        else
                        {
                            sb.Append("<![CDATA[\n" + "<input type=checkbox   IsAddRow = '" + PublicFuction.CNullToInt(dr["IsAddRow"]) + "' value='" + PublicFuction.CNullToStr(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n" + "]]>");
                        }
                    }
                    else
                    {
                        sb.Append("<![CDATA[\n" + "<input type=checkbox  IsAddRow = '" + PublicFuction.CNullToInt(dr["IsAddRow"]) + "'  value='" + PublicFuction.CNullToStr(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n" + "]]>");
                    }

                    sb.Append("</ID>");
 
                    sb.Append("<z CLASS=\"ColL\">");
                    // Text fields are HTML-encoded and wrapped in CDATA so database values cannot
                    // break the markup; numeric and date fields are written unencoded.
                    sb.Append("<![CDATA[" + "\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])) + " " + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<MaterialID class=\"MaterialID\" display=\"none\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialID"])) + "\n" + "]]>");
                    sb.Append("</MaterialID>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[" + "\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])) + " " + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])) + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])) + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])) + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"MaterialTypeName\"> ");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialTypeName"])) + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCode"])) + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["UpdateUserName"])) + "\n" + "]]>");
                    sb.Append("</z>");
                    sb.Append("<AccountAmount CLASS=\"AccountAmount\">");
                    // Book quantity is AccountAmount plus UseAmount, kept to four decimals. For
                    // example, 3 in stock plus 2 in use shows as 5.
                    sb.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["AccountAmount"]) + PublicFuction.CNullToDec(dr["UseAmount"])) + "\n" + "]]>");
                    sb.Append("</AccountAmount>");

                    #region 实际库存数量
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["ActualAmount"])));
                    sb.AppendLine("\n" + "]]>");
                    sb.Append("</z>");
                    #endregion


                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])) + "\n" + "]]>");
                    sb.Append("</z>");

                    #region 差异原因
                    sb.AppendLine("<DiffReason>");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["DiffReason"])));
                    sb.AppendLine("\n" + "]]>");
                    sb.AppendLine("</DiffReason>");
                    #endregion

                    sb.Append("<AccountPrice  class='AccountPrice'>");
                    sb.Append("<![CDATA[\n " + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["AccountPrice"])) + "\n" + "]]>");
                    sb.Append("</AccountPrice>");

                    // Book amount is the book quantity times AccountPrice. For example, (3 + 2) ×
                    // 1.5 gives 7.5, kept to four decimals.
                    string Price = PublicFuction.KeepFourDec((PublicFuction.CNullToDec(dr["AccountAmount"]) + PublicFuction.CNullToDec(dr["UseAmount"])) * PublicFuction.CNullToDec(dr["AccountPrice"]));
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n " + Price + "\n" + "]]>");
                    sb.Append("</z>");

                    sb.Append("<AdjustAmount class='AdjustAmount'>");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["AdjustAmount"])));
                    sb.AppendLine("\n" + "]]>");
                    sb.Append("</AdjustAmount>");

                    // 差异金额
                    sb.Append("<AdjuestBalance class='AdjuestBalance'>");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["AdjuestBalance"])));
                    sb.AppendLine("\n" + "]]>");
                    sb.Append("</AdjuestBalance>");

                    // 盘点方式
                    sb.AppendLine("<InventoryMode>");
                    // Enum.GetName returns null for a value the InventoryMode enum does not
                    // define, and the concatenation then writes an empty element.
                    sb.Append("<![CDATA[\n " + Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.InventoryMode), PublicFuction.CNullToInt(dr["InventoryMode"])) + "\n" + "]]>");
                    sb.AppendLine("</InventoryMode>");

                    // 盘点日期
                    sb.AppendLine("<InventoryDate>");
                    sb.Append("<![CDATA[\n " + PublicFuction.CNullToDate(dr["InventoryDate"], "yyyy-MM-dd") + "\n" + "]]>");
                    sb.AppendLine("</InventoryDate>");
                    
                    // 资产状态
                    sb.AppendLine("<AssetStatusName>");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetStatusName"])) + "\n" + "]]>");
                    sb.AppendLine("</AssetStatusName>");

                    // 领用人
                    sb.AppendLine("<ApplyUserName>");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["OBApplyUserName"])) + "\n" + "]]>");
                    sb.AppendLine("</ApplyUserName>");
                    // 领用手续
                    sb.AppendLine("<IBInvoice>");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["IBInvoice"])) + "\n" + "]]>");
                    sb.AppendLine("</IBInvoice>");
                    // 使用位置
                    sb.AppendLine("<ODUsePlace>");
                    sb.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ODUsePlace"])) + "\n" + "]]>");
                    sb.AppendLine("</ODUsePlace>");


                    string SchemeResult = string.Empty;

                    // Only counted rows (IsInventory 1) are classed by the sign of AdjustAmount:
                    // above zero gives red 盘盈, below zero gives green 盘亏, and zero gives 盘实. Every
                    // other IsInventory value gives 未盘.
                    if (IsInventory == 1)
                    {
                        if (PublicFuction.CNullToDec(dr["AdjustAmount"]) > 0)
                        {
                            SchemeResult = "<font color='red'>盘盈</font>";
                        }
                        else if (PublicFuction.CNullToDec(dr["AdjustAmount"]) < 0)
                        {
                            SchemeResult = "<font color='green'>盘亏</font>";
                        }
                        else if (PublicFuction.CNullToDec(dr["AdjustAmount"]) == 0)
                        {
                            SchemeResult = "盘实";
                        }
                    }
                    else
                    {
                        SchemeResult = "未盘";
                    }

                    sb.Append("<SchemeResult CLASS=\"SchemeResult\">");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine(SchemeResult);
                    sb.AppendLine("\n" + "]]>");
                    sb.Append("</SchemeResult>");

                    #region 备注
                    sb.AppendLine("<Remark>");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                    sb.AppendLine("\n" + "]]>");
                    sb.AppendLine("</Remark>");
                    #endregion

                    sb.AppendLine("<Operation>");
                    sb.AppendLine("<![CDATA[\n ");
                    // The operation cell is filled only while the plan is 待盘点 and stays empty in
                    // other statuses. Counted rows get a 复盘 link and uncounted rows a 盘点 link;
                    // both call Inventory.DetailNew with the row ID and ODID.
                    if (SchemeStatus == (int)WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus.待盘点)
                    {
                        if (IsInventory == 1)
                        {
                            // The same 领用品 rule that disables the checkbox marks the link disabled
                            // for rows that were not added by hand.
                            if (PublicFuction.CNullToInt64(dr["MaterialType"]) == (int)WyglClass.StoreHouseNew.Entity.Enums.MaterialType.领用品 && PublicFuction.CNullToInt64(dr["IsAddRow"]) != 1)
                            {
                                sb.AppendLine("<a disabled ='disabled' href='#' onclick=\"Inventory.DetailNew(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + (PublicFuction.CNullToInt64(dr["ODID"]) + ")\">复盘</a>"));
                            }
                            else
                            {
                                sb.AppendLine("<a href='#' onclick=\"Inventory.DetailNew(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + (PublicFuction.CNullToInt64(dr["ODID"]) + ")\">复盘</a>"));
                            }
                        }
                        else
                        {
                            if (PublicFuction.CNullToInt64(dr["MaterialType"]) == (int)WyglClass.StoreHouseNew.Entity.Enums.MaterialType.领用品 && PublicFuction.CNullToInt64(dr["IsAddRow"]) != 1)
                            {
                                sb.AppendLine("<a disabled ='disabled' href='#' onclick=\"Inventory.DetailNew(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + (PublicFuction.CNullToInt64(dr["ODID"]) + ")\">盘点</a>"));
                            }
                            else
                            {
                                sb.AppendLine("<a  href='#' onclick=\"Inventory.DetailNew(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + (PublicFuction.CNullToInt64(dr["ODID"]) + ")\">盘点</a>"));
                            }
                        }
                    }
                    sb.AppendLine(" \n" + "]]>");
                    sb.AppendLine("</Operation>");
                    sb.AppendLine("<ViewPhoto>");
                    sb.AppendLine("<![CDATA[\n ");
                    // A photo link is written only when FileID is greater than 1.
                    if (PublicFuction.CNullToInt64(dr["FileID"]) > 1)
                    {
                        sb.AppendLine("<a href=\"/OfficeManagement/SystemManager/system/imgshow.aspx?fileid=" + PublicFuction.CNullToInt64(dr["FileID"])+ "&ParentDBPageUrl=/StoreHouseManagementNew/Common/ShowSelect/" + "\" target=\"_Blank\">查看图片</a>");
                    }
                    sb.AppendLine(" \n" + "]]>");
                    sb.AppendLine("</ViewPhoto>");

                    sb.Append("</Item>");
                }

                sb.Append("</TABLE>");

                // The whole markup is escaped with the JScript escape function so the client can
                // unescape it as one string.
                Result = Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            catch (Exception e)
            {
                // Exceptions are not rethrown; the client gets the escaped message in place of the
                // table.
                Result = Microsoft.JScript.GlobalObject.escape(e.Message);
            }
            return Result;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string Save(long PlanDetailID, string Action, string DetailListJson)
        {
            // The client sends the edited rows as a JSON array of InventoryDetail entities.
            List<WyglClass.StoreHouseNew.Entity.InventoryDetail> InventoryDetailList = JsonConvert.DeserializeObject<List<WyglClass.StoreHouseNew.Entity.InventoryDetail>>(DetailListJson);

            // Action is passed through from the client; the outcome comes back as a ReturnCode
            // serialized to JSON.
            ReturnCode rs = new Inventory().UpdateInventoryDetail(PlanDetailID, Action, InventoryDetailList);

            return JsonConvert.SerializeObject(rs);
        }
        /// <summary>
        /// 判断是否存在盘盈盘亏资产
        /// </summary>
        /// <param name="PlanDetailID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public int IsExistsAdjuestAmount(long PlanDetailID)
        {
            // Passes the Inventory query result to the client unchanged.
            return new Inventory().IsExistsAdjuestAmount(PlanDetailID);
        }
        /// <summary>
        /// 生成非购置单据
        /// </summary>
        /// <param name="PlanDetailID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string SaveAdjuestBill(long PlanDetailID)
        {
            // Builds both bills in turn. A failure or empty result for the surplus bill does not
            // stop the shortage bill, and each line shows that bill's message: "无" when no rows
            // apply, the creation message on success, or the failure text.
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("盘盈入库单:" + SaveRKBill(PlanDetailID));
            sb.AppendLine("盘亏出库单:" + SaveCKBill(PlanDetailID));
            sb.AppendLine("请到非购置入库界面或领用管理界面发起审批!");

            return sb.ToString();
        }

        /// <summary>
        /// 生成盘盈入库单 
        /// </summary>
        /// <param name="PlanDetailID"></param>
        public string SaveRKBill(long PlanDetailID)
        {

            // "无" is the result when no surplus rows exist. Otherwise it is replaced by the
            // message AddBuyBillInStock writes through ref, or by the failure text.
            string msgInfo = "无";
            ReturnCode rc = new ReturnCode();

            DataTable OutDT = new Inventory().QueryPanYiAsset(PlanDetailID,null);

            if (OutDT.Rows.Count > 0)
            {
                AssetInOutStockBillE billE = new AssetInOutStockBillE();



                // Header data comes from the store house of the first row, so all rows go onto one
                // bill for that store house. The store house must exist, because its Rows[0] is
                // read directly.
                DataTable HouseInfoDT = new StoreHouse().QueryStoreHouseInfoById(PublicFuction.CNullToInt64(OutDT.Rows[0]["StoreHouseID"]), null);
                DataRow HouseInfoDR = HouseInfoDT.Rows[0];
                billE.CompanyId = PublicFuction.CNullToStr(HouseInfoDR["DepartmentID"]);
                billE.HouseId = PublicFuction.CNullToStr(HouseInfoDR["HouseId"]);

                billE.InOutStockDate = System.DateTime.Now.ToString("yyyy-MM-dd");

                // Starts at 0 and is raised to 1 in the loop as soon as any detail is a 固定资产.
                billE.IsContainFixedAsset = 0;

                billE.BusType = "9102";

                billE.StoreHouseId = PublicFuction.CNullToInt64(OutDT.Rows[0]["StoreHouseID"]);
                billE.HouseType = 1;
                
                List<AssetInOutStockBillDetailE> BillDetailList = new List<AssetInOutStockBillDetailE>();
                AssetInOutStockBillDetailE HouseBillDetailE;
                foreach (DataRow dr in OutDT.Rows)
                {
                    HouseBillDetailE = new AssetInOutStockBillDetailE();

                    HouseBillDetailE.MaterialID = PublicFuction.CNullToInt64(dr["MaterialID"]);
                    HouseBillDetailE.MaterialCode = PublicFuction.CNullToStr(dr["MaterialCode"]);
                    HouseBillDetailE.AssetClass = PublicFuction.CNullToInt(dr["AssetClass"]);
                    HouseBillDetailE.NCCode = PublicFuction.CNullToStr(dr["NCCode"]);
                    HouseBillDetailE.AssetCode = PublicFuction.CNullToStr(dr["AssetCode"]);
                    HouseBillDetailE.Brand = PublicFuction.CNullToStr(dr["Brand"]);
                    HouseBillDetailE.Spec = PublicFuction.CNullToStr(dr["Spec"]);
                    HouseBillDetailE.Model = PublicFuction.CNullToStr(dr["Model"]);
                    HouseBillDetailE.Unit = PublicFuction.CNullToStr(dr["MinUnitName"]);
                    // The surplus quantity is used as-is for Amount, MinUnitAmount and TotalMoney.
                    // For example, AdjustAmount 2 at StockPrice 10 gives a TotalMoney of 20.
                    HouseBillDetailE.Amount = PublicFuction.CNullToDec(dr["AdjustAmount"]);
                    HouseBillDetailE.Price = PublicFuction.CNullToDec(dr["StockPrice"]);

                    HouseBillDetailE.MinUnitAmount = PublicFuction.CNullToDec(dr["AdjustAmount"]);
                    HouseBillDetailE.StockPrice = PublicFuction.CNullToDec(dr["StockPrice"]);
                    HouseBillDetailE.UnitConvertRate = 0;
                    HouseBillDetailE.TotalMoney = PublicFuction.CNullToDec(dr["AdjustAmount"]) * PublicFuction.CNullToDec(dr["StockPrice"]);

                    HouseBillDetailE.Invoice = PublicFuction.CNullToStr(dr["Invoice"]);
                    HouseBillDetailE.Warranty = PublicFuction.CNullToStr(dr["Warranty"]);
                    HouseBillDetailE.WarrantyPeriod = PublicFuction.CNullToStr(dr["WarrantyPeriod"]);
                    HouseBillDetailE.ProductionDate = PublicFuction.CNullToStr(dr["ProductionDate"]);
                    // The in-stock bill sets the picture id and the source detail id to 0; the
                    // out-stock bill carries them from the row.
                    HouseBillDetailE.PicFileID = 0;
                    HouseBillDetailE.Remark = PublicFuction.CNullToStr(dr["IRemark"]);
                    HouseBillDetailE.FromDetailID = 0;

                    if (HouseBillDetailE.AssetClass == (int)WyglClass.StoreHouseNew.Entity.Enums.AssetClass.固定资产)
                    {
                        billE.IsContainFixedAsset = 1;
                    }
                    BillDetailList.Add(HouseBillDetailE);
                }
                // On a positive Code the message written through ref is kept as the result; any
                // other Code replaces it with the failure text.
                rc = new InOutStock().AddBuyBillInStock(billE, BillDetailList, ref msgInfo,null);
                if (rc.Code > 0)
                {
                    rc.Summary = msgInfo;
                }
                else
                {
                    msgInfo = "生成失败！";
                }
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "无盘盈资产,无需生成盘盈入库单";
            }
            return msgInfo;
        }

        /// <summary>
        /// 生成盘亏出库单
        /// </summary>
        /// <param name="PlanDetailID"></param>
        public string SaveCKBill(long PlanDetailID)
        {
            // "无" is the result when QueryPanKuiAsset returns no rows.
            string msgInfo = "无";
            ReturnCode rc = new ReturnCode();
            DataTable OutDT = new Inventory().QueryPanKuiAsset(PlanDetailID,null);

            if (OutDT.Rows.Count > 0)
            {
                AssetInOutStockBillE billE = new AssetInOutStockBillE();

                // As for the surplus bill, the first row's store house must exist. Its manager
                // name, user id and contacts also go onto the bill header.
                DataTable HouseInfoDT = new StoreHouse().QueryStoreHouseInfoById(PublicFuction.CNullToInt64(OutDT.Rows[0]["StoreHouseID"]), null);
                DataRow HouseInfoDR = HouseInfoDT.Rows[0];
                billE.CompanyId = PublicFuction.CNullToStr(HouseInfoDR["DepartmentID"]);
                billE.HouseId = PublicFuction.CNullToStr(HouseInfoDR["HouseId"]);
                billE.StockManager = PublicFuction.CNullToStr(HouseInfoDR["SHManageUserName"]);
                billE.StockManagerUserID = PublicFuction.CNullToStr(HouseInfoDR["SHManageUserID"]);
                billE.StockManagerContact = PublicFuction.CNullToStr(HouseInfoDR["Contacts"]);

                billE.InOutStockDate = System.DateTime.Now.ToString("yyyy-MM-dd");

                billE.IsContainFixedAsset = 0;
                // Applicant account, name and department come from SystemUsers.
                billE.ApplyUserAccount =SystemUsers.Account;
                billE.ApplyUserName = SystemUsers.UserName;
                billE.ApplyDeptId = SystemUsers.DepartmentID.ToString();

                billE.BusType = "9209";

                billE.StoreHouseId = PublicFuction.CNullToInt64(OutDT.Rows[0]["StoreHouseID"]);
                billE.HouseType = 1;
                // Unlike the surplus bill, this bill is tied back to the plan detail.
                billE.InventoryPlanDetailId = PlanDetailID;

                List<AssetInOutStockBillDetailE> BillDetailList = new List<AssetInOutStockBillDetailE>();
                AssetInOutStockBillDetailE HouseBillDetailE;
                foreach (DataRow dr in OutDT.Rows)
                {
                    HouseBillDetailE = new AssetInOutStockBillDetailE();

                    HouseBillDetailE.MaterialID = PublicFuction.CNullToInt64(dr["MaterialID"]);
                    HouseBillDetailE.MaterialCode = PublicFuction.CNullToStr(dr["MaterialCode"]);
                    HouseBillDetailE.AssetClass = PublicFuction.CNullToInt(dr["AssetClass"]);
                    HouseBillDetailE.NCCode = PublicFuction.CNullToStr(dr["NCCode"]);
                    HouseBillDetailE.AssetCode = PublicFuction.CNullToStr(dr["AssetCode"]);
                    HouseBillDetailE.Brand = PublicFuction.CNullToStr(dr["Brand"]);
                    HouseBillDetailE.Spec = PublicFuction.CNullToStr(dr["Spec"]);
                    HouseBillDetailE.Model = PublicFuction.CNullToStr(dr["Model"]);
                    HouseBillDetailE.Unit = PublicFuction.CNullToStr(dr["MinUnitName"]);
                    // Amount keeps the raw AdjustAmount, while MinUnitAmount and TotalMoney use
                    // its absolute value. For example, AdjustAmount -3 at StockPrice 10 gives an
                    // Amount of -3, a MinUnitAmount of 3 and a TotalMoney of 30.
                    HouseBillDetailE.Amount = PublicFuction.CNullToDec(dr["AdjustAmount"]);
                    HouseBillDetailE.Price = PublicFuction.CNullToDec(dr["StockPrice"]);

                    HouseBillDetailE.MinUnitAmount = Math.Abs(PublicFuction.CNullToDec(dr["AdjustAmount"]));
                    HouseBillDetailE.StockPrice = PublicFuction.CNullToDec(dr["StockPrice"]);
                    HouseBillDetailE.UnitConvertRate = 0;
                    HouseBillDetailE.TotalMoney = Math.Abs(PublicFuction.CNullToDec(dr["AdjustAmount"])) * PublicFuction.CNullToDec(dr["StockPrice"]);

                    HouseBillDetailE.Invoice = PublicFuction.CNullToStr(dr["Invoice"]);
                    HouseBillDetailE.Warranty = PublicFuction.CNullToStr(dr["Warranty"]);
                    HouseBillDetailE.WarrantyPeriod = PublicFuction.CNullToStr(dr["WarrantyPeriod"]);
                    HouseBillDetailE.ProductionDate = PublicFuction.CNullToStr(dr["ProductionDate"]);
                    HouseBillDetailE.PicFileID = PublicFuction.CNullToInt64(dr["PicFileID"]);
                    HouseBillDetailE.Remark = PublicFuction.CNullToStr(dr["IRemark"]);
                    // The row ID becomes FromDetailID, linking each out-stock detail to its
                    // inventory detail row.
                    HouseBillDetailE.FromDetailID = PublicFuction.CNullToInt64(dr["ID"]);


                    if (HouseBillDetailE.AssetClass == (int)WyglClass.StoreHouseNew.Entity.Enums.AssetClass.固定资产)
                    {
                        billE.IsContainFixedAsset = 1;
                    }
                    BillDetailList.Add(HouseBillDetailE);
                }

                // Same rule as the surplus bill: the ref message is kept on a positive Code and
                // replaced by the failure text otherwise.
                rc = new InOutStock().AddBillOutStock(billE, BillDetailList, ref msgInfo,null);
                if (rc.Code > 0)
                {
                    rc.Summary = msgInfo;
                }
                else
                {
                    msgInfo = "生成失败!";
                }
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "无盘亏资产,无需生成盘亏出库单";
            }
            return msgInfo;
        }

        /// <summary>
        /// 明细导出
        /// </summary>
        public void DoExport()
        {
            // Uses the same condition string format as the grid. Pages default to page 0 with
            // 10000 rows, so the export holds at most 10000 rows unless Condition sets its own
            // @pageSize.
            string strWhere = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable ht = PublicFunction.Str2HashTable(strWhere);
            if (!ht.ContainsKey("@pageNo"))
            {
                ht.Add("@pageNo", 0);
            }
            if (!ht.ContainsKey("@pageSize"))
            {
                ht.Add("@pageSize", 10000);
            }
            // @Action is dropped as in the grid. No status check or InventoryInitData call is made
            // here.
            ht.Remove("@Action");
            long recordCount = 0;
            DataTable dt = new Inventory().QueryInventoryDetail(ht, out recordCount);
           DataTable dtExcel = new DataTable();
            dtExcel.Columns.Add("序号");
            dtExcel.Columns.Add("资产分类编码");
            dtExcel.Columns.Add("资产名称");
            dtExcel.Columns.Add("品牌");
            dtExcel.Columns.Add("规格");
            dtExcel.Columns.Add("型号");
            dtExcel.Columns.Add("资产类别");
            dtExcel.Columns.Add("资产编码");
            dtExcel.Columns.Add("盘点录入人");
            dtExcel.Columns.Add("账存数量");
            dtExcel.Columns.Add("实际库存数量");
            dtExcel.Columns.Add("最小计量单位");
            dtExcel.Columns.Add("差异原因");
            dtExcel.Columns.Add("最小计量单位单价");
            dtExcel.Columns.Add("金额");
            dtExcel.Columns.Add("差异数量");
            dtExcel.Columns.Add("差异金额");
            dtExcel.Columns.Add("领用人");
            dtExcel.Columns.Add("资产状态");
            dtExcel.Columns.Add("使用位置");
            dtExcel.Columns.Add("盘盈/盘亏");
            dtExcel.Columns.Add("备注");
            DataRow dr;
            
            // The sequence number is 1-based, from i + 1.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = dt.Rows[i];
                DataRow drNew = dtExcel.NewRow();
                drNew["序号"] = i + 1;
                drNew["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                drNew["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                drNew["品牌"] = PublicFuction.CNullToStr(dr["Brand"]);//品牌
                drNew["规格"] = PublicFuction.CNullToStr(dr["Spec"]);
                drNew["型号"] = PublicFuction.CNullToStr(dr["Model"]);

                drNew["资产类别"] = PublicFuction.CNullToStr(dr["MaterialTypeName"]);
                drNew["资产编码"] = PublicFuction.CNullToStr(dr["AssetCode"]);
                drNew["盘点录入人"] = PublicFuction.CNullToStr(dr["UpdateUserName"]);
                // Book quantity is written as a decimal sum, while ActualAmount, AdjustAmount and
                // AdjuestBalance are copied as raw strings without four-decimal rounding.
                drNew["账存数量"] = PublicFuction.CNullToDec(dr["AccountAmount"]) + PublicFuction.CNullToDec(dr["UseAmount"]);
                drNew["实际库存数量"] = PublicFuction.CNullToStr(dr["ActualAmount"]);
                drNew["最小计量单位"] = PublicFuction.CNullToStr(dr["MinUnitName"]);
                drNew["差异原因"] = PublicFuction.CNullToStr(dr["DiffReason"]);
                drNew["最小计量单位单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["AccountPrice"]));

                // Amount uses the same formula as the grid: (AccountAmount + UseAmount) ×
                // AccountPrice, kept to four decimals.
                string Price = PublicFuction.KeepFourDec((PublicFuction.CNullToDec(dr["AccountAmount"]) + PublicFuction.CNullToDec(dr["UseAmount"])) * PublicFuction.CNullToDec(dr["AccountPrice"]));
                drNew["金额"] = Price;

                drNew["差异数量"] = PublicFuction.CNullToStr(dr["AdjustAmount"]);
                drNew["差异金额"] = PublicFuction.CNullToStr(dr["AdjuestBalance"]);
                drNew["领用人"] = PublicFuction.CNullToStr(dr["OBApplyUserName"]);
                drNew["资产状态"] = PublicFuction.CNullToStr(dr["AssetStatusName"]);
                drNew["使用位置"] = PublicFuction.CNullToStr(dr["ODUsePlace"]);
                
                string SchemeResult = string.Empty;
                int IsInventory = PublicFuction.CNullToInt(dr["IsInventory"]);
                // Same 盘盈, 盘亏, 盘实 and 未盘 classification as the grid, but without colour markup.
                if (IsInventory == 1)
                {
                    if (PublicFuction.CNullToDec(dr["AdjustAmount"]) > 0)
                    {
                        SchemeResult = "盘盈";
                    }
                    else if (PublicFuction.CNullToDec(dr["AdjustAmount"]) < 0)
                    {
                        SchemeResult = "盘亏";
                    }
                    else if (PublicFuction.CNullToDec(dr["AdjustAmount"]) == 0)
                    {
                        SchemeResult = "盘实";
                    }
                }
                else
                {
                    SchemeResult = "未盘";
                }

                drNew["盘盈/盘亏"] = SchemeResult;
                drNew["备注"] = PublicFuction.CNullToStr(dr["Remark"]);
                dtExcel.Rows.Add(drNew);

            }

            // The file name carries the current date in yyyy-MM-dd form.
            string filename = "盘点单(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")";

            // The table is formatted first and then passed with the file name to ToExcelFast.
            dt = new BelleRia.Tools.Excel().FormatData(dtExcel);
            new BelleRia.Tools.Excel().ToExcelFast(null, dt, filename);
        }


        #region SIGN块

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string GetInventoryPercent(long PlanDetailID)
        {
            // Fetches every detail row of the plan in one page of up to 1000000 rows, so the
            // counts cover the whole plan.
            Hashtable ht = new Hashtable();
            ht.Add("@pageNo", 0);
            ht.Add("@pageSize", 1000000);
            ht.Add("@ShowNone", 0);

            ht.Add("@PlanDetailID", PlanDetailID);

            long recordCount = 0;
            DataTable dt = new Inventory().QueryInventoryDetail(ht, out recordCount);

            decimal result = 0;

            decimal Total = dt.Rows.Count;
            // Rows whose IsInventory is not 1 count as not yet counted; HasTotal is the remainder.
            decimal NonTotal = dt.Select("IsInventory <> 1").Length;
            decimal HasTotal = Total - NonTotal;
            // A plan with no rows reports 100 percent.
            if (Total == 0)
            {
                result = 100;
            }
            else
            {
                // The percentage is rounded down. For example, 2 counted out of 3 gives 66.67,
                // reported as 66.
                result = Math.Floor((HasTotal / Total) * 100);
            }
            // Returns the percentage together with the three counts as JSON.
            return JsonConvert.SerializeObject(new { Percent = result, TotalCount = Total, NonTotal = NonTotal, HasTotal = HasTotal });
        }
        #endregion

        #region 结束盘点
        
        /// <summary>
        /// 结束盘点
        /// </summary>
        /// <param name="PlanDetailID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string CloseInventory(long PlanDetailID,string Action)
        {
            // Ending the count is handled by Inventory.CloseInventory; the Action from the client
            // is passed along and the ReturnCode is sent back as JSON.
            ReturnCode rs = new Inventory().CloseInventory(PlanDetailID, Action);

            return JsonConvert.SerializeObject(rs);

        }
        #endregion
        #region 批量操作

        /// <summary>
        /// 批量盘点
        /// </summary>
        /// <param name="DetailListJson"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string BatchInventory(string DetailListJson)
        {
            // The selected rows arrive as a JSON array and are updated together by
            // Inventory.BatchInventory.
            List<WyglClass.StoreHouseNew.Entity.InventoryDetail> InventoryDetailList = JsonConvert.DeserializeObject<List<WyglClass.StoreHouseNew.Entity.InventoryDetail>>(DetailListJson);
            ReturnCode rs = new Inventory().BatchInventory(InventoryDetailList);
            return JsonConvert.SerializeObject(rs);
        }
        #endregion

        #region 追加资产
        /// <summary>
        /// 删除追加的资产
        /// </summary>
        /// <param name="DetailListJson"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string DeleteInventoryAsset(string DetailListJson)
        {
            // Deletes the appended asset rows listed in the JSON array and returns the ReturnCode
            // as JSON.
            List<WyglClass.StoreHouseNew.Entity.InventoryDetail> InventoryDetailList = JsonConvert.DeserializeObject<List<WyglClass.StoreHouseNew.Entity.InventoryDetail>>(DetailListJson);
            ReturnCode rs = new Inventory().DeleteInventoryAsset(InventoryDetailList);
            return JsonConvert.SerializeObject(rs);
        }

        /// <summary>
        /// 添加追加资产
        /// </summary>
        /// <param name="DetailListJson"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Required)]
        public string AddInventoryAsset(string DetailListJson)
        {
            // Appends the asset rows listed in the JSON array to the inventory and returns the
            // ReturnCode as JSON.
            List<WyglClass.StoreHouseNew.Entity.InventoryDetail> InventoryDetailList = JsonConvert.DeserializeObject<List<WyglClass.StoreHouseNew.Entity.InventoryDetail>>(DetailListJson);
            ReturnCode rs = new Inventory().AddInventoryAsset(InventoryDetailList);
            return JsonConvert.SerializeObject(rs);
        }
        #endregion
    }
}
