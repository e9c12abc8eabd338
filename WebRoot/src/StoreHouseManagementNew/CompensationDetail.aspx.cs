/*
 * Drives the detail form for an asset compensation bill and its item grid. Page_Load reads the
 * bill id, inventory ids, store house id and house id from the request. It resolves the house from
 * the store house when one is given and hides saving without modify permission. On the first
 * request it calls InitForm, which fills the header either from a saved bill or from the current
 * user's defaults. The item grid is fetched afterwards through the AjaxPro method GridDataBand,
 * which returns an escaped XML-like table of HTML cells. Save turns the client's JSON back into
 * bill and detail entities and passes them to Compensation.SaveBill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BPM;
using BPM.Client;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;
using BelleRia.Base;
using BelleRia.Ado;
using AjaxPro;
using Newtonsoft.Json;

namespace WebRoot.StoreHouseManagementNew
{
    /// <summary>
    /// 固定资产报废、盘亏（报废出库单）
    /// </summary>
    public partial class CompensationDetail : BasePage
    {
        /// <summary>
        /// House id used by the form. Page_Load first sets it from the HouseID query value;
        /// getHouseNameByURLPara then overwrites it when a StoreHouseID is given, and InitForm
        /// overwrites it again with a saved bill's HouseId, so the last of these steps wins.
        /// </summary>
        public string HouseId = "0";
        /// <summary>
        /// 报废单ID
        /// </summary>
        public long CID = 0;

        /// <summary>
        /// 出库单id集合（逗号分隔）
        /// </summary>
        public string InventoryIDs =  "";

        /// <summary>
        /// House name set only by getHouseNameByURLPara from the ResName column; InitForm copies it
        /// into HouseName for new bills, so it stays empty when no StoreHouseID was passed or the
        /// lookup found no row.
        /// </summary>
        public string strHouseName = "";
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page and OutStoreHouseBillEnterpriseDetail with AjaxPro on every
            // request, postbacks included, so client script can call their AjaxMethod members such
            // as GridDataBand and Save.
            Utility.RegisterTypeForAjax(typeof(CompensationDetail));
            Utility.RegisterTypeForAjax(typeof(WebRoot.StoreHouseManagement.OutStoreHouseBillEnterpriseDetail));
            // ID and InventoryIDs go through the Request indexer, which looks in the query string,
            // form, cookies and server variables in turn; InitForm treats any CID not above zero
            // as a new bill.
            CID = PublicFuction.CNullToInt64(Request["ID"]);
            InventoryIDs = PublicFuction.CNullToStr(Request["InventoryIDs"]);
            // Unlike ID and InventoryIDs, StoreHouseID and HouseID are read from the query string
            // only.
            StoreHouseID = PublicFuction.CNullToStr(Request.QueryString["StoreHouseID"]);
            HouseId = PublicFuction.CNullToStr(Request.QueryString["HouseID"]);
            // The store house lookup runs only when StoreHouseID has text, and it replaces the
            // HouseId just read from the query string with the store house's own house id.
            if (!String.IsNullOrEmpty(PublicFuction.CNullToStr(Request.QueryString["StoreHouseID"])))
            {
                getHouseNameByURLPara(StoreHouseID);
            }
            // Only the Modify flag of this authorization object is checked here. Nothing later
            // makes btnSave visible again, and InitForm may hide it as well for a locked bill.
            BelleRia.Base.Authorization authUtility = new BelleRia.Base.Authorization("30502067");
            //判断是否有修改权限，如果有，就也要赋予保存的权限。
            if (!authUtility.Modify)
            {
                this.btnSave.Visible = false;
            }
            
            // InitForm fills controls only on the first request; on postbacks the posted values
            // and view state carry them, so refilling would overwrite what the user typed.
            if (!IsPostBack)
            {
                InitForm();
            }
        }
        /// <summary>
        /// Two branches fill the header. With CID above zero, row 0 of QueryCompensationInfo is
        /// copied into visible and hidden controls, an attachment group is ensured and editing is
        /// locked by CheckStatus. Otherwise defaults come from the current user and the URL lookup,
        /// and a new file id is allocated. If CID is positive but no row is returned, no control is
        /// filled, hidFileID stays unset and the form stays editable.
        /// </summary>
        private void InitForm()
        {
            long FileID = 0;
            bool CanEdit = true;
            if (CID > 0)
            {
                DataTable dtInfo = (new Compensation()).QueryCompensationInfo(CID, null);
                if (dtInfo.Rows.Count > 0)
                {
                    DataRow dr = dtInfo.Rows[0];

                    Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    KeyLock.Value = PublicFuction.CNullToStr(dr["KeyLock"]);
                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    // Replaces the URL-derived HouseId with the one stored on the bill, so a saved
                    // bill always shows its own house.
                    HouseId = PublicFuction.CNullToStr(dr["HouseId"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["ApplyDeptName"]);
                    hidApplyDeptId.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    ApplyUserName.Value = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    hidApplyUserID.Value = PublicFuction.CNullToStr(dr["ApplyUserID"]);
                    // Each 0/1 flag is shown as a pair of radio buttons: 0 checks the _0 button
                    // and any other value checks _1, so for example a stored 2 still checks
                    // IsContainFixedAsset_1.
                    if (PublicFuction.CNullToInt(dr["IsContainFixedAsset"]) == 0)
                    {
                        IsContainFixedAsset_1.Checked = false; IsContainFixedAsset_0.Checked = true;
                    }
                    else
                    {
                        IsContainFixedAsset_1.Checked = true; IsContainFixedAsset_0.Checked = false;
                    }

                    if (PublicFuction.CNullToInt(dr["IsContainFinanceAccountAsset"]) == 0)
                    {
                        IsContainFinanceAccountAsset_1.Checked = false; IsContainFinanceAccountAsset_0.Checked = true;
                    }
                    else
                    {
                        IsContainFinanceAccountAsset_1.Checked = true; IsContainFinanceAccountAsset_0.Checked = false;
                    }

                    if (PublicFuction.CNullToInt(dr["InvoiceType"]) == 0)
                    {
                        InvoiceType_1.Checked = false; InvoiceType_0.Checked = true;
                    }
                    else
                    {
                        InvoiceType_1.Checked = true; InvoiceType_0.Checked = false;
                    }
                    // The bill's own store house id and name replace whatever Page_Load or
                    // getHouseNameByURLPara set.
                    StoreHouseID = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    CompensatorUserName.Value = PublicFuction.CNullToStr(dr["CompensatorUserName"]);
                    hidCompensatorUserID.Value = PublicFuction.CNullToStr(dr["CompensatorUserID"]);
                    if (PublicFuction.CNullToInt(dr["HasEMSAccount"]) == 0)
                    {
                        HasEMSAccount_0.Checked = true;
                        HasEMSAccount_1.Checked = false;
                    }
                    else
                    {
                        HasEMSAccount_0.Checked = false;
                        HasEMSAccount_1.Checked = true;
                    }
                    CompensatorDeptName.Value = PublicFuction.CNullToStr(dr["CompensatorDeptName"]);
                    hidCompensatorDeptID.Value = PublicFuction.CNullToStr(dr["CompensatorDeptID"]);
                    CompensatorDeptManagerName.Value = PublicFuction.CNullToStr(dr["CompensatorDeptManagerName"]);
                    hidCompensatorDeptManagerAccount.Value = PublicFuction.CNullToStr(dr["CompensatorDeptManagerAccount"]);
                    // The stored way is converted to an int and then to text, so it must equal one
                    // of the drop-down's item values to be selected.
                    dCompensationWay.SelectedValue = PublicFuction.CNullToInt(dr["CompensationWay"]).ToString();
                    SalarySpecialistName.Value = PublicFuction.CNullToStr(dr["SalarySpecialistName"]);
                    hidSalarySpecialistAccount.Value = PublicFuction.CNullToStr(dr["SalarySpecialistAccount"]);
                    FinanceDeptAssetACCTName.Value = PublicFuction.CNullToStr(dr["FinanceDeptAssetACCTName"]);
                    hidFinanceDeptAssetACCTAccount.Value = PublicFuction.CNullToStr(dr["FinanceDeptAssetACCTAccount"]);

                    // A bill with a file id gets its attachment list from GetEditList2 using that
                    // id and the bill's house id. A bill without one is given a fresh id from
                    // getFileId, stored in hidFileID, so files added from this page belong to the
                    // bill.
                    FileID = PublicFuction.CNullToInt64(dr["FileID"]);
                    hidFileID.Value = FileID.ToString();
                    if (FileID > 0)
                    {
                        FileList = (new SystemFile()).GetEditList2(FileID, PublicFuction.CNullToInt64(dr["HouseId"]));
                    }
                    else
                    {
                        FileID = (new SystemFile()).getFileId();
                        hidFileID.Value = FileID.ToString();
                    }

                    // Same 0 versus non-zero radio pairing as the other flags.
                    if (PublicFuction.CNullToInt(dr["HouseType"]) == 0)
                    {
                        HouseType_0.Checked = true;
                        HouseType_1.Checked = false;
                    }
                    else
                    {
                        HouseType_0.Checked = false;
                        HouseType_1.Checked = true;
                    }
                    ServiceCenterManagerName.Value = PublicFuction.CNullToStr(dr["ServiceCenterManagerName"]);
                    hidServiceCenterManagerAccount.Value = PublicFuction.CNullToStr(dr["ServiceCenterManagerAccount"]);
                    AreaMaintainerName.Value = PublicFuction.CNullToStr(dr["AreaMaintainerName"]);
                    hidAreaMaintainerAccount.Value = PublicFuction.CNullToStr(dr["AreaMaintainerAccount"]);
                    AreaLeaderName.Value = PublicFuction.CNullToStr(dr["AreaLeaderName"]);
                    hidAreaLeaderAccount.Value = PublicFuction.CNullToStr(dr["AreaLeaderAccount"]);
                    GroupLeaderName.Value = PublicFuction.CNullToStr(dr["GroupLeaderName"]);
                    hidGroupLeaderAccount.Value = PublicFuction.CNullToStr(dr["GroupLeaderAccount"]);
                    SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    CheckDate.Value = PublicFuction.CNullToDateString(dr["CheckDate"]);

                    // Any CheckStatus other than 0 or 3 locks the page: CanEdit becomes false and
                    // IsOnlyRead is set to 1. GridDataBand applies the same test to the item rows
                    // on its own, so both places must be changed together.
                    int CheckStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    if (CheckStatus != 0 && CheckStatus != 3)
                    {
                        CanEdit = false;
                        IsOnlyRead = 1;
                    }
                }
            }
            else
            {
                //填充申请公司
                DataTable dtDep = WyglClass.StoreHouseNew.AssetBuy.QueryBranchCompany(SystemUsers.DepartmentID.ToString());
                // Only the first returned row is used for the company; with no rows the company
                // fields stay empty.
                if (dtDep.Rows.Count > 0)
                {
                    DataRow dr = dtDep.Rows[0];
                    CompanyName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                }

                // For a new bill the house comes from the fields Page_Load set, either the store
                // house lookup or the raw HouseID query value.
                hidHouseId.Value = HouseId;
                HouseName.Value = strHouseName;

                //填充申请部门
                DataTable dtUser = (new SystemDepartment()).QueryByUserAccount(SystemUsers.Account);
                // Only the first department returned for the user's account fills the applying
                // department.
                if (dtUser.Rows.Count > 0)
                {
                    DataRow dr = dtUser.Rows[0];
                    hidApplyDeptId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                }

                // A new bill is always applied for by the signed-in user.
                hidApplyUserID.Value = SystemUsers.UserID.ToString();
                ApplyUserName.Value = SystemUsers.UserName;

                // Every new bill gets a fresh file id so uploads made before the first save can be
                // linked to it.
                FileID = (new SystemFile()).getFileId();
                hidFileID.Value = FileID.ToString();
            }

            // Locking hides Save and the RowOper element and disables only the Title input; the
            // other header inputs are not disabled here.
            if (!CanEdit)
            {
                btnSave.Visible = false;
                RowOper.Attributes.Add("style", "display:none");
                Title.Attributes.Add("disabled", "disabled");
            }
        }


        /// <summary>
        /// 表格数据绑定
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            // Condition has the form "billId#inventoryIds": "15#" loads the items of bill 15,
            // while "0#101,102" builds rows from inventory records 101 and 102. With no bill id
            // and no inventory ids the method returns an empty string. The local InventoryIDs
            // hides the page field of the same name.
            string ids = Condition;
            long ID =PublicFuction.CNullToInt64(ids.Split('#')[0]);
            string InventoryIDs = PublicFuction.CNullToStr(Condition.Split('#')[1]);
            if (ID == 0 && InventoryIDs.Length <= 0)
                return "";

            bool CanEdit = true;
            DataTable dt = new DataTable();
            // A saved bill reads its stored detail rows; otherwise QueryInventoryDeficitList is
            // given the current user id and the inventory id list as parameters.
            if (ID > 0)
            {
                dt = (new Compensation()).QueryCompensationDetailInfo(ID, null);
            }
            else
            {
                Hashtable htCondition = new Hashtable();
                htCondition.Add("@SearchUserID", SystemUsers.UserID);
                htCondition.Add("@InventoryIDs", InventoryIDs);
                long TotalCount = 0;
                dt = (new Inventory()).QueryInventoryDeficitList(htCondition, out TotalCount);
            }

            if (dt.Rows.Count > 0)
            {
                // Only saved bills can be locked, using CheckStatus from the first row with the
                // same 0-or-3 rule as InitForm; rows built from inventory records are always
                // editable.
                if (ID > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0]["CheckStatus"]) != 0 && PublicFuction.CNullToInt(dt.Rows[0]["CheckStatus"]) != 3)
                    {
                        CanEdit = false;
                    }
                }

                // Output is one TABLE element holding Count, PageSize and CurrentPage, then one
                // Item per row whose child elements carry class and display attributes and wrap
                // the cell's HTML in CDATA. Count and PageSize both equal the row count and
                // CurrentPage is 0, so every row arrives as a single page.
                StringBuilder sb = new StringBuilder();
                sb.Append("<TABLE>");
                sb.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
                sb.Append("<PageSize>" + dt.Rows.Count.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>0</CurrentPage>");

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    sb.Append(@"<Item>");

                    sb.Append("<ID>");
                    // The checkbox value is the row's ID; every row's checkbox is named CID and
                    // has the id CID.
                    sb.Append(@"<![CDATA[
<input type=checkbox value='" + PublicFuction.CNullToStr(dr["ID"]) + @"' ID=""CID"" name=""CID"" style=""border:0:padding:0);background:null);"">");
                    sb.Append(@"
]]></ID>");

                    sb.Append("<OrderNum class='OrderNum'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(i+1);
                    sb.Append(@"
]]>");
                    sb.Append("</OrderNum>");

                    sb.Append("<MaterialCode class='MaterialCode'>");
                    // Text columns from the database are HTML-encoded before they go into the
                    // CDATA; id columns such as MaterialID and AssetClass are appended as they
                    // are.
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])));
                    sb.Append(@"
]]>");
                    sb.Append("</MaterialCode>");

                    sb.Append("<MaterialID class='MaterialID' display='none'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["MaterialID"]));
                    sb.Append(@"
]]>");
                    sb.Append("</MaterialID>");

                    sb.Append("<MaterialName class='MaterialName'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                    sb.Append(@"
]]>");
                    sb.Append("</MaterialName>");

                    sb.Append("<Brand class='Brand'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])));
                    sb.Append(@"
]]>");
                    sb.Append("</Brand>");

                    sb.Append("<Spec class='Spec'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])));
                    sb.Append(@"
]]>");
                    sb.Append("</Spec>");

                    sb.Append("<Model class='Model'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])));
                    sb.Append(@"
]]>");
                    sb.Append("</Model>");

                    sb.Append("<MaterialClass class='MaterialClass'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetClassName"])));
                    sb.Append(@"
]]>");
                    sb.Append("</MaterialClass>");

                    sb.Append("<MaterialClassID class='MaterialClassID' display='none'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["AssetClass"]));
                    sb.Append(@"
]]>");
                    sb.Append("</MaterialClassID>");

                    sb.Append("<Amount class='Amount'>");
                    sb.Append(@"<![CDATA[
 ");
                    // An editable quantity is an input prefilled with LeftCompensationAmount for
                    // inventory rows or the stored Amount for saved rows; a locked bill shows the
                    // stored Amount as text. Both pass through KeepFourDec.
                    if (CanEdit)
                    {
                        if (InventoryIDs.Length > 0)
                        {
                            sb.Append("<input name='Amount' type='text' class='Amount' style='width:50px;' value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["LeftCompensationAmount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");
                        }
                        else
                        {
                            sb.Append("<input name='Amount' type='text' class='Amount' style='width:50px;' value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");
                        }
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])));
                    }
                    
                    sb.Append(@"
]]>");
                    sb.Append("</Amount>");

                    sb.Append("<MinUnitName class='MinUnitName'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])));
                    sb.Append(@"
]]>");
                    sb.Append("</MinUnitName>");

                    sb.Append("<Price class='Price'>");
                    sb.Append(@"<![CDATA[
 ");
                    // Inventory rows show the account price; saved rows show the stored Price.
                    if (InventoryIDs.Length > 0)
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["AccountPrice"])));
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])));
                    }
                    
                    sb.Append(@"
]]>");
                    sb.Append("</Price>");

                    sb.Append("<TotalMoney class='TotalMoney'>");
                    sb.Append(@"<![CDATA[
 ");
                    // For inventory rows the total is computed here as LeftCompensationAmount
                    // times AccountPrice, e.g. 2.5 × 100 = 250 before KeepFourDec; saved rows show
                    // the stored TotalMoney.
                    if (InventoryIDs.Length > 0)
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["LeftCompensationAmount"]) * PublicFuction.CNullToDec(dr["AccountPrice"])));
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                    }
                    
                    sb.Append(@"
]]>");
                    sb.Append("</TotalMoney>");

                    sb.Append("<AssetCode class='AssetCode'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCode"])));
                    sb.Append(@"
]]>");
                    sb.Append("</AssetCode>");

                    sb.Append("<NCCode class='NCCode'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["NCCode"])));
                    sb.Append(@"
]]>");
                    sb.Append("</NCCode>");

                    sb.Append("<StockAmount class='StockAmount'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["StockAmount"]));
                    sb.Append(@"
]]>");
                    sb.Append("</StockAmount>");

                    sb.Append("<BuyDate class='BuyDate'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToDateString(dr["BuyDate"]));
                    sb.Append(@"
]]>");
                    sb.Append("</BuyDate>");

                    sb.Append("<UseAgeLimit class='UseAgeLimit'>");
                    sb.Append(@"<![CDATA[
 ");
                    // Service life limit: new inventory rows get an empty input, saved editable
                    // rows are prefilled, and locked rows show the value followed by 月 only when
                    // it is above zero, so a stored 0 shows an empty cell.
                    if (CanEdit)
                    {
                        if (InventoryIDs.Length > 0)
                        {
                            sb.Append("<input name='UseAgeLimit' type='text' class='UseAgeLimit' style='width:50px;' value='' onkeyup='CheckNum(this)' />月");
                        }
                        else
                        {
                            sb.Append("<input name='UseAgeLimit' type='text' class='UseAgeLimit' style='width:50px;' value='" + PublicFuction.CNullToStr(dr["UseAgeLimit"]) + "' onkeyup='CheckNum(this)' />月");
                        }
                    }
                    else
                    {
                        sb.Append(PublicFuction.CNullToDec(dr["UseAgeLimit"]) > 0 ? PublicFuction.CNullToStr(dr["UseAgeLimit"]) + "月" : "");
                    }                    
                    sb.Append(@"
]]>");
                    sb.Append("</UseAgeLimit>");

                    sb.Append("<UsedAge class='UsedAge'>");
                    sb.Append(@"<![CDATA[
 ");
                    // Months used follows the same rules as the service life limit above.
                    if (CanEdit)
                    {
                        if (InventoryIDs.Length > 0)
                        {
                            sb.Append("<input name='UsedAge' type='text' class='UsedAge' style='width:50px;' value='' onkeyup='CheckNum(this)' />月");
                        }
                        else
                        {
                            sb.Append("<input name='UsedAge' type='text' class='UsedAge' style='width:50px;' value='" + PublicFuction.CNullToStr(dr["UsedAge"]) + "' onkeyup='CheckNum(this)' />月");
                        }
                    }
                    else
                    {
                        sb.Append(PublicFuction.CNullToDec(dr["UsedAge"]) > 0 ? PublicFuction.CNullToStr(dr["UsedAge"]) + "月" : "");
                    }
                    sb.Append(@"
]]>");
                    sb.Append("</UsedAge>");

                    sb.Append("<DepreciatedWorth class='DepreciatedWorth'>");
                    sb.Append(@"<![CDATA[
 ");
                    // Depreciated value: an empty input for inventory rows, a four-decimal prefill
                    // for saved rows, and plain four-decimal text when locked.
                    if (CanEdit)
                    {
                        if (InventoryIDs.Length > 0)
                        {
                            sb.Append("<input name='DepreciatedWorth' type='text' class='DepreciatedWorth' style='width:50px;' value='' onkeyup='CheckNumFour(this)' />");
                        }
                        else
                        {
                            sb.Append("<input name='DepreciatedWorth' type='text' class='DepreciatedWorth' style='width:50px;' value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["DepreciatedWorth"])) + "' onkeyup='CheckNumFour(this)' />");
                        }
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["DepreciatedWorth"])));
                    }
                    sb.Append(@"
]]>");
                    sb.Append("</DepreciatedWorth>");

                    sb.Append(@"<HasInsuranceClaims CLASS=""ColC""><![CDATA[
");
                    // A HasInsuranceClaims value of 0 is shown as 无 and any other value as 有; an
                    // editable row gets a select with the matching option preselected and a change
                    // handler.
                    if (!CanEdit)
                    {
                        sb.Append(PublicFuction.CNullToInt(dr["HasInsuranceClaims"]) == 0 ? "无" : "有");
                    }
                    else
                    {
                        if (PublicFuction.CNullToInt(dr["HasInsuranceClaims"]) == 0)
                        {
                            sb.Append("<select style=\"width:90%\" name=\"HasInsuranceClaims\" class=\"HasInsuranceClaims\" onchange=\"HasInsuranceClaimsChange(this)\"><option selected value='0'>无</option><option value='1'>有</option></select>");
                        }
                        else
                        {
                            sb.Append("<select style=\"width:90%\" name=\"HasInsuranceClaims\" class=\"HasInsuranceClaims\" onchange=\"HasInsuranceClaimsChange(this)\"><option value='0'>无</option><option selected value='1'>有</option></select>");
                        }
                    }
                    sb.Append(@"
]]></HasInsuranceClaims>");

                    // When the row has no insurance claim, the claim amount input starts with the
                    // disabled attribute; otherwise the attribute text is empty.
                    string InitDisabled = PublicFuction.CNullToInt(dr["HasInsuranceClaims"]) == 0 ? "disabled=\"disabled\"" : "";

                    sb.Append("<InsuranceClaimsBalance class='InsuranceClaimsBalance'>");
                    sb.Append(@"<![CDATA[
 ");
                    if (CanEdit)
                    {
                        // The three money inputs, claim amount, gap and penalty, call
                        // CountTotalCompensatorBalance on blur, so the client keeps the total cell
                        // in step after the server's initial value.
                        sb.Append("<input name='InsuranceClaimsBalance' type='text' class='InsuranceClaimsBalance' style='width:50px;' " + InitDisabled + " value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["InsuranceClaimsBalance"])) + "' onkeyup='CheckNumFour(this)' onblur=\"CountTotalCompensatorBalance(this)\"/>");
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["InsuranceClaimsBalance"])));
                    }
                    sb.Append(@"
]]>");
                    sb.Append("</InsuranceClaimsBalance>");

                    sb.Append("<CompensatorGap class='CompensatorGap'>");
                    sb.Append(@"<![CDATA[
 ");
                    if (CanEdit)
                    {
                        sb.Append("<input name='CompensatorGap' type='text' class='CompensatorGap' style='width:50px;' value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["CompensatorGap"])) + "' onkeyup='CheckNumFour(this)' onblur=\"CountTotalCompensatorBalance(this)\"/>");
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["CompensatorGap"])));
                    }
                    sb.Append(@"
]]>");
                    sb.Append("</CompensatorGap>");

                    sb.Append("<PunishBalance class='PunishBalance'>");
                    sb.Append(@"<![CDATA[
 ");
                    if (CanEdit)
                    {
                        sb.Append("<input name='PunishBalance' type='text' class='PunishBalance' style='width:50px;' value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["PunishBalance"])) + "' onkeyup='CheckNumFour(this)' onblur=\"CountTotalCompensatorBalance(this)\"/>");
                    }
                    else
                    {
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["PunishBalance"])));
                    }
                    sb.Append(@"
]]>");
                    sb.Append("</PunishBalance>");

                    sb.Append("<TotalCompensatorBalance class='TotalCompensatorBalance'>");
                    // The initial total is claim amount plus gap plus penalty, e.g. 100 + 20 + 5 =
                    // 125, formatted by KeepFourDec.
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["InsuranceClaimsBalance"]) + PublicFuction.CNullToDec(dr["CompensatorGap"]) + PublicFuction.CNullToDec(dr["PunishBalance"])));
                    sb.Append(@"
]]>");
                    sb.Append("</TotalCompensatorBalance>");

                    sb.Append("<Invoice class='Invoice'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Invoice"])));
                    sb.Append(@"
]]>");
                    sb.Append("</Invoice>");

                    sb.Append("<DrawUserID display=\"none\" class='DrawUserID'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["DrawUserID"]));
                    sb.Append(@"
]]>");
                    sb.Append("</DrawUserID>");

                    sb.Append("<DrawUserName class='DrawUserName'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["DrawUserName"])));
                    sb.Append(@"
]]>");
                    sb.Append("</DrawUserName>");

                    sb.Append("<CompensatorReason>");
                    sb.Append(@"<![CDATA[
 ");
                    if (CanEdit)
                    {
                        // The reason goes inside a single-quoted value attribute, so it is
                        // attribute-encoded; the locked view uses plain HTML encoding.
                        sb.Append("<input name='CompensatorReason' type='text' class='CompensatorReason' style='width:120px;' value='" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["CompensatorReason"])) + "' />");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["CompensatorReason"])));
                    }                                        
                    sb.Append(@"
]]>");
                    sb.Append("</CompensatorReason>");

                    sb.Append("<Remark>");
                    sb.Append(@"<![CDATA[
 ");
                    if (CanEdit)
                    {
                        // Remark is an empty textarea for inventory rows and holds the encoded
                        // stored remark for saved rows.
                        if (InventoryIDs.Length > 0)
                        {
                            sb.Append("<textarea type='text' class='Remark' style='width:120px;'></textarea>");
                        }
                        else
                        {
                            sb.Append("<textarea type='text' class='Remark' style='width:120px;'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])) + "</textarea>");
                        }
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                    }
                    sb.Append(@"
]]>");
                    sb.Append("</Remark>");

                    // RKDetailID, FromTypeID, InventoryDetailID and LeftAmount are marked display
                    // none and carry the row's source ids and remaining quantity to the client.
                    // LeftAmount is written with the decimal's default text rather than
                    // KeepFourDec.
                    sb.Append("<RKDetailID display=\"none\" class='RKDetailID'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["RKDetailID"]));
                    sb.Append(@"
]]>");
                    sb.Append("</RKDetailID>");

                    sb.Append("<FromTypeID display=\"none\" class='FromTypeID'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["FromTypeID"]));
                    sb.Append(@"
]]>");
                    sb.Append("</FromTypeID>");

                    sb.Append("<InventoryDetailID display=\"none\" class='InventoryDetailID'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToStr(dr["InventoryDetailID"]));
                    sb.Append(@"
]]>");
                    sb.Append("</InventoryDetailID>");

                    sb.Append("<LeftAmount display=\"none\" class='LeftAmount'>");
                    sb.Append(@"<![CDATA[
 ");sb.Append(PublicFuction.CNullToDec(dr["LeftAmount"]));
                    sb.Append(@"
]]>");
                    sb.Append("</LeftAmount>");

                    sb.Append(@"</Item>");
                }
                sb.Append(@"</TABLE>");

                // The whole string is encoded with JavaScript-style escape, so the client must
                // unescape it before parsing the table.
                return Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            else
            {
                // No rows gives the same empty string as an empty condition.
                return "";
            }
        }

        /// <summary>
        /// Converts the client's JSON into an AssetCompensationBillE and a list of
        /// AssetCompensationBillDetailE, matching by property name, so properties missing from the
        /// JSON keep their defaults. Checks and storage happen in Compensation.SaveBill; its
        /// ReturnCode is sent back as JSON.
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(string BillJson, string DetailListJson)
        {
            AssetCompensationBillE BillE = JsonConvert.DeserializeObject<AssetCompensationBillE>(BillJson);
            List<AssetCompensationBillDetailE> DetailList = JsonConvert.DeserializeObject<List<AssetCompensationBillDetailE>>(DetailListJson);

            ReturnCode rReturnCode = new Compensation().SaveBill(BillE, DetailList);

            return Newtonsoft.Json.JsonConvert.SerializeObject(rReturnCode);
        }
        /// <summary>
        /// Looks up a store house by id and, when a row comes back, sets HouseId, strHouseName from
        /// ResName, and StoreHouseName. The id is converted to Int64 before being put into the
        /// condition text, so "12" becomes " AND S.ID=12". With no row all three fields keep their
        /// earlier values.
        /// </summary>
        public  void getHouseNameByURLPara(string StoreHouseID)
        {
            StoreHouse m_StoreHouse = new StoreHouse();
            DataTable dtUser = m_StoreHouse.QueryStoreHouseByCondition(" AND S.ID=" + PublicFuction.CNullToInt64(StoreHouseID) + "");
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                HouseId = PublicFuction.CNullToStr(dtUser.Rows[0]["HouseId"]);
                strHouseName = PublicFuction.CNullToStr(dtUser.Rows[0]["ResName"]);
                StoreHouseName = PublicFuction.CNullToStr(dtUser.Rows[0]["StoreHouseName"]);
            }
        }
        /// <summary>
        /// Store house id set from the query string in Page_Load and replaced by the bill's own
        /// value in InitForm.
        /// </summary>
        protected string StoreHouseID = "";
        protected string StoreHouseName = "";
        /// <summary>
        /// Set to 1 by InitForm when CheckStatus locks the bill; stays 0 for new and editable
        /// bills.
        /// </summary>
        protected int IsOnlyRead = 0;
        /// <summary>
        /// Attachment list text from GetEditList2; empty for new bills and for saved bills that had
        /// no file id.
        /// </summary>
        protected string FileList = "";
    }
}
