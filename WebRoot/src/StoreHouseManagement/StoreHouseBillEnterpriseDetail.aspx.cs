/*
 * Loads, displays and saves a purchase-based inbound stock bill (a header plus detail rows). On
 * first load, Page_Load reads the query string and InitForm fills the header fields: from the
 * stored bill when an ID is given, otherwise from the current user for a new bill. The detail grid
 * arrives later through the AJAX method GridDataBand, which picks InOutStockXML for an existing
 * bill or BuyBillXML for a new bill built from a purchase bill. Both InitForm and InOutStockXML
 * apply the same lock rule: a bill is editable only while CheckStatus is 0 or 3. Save re-checks
 * the modify permission and then passes the posted JSON to the stock layer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;

namespace WebRoot.StoreHouseManagement
{
    public partial class StoreHouseBillEnterpriseDetail : BasePage
    {
        /// <summary>
        /// Starts as "0" and is replaced by the HouseID query value in Page_Load; InitForm then
        /// overwrites it again with the stored bill's HouseId when an existing bill is loaded.
        /// </summary>
        public string HouseId = "0";
        /// <summary>
        /// Bill ID taken from Request["ID"]; InitForm treats any value above 0 as an existing bill
        /// and anything else as a new one.
        /// </summary>
        public Int64 CID = 0;
        /// <summary>
        /// URL-decoded from the HouseName query value and shown only when a new bill is being
        /// created.
        /// </summary>
        public string strHouseName = "";//园区
        /// <summary>
        /// Stays 1 unless InitForm loads a bill whose CheckStatus is neither 0 nor 3, in which case
        /// it becomes 0.
        /// </summary>
        public int CanEdit = 1;
        /// <summary>
        /// Filled only from an existing bill's row; stays empty for a new bill.
        /// </summary>
        protected string StoreHouseID = "";
        protected string StoreHouseName = "";

        /// <summary>
        /// Holds the attachment list markup from GetEditList2, set only when the loaded bill
        /// already has a FileID above 0.
        /// </summary>
        protected string FileList = "";
        /// <summary>
        /// Source purchase bill ID from the query string, kept as text; it defaults to "0" before
        /// Page_Load runs.
        /// </summary>
        protected string BuyBillID = "0";
        /// <summary>
        /// Number of the source purchase bill, read from the BillNo query value.
        /// </summary>
        protected string CurBuyBillNo = "";

        /// <summary>
        /// Runs on every request: it reads the query values, fills the form only on the first GET,
        /// and then applies the permission check, which can hide buttons that InitForm left
        /// visible.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro so that client script can call the methods
            // marked AjaxMethod below (GetBuyBillInfo, GridDataBand, Save and
            // GetStoreHouseTypeID).
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StoreHouseBillEnterpriseDetail));

            // Request["ID"] searches the query string, form, cookies and server variables in turn,
            // whereas the other values here are read from the query string only.
            CID = PublicFuction.CNullToInt64(Request["ID"]);
            HouseId = PublicFuction.CNullToStr(Request.QueryString["HouseID"]);
            strHouseName = PublicFuction.CNullToStr(System.Web.HttpUtility.UrlDecode(Request.QueryString["HouseName"]));
            BuyBillID = PublicFuction.CNullToStr(Request.QueryString["BuyBillID"]);
            CurBuyBillNo = PublicFuction.CNullToStr(Request.QueryString["BillNo"]);
            // The database is read only on the first load; on postback the posted field values
            // stay in place and are not reloaded.
            if (!IsPostBack)
            {
                InitForm();
            }
            // The permission check comes after InitForm, so it can only hide more buttons. It uses
            // the same permission code that Save checks on the server.
            Authorization au = new Authorization("30502015");
            if (!au.Modify)
            {
                // Hiding the buttons only changes the page; Save still rejects callers without
                // modify rights.
                btnSave.Visible = false;
                btnSaveAndApprove.Visible = false;
            }

        }

        /// <summary>
        /// 初始化表单
        /// </summary>
        private void InitForm()
        {
            // Attachment group ID. It is written to hidFileID in both branches, so client uploads
            // always have a group to attach to.
            Int64 fileId = 0;
            // A positive CID loads a stored bill; otherwise defaults are filled for a new bill.
            if (CID > 0)
            {
                // Save-and-approve is offered only while creating a bill; for any stored bill it
                // is hidden whatever its status.
                btnSaveAndApprove.Visible = false;
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(CID, null);
                // If the bill row is missing, the header fields stay empty and hidFileID is not
                // set, but the total line below is still computed.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    // The stored HouseId replaces the value taken from the query string, so the
                    // later code sees the bill's own house.
                    HouseId = PublicFuction.CNullToStr(dr["HouseId"]);

                    ApplyUserName.Value = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    ApplyUserAccount.Value = PublicFuction.CNullToStr(dr["ApplyUserAccount"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["ApplyDeptId"]);
                    StoreHouseID = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                    DeptReceiveName.Value = PublicFuction.CNullToStr(dr["DeptReceiveName"]);
                    DeptReceiverAccount.Value = PublicFuction.CNullToStr(dr["DeptReceiverAccount"]);
                    // Radio pair: a stored 0 checks the _0 button, and any other value, for
                    // example 1 or 2, checks the _1 button.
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
                    // Same mapping as above: 0 selects InvoiceType_0, and every non-zero value
                    // selects InvoiceType_1.
                    if (PublicFuction.CNullToInt(dr["InvoiceType"]) == 0)
                    {
                        InvoiceType_0.Checked = true;
                        InvoiceType_1.Checked = false;
                    }
                    else
                    {
                        InvoiceType_0.Checked = false;
                        InvoiceType_1.Checked = true;
                    }
                    Invoice.Value = PublicFuction.CNullToStr(dr["Invoice"]);

                    // Dates are turned into display strings through CNullToDateString rather than
                    // bound raw.
                    SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                    InOutStockDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    ReceptionTime.Value = PublicFuction.CNullToDateString(dr["ReceptionTime"]);

                    CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    BuyerAccount.Value = PublicFuction.CNullToStr(dr["BuyerAccount"]);
                    BuyerName.Value = PublicFuction.CNullToStr(dr["BuyerName"]);
                    FinancialAccount.Value = PublicFuction.CNullToStr(dr["FinancialAccount"]);
                    FinancialName.Value = PublicFuction.CNullToStr(dr["FinancialName"]);

                    // Links the inbound bill back to its source purchase bill by number and ID;
                    // the ID goes into a hidden field for the client.
                    BuyBillNo.Value = PublicFuction.CNullToStr(dr["FromBillNo"]);
                    hidBuyBillId.Value = PublicFuction.CNullToStr(dr["FromBuyBillId"]);

                    // Only CheckStatus 0 and 3 leave the bill editable. For example, status 1
                    // hides Save, disables the header inputs below and sets CanEdit to 0.
                    // InOutStockXML repeats this rule for the grid.
                    int CheckStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    if (CheckStatus != 0 && CheckStatus != 3)
                    {
                        btnSave.Visible = false;
                        // The disabled attribute is rendered into the HTML. Browsers do not post
                        // disabled inputs, so these fields cannot be changed from the page once
                        // the bill is locked.
                        CompanyName.Attributes.Add("disabled", "disabled");
                        DeptReceiveName.Attributes.Add("disabled", "disabled");
                        ReceptionTime.Attributes.Add("disabled", "disabled");
                        BuyerName.Attributes.Add("disabled", "disabled");
                        FinancialName.Attributes.Add("disabled", "disabled");
                        BuyBillNo.Attributes.Add("disabled", "disabled");
                        Title.Attributes.Add("disabled", "disabled");

                        CanEdit = 0;
                    }

                    //附件处理
                    fileId = PublicFuction.CNullToInt64(dr["FileID"]);
                    // An existing FileID lists its attachments, scoped by the bill's HouseId.
                    // Otherwise a fresh ID is allocated so that uploads made on this edit still
                    // have a group.
                    if (fileId > 0)
                    {
                        FileList = new SystemFile().GetEditList2(fileId, PublicFuction.CNullToInt64(dr["HouseId"]));

                    }
                    else
                    {
                        fileId = new SystemFile().getFileId();
                    }
                    // Hands the attachment group ID to client script through the hidden field.
                    hidFileID.Value = fileId.ToString();


                }

                //合计信息
                string sql = "select SUM(TotalMoney) from SH_AssetInOutStockBillDetail where BillID=" + CID;
                // The SUM query below has no GROUP BY, so it returns a single row, holding NULL
                // when the bill has no detail lines.
                DataTable dt2 = new DataTable();
                DataSource.Query(sql, null, dt2);
                if (dt2.Rows.Count > 0)
                {
                    // Shows the bill's total money, converted by CNullToDec and formatted by
                    // KeepFourDec.
                    totalInfo.InnerText = "[合计] 金额:" + PublicFuction.KeepFourDec( PublicFuction.CNullToDec(dt2.Rows[0][0]) );
                }
            }
            else
            {
                // A new bill takes its house from the query string, because there is no stored row
                // to read it from.
                hidHouseId.Value = HouseId;
                HouseName.Value = strHouseName;

                // For a new bill, the applicant is the logged-in user.
                ApplyUserAccount.Value = SystemUsers.Account;
                ApplyUserName.Value = SystemUsers.UserName;

                ////申请部门信息
                DataTable dt_dept = new SystemDepartment().QueryByUserAccount(SystemUsers.Account);
                // When the user's account matches several departments, only the first row returned
                // is used; when none match, the department fields stay empty.
                if (dt_dept.Rows.Count > 0)
                {
                    DataRow dr = dt_dept.Rows[0];
                    ApplyDeptId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                    ApplyDeptName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                }

                //申请公司
                DataTable result = WyglClass.StoreHouseNew.AssetBuy.QueryBranchCompany(SystemUsers.DepartmentID.ToString());
                // The company is looked up from the user's DepartmentID, and only the first row is
                // used; with no match, CompanyName and hidCompanyId stay empty.
                if (result.Rows.Count > 0)
                {
                    DataRow dr = result.Rows[0];

                    CompanyName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    hidCompanyId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                }


                // A new bill always gets a freshly allocated attachment group ID.
                fileId = new SystemFile().getFileId();
                hidFileID.Value = fileId.ToString();
            }
        }

        /// <summary>
        /// AJAX call that returns the purchase bill header as JSON. Json.NET writes a DataTable as
        /// an array of objects, one per row, keyed by column name.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetBuyBillInfo(string BuyBillId)
        {
            var dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillInfo(BuyBillId);
            return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// Builds the grid XML for a new inbound bill from a purchase bill's detail rows. It emits
        /// only rows that still have quantity left to receive, and prefills quantities and money
        /// from that remainder. GridDataBand calls it when no inbound bill ID is given.
        /// </summary>
        public string BuyBillXML(string BuyBillID)
        {
            var dt = new WyglClass.StoreHouseNew.AssetBuy().QueryBillDetailInfo(BuyBillID);

            System.Text.StringBuilder result = new System.Text.StringBuilder();
            result.Append("<TABLE>");
            // Count and PageSize use the total number of purchase detail rows, including rows
            // skipped below. For example, 5 rows with 2 fully received give Count 5 but only 3
            // Item elements.
            result.Append("<Count>" + dt.Rows.Count + "</Count>");
            result.Append("<PageSize>" + dt.Rows.Count + "</PageSize>");
            // All rows go out as one page, numbered 0.
            result.Append("<CurrentPage>" + 0 + "</CurrentPage>");


            // rowindex counts only the emitted rows, so OrderNum stays consecutive even when rows
            // are skipped.
            int rowindex = 0;
            Int64 ID = 0;

            foreach (DataRow dr in dt.Rows)
            {
                ID = PublicFuction.CNullToInt64(dr["ID"]);


                // Element IDs here are keyed by the purchase detail ID, whereas InOutStockXML keys
                // them by row position.
                string rIDTD_AssetClass = "TD_AssetClass_" + ID;
                string rIDTD_Amount = "TD_Amount_" + ID;
                string rIDTD_Price = "TD_Price_" + ID;
                string rIDTD_UnitConvertRate = "TD_UnitConvertRate_" + ID;
                string rIDTD_Warranty = "TD_Warranty_" + ID;
                string rIDTD_WarrantyPeriod = "TD_WarrantyPeriod_" + ID;
                string rIDTD_ProductionDate = "TD_ProductionDate_" + ID;
                string rIDTD_Remark = "TD_Remark_" + ID;
                string rIDTD_Supplier = "TD_Supplier_" + ID;
                string rIDTD_SupplierContact = "TD_SupplierContact_" + ID;
                string rIDTD_MinUnitAmount = "TD_MinUnitAmount_" + ID;
                string rIDTD_TotalMoney = "TD_TotalMoney_" + ID;

                decimal SumAmount = PublicFuction.CNullToDec(dr["Amount"]);
                decimal yruAmount = PublicFuction.CNullToDec(dr["InStockAmount"]);
                // Remaining quantity = purchased Amount minus what is already in stock. For
                // example, Amount 10 with InStockAmount 4 gives 6, which prefills Amount,
                // MinUnitAmount and BuyUnInStockAmount.
                decimal curAmount = SumAmount - yruAmount;

                // Rows already fully received (remainder 0) or over-received (negative) are left
                // out of the grid.
                if (curAmount <= 0)
                {
                    continue;
                }

                rowindex++;
                result.AppendLine("<Item>");

                result.AppendLine("<ID>");
                // The row checkbox carries the purchase detail ID as its value.
                result.AppendLine("<![CDATA[\n" + "<input type=checkbox value='" + ID + @"' ID=""CID"" name=""CID"" style=""border:0:padding:0;background:null;"">");
                result.AppendLine("\n]]></ID>");

                result.AppendLine("<OrderNum class='OrderNum'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(rowindex.ToString());
                result.AppendLine("\n]]>");
                result.AppendLine("</OrderNum>");

                result.AppendLine("<MaterialCode class='MaterialCode'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["MaterialCode"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</MaterialCode>");

                result.AppendLine("<MaterialID class='MaterialID' display='none'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["MaterialID"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</MaterialID>");

                result.AppendLine("<MaterialName class='MaterialName'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["MaterialName"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</MaterialName>");

                result.AppendLine("<Pic>");
                result.AppendLine("<![CDATA[\n ");
                // The hidden Pic input holds the row's picture file group ID; the list beside it
                // comes from GetEditList2, scoped by the row's HouseId.
                result.AppendLine(" <input type=\"hidden\" class='Pic' id=\"hidFileID_" + ID + "\" value='" + PublicFuction.CNullToStr(dr["PicFileID"]) + "' />");
                result.AppendLine(" <span id=\"" + "BtnUpLoad_" + ID + "\" style=\"height:21px\"></span>");
                result.AppendLine("  <div id=\"" + "FileList_" + ID + "\">" + new SystemFile().GetEditList2(PublicFuction.CNullToInt64(dr["PicFileID"]),PublicFuction.CNullToInt64(dr["HouseId"])) + "</div>");
                result.AppendLine("\n]]>");
                result.AppendLine("</Pic>");

                result.AppendLine("<Brand class='Brand'>");
                result.AppendLine("<![CDATA[\n");
                // Brand is cut to its first 50 characters; shorter values pass through unchanged.
                result.AppendLine(PublicFuction.CNullToStr(dr["Brand"]).Length > 50 ? PublicFuction.CNullToStr(dr["Brand"]).Substring(0, 50) : PublicFuction.CNullToStr(dr["Brand"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</Brand>");

                result.AppendLine("<Spec class='Spec'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["Spec"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</Spec>");

                result.AppendLine("<Model class='Model'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["Model"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</Model>");

                result.AppendLine("<AssetClass>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(@"<select class='AssetClass'id='" + rIDTD_AssetClass + @"'>");
                // The asset class options are queried once for every emitted row. No option is
                // preselected, so a new row starts on the placeholder option with value 0.
                DataTable dt1 = new SystemParamValue().queryParam(" and ParamTypeID='30501510'");
                result.AppendLine("<option value='0'>--请选择--</option>");
                foreach (DataRow Emprow in dt1.Rows)
                {
                    result.AppendFormat("<option value='{0}'>{1}</option>", PublicFuction.CNullToStr(Emprow["ParamValue"]), PublicFuction.CNullToStr(Emprow["ParamValueName"]));
                }

                result.AppendLine(@"</select>");
                result.AppendLine("\n]]>");
                result.AppendLine("</AssetClass>");

                // AssetCode and NCCode are left empty for rows that have not been received yet.
                result.AppendLine("<AssetCode class='AssetCode'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine("\n]]>");
                result.AppendLine("</AssetCode>");

                result.AppendLine("<NCCode class='NCCode'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine("\n]]>");
                result.AppendLine("</NCCode>");

                result.AppendLine("<SupplyTypeValue class='SupplyTypeValue' display='none'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["MaterialType"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</SupplyTypeValue>");


                result.AppendLine("<Unit class='Unit'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["Unit"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</Unit>");



                result.AppendLine("<Amount>");
                result.AppendLine("<![CDATA[\n ");
                // The quantity input starts at the remaining amount with oldAmount 0. CheckNumFour
                // and InputMountOnblur are the client handlers bound to its keyup and blur events.
                result.AppendLine(@"<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + rIDTD_Amount + @"' oldAmount='0'  onkeyup='CheckNumFour(this)' onblur=""InputMountOnblur(this)"" value='" + PublicFuction.KeepFourDec(curAmount) + @"'/>");
                result.AppendLine("\n]]>");
                result.AppendLine("</Amount>");

                result.AppendLine("<Price class='Price'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])));
                result.AppendLine("\n]]>");
                result.AppendLine("</Price>");

                result.AppendLine("<MinUnitName class='MinUnitName'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["MinUnitName"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</MinUnitName>");

                result.AppendLine("<MinUnitAmount >");
                result.AppendLine("<![CDATA[\n ");
                // The minimum-unit quantity is prefilled with the same remaining amount as Amount,
                // not converted by any rate.
                result.AppendLine(@"<input name='MinUnitAmount' type='text' class='MinUnitAmount' style='width:50px;' id='" + rIDTD_MinUnitAmount + @"'   onkeyup='CheckNumFour(this)' onblur=""InputMinUnitAmountOnblur(this)"" value='" + PublicFuction.KeepFourDec(curAmount) + @"'/>");
                result.AppendLine("\n]]>");
                result.AppendLine("</MinUnitAmount>");


                // The stock price shown here is the purchase Price itself.
                result.AppendLine("<StockPrice class='StockPrice'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])) );
                result.AppendLine("\n]]>");
                result.AppendLine("</StockPrice>");

                result.AppendLine("<TotalMoney>");
                result.AppendLine("<![CDATA[\n");
                // Both the value and oldTotalMoney are Price × remaining amount. For example,
                // Price 2.5 and remainder 6 give 15 before KeepFourDec formats it.
                result.AppendLine(@"<input name='TotalMoney' type='text' class='TotalMoney' style='width:50px;' id='" + rIDTD_TotalMoney + @"' oldTotalMoney='" + PublicFuction.KeepFourDec( PublicFuction.CNullToDec(dr["Price"]) * curAmount)  + @"' onkeyup='CheckNumFour(this)' onblur=""InputTotalMoneyOnblur(this)"" value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"]) * curAmount) + @"'/>");
                result.AppendLine("\n]]>");
                result.AppendLine("</TotalMoney>");


                result.AppendLine("<Supplier>");
                result.AppendLine("<![CDATA[\n ");
                // A supplier already set on the purchase row is shown disabled; an empty supplier
                // renders an editable empty input. The value is HTML-encoded in both cases.
                if (PublicFuction.CNullToStr(dr["Supplier"]).Length>0)
                {
                    result.AppendLine("<input name='Amount' disabled='disabled' type='text' class='Supplier' style='width:120px;' id='" + rIDTD_Supplier + @"'  value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Supplier"])) + @"'/>");
                }
                else
                {
                    result.AppendLine("<input name='Amount' type='text' class='Supplier' style='width:120px;' id='" + rIDTD_Supplier + @"'  value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Supplier"])) + @"'/>");
                }
                
                result.AppendLine("\n]]>");
                result.AppendLine("</Supplier>");

                result.AppendLine("<SupplierContact>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(@"<input name='Amount' type='text' class='SupplierContact' style='width:120px;' id='" + rIDTD_SupplierContact + @"'  value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["SupplierContact"])) + @"'/>");
                result.AppendLine("\n]]>");
                result.AppendLine("</SupplierContact>");

                // Read-only display of the quantity still to be received.
                result.AppendLine("<BuyUnInStockAmount  class='BuyUnInStockAmount'>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.KeepFourDec(curAmount));
                result.AppendLine("\n]]>");
                result.AppendLine("</BuyUnInStockAmount>");


                // The three date inputs start empty for a new bill and open WdatePicker on focus.
                result.AppendLine("<Warranty>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(@"<input type='text' id='" + rIDTD_Warranty + @"' style='width:90px' class='Warranty Wdate' onfocus=""WdatePicker({dataFmt:'yyyy-MM-dd'})"" />");
                result.AppendLine("\n]]>");
                result.AppendLine("</Warranty>");

                result.AppendLine("<WarrantyPeriod>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(@"<input type='text' id='" + rIDTD_WarrantyPeriod + @"' style='width:90px' class='WarrantyPeriod Wdate' onfocus=""WdatePicker({dataFmt:'yyyy-MM-dd'})"" />");
                result.AppendLine("\n]]>");
                result.AppendLine("</WarrantyPeriod>");

                result.AppendLine("<ProductionDate>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(@"<input type='text' id='" + rIDTD_ProductionDate + @"' style='width:90px' class='ProductionDate Wdate' onfocus=""WdatePicker({dataFmt:'yyyy-MM-dd'})"" />");
                result.AppendLine("\n]]>");
                result.AppendLine("</ProductionDate>");

                result.AppendLine("<Remark>");
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(@"<textarea type='text' class='Remark' style='width:120px;' id='" + rIDTD_Remark + @"' value=''></textarea>");
                result.AppendLine("\n]]>");
                result.AppendLine("</Remark>");

                //隐藏列
                result.AppendLine("<FromBuyDetailID class='FromBuyDetailID' display=\"none\">");
                // Hidden column carrying the purchase detail ID. InOutStockXML fills this same
                // column from a stored row's FromDetailID.
                result.AppendLine("<![CDATA[\n ");
                result.AppendLine(PublicFuction.CNullToStr(dr["ID"]));
                result.AppendLine("\n]]>");
                result.AppendLine("</FromBuyDetailID>");

                result.AppendLine("</Item>");
            }
            result.Append("</TABLE>");
            return result.ToString();
        }

        

        /// <summary>
        /// 生成数据列表的XML
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public string InOutStockXML(Int64 CID)
        {
            // A zero bill ID yields an empty string, and no XML wrapper is built.
            if (CID == 0)
            {
                return "";
            }
            else
            {
                // Editable stays true when the header row is missing. Otherwise it follows the
                // same rule as InitForm: only CheckStatus 0 or 3 keeps inputs in the grid.
                bool Editable = true;
                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo( CID,null);
                if (dt.Rows.Count > 0)
                {
                    int CheckStatus = PublicFuction.CNullToInt(dt.Rows[0]["CheckStatus"]);
                    if (CheckStatus != 0 && CheckStatus != 3)
                        Editable = false;
                }
                DataTable data = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfo(CID,null);

                System.Text.StringBuilder result = new System.Text.StringBuilder();
                result.Append("<TABLE>");
                // Unlike BuyBillXML, no rows are skipped here, so Count matches the number of Item
                // elements.
                result.Append("<Count>" + data.Rows.Count + "</Count>");
                result.Append("<PageSize>" + data.Rows.Count + "</PageSize>");
                result.Append("<CurrentPage>" + 0 + "</CurrentPage>");

                int rowindex = 0;
                string rIDTD_AssetClass, rIDTD_Amount, rIDTD_Price, rIDTD_UnitConvertRate,
                    rIDTD_Warranty, rIDTD_WarrantyPeriod, rIDTD_ProductionDate, rIDTD_Remark,
                    rIDTD_Supplier, rIDTD_SupplierContact, rIDTD_MinUnitAmount, rIDTD_TotalMoney;

                foreach (DataRow dr in data.Rows)
                {
                    // These IDs use rowindex before it is incremented, while the checkbox,
                    // OrderNum and the Pic elements use it after. For example, the first row gets
                    // TD_Amount_0 but hidFileID_1 and OrderNum 1.
                    rIDTD_AssetClass = "TD_AssetClass_" + rowindex;
                    rIDTD_Amount = "TD_Amount_" + rowindex;
                    rIDTD_Price = "TD_Price_" + rowindex;
                    rIDTD_UnitConvertRate = "TD_UnitConvertRate_" + rowindex;
                    rIDTD_Warranty = "TD_Warranty_" + rowindex;
                    rIDTD_WarrantyPeriod = "TD_WarrantyPeriod_" + rowindex;
                    rIDTD_ProductionDate = "TD_ProductionDate_" + rowindex;
                    rIDTD_Remark = "TD_Remark_" + rowindex;
                    rIDTD_Supplier = "TD_Supplier_" + rowindex;
                    rIDTD_SupplierContact = "TD_SupplierContact_" + rowindex;
                    rIDTD_MinUnitAmount = "TD_MinUnitAmount_" + rowindex;
                    rIDTD_TotalMoney = "TD_TotalMoney_" + rowindex;

                    rowindex++;
                    result.AppendLine("<Item>");

                    result.AppendLine("<ID>");
                    result.AppendLine("<![CDATA[\n" + "<input type=checkbox value='" + rowindex + @"' ID=""CID"" name=""CID"" style=""border:0:padding:0;background:null;"">");
                    result.AppendLine("\n]]></ID>");

                    result.AppendLine("<OrderNum class='OrderNum'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(rowindex.ToString());
                    result.AppendLine("\n]]>");
                    result.AppendLine("</OrderNum>");

                    result.AppendLine("<MaterialCode class='MaterialCode'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["MaterialCode"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</MaterialCode>");

                    result.AppendLine("<MaterialID class='MaterialID' display='none'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["MaterialID"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</MaterialID>");

                    result.AppendLine("<MaterialName class='MaterialName'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["MaterialName"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</MaterialName>");

                    // The picture list is built once per row. The upload button is hidden when the
                    // list has content and shown when the list is empty.
                    string PicList = new SystemFile().GetEditList2(PublicFuction.CNullToInt64(dr["PicFileID"]), PublicFuction.CNullToInt64(dr["HouseId"]));

                    result.AppendLine("<Pic>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(" <input type=\"hidden\" class='Pic' id=\"hidFileID_" + rowindex + "\" value='" + PublicFuction.CNullToStr(dr["PicFileID"]) + "' />");

                    if (String.IsNullOrEmpty(PicList))
                    {
                        result.AppendLine(" <span id=\"" + "BtnUpLoad_" + rowindex + "\" style=\"height:21px\"></span>");
                    }
                    else
                    {
                        result.AppendLine(" <span id=\"" + "BtnUpLoad_" + rowindex + "\" style=\"height:21px;display:none\"></span>");
                    }
                    result.AppendLine("  <div id=\"" + "FileList_" + rowindex + "\">" + PicList + "</div>");
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Pic>");

                    result.AppendLine("<Brand class='Brand'>");
                    result.AppendLine("<![CDATA[\n");
                    // Brand is cut to its first 50 characters.
                    result.AppendLine(PublicFuction.CNullToStr(dr["Brand"]).Length>50?PublicFuction.CNullToStr(dr["Brand"]).Substring(0,50):PublicFuction.CNullToStr(dr["Brand"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Brand>");

                    result.AppendLine("<Spec class='Spec'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["Spec"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Spec>");

                    result.AppendLine("<Model class='Model'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["Model"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Model>");

                    result.AppendLine("<AssetClass>");
                    result.AppendLine("<![CDATA[\n ");
                    // An editable bill gets a select whose option matching the stored AssetClass
                    // (compared as strings) is marked selected; a locked bill shows AssetClassName
                    // as plain text.
                    if (Editable)
                    {
                        result.AppendLine(@"<select class='AssetClass'id='" + rIDTD_AssetClass + @"'>");
                        DataTable dt1 = new SystemParamValue().queryParam(" and ParamTypeID='30501510'");
                        result.AppendLine("<option value='0'>--请选择--</option>");
                        foreach (DataRow Emprow in dt1.Rows)
                        {
                            result.AppendFormat("<option value='{0}' " + (PublicFuction.CNullToStr(dr["AssetClass"]) == PublicFuction.CNullToStr(Emprow["ParamValue"]) ? " selected " : "") + ">{1}</option>", PublicFuction.CNullToStr(Emprow["ParamValue"]), PublicFuction.CNullToStr(Emprow["ParamValueName"]));
                        }
                        result.AppendLine(@"</select>");
                    }
                    else
                    {
                        result.AppendLine(PublicFuction.CNullToStr(dr["AssetClassName"]));
                    }
                    result.AppendLine("\n]]>");
                    result.AppendLine("</AssetClass>");

                    result.AppendLine("<AssetCode class='AssetCode'>");
                    result.AppendLine("<![CDATA[\n ");
                    // Stored asset and NC codes are shown as text in both states.
                    result.AppendLine(PublicFuction.CNullToStr(dr["AssetCode"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</AssetCode>");

                    result.AppendLine("<NCCode class='NCCode'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["NCCode"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</NCCode>");



                    result.AppendLine("<SupplyTypeValue class='SupplyTypeValue' display='none'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["MaterialType"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</SupplyTypeValue>");



                    result.AppendLine("<Unit class='Unit'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["Unit"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Unit>");



                    // When editable, oldAmount and value both start at the stored Amount; when
                    // locked, the amount is plain text.
                    result.AppendLine("<Amount>");
                    result.AppendLine("<![CDATA[\n ");
                    if (Editable)
                    {
                        result.AppendLine(@"<input name='Amount' type='text' class='Amount' style='width:50px;' id='" + rIDTD_Amount + @"' oldAmount='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])) + @"'   onkeyup='CheckNumFour(this)' onblur=""InputMountOnblur(this)"" value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])) + @"'/>");
                    }
                    else
                    {
                        result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"])) );
                    }
                    
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Amount>");

                    result.AppendLine("<Price class='Price'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.KeepFourDec( PublicFuction.CNullToDec(dr["Price"])) );
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Price>");

                    result.AppendLine("<MinUnitName class='MinUnitName'>");
                    result.AppendLine("<![CDATA[\n ");
                    result.AppendLine(PublicFuction.CNullToStr(dr["MinUnitName"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</MinUnitName>");

                    result.AppendLine("<MinUnitAmount>");
                    result.AppendLine("<![CDATA[\n ");
                    // Same switch as Amount: an input while editable, plain text once the bill is
                    // locked.
                    if (Editable)
                    {
                        result.AppendLine(@"<input name='MinUnitAmount' type='text' class='MinUnitAmount' style='width:50px;' id='" + rIDTD_MinUnitAmount + @"'   onkeyup='CheckNumFour(this)' onblur=""InputMinUnitAmountOnblur(this)"" value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])) + @"'/>");
                    }
                    else
                    {
                        result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"])) );
                    }
                    
                    result.AppendLine("\n]]>");
                    result.AppendLine("</MinUnitAmount>");


                    result.AppendLine("<StockPrice class='StockPrice'>");
                    result.AppendLine("<![CDATA[\n ");
                    // Stored StockPrice, whereas BuyBillXML shows the purchase Price in this
                    // column.
                    result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"])));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</StockPrice>");

                    result.AppendLine("<TotalMoney>");
                    result.AppendLine("<![CDATA[\n");

                    if (Editable)
                    {
                        // oldTotalMoney = BuyPrice × (RemainAmount + Amount), while value is the
                        // stored TotalMoney. For example, BuyPrice 3, RemainAmount 4 and Amount 6
                        // give oldTotalMoney 30.
                        result.AppendLine(@"<input name='TotalMoney' type='text' class='TotalMoney' style='width:50px;' id='" + rIDTD_TotalMoney + @"' oldTotalMoney='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["BuyPrice"]) * (PublicFuction.CNullToDec(dr["RemainAmount"]) + PublicFuction.CNullToDec(dr["Amount"]))) + @"' onkeyup='CheckNumFour(this)' onblur=""InputTotalMoneyOnblur(this)"" value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])) + @"'/>");
                    }
                    else
                    {
                        result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"])));
                    }
                    
                    result.AppendLine("\n]]>");
                    result.AppendLine("</TotalMoney>");


                    result.AppendLine("<Supplier>");
                    result.AppendLine("<![CDATA[\n ");
                    // A non-empty supplier is rendered disabled whether or not the bill is
                    // editable; an empty one gets an editable input.
                    if (PublicFuction.CNullToStr(dr["Supplier"]).Length > 0)
                    {
                        result.AppendLine("<input name='Supplier' type='text' class='Supplier' style='width:120px;' id='" + rIDTD_Supplier + @"'  value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Supplier"])) + "' disabled=\"disabled\"/>");
                    }
                    else
                    {
                        result.AppendLine("<input name='Supplier' type='text' class='Supplier' style='width:120px;' id='" + rIDTD_Supplier + @"'  value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Supplier"])) + @"'/>");
                    }
                    
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Supplier>");

                    result.AppendLine("<SupplierContact>");
                    result.AppendLine("<![CDATA[\n ");
                    // Editable bills get an input and locked bills get encoded text, HTML-encoded
                    // in both cases.
                    if (Editable)
                    {
                        result.AppendLine(@"<input name='Amount' type='text' class='SupplierContact' style='width:120px;' id='" + rIDTD_SupplierContact + @"'  value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["SupplierContact"])) + @"'/>");
                    }
                    else
                    {
                        result.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["SupplierContact"])));
                    }
                    
                    result.AppendLine("\n]]>");
                    result.AppendLine("</SupplierContact>");

                    result.AppendLine("<BuyUnInStockAmount  class='BuyUnInStockAmount'>");
                    result.AppendLine("<![CDATA[\n ");
                    // Shows the stored RemainAmount as the quantity still to be received from the
                    // purchase.
                    result.AppendLine(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["RemainAmount"])));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</BuyUnInStockAmount>");


                    result.AppendLine("<Warranty>");
                    result.AppendLine("<![CDATA[\n ");
                    // The fixed sentinel date checked next stands for "no date" and is rendered as
                    // an empty input. The date inputs stay editable even when the bill is locked.
                    string Warranty = Convert.ToDateTime(dr["Warranty"]).ToString("yyyy-MM-dd");
                    if (Warranty == "1900-01-01") Warranty = "";
                    result.AppendLine(@"<input type='text' id='" + rIDTD_Warranty + @"' style='width:90px' class='Warranty Wdate' onfocus=""WdatePicker({dataFmt:'yyyy-MM-dd'})""  value='" + Warranty + @"'/>");
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Warranty>");

                    result.AppendLine("<WarrantyPeriod>");
                    result.AppendLine("<![CDATA[\n ");
                    // Same sentinel handling as Warranty.
                    string WarrantyPeriod = Convert.ToDateTime(dr["WarrantyPeriod"]).ToString("yyyy-MM-dd");
                    if (WarrantyPeriod == "1900-01-01") WarrantyPeriod = "";
                    result.AppendLine(@"<input type='text' id='" + rIDTD_WarrantyPeriod + @"' style='width:90px' class='WarrantyPeriod Wdate' onfocus=""WdatePicker({dataFmt:'yyyy-MM-dd'})"" value='" + WarrantyPeriod + @"'/>");
                    result.AppendLine("\n]]>");
                    result.AppendLine("</WarrantyPeriod>");

                    result.AppendLine("<ProductionDate>");
                    result.AppendLine("<![CDATA[\n ");
                    // Same sentinel handling as Warranty.
                    string ProductionDate = Convert.ToDateTime(dr["ProductionDate"]).ToString("yyyy-MM-dd");
                    if (ProductionDate == "1900-01-01") ProductionDate = "";
                    result.AppendLine(@"<input type='text' id='" + rIDTD_ProductionDate + @"' style='width:90px' class='ProductionDate Wdate' onfocus=""WdatePicker({dataFmt:'yyyy-MM-dd'})""  value='" + ProductionDate + @"'/>");
                    result.AppendLine("\n]]>");
                    result.AppendLine("</ProductionDate>");

                    result.AppendLine("<Remark>");
                    result.AppendLine("<![CDATA[\n ");
                    // The remark goes inside the textarea body, encoded, while editable; once
                    // locked it is shown as encoded text only.
                    if (Editable)
                    {
                        result.AppendLine(@"<textarea type='text' class='Remark' style='width:120px;' id='" + rIDTD_Remark + @"'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])) + @"</textarea>");
                    }
                    else
                    {
                        result.AppendLine(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])));
                    }
                    
                    result.AppendLine("\n]]>");
                    result.AppendLine("</Remark>");

                    //隐藏列
                    result.AppendLine("<FromBuyDetailID class='FromBuyDetailID' display=\"none\">");
                    result.AppendLine("<![CDATA[\n ");
                    // Hidden link back to the purchase detail row, under the same column name that
                    // BuyBillXML uses.
                    result.AppendLine(PublicFuction.CNullToStr(dr["FromDetailID"]));
                    result.AppendLine("\n]]>");
                    result.AppendLine("</FromBuyDetailID>");

                    result.AppendLine("</Item>");
                }
                result.Append("</TABLE>");
                return result.ToString();
            }
        }

        /// <summary>
        /// 动态加载数据
        /// </summary>
        /// <param name="PageSize">页面容量</param>
        /// <param name="CurrentPage">当前页码</param>
        /// <param name="Condition">单据ID#采购单ID</param>
        /// <returns>返回数据列表的XML</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {

            // Condition has the form "billId#buyBillId". For example, "57#123" renders stored bill
            // 57, "0#123" builds rows from purchase bill 123, and "0#" or a string without "#"
            // returns an empty string.
            string[] strArr = Condition.Split('#');
            if (strArr.Length > 1)
            {
                Int64 ParaCID = PublicFuction.CNullToInt64(strArr[0]);
                string BuyBillId = PublicFuction.CNullToStr( strArr[1]);
                if ((ParaCID == 0)&&( BuyBillId==""))
                    return "";

                System.Text.StringBuilder result = new System.Text.StringBuilder();
                DataTable dt = new DataTable();
                // A stored bill takes priority; the purchase bill ID is used only when the bill ID
                // is 0 or below.
                if (ParaCID > 0)
                {
                    result.AppendLine(InOutStockXML(ParaCID));
                }
                else
                {
                    result.AppendLine(BuyBillXML(BuyBillId));
                }
                // The XML is percent-encoded the way JavaScript's escape() would encode it, so it
                // must be unescaped on the client before parsing.
                return Microsoft.JScript.GlobalObject.escape(result.ToString());
            }
            else
                return "";
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string BillJson, string DetailListJson)
        {
            // The permission check runs again on the server, so hiding the buttons in Page_Load is
            // not the only guard. A caller without modify rights gets UnauthorizedAccessException.
            Authorization au = new Authorization("30502015");
            if (!au.Modify)
            {
                throw new UnauthorizedAccessException("没有修改权限");
            }
            // The header and detail JSON are bound to the stock entity types by property name, and
            // the whole save is handed to SaveBuyBillInStock.
            var Bill = Newtonsoft.Json.JsonConvert.DeserializeObject<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillE>(BillJson);
            var DetailList = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillDetailE>>(DetailListJson);

            var svh = new WyglClass.StoreHouseNew.InOutStock().SaveBuyBillInStock(Bill, DetailList);
            // The stock layer's result object is returned to the caller as JSON.
            return Newtonsoft.Json.JsonConvert.SerializeObject(svh);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int GetStoreHouseTypeID(Int64 ID)
        {
            // Returns 0 when the store house is not found or the query returns null.
            int result = 0;
            DataTable dt = new WyglClass.StoreHouseNew.StoreHouse().QueryStoreHouseInfoById(ID, null);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0]["StoreHouseTypeId"]);
            }
            return result;
        }



    }
}
