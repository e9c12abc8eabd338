/*
 * Backs the contract list page: it sets button visibility from permission 305018 and hands AjaxPro
 * a grid of contracts. Paging runs in the query through @PageNum and @PageSize, and the total row
 * count comes back through an out parameter. Delete removes the selected contracts and returns a
 * per-row result as JSON. A first load that carries DoExport=1 instead builds a spreadsheet of one
 * contract's materials.
 */
using System;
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
using Newtonsoft.Json;
using BelleRia.Tools;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class ContractMaterialList : BasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration, the permission checks and the export run only on the first load, not
            // on postbacks.
            if (!Page.IsPostBack)
            {
                AjaxPro.Utility.RegisterTypeForAjax(typeof(ContractMaterialList));

                //权限部分
                Authorization Auth = new Authorization("305018");
                if (!Auth.Add) this.btnAdd.Visible = false;
                if (!Auth.Delete) this.btnDel.Visible = false;
                // The same Print flag also gates the export call on the next line, so a user
                // without it cannot export by adding DoExport=1 to the URL.
                if (!Auth.Print) this.btnExcelOut.Visible = false;
                // 导出功能
            if (Auth.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1) this.DoExport();
            }
        }

        #region //grid
        /// <summary>
        /// 加载数据表格
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string Result = string.Empty;
            StringBuilder DisStr = new StringBuilder();
            //页数设置
            PageSize = PageSize > 0 ? PageSize : 10;
            // Defaults to 10 rows per page; the 1-based page number is made 0-based and clamped at
            // 0.
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                Hashtable table = PublicFunction.Str2HashTable(Condition);
                // Hashtable.Add throws if the condition string already holds @SearchType or
                // @SearchUserID, and the catch then returns that error in place of the grid.
                table.Add("@SearchType", 1);
                table.Add("@SearchUserID", SystemUsers.UserID);
                // Page values from the condition string take precedence; the Count, PageSize and
                // CurrentPage written below still come from the method arguments.
                if (!table.ContainsKey("@PageNum"))
                {
                    table.Add("@PageNum", CurrentPage);
                }
                if (!table.ContainsKey("@PageSize"))
                {
                    table.Add("@PageSize", PageSize);
                }
                long totalRows = 0;
                // The query returns only the current page, while totalRows gives the full match
                // count used for Count.
                DataTable UserInfoVehiceList = new Material().QueryContractMaterialList(table, out totalRows);

                DisStr.Append("<TABLE>");
                DisStr.Append("<Count>" + totalRows + "</Count>");
                DisStr.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                DisStr.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");

                #region  //合同信息
                foreach (DataRow dr in UserInfoVehiceList.Rows)
                {
                    DisStr.Append("<Item>");
                    DisStr.Append("<ID CLASS=\"Col0\" >");
                    DisStr.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">"
                        + "\n]]>");
                    DisStr.Append("</ID>");
                    DisStr.Append("<z CLASS=\"ColL\">");
                    // The contract code opens the detail page through the client function
                    // ContractMaterial.Detail, passing the contract ID and 0.
                    DisStr.Append("<![CDATA[\n <a href='#' onclick=\"ContractMaterial.Detail('" + PublicFuction.CNullToInt64(dr["ID"]) + "',0)\">" +
                        PublicFuction.CNullToStr(dr["ContractCode"]) + "</a> \n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("<z CLASS=\"ColL\">");
                    DisStr.Append("<![CDATA[\n" + PublicFuction.CNullToStr(dr["DepartmentName"]) + " \n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("<z CLASS=\"ColL\">");
                    string strHouseNames = PublicFuction.CNullToStr(dr["HouseNames"]);
                    // Example: "A,B,C" becomes "A等". A list that starts with a comma (index 0) or
                    // has no comma is shown unchanged.
                    if (strHouseNames.IndexOf(",") > 0)
                    {
                        strHouseNames = strHouseNames.Substring(0, strHouseNames.IndexOf(",")) + "等";
                    }
                    DisStr.Append("<![CDATA[\n " + strHouseNames + "\n]]>");
                    DisStr.Append("</z>");


                    DisStr.Append("<z CLASS=\"ColL\">");
                    DisStr.Append("<![CDATA[\n " + PublicFuction.CNullToStr(dr["Supplier"]) + "\n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("<z CLASS=\"ColL\">");
                    DisStr.Append("<![CDATA[\n " + PublicFuction.CNullToStr(dr["SupplierContactPerson"]) + "\n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("<z CLASS=\"ColL\">");
                    DisStr.Append("<![CDATA[\n " + PublicFuction.CNullToStr(dr["SupplierContact"]) + "\n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("<z CLASS=\"ColL\">");
                    // Both dates are printed as yyyy-MM-dd and joined by "至"; a null date makes
                    // Convert.ToDateTime throw, and the catch then replaces the whole grid with
                    // the error text.
                    DisStr.Append("<![CDATA[\n " + System.Convert.ToDateTime(dr["ContractBeginDate"]).ToString("yyyy-MM-dd")
                        + "至" + System.Convert.ToDateTime(dr["ContractEndDate"]).ToString("yyyy-MM-dd") + "\n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("<z CLASS=\"ColL\">");
                    // 0 shows "地区" and any other value shows "集团", the same 0/non-zero split the
                    // detail page uses for its radio buttons.
                    DisStr.Append("<![CDATA[\n " + (PublicFuction.CNullToInt(dr["IsAreaGroup"]).Equals(0) ? "地区" : "集团") + "\n]]>");
                    DisStr.Append("</z>");

                    DisStr.Append("</Item>");
                }
                #endregion
                DisStr.Append("</TABLE>");
                // Escaped the same way as the error text below, so the client decodes either
                // result alike.
                Result = GlobalObject.escape(DisStr.ToString());
            }
            catch (System.Exception Err)
            {
                Result = GlobalObject.escape(Err.Message);
            }
            return Result;
        }
        #endregion

        #region //Delete

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string ids)
        {
            // The refusal is shaped like a one-row delete result (ID 0, empty ContractCode,
            // Reason) so the client reads it like a real result.
            if (!new Authorization("305018").Delete)
                return JsonConvert.SerializeObject(new[] { new { ID = 0L, ContractCode = "", Reason = "没有删除权限" } });
            // Json.NET writes the DataTable as an array of row objects, the same array form as the
            // refusal above.
            DataTable result = new Material().DeletContract(ids, BelleRia.Ado.SystemUsers.UserID);
            return JsonConvert.SerializeObject(result);
        }

        #endregion

        #region 导出方法
        public void DoExport()
        {
            // Here the Condition parameter holds a single contract ID; a missing or non-numeric
            // value is converted by CNullToInt64.
            long ContractID =PublicFuction.CNullToInt64( Request["Condition"]);

            DataTable dt = new Material().QueryContractMaterialInfo(ContractID);

            DataTable Export = new DataTable();
            Export.Columns.Add("序号");
            Export.Columns.Add("资产名称");
            Export.Columns.Add("资产分类编码");
            Export.Columns.Add("合同内物料名称");
            Export.Columns.Add("合同内物料编码");
            Export.Columns.Add("品牌");
            Export.Columns.Add("规格");
            Export.Columns.Add("型号");
            Export.Columns.Add("单位");
            Export.Columns.Add("单价");
            Export.Columns.Add("供货周期");
            Export.Columns.Add("备注");

            // The 序号 column numbers rows from 1 in query order.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow drNew = Export.NewRow();
                drNew["序号"] = i + 1;
                drNew["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                drNew["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                drNew["合同内物料名称"] = PublicFuction.CNullToStr(dr["ContractMaterialName"]);
                drNew["合同内物料编码"] = PublicFuction.CNullToStr(dr["ContractMaterialCode"]);
                drNew["品牌"] = PublicFuction.CNullToStr(dr["Brand"]);
                drNew["规格"] = PublicFuction.CNullToStr(dr["Spec"]);
                drNew["型号"] = PublicFuction.CNullToStr(dr["Model"]);
                drNew["单位"] = PublicFuction.CNullToStr(dr["Unit"]);
                // The price is formatted with KeepFourDec, as in the detail grid.
                drNew["单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"]));
                drNew["供货周期"] = PublicFuction.CNullToStr(dr["SupplyCycle"]);
                drNew["备注"] = PublicFuction.CNullToStr(dr["Remark"]);
                Export.Rows.Add(drNew);
            }

            // The file name carries the export date, for example "非甲供合同内资产明细(2024-01-31)".
            string filename = "非甲供合同内资产明细(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            dt = new Excel().FormatData(Export);
            // FormatData reshapes the export table before ToExcelFast writes it to the response;
            // no page form is passed.
            new Excel().ToExcelFast((HtmlForm)null, dt, filename);
        }
        #endregion
    }
}
