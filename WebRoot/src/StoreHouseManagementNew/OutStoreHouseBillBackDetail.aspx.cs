/*
 * Backs a page for creating or editing a return bill against outbound stock. On the first load,
 * Page_Load reads the bill and detail IDs from the query string. It then fills the header through
 * InitForm and copies house and company values from the first selected outbound detail row.
 * GridDataBand is called through AjaxPro and works only from its Condition string. It builds the
 * detail grid as escaped XML, with editable inputs for new or still-open bills and plain text
 * otherwise. Save turns the client's JSON into bill entities, passes them to SaveBackBillStock and
 * returns the result as JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using AjaxPro;
using BelleRia.Ado;
using BelleRia.Base;
using Microsoft.JScript;
using Newtonsoft.Json;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class OutStoreHouseBillBackDetail : BasePage
    {
        /// <summary>
        /// Bill being edited, taken from the CID query value; 0 means a new bill, and InitForm
        /// branches on it.
        /// </summary>
        public long CID = 0;
        /// <summary>
        /// Source bill ID: it first comes from FromBillID in the query string, then InitForm
        /// overwrites it with the stored FromBuyBillId when editing; InitFromCKBill reads it.
        /// </summary>
        public long FromID = 0;
        /// <summary>
        /// Selected outbound detail IDs, passed unchanged to QueryOutAssetDetailInfo.
        /// </summary>
        public string DetailIds = string.Empty;
        public string InFlag = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(OutStoreHouseBillBackDetail));
            // CID still holds its initial 0 here, because it is assigned only further down, so
            // DetailIds is read from the query string on every request.
            if (CID == 0)
            {
                // Prefixing with "" turns a missing query value into an empty string, so DetailIds
                // is never null.
                DetailIds = "" + Request.QueryString["DetailIds"];
            }
            if (!IsPostBack)
            {               
                // CID must be set before InitForm, which uses it to choose between loading a saved
                // bill and starting a new one.
                CID = PublicFuction.CNullToInt64(Request.QueryString["CID"]);
                FromID = PublicFuction.CNullToInt64(Request.QueryString["FromBillID"]);
                // Runs before the detail query below; in edit mode it can replace FromID with the
                // value stored on the bill.
                InitForm();
                // Both the null check and the row count guard the reads below.
                DataTable dt = new InOutStock().QueryOutAssetDetailInfo(DetailIds);
                if(dt !=null && dt.Rows.Count>0)
                {
                    // Only the first row is read, so HouseID, HouseName and CompanyID come from
                    // the first selected detail; other rows are not compared.
                    HouseID.Value = PublicFuction.CNullToStr(dt.Rows[0]["HouseID"]);
                    HouseName.Value = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    CompanyID.Value = PublicFuction.CNullToStr(dt.Rows[0]["CompanyID"]);
                }
            }
        }
        /// <summary>
        /// 初始化表头
        /// </summary>
        private void InitForm()
        {
            // Edit mode loads the saved header; new mode fills applicant and date from the
            // signed-in user.
            if (CID > 0)
            {
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                // If the bill is not found, the header fields keep their markup defaults.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    ApplyUserName.Value = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    ApplyUserAccount.Value = PublicFuction.CNullToStr(dr["ApplyUserAccount"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    InOutStockDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    // FromID takes the stored source bill ID, replacing the query value read in
                    // Page_Load.
                    FromID = PublicFuction.CNullToInt64(dr["FromBuyBillId"]);
                    BusType.Value = PublicFuction.CNullToStr(dr["BusType"]);
                    StockManager.Value = PublicFuction.CNullToStr(dr["StockManager"]);
                    StockManagerUserID.Value = PublicFuction.CNullToStr(dr["StockManagerUserID"]);
                    StoreHouseId.Value = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName.Value = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    btnSave.Value = "保存更改";
                    // CheckStatus 0 or 3 keeps Save visible; any other value hides it. For
                    // example, status 1 makes the bill read-only on this page.
                    int status = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    if (status != 0 && status != 3)
                    {
                        btnSave.Visible = false;
                    }
                    // A saved bill never offers the add-material link, whatever its status.
                    btnAddMaterial.Visible = false;
                }
            }
            else
            {
                //表头
                SubmitDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                ApplyUserAccount.Value = SystemUsers.Account;
                ApplyUserName.Value = SystemUsers.UserName;
                // The department is found from the user's account; if no row comes back, both
                // department fields stay empty.
                DataTable dt = new BelleRia.Ado.SystemDepartment().QueryByUserAccount(SystemUsers.Account);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                }
            }
        }
        /// <summary>
        /// 当新建单据时从主页的选择框带入关联单据详细信息
        /// </summary>
        private void InitFromCKBill()
        {
            //带过来或者编辑来的
            if (FromID > 0)
            {
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(FromID, null);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    FromBillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    FromBillID.Value = PublicFuction.CNullToStr(dr["ID"]);
                    BusType.Value = PublicFuction.CNullToStr(dr["BusType"]);
                    StockManager.Value = PublicFuction.CNullToStr(dr["StockManager"]);
                    StockManagerUserID.Value =PublicFuction.CNullToStr(dr["StockManagerUserID"]);
                    StoreHouseId.Value = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName.Value = PublicFuction.CNullToStr(dr["StoreHouseName"]);

                    // The outbound date shown is the source bill's InOutStockDate.
                    OutDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    OutDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    OutDeptID.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    // HouseID and CompanyID here replace any values Page_Load copied from the
                    // outbound detail rows.
                    HouseID.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    CompanyID.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                }
            }
        }
        /// <summary>
        /// 生成表体
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            //表格绑定
            string[] Conditions = Condition.Split('#');
            if (Conditions.Length > 1)
            {
                long BillID = PublicFuction.CNullToInt64(Conditions[0]);//统一的
                long FromID = PublicFuction.CNullToInt64(Conditions[1]);//旧的

                string AssessIDs = PublicFuction.CNullToStr(Conditions[2]);
                // flag marks whether a saved bill may still be edited; it stays true for a new
                // bill.
                bool flag = true;
                DataTable dt = new DataTable();
                if (BillID > 0)
                {
                    dt = new InOutStock().QueryBuyInStockBillInfo(BillID, null);
                    // Uses the same rule as InitForm: only status 0 or 3 keeps the grid inputs
                    // editable.
                    int status = PublicFuction.CNullToInt(dt.Rows[0]["CheckStatus"]);
                    if (status != 0 && status != 3)
                        flag = false;
                    // dt is replaced by the bill's detail rows, so the header row is used only for
                    // its status.
                    dt = new InOutStock().QueryBuyInStockDetailInfo(BillID, null);
                }
                else
                {
                    dt = new InOutStock().QueryOutAssetDetailInfo(AssessIDs);
                }
                //表头
                StringBuilder strXML = new StringBuilder();
                strXML.Append("<TABLE>");
                // Count and PageSize are both the row count and CurrentPage is 0, so the client
                // shows every row on a single page.
                strXML.Append("<Count>" + dt.Rows.Count + "</Count>");
                strXML.Append("<PageSize>" + dt.Rows.Count + "</PageSize>");
                strXML.Append("<CurrentPage>" + 0 + "</CurrentPage>");
                //表体
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // Element IDs use the 0-based index before i is incremented, while OrderNum
                    // shows the 1-based value after it. The first row gets TD_Amount_0 and order
                    // number 1.
                    string amountid = "TD_Amount_" + i;
                    string remarkid = "TD_Remark_" + i;
                    
                    string Amount = "",SourceAmount="", UnInAmount = "", Remark = "",DetailID="";
                    // There are three modes: a new bill gets empty inputs, an editable saved bill
                    // gets inputs prefilled with stored values, and a locked saved bill gets plain
                    // text.
                    if (BillID == 0)
                    {
                        Amount = "<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + amountid + "'   onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\" value=''/>";
                        SourceAmount = "";
                        // Unreturned quantity is the outbound amount minus what was already
                        // returned or compensated. For example, 10 − 3 − 2 gives 5, kept to four
                        // decimals.
                        UnInAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]) - PublicFuction.CNullToDec(dr["BackAmount"]) - PublicFuction.CNullToDec(dr["CompensationAmount"]));//未归还数量
                        Remark = "<textarea name='Remark' type='text' style='width:60px;' class='Remark' id='" + remarkid + "'></textarea>";
                        // For a new bill the row itself is the outbound detail, so its own ID
                        // becomes the source detail ID.
                        DetailID = PublicFuction.CNullToStr(dr["ID"]);
                    }
                    else if(flag)
                    {
                        // The stored amount is HTML-encoded before it goes into the value
                        // attribute, so quotes in the data cannot end the attribute early.
                        Amount = "<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + amountid + "'   onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\" value='" + HtmlText(dr["MinUnitAmount"]) + "'/>";
                        SourceAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]));//总额
                        UnInAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["BuyUnInStockAmount"]));//未入数量
                        Remark = "<textarea name='Remark' type='text' style='width:60px;' class='Remark' id='" + remarkid + "'>" + HtmlText(dr["Remark"]) + "</textarea>";
                        // A saved return-detail row points back to its outbound detail through
                        // FromDetailID, so the client receives a source detail ID in every mode.
                        DetailID = PublicFuction.CNullToStr(dr["FromDetailID"]);
                    }
                    else
                    {
                        // Read-only amounts are formatted to four decimals instead of being put in
                        // an input.
                        Amount = "" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]));
                        SourceAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]));//总额
                        UnInAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["BuyUnInStockAmount"]));//未入数量
                        Remark = HtmlText(dr["Remark"]);
                        DetailID = PublicFuction.CNullToStr(dr["FromDetailID"]);
                    }
                    i++;
                    strXML.AppendLine("<Item>");
                    strXML.AppendLine("<ID>");
                    // Every database value in the grid is HTML-encoded inside CDATA, so data
                    // containing markup is shown as text rather than parsed as tags.
                    strXML.AppendLine("<![CDATA[\n<input type=checkbox value='" + HtmlText(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    strXML.AppendLine("\n]]></ID>");
                    strXML.AppendLine("<OrderNum class='OrderNum'>");
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(i.ToString());
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</OrderNum>");
                    strXML.AppendLine("<MaterialCode class='MaterialCode'>");      //物资编码
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["MaterialCode"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</MaterialCode>");
                    strXML.AppendLine("<MaterialID class='MaterialID' display='none'>");
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["MaterialID"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</MaterialID>");
                    strXML.AppendLine("<MaterialName class='MaterialName'>");      //物资名称
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["MaterialName"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</MaterialName>");
                    strXML.AppendLine("<Brand class='Brand'>");                   //品牌
                    strXML.AppendLine("<![CDATA[\n");
                    strXML.AppendLine(HtmlText(dr["Brand"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</Brand>");
                    strXML.AppendLine("<Spec class='Spec'>");                      //规格
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["Spec"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</Spec>");
                    strXML.AppendLine("<Model class='Model'>");                    //型号
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["Model"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</Model>");
                    strXML.AppendLine("<AssetClass>");                    //归类
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["AssetClassName"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</AssetClass>");
                    strXML.Append("<MaterialClassID class='MaterialClassID' display='none'>");      
                    strXML.Append("<![CDATA[\n ");
                    strXML.Append(HtmlText(dr["AssetClass"]));
                    strXML.Append("\n]]>");
                    strXML.Append("</MaterialClassID>");
                    strXML.AppendLine("<MinUnitAmount class='MinUnitAmount'>");    //归还数量
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(Amount);
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</MinUnitAmount>");
                    strXML.AppendLine("<MinUnitName class='MinUnitName'>");        //归还单位
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["MinUnitName"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</MinUnitName>");
                    strXML.AppendLine("<StockPrice class='StockPrice'>");          //单价
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</StockPrice>");
                    strXML.AppendLine("<TotalMoney class='TotalMoney'>");            //总价
                    strXML.AppendLine("<![CDATA[\n");
                    strXML.AppendLine(SourceAmount);
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</TotalMoney>");
                    strXML.AppendLine("<AssetCode class='AssetCode'>");    //O2O资产编码
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["AssetCode"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</AssetCode>");
                    strXML.AppendLine("<NCCode class='NCCode'>");    //NC资产编码
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["NCCode"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</NCCode>");
                    // The unreturned column is visible only for AssetClass 2 or 3. Any other
                    // class, for example 1, first gets an empty BlankSpace cell and then a hidden
                    // UnBackAmount.
                    if (PublicFuction.CNullToInt(dr["AssetClass"]) == 2 || PublicFuction.CNullToInt(dr["AssetClass"]) == 3)//设备或者资产才显示
                    {                        
                        // Only the opening tag differs between the branches; the CDATA content and
                        // the closing tag below are shared.
                        strXML.AppendLine("<UnBackAmount class='UnBackAmount'>");
                    }
                    else
                    { 
                        strXML.AppendLine("<BlankSpace>");
                        strXML.AppendLine("<![CDATA[\n ");
                        strXML.AppendLine();
                        strXML.AppendLine("\n]]>");
                        strXML.AppendLine("</BlankSpace>");
                        strXML.AppendLine("<UnBackAmount class='UnBackAmount' display='none'>");
                    }
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(UnInAmount);
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</UnBackAmount>");
                    strXML.AppendLine("<StoreHouseName class='StoreHouseName'>");
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["StoreHouseName"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</StoreHouseName>");
                    strXML.AppendLine("<BillNo class='BillNo'>");
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["BillNo"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</BillNo>");
                    strXML.AppendLine("<RepairNo class='RepairNo'>");
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(HtmlText(dr["RepairNo"]));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</RepairNo>");
                    strXML.AppendLine("<Remark>");                      //备注
                    strXML.AppendLine("<![CDATA[\n ");
                    strXML.AppendLine(Remark);                         
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</Remark>");
                    strXML.AppendLine("<FromDetailID class='FromDetailID' display=\"none\">");                      //原单明细
                    strXML.AppendLine("<![CDATA[\n ");
                    // DetailID is already a string, so it is encoded directly rather than through
                    // HtmlText.
                    strXML.AppendLine(HttpUtility.HtmlEncode(DetailID));
                    strXML.AppendLine("\n]]>");
                    strXML.AppendLine("</FromDetailID>");
                    strXML.AppendLine("</Item>");
                }                
                strXML.Append("</TABLE>");
                // The finished XML is percent-encoded with JScript escape, so the client must
                // unescape it before parsing.
                return GlobalObject.escape(strXML.ToString());
            }
            // A Condition with fewer than two '#'-separated parts yields an empty string and no
            // grid.
            return "";
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string BillJson, string DetailListJson)
        {
            // The bill header and its detail list arrive as separate JSON strings and are
            // deserialized into the stock entity types.
            AssetInOutStockBillE Bill = JsonConvert.DeserializeObject<AssetInOutStockBillE>(BillJson);
            List<AssetInOutStockBillDetailE> BillDetailList = JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(DetailListJson);
            // Saving and any checks are left to SaveBackBillStock; its ReturnCode is sent back
            // unchanged as JSON.
            ReturnCode d = new InOutStock().SaveBackBillStock(Bill, BillDetailList);
            return JsonConvert.SerializeObject(d);
        }

        /// <summary>
        /// Converts the value with CNullToStr, then HTML-encodes it; every database field placed in
        /// the grid goes through here.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(PublicFuction.CNullToStr(value));
        }
    }
}
