/*
 * Backs a developer-expense accounting page. BindData returns one page of results as an escaped
 * XML-like string for the grid. BindExcel fetches up to 50000 rows from the same procedure for
 * export, and CalcDate starts the accounting for a house and date range. Both query paths parse a
 * condition string of name￡value pairs joined by §. They pass HouseID, UserIDArray, BeginDate and
 * EndDate, with the session's UserID, to Charge_GetDevelopExpenseAccounting. Page_Load registers
 * the AjaxPro types and runs the Excel export when jzr_Grid_ToExcel is 1.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Data;
using Zalbevo.Common;
using System.Web.UI.HtmlControls;
using BelleRia.Ado;
using BelleRia.Base;
using System.Text;
using BelleRia.Tools;
using System.Data.Common;
namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    public partial class DevelopExpenseAccounting : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(DevelopExpenseAccounting));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.PropertyManagement.Charge.ChargeSet.ChargeHouseList));
            if (BelleRia.Base.PublicFuction.CNullToInt(Request["jzr_Grid_ToExcel"]) == 1)
            {
                ToExcel();
            }
        }
        /// <summary>
        /// 导出EXCEL
        /// </summary>
        private void ToExcel()
        {
            string BindCondition = string.Empty;
            string strSaveFile = "项目核算情况汇总表" + DateTime.Now.ToString("yyyy-MM-dd");
            // FormatRequest fills BindCondition from the request and can change the file name
            // through its ref parameters before the data is fetched.
            new BelleRia.Tools.Excel().FormatRequest(ref BindCondition, ref strSaveFile);
            System.Data.DataTable dt = BindExcel(BindCondition);
            new BelleRia.Tools.Excel().ToExcel(paramForm, dt, strSaveFile);
        }


        /// <summary>
        /// 绑定Excel列表
        /// </summary>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindExcel(string BindCondition)
        {
            DataTable tableData = new DataTable();
            string UserIDArray = string.Empty;
            string BeginDate = string.Empty;
            string EndDate = string.Empty;
            string HouseIDString = string.Empty;
            if (BindCondition.Length > 0)
            {
                Hashtable paramTable = new Hashtable();
                // For example, "HouseID￡12§UserIDArray￡3,4" yields the keys HouseID and
                // UserIDArray. Keys not listed below are ignored.
                string[] parameters = BindCondition.Split('§');
                foreach (string param in parameters)
                {
                    string[] objNs = param.Split('￡');
                    // Every part needs a ￡, or objNs[1] throws. No key may repeat, because
                    // Hashtable.Add throws on duplicates.
                    paramTable.Add(objNs[0], objNs[1]);
                }
                if (paramTable.ContainsKey("HouseID"))
                {
                    HouseIDString = paramTable["HouseID"].ToString();
                }
                if (paramTable.ContainsKey("UserIDArray"))
                {
                    UserIDArray = paramTable["UserIDArray"].ToString();
                }
                if (paramTable.ContainsKey("BeginDate"))
                {
                    BeginDate = paramTable["BeginDate"].ToString();
                }
                if (paramTable.ContainsKey("EndDate"))
                {
                    EndDate = paramTable["EndDate"].ToString();
                }
                
            }

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            paramList.addParameter("@UserArray", SqlDbType.VarChar, 8000, UserIDArray);
            // The session must hold a UserID; a null value throws on ToString.
            paramList.addParameter("@QueryUser", SqlDbType.VarChar, 10, Session["UserID"].ToString());
            // Page size 50000 with page 0 asks the procedure for its first 50000 rows in one page.
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, 50000);
            paramList.addParameter("@CurPage", SqlDbType.Int, 4, 0);
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 2000, HouseIDString);
            DataSet jzrDataSet = new DataSet();
            ReturnCode rsReturn = BelleRia.DataSource.RunProc("Charge_GetDevelopExpenseAccounting", paramList, jzrDataSet);
            // Only table 0 is used here; the total-count table that BindData reads is ignored.
            return jzrDataSet.Tables[0];
        }
        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BindData(int PageSize, int CurrentPage, string BindCondition)
        {
            StringBuilder sb = new StringBuilder();
            DataTable tableData = new DataTable();
            // Pages arrive 1-based and are made 0-based: 1 becomes 0 and 3 becomes 2, while 0 or a
            // negative clamps to 0. A page size of 0 or less becomes 100. The CurrentPage written
            // into the XML is this 0-based value.
            PageSize = PageSize > 0 ? PageSize : 100;
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            int totalCount = 0;
            string UserIDArray = string.Empty;
            string BeginDate = string.Empty;
            string EndDate = string.Empty;
            string HouseID = string.Empty;
            if (BindCondition.Length > 0)
            {
                Hashtable paramTable = new Hashtable();
                string[] parameters = BindCondition.Split('§');
                foreach (string param in parameters)
                {
                    string[] objNs = param.Split('￡');
                    paramTable.Add(objNs[0], objNs[1]);
                }
                if (paramTable.ContainsKey("HouseID"))
                {
                    HouseID = paramTable["HouseID"].ToString();
                }
                if (paramTable.ContainsKey("UserIDArray"))
                {
                    UserIDArray = paramTable["UserIDArray"].ToString();
                }
                if (paramTable.ContainsKey("BeginDate"))
                {
                    BeginDate = paramTable["BeginDate"].ToString();
                }
                if (paramTable.ContainsKey("EndDate"))
                {
                    EndDate = paramTable["EndDate"].ToString();
                }
            }

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            paramList.addParameter("@UserArray", SqlDbType.VarChar, 8000, UserIDArray);
            paramList.addParameter("@QueryUser", SqlDbType.VarChar, 10, Session["UserID"].ToString());
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, PageSize);
            paramList.addParameter("@CurPage", SqlDbType.Int, 4, CurrentPage);
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 2000, HouseID);
            DataSet jzrDataSet = new DataSet();
            ReturnCode rsReturn = BelleRia.DataSource.RunProc("Charge_GetDevelopExpenseAccounting", paramList, jzrDataSet);
            // A negative code is thrown with its Summary to the AjaxPro caller; zero and positive
            // codes continue.
            if (rsReturn.Code < 0)
                throw new Exception(rsReturn.Summary);
            // Rows come from table 0 and the total from the first cell of table 1. With only one
            // table the grid gets no rows and a count of 0.
            if (jzrDataSet.Tables.Count > 1)
            {
                if (jzrDataSet.Tables[1].Rows.Count > 0)
                {
                    totalCount = BelleRia.Base.PublicFuction.CNullToInt(jzrDataSet.Tables[1].Rows[0][0]);
                }
                tableData = jzrDataSet.Tables[0];
            }
            int tableStart = 0;
            sb.Append("<TABLE>");
            sb.Append("<Count>" + totalCount.ToString() + "</Count>");
            sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            //绑定表格对象
            for (int i = 0; i < tableData.Rows.Count; i++)
            {
                DataRow dataRow = tableData.Rows[i];
                string ID = dataRow["ID"].ToString();
                // Only PrecinctName is XML-escaped. UserName is wrapped in CDATA, and the amounts
                // and dates are written as they are.
                string PrecinctName = System.Security.SecurityElement.Escape(dataRow["PrecinctName"].ToString());
                // CalcMonth is emitted under the CheckDate element.
                string CalcMonth = dataRow["CalcMonth"].ToString();
                string DevelopShouldPay = dataRow["DevelopShouldPay"].ToString();
                string DevelopHasPay = dataRow["DevelopHasPay"].ToString();
                // For example, 1200.5 due and 300 paid gives "900.50", always formatted with two
                // decimals.
                string RestShouldPay = (PublicFuction.CNullToDec(DevelopShouldPay)-PublicFuction.CNullToDec(DevelopHasPay)).ToString("0.00");
                string UserName = dataRow["UserName"].ToString();
                string OperateDate = dataRow["OperateDate"].ToString();


                sb.Append("<Item>");
                sb.Append("<PrecinctName>");
                sb.Append(PrecinctName);
                sb.Append("</PrecinctName>");
                sb.Append("<CheckDate>");
                sb.Append(CalcMonth);
                sb.Append("</CheckDate>");
                sb.Append("<DevelopShouldPay>");
                sb.Append(DevelopShouldPay);
                sb.Append("</DevelopShouldPay>");
                sb.Append("<DevelopHasPay>");
                sb.Append(DevelopHasPay);
                sb.Append("</DevelopHasPay>");
                sb.Append("<RestShouldPay>");
                sb.Append(RestShouldPay);
                sb.Append("</RestShouldPay>");
                sb.Append("<UserName>");
                sb.Append("<![CDATA[\n" + UserName + "\n]]>");
                sb.Append("</UserName>");
                sb.Append("<OperateDate>");
                sb.Append(OperateDate);
                sb.Append("</OperateDate>");
                sb.Append("<Operate>");
                // Each row gets a link that calls the page script goViewDetail with the record ID.
                sb.Append("<![CDATA[\n<a href='javascript:goViewDetail(" + ID + ")'>查看明细</a>\n]]>");
                sb.Append("</Operate>");
                sb.Append("</Item>");
                tableStart++;
            }
            sb.Append("</TABLE>");
            // The whole XML passes through JScript escape, so the client must unescape it before
            // parsing.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string CalcDate(string HouseID, string st, string et)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, st);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, et);
            paramList.addParameter("@QueryUser", SqlDbType.VarChar, 10, Session["UserID"].ToString());
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 2000, HouseID);
            ReturnCode rsReturn = BelleRia.DataSource.RunProc("Charge_CalcDevelopExpenseAccounting", paramList);
            // A code of 0 returns an empty string for success, and -100 returns the
            // already-calculated message. Any other code, positive ones included, returns the
            // generic failure message.
            if (rsReturn.Code == 0)
            {
                return "";
            }
            else if (rsReturn.Code == -100)
            {
                return "费用已核算";
            }
            else
                return "核算失败，请联系管理员";
        }
    }
}
