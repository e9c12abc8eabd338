/*
 * Looks up finance company names for a selection dialog through an AjaxPro call. Query runs a LIKE
 * search over SH_StoreHouse, copies each distinct value into a ReturnDate item, and wraps the list
 * and a status flag in an Output object, which it returns as a JSON string. Exceptions are caught
 * and reported in the same JSON shape, so the caller gets Output JSON in both outcomes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using BelleRia.Base;

namespace WebRoot.StoreHouseManagement.Dialog
{
    public class FinanceCompanySelectMore : BasePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registering the page type lets client script call the AjaxMethod members below; it
            // runs on every load, postback or not.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(FinanceCompanySelectMore));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Query(string CompanyName)
        {
            Output result = new Output();
            List<ReturnDate> returnDate = new List<ReturnDate>();
            string outputString = string.Empty;

            try
            {
                // DISTINCT collapses repeated company names, and ISNULL(...,'')!='' drops both
                // null and empty values.
                string strSql = "SELECT DISTINCT FinanceCompany FROM dbo.SH_StoreHouse "
                                + " WHERE ISNULL(FinanceCompany,'')!='' "
                                + " AND FinanceCompany LIKE @CompanyName ";
                DataTable dt = new DataTable();

                ParameterList list = new ParameterList();
                // The search text is wrapped in wildcards, so "Trade" becomes "%Trade%" and
                // matches anywhere in the name; an empty string yields "%%", which matches every
                // non-empty company.
                list.addParameter("@CompanyName", System.Data.SqlDbType.VarChar, 0, "%" + CompanyName + "%");
                BelleRia.DataSource.Query(strSql, list, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ReturnDate rd = new ReturnDate();
                        string code = PublicFuction.CNullToStr(dr["FinanceCompany"]);
                        // code and name are both read from the FinanceCompany column, so each item
                        // carries the same value twice.
                        string name = PublicFuction.CNullToStr(dr["FinanceCompany"]);

                        // A row whose value is exactly "error" ends the loop; rows after it are
                        // not added, yet Result is still set to "1" below.
                        if (code == "error")
                        {
                            break;
                        }

                        rd.code = code;
                        rd.name = name;

                        returnDate.Add(rd);
                    }
                    result.Result = "1";
                    result.ReturnDate = returnDate;
                }
                else
                {
                    result.Result = "0";
                    result.Message = "未找到相关信息！";
                }

                outputString = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            }
            catch (Exception er)
            {
                // Any exception, from the query or from building the list, becomes Result "0" with
                // the exception text appended to the message.
                result.Result = "0";
                result.Message = "获取失败:" + er.Message;
                outputString = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            }

            return outputString;
        }


        #region Web 窗体设计器生成的代码

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion
    }

    /// <summary>
    /// Json.NET serializes this object as it is, so its property names Result, Message and
    /// ReturnDate are the keys the client reads.
    /// </summary>
    public class Output
    {
        private string result;
        public string Result
        {
            get { return result; }
            set { result = value; }
        }
        private string message;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        private List<ReturnDate> returnDate;
        public List<ReturnDate> ReturnDate
        {
            get { return returnDate; }
            set { returnDate = value; }
        }
    }

    /// <summary>
    /// One list entry; the lower-case property names code and name become the JSON keys of each
    /// item.
    /// </summary>
    public class ReturnDate
    {
        private string _code;
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
