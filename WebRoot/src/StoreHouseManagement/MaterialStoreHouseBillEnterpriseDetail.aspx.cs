/*
 * Shows and edits one stock in/out bill, made of a header form and a grid of material rows.
 * Page_Load reads the bill ID, HouseID and HouseName from the request. On the first request
 * InitForm either fills the header from the stored bill or sets defaults for a new one, and in
 * both cases it reserves an attachment ID. The browser then calls the AjaxPro methods.
 * GridDataBand returns the detail rows as escaped XML, built by InOutStockXML as editable or
 * read-only markup depending on the bill's CheckStatus. Save posts the header and rows as JSON.
 * Permission code "30502020" hides the save buttons and also makes Save throw.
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
using WyglClass.StoreHouseNew;

namespace WebRoot.StoreHouseManagement
{
    /// <summary>
    /// Page class for one bill. Its controls are wired to markup by ID, and its fields carry the
    /// values worked out during load.
    /// </summary>
    public class MaterialStoreHouseBillEnterpriseDetail : BasePage
    {
        protected HtmlForm Form1;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnSaveAndApprove;
        protected Label lbl_Title;
        protected HtmlInputText Title;
        protected Label lbl_BillNo;
        protected HtmlInputText BillNo;
        protected Label lbl_BusType;
        protected HtmlSelect BusType;
        protected Label lbl_House;
        protected HtmlInputText HouseName;
        protected HtmlInputHidden hidHouseId;
        protected Label lbl_StoreHouseId;
        protected Label Label1;
        protected HtmlInputText FromBillNo;
        protected Label lbl_IsContainFixedAsset;
        protected HtmlInputRadioButton IsContainFixedAsset_1;
        protected HtmlInputRadioButton IsContainFixedAsset_0;
        protected Label Label7;
        protected HtmlInputHidden hidFileID;
        protected HtmlGenericControl BtnUpLoad;
        protected Label Label2;
        protected HtmlInputText SubmitDate;
        protected Label lbl_InOutStockDate;
        protected HtmlInputText InOutStockDate;
        protected Label lbl_DepartmentID;
        protected HtmlInputText CompanyName;
        protected HtmlInputHidden hidCompanyId;
        protected Label lbl_HouseType;
        protected HtmlInputRadioButton HouseType_0;
        protected HtmlInputRadioButton HouseType_1;
        protected HtmlGenericControl btnGrid;
        protected HtmlGenericControl RowOper;
        protected HtmlAnchor btnGridAdd;
        protected HtmlAnchor btnGridDel;
        protected HtmlAnchor btnExcelIN;

        /// <summary>
        /// Set from the HouseID query value first, then replaced by the stored bill's HouseId when
        /// an existing bill is loaded.
        /// </summary>
        public string HouseId = "0";
        /// <summary>
        /// Taken from Request["ID"]. A value above 0 means an existing bill is opened; 0 means a
        /// new bill is being created.
        /// </summary>
        public long CID = 0;
        /// <summary>
        /// House name taken from the query string. InitForm uses it only for a new bill, to prefill
        /// HouseName.
        /// </summary>
        public string strHouseName = "";
        /// <summary>
        /// Starts at 1 and is set to 0 by InitForm once a loaded bill's CheckStatus locks it
        /// against editing.
        /// </summary>
        public int CanEdit = 1;
        /// <summary>
        /// 所属仓库ID
        /// </summary>
        protected string StoreHouseID = "";
        /// <summary>
        /// This and StoreHouseID are filled only when an existing bill row is found. For a new bill
        /// they stay empty.
        /// </summary>
        protected string StoreHouseName = "";
        /// <summary>
        /// Holds the attachment-list HTML that GetEditList2 returns for the bill's FileID. It stays
        /// empty when the bill has no file ID yet.
        /// </summary>
        protected string FileList = "";//附件容器
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request so that the client-side proxy for the [AjaxMethod] members
            // below is emitted with the page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialStoreHouseBillEnterpriseDetail));
            // Request["ID"] searches the query string, the form and other collections.
            // CNullToInt64 turns the value into a long, which InitForm checks against 0.
            CID = PublicFuction.CNullToInt64(Request["ID"]);
            HouseId = PublicFuction.CNullToStr(Request.QueryString["HouseID"]);
            strHouseName = PublicFuction.CNullToStr(System.Web.HttpUtility.UrlDecode(Request.QueryString["HouseName"]));
            // The controls are filled only on the first GET. On postback they keep the values the
            // browser sends back, so calling InitForm again would overwrite the user's edits.
            if (!IsPostBack)
            {
                InitForm();
            }
            // Runs after InitForm and on every request. Without modify rights it hides both
            // buttons, whatever InitForm decided, so this check has the final say.
            Authorization auth = new Authorization("30502020");
            if (!auth.Modify)//判断当前用户是否具有修改权限
            {
                btnSave.Visible = false;
                btnSaveAndApprove.Visible = false;
            }
        }
        /// <summary>
        /// 初始化表单的数据
        /// </summary>
        private void InitForm()
        {
            // The attachment ID that ends up in hidFileID. It is either the bill's stored FileID
            // or a freshly allocated one.
            long tempFileID = 0;
            if (CID > 0)
            {
                // Save-and-approve is offered only when creating a bill. An existing bill can only
                // be saved.
                btnSaveAndApprove.Visible = false;
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                // If no bill row matches CID, every header control stays at its markup default and
                // no attachment ID is reserved.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    HouseId = PublicFuction.CNullToStr(dr["HouseId"]);
                    StoreHouseID = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    FromBillNo.Value = PublicFuction.CNullToStr(dr["FromBillNo"]);
                    // HouseType 0 checks HouseType_0. Any other value, including one CNullToInt
                    // converts from null, checks HouseType_1.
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
                    // Same two-way split for IsContainFixedAsset: 0 checks the "_0" radio, and
                    // anything else checks the "_1" radio.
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
                    // A stored FileID above 0 loads its existing attachment list, scoped by the
                    // row's HouseId. Otherwise a new ID is reserved, so that uploads made on this
                    // page still have an ID to attach to.
                    tempFileID = PublicFuction.CNullToInt64(dr["FileID"]);
                    if (tempFileID > 0)
                    {
                        FileList = new BelleRia.Ado.SystemFile().GetEditList2(tempFileID, PublicFuction.CNullToInt64(dr["HouseId"]));
                    }
                    else
                    {
                        tempFileID = new BelleRia.Ado.SystemFile().getFileId();
                    }
                    // The client reads this hidden value as the bill-level attachment ID when it
                    // uploads or saves.
                    hidFileID.Value = tempFileID.ToString();
                    BusType.Value = PublicFuction.CNullToStr(dr["BusType"]);
                    SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    InOutStockDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    int CheckStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    // The same test appears in InOutStockXML. Only statuses 0 and 3 leave the
                    // header editable. Any other status hides Save, disables the company and
                    // source-bill inputs, hides the grid buttons and sets CanEdit to 0.
                    if ((CheckStatus != 0) && (CheckStatus != 3))
                    {
                        btnSave.Visible = false;
                        CompanyName.Attributes.Add("disabled", "disabled");
                        FromBillNo.Attributes.Add("disabled", "disabled");
                        btnGrid.Attributes.Add("style", "display:none");//控制表体按钮不显示
                        CanEdit = 0;//不能录入
                    } else
                    {                        
                        // While the bill is still editable, the option at index 6 is removed from
                        // the BusType list. This relies on the markup listing that option seventh.
                        BusType.Items.RemoveAt(6);//去掉调拨的选项
                    }
                }
            }
            else
            {
                // A new bill also drops the option at index 6. The header is then defaulted from
                // the current user's department and from the house passed in the query string.
                BusType.Items.RemoveAt(6);//去掉调拨的选项
                // The first row of the branch-company lookup for the user's DepartmentID becomes
                // the default company. If there is no row, the company fields stay empty.
                DataTable dt = AssetBuy.QueryBranchCompany(BelleRia.Ado.SystemUsers.DepartmentID.ToString());
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    CompanyName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                }
                // The house comes from the HouseID and HouseName query values read in Page_Load.
                hidHouseId.Value = HouseId;
                HouseName.Value = strHouseName;
                // A new bill always gets a fresh attachment ID, so that files uploaded before the
                // first save have an ID to attach to.
                tempFileID = new BelleRia.Ado.SystemFile().getFileId();
                hidFileID.Value = tempFileID.ToString();
            }
        }

        /// <summary>
        /// 表格数据
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            // Condition carries the bill ID. PageSize and CurrentPage are not used, because all
            // rows are returned at once. An ID of 0 returns an empty string and no grid XML.
            long id = PublicFuction.CNullToInt64(Condition);
            if (id == 0)
                return "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(InOutStockXML(id));
            // JScript escape percent-encodes the XML so it survives the AjaxPro string transport.
            // The client must unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        /// <summary>
        ///  出入库单列表xml
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public string InOutStockXML(long CID)
        {
            // The detail rows and the bill header are queried separately. The header is read only
            // for its CheckStatus, which decides the row markup.
            DataTable dt = new InOutStock().QueryBuyInStockDetailInfo(CID, null);
            bool canEdit = true;//允许编辑
            // If the header row is missing, canEdit stays true and the editable markup is
            // produced.
            DataTable dtBill = new InOutStock().QueryBuyInStockBillInfo(CID, null);
            if (dtBill.Rows.Count > 0)
            {
                int CheckStatus = PublicFuction.CNullToInt(dtBill.Rows[0]["CheckStatus"]);
                if ((CheckStatus != 0) && (CheckStatus != 3)) //当只有单据是制单和退回的时候才允许编辑
                    canEdit = false;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<TABLE>");
            // Count and PageSize are both the row count and CurrentPage is 0. For 5 rows that
            // gives Count 5, PageSize 5, CurrentPage 0, meaning a single page holding every row.
            sb.Append("<Count>" + dt.Rows.Count + "</Count>");
            sb.Append("<PageSize>" + dt.Rows.Count + "</PageSize>");
            sb.Append("<CurrentPage>" + 0 + "</CurrentPage>");
            if (canEdit)
            {
                sb.Append(CanEditXml(dt));
            }else{
                sb.Append(NoEditXml(dt));
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }

        /// <summary>
        /// 不能编辑行
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string NoEditXml(DataTable dt)
        {
            // Read-only rows: most fields are written as HTML-encoded text inside CDATA.
            // Quantities and prices go through KeepFourDec. The date and attachment cells still
            // contain input markup.
            int j = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                // The TD_ IDs use j before the increment, while the checkbox value, OrderNum and
                // the attachment IDs use it after. For the first row that gives TD_Warranty_0
                // beside OrderNum 1 and hidFileID_1.
                string TD_AssetClass = "TD_AssetClass_" + j;
                string TD_Amount = "TD_Amount_" + j;
                string TD_Price = "TD_Price_" + j;
                string TD_UnitConvertRate = "TD_UnitConvertRate_" + j;//单价系数
                string TD_Warranty = "TD_Warranty_" + j;//保修期限
                string TD_WarrantyPeriod = "TD_WarrantyPeriod_" + j;//质保期
                string TD_ProductionDate = "TD_ProductionDate_" + j;//生产期
                string TD_Remark = "TD_Remark_" + j;//备注 
                j++;
                sb.AppendLine("<Item>");
                sb.AppendLine("<ID>");
                // The checkbox value is the 1-based row number. Every row's checkbox shares the ID
                // and name "CID".
                sb.AppendLine("<![CDATA[\n<input type=checkbox value='" + j + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                sb.AppendLine("\n]]></ID>");
                sb.AppendLine("<OrderNum class='OrderNum'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(j.ToString());
                sb.AppendLine("\n]]>");
                sb.AppendLine("</OrderNum>");
                sb.AppendLine("<MaterialCode class='MaterialCode'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MaterialCode>");
                sb.AppendLine("<MaterialID class='MaterialID' display='none'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialID"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MaterialID>");
                sb.AppendLine("<MaterialName class='MaterialName'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MaterialName>");
                sb.AppendLine("<Brand class='Brand'>");
                sb.AppendLine("<![CDATA[\n");
                // Brand is cut to its first 50 characters before encoding. For example, a
                // 60-character brand shows only its first 50.
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"]).Length > 50 ? PublicFuction.CNullToStr(dr["Brand"]).Substring(0, 50) : PublicFuction.CNullToStr(dr["Brand"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Brand>");
                sb.AppendLine("<Spec class='Spec'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Spec>");
                sb.AppendLine("<Model class='Model'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Model>");
                sb.AppendLine("<AssetClass>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetClassName"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</AssetClass>");
                sb.AppendLine("<AssetCode class='AssetCode'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCode"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</AssetCode>");
                sb.AppendLine("<NCCode class='NCCode'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["NCCode"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</NCCode>");
                sb.AppendLine("<Unit class='Unit'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Unit"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Unit>");
                sb.AppendLine("<Amount>");
                sb.AppendLine("<![CDATA[\n ");
                // Amount, Price, MinUnitAmount, StockPrice and TotalMoney are converted with
                // CNullToDec and formatted with KeepFourDec, not HTML-encoded.
                sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Amount>");
                sb.AppendLine("<Price>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Price>");
                sb.AppendLine("<MinUnitName class='MinUnitName'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MinUnitName>");
                sb.AppendLine("<MinUnitAmount class='MinUnitAmount'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MinUnitAmount>");
                sb.AppendLine("<StockPrice class='StockPrice'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</StockPrice>");
                sb.AppendLine("<TotalMoney class='TotalMoney'>");
                sb.AppendLine("<![CDATA[\n");
                sb.AppendLine(PublicFuction.KeepFourDec( PublicFuction.CNullToDec(dr["TotalMoney"]) ));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</TotalMoney>");
                sb.AppendLine("<Invoice class='Invoice'>");
                sb.AppendLine("<![CDATA[\n");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr( dr["Invoice"] )));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Invoice>"); 
                // InvoiceType "0" and "1" are mapped to their two labels. Any other value,
                // including empty, leaves the cell blank.
                string invoicetype = "";
                if (PublicFuction.CNullToStr(dr["InvoiceType"])=="0")
                {
                    invoicetype="物业";
                }
                if (PublicFuction.CNullToStr(dr["InvoiceType"]) == "1")
                {
                    invoicetype = "地产";
                }
                sb.AppendLine("<InvoiceType class='InvoiceType'>");
                sb.AppendLine("<![CDATA[\n");
                sb.AppendLine(invoicetype);
                sb.AppendLine("\n]]>");
                sb.AppendLine("</InvoiceType>");                
                sb.AppendLine("<Warranty>");
                sb.AppendLine("<![CDATA[\n ");
                // A date equal to 1900-01-01 is shown as an empty box. Any other date is printed
                // as yyyy-MM-dd inside a WdatePicker input.
                string warranty = Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd");
                if (warranty == "1900-01-01") warranty = "";
                sb.AppendLine("<input type='text' id='" + TD_Warranty + "' style='width:90px' class='Warranty Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + warranty + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Warranty>");
                sb.AppendLine("<WarrantyPeriod>");
                sb.AppendLine("<![CDATA[\n ");
                string warrantyPeriod = Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd");
                if (warrantyPeriod == "1900-01-01") warrantyPeriod = "";
                sb.AppendLine("<input type='text' id='" + TD_WarrantyPeriod + "' style='width:90px' class='WarrantyPeriod Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + warrantyPeriod + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</WarrantyPeriod>");
                sb.AppendLine("<ProductionDate>");
                sb.AppendLine("<![CDATA[\n ");
                string productionDate = Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd");
                if (productionDate == "1900-01-01") productionDate = "";
                sb.AppendLine("<input type='text' id='" + TD_ProductionDate + "' style='width:90px' class='ProductionDate Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + productionDate + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</ProductionDate>");
                sb.AppendLine("<Pic>");
                sb.AppendLine("<![CDATA[\n ");
                // The hidden field keeps the row's PicFileID. The div gets the existing file list
                // for that ID, scoped by the row's HouseId.
                sb.AppendLine(" <input type=\"hidden\" class='Pic' id=\"hidFileID_" + j + "\" value='" + PublicFuction.CNullToStr(dr["PicFileID"]) + "' />");
                sb.AppendLine("  <div id=\"FileList_" + j + "\">" + new BelleRia.Ado.SystemFile().GetEditList2(PublicFuction.CNullToInt64(dr["PicFileID"]), PublicFuction.CNullToInt64(dr["HouseId"])) + "</div>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Pic>");
                sb.AppendLine("<Remark>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Remark>");
                sb.AppendLine("</Item>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 修改行
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string CanEditXml(DataTable dt)
        {
             // Editable rows: the material code, ID and name stay as text, while most descriptive
             // and quantity fields become inputs carrying the class names the client collects on
             // save. The numbering follows the same 0-based TD_ and 1-based order scheme as
             // NoEditXml.
             int i = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                string TD_Amount = "TD_Amount_" + i;
                string TD_Price = "TD_Price_" + i;
                string TD_Brand = "TD_Brand_" + i;
                string TD_Spec = "TD_Spec_" + i;
                string TD_Model = "TD_Model_" + i;
                string TD_AssetClass = "TD_AssetClass_" + i;
                string TD_Unit = "TD_Unit_" + i;
                string TD_UnitConvertRate = "TD_UnitConvertRate_" + i;//单价系数
                string TD_Warranty = "TD_Warranty_" + i;//保修期限
                string TD_ProductionDate = "TD_ProductionDate_" + i;//生产期
                string TD_Remark = "TD_Remark_" + i;//备注  
                string TD_WarrantyPeriod = "TD_WarrantyPeriod_" + i;//质保期
                string TD_Invoice = "TD_Invoice_" + i;//发票号
                string TD_NCCode = "TD_NCCode_" + i;//NCCode
                string TD_MinUnitAmount = "TD_MinUnitAmount_" + i;//数量
                string TD_TotalMoney = "TD_TotalMoney_" + i;//金额

                i++;
                sb.AppendLine("<Item>");
                sb.AppendLine("<ID>");
                sb.AppendLine("<![CDATA[\n<input type=checkbox value='" + i + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                sb.AppendLine("\n]]></ID>");
                sb.AppendLine("<OrderNum class='OrderNum'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(i.ToString());
                sb.AppendLine("\n]]>");
                sb.AppendLine("</OrderNum>");
                sb.AppendLine("<MaterialCode class='MaterialCode'>");
                sb.AppendLine("<![CDATA[\n ");
                // MaterialCode and MaterialID are written without HtmlEncode, unlike the other
                // text cells.
                sb.AppendLine(PublicFuction.CNullToStr(dr["MaterialCode"]));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MaterialCode>");
                sb.AppendLine("<MaterialID class='MaterialID' display='none'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(PublicFuction.CNullToStr(dr["MaterialID"]));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MaterialID>");
                sb.AppendLine("<MaterialName class='MaterialName'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MaterialName>");
                sb.AppendLine("<Brand>");
                sb.AppendLine("<![CDATA[\n");
                // The input's maxlength of 50 matches the 50-character cut that read-only mode
                // applies to Brand.
                sb.AppendLine("<input type='text' class='Brand' style='width:90px;' id='" + TD_Brand + "' maxlength='50' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])) + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Brand>");
                sb.AppendLine("<Spec>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine("<input type='text' class='Spec' style='width:90px;' id='" + TD_Spec +"' value='"+ HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"]))+"'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Spec>");
                sb.AppendLine("<Model>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine("<input type='text' class='Model' style='width:90px;' id='" + TD_Model + "' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"]))+"'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Model>");
                sb.AppendLine("<AssetClass>");
                sb.AppendLine("<![CDATA[\n ");
                // Each row queries the parameter list for type "30501510" and builds a select from
                // it. A "0" placeholder option comes first.
                sb.AppendLine("<select class='AssetClass'id='" + TD_AssetClass + "'>");
                DataTable dt2 = new BelleRia.Ado.SystemParamValue().queryParam(" and ParamTypeID='30501510'");
                sb.AppendLine("<option value='0'>--请选择--</option>");
                foreach (DataRow item in dt2.Rows)
                {
                    // An option is marked selected when its ParamValue string equals the row's
                    // AssetClass string. If nothing matches, the browser shows the first option,
                    // the "0" placeholder.
                    sb.AppendFormat("<option value='{0}' " + (PublicFuction.CNullToStr(dr["AssetClass"]) == PublicFuction.CNullToStr(item["ParamValue"]) ? " selected " : "") + ">{1}</option>", HttpUtility.HtmlEncode(PublicFuction.CNullToStr(item["ParamValue"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(item["ParamValueName"])));
                }               
                sb.AppendLine("</select>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</AssetClass>");    
                sb.AppendLine("<AssetCode class='AssetCode'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["AssetCode"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</AssetCode>");
                sb.AppendLine("<NCCode>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine("<input type='text' class='NCCode' style='width:120px;' id='" + TD_NCCode + "' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["NCCode"]))+ "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</NCCode>");   
                sb.AppendLine("<Unit>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine("<input type='text' class='Unit' style='width:90px;' id='" + TD_Unit + "' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Unit"]))+"'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Unit>");
                sb.AppendLine("<Amount>");
                sb.AppendLine("<![CDATA[\n ");
                // Amount, MinUnitAmount and TotalMoney are inputs whose keyup handler is
                // CheckNumFour. Each has its own blur handler in the page's script.
                sb.AppendLine("<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + TD_Amount + "'  value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Amount>");
                sb.AppendLine("<Price class='Price'>");
                sb.AppendLine("<![CDATA[\n ");
                // Price and StockPrice stay as plain text even in editable mode. They carry class
                // names so the client can read them.
                sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Price>");
                sb.AppendLine("<MinUnitName class='MinUnitName'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinUnitName"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MinUnitName>");
                sb.AppendLine("<MinUnitAmount>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine("<input name='MinUnitAmount' type='text' class='MinUnitAmount' style='width:50px;' id='" + TD_MinUnitAmount + "'   onkeyup='CheckNumFour(this)' onblur=\"InputMinUnitAmountOnblur(this)\" value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])) + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</MinUnitAmount>");
                sb.AppendLine("<StockPrice class='StockPrice'>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                sb.AppendLine("\n]]>");
                sb.AppendLine("</StockPrice>");
                sb.AppendLine("<TotalMoney>");
                sb.AppendLine("<![CDATA[\n");
                sb.AppendLine("<input name='TotalMoney' type='text' class='TotalMoney' style='width:50px;' id='" + TD_TotalMoney + "' onkeyup='CheckNumFour(this)' onblur=\"InputTotalMoneyOnblur(this)\" value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])) + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</TotalMoney>");
                sb.AppendLine("<Invoice>");
                sb.AppendLine("<![CDATA[\n");
                sb.AppendLine("<input type='text' class='Invoice' style='width:120px;' id='" + TD_Invoice + "' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Invoice"]))+"'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Invoice>");
                sb.AppendLine("<InvoiceType>");
                sb.AppendLine("<![CDATA[\n");
                // The select gets the same three options in every case; only the selected one
                // changes. "0" or "1" selects the matching type, and any other value selects the
                // "-1" placeholder.
                sb.AppendLine("<select class='InvoiceType'>");
                if (PublicFuction.CNullToStr(dr["InvoiceType"]) == "0")
                {
                    sb.AppendLine("<option value=\"-1\">--请选择--</option>");
                    sb.AppendLine("<option value=\"0\" selected>物业</option>");
                    sb.AppendLine("<option value=\"1\">地产</option>");
                }
                else if (PublicFuction.CNullToStr(dr["InvoiceType"]) == "1")
                {
                    sb.AppendLine("<option value=\"-1\">--请选择--</option>");
                    sb.AppendLine("<option value=\"0\">物业</option>");
                    sb.AppendLine("<option value=\"1\" selected>地产</option>");
                }
                else
                {
                    sb.AppendLine("<option value=\"-1\" selected>--请选择--</option>");
                    sb.AppendLine("<option value=\"0\">物业</option>");
                    sb.AppendLine("<option value=\"1\">地产</option>");
                }
                sb.AppendLine("</select>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</InvoiceType>");
                sb.AppendLine("<Warranty>");
                sb.AppendLine("<![CDATA[\n ");
                // As in read-only mode, the 1900-01-01 date is shown as an empty picker.
                string warranty = Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd");
                if (warranty == "1900-01-01") warranty = "";
                sb.AppendLine("<input type='text' id='" + TD_Warranty + "' style='width:90px' class='Warranty Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + warranty + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Warranty>");
                sb.AppendLine("<WarrantyPeriod>");
                sb.AppendLine("<![CDATA[\n ");
                string warrantyPeriod = Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd");
                if (warrantyPeriod == "1900-01-01") warrantyPeriod = "";
                sb.AppendLine("<input type='text' id='" + TD_WarrantyPeriod + "' style='width:90px' class='WarrantyPeriod Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + warrantyPeriod + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</WarrantyPeriod>");

                sb.AppendLine("<ProductionDate>");
                sb.AppendLine("<![CDATA[\n ");
                string productionDate = Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd");
                if (productionDate == "1900-01-01") productionDate = "";
                sb.AppendLine("<input type='text' id='" + TD_ProductionDate + "' style='width:90px' class='ProductionDate Wdate' onfocus=\"WdatePicker({dataFmt:'yyyy-MM-dd'})\"  value='" + productionDate + "'/>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</ProductionDate>");
                // The file list is fetched before the Pic cell is written, so that its emptiness
                // can decide whether the upload span is visible.
                string htmlCell = new BelleRia.Ado.SystemFile().GetEditList2(PublicFuction.CNullToInt64(dr["PicFileID"]), PublicFuction.CNullToInt64(dr["HouseId"]));
                sb.AppendLine("<Pic>");
                sb.AppendLine("<![CDATA[\n ");
                sb.AppendLine(" <input type=\"hidden\" class='Pic' id=\"hidFileID_" + i + "\" value='" + PublicFuction.CNullToStr(dr["PicFileID"]) + "' />");
                // The upload span BtnUpLoad_{i} is visible only when the row has no attachment
                // list yet. Otherwise it is written with display:none.
                if (string.IsNullOrEmpty(htmlCell))
                {
                    sb.AppendLine(" <span id=\"BtnUpLoad_" + i + "\" style=\"height:21px\"></span>");
                }
                else
                {
                    sb.AppendLine(" <span id=\"BtnUpLoad_" + i + "\" style=\"height:21px;display:none\"></span>");
                }
                sb.AppendLine("  <div id=\"FileList_" + i + "\">" + htmlCell + "</div>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Pic>");                
                sb.AppendLine("<Remark>");
                sb.AppendLine("<![CDATA[\n ");
                // Remark is a textarea. Its encoded text sits between the tags rather than in a
                // value attribute.
                sb.AppendLine("<textarea type='text' class='Remark' style='width:120px;' id='" + TD_Remark + "'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"]))+ "</textarea>");
                sb.AppendLine("\n]]>");
                sb.AppendLine("</Remark>");
                sb.AppendLine("</Item>");
            }
            return sb.ToString();
        }


        /// <summary>
        /// 保存按钮触发的事件
        /// </summary>
        /// <param name="BillJson"></param>
        /// <param name="DetailListJson"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string BillJson, string DetailListJson)
        {
            // Repeats the Page_Load permission check, because hiding the buttons does not stop the
            // client from calling this method directly. A user without modify rights gets
            // UnauthorizedAccessException.
            if (!new Authorization("30502020").Modify)//判断当前用户是否具有修改权限
            {
                throw new UnauthorizedAccessException();
            }
            // The client sends the header as one JSON object and the rows as a JSON array. They
            // are deserialized into the bill entity and a list of detail entities.
            WyglClass.StoreHouseNew.Entity.AssetInOutStockBillE BillE = Newtonsoft.Json.JsonConvert.DeserializeObject<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillE>(BillJson);
            List<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillDetailE> DetailListE = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillDetailE>>(DetailListJson);
            // Persisting is left to SaveUnBuyBillInStock. Its ReturnCode is serialized back to
            // JSON for the caller to inspect.
            BelleRia.Base.ReturnCode rc = new InOutStock().SaveUnBuyBillInStock(BillE, DetailListE);
            return Newtonsoft.Json.JsonConvert.SerializeObject(rc);
        }      

        /// <summary>
        /// 生成新的附件ID
        /// </summary>
        /// <returns>附件ID</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetFileID()
        {
            // Reserves a new attachment ID for the client, for example when a row needs its own
            // PicFileID.
            return new BelleRia.Ado.SystemFile().getFileId().ToString();
        }
        /// <summary>
        /// 获取所属仓库类型
        /// </summary>
        /// <param name="ID">仓库ID</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int GetStoreHouseTypeID(long ID)
        {
            // Returns the StoreHouseTypeId of the first matching store house. It returns 0 when
            // the query gives null or no rows.
            int StoreHouseType = 0;
            DataTable dt = new StoreHouse().QueryStoreHouseInfoById(ID, null);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                StoreHouseType = PublicFuction.CNullToInt(dt.Rows[0]["StoreHouseTypeId"]);
            }
            return StoreHouseType;
        }  
    }
}
