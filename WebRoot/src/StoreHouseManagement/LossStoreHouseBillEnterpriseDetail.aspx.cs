/*
 * Shows and edits one stock bill whose rows are saved through SaveBFBillStock. On first load,
 * InitForm fills the header controls. For an existing bill it reads the stored row named by the ID
 * value; for a new bill it uses the HouseID and HouseName query values and the signed-in user's
 * department and branch company. The client then calls GridDataBand over AjaxPro to get the detail
 * rows as an escaped XML-like table whose cells hold ready-made HTML inputs. Save takes the edited
 * header and rows back as JSON. InitForm and GridDataBand both apply the same CheckStatus rule to
 * decide whether the bill is still editable.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;
using Newtonsoft.Json;

namespace WebRoot.StoreHouseManagement
{
    public partial class LossStoreHouseBillEnterpriseDetail : BasePage
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public string HouseId = "0";
        /// <summary>
        /// 单据ID
        /// </summary>
        public long CID = 0;
        /// <summary>
        /// House name taken URL-decoded from the HouseName query value; InitForm uses it only to
        /// prefill HouseName when a new bill is opened.
        /// </summary>
        public string strHouseName = "";
        /// <summary>
        /// 前台用于取回库房Id
        /// </summary>
        protected string StoreHouseID = "";
        /// <summary>
        /// 前台用于取回库房Name
        /// </summary>
        protected string StoreHouseName = "";
        /// <summary>
        /// 只读属性
        /// </summary>
        protected int IsOnlyRead = 0;
        /// <summary>
        /// 附件列表
        /// </summary>
        protected string FileList = "";


        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(LossStoreHouseBillEnterpriseDetail));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialApplyBuyBillEnterpriseDetail));
            HouseId = PublicFuction.CNullToStr(Request.QueryString["HouseID"]);
            strHouseName = PublicFuction.CNullToStr(System.Web.HttpUtility.UrlDecode(Request.QueryString["HouseName"]));
            // The HttpRequest indexer searches the query string, then form fields, cookies and
            // server variables, so the bill ID may also arrive as a posted field; a CID of 0 or
            // less makes InitForm treat the page as a new bill.
            CID = PublicFuction.CNullToInt64(Request["ID"]);
            if (!IsPostBack)
            {
                InitForm();
            }
            // The Modify right for permission code 30502035 is checked on every request, postbacks
            // included, so the save buttons stay hidden for users without it; Save repeats the
            // same check because hiding a button does not stop a direct AjaxPro call.
            Authorization auth = new Authorization("30502035");
            if (!auth.Modify)
            {
                btnSave.Visible = false;
                btnSaveAndApprove.Visible = false;
            }
            if (!IsPostBack)
            {
                InitForm();
            }
        }

        /// <summary>
        /// Runs on first load only, so values typed into the controls are not overwritten on
        /// postback. It either loads a stored bill or prefills a new one, then uses isCanModify to
        /// lock the form when the stored CheckStatus no longer allows edits.
        /// </summary>
        private void InitForm()
        {
            bool isCanModify = true;
            long FileId = 0;
            if (CID > 0)
            {
                // Existing bills never show the save-and-approve button, whatever the permission
                // check in Page_Load finds.
                btnSaveAndApprove.Visible = false;
                // Only row 0 is read as the bill header; if no row comes back, every control stays
                // blank, isCanModify stays true and hidFileID is left unset.
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    // The radio pairs for AssetBelong, HouseType and IsContainFixedAsset all
                    // follow one rule: a stored value of 0 checks the _0 button and any other
                    // value checks the other one, so exactly one of each pair is set.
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
                    StoreHouseID = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    TechName.Value = PublicFuction.CNullToStr(dr["TechName"]);
                    TechAccount.Value = PublicFuction.CNullToStr(dr["TechAccount"]);
                    FinancialName.Value = PublicFuction.CNullToStr(dr["FinancialName"]);
                    FinancialAccount.Value = PublicFuction.CNullToStr(dr["FinancialAccount"]);
                    SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    InOutStockDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    // The public HouseId field is overwritten with the bill's stored house, so
                    // after an existing bill loads it no longer reflects the HouseID query value.
                    HouseId = PublicFuction.CNullToStr(dr["HouseId"]);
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
                    ApplyUserName.Value = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    ApplyUserAccount.Value = PublicFuction.CNullToStr(dr["ApplyUserAccount"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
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
                    // A bill with a FileID above 0 gets its attachment list markup from
                    // GetEditList2, scoped by the bill's house; otherwise getFileId allocates a
                    // new ID. Either way hidFileID ends up holding a file ID for the client.
                    FileId = PublicFuction.CNullToInt64(dr["FileID"]);
                    if (FileId > 0)
                    {
                        FileList = new SystemFile().GetEditList2(FileId, PublicFuction.CNullToInt64(dr["HouseId"]));
                    }
                    else
                    {
                        FileId = new SystemFile().getFileId();
                    }
                    hidFileID.Value = FileId.ToString();
                    hidPropertyManagementLeader.Value = PublicFuction.CNullToStr(dr["PropertyManagementLeader"]);
                    txtPropertyManagementLeaderName.Value = PublicFuction.CNullToStr(dr["PropertyManagementLeaderName"]);
                    // Only CheckStatus 0 and 3 leave the bill editable: a status of 1 sets
                    // isCanModify false and IsOnlyRead to 1, while 3 keeps both unchanged.
                    // GridDataBand repeats this exact test, so the two places must change
                    // together.
                    int status = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    if (status != 0 && status != 3)
                    {
                        isCanModify = false;
                        IsOnlyRead = 1;
                    }
                    PurchaseInquirer.Value = PublicFuction.CNullToStr(dr["PurchaseInquirer"]);
                    PurchaseInquirerAccount.Value = PublicFuction.CNullToStr(dr["PurchaseInquirerAccount"]);
                }
            }
            else
            {
                // New bill: the house comes from the query string and the applicant is the
                // signed-in user.
                hidHouseId.Value = HouseId;
                HouseName.Value = strHouseName;
                ApplyUserAccount.Value = SystemUsers.Account;
                ApplyUserName.Value = SystemUsers.UserName;
                // Only the first department row returned for the account is used; with no rows the
                // department fields stay empty.
                DataTable dt = new SystemDepartment().QueryByUserAccount(SystemUsers.Account);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                }
                // The branch company is looked up by the user's DepartmentID, not by the
                // department row found above, and only its first row is used.
                DataTable companytable = AssetBuy.QueryBranchCompany(SystemUsers.DepartmentID.ToString());
                if (companytable.Rows.Count > 0)
                {
                    DataRow dr = companytable.Rows[0];
                    CompanyName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                }
                // A new file ID is allocated on each first load of a new bill, so hidFileID always
                // carries an ID in this branch.
                FileId = new SystemFile().getFileId();
                hidFileID.Value = FileId.ToString();
            }

            // Read-only bills lose the save button and get their picker text boxes disabled;
            // disabled inputs are not submitted with a form. RowOper is hidden by inline style
            // rather than Visible=false, so it is still rendered.
            if (!isCanModify)
            {
                btnSave.Visible = false;
                CompanyName.Attributes.Add("disabled", "disabled");
                TechName.Attributes.Add("disabled", "disabled");
                FinancialName.Attributes.Add("disabled", "disabled");
                HouseName.Attributes.Add("disabled", "disabled");
                ApplyUserName.Attributes.Add("disabled", "disabled");
                ApplyDeptName.Attributes.Add("disabled", "disabled");

                RowOper.Attributes.Add("style", "display:none");
            }
        }

        /// <summary>
        /// Builds the whole detail grid as a single page for the bill whose ID is passed as
        /// Condition: Count and PageSize both equal the row count and CurrentPage is 0.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {

            // A Condition that converts to 0 yields an empty string, the same result as a bill
            // with no detail rows.
            long BillID = PublicFuction.CNullToInt64(Condition);
            if (BillID == 0) return "";
            bool isCanModify = true;
            string Invoice = "";
            // The header row supplies a default Invoice and the editable flag; if the header row
            // is missing, rows are rendered as editable.
            DataTable BillInfodt = new InOutStock().QueryBuyInStockBillInfo(BillID, null);
            if (BillInfodt.Rows.Count > 0)
            {
                Invoice = PublicFuction.CNullToStr(BillInfodt.Rows[0]["Invoice"]);
                int status = PublicFuction.CNullToInt(BillInfodt.Rows[0]["CheckStatus"]);
                if (status != 0 && status != 3)
                    isCanModify = false;
            }

            DataTable DetialInfodt = new InOutStock().QueryBuyInStockDetailInfo(BillID, null);
            if (DetialInfodt.Rows.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("<TABLE>");
                sb.Append("<Count>" + DetialInfodt.Rows.Count.ToString() + "</Count>");
                sb.Append("<PageSize>" + DetialInfodt.Rows.Count.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>0</CurrentPage>");
                // Element IDs for row i end in i + 1, matching the OrderNum shown for that row;
                // for example, the third row's amount box is TD_Amount_3 and its attachment holder
                // is hidFileID_3.
                for (int i = 0; i < DetialInfodt.Rows.Count; i++)
                {
                    DataRow dr = DetialInfodt.Rows[i];
                    string HandleTypeID = "TD_HandleType_" + (i + 1);
                    string HandleMonyID = "TD_HandleMony_" + (i + 1);
                    string AmountID = "TD_Amount_" + (i + 1);
                    string BrandID = "TD_Brand_" + (i + 1);
                    string SpecID = "TD_Spec_" + (i + 1);
                    string ModelID = "TD_Model_" + (i + 1);
                    string BFReasonID = "TD_BFReason_" + (i + 1);
                    string RemarkID = "TD_Remark_" + (i + 1);
                    string UseTimeID = "TD_UseTime_" + (i + 1);
                    string HasUseTimeID = "TD_HasUseTime_" + (i + 1);
                    string ProductionDateID = "TD_ProductionDate_" + (i + 1);
                    string WarrantyID = "TD_Warranty_" + (i + 1);
                    // Each cell's content is wrapped in CDATA so embedded HTML does not break the
                    // XML-like structure. Text from the row is HTML-encoded, while numbers
                    // formatted by KeepFourDec are written as is.
                    sb.Append("<Item>");
                    sb.Append("<ID>");
                    // The checkbox value is the detail row's ID; every row's checkbox shares the
                    // id and name CID.
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ID"])) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0);background:null);\">");
                    sb.Append("\n]]></ID>");
                    sb.Append("<OrderNum class='OrderNum'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append((i + 1));
                    sb.Append("\n]]>");
                    sb.Append("</OrderNum>");
                    sb.Append("<MaterialCode class='MaterialCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialCode>");

                    // MaterialID, MaterialClassID, StockAmount and FromDetialID carry
                    // display='none' on the element, marking them as data columns rather than
                    // visible ones.
                    sb.Append("<MaterialID class='MaterialID' display='none'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialID"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialID>");

                    sb.Append("<MaterialName class='MaterialName'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialName>");

                    sb.Append("<Brand class='Brand'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])));
                    sb.Append("\n]]>");
                    sb.Append("</Brand>");

                    sb.Append("<Spec class='Spec'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])));
                    sb.Append("\n]]>");
                    sb.Append("</Spec>");

                    sb.Append("<Model class='Model'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])));
                    sb.Append("\n]]>");
                    sb.Append("</Model>");

                    sb.Append("<MaterialClass class='MaterialClass'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetClassName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialClass>");
                    sb.Append("<MaterialClassID class='MaterialClassID' display='none'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetClass"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialClassID>");
                    // Editable bills get a text box seeded with MinUnitAmount at four decimals and
                    // checked by CheckNumFour on keyup. Read-only bills get the plain number, with
                    // the Amount class on the element instead.
                    if (isCanModify)
                    {
                        sb.Append("<Amount>");
                        sb.Append("<![CDATA[\n ");
                        sb.Append("<input name='Amount' type='text' class='Amount' style='width:50px);' id='" + AmountID + "'  value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");
                    }
                    else
                    {
                        sb.Append("<Amount class='Amount'>");
                        sb.Append("<![CDATA[\n ");
                        sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                    }
                    // Shared closing for both branches above; each branch opens its own CDATA
                    // section.
                    sb.Append("\n]]>");
                    sb.Append("</Amount>");

                    sb.Append("<MinUnitName class='MinUnitName'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MinUnitName>");

                    sb.Append("<Price class='Price'>");
                    sb.Append("<![CDATA[\n ");
                    // Price and TotalMoney come straight from stored columns and are not
                    // recomputed from Amount here.
                    sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                    sb.Append("\n]]>");
                    sb.Append("</Price>");

                    sb.Append("<TotalMoney class='TotalMoney'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                    sb.Append("\n]]>");
                    sb.Append("</TotalMoney>");


                    sb.Append("<AssetCode class='AssetCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</AssetCode>");

                    sb.Append("<NCCode class='NCCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["NCCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</NCCode>");

                    sb.Append("<FromBillNo class='FromBillNo'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["FromBillNo"])));
                    sb.Append("\n]]>");
                    sb.Append("</FromBillNo>");
                    sb.Append("<InOutStockDate class='InOutStockDate'>");
                    sb.Append("<![CDATA[\n");
                    // The value shown under InOutStockDate is the detail row's RKDate column, not
                    // the header's InOutStockDate.
                    sb.Append(PublicFuction.CNullToDateString(dr["RKDate"]));
                    sb.Append("\n]]>");
                    sb.Append("</InOutStockDate>");
                    sb.Append("<UseTime>");
                    sb.Append("<![CDATA[\n ");
                    if (isCanModify)
                    {
                        sb.Append("<input type='text' class='UseTime' style='width:80px;' id='" + UseTimeID + "' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["UseTime"])) + "'/>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["UseTime"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</UseTime>");

                    sb.Append("<HasUseTime>");
                    sb.Append("<![CDATA[\n ");
                    if (isCanModify)
                    {
                        sb.Append("<input type='text' class='HasUseTime' style='width:80px;' id='" + HasUseTimeID + "' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HasUseTime"])) + "'/>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HasUseTime"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</HasUseTime>");

                    // ProductionDate and Warranty are rendered as date-picker inputs even on
                    // read-only bills, unlike UseTime, HasUseTime, BFReason and Remark.
                    sb.AppendLine("<ProductionDate>");
                    sb.AppendLine("<![CDATA[\n ");
                    string s_ProductDate = PublicFuction.CNullToDateString(dr["ProductionDate"]);
                    // The fixed placeholder date compared here is shown as an empty box rather
                    // than as a date.
                    if (s_ProductDate == "1900-01-01")
                        s_ProductDate = "";
                    sb.AppendLine("<input type='text' id='" + ProductionDateID + "' style='width:90px' class='ProductionDate Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + s_ProductDate + "'/>");
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</ProductionDate>");

                    sb.AppendLine("<Warranty>");
                    sb.AppendLine("<![CDATA[\n ");
                    string s_Warranty = PublicFuction.CNullToDateString(dr["Warranty"]);
                    if (s_Warranty == "1900-01-01")
                        s_Warranty = "";
                    sb.AppendLine("<input type='text' id='" + WarrantyID + "' style='width:90px' class='Warranty Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + s_Warranty + "'/>");
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</Warranty>");

                    sb.Append("<InvoiceTitle class='InvoiceTitle'>");
                    sb.Append("<![CDATA[\n ");
                    // Invoice carries over between rows: a row with a nonblank Invoice replaces
                    // the running value, and later blank rows reuse it. For example, header A,
                    // then row 1 blank shows A, row 2 with B shows B, and row 3 blank shows B.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["Invoice"])))
                    {
                        Invoice = PublicFuction.CNullToStr(dr["Invoice"]);
                    }
                    sb.Append(HttpUtility.HtmlEncode(Invoice));
                    sb.Append("\n]]>");
                    sb.Append("</InvoiceTitle>");

                    sb.Append("<BFReason>");
                    sb.Append("<![CDATA[\n ");
                    if (isCanModify)
                    {
                        sb.Append("<textarea type='text' class='BFReason' style='width:120px);' id='" + BFReasonID + "'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BFReason"])) + "</textarea>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["BFReason"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</BFReason>");
                    // HandleMony is always an editable textarea, whatever isCanModify says.
                    sb.AppendLine("<HandleMony>");
                    sb.AppendLine("<![CDATA[\n");
                    sb.Append("<textarea type='text' class='HandleMony' style='width:120px);' id='" + HandleMonyID + "'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["HandleMony"])) + "</textarea>");
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</HandleMony>");
                    sb.AppendLine("<HandleType>");
                    sb.AppendLine("<![CDATA[\n ");
                    sb.AppendLine("<select class='HandleType'id='" + HandleTypeID + "' onchange=\"HandleChange(this)\">");
                    // The parameter list is queried again for every detail row. An option is
                    // marked selected when its ParamValue string equals the row's HandleType
                    // string; with no match, the browser keeps the value 0 placeholder selected
                    // because it comes first.
                    DataTable dtHandleType = new SystemParamValue().queryParam(" and ParamTypeID='30502036'");
                    sb.AppendLine("<option value='0'>--请选择--</option>");
                    foreach (System.Data.DataRow dr1 in dtHandleType.Rows)
                    {
                        sb.AppendFormat("<option value='{0}' " + (PublicFuction.CNullToStr(dr["HandleType"]) == PublicFuction.CNullToStr(dr1["ParamValue"]) ? " selected " : "") + ">{1}</option>", HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr1["ParamValue"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr1["ParamValueName"])));
                    }
                    sb.AppendLine("</select>");
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</HandleType>");
                    sb.AppendLine("<Pic>");
                    sb.AppendLine("<![CDATA[\n ");
                    // Each row keeps its own attachment ID from PicFileID in hidFileID_n and its
                    // own list from GetEditList2, scoped by the row's HouseId.
                    sb.AppendLine(" <input type=\"hidden\" class='Pic' id=\"hidFileID_" + (i + 1) + "\" value='" + PublicFuction.CNullToInt64(dr["PicFileID"]) + "' />");
                    sb.AppendLine("  <div id=\"FileList_" + (i + 1) + "\">" + new SystemFile().GetEditList2(PublicFuction.CNullToInt64(dr["PicFileID"]), PublicFuction.CNullToInt64(dr["HouseId"])) + "</div>");
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</Pic>");
                    sb.Append("<Remark>");
                    sb.Append("<![CDATA[\n ");
                    if (isCanModify)
                    {
                        sb.Append("<textarea type='text' class='Remark' style='width:120px);' id='" + RemarkID + "'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])) + "</textarea>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</Remark>");


                    sb.Append("<StockAmount class='StockAmount' display=\"none\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockAmount"])));
                    sb.Append("\n]]>");
                    sb.Append("</StockAmount>");

                    sb.Append("<FromDetialID display=\"none\" class='FromDetailID'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["FromDetailID"])));
                    sb.Append("\n]]>");
                    sb.Append("</FromDetialID>");

                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");
                // JScript escape turns the markup, including non-ASCII text, into an ASCII
                // %-encoded string, which the client must unescape before parsing.
                return Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns a serialized ReturnCode: Code -1 with a denial summary when the permission check
        /// fails, otherwise whatever SaveBFBillStock reports.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string BillJson, string DetailListJson)
        {
            AssetInOutStockBillE BillInfo = JsonConvert.DeserializeObject<AssetInOutStockBillE>(BillJson);
            if (!new Authorization("30502035").Modify)
            {
                ReturnCode deny = new ReturnCode();
                deny.Code = -1;
                deny.Summary = "没有修改权限";
                return JsonConvert.SerializeObject(deny);
            }
            // Json.NET maps the detail JSON onto AssetInOutStockBillDetailE by property name; the
            // header and the rows are handed to SaveBFBillStock together.
            List<AssetInOutStockBillDetailE> DetailList = JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(DetailListJson);

            ReturnCode calcRecod = new InOutStock().SaveBFBillStock(BillInfo, DetailList);
            return JsonConvert.SerializeObject(calcRecod);
        }

        /// <summary>
        /// 根据库房ID取得其类型编码(StoreHouseTypeId)
        /// </summary>
        /// <param name="ID">库房ID</param>
        /// <returns>库房对应的类型编码</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int GetStoreHouseTypeID(long ID)
        {
            // This local StoreHouseID hides the protected field of the same name. The method
            // returns the StoreHouseTypeId column, or 0 when the table is null or has no rows.
            int StoreHouseID = 0;
            DataTable houseDT = new StoreHouse().QueryStoreHouseInfoById(ID, null);
            if (houseDT != null && houseDT.Rows.Count > 0)
            {
                StoreHouseID = PublicFuction.CNullToInt(houseDT.Rows[0]["StoreHouseTypeId"]);
            }
            return StoreHouseID;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetHandleType()
        {
            // Uses the same ParamTypeID filter as the HandleType dropdown in GridDataBand, so the
            // client gets the same options; Json.NET writes the DataTable as an array of row
            // objects.
            DataTable dtHandleType = new SystemParamValue().queryParam(" and ParamTypeID='30502036'");
            string res = JsonConvert.SerializeObject(dtHandleType);
            return res;
        }
    }
}
