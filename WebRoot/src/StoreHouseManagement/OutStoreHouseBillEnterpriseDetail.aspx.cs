/*
 * Serves the detail form of an enterprise out-stock bill. Page_Load reads the bill ID, house ID
 * and house name from the request and hides both save buttons when permission "30502025" lacks
 * modify rights. On the first request it calls InitForm, which either fills the form from the
 * stored bill or starts a new bill from the current user's account, department and branch company.
 * The AjaxPro methods are called from the browser: GridDataBand renders the bill's detail lines as
 * an escaped XML table, and Save deserializes the bill and its lines from JSON and stores them.
 * The other methods return warehouse data or delete bills. Whether inputs are editable is worked
 * out from CheckStatus in InitForm for the header, and again from CheckStatus and BusType in
 * GridDataBand for the grid cells.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using AjaxPro;
using Newtonsoft.Json;
using BelleRia.Base;
using BelleRia.Ado;

using WyglClass.StoreHouseNew.Entity;
using WyglClass.StoreHouseNew;

using PF = BelleRia.Base.PublicFuction;

namespace WebRoot.StoreHouseManagement
{
    public class OutStoreHouseBillEnterpriseDetail : BasePage
    {
        protected HtmlForm Form1;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnSaveAndApprove;
        protected Label lbl_Title;
        protected HtmlInputText Title;
        protected Label lbl_BillNo;
        protected HtmlInputText BillNo;
        protected HtmlInputHidden KeyLock;
        protected Label lbl_House;
        protected HtmlInputText HouseName;
        protected HtmlInputHidden hidHouseId;
        protected Label lbl_HouseType;
        protected HtmlInputRadioButton HouseType_0;
        protected HtmlInputRadioButton HouseType_1;
        protected Label Label7;
        protected HtmlInputHidden hidFileID;
        protected HtmlGenericControl BtnUpLoad;
        protected Label lbl_StoreHouseId;
        protected Label lbl_StockManager;
        protected HtmlInputText StockManager;
        protected HtmlInputHidden StockManagerUserID;
        protected Label lbl_StockManagerContact;
        protected HtmlInputText StockManagerContact;
        protected Label lbl_IsContainFixedAsset;
        protected HtmlInputRadioButton IsContainFixedAsset_1;
        protected HtmlInputRadioButton IsContainFixedAsset_0;
        protected Label lbl_RepairNo;
        protected HtmlInputText RepairNo;
        protected Label Label2;
        protected HtmlInputText SubmitDate;
        protected Label lbl_InOutStockDate;
        protected HtmlInputText InOutStockDate;
        protected Label Label1;
        protected HtmlInputText ReturnDate;
        protected Label lbl_DepartmentID;
        protected HtmlInputText CompanyName;
        protected HtmlInputHidden hidCompanyId;
        protected Label lbl_ApplyUser;
        protected HtmlInputText ApplyUserName;
        protected HtmlInputHidden ApplyUserAccount;
        protected Label lbl_ApplyDept;
        protected HtmlInputText ApplyDeptName;
        protected HtmlInputHidden ApplyDeptId;
        protected Label Labe20;
        protected HtmlInputText txtPropertyManagementName;
        protected HtmlInputHidden hidPropertyManagement;
        protected HtmlGenericControl btnGrid;
        protected HtmlGenericControl RowOper;
        protected HtmlAnchor btnGridAdd;
        protected HtmlAnchor btnGridDel;

        /// <summary>
        /// Starts as "0", is replaced by the HouseID query value in Page_Load, and for an existing
        /// bill is overwritten by the bill's own HouseId in InitForm.
        /// </summary>
        public string HouseId = "0";
        public long CID = 0;
        public string strHouseName = "";
        /// <summary>
        /// StoreHouseID and StoreHouseName are filled only when an existing bill row is found; a
        /// new bill leaves them empty.
        /// </summary>
        protected string StoreHouseID = string.Empty;
        protected string StoreHouseName = string.Empty;
        /// <summary>
        /// Set to 1 only for an existing bill whose CheckStatus is neither 0 nor 3, the same case
        /// in which InitForm disables the header inputs.
        /// </summary>
        protected int IsOnlyRead = 0;          //是否为只读属性
        /// <summary>
        /// Holds the attachment list markup for an existing bill with FileID above 0; it stays
        /// empty otherwise.
        /// </summary>
        protected string FileList = "";


        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, so that the page's [AjaxMethod] members
            // stay reachable from client script.
            Utility.RegisterTypeForAjax(typeof(OutStoreHouseBillEnterpriseDetail));
            // The Request indexer searches the query string, the form, cookies and server
            // variables, so ID may arrive by any of them.
            CID = PF.CNullToInt64(Request["ID"]);
            HouseId = PF.CNullToStr(Request.QueryString["HouseID"]);
            strHouseName = PF.CNullToStr(HttpUtility.UrlDecode(Request.QueryString["HouseName"]));
            // The same permission code is checked again inside Save, so hiding the buttons here is
            // not the only guard on saving.
            Authorization auth = new Authorization("30502025");
            if (!auth.Modify)
            {
                this.btnSave.Visible = false;
                this.btnSaveAndApprove.Visible = false;
            }
            // Filling happens only on the first request, so values posted back by the browser are
            // not overwritten.
            if (!IsPostBack)
            {
                InitForm();
            }
        }

        private void InitForm()
        {
            long fileId = 0;
            // Stays true while the form is editable. It is cleared only for an existing bill whose
            // CheckStatus is neither 0 nor 3; a new bill keeps it true.
            bool isOnlyRead = true;

            if (CID > 0)
            {
                // Existing bills never show save-and-approve, whatever the permission check in
                // Page_Load decided.
                btnSaveAndApprove.Visible = false;//不能保存+审批
                // If no row comes back, the form stays blank and hidFileID is never set, because
                // that assignment sits inside this branch.
                DataTable dt = new InOutStock().QueryBuyInStockBillInfo(CID, null);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    Title.Value = PF.CNullToStr(dr["Title"]);
                    BillNo.Value = PF.CNullToStr(dr["BillNo"]);
                    HouseName.Value = PF.CNullToStr(dr["HouseName"]);
                    hidHouseId.Value = PF.CNullToStr(dr["HouseId"]);
                    this.KeyLock.Value = PF.CNullToStr(dr["KeyLock"]);

                    // Replaces the HouseID query value, so the stored bill's house wins over the
                    // URL.
                    HouseId = PF.CNullToStr(dr["HouseId"]);

                    // A HouseType of 0 checks HouseType_0; any other value, for example 2, checks
                    // HouseType_1.
                    if (PF.CNullToInt(dr["HouseType"]) == 0)
                    {
                        this.HouseType_0.Checked = true;
                        this.HouseType_1.Checked = false;
                    }
                    else
                    {
                        this.HouseType_0.Checked = false;
                        this.HouseType_1.Checked = true;
                    }


                    RepairNo.Value = PF.CNullToStr(dr["RepairNo"]);
                    StockManager.Value = PF.CNullToStr(dr["StockManager"]);
                    StockManagerUserID.Value = PF.CNullToStr(dr["StockManagerUserID"]);
                    StockManagerContact.Value = PF.CNullToStr(dr["StockManagerContact"]);
                    StoreHouseID = PF.CNullToStr(dr["StoreHouseId"]);
                    StoreHouseName = PF.CNullToStr(dr["StoreHouseName"]);

                    // A value of 0 checks IsContainFixedAsset_0; any non-zero value checks
                    // IsContainFixedAsset_1.
                    if (PF.CNullToInt(dr["IsContainFixedAsset"]) == 0)
                    {
                        IsContainFixedAsset_1.Checked = false;
                        IsContainFixedAsset_0.Checked = true;
                    }
                    else
                    {
                        IsContainFixedAsset_1.Checked = true;
                        IsContainFixedAsset_0.Checked = false;
                    }

                    fileId = PF.CNullToInt64(dr["FileID"]);
                    // A FileID above 0 builds the existing attachment list for that file and
                    // house; otherwise a fresh ID from getFileId goes into hidFileID.
                    if (fileId > 0)
                    {
                        FileList = new SystemFile().GetEditList2(fileId, PF.CNullToInt64(dr["HouseId"]));
                    }
                    else
                    {
                        fileId = new SystemFile().getFileId();
                    }
                    this.hidFileID.Value = fileId.ToString();

                    SubmitDate.Value = PF.CNullToDateString(dr["SubmitDate"]);
                    InOutStockDate.Value = PF.CNullToDateString(dr["InOutStockDate"]);
                    // The value is parsed and shown as yyyy-MM-dd only when its string form is
                    // non-empty; otherwise the box is left empty.
                    ReturnDate.Value = PF.CNullToStr(dr["ReturnDate"]) == "" ? "" : Convert.ToDateTime(dr["ReturnDate"]).ToString("yyyy-MM-dd");
                    CompanyName.Value = PF.CNullToStr(dr["CompanyName"]);
                    hidCompanyId.Value = PF.CNullToStr(dr["CompanyId"]);
                    ApplyUserName.Value = PF.CNullToStr(dr["ApplyUserName"]);
                    ApplyUserAccount.Value = PF.CNullToStr(dr["ApplyUserAccount"]);
                    ApplyDeptName.Value = PF.CNullToStr(dr["DeptName"]);
                    ApplyDeptId.Value = PF.CNullToStr(dr["ApplyDeptId"]);

                    int chkStatus = PF.CNullToInt(dr["CheckStatus"]);
                    // CheckStatus 0 or 3 keeps the form editable; any other value, for example 1,
                    // clears isOnlyRead and sets IsOnlyRead to 1.
                    if (chkStatus != 0 && chkStatus != 3)
                    {
                        isOnlyRead = false;
                        IsOnlyRead = 1;
                    }

                    // BusType "9209" only hides the grid's add and delete row; on its own it does
                    // not disable the header inputs.
                    if (PF.CNullToStr(dr["BusType"]) == "9209")
                    {
                        this.RowOper.Attributes.Add("style", "display:none");
                    }

                }

            }
            else
            {
                // A new bill takes its house from the query values read in Page_Load.
                this.hidHouseId.Value = HouseId;
                this.HouseName.Value = strHouseName;

                ApplyUserAccount.Value = SystemUsers.Account;
                ApplyUserName.Value = SystemUsers.UserName;
                //根据用户Account查询部门信息
                DataTable dtDept = new SystemDepartment().QueryByUserAccount(SystemUsers.Account);
                // If the user has no department row, the apply department fields stay empty.
                if (dtDept.Rows.Count > 0)
                {
                    DataRow dr = dtDept.Rows[0];
                    this.ApplyDeptId.Value = PF.CNullToStr(dr["DepartmentID"]);
                    this.ApplyDeptName.Value = PF.CNullToStr(dr["DepartmentName"]);

                }

                // The branch company is looked up from the user's DepartmentID, and only the first
                // returned row is used.
                DataTable dtCompany = AssetBuy.QueryBranchCompany(SystemUsers.DepartmentID.ToString());
                if (dtCompany.Rows.Count > 0)
                {
                    DataRow drCompany = dtCompany.Rows[0];
                    this.CompanyName.Value = PF.CNullToStr(drCompany["DepartmentName"]);
                    this.hidCompanyId.Value = PF.CNullToStr(drCompany["DepartmentID"]);
                }

                // Every new bill gets a fresh attachment file ID.
                fileId = new SystemFile().getFileId();
                this.hidFileID.Value = fileId.ToString();
            }

            //只读：隐藏保存按钮并禁用输入
            if (!isOnlyRead)
            {
                // Only the save button, CompanyName, StockManagerContact, StockManager and Title
                // are disabled here; other inputs stay enabled. Browsers do not post the values of
                // disabled inputs.
                btnSave.Visible = false;

                this.CompanyName.Attributes.Add("disabled", "disabled");
                this.StockManagerContact.Attributes.Add("disabled", "disabled");
                this.StockManager.Attributes.Add("disabled", "disabled");


                // Hides the grid's add and delete row, the same effect that BusType "9209" has
                // above.
                this.RowOper.Attributes.Add("style", "display:none");

                this.Title.Attributes.Add("disabled", "disabled");
            }

        }

        /// <summary>
        /// The client passes the bill ID as Condition. PageSize and CurrentPage are not used, and
        /// every detail row comes back in a single page.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        //对DataGrid进行数据绑定
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            //获取登记详细ID
            long regID = PF.CNullToInt64(Condition);
            // An ID of 0 returns an empty string, the same result as a bill that has no detail
            // rows.
            if (regID == 0)
            {
                return "";
            }
            // While true, Amount, UsedTo and UsePlace are rendered as input boxes. It is cleared
            // when CheckStatus is neither 0 nor 3 or BusType is "9209", and then those fields
            // become plain text. If the bill row is missing, it stays true.
            bool isOnlyRead = true;
            DataTable dtMain = new InOutStock().QueryBuyInStockBillInfo(regID, null);
            if (dtMain.Rows.Count > 0)
            {
                int chkStatus = PF.CNullToInt(dtMain.Rows[0]["CheckStatus"]);
                if (chkStatus != 0 && chkStatus != 3)
                    isOnlyRead = false;

                if (PF.CNullToStr(dtMain.Rows[0]["BusType"]) == "9209")
                    isOnlyRead = false;
            }
            DataTable dt = new InOutStock().QueryBuyInStockDetailInfo(regID, null);
            if (dt.Rows.Count > 0)
            {
                //创建XML
                StringBuilder sb = new StringBuilder();
                sb.Append("<TABLE>");
                // Count and PageSize are both the row count and CurrentPage is 0, so 7 rows give
                // Count 7, PageSize 7 and a single page.
                sb.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
                sb.Append("<PageSize>" + dt.Rows.Count.ToString() + "</PageSize>");
                sb.Append("<CurrentPage>0</CurrentPage>");


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    // Suffixes start at 1, so the first row (i = 0) gets TD_Amount_1, TD_UsedTo_1
                    // and TD_UsePlace_1.
                    string TD_Amount = "TD_Amount_" + (i + 1);
                    string TD_Brand = "TD_Brand_" + (i + 1);
                    string TD_Spec = "TD_Spec_" + (i + 1);
                    string TD_Model = "TD_Model_" + (i + 1);
                    string TD_Remark = "TD_Remark_" + (i + 1);
                    string TD_UsePlace = "TD_UsePlace_" + (i + 1);
                    string TD_UsedTo = "TD_UsedTo_" + (i + 1);

                    sb.Append("<Item>");
                    sb.Append("<ID>");
                    // The checkbox value is the detail row ID, and every row's checkbox shares the
                    // id and name "CID".
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + PF.CNullToStr(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0);background:null);\">" + "\n]]>");
                    sb.Append("</ID>");


                    // The visible order number is 1-based and follows row order, not the stored
                    // ID.
                    sb.Append("<OrderNum class='OrderNum'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append((i + 1));
                    sb.Append("\n]]>");
                    sb.Append("</OrderNum>");


                    sb.Append("<MaterialCode class='MaterialCode'>");
                    sb.Append("<![CDATA[\n ");
                    // Free-text fields are HTML-encoded before being placed in CDATA, while ID and
                    // numeric fields such as MaterialID and StockAmount are appended as they are.
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["MaterialCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialCode>");


                    // MaterialID, and MaterialClassID below, carry display='none' so the IDs
                    // travel with the row without being shown.
                    sb.Append("<MaterialID class='MaterialID' display='none'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PF.CNullToStr(dr["MaterialID"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialID>");

                    sb.Append("<MaterialName class='MaterialName'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["MaterialName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialName>");


                    sb.Append("<Brand class='Brand'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["Brand"])));
                    sb.Append("\n]]>");
                    sb.Append("</Brand>");


                    sb.Append("<Spec class='Spec'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["Spec"])));
                    sb.Append("\n]]>");
                    sb.Append("</Spec>");


                    sb.Append("<Model class='Model'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["Model"])));
                    sb.Append("\n]]>");
                    sb.Append("</Model>");


                    sb.Append("<MaterialClass class='MaterialClass'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["AssetClassName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialClass>");

                    sb.Append("<MaterialClassID class='MaterialClassID' display='none'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PF.CNullToStr(dr["AssetClass"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialClassID>");


                    sb.Append("<MinUnitName class='MinUnitName'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["MinUnitName"])));
                    sb.Append("\n]]>");
                    sb.Append("</MinUnitName>");


                    sb.Append("<Price class='Price'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PF.KeepFourDec(PF.CNullToDec(dr["StockPrice"])));
                    sb.Append("\n]]>");
                    sb.Append("</Price>");

                    // The Amount element is opened in either branch and closed by the shared lines
                    // after it. The editable input calls the page script functions CheckNumFour on
                    // keyup and InputMountOnblur on blur.
                    if (isOnlyRead)
                    {
                        sb.Append("<Amount>");
                        sb.Append("<![CDATA[\n ");
                        sb.Append("<input name='Amount' type='text' class='Amount' style='width:50px);' id='" + TD_Amount + "'  value='" + PF.KeepFourDec(PF.CNullToDec(dr["MinUnitAmount"])) + "' onkeyup='CheckNumFour(this)' onblur=\"InputMountOnblur(this)\"/>");
                    }
                    else
                    {
                        sb.Append("<Amount class='Amount'>");
                        sb.Append("<![CDATA[\n ");
                        sb.Append(PF.KeepFourDec(PF.CNullToDec(dr["MinUnitAmount"])));
                    }

                    sb.Append("\n]]>");
                    sb.Append("</Amount>");

                    sb.Append("<TotalMoney class='TotalMoney'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PF.KeepFourDec(PF.CNullToDec(dr["TotalMoney"])));
                    sb.Append("\n]]>");
                    sb.Append("</TotalMoney>");


                    sb.Append("<AssetCode class='AssetCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["AssetCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</AssetCode>");

                    sb.Append("<NCCode class='NCCode'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["NCCode"])));
                    sb.Append("\n]]>");
                    sb.Append("</NCCode>");


                    sb.Append("<UsedTo>");
                    sb.Append("<![CDATA[\n ");
                    if (isOnlyRead)
                    {
                        // In the editable case the stored text is HTML-encoded into the value
                        // attribute, so quotes in the data cannot end the attribute.
                        sb.Append("<input type='text' class='UsedTo' style='width:120px);' id='" + TD_UsedTo + "' value='" + HttpUtility.HtmlEncode(PF.CNullToStr(dr["UsedTo"])) + "'/>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["UsedTo"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</UsedTo>");


                    sb.Append("<UsePlace>");
                    sb.Append("<![CDATA[\n ");
                    if (isOnlyRead)
                    {
                        sb.Append("<input type='text' class='UsePlace' style='width:120px);' id='" + TD_UsePlace + "' value='" + HttpUtility.HtmlEncode(PF.CNullToStr(dr["UsePlace"])) + "'/>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(PF.CNullToStr(dr["UsePlace"])));
                    }
                    sb.Append("\n]]>");
                    sb.Append("</UsePlace>");



                    sb.Append("<StockAmount class='StockAmount'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PF.CNullToStr(dr["StockAmount"]));
                    sb.Append("\n]]>");
                    sb.Append("</StockAmount>");

                    sb.AppendLine("<Pic>");
                    sb.AppendLine("<![CDATA[\n ");
                    // Each row makes its own GetEditList2 call for that row's PicFileID and
                    // HouseId, placing the list in a div with the id FileList_n, where n starts at
                    // 1.
                    sb.AppendLine("  <div id=\"FileList_" + (i + 1) + "\">" + new SystemFile().GetEditList2(PF.CNullToInt64(dr["PicFileID"]),PF.CNullToInt64(dr["HouseId"])) + "</div>");//这里预先获取附件
                    sb.AppendLine("\n]]>");
                    sb.AppendLine("</Pic>");

                    //新增要保留的临时字段，存入上级出库清单ID
                    sb.Append("<FromDetialID display=\"none\" class='FromDetailID'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PF.CNullToStr(dr["FromDetailID"]));
                    sb.Append("\n]]>");
                    sb.Append("</FromDetialID>");

                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");

                // The whole XML is escaped with JScript escape and sent as a percent-encoded
                // string, which the caller must unescape before parsing.
                return Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            return "";
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        //设备出库-查看仓库详细
        public string GetStoreHouseManage(string StoreHouseId)
        {
            // Json.NET serializes the table as an array of row objects, so an unknown warehouse
            // yields "[]".
            DataTable dt = (new StoreHouse()).QueryStoreHouseInfoById(PF.CNullToInt64(StoreHouseId), null);
            return JsonConvert.SerializeObject(dt);
        }

        //删除
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(string ids)//数组
        {
            // The ids string is passed through unchanged together with the current user's ID, and
            // whatever table comes back is returned as JSON.
            DataTable dt = new InOutStock().DeleteUnBuyInBill(ids, SystemUsers.UserID);
            return JsonConvert.SerializeObject(dt);
        }




        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(string BillJson, string DetailListJson)
        {
            // The modify right is re-checked on the server, because the Ajax call can be made even
            // when Page_Load has hidden the buttons.
            if (!new Authorization("30502025").Modify)
                throw new UnauthorizedAccessException();
            //保存表单JSon数据
            AssetInOutStockBillE Bill = JsonConvert.DeserializeObject<AssetInOutStockBillE>(BillJson);
            // The detail lines are deserialized separately from the header, and both are handed to
            // SaveBillOutStock in a single call.
            List<AssetInOutStockBillDetailE> DetailList = JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(DetailListJson);

            ReturnCode retCode = new InOutStock().SaveBillOutStock(Bill, DetailList);

            // The ReturnCode is serialized back so that client script can read the outcome of the
            // save.
            return JsonConvert.SerializeObject(retCode);
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public int GetStoreHouseTypeID(long ID)
        {
            // Returns 0 when the query yields a null table or no rows.
            int result = 0;

            DataTable dt = (new StoreHouse()).QueryStoreHouseInfoById(ID, null);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = PF.CNullToInt(dt.Rows[0]["StoreHouseTypeId"]);
            }

            return result;
        }


    }
}
