/*
 * Backs the web form for one disposal bill: a header of people, dates, storehouse and asset flags,
 * plus a detail grid of items with quantities, prices, handling type and handling money. On the
 * first request, Page_Load reads the bill id (CID) and the source bill id (FromBillID) from the
 * query string into fields. InitForm then fills the header from the stored bill and finally calls
 * InitFromBFBill, which overwrites part of the header with the source bill's values. The grid,
 * saving and the storehouse-type lookup are exposed through AjaxPro as separate calls, and those
 * calls take everything they need as arguments. GridDataBand returns escaped XML, Save exchanges
 * JSON with InOutStock.SaveBFCLBillStock, and GetStoreHouseTypeID returns a single integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;
using Microsoft.JScript;
using AjaxPro;
using Newtonsoft.Json;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouse;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;
using WyglClass.Asset;
using WyglClass.Asset.Entity;

namespace WebRoot.StoreHouseManagement
{
    /// <summary>
    /// 报废处置详细页
    /// </summary>
    public class ScrapDisposalDetail : BasePage
    {
        /// <summary>
        /// Control fields matched by ID to the page's markup. Most visible text inputs are paired
        /// with a hidden input that carries the matching id or account, and InitForm fills both
        /// halves of each pair from the same data row.
        /// </summary>
        protected HtmlForm Form1;
        protected HtmlInputButton btnSave;
        protected Label lbl_Title;
        protected HtmlInputText Title;
        protected Label lbl_BillNo;
        protected HtmlInputText BillNo;
        protected Label Label3;
        protected HtmlInputText SubmitDate;
        protected Label lbl_OutDate;
        protected HtmlInputText InOutStockDate;
        protected Label lbl_ApplyDept;
        protected HtmlInputText ApplyDeptName;
        protected HtmlInputHidden ApplyDeptId;
        protected Label Label14;
        protected HtmlInputText FinancialName;
        protected HtmlInputHidden FinancialAccount;
        protected Label Label7;
        /// <summary>
        /// Holds the attachment group id for the bill. InitForm takes it from the stored bill's
        /// FileID when that is positive, and otherwise asks SystemFile for a new id, so uploads
        /// made on a new bill have an id to attach to.
        /// </summary>
        protected HtmlInputHidden hidFileID;
        protected HtmlGenericControl BtnUpLoad;
        protected Label Label5;
        protected HtmlInputText PropertyCenterManager;
        protected HtmlInputHidden PropertyCenterManagerAccount;
        protected Label Label4;
        protected HtmlInputText ReceptionTime;
        protected Label Label1;
        protected HtmlInputText FromBillNo;
        protected HtmlInputHidden FromBillID;
        protected Label lbl_StoreHouseId;
        protected HtmlInputText StoreHouseName;
        protected HtmlInputHidden StoreHouseId;
        /// <summary>
        /// Filled only from the stored bill's StoreHouseTypeId column. InitFromBFBill does not
        /// touch it, so a bill opened only with a source id leaves it empty.
        /// </summary>
        protected HtmlInputHidden hidStoreHouseTypeId;
        protected Label Label2;
        /// <summary>
        /// Each _0/_1 radio pair mirrors an integer column. InitForm and InitFromBFBill check _0
        /// when the column converts to 0 and _1 for any other value, including negatives.
        /// </summary>
        protected HtmlInputRadioButton AssetBelong_1;
        protected HtmlInputRadioButton AssetBelong_0;
        protected Label Label6;
        protected HtmlInputText BuyerName;
        protected HtmlInputHidden BuyerAccount;
        protected Label Label9;
        protected HtmlInputText txtPropertyManagementLeaderName;
        protected HtmlInputHidden hidPropertyManagementLeader;
        protected Label lbl_IsContainFinancialAccountAsset;
        protected HtmlInputRadioButton IsContainFinancialAccountAsset_1;
        protected HtmlInputRadioButton IsContainFinancialAccountAsset_0;
        protected Label lbl_DepartmentID;
        protected HtmlInputText CompanyName;
        protected HtmlInputHidden hidCompanyId;
        protected Label lbl_House;
        protected HtmlInputText HouseName;
        protected HtmlInputHidden hidHouseId;
        protected Label lbl_HouseType;
        protected HtmlInputRadioButton HouseType_0;
        protected HtmlInputRadioButton HouseType_1;
        protected Label lbl_IsContainFixedAsset;
        protected HtmlInputRadioButton IsContainFixedAsset_1;
        protected HtmlInputRadioButton IsContainFixedAsset_0;
        protected Label Label12;
        protected HtmlInputText TechName;
        protected HtmlInputHidden TechAccount;
        protected Label Label15;
        protected HtmlInputText ChiefAssetManager;
        protected HtmlInputHidden ChiefAssetManagerAccount;
        protected Label Labe20;
        protected HtmlInputText txtPropertyManagementName;
        protected HtmlInputHidden hidPropertyManagement;
        protected HtmlGenericControl btnGrid;
        protected HtmlGenericControl spnApplyBillId;
        protected HtmlGenericControl totalInfo;

        /// <summary>
        /// Id of the bill being shown, read from the CID query value on the first request. Values
        /// of zero or below are treated as a new bill. Like FromID, it is an instance field, so it
        /// is set only during the request that runs Page_Load.
        /// </summary>
        public long CID = 0;
        /// <summary>
        /// Id of the source bill named by the FromBillID query value. When positive, InitFromBFBill
        /// copies that bill's department, storehouse, company, house and flag values into the
        /// header.
        /// </summary>
        public long FromID = 0;
        /// <summary>
        /// Attachment list text returned by SystemFile.GetEditList. It is filled only when the
        /// stored bill already has a positive FileID, and stays empty for new bills.
        /// </summary>
        protected string FileList = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so the page's AjaxMethod
            // members stay callable from client script.
            Utility.RegisterTypeForAjax(typeof(ScrapDisposalDetail));
            // Initialization runs only on the first GET. Controls keep their posted values on
            // postback, so skipping the reload avoids overwriting what the user typed.
            if (!IsPostBack)
            {
                //表单单据ID
                CID = PublicFuction.CNullToInt64(Request.QueryString["CID"]);
                //来源单据ID
                FromID = PublicFuction.CNullToInt64(Request.QueryString["FromBillID"]);
                // InitForm depends on CID and FromID, so both must be assigned before this call.
                InitForm();
            }
        }

        
        //基本表单初始化
        private void InitForm()
        {
            // FID ends up as either the bill's existing attachment id or a freshly issued one, and
            // is then written to hidFileID.
            long FID = 0;
            if (CID > 0)
            {
                // The stored bill is read with the same query method that InitFromBFBill uses for
                // the source bill, and only the first returned row is used.
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                // If the id matches no row, no field is filled and hidFileID stays empty, but
                // InitFromBFBill still runs afterward.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    InOutStockDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    FinancialName.Value = PublicFuction.CNullToStr(dr["FinancialName"]);
                    FinancialAccount.Value = PublicFuction.CNullToStr(dr["FinancialAccount"]);
                    ReceptionTime.Value = PublicFuction.CNullToDateString(dr["ReceptionTime"]);
                    FromBillNo.Value = PublicFuction.CNullToStr(dr["FromBillNo"]);
                    // The hidden source id comes from the FromBuyBillId column, while the visible
                    // number comes from FromBillNo.
                    FromBillID.Value = PublicFuction.CNullToStr(dr["FromBuyBillId"]);
                    StoreHouseId.Value = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName.Value = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    // For example, an AssetBelong of 2 checks AssetBelong_1, just as 1 does. Only
                    // 0 selects AssetBelong_0.
                    if (PublicFuction.CNullToInt(dr["AssetBelong"]) == 0)
                    {
                        AssetBelong_0.Checked = true;
                        AssetBelong_1.Checked = false;
                    }
                    else
                    {
                        AssetBelong_0.Checked = false;
                        AssetBelong_1.Checked = true;
                    }
                    BuyerName.Value = PublicFuction.CNullToStr(dr["BuyerName"]);
                    BuyerAccount.Value = PublicFuction.CNullToStr(dr["BuyerAccount"]);
                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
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
                    // This follows the same 0/non-zero rule as the pairs above, with _1 set first
                    // here.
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

                    TechName.Value = PublicFuction.CNullToStr(dr["TechName"]);
                    TechAccount.Value = PublicFuction.CNullToStr(dr["TechAccount"]);
                    ChiefAssetManager.Value = PublicFuction.CNullToStr(dr["ChiefAssetManager"]);
                    ChiefAssetManagerAccount.Value = PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"]);
                    PropertyCenterManager.Value = PublicFuction.CNullToStr(dr["PropertyCenterManager"]);
                    PropertyCenterManagerAccount.Value = PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"]);

                    // A positive FileID means attachments already exist for this bill, and zero or
                    // below means none have been assigned yet.
                    FID = PublicFuction.CNullToInt64(dr["FileID"]);
                    if (FID > 0)
                    {//编辑时获取附件列表
                        // GetEditList receives the existing id, and its result is kept in FileList
                        // for the page to render.
                        FileList = new SystemFile().GetEditList(FID);
                    }
                    else
                    {
                        FID = new SystemFile().getFileId();
                    }
                    hidFileID.Value = FID.ToString();
                    // The caption changes only when an existing bill row was loaded. New bills
                    // keep the markup's caption.
                    btnSave.Value = "保存更改";

                    hidStoreHouseTypeId.Value = PublicFuction.CNullToStr(dr["StoreHouseTypeId"]);
                    txtPropertyManagementLeaderName.Value = PublicFuction.CNullToStr(dr["PropertyManagementLeaderName"]);
                    hidPropertyManagementLeader.Value = PublicFuction.CNullToStr(dr["PropertyManagementLeader"]);

                    txtPropertyManagementName.Value = PublicFuction.CNullToStr(dr["PropertyManagementName"]);
                    hidPropertyManagement.Value = PublicFuction.CNullToStr(dr["PropertyManagement"]);

                    // CheckStatus decides whether the bill can still be changed. Only the 未提交 and
                    // 审批不通过 states leave it open for editing.
                    int status = PublicFuction.CNullToInt(dr["CheckStatus"]);

                    if (status != (int)EnumStoreHouse.未提交
                        && status != (int)EnumStoreHouse.审批不通过)
                    {
                        // For any other status, the save button is removed from the output and
                        // five inputs get the disabled attribute. The other inputs keep their
                        // normal state, and GridDataBand applies its own status check to the
                        // detail rows.
                        btnSave.Visible = false;
                        Title.Attributes.Add("disabled", "disabled");
                        BuyerName.Attributes.Add("disabled", "disabled");
                        TechName.Attributes.Add("disabled", "disabled");
                        FinancialName.Attributes.Add("disabled", "disabled");
                        ChiefAssetManager.Attributes.Add("disabled", "disabled");                        
                    }

                }

            }
            else
            {
                // For a new bill, an attachment id is issued up front so uploads can be linked
                // before the first save.
                FID = new SystemFile().getFileId();
                hidFileID.Value = FID.ToString();
                // The query's source id is carried into the form's hidden field. This is the only
                // place a new bill gets it, because the stored-bill branch reads it from the
                // FromBuyBillId column instead.
                FromBillID.Value = FromID.ToString();
            }

            // This call runs after both branches, so for any field it sets, the source bill's
            // value replaces the stored bill's value.
            InitFromBFBill();
        }

        //初始化报废处置表头————以报废表来源
        private void InitFromBFBill()
        {
            // Nothing is copied when no source id was given. A source id that matches no row also
            // changes nothing.
            if (FromID > 0)
            {
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(FromID, null);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    // The source bill's stock date becomes this form's reception time.
                    ReceptionTime.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    // The source bill's own BillNo becomes this form's FromBillNo. The hidden
                    // FromBillID keeps the value set in InitForm.
                    FromBillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    StoreHouseId.Value = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName.Value = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    // The radio pairs use the same 0/non-zero mapping as in InitForm.
                    if (PublicFuction.CNullToInt(dr["AssetBelong"]) == 0)
                    {
                        AssetBelong_0.Checked = true;
                        AssetBelong_1.Checked = false;
                    }
                    else
                    {
                        AssetBelong_0.Checked = false;
                        AssetBelong_1.Checked = true;
                    }

                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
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
                }

            }
        }



        /// <summary>
        /// 物品明细表初始化
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            // Condition is expected to look like "FormId#BillID". For example, "15#0" loads rows
            // through FormId 15, and "0#42" loads the details of bill 42.
            string[] strs = Condition.Split('#');
            // If there is no '#', the split yields one part and an empty result is returned.
            if (strs.Length > 1)
            {
                //表单ID(从报废申请单转)
                long FormId = PublicFuction.CNullToInt64(strs[0]);
                //表单ID
                long BillID = PublicFuction.CNullToInt64(strs[1]);
                // An empty string is returned when neither id is positive, for example for "0#0"
                // or for parts that convert to 0.
                if (FormId == 0 && BillID == 0)
                    return "";

                //是否可编辑
                bool IsEdit = true;

                DataTable dtAllList = new DataTable();

                // A positive FormId takes priority, so "15#42" reads bill 15 and ignores 42.
                if (FormId > 0)
                {//如果是新增，从报废申请单转入
                    dtAllList = new InOutStock().QueryBuyInStockBillInfo(FormId, null);
                    // The status comes from the first header row of the FormId bill. The same 未提交
                    // / 审批不通过 rule as InitForm decides whether the rows get inputs or plain text.
                    int status = PublicFuction.CNullToInt(dtAllList.Rows[0]["CheckStatus"]);
                    if (status != (int)EnumStoreHouse.未提交
                        && status != (int)EnumStoreHouse.审批不通过)
                        IsEdit = false;
                    // The header table is then replaced by that bill's detail rows, and these rows
                    // are what the loop renders.
                    dtAllList = new InOutStock().QueryBuyInStockDetailInfo(FormId, null);
                }
                else
                {//如果是编辑，
                    dtAllList = new InOutStock().QueryBuyInStockDetailInfo(BillID, null);
                }

                StringBuilder strItems = new StringBuilder();
                strItems.Append("<TABLE>");
                // Count and PageSize are both the total row count, and CurrentPage is 0, so the
                // client receives every row as one page.
                strItems.Append("<Count>" + dtAllList.Rows.Count + "</Count>");
                strItems.Append("<PageSize>" + dtAllList.Rows.Count + "</PageSize>");
                strItems.Append("<CurrentPage>" + 0 + "</CurrentPage>");

                // index is used in the element ids before it is incremented and in OrderNum after.
                // The first row therefore gets TD_Amount_0 and order number 1.
                int index = 0;
                foreach (DataRow dr in dtAllList.Rows)
                {
                    string TdAmount = "TD_Amount_" + index;
                    string TdRemark = "TD_Remark_" + index;
                    string TdHandleType = "TD_HandleType_" + index;
                    string TdHandleMony = "TD_HandleMony_" + index;

                    string Amount = "";
                    string TotalPrice = "";
                    string BuyUnInStockAmount = "";
                    string Remark = "";
                    string DetailId = "";
                    string HandleMoney = "";

                    // FormId 0 means the rows are BillID's details. Each row gets a fresh editable
                    // amount prefilled with its remaining quantity, an empty and disabled
                    // handling-money input, and its own ID as the detail id.
                    if (FormId == 0)
                    {
                        // The remaining quantity is MinUnitAmount minus BackAmount minus
                        // CompensationAmount. For example, 10 − 2 − 1.5 gives 6.5, which is then
                        // passed through KeepFourDec.
                        BuyUnInStockAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])
                            - PublicFuction.CNullToDec(dr["BackAmount"])
                            - PublicFuction.CNullToDec(dr["CompensationAmount"]));
                        Amount = "<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + TdAmount + "'   onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\" value='" + BuyUnInStockAmount + "'/>";

                        // The total uses the already formatted remaining quantity, converted back
                        // to a decimal. For example, a StockPrice of 12 × 6.5 gives 78.
                        TotalPrice = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"]) * PublicFuction.CNullToDec(BuyUnInStockAmount));
                        DetailId = PublicFuction.CNullToStr(dr["ID"]);

                        // The disabled attribute is written into the markup, so this input starts
                        // disabled on every new row.
                        HandleMoney = "<input name='HandleMony' disabled type='text' class='HandleMony' style='width:50px;' id='" + TdHandleMony + "' onkeyup='CheckNumFour(this)'/>";
                    }
                    else if(IsEdit)
                    {
                        // Here the saved amount is written as HTML-encoded raw text rather than
                        // passed through KeepFourDec.
                        Amount = "<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + TdAmount + "'   onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\" value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitAmount"])) + "'/>";
                        TotalPrice = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]));
                        BuyUnInStockAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["BuyUnInStockAmount"]));                        
                        DetailId = PublicFuction.CNullToStr(dr["FromDetailID"]);

                        string Display = string.Empty;
                        // Only a saved HandleType of "1" enables the handling-money input and
                        // prefills it with HandleMony. Any other value, including empty, renders
                        // it disabled and blank.
                        if (PublicFuction.CNullToStr(dr["HandleType"]) != "1")
                        {
                            Display = " disabled ";
                        }
                        else
                        {
                            Display = " value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["HandleMony"]))+ "' ";                            
                        }

                        HandleMoney = "<input name='HandleMony' type='text' class='HandleMony' style='width:50px;' id='" + TdHandleMony + "' onkeyup='CheckNumFour(this)' " + Display + "/>";
                                              
                    }
                    else
                    {
                        Amount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]));
                        TotalPrice = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]));
                        BuyUnInStockAmount = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["BuyUnInStockAmount"]));
                        Remark = PublicFuction.CNullToStr(dr["Remark"]);
                        DetailId = PublicFuction.CNullToStr(dr["FromDetailID"]);

                        HandleMoney = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["HandleMony"]));
                    }




                    // index is incremented here, so OrderNum is 1-based.
                    index++;
                    strItems.AppendLine("<Item>");
                    //复选
                    strItems.AppendLine("<ID>");
                    // Every row's checkbox carries the same value '0' and the same id and name.
                    strItems.AppendLine("<![CDATA[\n<input type=checkbox value='0' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    strItems.AppendLine("\n]]></ID>");
                    //序号
                    strItems.AppendLine("<OrderNum class='OrderNum'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(index.ToString());
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</OrderNum>");
                    //物品编号
                    strItems.AppendLine("<MaterialCode class='MaterialCode'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</MaterialCode>");
                    //物品ID
                    strItems.AppendLine("<MaterialID class='MaterialID' display='none'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialID"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</MaterialID>");
                    //物品名称
                    strItems.AppendLine("<MaterialName class='MaterialName'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</MaterialName>");
                    //品牌
                    strItems.AppendLine("<Brand class='Brand'>");
                    strItems.AppendLine("<![CDATA[\n");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</Brand>");
                    //规格
                    strItems.AppendLine("<Spec class='Spec'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</Spec>");
                    //型号
                    strItems.AppendLine("<Model class='Model'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</Model>");
                    //物品分类                    
                    strItems.AppendLine("<AssetClass class='AssetClassName'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetClassName"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</AssetClass>");
                    //物品分类隐藏域
                    strItems.Append("<MaterialClassID class='MaterialClassID' display='none'>");
                    strItems.Append("<![CDATA[\n ");
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetClass"])));
                    strItems.Append("\n]]>");
                    strItems.Append("</MaterialClassID>");
                    //处置方式
                    strItems.AppendLine("<HandleType>");
                    strItems.AppendLine("<![CDATA[\n ");
                    // The handling-type cell follows the same three modes as the amount: an
                    // unselected list, a list preselected from the saved value, or the saved type
                    // name as text.
                    if (FormId == 0)
                    {
                        strItems.AppendLine("<select class='HandleType'id='" + TdHandleType + "' onchange=\"HandleChange(this)\">");
                        //处置方式选项
                        DataTable dtcanback = new SystemParamValue().queryParam(" and ParamTypeID='30502036'");

                        // The placeholder option uses value '0' ahead of the parameter-driven
                        // options.
                        strItems.AppendLine("<option value='0'>--请选择--</option>");
                        foreach (DataRow preturn in dtcanback.Rows)
                        {
                            strItems.AppendFormat("<option value='{0}'>{1}</option>", HttpUtility.HtmlEncode(PublicFuction.CNullToStr(preturn["ParamValue"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(preturn["ParamValueName"])));
                        }
                        strItems.AppendLine("</select>");
                    }
                    else if (IsEdit)
                    {
                        strItems.AppendLine("<select class='HandleType'id='" + TdHandleType + "' onchange=\"HandleChange(this)\">");
                        //处置方式选项
                        DataTable dtcanback = new SystemParamValue().queryParam(" and ParamTypeID='30502036'");

                        strItems.AppendLine("<option value='0'>--请选择--</option>");
                        foreach (DataRow preturn in dtcanback.Rows)
                        {
                            // An option is marked selected when its ParamValue string equals the
                            // row's HandleType string. If none match, the placeholder stays first
                            // and is shown.
                            strItems.AppendFormat("<option value='{0}' " + ((PublicFuction.CNullToStr(dr["HandleType"]) == PublicFuction.CNullToStr(preturn["ParamValue"])) ? " selected " : "")+">{1}</option>",
                                HttpUtility.HtmlEncode(PublicFuction.CNullToStr(preturn["ParamValue"])),
                                HttpUtility.HtmlEncode(PublicFuction.CNullToStr(preturn["ParamValueName"])));
                        }
                        strItems.AppendLine("</select>");
                    }
                    else
                    {
                        // The read-only text comes from HandleTypeName, not from the parameter
                        // table.
                        strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HandleTypeName"])));
                    }
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</HandleType>");
                    //可处置数量
                    strItems.AppendLine("<MinUnitAmount class='MinUnitAmount'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    // Amount is not encoded here because it is either an input built above or a
                    // KeepFourDec number.
                    strItems.AppendLine(Amount);
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</MinUnitAmount>");
                    //单位
                    strItems.AppendLine("<MinUnitName class='MinUnitName'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</MinUnitName>");
                    //单价
                    strItems.AppendLine("<StockPrice class='StockPrice'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    // The unit price is written with KeepFourDec in all three modes.
                    strItems.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</StockPrice>");
                    //金额
                    strItems.AppendLine("<TotalMoney class='TotalMoney'>");
                    strItems.AppendLine("<![CDATA[\n");
                    // TotalPrice is either computed from price × remaining quantity (FormId 0) or
                    // taken from the saved TotalMoney.
                    strItems.AppendLine(TotalPrice);
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</TotalMoney>");
                    //处置款
                    strItems.AppendLine("<HandleMony>");
                    strItems.AppendLine("<![CDATA[\n");
                    // HandleMoney holds an input element in the editable modes and a number in the
                    // read-only mode.
                    strItems.AppendLine(HandleMoney);
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</HandleMony>");
                    //资产编号
                    strItems.AppendLine("<AssetCode class='AssetCode'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCode"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</AssetCode>");
                    //NC编号
                    strItems.AppendLine("<NCCode class='NCCode'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["NCCode"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</NCCode>");

                    //入库单号
                    strItems.Append("<FromBillNo class='FromBillNo'>");
                    strItems.Append("<![CDATA[\n ");
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["FromBillNo"])));
                    strItems.Append("\n]]>");
                    strItems.Append("</FromBillNo>");
                    //入库时间
                    strItems.Append("<InOutStockDate class='InOutStockDate'>");
                    strItems.Append("<![CDATA[\n");
                    // The stock date shown here comes from the RKDate column, not from
                    // InOutStockDate.
                    strItems.Append(PublicFuction.CNullToDateString(dr["RKDate"]));
                    strItems.Append("\n]]>");
                    strItems.Append("</InOutStockDate>");
                    //已用时间
                    strItems.Append("<UseTime class='UseTime'>");
                    strItems.Append("<![CDATA[\n ");
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["UseTime"])));
                    strItems.Append("\n]]>");
                    strItems.Append("</UseTime>");
                    //已使用时间
                    strItems.Append("<HasUseTime class='HasUseTime'>");
                    strItems.Append("<![CDATA[\n ");
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HasUseTime"])));
                    strItems.Append("\n]]>");
                    strItems.Append("</HasUseTime>");
                    //生产年月
                    strItems.AppendLine("<ProductionDate class='ProductionDate'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    // A converted date of "1900-01-01" is shown as an empty cell. Warranty below
                    // uses the same rule.
                    string Prd = PublicFuction.CNullToDateString(dr["ProductionDate"]);
                    if (Prd == "1900-01-01")
                        Prd = "";
                    strItems.Append(Prd);
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</ProductionDate>");
                    //保修截至日期
                    strItems.AppendLine("<Warranty class='Warranty'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    string war=PublicFuction.CNullToDateString(dr["Warranty"]);
                    if (war=="1900-01-01")
                        war="";
                    strItems.Append(war);
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</Warranty>");

                    //发票抬头
                    strItems.Append("<InvoiceTitle class='InvoiceTitle'>");
                    strItems.Append("<![CDATA[\n ");
                    // The InvoiceTitle element is filled from the Invoice column.
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Invoice"])));
                    strItems.Append("\n]]>");
                    strItems.Append("</InvoiceTitle>");
                    //报废原因
                    strItems.Append("<BFReason class='BFReason'>");
                    strItems.Append("<![CDATA[\n ");
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BFReason"])));
                    strItems.Append("\n]]>");
                    strItems.Append("</BFReason>");



                    //备注
                    strItems.AppendLine("<Remark class='Remark'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    strItems.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</Remark>");

                    //明细ID隐藏域
                    strItems.AppendLine("<FromDetailID class='FromDetailID' display=\"none\">");
                    strItems.AppendLine("<![CDATA[\n ");
                    // DetailId is the row's own ID when FormId is 0 and the saved FromDetailID
                    // otherwise, so the client always has one detail key per row.
                    strItems.AppendLine(HttpUtility.HtmlEncode(DetailId));
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</FromDetailID>");
                    //未入库数量隐藏域
                    strItems.AppendLine("<BuyUnInStockAmount class='BuyUnInStockAmount' display='none'>");
                    strItems.AppendLine("<![CDATA[\n ");
                    // The hidden quantity is the computed remaining amount when FormId is 0 and
                    // the saved BuyUnInStockAmount otherwise.
                    strItems.AppendLine(BuyUnInStockAmount);
                    strItems.AppendLine("\n]]>");
                    strItems.AppendLine("</BuyUnInStockAmount>");

                    strItems.AppendLine("</Item>");
                }
                strItems.Append("</TABLE>");
                // The whole XML string goes through JScript's escape, the JavaScript-style %XX /
                // %uXXXX encoding, so markup and non-ASCII text reach the client as a single plain
                // ASCII string.
                string ret = GlobalObject.escape(strItems.ToString());

                return ret;
            }
            else
            {
                // Returns an empty string when Condition has no '#' separator.
                return "";
            }
        }

        /// <summary>
        /// 保存表单
        /// </summary>
        /// <param name="BillJson"></param>
        /// <param name="DetailListJson"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string BillJson, string DetailListJson)
        {
            // The bill header and the detail rows arrive as two separate JSON strings and are
            // deserialized with Json.NET into the entity types SaveBFCLBillStock expects.
            AssetInOutStockBillE BillE = JsonConvert.DeserializeObject<AssetInOutStockBillE>(BillJson);
            List<AssetInOutStockBillDetailE> DetailListE = JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(DetailListJson);

            // All persistence is done by SaveBFCLBillStock. This method only converts between JSON
            // and entities.
            ReturnCode ht = new InOutStock().SaveBFCLBillStock(BillE, DetailListE);
            // The ReturnCode result is serialized back to JSON for the calling script.
            return JsonConvert.SerializeObject(ht);
        }


        /// <summary>
        /// 查询库房类型
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public int GetStoreHouseTypeID(long ID)
        {
            // Returns 0 when the storehouse lookup gives null or no rows.
            int reid = 0;
            DataTable house = new WyglClass.StoreHouseNew.StoreHouse().QueryStoreHouseInfoById(ID, null);
            if (house != null && house.Rows.Count > 0)
            {
                // Only the first matching row's StoreHouseTypeId is used.
                reid = PublicFuction.CNullToInt(house.Rows[0]["StoreHouseTypeId"]);
            }
            return reid;
        }

        
    }
}
