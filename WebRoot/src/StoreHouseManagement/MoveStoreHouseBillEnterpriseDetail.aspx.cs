/*
 * Runs the detail page for a stock-move bill, which moves goods from a source company, house and
 * storehouse to a destination company, house and storehouse. Page_Load registers the class for
 * AjaxPro, reads the bill id from the "ID" request value and hides the save buttons when the
 * Authorization check for "30502030" grants no Modify right. On the first load, InitForm fills the
 * form from the stored bill when the id is above 0, and otherwise fills defaults from the current
 * user's department. Client script then calls GridDataBand to get the escaped XML for the detail
 * grid, and calls Save with the bill and its details as JSON. The form and the grid both become
 * read-only once CheckStatus is anything other than UnApprove or ApproveFalse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;
using System.Text;

namespace WebRoot.StoreHouseManagement
{
    public partial class MoveStoreHouseBillEnterpriseDetail : BasePage
    {
        /// <summary>
        /// Bill id parsed from Request["ID"]. InitForm treats any value above 0 as an existing
        /// bill, and 0 or below as a new bill.
        /// </summary>
        public long CID = 0;

        public string strHouseName = "";
        /// <summary>
        /// These four values are set only when an existing bill row is found. For a new bill they
        /// stay empty.
        /// </summary>
        protected string StoreHouseID = "";
        protected string StoreHouseName = "";
        protected string InStoreHouseID = "";
        protected string InStoreHouseName = "";

        /// <summary>
        /// Both start as "0" and are replaced by the bill's HouseId and InHouseId only when an
        /// existing bill is loaded.
        /// </summary>
        protected string strHouseId = "0";
        protected string strInHouseId = "0";

        /// <summary>
        /// Set to 1 by InitForm once the loaded bill has passed the editable approval states. It
        /// stays 0 for new bills and editable bills.
        /// </summary>
        protected int IsOnlyRead = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration is what lets client script call the AjaxMethod members GridDataBand and
            // Save on this type.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MoveStoreHouseBillEnterpriseDetail));
            CID = PublicFuction.CNullToInt64(Request["ID"]);

            // Hiding the buttons only changes the UI. Save repeats this same Modify check on the
            // server, because an Ajax call does not depend on the buttons.
            Authorization a = new Authorization("30502030");
            if (!a.Modify)
            {
                this.btnSave.Visible = false;
                this.btnSaveAndApprove.Visible = false;
            }

            // Filling the form only on the first request keeps values the user posted back from
            // being overwritten by stored or default values.
            if (!IsPostBack)
            {
                this.InitForm();
            }
        }


        private void InitForm()
        {
            // True means the form stays editable. Only the existing-bill branch clears it, and
            // only for a bill that has already been submitted.
            bool b = true;
            if (CID > 0)
            {
                // Save-and-approve is offered only while a bill is being created. An existing bill
                // only gets plain save.
                this.btnSaveAndApprove.Visible = false;

                DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBillInfo(CID);
                // When no row comes back for the id, every field stays empty and the form stays
                // editable.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    this.Title.Value = PublicFuction.CNullToStr(dr["Title"]);
                    this.BillNo.Value = PublicFuction.CNullToStr(dr["BillNo"]);
                    this.CompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    this.hidCompanyId.Value = PublicFuction.CNullToStr(dr["CompanyId"]);
                    this.HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    this.hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseId"]);
                    this.StoreHouseID = PublicFuction.CNullToStr(dr["StoreHouseId"]);
                    this.StoreHouseName = PublicFuction.CNullToStr(dr["StoreHouseName"]);

                    this.Remark.Text = PublicFuction.CNullToStr(dr["Remark"]);
                    this.OutDeptCheckName.Value = PublicFuction.CNullToStr(dr["OutDeptCheckName"]);
                    this.OutDeptCheckAccount.Value = PublicFuction.CNullToStr(dr["OutDeptCheckAccount"]);

                    // A MoveArea of 0 checks MoveArea_0, and any other value checks MoveArea_1, so
                    // exactly one radio button is set.
                    if (PublicFuction.CNullToInt(dr["MoveArea"]) == 0)
                    {
                        this.MoveArea_0.Checked = true;
                        this.MoveArea_1.Checked = false;
                    }
                    else
                    {
                        this.MoveArea_0.Checked = false;
                        this.MoveArea_1.Checked = true;
                    }
                    this.strHouseId = PublicFuction.CNullToStr(dr["HouseId"]);
                    this.strInHouseId = PublicFuction.CNullToStr(dr["InHouseId"]);
                    this.InCompanyId.Value = PublicFuction.CNullToStr(dr["InCompanyId"]);
                    this.InCompanyName.Value = PublicFuction.CNullToStr(dr["InCompanyName"]);
                    this.InHouseId.Value = PublicFuction.CNullToStr(dr["InHouseId"]);
                    this.InHouseName.Value = PublicFuction.CNullToStr(dr["InHouseName"]);
                    this.InStoreHouseID = PublicFuction.CNullToStr(dr["InStoreHouseId"]);
                    this.InStoreHouseName = PublicFuction.CNullToStr(dr["InStoreHouseName"]);

                    // For a bill with a non-zero CrossAreaRelationDBID, the destination storehouse
                    // name is looked up again by InStoreHouseId and InHouseId. That name overrides
                    // the one stored on the bill row. If the lookup returns null or no rows, the
                    // bill's own name is kept.
                    if (PublicFuction.CNullToInt(dr["CrossAreaRelationDBID"]) != 0)
                    {
                        DataTable dtInStoreHouse = new WyglClass.StoreHouseNew.StoreHouse().QueryStoreHouseInfoById(PublicFuction.CNullToInt64(dr["InStoreHouseId"]), PublicFuction.CNullToInt64(dr["InHouseId"]), true);
                        if (dtInStoreHouse != null && dtInStoreHouse.Rows.Count > 0)
                            this.InStoreHouseName = PublicFuction.CNullToStr(dtInStoreHouse.Rows[0]["StoreHouseName"]);
                    }

                    this.InDeptCheckName.Value = PublicFuction.CNullToStr(dr["InDeptCheckName"]);
                    this.InDeptCheckAccount.Value = PublicFuction.CNullToStr(dr["InDeptCheckAccount"]);
                    this.InReason.Text = PublicFuction.CNullToStr(dr["InReason"]);

                    this.SubmitDate.Value = PublicFuction.CNullToDateString(dr["SubmitDate"]);

                    this.InOutStockDate.Value = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                    this.ApplyUserName.Value = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                    this.ApplyUserAccount.Value = PublicFuction.CNullToStr(dr["ApplyUserAccount"]);
                    this.BusType.Value = PublicFuction.CNullToStr(dr["BusType"]);

                    this.InDeptAssetManager.Value = PublicFuction.CNullToStr(dr["InDeptAssetManager"]);
                    this.InDeptAssetManagerAccount.Value = PublicFuction.CNullToStr(dr["InDeptAssetManagerAccount"]);

                    // For example, a bill still in UnApprove or sent back as ApproveFalse stays
                    // editable. Any other status locks the form and sets IsOnlyRead to 1.
                    int CheckStatus = PublicFuction.CNullToInt(dr["CheckStatus"]);
                    //已经审核提交的单子都只读
                    if (CheckStatus != (int)PubConstant.ApproveState.UnApprove && CheckStatus != (int)PubConstant.ApproveState.ApproveFalse)
                    {
                        b = false;
                        this.IsOnlyRead = 1;
                    }

                }
            }
            else
            {

                // A new bill defaults both the source and the destination company to the first
                // branch-company row found for the user's department.
                DataTable dt = WyglClass.StoreHouseNew.AssetBuy.QueryBranchCompany(SystemUsers.DepartmentID.ToString());
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    this.CompanyName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    this.hidCompanyId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);

                    this.InCompanyName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    this.InCompanyId.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                }

                DataTable dtHouse = new DataTable();
                // The current user's department id is placed inside the SQL with single quotes
                // doubled. Because of "order by ch.ID", the lowest-id house becomes the default
                // for both the source and destination sides.
                string sqlHouse = " select ch.ID,ch.HouseName  from CRM_HouseInfo ch left join System_Department sd on sd.ID=ch.DepartmentID " +
                                  "where sd.DepartmentID= '" + Convert.ToString(SystemUsers.DepartmentID).Replace("'", "''") + "' order by ch.ID ";
                DataSource.Query(sqlHouse, null, dtHouse);
                if (dtHouse.Rows.Count > 0)
                {
                    DataRow dr = dtHouse.Rows[0];
                    this.HouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    this.hidHouseId.Value = PublicFuction.CNullToStr(dr["ID"]);

                    this.InHouseName.Value = PublicFuction.CNullToStr(dr["HouseName"]);
                    this.InHouseId.Value = PublicFuction.CNullToStr(dr["ID"]);
                }

                // On a new bill, the applicant is always the logged-in user.
                this.ApplyUserAccount.Value = SystemUsers.Account;
                this.ApplyUserName.Value = SystemUsers.UserName;
            }

            // Locks the header fields and hides the grid row toolbar (RowOper), so the page
            // matches the read-only grid that GridDataBand returns for the same status.
            if (!b)
            {
                this.btnSave.Visible = false;
                this.CompanyName.Attributes.Add("disabled", "disabled");

                //表格不可编辑
                this.RowOper.Attributes.Add("style", "display:none");


                this.CompanyName.Attributes.Add("disabled", "disabled");
                this.HouseName.Attributes.Add("disabled", "disabled");
                this.Remark.Attributes.Add("disabled", "disabled");
                this.OutDeptCheckName.Attributes.Add("disabled", "disabled");

                this.InCompanyName.Attributes.Add("disabled", "disabled");
                this.InHouseName.Attributes.Add("disabled", "disabled");
                this.InDeptCheckName.Attributes.Add("disabled", "disabled");
                this.InReason.Attributes.Add("disabled", "disabled");

                this.BusType.Attributes.Add("disabled", "disabled");
                this.InDeptAssetManager.Attributes.Add("disabled", "disabled");

            }
        }

        /// <summary>
        /// Condition carries the bill id. PageSize and CurrentPage are not used, because all detail
        /// rows are returned as a single page. The method returns an empty string when the id
        /// parses to 0 or when the bill has no detail rows.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            long InOutStockID = PublicFuction.CNullToInt64(Condition);
            if (InOutStockID == 0)
                return "";

            bool b = true;
            // An Ajax call has no page state, so the read-only decision is worked out again from
            // the bill's own CheckStatus, using the same rule as InitForm. When no master row is
            // found, the grid stays editable.
            DataTable dtMaster = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockBillInfo(InOutStockID, null);
            if (dtMaster.Rows.Count > 0)
            {
                //已经审核提交的单子都只读
                int CheckStatus = PublicFuction.CNullToInt(dtMaster.Rows[0]["CheckStatus"]);
                if (CheckStatus != (int)PubConstant.ApproveState.UnApprove && CheckStatus != (int)PubConstant.ApproveState.ApproveFalse)
                    b = false;
            }

            DataTable dt = new WyglClass.StoreHouseNew.InOutStock().QueryBuyInStockDetailInfo(InOutStockID, null);

            if (dt.Rows.Count > 0)
            {
                StringBuilder xml = new StringBuilder();
                xml.Append("<TABLE>");
                // Count and PageSize are both the row count, and CurrentPage is fixed at 0. For
                // example, 3 detail rows give Count 3, PageSize 3 and CurrentPage 0.
                xml.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
                xml.Append("<PageSize>" + dt.Rows.Count.ToString() + "</PageSize>");
                xml.Append("<CurrentPage>0</CurrentPage>");

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];

                    //数量控件ID
                    string amntID = "TD_Amount_" + (i + 1);
                    // Control ids are numbered from 1, matching OrderNum. The second row gets
                    // TD_Amount_2 and TD_Remark_2.
                    string remarkID = "TD_Remark_" + (i + 1);

                    xml.Append("<Item>");

                    xml.Append("<ID>");
                    // The checkbox value is the detail row's ID, HTML-attribute-encoded. Every
                    // row's checkbox shares the same id and name, "CID".
                    xml.Append("<![CDATA[\n<input type=checkbox value='" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["ID"])) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0);background:null);\">");
                    xml.Append("\n]]></ID>");

                    xml.Append("<OrderNum class='OrderNum'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(i + 1);
                    xml.Append("\n]]>");
                    xml.Append("</OrderNum>");

                    xml.Append("<MaterialCode class='MaterialCode'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["MaterialCode"])));
                    xml.Append("\n]]>");
                    xml.Append("</MaterialCode>");

                    // MaterialID, MaterialClassID and FromDetialID are marked display='none'. They
                    // carry ids for client script rather than visible columns.
                    xml.Append("<MaterialID class='MaterialID' display='none'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["MaterialID"])));
                    xml.Append("\n]]>");
                    xml.Append("</MaterialID>");

                    xml.Append("<MaterialName class='MaterialName'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["MaterialName"])));
                    xml.Append("\n]]>");
                    xml.Append("</MaterialName>");

                    xml.Append("<Brand class='Brand'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Brand"])));
                    xml.Append("\n]]>");
                    xml.Append("</Brand>");

                    xml.Append("<Spec class='Spec'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Spec"])));
                    xml.Append("\n]]>");
                    xml.Append("</Spec>");

                    xml.Append("<Model class='Model'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Model"])));
                    xml.Append("\n]]>");
                    xml.Append("</Model>");

                    xml.Append("<MaterialClass class='MaterialClass'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["AssetClassName"])));
                    xml.Append("\n]]>");
                    xml.Append("</MaterialClass>");

                    xml.Append("<MaterialClassID class='MaterialClassID' display='none'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["AssetClass"])));
                    xml.Append("\n]]>");
                    xml.Append("</MaterialClassID>");

                    //结算单只读时使用class属性 用于前台js取值
                    //可编辑时使用控件取数

                    if (b)
                    {
                        // In the editable case the quantity is an input whose value is
                        // MinUnitAmount kept to four decimals. Keystrokes go through CheckNumFour
                        // and blur goes through InputMountOnblur. In the read-only case the same
                        // figure is plain text inside an element with class Amount.
                        xml.Append("<Amount>");
                        xml.Append("<![CDATA[\n ");
                        xml.Append("<input name='Amount' type='text' class='Amount' style='width:50px);' id='" + amntID + "'  value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["MinUnitAmount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");

                    }
                    else
                    {
                        xml.Append("<Amount class='Amount'>");
                        xml.Append("<![CDATA[\n ");
                        xml.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["MinUnitAmount"])));
                    }


                    // Both branches above open the CDATA section, and this shared close ends it.
                    // Any new branch must open it the same way.
                    xml.Append("\n]]>");
                    xml.Append("</Amount>");

                    xml.Append("<MinUnitName class='MinUnitName'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["MinUnitName"])));
                    xml.Append("\n]]>");
                    xml.Append("</MinUnitName>");

                    xml.Append("<Price class='Price'>");
                    xml.Append("<![CDATA[\n ");
                    // Price, TotalMoney and StockAmount are shown as read-only figures kept to
                    // four decimals. Only Amount can be edited.
                    xml.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["StockPrice"])));
                    xml.Append("\n]]>");
                    xml.Append("</Price>");

                    xml.Append("<TotalMoney class='TotalMoney'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["TotalMoney"])));
                    xml.Append("\n]]>");
                    xml.Append("</TotalMoney>");

                    xml.Append("<RKDate class='RKDate'>");
                    xml.Append("<![CDATA[\n ");
                    // RKDate goes through Convert.ToDateTime, so each detail row must carry a
                    // value that converts to a date, or building the grid throws.
                    xml.Append(Convert.ToDateTime(row["RKDate"]).ToString("yyyy-MM-dd"));
                    xml.Append("\n]]>");
                    xml.Append("</RKDate>");

                    xml.Append("<AssetCode class='AssetCode'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["AssetCode"])));
                    xml.Append("\n]]>");
                    xml.Append("</AssetCode>");

                    xml.Append("<NCCode class='NCCode'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["NCCode"])));
                    xml.Append("\n]]>");
                    xml.Append("</NCCode>");

                    xml.Append("<Invoice class='Invoice'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Invoice"])));
                    xml.Append("\n]]>");
                    xml.Append("</Invoice>");

                    string invoiceType = "";
                    // InvoiceType "0" and "1" map to two fixed labels. Any other value, including
                    // empty, leaves the cell blank.
                    if (PublicFuction.CNullToStr(row["InvoiceType"]) == "0")
                    {
                        invoiceType = "物业";
                    }
                    if (PublicFuction.CNullToStr(row["InvoiceType"]) == "1")
                    {
                        invoiceType = "地产";
                    }
                    // AppendLine only adds extra line breaks around the label inside CDATA. The
                    // rendered cell text is unchanged apart from whitespace.
                    xml.AppendLine("<InvoiceType class='InvoiceType'>");
                    xml.AppendLine("<![CDATA[\n");
                    xml.AppendLine(invoiceType);
                    xml.AppendLine("\n]]>");
                    xml.AppendLine("</InvoiceType>");

                    //数量
                    xml.Append("<StockAmount class='StockAmount'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(PublicFuction.KeepFourDec(PublicFuction.CNullToDec(row["StockAmount"])));
                    xml.Append("\n]]>");
                    xml.Append("</StockAmount>");

                    xml.Append("<Remark>");
                    xml.Append("<![CDATA[\n ");

                    if (b)
                    {
                        // An editable remark is a textarea holding the HTML-encoded stored text,
                        // with an id taken from remarkID. A read-only remark is just the encoded
                        // text.
                        xml.Append("<textarea type='text' class='Remark' style='width:120px);' id='" + remarkID + "'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Remark"])) + "</textarea>");
                    }
                    else
                    {
                        xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Remark"])));
                    }

                    xml.Append("\n]]>");
                    xml.Append("</Remark>");

                    // The tag is spelled FromDetialID while its class is FromDetailID. Both
                    // spellings are part of the output that client script receives.
                    xml.Append("<FromDetialID display=\"none\" class='FromDetailID'>");
                    xml.Append("<![CDATA[\n ");
                    xml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["FromDetailID"])));
                    xml.Append("\n]]>");
                    xml.Append("</FromDetialID>");

                    xml.Append("</Item>");
                }

                xml.Append("</TABLE>");
                // The whole XML document is passed through JScript escape and returned as one
                // string, so the caller must unescape it before parsing.
                return Microsoft.JScript.GlobalObject.escape(xml.ToString());
            }

            else
                return "";
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string BillJson, string DetailListJson)
        {
            // The server-side check matches Page_Load. Without the Modify right, the call throws
            // UnauthorizedAccessException before any JSON is read.
            Authorization a = new Authorization("30502030");
            if (!a.Modify)
                throw new UnauthorizedAccessException();

            // BillJson becomes a single bill entity and DetailListJson becomes its list of detail
            // lines. Both are passed unchanged to SaveDBBillStock.
            WyglClass.StoreHouseNew.Entity.AssetInOutStockBillE m = Newtonsoft.Json.JsonConvert.DeserializeObject<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillE>(BillJson);
            List<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillDetailE> d = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WyglClass.StoreHouseNew.Entity.AssetInOutStockBillDetailE>>(DetailListJson);

            ReturnCode code = new WyglClass.StoreHouseNew.InOutStock().SaveDBBillStock(m, d);

            // Whatever ReturnCode SaveDBBillStock produces is sent back to the client as JSON.
            return Newtonsoft.Json.JsonConvert.SerializeObject(code);

        }

    }
}
