/*
 * Backs the detail page for a cross-group stock transfer bill. Page_Load registers the page for
 * AjaxPro calls, reads the bill ID and checks the modify permission, and runs InitForm only on the
 * first request. InitForm fills the form from the stored bill, or prefills a new bill with the
 * user's branch company, the user as applicant and a fresh file ID. A bill is read-only unless its
 * CheckStatus is 0 or 3. The client then calls GridDataBand to get the detail rows as an escaped
 * XML-like table, Save to post the bill and its details as JSON, and GetStoreHouseTypeID to look
 * up a storehouse type.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Microsoft.JScript;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;
using Newtonsoft.Json;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia.Ado;
using System.Text;
namespace WebRoot.StoreHouseManagement
{
    public partial class CrossGroupMoveStoreHouseDetail : BasePage
    {
        #region 参数

        /// <summary>
        /// Taken from the "ID" request value in Page_Load; InitForm loads a stored bill only when
        /// it is greater than 0, and otherwise treats the page as a new bill.
        /// </summary>
        public long CID = 0;//单据ID
        public string strHouseName = "";//仓库名称
        /// <summary>
        /// Set only from a loaded bill row, so it stays empty for a new bill, as does
        /// StoreHouseName.
        /// </summary>
        protected string StoreHouseID = "";  //+存放仓库ID
        protected string StoreHouseName = ""; //+存放仓库名称
        /// <summary>
        /// Starts as "0" and is replaced by the bill's HouseId when an existing bill is loaded, so
        /// for a new bill it stays "0".
        /// </summary>
        protected string strHouseId = "0";  //物资所属仓库 用于物品选择弹出框的仓库查询
        /// <summary>
        /// Becomes 1 only when InitForm finds a stored bill whose CheckStatus is neither 0 nor 3;
        /// new bills keep 0.
        /// </summary>
        protected int IsOnlyRead = 0; //单据状态只读
        /// <summary>
        /// Filled with the SystemFile edit list only when the loaded bill already has a FileID
        /// above 0; otherwise it stays empty.
        /// </summary>
        protected string FileList = "";

        #endregion

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack check, so registration happens on every request,
            // postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CrossGroupMoveStoreHouseDetail));//注册当前页面(这样子方法的标注才会生效)
            CID = PublicFuction.CNullToInt64(Request["ID"]); //单据ID
            // The same permission code is checked again inside Save, so hiding the button here is
            // not the only guard against saving.
            Authorization Authorizationinfo = new Authorization("30502030");
            if (!Authorizationinfo.Modify)
            {
                this.btnSave.Visible = false;
            }
            // InitForm runs only on the first load, so a postback does not overwrite the entered
            // values with the stored bill.
            if (!IsPostBack)
            {
                InitForm();
            }
        }

        #endregion

        #region 初始化表单

        /// <summary>
        /// Fills the form from either the stored bill or defaults for a new one, then locks the
        /// inputs when the bill's status forbids editing. CanEdit starts true, so a new bill, or an
        /// ID that finds no row, stays editable.
        /// </summary>
        void InitForm()
        {
            bool CanEdit = true;
            long FileID = 0;
            if (CID > 0)
            {
                // Only the first returned row is used; if the query returns no rows, every field
                // keeps its default and the page stays editable.
                var dt = new WyglClass.StoreHouseNew.InOutStock().CrossGroupQueryBillInfo(CID);
                if (dt.Rows.Count > 0)
                {
                    var dr = dt.Rows[0];
                    Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    OutDeptId.Value = PublicFuction.CNullToStr(dr["OutDeptId"]);
                    OutDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    StoreHouseID = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    Remark.Text = PublicFuction.CNullToStr(dr["Remark"]);
                    OutDeptCheckName.Value = PublicFuction.CNullToStr(dr["OutDeptCheckName"]);
                    OutDeptCheckAccount.Value = PublicFuction.CNullToStr(dr["OutDeptCheckAccount"]);
                    // 0 selects MoveOutHouse_0; any other value selects MoveOutHouse_1. For
                    // example, 2 ticks _1. The two InvoiceBelongHouse radios below follow the same
                    // rule.
                    if (PublicFuction.CNullToInt(dr["MoveOutHouse"]) == 0)
                    {
                        MoveOutHouse_0.Checked = true;
                        MoveOutHouse_1.Checked = false;
                    }
                    else
                    {
                        MoveOutHouse_0.Checked = false;
                        MoveOutHouse_1.Checked = true;
                    }
                    if (PublicFuction.CNullToInt(dr["InvoiceBelongHouse"]) == 0)
                    {
                        InvoiceBelongHouse_0.Checked = true;
                        InvoiceBelongHouse_1.Checked = false;
                    }
                    else
                    {
                        InvoiceBelongHouse_0.Checked = false;
                        InvoiceBelongHouse_1.Checked = true;
                    }
                    // A bill with no file yet (FileID 0 or less) gets a new ID from SystemFile,
                    // like a new bill does, so hidFileID always holds an ID above the empty case.
                    FileID = PublicFuction.CNullToInt64(dr["FileID"]);
                    if (FileID > 0)
                    {
                        FileList = new SystemFile().GetEditList(FileID);
                    }
                    else
                    {
                        FileID = new SystemFile().getFileId();
                    }
                    hidFileID.Value = FileID.ToString();
                    // Copies the same HouseId already put in hidHouseId, which gives the item
                    // picker the bill's warehouse.
                    strHouseId = PublicFuction.CNullToStr(dr["HouseId"]);

                    InGroupName.Value = PublicFuction.CNullToStr(dr["InGroupName"]);
                    InCompanyName.Value = PublicFuction.CNullToStr(dr["InCompanyName"]);
                    InHouseName.Value = PublicFuction.CNullToStr(dr["InHouseName"]);
                    InDeptName.Value = PublicFuction.CNullToStr(dr["InDeptName"]);
                    InDeptCheckName.Value = PublicFuction.CNullToStr(dr["InDeptCheckName"]);
                    InDeptCheckAccount.Value = PublicFuction.CNullToStr(dr["InDeptCheckAccount"]);
                    InReason.Text = PublicFuction.CNullToStr(dr["InReason"]);
                    ApplyUserName.Value = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    ApplyUserAccount.Value = PublicFuction.CNullToStr(dr["ApplyUserAccount"]);
                    FinancialName.Value = PublicFuction.CNullToStr(dr["FinancialName"]);
                    FinancialAccount.Value = PublicFuction.CNullToStr(dr["FinancialAccount"]);
                    InDeptAssetManager.Value = PublicFuction.CNullToStr(dr["InDeptAssetManager"]);
                    InDeptAssetManagerAccount.Value = PublicFuction.CNullToStr(dr["InDeptAssetManagerAccount"]);
                    InDeptChargePersonName.Value = PublicFuction.CNullToStr(dr["InDeptChargePersonName"]);
                    InDeptChargePerson.Value = PublicFuction.CNullToStr(dr["InDeptChargePerson"]);
                    OutDeptChargePersonName.Value = PublicFuction.CNullToStr(dr["OutDeptChargePersonName"]);
                    OutDeptChargePerson.Value = PublicFuction.CNullToStr(dr["OutDeptChargePerson"]);
                    InDeptFixManageName.Value = PublicFuction.CNullToStr(dr["InDeptFixManageName"]);
                    InDeptFixManage.Value = PublicFuction.CNullToStr(dr["InDeptFixManage"]);
                    OutDeptFixManageName.Value = PublicFuction.CNullToStr(dr["OutDeptFixManageName"]);
                    OutDeptFixManage.Value = PublicFuction.CNullToStr(dr["OutDeptFixManage"]);
                    InDeptHeadPersonName.Value = PublicFuction.CNullToStr(dr["InDeptHeadPersonName"]);
                    InDeptHeadPerson.Value = PublicFuction.CNullToStr(dr["InDeptHeadPerson"]);
                    OutDeptHeadPersonName.Value = PublicFuction.CNullToStr(dr["OutDeptHeadPersonName"]);
                    OutDeptHeadPerson.Value = PublicFuction.CNullToStr(dr["OutDeptHeadPerson"]);
                    // The _1/_0 assignments are written in the opposite order here, but the
                    // mapping is the same: 0 ticks the _0 radio and any other value ticks _1.
                    if (PublicFuction.CNullToInt(dr["IsContainFixedAsset"]) == 0)
                    {
                        IsContainFixedAsset_1.Checked = false;
                        IsContainFixedAsset_0.Checked = true;
                    }
                    else
                    {
                        IsContainFixedAsset_1.Checked = true;
                        IsContainFixedAsset_0.Checked = false;
                    }
                    if (PublicFuction.CNullToInt(dr["IsContainFinancialAccountAsset"]) == 0)
                    {
                        IsContainFinancialAccountAsset_1.Checked = false;
                        IsContainFinancialAccountAsset_0.Checked = true;
                    }
                    else
                    {
                        IsContainFinancialAccountAsset_1.Checked = true;
                        IsContainFinancialAccountAsset_0.Checked = false;
                    }
                    // Only status 0 or 3 leaves the bill editable. For example, 1 or 2 sets
                    // CanEdit to false and IsOnlyRead to 1. GridDataBand applies the same rule on
                    // its own query.
                    var CheckStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    if (CheckStatus != 0 && CheckStatus != 3)
                    {
                        CanEdit = false;
                        IsOnlyRead = 1;//查看状态 隐藏移除功能
                    }
                    
                }
            }
            else
            {

                // For a new bill the company defaults to the branch company of the current user's
                // department; if the query finds no row, the company fields stay empty.
                var dtBranchCompany = AssetBuy.QueryBranchCompany(SystemUsers.DepartmentID.ToString());
                if (dtBranchCompany.Rows.Count > 0)
                {
                    var drBranchCompany = dtBranchCompany.Rows[0];
                    CompanyName.Value = PublicFuction.CNullToStr(drBranchCompany["DepartmentName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(drBranchCompany["DepartmentID"]);
                }
                // A new file ID is fetched on every first load of a new bill and kept in
                // hidFileID.
                FileID = new SystemFile().getFileId();
                hidFileID.Value = FileID.ToString();

                // The applicant defaults to the logged-in user's account and name.
                ApplyUserAccount.Value = SystemUsers.Account;
                ApplyUserName.Value = SystemUsers.UserName;
            }
            // Hides the save button and the RowOper row and adds the HTML disabled attribute to
            // the inputs. This happens only for a stored bill in a locked status.
            if (!CanEdit)
            {
                btnSave.Visible = false;
                CompanyName.Attributes.Add("disabled", "disabled");
                RowOper.Attributes.Add("style", "display:none");
                CompanyName.Attributes.Add("disabled", "disabled");
                HouseName.Attributes.Add("disabled", "disabled");
                OutDeptName.Attributes.Add("disabled", "disabled");
                Remark.Attributes.Add("disabled", "disabled");
                OutDeptCheckName.Attributes.Add("disabled", "disabled");
                InGroupName.Attributes.Add("disabled", "disabled");
                InCompanyName.Attributes.Add("disabled", "disabled");
                InHouseName.Attributes.Add("disabled", "disabled");
                InDeptName.Attributes.Add("disabled", "disabled");
                InDeptCheckName.Attributes.Add("disabled", "disabled");
                InReason.Attributes.Add("disabled", "disabled");
                FinancialName.Attributes.Add("disabled", "disabled");
                InDeptAssetManager.Attributes.Add("disabled", "disabled");
                InDeptChargePersonName.Attributes.Add("disabled", "disabled");
                InDeptFixManageName.Attributes.Add("disabled", "disabled");
                OutDeptChargePersonName.Attributes.Add("disabled", "disabled");
                OutDeptFixManageName.Attributes.Add("disabled", "disabled");
                InDeptHeadPersonName.Attributes.Add("disabled", "disabled");
                OutDeptHeadPersonName.Attributes.Add("disabled", "disabled");
                
            }
        }

        #endregion

        #region AJAX 方法

        /// <summary>
        /// 加载跨集团调拨单明细
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            // The bill ID arrives as the Condition string; 0 returns an empty string, the same
            // result as a bill with no detail rows.
            long billID = PublicFuction.CNullToInt64(Condition);//单据ID
            if (billID == 0) return "";
            bool CanEdit = true;
            // If this status query returns no row, CanEdit stays true and the amount and remark
            // cells are rendered as inputs.
            var dt = new WyglClass.StoreHouseNew.InOutStock().CrossGroupQueryBuyOutStockBillInfo(billID);
            if (dt.Rows.Count > 0)
            {
                var CheckStatus = PublicFuction.CNullToInt(dt.Rows[0]["CheckStatus"]);
                if (CheckStatus != 0 && CheckStatus != 3) CanEdit = false;
            }

            // The whole detail list goes back as a single page: Count and PageSize both equal the
            // row count and CurrentPage is 0. For example, 5 rows give Count 5 and PageSize 5.
            var outStockDt = new WyglClass.StoreHouseNew.InOutStock().CrossGroupQueryBuyInStockDetailInfo(billID);
            if (outStockDt.Rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<TABLE>");
                sb.Append("<Count>" + outStockDt.Rows.Count.ToString() + "</Count>");
                sb.Append("<PageSize>" + outStockDt.Rows.Count.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>0</CurrentPage>");
                // Each detail row becomes one Item. Element IDs are 1-based: the third row (i = 2)
                // gets TD_Amount_3 and TD_Remark_3.
                for (int i = 0; i < outStockDt.Rows.Count; i++)
                {
                    var dr = outStockDt.Rows[i];

                    string TD_Amount = "TD_Amount_" + (i + 1);
                    string TD_Brand = "TD_Brand_" + (i + 1);
                    string TD_Spec = "TD_Spec_" + (i + 1);
                    string TD_Model = "TD_Model_" + (i + 1);
                    string TD_Remark = "TD_Remark_" + (i + 1);

                    sb.Append("<Item>");
                    sb.Append("<ID>");
                    // The checkbox value carries the detail row's ID, and every row's checkbox
                    // shares the name CID.
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + PublicFuction.CNullToStr(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0);background:null);\">");
                    sb.Append("\n]]></ID>");
                    sb.Append("<OrderNum class='OrderNum'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(i + 1);
                    sb.Append("\n]]>");
                    sb.Append("</OrderNum>");
                    #region MaterialCode
                    sb.Append("<MaterialCode class='MaterialCode'>");
                    sb.Append("<![CDATA[\n ");
                    // Free-text fields such as code, name, brand, spec and model are HTML-encoded
                    // before they go into the CDATA block.
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialCode>");
                    #endregion
                    #region MaterialID 
                    // The material ID travels in a cell flagged display='none' next to the visible
                    // code and name; the class ID further down is paired with the class name the
                    // same way.
                    sb.Append("<MaterialID class='MaterialID' display='none'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["MaterialID"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialID>");
                    #endregion
                    #region MaterialName
                    sb.Append("<MaterialName class='MaterialName'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialName>");
                    #endregion

                    #region Brand
                    sb.Append("<Brand class='Brand'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])));
                    sb.Append("\n]]>");
                    sb.Append("</Brand>");
                    #endregion
                    #region Spec
                    sb.Append("<Spec class='Spec'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])));
                    sb.Append("\n]]>");
                    sb.Append("</Spec>");
                    #endregion
                    #region Model
                    sb.Append("<Model class='Model'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])));
                    sb.Append("\n]]>");
                    sb.Append("</Model>");
                    #endregion
                    #region MaterialClassName 
                    sb.Append("<MaterialClass class='MaterialClass'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["AssetClassName"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialClass>");
                    #endregion
                    #region MaterialClassID 
                    sb.Append("<MaterialClassID class='MaterialClassID' display='none'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["AssetClass"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialClassID>");
                    #endregion
                    #region Amount
                    // In an editable bill the amount is an input that starts with MinUnitAmount
                    // cut to four decimals and is checked on key-up and blur. In a locked bill the
                    // same value is written as plain text.
                    if (CanEdit)
                    {
                        sb.Append("<Amount>");
                        sb.Append("<![CDATA[\n ");
                        sb.Append("<input name='Amount' type='text' class='Amount' style='width:50px);' id='" + TD_Amount + "'  value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");
                    }
                    else
                    {
                        sb.Append("<Amount class='Amount'>");
                        sb.Append("<![CDATA[\n ");
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</Amount>");
                    #endregion
                    #region MinUnitName
                    sb.Append("<MinUnitName class='MinUnitName'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["MinUnitName"]));
                    sb.Append("\n]]>");
                    sb.Append("</MinUnitName>");
                    #endregion
                    #region Price
                    sb.Append("<Price class='Price'>");
                    sb.Append("<![CDATA[\n ");
                    // Price, total money and stock amount all pass through KeepFourDec, the same
                    // four-decimal formatting as the amount.
                    sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                    sb.Append("\n]]>");
                    sb.Append("</Price>");
                    #endregion
                    #region TotalMoney
                    sb.Append("<TotalMoney class='TotalMoney'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                    sb.Append("\n]]>");
                    sb.Append("</TotalMoney>");
                    #endregion
                    #region RKDate
                    sb.Append("<RKDate class='RKDate'>");
                    sb.Append("<![CDATA[\n ");
                    // Requires a non-null RKDate: Convert.ToDateTime throws on DBNull. The date is
                    // written as yyyy-MM-dd.
                    sb.Append(System.Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd"));
                    sb.Append("\n]]>");
                    sb.Append("</RKDate>");
                    #endregion
                    #region AssetCode
                    sb.Append("<AssetCode class='AssetCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["AssetCode"]));
                    sb.Append("\n]]>");
                    sb.Append("</AssetCode>");
                    #endregion
                    #region NCCode
                    sb.Append("<NCCode class='NCCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["NCCode"]));
                    sb.Append("\n]]>");
                    sb.Append("</NCCode>");
                    #endregion
                    #region Invoice
                    sb.Append("<Invoice class='Invoice'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["Invoice"]));
                    sb.Append("\n]]>");
                    sb.Append("</Invoice>");
                    #endregion

                    #region InvoiceType
                    // InvoiceType "0" and "1" each map to a fixed label; any other value,
                    // including empty, leaves the cell blank.
                    string InvoiceTypeName = "";
                    if (PublicFuction.CNullToStr(dr["InvoiceType"]) == "0")
                    {
                        InvoiceTypeName = "物业";
                    }
                    if (PublicFuction.CNullToStr(dr["InvoiceType"]) == "1")
                    {
                        InvoiceTypeName = "地产";
                    }
                    // AppendLine is used here instead of Append, so the label ends up surrounded
                    // by line breaks inside its CDATA block.
                    sb.AppendLine("<InvoiceType class='InvoiceType'>");
                    sb.AppendLine("<![CDATA[\n");
                    sb.AppendLine(InvoiceTypeName);
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</InvoiceType>");
                    #endregion

                    #region StockAmount
                    sb.Append("<StockAmount class='StockAmount'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockAmount"])));
                    sb.Append("\n]]>");
                    sb.Append("</StockAmount>");
                    #endregion
                    #region Pic
                    // Every row gets an empty Pic cell.
                    sb.AppendLine("<Pic>");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</Pic>");
                    #endregion
                    #region Remark
                    sb.Append("<Remark>");
                    sb.Append("<![CDATA[\n ");
                    // Like the amount, the remark is an editable textarea only when CanEdit is
                    // true. Its text is HTML-encoded in both branches.
                    if (CanEdit)
                    {
                        sb.Append("<textarea type='text' class='Remark' style='width:120px);' id='" + TD_Remark + "'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])) + "</textarea>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</Remark>");
                    #endregion
                    #region FromDetailID
                    // Carries the row's FromDetailID in a cell flagged display='none'.
                    sb.Append("<FromDetialID display=\"none\" class='FromDetailID'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(dr["FromDetailID"]));
                    sb.Append("\n]]>");
                    sb.Append("</FromDetialID>");
                    #endregion
                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");
                // The assembled markup is passed through the JScript escape function, so the
                // client receives JavaScript-escape-encoded text rather than raw XML.
                return GlobalObject.escape(sb.ToString());
            }
            else return "";
        }

        #endregion

        /// <summary>
        /// Checks the modify permission again, because this AjaxPro method can be called even when
        /// the save button is hidden. Without that right it returns a ReturnCode with Code -1 as
        /// JSON. Otherwise it deserializes both JSON strings, passes them to
        /// SaveCrossGroupBillStock and returns that method's result as JSON. Malformed JSON makes
        /// JsonConvert throw, and the exception is not caught here.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Save(string BillJson,string DetailListJson)
        {
            if (!new Authorization("30502030").Modify)
            {
                ReturnCode deny = new ReturnCode();
                deny.Code = -1;
                deny.Summary = "没有修改权限";
                return JsonConvert.SerializeObject(deny);
            }
            AssetCrossGroupBillE Bill = JsonConvert.DeserializeObject<AssetCrossGroupBillE>(BillJson);
            List<AssetInOutStockBillDetailE> DetailList = JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(DetailListJson);
            var result = new InOutStock().SaveCrossGroupBillStock(Bill, DetailList);
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// Returns the StoreHouseTypeId of the first matching storehouse row, or 0 when the query
        /// returns null or no rows.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public int GetStoreHouseTypeID(long ID)
        {
            int result = 0;
            var dt = new StoreHouse().QueryStoreHouseInfoById(ID);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0]["StoreHouseTypeId"]);
            }
            return result;
        }


    }
}
