/*
 * Backs the contract material detail page: it shows one contract's header fields, serves its
 * material rows to the client grid, and saves edits. A plain request fills the header from the
 * contract whose ID is in the query string. AjaxPro then calls Grid with that ID in its condition
 * string and gets one page of editable rows as escaped XML. Save receives the header and rows back
 * as JSON. A request with Action=Stop skips all of this and retires the chosen material rows
 * instead. Every write path first checks the Modify right of permission 305018.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using Microsoft.JScript;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;
using System.Collections.Generic;
using Newtonsoft.Json;
using WyglClass;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class ContractMaterialDetail : BasePage
    {
        #region //参数部分
        /// <summary>
        /// Set only by InitForm on a non-postback load; Grid uses its own local CID taken from the
        /// condition string, not this field.
        /// </summary>
        protected long CID = 0;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // The Stop action returns plain text instead of a page: an empty body means success
            // and any other text is the message to show.
            if (Request["Action"] == "Stop")
            {
                // The right is checked before any data changes, and the response is ended at once
                // so the page never renders for this request.
                if (!new Authorization("305018").Modify)
                {
                    Response.Clear();
                    Response.Write("没有修改权限");
                    Response.End();
                    return;
                }
                this.Stop();
                return;
            }
            else
            {
                // Both types are registered so the client script can call the Ajax methods of this
                // page and of PartyAMaterialDetail.
                AjaxPro.Utility.RegisterTypeForAjax(typeof(PartyAMaterialDetail));
                AjaxPro.Utility.RegisterTypeForAjax(typeof(ContractMaterialDetail));
                // On postbacks the header is not reloaded, so the values the user typed into the
                // form controls are kept.
                if (!Page.IsPostBack) this.InitForm();

                Authorization Auth = new Authorization("305018");
                // Hiding the button only changes the form; Save repeats the same permission check
                // on the server.
                if (!Auth.Modify) this.btnSave.Visible = false;
            }
        }

        protected void Stop()
        {
            //招采处审核废弃
            string ids = Request["ids"] ?? "";
            // Stays empty when the call succeeds, so the client reads an empty response as
            // success.
            string ErrMsg = "";
            try
            {
                // ids is passed through exactly as it came in the request, and a missing value
                // becomes an empty string; the returned table is not used here.
                DataTable dt = new Material().DeletContractMaterial(ids, SystemUsers.UserID);
            }
            catch (System.Exception Err)
            {
                ErrMsg = Err.Message;
            }
            Response.Clear();
            // The exception message, if any, is the whole response body.
            Response.Write(ErrMsg);
            Response.End();
        }

        #region //加载表头
        /// <summary>
        /// With no ID, or an ID of 0 or less, nothing is loaded and the form stays blank for a new
        /// contract.
        /// </summary>
        private void InitForm()
        {
            CID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            if (CID > 0)
            {
                DataTable dt = new Material().QueryContractInfoByID(CID);
                // Fields are filled only when exactly one contract matches; zero or several rows
                // leave them empty.
                if (dt.Rows.Count == 1)
                {
                    DataRow dr = dt.Rows[0];
                    ContractCode.Value = PublicFuction.CNullToStr(dr["ContractCode"]);
                    ContractBeginDate.Value = PublicFuction.CNullToDateString(dr["ContractBeginDate"]);
                    ContractEndDate.Value = PublicFuction.CNullToDateString(dr["ContractEndDate"]);
                    DepartmentName.Value = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    hidDepartmentID.Value = PublicFuction.CNullToStr(dr["DepartmentID"]);
                    HouseNames.Value = PublicFuction.CNullToStr(dr["HouseNames"]);
                    hidHouseId.Value = PublicFuction.CNullToStr(dr["HouseIds"]);
                    Supplier.Value = PublicFuction.CNullToStr(dr["Supplier"]);
                    SupplierContact.Value = PublicFuction.CNullToStr(dr["SupplierContact"]);
                    SupplierContactPerson.Value = PublicFuction.CNullToStr(dr["SupplierContactPerson"]);
                    Remark.Text = PublicFuction.CNullToStr(dr["Remark"]);
                    // IsAreaGroup 0 checks the first radio button, and any other value checks the
                    // second.
                    if (PublicFuction.CNullToInt(dr["IsAreaGroup"]) == 0)
                    {
                        IsAreaGroup_0.Checked = true;
                        IsAreaGroup_1.Checked = false;
                    }
                    else
                    {
                        IsAreaGroup_0.Checked = false;
                        IsAreaGroup_1.Checked = true;
                    }
                }
                // The caption changes whenever an ID above 0 was given, even if no contract row
                // was found.
                this.btnSave.Value = "保存更改";
            }
        }
        #endregion


        #region //Grid
        /// <summary>
        /// 加载数据表格
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string Result = string.Empty;
            StringBuilder DisStr = new StringBuilder();
            Hashtable table;
            try
            {
                // The condition string must carry @CID and @MaterialName; if either is missing,
                // ToString throws and the catch returns the escaped error text.
                table = PublicFunction.Str2HashTable(Condition);
                string id = table["@CID"].ToString();
                string MaterialName = table["@MaterialName"].ToString();
                long CID = PublicFuction.CNullToInt64(id);
                // Returns an unescaped empty string, not an empty TABLE document, when no contract
                // is selected.
                if (CID < 1) return "";
                // The client sends a 1-based page number; it is made 0-based here and clamped at
                // 0, so 0 or a negative number shows the first page.
                PageSize = PageSize > 0 ? PageSize : 20;
                CurrentPage = CurrentPage - 1;
                CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

                Material material = new Material();
                // Every matching row is loaded, and the requested page is then sliced out in
                // memory.
                DataTable ContractMaterialList = material.QueryContractMaterialInfoNew(CID, MaterialName);

                //取页数据
                int PageStart = CurrentPage * PageSize > ContractMaterialList.Rows.Count ? ContractMaterialList.Rows.Count - ContractMaterialList.Rows.Count % PageSize : CurrentPage * PageSize;
                // Example: 45 rows, PageSize 20 and page index 5 give 100 > 45, so PageStart is 45
                // − 45 % 20 = 40 and PageEnd is min(60, 45) = 45, which shows the last, partly
                // filled page.
                int PageEnd = PageStart + PageSize > ContractMaterialList.Rows.Count ? ContractMaterialList.Rows.Count : PageStart + PageSize;
                // j numbers the rows within this page starting at 1, so row ids such as TD_Price_1
                // repeat on every page but stay unique within one rendered page.
                int j = 0;

                DisStr.Append("<TABLE>");
                // Count is the total number of matching rows, not the number shown on this page,
                // so the client can work out the page count.
                DisStr.Append("<Count>" + ContractMaterialList.Rows.Count + "</Count>");
                DisStr.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                // Sent back 0-based, as changed above.
                DisStr.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");

                //生成相应的内容
                for (int i = PageStart; i < PageEnd; i++)
                {
                    DataRow dr = ContractMaterialList.Rows[i];
                    j += 1;

                    // The client finds each row's editable cells through these per-row ids.
                    string GridTD_Price = "TD_Price_" + j;//价格
                    string GridTD_Brand = "TD_Brand_" + j;//品牌
                    string GridTD_ISDel = "TD_ISDel_" + j;//停用
                    string GridTD_Spec = "TD_Spec_" + j;//规格
                    string GridTD_Model = "TD_Model_" + j;//型号
                    string GridTD_MinOrder = "TD_MinOrder_" + j;//最小下单量
                    string GridTD_Unit = "TD_Unit_" + j;//单位
                    string GridTD_UnitConvertRate = "TD_UnitConvertRate_" + j;//单位转换
                    string GridTD_Remark = "TD_Remark_" + j;//备注
                    string GridTD_MaterialCode = "TD_MaterialCode_" + j;//物料编码
                    string GridTD_ContractMaterialCode = "TD_ContractMaterialCode_" + j;//合同内物料编码
                    string GridTD_ContractMaterialName = "TD_ContractMaterialName_" + j;//合同内物料名称
                    string GridTD_SupplyCycle = "TD_SupplyCycle_" + j;//供货周期

                    DisStr.Append("<Item>");

                    DisStr.Append("<ID>");
                    // The checkbox value is the material row ID; Stop reads the checked values as
                    // its ids parameter.
                    DisStr.Append("<![CDATA[\n<input type=checkbox  ID=\"CID\" name=\"CID\" value=" + PublicFuction.CNullToInt(dr["ID"]) + " style=\"border:0:padding:0;background:null;\">"
                        );
                    DisStr.Append("\n]]></ID>");

                    DisStr.Append("<OrderNum class='OrderNum'>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append(j);
                    DisStr.Append("\n]]>");
                    DisStr.Append("</OrderNum>");

                    DisStr.Append("<MaterialName class='MaterialName'>");
                    DisStr.Append("<![CDATA[\n ");
                    // Text fields are HTML-encoded before they go into the markup so that quotes
                    // and angle brackets cannot break the inputs.
                    DisStr.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])));
                    DisStr.Append("\n]]>");
                    DisStr.Append("</MaterialName>");

                    DisStr.Append("<MaterialCode>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='MaterialCode' style='width:100px;' id='" + GridTD_MaterialCode + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</MaterialCode>");

                    DisStr.Append("<ContractMaterialCode>");
                    DisStr.Append("<![CDATA[\n ");
                    // Shown disabled, so the contract material code can be seen but not edited in
                    // the grid.
                    DisStr.Append("<input disabled='disabled' type='text' class='ContractMaterialCode' style='width:130px;' id='" + GridTD_ContractMaterialCode + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ContractMaterialCode"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</ContractMaterialCode>");

                    DisStr.Append("<ContractMaterialName>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='ContractMaterialName' style='width:100px;' id='" + GridTD_ContractMaterialName + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ContractMaterialName"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</ContractMaterialName>");

                    DisStr.Append("<Brand>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='Brand' style='width:90px;' maxlength='50' id='" + GridTD_Brand + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Brand"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</Brand>");

                    DisStr.Append("<Spec>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='Spec' style='width:90px;' id='" + GridTD_Spec + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Spec"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</Spec>");

                    DisStr.Append("<Model>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='Model' style='width:90px;' id='" + GridTD_Model + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Model"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</Model>");

                    DisStr.Append("<Unit>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='Unit' style='width:40px;' id='" + GridTD_Unit + "'"
                       + " value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Unit"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</Unit>");

                    DisStr.Append("<Price>");
                    DisStr.Append("<![CDATA[\n ");
                    // The price goes out as the number formatted by KeepFourDec, and CheckNumFour
                    // runs on each keystroke.
                    DisStr.Append("<input type='text' class='Price' style='width:60px;' id='" + GridTD_Price
                        + "' onkeyup='CheckNumFour(this)'/  value='" + PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"])) + "'>"); //价格
                    DisStr.Append("\n]]>");
                    DisStr.Append("</Price>");

                    DisStr.Append("<SupplyCycle>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='SupplyCycle' style='width:60px;' id='" + GridTD_SupplyCycle + "'"
                        + " onkeyup='CheckNum(this)' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["SupplyCycle"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</SupplyCycle>");

                    DisStr.Append("<MinOrder>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<input type='text' class='MinOrder' style='width:60px;' id='" + GridTD_MinOrder + "'"
                        + " onkeyup='CheckNum(this)' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MinOrder"])) + "'" + "/>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</MinOrder>");

                    DisStr.Append("<ISDel>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<select class='ISDel'id='" + GridTD_ISDel + "'>");
                    // An option is selected only when ISDel is 0 or 1; any other value leaves
                    // neither marked, so the browser shows the first option.
                    DisStr.Append("<option value='0'" + (PublicFuction.CNullToInt(dr["ISDel"]) == 0 ? "selected" : "") + " >否</option>");
                    DisStr.Append("<option value='1'" + (PublicFuction.CNullToInt(dr["ISDel"]) == 1 ? "selected" : "") + " >是</option>");
                    DisStr.Append("</select>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</ISDel>");

                    DisStr.Append("<Remark>");
                    DisStr.Append("<![CDATA[\n ");
                    DisStr.Append("<textarea type='text' class='Remark' style='width:120px;' id='" + GridTD_Remark + "'" + " >" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Remark"])) + "</textarea>");
                    DisStr.Append("\n]]>");
                    DisStr.Append("</Remark>");

                    DisStr.Append("</Item>");
                }
                DisStr.Append("</TABLE>");
                // The XML is escaped with JScript's escape, and error text in the catch below is
                // escaped the same way, so the client decodes both paths alike.
                Result = GlobalObject.escape(DisStr.ToString());
            }
            catch (System.Exception Err)
            {
                Result = GlobalObject.escape(Err.Message);
            }
            return Result;
        }
        #endregion

        #region //Save
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string ContractInfoJson, string ContractMaterialJson)
        {
            // Refused saves return the same ReturnCode JSON shape as real saves, with Code -200,
            // so the client handles both through one path.
            if (!new Authorization("305018").Modify)
            {
                ReturnCode refused = new ReturnCode();
                refused.Code = -200;
                refused.Summary = "没有修改权限";
                return JsonConvert.SerializeObject(refused);
            }
            // Both arguments are JSON text built by the client; this method has no try/catch, so
            // any exception from parsing or saving leaves it.
            ContractInfo info = JsonConvert.DeserializeObject<ContractInfo>(ContractInfoJson);
            List<ContractMaterialE
           > model = JsonConvert.DeserializeObject<List<ContractMaterialE>>(ContractMaterialJson);
            // The returned ReturnCode is serialized unchanged and sent back to the client.
            ReturnCode returnCode = new Material().Save(info, model);
            return JsonConvert.SerializeObject(returnCode);
        }
        #endregion

    }
}
