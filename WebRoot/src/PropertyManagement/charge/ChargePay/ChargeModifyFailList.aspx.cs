/*
 * Shows the log of failed charge adjustments as a paged grid and can export it to Excel. Page_Load
 * resets the begin-date field and, when the request carries jzr_Grid_ToExcel=1 on a first load,
 * runs ToExcel. Otherwise, client script pages through the log with the Grid Ajax method. Both
 * paths read from ShouldChargeDiscount.GetModifyFailInfo.
 */
namespace WebRoot.PropertyManagement.charge.ChargePay {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using AjaxPro;
    using BelleRia;
    using BelleRia.Base;
    using BelleRia.Tools;
    using System.Text;
    using Microsoft.JScript;
    using WyglClass.Charge;

    public class ChargeModifyFailList : BasePage {
        protected HtmlForm Form1;
        protected HtmlInputText BeginDate;
        protected HtmlInputText EndDate;

        protected void Page_Load(object sender, System.EventArgs e) {
            Utility.RegisterTypeForAjax(typeof(ChargeModifyFailList));
            // Runs on every request, including postbacks, so the begin date is always reset to
            // January 1 of the current year.
            this.BeginDate.Value = DateTime.Now.Year.ToString() + "-01-01";
            if (!this.IsPostBack) {
                // Exporting is triggered by the request parameter jzr_Grid_ToExcel equal to 1, not
                // by a button event.
                if (PublicFuction.CNullToInt(Request["jzr_Grid_ToExcel"]) == 1) this.ToExcel();
            }
        }

        #region 导出Excel
        /// <summary>
        /// 导出Excel
        /// </summary>
        private void ToExcel() {
            string whereCondition = string.Empty;
            string jzr_ExcelFileName = "流程调整失败日志" + DateTime.Now.ToString("yyyy-MM-dd");
            // FormatRequest fills the where condition from the request and may replace the default
            // file name, which is the log title plus today's date.
            new Excel().FormatRequest(ref whereCondition, ref jzr_ExcelFileName);
            // Requests page 0 with a page size of 100000, so the export covers at most that many
            // rows.
            DataSet ds = new ShouldChargeDiscount().GetModifyFailInfo(100000, 0, whereCondition);
            // Nothing is exported when the result has no tables.
            if (ds.Tables.Count > 0) {
                DataTable dt = ds.Tables[0];
                new Excel().ToExcel(Form1, dt, jzr_ExcelFileName);
            }
        }
        #endregion

		/// <summary>
        /// 得到调整失败日志
		/// </summary>
		/// <param name="pageSize">页大小</param>
		/// <param name="currentPage">当前页码</param>
		/// <param name="condition">查询条件</param>
		/// <returns>XML</returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition) {
            // A non-positive pageSize falls back to 20, and the one-based page number becomes
            // zero-based with a floor of 0.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage -= 1;
            currentPage = currentPage < 0 ? 0 : currentPage;

            int count = 0;
            // Tables[0] holds the rows for the page and Tables[1] holds the total count in its
            // first cell.
            DataSet ds = new ShouldChargeDiscount().GetModifyFailInfo(pageSize, currentPage, condition);
            StringBuilder Builder = new StringBuilder();
            if (ds.Tables.Count > 0) {
                // The count comes from the second table, not from the number of rows on this page.
                count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                DataTable dt = ds.Tables[0];
                Builder.AppendLine("<TABLE>");
                Builder.AppendLine("     <Count>" + count + "</Count>");
                Builder.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
                Builder.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
                foreach (DataRow dr in dt.Rows) {
                    // Adds the page offset to RowIndex. For example, pageSize 20, zero-based page
                    // 2 and RowIndex 1 give a display number of 41.
                    string tmpIndex = ((currentPage * pageSize) + PublicFuction.CNullToInt(dr["RowIndex"])).ToString();
                    Builder.AppendLine("     <Item>");
                    Builder.AppendLine("         <RowIndex CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + tmpIndex + "\n]]>");
                    Builder.AppendLine("         </RowIndex>");
                    Builder.AppendLine("         <Number CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["Number"]) + "\n]]>");
                    Builder.AppendLine("         </Number>");
                    Builder.AppendLine("         <HouseName CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["HouseName"]) + "\n]]>");
                    Builder.AppendLine("         </HouseName>");
                    Builder.AppendLine("         <CustomerName CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["CustomerName"]) + "\n]]>");
                    Builder.AppendLine("         </CustomerName>");
                    Builder.AppendLine("         <ChargeName CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["ChargeName"]) + "\n]]>");
                    Builder.AppendLine("         </ChargeName>");
                    Builder.AppendLine("         <CalcDate CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["CalcDate"]) + "\n]]>");
                    Builder.AppendLine("         </CalcDate>");
                    Builder.AppendLine("         <ChargeSum CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["ChargeSum"]) + "\n]]>");
                    Builder.AppendLine("         </ChargeSum>");
                    Builder.AppendLine("         <BeforeAmount CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["BeforeAmount"]) + "\n]]>");
                    Builder.AppendLine("         </BeforeAmount>");
                    Builder.AppendLine("         <ModifyAmount CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["ModifyAmount"]) + "\n]]>");
                    Builder.AppendLine("         </ModifyAmount>");
                    Builder.AppendLine("         <AfterAmount CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["AfterAmount"]) + "\n]]>");
                    Builder.AppendLine("         </AfterAmount>");
                    Builder.AppendLine("         <ErrorMsg CLASS=\"ColC\">");
                    Builder.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["ErrorMsg"]) + "\n]]>");
                    Builder.AppendLine("         </ErrorMsg>");
                    Builder.AppendLine("     </Item>");
                }
                Builder.AppendLine("</TABLE>");
            }
            // If the dataset has no tables, the builder is empty and the result is an escaped
            // empty string instead of a TABLE document.
            return GlobalObject.escape(Builder.ToString());
        }
	}
}
