/*
 * Serves a paged voucher-detail grid and its Excel export, both from one stored procedure. On
 * first load, Page_Load fills default date filters and, if the query string asks for it, exports
 * straight away. Client script calls BindData with a page size, a page number and a pipe-separated
 * condition string. BindData and ToExcel both go through GetByCondition, which turns that string
 * into procedure parameters and returns one page of rows plus the total count. VoucherBatchID is
 * shared state: Page_Load sets it from the query string, and a condition item can overwrite it.
 */
using AjaxPro;
using System;
using System.Data;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebRoot.ExtendControl;

using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using WebRoot.PropertyManagement.charge.Report;


namespace WebRoot.PropertyManagement.FinancialInterface.UFIDA
{
    public class FinancialVoucherDetailList : BasePage
    {

        #region //变量设置

        protected int VoucherBatchID = 0;

        //参数
        protected HtmlForm paramForm;
        protected Label departmentIdLab;
        protected Label Label4;
        protected HtmlInputText CalcStartDate;
        protected HtmlInputText CalcEndDate;
        protected HtmlInputText txtShouldDate;
        protected HtmlInputText txtShouldEndDate;
        protected Label Label9;
        protected HtmlInputText checkBeginDate;
        protected HtmlInputText checkEndDate;
        protected Label Label2;
        //方法

        protected void Page_Load(object sender, EventArgs e)
        {
            // These registrations let client script call the AjaxMethod members of this page and
            // of ChargeDetail; they run on every request, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(FinancialVoucherDetailList));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeDetail));
           
            if (!IsPostBack)
            {
                VoucherBatchID = PublicFuction.CNullToInt(Request.QueryString["VoucherBatchID"]);
                // The calculation and 'should' ranges default to the current month, from its first
                // day to the last day that LastDateOfMonth returns; the paid-date range defaults
                // to today only.
                CalcStartDate.Value = DateTime.Now.ToString("yyyy-MM") + "-01";
                CalcEndDate.Value = DateTimeExtend.LastDateOfMonth(DateTime.Now, true).ToString("yyyy-MM-dd");
                checkBeginDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                checkEndDate.Value =DateTime.Now.ToString("yyyy-MM-dd");
                txtShouldDate.Value =  DateTime.Now.ToString("yyyy-MM") + "-01";
                txtShouldEndDate.Value = DateTimeExtend.LastDateOfMonth(DateTime.Now, true).ToString("yyyy-MM-dd");

                // A jzr_Grid_ToExcel value of 1 turns this first load into an export; its filters
                // come from the Columns string that FormatRequest fills, not from the inputs just
                // defaulted.
                if (PublicFuction.CNullToInt(Request["jzr_Grid_ToExcel"]) == 1)
                {
                    ToExcel();
                }
            }
        }

        private void ToExcel()
        {
            string Columns = string.Empty;
            string FileName = "凭证明细表" + DateTime.Now.ToString("yyyyMMdd");
            Excel ex = new Excel();
            // FormatRequest fills both ref values. Columns is then passed to GetByCondition as the
            // condition string, so it must use the same pipe-separated name:value form.
            ex.FormatRequest(ref Columns, ref FileName);
            int AllRecordCount = 0;
            // One page of up to 60000 rows starting at page 1 is fetched, so an export holds at
            // most that many rows; the total count is ignored.
            DataTable ds = GetByCondition(Columns, 60000, 1, out AllRecordCount);
            new Excel().ToExcel(paramForm, ds, FileName);
        }

        /// <summary>
        /// Returns one grid page as an XML-like string: a header with the total count, the page
        /// size and a zero-based page number, then one Item per row. The procedure receives
        /// PageSize and CurrentPage as passed in; the checks below change only the values echoed
        /// back.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string BindData(int PageSize, int CurrentPage, string Condition)
        {
            int RecordCount = 0;
            DataTable ds = GetByCondition(Condition, PageSize, CurrentPage, out RecordCount);

            StringBuilder stb = new StringBuilder();

            // Example: PageSize 0 and CurrentPage 1 are echoed as 20 and 0; a CurrentPage of 0 or
            // less is also echoed as 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            stb.Append("<TABLE>");
            stb.Append("<Count>" + RecordCount + "</Count>");
            stb.Append("<PageSize>" + PageSize + "</PageSize>");
            stb.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");


            for (int i = 0; i < ds.Rows.Count; i++)
            {
                stb.Append("<Item>");
                stb.Append("<HouseName>");
                // Only some fields are wrapped in CDATA; the others are escaped as XML text.
                stb.Append(System.Security.SecurityElement.Escape(ds.Rows[i]["HouseName"].ToString()));
                stb.Append("</HouseName>");
                stb.Append("<CustomerName>");
                stb.Append(System.Security.SecurityElement.Escape(ds.Rows[i]["CustomerName"].ToString()));
                stb.Append("</CustomerName>");
                // CDATA fields are written raw, and the newline on each side of the value becomes
                // part of the text the client reads.
                stb.Append("<CalcStartDate><![CDATA[\n");
                stb.Append(ds.Rows[i]["CalcStartDate"].ToString());
                stb.Append("\n]]></CalcStartDate>");
                stb.Append("<CalcEndDate>");
                stb.Append(System.Security.SecurityElement.Escape(ds.Rows[i]["CalcEndDate"].ToString()));
                stb.Append("</CalcEndDate>");
                stb.Append("<ChargeItemName>");
                stb.Append(System.Security.SecurityElement.Escape(ds.Rows[i]["ChargeItemName"].ToString()));
                stb.Append("</ChargeItemName>");
                stb.Append("<VoucherPaid><![CDATA[\n");
                stb.Append(ds.Rows[i]["VoucherPaid"].ToString());
                stb.Append("\n]]></VoucherPaid>");
                stb.Append("<SubjectName CLASS=\"ColR\">");
                stb.Append(System.Security.SecurityElement.Escape(ds.Rows[i]["SubjectName"].ToString()));
                stb.Append("</SubjectName>");
                stb.Append("<VoucherTitle CLASS=\"ColC\"><![CDATA[\n");
                stb.Append(ds.Rows[i]["VoucherTitle"].ToString());
                stb.Append("\n]]></VoucherTitle>");
                stb.Append("<VoucherClassification CLASS=\"ColC\"><![CDATA[\n");
                stb.Append(ds.Rows[i]["VoucherClassification"].ToString());
                stb.Append("\n]]></VoucherClassification>");
                stb.Append("</Item>");
            }
            stb.Append("</TABLE>");

            // The whole string is percent-encoded with JScript escape, so the client must unescape
            // it before parsing it as XML.
            return Microsoft.JScript.GlobalObject.escape(stb.ToString());
        }

        /// <summary>
        /// Runs Charge_UFIDA_ViewDetail with the parsed filters and paging. The page rows come from
        /// result table 0, and Count takes the first cell of table 1; filters absent from Condition
        /// are sent as empty strings.
        /// </summary>
        private DataTable GetByCondition(string Condition, int PageSize, int PageIndex, out int Count)
        {
            string HouseID = "";
            string checkBeginDate = "";
            string checkEndDate = "";
            string CalcStartDate = "";
            string CalcEndDate = "";
            string txtShouldDate = "";
            string txtShouldEndDate = "";
            string VoucherType = "";
            string IsHasVoucher = "";

            // Condition holds name:value items joined by '|'; for example,
            // 'HouseID:12|VoucherType:3' gives HouseID 12 and VoucherType 3. An item matches a
            // name by substring, and its value is the text between the first and second colon.
            if (!String.IsNullOrEmpty(Condition) && Condition != "0:0")
            {
                string[] ConditionArr = Condition.Split('|');
                foreach (string item in ConditionArr)
                {
                    // Any item containing 0:0 is skipped, and a Condition of exactly 0:0 is not
                    // parsed at all.
                    if (item.Contains("0:0")) { continue; }
                    if (item.Contains("VoucherBatchID"))
                        this.VoucherBatchID =PublicFuction.CNullToInt(item.Split(':')[1]);
                    if (item.Contains("HouseID"))
                        HouseID = item.Split(':')[1];
                    if (item.Contains("checkBeginDate"))
                        checkBeginDate = item.Split(':')[1];
                    if (item.Contains("checkEndDate"))
                        checkEndDate = item.Split(':')[1];
                    if (item.Contains("CalcStartDate"))
                        CalcStartDate = item.Split(':')[1];
                    if (item.Contains("CalcEndDate"))
                        CalcEndDate = item.Split(':')[1];
                    if (item.Contains("txtShouldDate"))
                        txtShouldDate = item.Split(':')[1];
                    if (item.Contains("txtShouldEndDate"))
                        txtShouldEndDate = item.Split(':')[1];
                    if (item.Contains("VoucherType"))
                        VoucherType = item.Split(':')[1];
                    if (item.Contains("IsHasVoucher"))
                        IsHasVoucher = item.Split(':')[1];
                }
            }

            DataSet ds = new DataSet();
            ParameterList PList = new ParameterList();
            // The date parameters are sized 10, the length of a yyyy-MM-dd value; the check dates
            // are sent under the paid-date parameter names.
            PList.addParameter("@VoucherBatchID",SqlDbType.Int,0,this.VoucherBatchID);
            PList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            PList.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, checkBeginDate);
            PList.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, checkEndDate);
            PList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
            PList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
            PList.addParameter("@txtShouldDate", SqlDbType.VarChar, 10, txtShouldDate);
            PList.addParameter("@txtShouldEndDate", SqlDbType.VarChar, 10, txtShouldEndDate);
            PList.addParameter("@VoucherType", SqlDbType.VarChar, 100, VoucherType);
            PList.addParameter("@IsHasVoucher", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsHasVoucher));
            PList.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            PList.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            DataSource.RunProc("Charge_UFIDA_ViewDetail", PList, ds);
            // The procedure must return a second table whose first row holds the total record
            // count.
            Count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

    }
}
