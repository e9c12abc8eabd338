/*
 * Code-behind for a purchase application bill page that shows a new or existing bill for one
 * house, with its header, its detail grid and its receiver and invoice choices. Page_Load reads
 * the bill ID, HouseID and HouseName from the query string. On the first request InitForm fills
 * the header either from the stored bill or from the signed-in user and department, and
 * BindDropDownList builds the receiver and invoice lists. Page_Load registers the class with
 * AjaxPro so the browser can call the detail methods: Grid returns detail rows as escaped XML
 * carrying HTML fragments, Save stores a header and details sent as JSON, and GetUnInStock,
 * StockAmount and ModelStockAmount answer stock lookups. A bill whose CheckStatus is 0 or 3 keeps
 * the header and grid editable, and any other status locks both.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WyglClass.StoreHouseNew.Entity;
using System.Collections.Generic;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagement
{
    public partial class MaterialApplyBuyBillEnterpriseDetail : BasePage
    {
        /// <summary>
        /// Starts as "0" and is set from the HouseID query value on every request. For an existing
        /// bill, InitForm replaces it with the bill's own HouseId before the receiver and invoice
        /// lists are bound.
        /// </summary>
        public string HouseId = "0";
        /// <summary>
        /// Bill ID from the ID query value. A value above 0 makes InitForm load that bill, and 0 or
        /// below takes the new-bill path.
        /// </summary>
        public Int64 CID = 0;
        /// <summary>
        /// Used only on the new-bill path to prefill HouseName. An existing bill shows the house
        /// name stored with the bill instead.
        /// </summary>
        public string strHouseName = "";
        /// <summary>
        /// Public flag that InitForm lowers from 1 to 0 when the loaded bill's status is neither 0
        /// nor 3. It stays 1 for new bills and for bills that are still open or rejected.
        /// </summary>
        public int CanEdit = 1;
        /// <summary>
        /// Attachment list markup for the bill header. It is filled only when the loaded bill
        /// already has a FileID above 0, and otherwise stays empty.
        /// </summary>
        protected string FileList = "";
        #region  页面加载
        /// <summary>
        /// Runs on every request, but the form is filled and buttons are hidden only when the
        /// request is not a postback. On postbacks only the query values are read again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page class with AjaxPro so the methods marked AjaxMethod below can be
            // called from the browser. This runs on every request, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialApplyBuyBillEnterpriseDetail));
            // The three query values are read before the IsPostBack test, so CID, HouseId and
            // strHouseName are already set whenever InitForm runs.
            CID = BelleRia.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            HouseId = BelleRia.Base.PublicFuction.CNullToStr(Request.QueryString["HouseID"]);
            strHouseName = BelleRia.Base.PublicFuction.CNullToStr(HttpUtility.UrlDecode(Request.QueryString["HouseName"]));
            //检查权限
            if (!IsPostBack)
            {
                // InitForm runs before the permission check, so the check has the last word.
                // InitForm may already hide btnSaveAndApprove or btnSave, and the check below can
                // only hide more buttons, never show them again.
                InitForm();
                // Modify on this Authorization decides whether the user may change bills. Save
                // repeats the same check before storing anything, so the result does not rest on
                // button visibility alone.
                BelleRia.Base.Authorization Auth = new BelleRia.Base.Authorization("30502005");
                
                if (!Auth.Modify)
                {
                    btnSave.Visible = false;
                    btnSaveAndApprove.Visible = false;
                }
            }
        }

        /// <summary>
        /// Fills the form on the first request. With CID above 0 it loads the bill, copies its
        /// columns to controls, restores the multi-select and radio choices, binds the receiver and
        /// invoice lists for the bill's house, prepares the attachment id, and locks the form
        /// unless the status is 0 or 3. If QueryBillInfo returns no row, the form stays unfilled.
        /// Otherwise it prepares a new bill from the query string and the signed-in user. Both
        /// filled paths write a file id to hidFileID.
        /// </summary>
        private void InitForm()
        {
            // Stays 0 until it is set from the bill or from getFileId.
            long FileID = 0;
            if (CID > 0)
            {
                // When an existing bill is edited, only the plain save button is offered.
                // Save-and-approve is hidden here for every existing bill, whatever its status.
                btnSave.Value = "保存更改";
                btnSaveAndApprove.Visible = false;
                // Only the first row of the result is used. Grid queries the same bill again to
                // learn its status.
                DataTable dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(CID);//查询采购申请单A基本信息
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    //绑定Dropdownlist值
                    BillNo.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["BillNo"]); //单号
                    CompanyName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["CompanyName"]);//分公司名称
                    hidCompanyId.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["CompanyId"]);//分公司部门Id

                    AssetManagerName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["AssetManagerName"]);//资产管理专员
                    AssetManagerAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["AssetManagerAccount"]);

                    HRLeaderName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["HRLeaderName"]);//人事主管
                    HRLeaderAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["HRLeaderAccount"]);

                    CompanyLeaderName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["CompanyLeaderName"]);//公司负责人
                    CompanyLeaderAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["CompanyLeaderAccount"]);

                    DeptApproverAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["DeptApproverAccount"]);//部门负责人
                    DeptApproverName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["DeptApproverName"]);

                    Title.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["Title"]);//标题
                    ChiefAssetManagerAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ChiefAssetManagerAccount"]);
                    ChiefAssetManager.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ChiefAssetManager"]);

                    PropertyCenterManagerAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["PropertyCenterManagerAccount"]);
                    PropertyCenterManager.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["PropertyCenterManager"]);

                    txtDepartmentMaterialName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["DepartmentMaterialName"]);//物业部文秘
                    hidDepartmentMaterial.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["DepartmentMaterial"]);

                    txtPropertyManagementName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["PropertyManagementName"]);
                    hidPropertyManagement.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["PropertyManagement"]);

                    // The buy-type list is bound before the stored selection is applied, because
                    // the selection below looks up items by value and would find nothing in an
                    // empty list.
                    new BelleRia.BindData("3050200501", dBuyTypes, 1);//采购类型
                    //复选框
                    string BuyType = BelleRia.Base.PublicFuction.CNullToStr(dr["BuyType"]);
                    // BuyType is stored as a comma-separated list of item values. For example
                    // "1,3" selects the items whose values are 1 and 3, and a value with no
                    // matching item is skipped instead of raising an error.
                    if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(dr["BuyType"])))
                    {
                        string[] sNames = BelleRia.Base.PublicFuction.CNullToStr(dr["BuyType"]).Split(',');
                        if (sNames.Length > 0)
                        {
                            // ClearSelection removes any selection left by the binding, so only
                            // the stored values end up selected.
                            dBuyTypes.ClearSelection();
                            for (int i = 0; i < sNames.Length; i++)
                            {
                                ListItem item = dBuyTypes.Items.FindByValue(sNames[i]);
                                if (item != null)
                                    dBuyTypes.Items.FindByValue(sNames[i]).Selected = true;
                            }
                        }
                    }

                    BuyerAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["BuyerAccount"]);//采购人
                    BuyerName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["BuyerName"]);
                    // Any HouseType other than 0 checks HouseType_1. Both radios are set
                    // explicitly, so exactly one of them ends up checked.
                    if (BelleRia.Base.PublicFuction.CNullToInt(dr["HouseType"]) == 0)//类型
                    {
                        HouseType_0.Checked = true;
                        HouseType_1.Checked = false;
                    }
                    else
                    {
                        HouseType_0.Checked = false;
                        HouseType_1.Checked = true;
                    }
                    ReceiveAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ReceiveAccount"]);//收货账户：卡号
                    ReceiveContact.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ReceiveContact"]);//联系方式
                    ReceiveAddress.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ReceiveAddress"]);//地址
                    // HouseId is replaced with the bill's stored house before binding. The
                    // receiver and invoice options therefore come from the bill's house, not from
                    // the HouseID query value.
                    HouseId = BelleRia.Base.PublicFuction.CNullToStr(dr["HouseId"]);//城市Id
                    BindDropDownList(HouseId);//服务中心
                    // Rebuilds the receiver option value in the same Account$Contact$Address form
                    // that BindDropDownList uses. For example, account "a1", contact "123" and
                    // address "B2" give "a1$123$B2".
                    string ReceiveValue = BelleRia.Base.PublicFuction.CNullToStr(dr["ReceiveAccount"]) + "$" + BelleRia.Base.PublicFuction.CNullToStr(dr["ReceiveContact"]) + "$" + BelleRia.Base.PublicFuction.CNullToStr(dr["ReceiveAddress"]);
                    ListItem liR = new ListItem(dr["ReceiveName"].ToString(), ReceiveValue);
                    // ListItem equality compares both text and value, so the stored receiver is
                    // appended only when no bound option matches it exactly. This keeps a receiver
                    // that is no longer configured for the house visible on the bill.
                    if (!DReceiver.Items.Contains(liR))
                    {
                        DReceiver.Items.Insert(DReceiver.Items.Count, liR);
                    }
                    // Selection is by text, and FindByText returns the first item with that text.
                    // If a bound option and the appended one share a name, the earlier one in the
                    // list is selected.
                    DReceiver.Items.FindByText(dr["ReceiveName"].ToString()).Selected = true;
                    //发票名称
                    ListItem liI = new ListItem(dr["Invoice"].ToString(), ReceiveValue);
                    if (!dInvoice.Items.Contains(liI))
                    {
                        dInvoice.Items.Insert(dInvoice.Items.Count, liI);
                    }
                    dInvoice.Items.FindByText(dr["Invoice"].ToString()).Selected = true;

                    HouseName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["HouseId"]);
                    SubmitDate.Value = BelleRia.Base.PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    ApplyDate.Value = BelleRia.Base.PublicFuction.CNullToDateString(dr["ApplyDate"]);
                    ApplyUserName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    ApplyUserAccount.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ApplyUserAccount"]);
                    ApplyDeptName.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    // Same pattern as HouseType: 0 checks InvoiceType_0, and any other value
                    // checks InvoiceType_1.
                    if (BelleRia.Base.PublicFuction.CNullToInt(dr["InvoiceType"]) == 0)//付款方式
                    {
                        InvoiceType_0.Checked = true;
                        InvoiceType_1.Checked = false;
                    }
                    else
                    {
                        InvoiceType_0.Checked = false;
                        InvoiceType_1.Checked = true;
                    }
                    Remark.Text = BelleRia.Base.PublicFuction.CNullToStr(dr["Remark"]);
                    // A stored FileID above 0 means the bill already has an attachment group, so
                    // its edit list is rendered into FileList. Otherwise a new id is taken from
                    // getFileId, so files added while editing have one.
                    FileID = BelleRia.Base.PublicFuction.CNullToInt64(dr["FileID"]);
                    Int64 HouseID = BelleRia.Base.PublicFuction.CNullToInt64(dr["HouseId"]);
                    if (FileID > 0)
                    {
                        FileList = new BelleRia.Ado.SystemFile().GetEditList2(FileID, HouseID);
                    }
                    else
                    {
                        FileID = new BelleRia.Ado.SystemFile().getFileId(); //取得文件编号
                    }
                    // At this point hidFileID receives either the bill's id or the one just taken
                    // from getFileId.
                    hidFileID.Value = FileID.ToString();
                    int CheckStatus = BelleRia.Base.PublicFuction.CNullToInt(dr["CheckStatus"]);
                    // Locking sets CanEdit to 0, hides btnSave, adds disabled attributes to the
                    // header inputs and hides RowOper. Grid applies the same status test when it
                    // decides whether detail cells are inputs or plain text.
                    if (CheckStatus != 0 && CheckStatus != 3)//非(0:开立状态，3:驳回状态)
                    {
                        CanEdit = 0;
                        btnSave.Visible = false;
                        CompanyName.Attributes.Add("disabled", "disabled");
                        AssetManagerName.Attributes.Add("disabled", "disabled");
                        HRLeaderName.Attributes.Add("disabled", "disabled");
                        CompanyLeaderName.Attributes.Add("disabled", "disabled");
                        dBuyTypes.Attributes.Add("disabled", "disabled");
                        BuyerName.Attributes.Add("disabled", "disabled");
                        ReceiveContact.Attributes.Add("disabled", "disabled");
                        ReceiveAddress.Attributes.Add("disabled", "disabled");
                        Remark.Attributes.Add("disabled", "disabled");
                        // RowOper is hidden rather than disabled, so the detail row operations
                        // disappear from a locked bill.
                        RowOper.Attributes.Add("style", "display:none");
                        DeptApproverName.Attributes.Add("disabled", "disabled");
                        Title.Attributes.Add("disabled", "disabled");
                    }
                }
            }
            else
            {
                // New bill: the buy-type list is bound with no stored selection, and the house
                // comes from the HouseID and HouseName query values.
                new BelleRia.BindData("3050200501", dBuyTypes, 1);
                hidHouseId.Value = HouseId;
                HouseName.Value = strHouseName;
                // The applicant defaults to the signed-in user. The department fields are filled
                // from the first row QueryByUserAccount returns and stay empty when it returns
                // none.
                ApplyUserAccount.Value = BelleRia.Ado.SystemUsers.Account;
                ApplyUserName.Value = BelleRia.Ado.SystemUsers.UserName;
                DataTable DT = new BelleRia.Ado.SystemDepartment().QueryByUserAccount(BelleRia.Ado.SystemUsers.Account);
                if (DT.Rows.Count > 0)
                {
                    DataRow DR = DT.Rows[0];
                    ApplyDeptId.Value = BelleRia.Base.PublicFuction.CNullToStr(DR["DepartmentID"]);
                    ApplyDeptName.Value = BelleRia.Base.PublicFuction.CNullToStr(DR["DepartmentName"]);
                }

                //根据用户区域id查询出是哪个分公司
                DataTable DT1 = WyglClass.StoreHouseNew.AssetBuy.QueryBranchCompany(BelleRia.Ado.SystemUsers.DepartmentID.ToString());
                // The branch company comes from the first row returned for the user's department.
                // With no rows, the company fields stay empty.
                if (DT1.Rows.Count > 0)
                {
                    DataRow DR1 = DT1.Rows[0];
                    CompanyName.Value = BelleRia.Base.PublicFuction.CNullToStr(DR1["DepartmentName"]);
                    hidCompanyId.Value = BelleRia.Base.PublicFuction.CNullToStr(DR1["DepartmentID"]);
                }

                // A new bill always gets an id from getFileId, so attachments have a group id from
                // the start.
                FileID = new BelleRia.Ado.SystemFile().getFileId(); //取得文件编号
                hidFileID.Value = FileID.ToString();
                // Here HouseId is still the query-string value, unlike on the existing-bill path.
                BindDropDownList(HouseId);
            }
        }
        /// <summary>
        /// 绑定收货人
        /// </summary>
        private void BindDropDownList(string HouseId)
        {
            // Each storehouse of the house that has manager user ids becomes one receiver option.
            // Its text is the managers' names joined by commas, and its value is
            // accounts$Contacts$Place. Options follow the default "-1" entry in query order, and
            // an option equal in text and value to one already listed is not added again. The
            // invoice list is built afterwards from QueryInvoiceInfoByHouseID, with its own
            // default entry.
            DataTable dtP = new WyglClass.StoreHouseNew.StoreHouse().QueryStoreHousesByHouseID(HouseId);//默认值
            ListItem liDefault = new ListItem("-----请选择------", "-1");
            DReceiver.Items.Insert(0, liDefault);
            // index is the next insert position, so items land right after the default entry in
            // the order the query returned them. It advances only when an item is actually
            // inserted.
            int index = 1;
            foreach (DataRow dr in dtP.Rows)
            {
                string ID = BelleRia.Base.PublicFuction.CNullToStr(dr["SHManageUserID"]);

                // A storehouse with an empty manager id, or with "0", gets no option.
                if (string.IsNullOrEmpty(ID) || ID == "0")
                    continue;
                // SHManageUserID may hold several ids separated by commas. Only the parts that
                // parse as long go into the IN list: "12,x,7" becomes "12,7", and "x" alone
                // becomes empty, so that storehouse is skipped below.
                string SafeID = string.Join(",", ID.Split(',').Where(s => { long n; return long.TryParse(s, out n); }).ToArray());
                if (SafeID.Length == 0)
                    continue;
                string where = " and A.UserID IN(" + SafeID + ")";
                var Name = "";
                var Account = "";
                var Contacts = "";
                var Place = "";
                // One user lookup per storehouse. Names and accounts are collected in the order
                // returned, each followed by a comma, and the TrimEnd calls then remove the last
                // comma.
                var dtPT = new BelleRia.Ado.SystemUsers().QuerySmartAdv(where);
                foreach (DataRow dr1 in dtPT.Rows)
                {
                    Name = Name + BelleRia.Base.PublicFuction.CNullToStr(dr1["UserName"]) + ",";
                    Account = Account + BelleRia.Base.PublicFuction.CNullToStr(dr1["Account"]) + ",";
                }
                Account = Account.TrimEnd(',');
                Name = Name.TrimEnd(',');
                // Contacts and Place come from the storehouse row, not from the users, so all
                // managers of one storehouse share them. For example, accounts "u1,u2", contacts
                // "100" and place "Store A" give the value "u1,u2$100$Store A".
                Contacts = BelleRia.Base.PublicFuction.CNullToStr(dr["Contacts"]);
                Place = BelleRia.Base.PublicFuction.CNullToStr(dr["Place"]);
                string li_Value= Account + "$" + Contacts + "$" + Place;
                ListItem li = new ListItem(Name, li_Value);
                // If the lookup returned no users, Name and Account are empty, so the option has
                // empty text and a value starting with "$".
                if (!DReceiver.Items.Contains(li))
                {
                    DReceiver.Items.Insert(index, li);
                    index++;
                }

            }

            DReceiver.Attributes.Add("onchange", "changeReceiver()");//事件绑定，根据收货人账户，取出联系方式和地址
            //发票类型
            DataTable dtInvoice = new WyglClass.StoreHouseNew.StoreHouse().QueryInvoiceInfoByHouseID(HouseId);//默认值
            ListItem li_InvoiceDefault = new ListItem("-----请选择------", "-1");
            dInvoice.Items.Insert(0, li_InvoiceDefault);
            int Invoice_index = 1;
            foreach (DataRow dr in dtInvoice.Rows)
            {
                // Invoice options use Invoice as text and InvoiceType as value. As with receivers,
                // the counter keeps query order after the default entry, and equal text and value
                // pairs are added once.
                ListItem li = new ListItem(BelleRia.Base.PublicFuction.CNullToStr(dr["Invoice"]), BelleRia.Base.PublicFuction.CNullToStr(dr["InvoiceType"]));
                if (!dInvoice.Items.Contains(li))
                {
                    dInvoice.Items.Insert(Invoice_index, li);
                    Invoice_index++;
                }
            }

            dInvoice.Attributes.Add("onchange", "changeInovie()");//事件绑定 
        }
        #endregion

        #region FormOnSubmit
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetFileID()
        {
            // Returns a new value from getFileId as text, the same source InitForm uses for
            // hidFileID, so the browser can obtain another id without a postback.
            return new BelleRia.Ado.SystemFile().getFileId().ToString();
        }
        /// <summary>
        /// DataGrid 分页选择
        /// </summary>
        /// <param name="PageSize">每页显示记录数</param>
        /// <param name="CurrentPage">当前页码</param>
        /// <param name="Condition">条件</param>
        /// <returns>XML 数据</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // Builds the detail grid for one bill as an XML table whose cells carry HTML inside
            // CDATA. Condition holds the bill ID, and the bill's CheckStatus decides which cells
            // are inputs. The result is passed through escape, so the caller must unescape it.
            // Errors come back as the escaped exception message instead of XML.
            string ErrMsg = string.Empty;
            StringBuilder sbXML = new StringBuilder();
            try
            {
                //检查该基础单据的状态
                Int64 PID = BelleRia.Base.PublicFuction.CNullToInt64(Condition);
                // A blank or non-positive bill ID returns an escaped empty string without touching
                // the database.
                if (PID < 1)
                    return Microsoft.JScript.GlobalObject.escape("");
                DataTable dt1 = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(PID);

                // Rows[0] expects the bill to exist. With no row the indexer throws, and the catch
                // below returns the exception message.
                int CheckStatus = BelleRia.Base.PublicFuction.CNullToInt(dt1.Rows[0]["CheckStatus"]);
                DataTable dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillDetailInfo(PID); //查询基础单据明细信息  
                sbXML.Append("<TABLE>");
                // Count and PageSize both hold the detail row count and CurrentPage is 0, so every
                // detail row is returned as a single page.
                sbXML.Append("<Count>" + dt.Rows.Count + "</Count>");
                sbXML.Append("<PageSize>" + dt.Rows.Count + "</PageSize>");
                sbXML.Append("<CurrentPage>" + 0 + "</CurrentPage>");
                int OrderNumIndex = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // OrderNumIndex numbers rows from 1 and is appended to each cell's element id,
                    // keeping ids unique across rows. For example, the third row's brand input is
                    // TD_Brand_3.
                    OrderNumIndex++;
                    //绑定控件ID
                    string Amount = "TD_Amount_" + OrderNumIndex;                    
                    string Brand = "TD_Brand_" + OrderNumIndex;
                    string Spec = "TD_Spec_" + OrderNumIndex;
                    string Model = "TD_Model_" + OrderNumIndex;
                    string Unit = "TD_Unit_" + OrderNumIndex;
                    string BuyReason = "TD_BuyReason_" + OrderNumIndex;
                    string ContractMaterialName = "TD_ContractMaterialName_" + OrderNumIndex;
                    string ContractCode = "TD_ContractCode_" + OrderNumIndex;
                    string UnitConvertRate = "TD_UnitConvertRate_" + OrderNumIndex;
                    string Supplier = "TD_Supplier_" + OrderNumIndex;
                    string SupplierCode = "TD_SupplierCode_" + OrderNumIndex;
                    string SupplierContact = "TD_SupplierContact_" + OrderNumIndex;
                    string Price = "TD_Price_" + OrderNumIndex;
                    string StockAmount = "ipt_StockAmount_" + OrderNumIndex;
                    string StockAmountDetail = "ipt_StockAmountDetail_" + OrderNumIndex;
                    string Remark = "TD_Remark_" + OrderNumIndex;
                    
                    string ModelStockAmount = "ipt_ModelStockAmount_" + OrderNumIndex;
                    string ModelStockAmountDetail = "ipt_ModelStockAmountDetail_" + OrderNumIndex;

                    sbXML.AppendLine("<Item>");
                    sbXML.AppendLine("<ID>");
                    // The checkbox value carries the detail row's database ID, and every checkbox
                    // shares the id and name CID.
                    sbXML.AppendLine("<![CDATA[\n<input type=checkbox value='" + BelleRia.Base.PublicFuction.CNullToInt64(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    sbXML.AppendLine("\n]]></ID>");

                    sbXML.AppendLine("<OrderNum class='OrderNum'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(OrderNumIndex.ToString());
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</OrderNum>");

                    sbXML.AppendLine("<MaterialCode class='MaterialCode'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    // Free-text values are HTML-encoded before going into CDATA, so characters
                    // such as < or & show as text instead of becoming markup.
                    sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialCode"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</MaterialCode>");

                    sbXML.AppendLine("<MaterialID class='MaterialID' display='none'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialID"]));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</MaterialID>");

                    sbXML.AppendLine("<MaterialName class='MaterialName'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialName"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</MaterialName>");

                    sbXML.AppendLine("<ContractMaterialName class='ContractMaterialName'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine("<textarea type='text' disabled='disabled' class='ContractMaterialName' style='width:120px;' id='" + ContractMaterialName + "'>" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["ContractMaterialName"])) + "</textarea>");
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</ContractMaterialName>");

                    sbXML.AppendLine("<SupplyType class='SupplyType'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    // Enum.GetName gives the MaterialType member name. For a number with no member
                    // it returns null, and AppendLine(null) writes only a line break. For type 1,
                    // a second line reads 地区 when IsAreaGroup is 0 and 集团 otherwise.
                    sbXML.AppendLine(Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.MaterialType), BelleRia.Base.PublicFuction.CNullToInt(dr["MaterialType"])));
                    if (BelleRia.Base.PublicFuction.CNullToInt(dr["MaterialType"]) == 1)
                        sbXML.AppendLine(BelleRia.Base.PublicFuction.CNullToInt(dr["IsAreaGroup"]) == 0 ? "地区" : "集团");
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</SupplyType>");

                    // Hidden cells hold the raw type, area/group flag and code id next to the
                    // display text, so the numbers are available without parsing the visible
                    // words.
                    sbXML.AppendLine("<SupplyTypeValue class='SupplyTypeValue' display='none'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialType"]));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</SupplyTypeValue>");

                    sbXML.AppendLine("<IsAreaGroup class='IsAreaGroup' display='none'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(BelleRia.Base.PublicFuction.CNullToStr(dr["IsAreaGroup"]));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</IsAreaGroup>");

                    sbXML.AppendLine("<Code class='Code'>");
                    sbXML.AppendLine("<![CDATA[\n");
                    sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Code"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</Code>");

                    sbXML.AppendLine("<CodeID class='CodeID' display='none'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(BelleRia.Base.PublicFuction.CNullToStr(dr["CodeID"]));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</CodeID>");
                    #region 自定义采购，品牌规格型号可修改
                    // Only type 2 rows on a bill with status 0 or 3 get editable brand, spec,
                    // model and unit inputs. Other types, or any other status, fall to the else
                    // branch and render these as text.
                    if (BelleRia.Base.PublicFuction.CNullToInt(dr["MaterialType"]) == 2 && (CheckStatus == 0 || CheckStatus == 3))//若状态为(0:开立状态，3:驳回状态)
                    {
                        #region can modify code
                        sbXML.AppendLine("<Brand>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        // The brand input's maxlength of 50 matches the 50-character cut applied
                        // to the read-only brand in the else branch.
                        sbXML.AppendLine("<input type='text' class='Brand' style='width:90px;' id='" + Brand + "' maxlength='50' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Brand"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Brand>");

                        sbXML.AppendLine("<Spec>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input type='text' class='Spec' style='width:90px;' id='" + Spec + "' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Spec"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Spec>");

                        sbXML.AppendLine("<Model>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input type='text' class='Model' style='width:90px;' id='" + Model + "' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Model"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Model>");

                        sbXML.AppendLine("<Unit>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input type='text' class='Unit' style='width:90px;' id='" + Unit + "' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Unit"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Unit>");
                        #endregion
                    }
                    else
                    #endregion
                    #region 只能看不能改，品牌规格型号
                    {
                        sbXML.AppendLine("<Brand class='Brand'>");
                        sbXML.AppendLine("<![CDATA[\n");
                        // Read-only brand text is cut to its first 50 characters before encoding,
                        // while spec, model and unit are shown in full.
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Brand"]).Length > 50 ? BelleRia.Base.PublicFuction.CNullToStr(dr["Brand"]).Substring(0, 50) : BelleRia.Base.PublicFuction.CNullToStr(dr["Brand"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Brand>");

                        sbXML.AppendLine("<Spec class='Spec'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Spec"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Spec>");

                        sbXML.AppendLine("<Model class='Model'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Model"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Model>");

                        sbXML.AppendLine("<Unit class='Unit'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Unit"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Unit>");
                    }
                    #endregion
                    // On bills with status 0 or 3, Amount is an input for every material type, not
                    // only type 2. Other statuses show the formatted number as text.
                    if (CheckStatus == 0 || CheckStatus == 3)//若状态为(0:开立状态，3:驳回状态)
                    {
                        sbXML.AppendLine("<Amount>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + Amount + "'   onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\" value='" + BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["Amount"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Amount>");
                    }
                    else
                    {
                        sbXML.AppendLine("<Amount class='Amount'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["Amount"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Amount>");
                    }
                    if (CheckStatus == 0 || CheckStatus == 3)//若状态为(0:开立状态，3:驳回状态)
                    {
                        string DisabledStr = "";
                        // On an editable bill, a type 1 row gets a price input that carries a
                        // disabled attribute, while other types get an enabled one.
                        if (BelleRia.Base.PublicFuction.CNullToInt(dr["MaterialType"]) == 1)
                            DisabledStr = "disabled='\"disabled\"'";
                        sbXML.AppendLine("<Price>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input name='Price' type='text' class='Price' style='width:50px;' id='" + Price + "' " + DisabledStr + " onkeyup='CheckNumFour(this)' onblur=\"InputPriceOnblur(this)\" value='" + BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["Price"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Price>");
                    }
                    else
                    {
                        sbXML.AppendLine("<Price class='Price'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["Price"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Price>");
                    }

                    sbXML.AppendLine("<MinUnitName class='MinUnitName' display='none'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["MinUnitName"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</MinUnitName>");

                    sbXML.AppendLine("<SupplierVersion class='SupplierVersion' display='none'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierVersion"]));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</SupplierVersion>");

                    if (BelleRia.Base.PublicFuction.CNullToInt(dr["MaterialType"]) == 2 && (CheckStatus == 0 || CheckStatus == 3))//若状态为(0:开立状态，3:驳回状态)
                    {
                        sbXML.AppendLine("<UnitConvertRate display='none'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        // "{0:F}" formats with the culture's default number of decimals, which is
                        // two under common cultures, so 1.5 becomes 1.50.
                        sbXML.AppendLine("<input name='Amount' type='text' class='UnitConvertRate' style='width:70px;' id='" + UnitConvertRate + "'  onkeyup='CheckNum(this)' value='" + string.Format("{0:F}", BelleRia.Base.PublicFuction.CNullToDec(dr["UnitConvertRate"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</UnitConvertRate>");
                    }
                    else
                    {
                        sbXML.AppendLine("<UnitConvertRate class='UnitConvertRate' display='none'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(string.Format("{0:F}", BelleRia.Base.PublicFuction.CNullToDec(dr["UnitConvertRate"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</UnitConvertRate>");
                    }


                    // TotalMoney is always plain text taken from the stored row, whatever the
                    // status.
                    sbXML.AppendLine("<TotalMoney class='TotalMoney'>");
                    sbXML.AppendLine("<![CDATA[\n");
                    sbXML.AppendLine(BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["TotalMoney"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</TotalMoney>");


                    sbXML.AppendLine("<BuyReason>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    // Buy reason, and the remark further down, become textareas only while the
                    // status is 0 or 3. Otherwise they are encoded text.
                    if (CheckStatus == 0 || CheckStatus == 3)//若状态为(0:开立状态，3:驳回状态)
                        sbXML.AppendLine("<textarea type='text' class='BuyReason' style='width:120px;' id='" + BuyReason + "'>" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["BuyReason"])) + "</textarea>");
                    else
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["BuyReason"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</BuyReason>");

                    sbXML.AppendLine("<BuyUnReveiveAmount class='BuyUnReveiveAmount'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["BuyUnReveiveAmount"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</BuyUnReveiveAmount>");
                    //现有库存 
                    sbXML.AppendLine("<StockAmount>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    // The stock detail lands inside a JavaScript string inside an HTML attribute,
                    // so it is JavaScript-escaped first and HTML-encoded second. The browser
                    // removes the HTML encoding when it reads the attribute, and the script then
                    // sees a quoted string. The hidden inputs keep the row's count and detail.
                    sbXML.AppendLine("<a href=\"javascript:alert('" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockAmountDetail"]))) + "')\" alt=\"" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockAmountDetail"])) + "\">" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockAmount"])) + "</a>");
                    sbXML.AppendLine(" <input type=\"hidden\" class='StockAmount' id=\"" + StockAmount + "\" value=\"" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockAmount"])) + "\"/>");
                    sbXML.AppendLine(" <input type=\"hidden\" class='StockAmountDetail' id=\"" + StockAmountDetail + "\" value=\"" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockAmountDetail"])) + "\"/>");
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</StockAmount>");

                    //同型号现有库存 
                    sbXML.AppendLine("<StockModelAmount>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    // Same layout as the stock cell above, using the stock figures stored for the
                    // row's brand, spec and model.
                    sbXML.AppendLine("<a href=\"javascript:alert('" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockModelAmountDetail"]))) + "')\" alt=\"" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockModelAmountDetail"])) + "\">" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockModelAmount"])) + "</a>");
                    sbXML.AppendLine(" <input type=\"hidden\" class='StockModelAmount' id=\"" + ModelStockAmount + "\" value=\"" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockModelAmount"])) + "\"/>");
                    sbXML.AppendLine(" <input type=\"hidden\" class='ModelStockAmountDetail' id=\"" + ModelStockAmountDetail + "\" value=\"" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["StockModelAmountDetail"])) + "\"/>");
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</StockModelAmount>");

                    //供应商
                    if (BelleRia.Base.PublicFuction.CNullToInt(dr["MaterialType"]) == 2 && (CheckStatus == 0 || CheckStatus == 3))//若状态为(0:开立状态，3:驳回状态)
                    {
                        sbXML.AppendLine("<Supplier>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input type='text' class='Supplier' style='width:120px;' id='" + Supplier + "' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Supplier"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Supplier>");

                        sbXML.AppendLine("<SupplierCode>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input type='text' class='SupplierCode' style='width:120px;' id='" + SupplierCode + "' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierCode"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</SupplierCode>");

                        sbXML.AppendLine("<SupplierContact>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine("<input type='text' class='SupplierContact' style='width:120px;' id='" + SupplierContact + "' value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierContact"])) + "'/>");
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</SupplierContact>");
                    }
                    else
                    {
                        sbXML.AppendLine("<Supplier  class='Supplier'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Supplier"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</Supplier>");

                        sbXML.AppendLine("<SupplierCode  class='SupplierCode'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierCode"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</SupplierCode>");

                        sbXML.AppendLine("<SupplierContact  class='SupplierContact'>");
                        sbXML.AppendLine("<![CDATA[\n ");
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierContact"])));
                        sbXML.AppendLine("\n]]>");
                        sbXML.AppendLine("</SupplierContact>");
                    }

                    //合同编号
                    sbXML.AppendLine("<ContractCode class='ContractCode'>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    sbXML.AppendLine("<textarea type='text' disabled='disabled' class='ContractCode' style='width:120px;' id='" + ContractCode + "'>" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["ContractCode"])) + "</textarea>");
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</ContractCode>");

                    sbXML.AppendLine("<Pic>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    // Each row has its own attachment group. The hidden input hidFileID_n holds
                    // the row's PicFileID, the span BtnUpLoad_n is an empty placeholder, and
                    // FileList_n holds what GetEditList2 builds from the row's PicFileID and
                    // HouseId.
                    sbXML.AppendLine(" <input type=\"hidden\" class='Pic' id=\"hidFileID_" + OrderNumIndex + "\" value='" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["PicFileID"])) + "' />");
                    sbXML.AppendLine(" <span id=\"BtnUpLoad_" + OrderNumIndex + "\"></span>");
                    sbXML.AppendLine("  <div id=\"FileList_" + OrderNumIndex + "\">" + new BelleRia.Ado.SystemFile().GetEditList2(BelleRia.Base.PublicFuction.CNullToInt64(dr["PicFileID"]), BelleRia.Base.PublicFuction.CNullToInt64(dr["HouseId"])) + "</div>");
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</Pic>");

                    sbXML.AppendLine("<Remark>");
                    sbXML.AppendLine("<![CDATA[\n ");
                    if (CheckStatus == 0 || CheckStatus == 3)//若状态为(0:开立状态，3:驳回状态)
                        sbXML.AppendLine("<textarea type='text' class='Remark' style='width:120px;' id='" + Remark + "'>" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Remark"])) + "</textarea>");
                    else
                        sbXML.AppendLine(HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["Remark"])));
                    sbXML.AppendLine("\n]]>");
                    sbXML.AppendLine("</Remark>");

                    sbXML.AppendLine("</Item>");
                }
                sbXML.Append("</TABLE>");
                // escape percent-encodes reserved and non-ASCII characters across the whole XML,
                // so the caller has to unescape it before parsing.
                return Microsoft.JScript.GlobalObject.escape(sbXML.ToString());
            }
            catch (Exception err)
            {
                // On failure the message is returned in the same escaped form as the XML, so the
                // caller tells success from failure by the content, not by an exception.
                ErrMsg = err.Message;
                return Microsoft.JScript.GlobalObject.escape(ErrMsg);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="DataJson">A表数据</param>
        /// <param name="DetailDataJson">List<B表数据></param>
        /// <returns>保存结果</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string DataJson, string DetailDataJson)
        {
            // Both arguments are JSON. The header is parsed before the permission check, and the
            // detail list only after the check passes.
            AssetBuyBillE AssetBuyBillE = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetBuyBillE>(DataJson);
            // Without modify permission nothing is stored. The caller gets a serialized ReturnCode
            // with Code -1 and the summary text, which has the same shape as a normal result.
            if (!new BelleRia.Base.Authorization("30502005").Modify)
            {
                BelleRia.Base.ReturnCode deny = new BelleRia.Base.ReturnCode();
                deny.Code = -1;
                deny.Summary = "没有修改权限";
                return Newtonsoft.Json.JsonConvert.SerializeObject(deny);
            }
            List<AssetBuyBillDetailE> DetailEList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AssetBuyBillDetailE>>(DetailDataJson);
            // The entity layer's Save receives the header, the details and false. The ReturnCode
            // it returns is serialized unchanged for the browser.
            BelleRia.Base.ReturnCode SCode = new WyglClass.StoreHouseNew.AssetBuy().Save(AssetBuyBillE, DetailEList, false);
            return Newtonsoft.Json.JsonConvert.SerializeObject(SCode);
        }

        /// <summary>
        /// 获取当前库存数量与单位
        /// </summary>
        /// <param name="SupplyType">物料类型</param>
        /// <param name="Code">物料标准</param>
        /// <param name="MaterialID">物料ID</param>
        /// <param name="HouseId">城市ID</param>
        /// <returns>结果:数量加单位</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetUnInStock(int SupplyType, string Code, string MaterialID, string HouseId)
        {
            // Sums Amount minus InStockAmount over detail rows of bills for the given house that
            // have ISDel 0 and a CheckStatus other than 4, grouped by unit. It returns the first
            // row as an Int64 amount followed by the unit: 12 and "pcs" give "12pcs". An empty
            // result gives "".
            string strSql = "";
            string rs = "";
            switch (SupplyType)
            {
                // Types 0 and 1 match on both MaterialID and Code, while type 2 matches on
                // MaterialID alone.
                case 0:
                    strSql = "select SUM(a.Amount-a.InStockAmount) Amount,a.Unit from SH_AssetBuyBillDetail a with (nolock) left join SH_AssetBuyBill b with (nolock) ON a.BuyBillID=b.ID where a.MaterialType=0 and a.MaterialID=@MaterialID and a.Code=@Code and b.HouseId=@HouseId and b.ISDel=0 and b.CheckStatus!=4 group by a.Unit";
                    break;
                case 1:
                    strSql = "select SUM(a.Amount-a.InStockAmount) Amount,a.Unit from SH_AssetBuyBillDetail a with (nolock) left join SH_AssetBuyBill b with (nolock) ON a.BuyBillID=b.ID where a.MaterialType=1 and a.MaterialID=@MaterialID and a.Code=@Code and b.HouseId=@HouseId and b.ISDel=0 and b.CheckStatus!=4 group by a.Unit";
                    break;
                case 2:
                    strSql = "select SUM(a.Amount-a.InStockAmount) Amount,a.Unit from SH_AssetBuyBillDetail a with (nolock) left join SH_AssetBuyBill b with (nolock) ON a.BuyBillID=b.ID where a.MaterialType=2 and a.MaterialID=@MaterialID and b.HouseId=@HouseId and b.ISDel=0 and b.CheckStatus!=4 group by a.Unit";
                    break;
            }
            DataTable dt = new DataTable();
            BelleRia.Base.ParameterList paras = new BelleRia.Base.ParameterList();
            paras.addParameter("@MaterialID", MaterialID);
            paras.addParameter("@Code", Code);
            paras.addParameter("@HouseId", HouseId);
            // All three values are passed as parameters, not spliced into the SQL text.
            BelleRia.DataSource.Query(strSql, paras, dt);
            if (dt.Rows.Count > 0)
            {
                // When the material appears with several units, the query returns one row per unit
                // and only the first row returned is used.
                rs = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]).ToString() + BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0][1]);//数目+单位
            }
            return rs;
        }

        /// <summary>
        /// 根据物料id查询现有库存
        /// </summary>
        /// <param name="MaterialID">物料ID</param>
        /// <param name="MaterialType">物料类型</param>
        /// <param name="HouseId">区域ID</param>
        /// <returns>查询结果</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string StockAmount(string MaterialID, int MaterialType, string HouseId)
        {
            // Sums the balance per storehouse of the house for one material. It returns a
            // hand-built JSON string with the total in Amount and one line per storehouse in
            // Detail, for example 【Main】:5.00pcs.
            string result = "";
            Int64 Amount = 0;
            StringBuilder detail = new StringBuilder();
            // The inner join on sh.HouseId limits balances to the given house's storehouses, and
            // sh.IsDel=0 drops deleted ones. Grouping by storehouse gives one row each, with the
            // unit name taken from System_ParamValue for the material's unit.
            string strSql = "select SUM(B.Amount) Amount,sh.StoreHouseName,p.ParamValueName from SH_MaterialBalance  B with (nolock) " +
                            "inner join SH_StoreHouse sh with (nolock) on B.StoreHouseID=sh.ID and sh.HouseId=@HouseId " +
                            "left join SH_Material m with (nolock) on B.MaterialID=m.ID " +
                            "left join System_ParamValue p with (nolock) on p.ParamTypeID='1060' and p.ParamValue=m.Unit "+
                            "where B.MaterialID=@MaterialID and sh.IsDel=0 group by B.StoreHouseID,sh.StoreHouseName,p.ParamValueName";
            BelleRia.Base.ParameterList paras = new BelleRia.Base.ParameterList();
            paras.addParameter("@MaterialType", MaterialType.ToString());
            paras.addParameter("@MaterialID", MaterialID);
            paras.addParameter("@HouseId", HouseId);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, paras, dt);
            foreach (DataRow dr in dt.Rows)
            {
                // The total adds each storehouse's amount as Int64, while the detail line shows
                // the same amount through "{0:F}". A fractional balance therefore keeps its
                // decimals in Detail but not in Amount.
                Amount += BelleRia.Base.PublicFuction.CNullToInt64(dr["Amount"]);
                detail.AppendLine("【" + BelleRia.Base.PublicFuction.CNullToStr(dr["StoreHouseName"]) + "】:" + string.Format("{0:F}", BelleRia.Base.PublicFuction.CNullToDec(dr["Amount"])) + BelleRia.Base.PublicFuction.CNullToStr(dr["ParamValueName"])+"   ");
            }   
            // AppendLine ends each detail line with Environment.NewLine, which is "\r\n" on
            // Windows. The Replace turns those into the two-character escapes, so the JSON string
            // stays on one line and a JSON parser reads them back as line breaks. With no rows,
            // the result has Amount "0" and an empty Detail.
            result = "{\"Amount\":\"" + Amount + "\",\"Detail\":\"" + detail.ToString() + "\"}";
            return result.Replace("\r\n","\\r\\n");
        
        }

        /// <summary>
        /// 根据减料id查询现有库存
        /// </summary>
        /// <param name="MaterialID">物料ID</param>
        /// <param name="MaterialType">物料类型</param>
        /// <param name="HouseId">区域ID</param>
        /// <param name="Brand">品牌</param>
        /// <param name="Spec">规格</param>
        /// <param name="Model">型号</param>
        /// <returns>查询结果</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string ModelStockAmount(string MaterialID, int MaterialType, string HouseId,string Brand,string Spec,string Model)
        {
            // Same result shape as StockAmount, but only balances whose inbound detail row, found
            // through RKDetailId, has exactly the given brand, spec and model are counted.
            string result = "";
            Int64 Amount = 0;
            StringBuilder detail = new StringBuilder();
            string strSql = "select SUM(B.Amount) Amount,sh.StoreHouseName,p.ParamValueName from SH_MaterialBalance  B with (nolock) " +
                            "inner join SH_StoreHouse sh with (nolock) on B.StoreHouseID=sh.ID and sh.HouseId=@HouseId " +
                            "left join SH_AssetInOutStockBillDetail d with (nolock) on d.ID=B.RKDetailId "+
                            "left join SH_Material m with (nolock) on B.MaterialID=m.ID "  +
                            "left join System_ParamValue p with (nolock) on p.ParamTypeID='1060' and p.ParamValue=m.Unit " +
                            "where B.MaterialID=@MaterialID and d.Brand=@Brand and d.Spec=@Spec and d.Model=@Model and sh.IsDel=0 " +
                            "group by B.StoreHouseID,sh.StoreHouseName,p.ParamValueName";

            BelleRia.Base.ParameterList paras = new BelleRia.Base.ParameterList();
            paras.addParameter("@MaterialType", MaterialType.ToString());
            paras.addParameter("@MaterialID", MaterialID);
            paras.addParameter("@HouseId", HouseId);
            paras.addParameter("@Brand", Brand);
            paras.addParameter("@Spec", Spec);
            paras.addParameter("@Model", Model);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, paras, dt);
            foreach (DataRow dr in dt.Rows)
            {
                // As in StockAmount, the total sums Int64 values while each detail line formats
                // the decimal amount.
                Amount += BelleRia.Base.PublicFuction.CNullToInt64(dr["Amount"]);
                detail.AppendLine("【" + BelleRia.Base.PublicFuction.CNullToStr(dr["StoreHouseName"]) + "】:" + string.Format("{0:F}", BelleRia.Base.PublicFuction.CNullToDec(dr["Amount"])) + BelleRia.Base.PublicFuction.CNullToStr(dr["ParamValueName"]) + "   ");
            }
            result = "{\"Amount\":\"" + Amount + "\",\"Detail\":\"" + detail.ToString() + "\"}";
            // The same line-break escaping as StockAmount keeps Detail on a single JSON line.
            return result.Replace("\r\n", "\\r\\n");
        }
        #endregion
    }
}
