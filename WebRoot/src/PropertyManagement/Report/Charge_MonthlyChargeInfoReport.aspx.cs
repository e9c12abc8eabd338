/*
 * Shows the monthly charge report. Page_Load calls SetReport, which copies fifteen query-string
 * filters into stored-procedure parameters and runs Charge_Charge_MonthlyChargeInfoGet_HD into one
 * table. That table is then handed to the report viewer with the Charge_MonthlyChargeReport
 * layout. Any exception raised along the way, whether from the database call or the viewer, is
 * caught in Page_Load and shown as the viewer's error message instead of an error page.
 */
using System;
using System.Data;
using BelleRia.Base;
using WyglClass.House;
using Microsoft.JScript;
using Microsoft.CSharp;
using BelleRia;
using BelleRia.Ado;
namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_MonthlyChargeInfoReport : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only SetReport is wrapped, so a failing query or binding replaces the report body
            // with its message while the page itself still renders.
            try
            {
                SetReport();
            }
            catch (Exception ex)
            {
                ReportViewerControl1.SetExceptionMessage(ex.Message);
            }
        }

        /// <summary>
        /// Sends every filter to the procedure as a string; empty values are passed as they are,
        /// and the procedure decides what an empty value means.
        /// </summary>
        private void SetReport()
        {

            // Every filter is read from Request.QueryString only, so values posted in a form body
            // are not seen by this page.
            string HouseArray = PublicFuction.CNullToStr(Request.QueryString["HouseArray"]);
            string ChargeItemID = PublicFuction.CNullToStr(Request.QueryString["ChargeItemID"]);
            string OperatorStartDate = PublicFuction.CNullToStr(Request.QueryString["OperatorStartDate"]);
            string OperatorEndDate = PublicFuction.CNullToStr(Request.QueryString["OperatorEndDate"]);
            string ShouldChargeStartDate = PublicFuction.CNullToStr(Request.QueryString["ShouldChargeStartDate"]);
            string ShouldChargeEndDate = PublicFuction.CNullToStr(Request.QueryString["ShouldChargeEndDate"]);
            string CustomerName = PublicFuction.CNullToStr(Request.QueryString["CustomerName"]);
            // The Is flags are kept as strings rather than parsed, so whatever text the caller
            // sends is passed to the procedure unchanged for it to interpret.
            string IsVirtual = PublicFuction.CNullToStr(Request.QueryString["IsVirtual"]); 
            string IsDiscount = PublicFuction.CNullToStr(Request.QueryString["IsDiscount"]);
            string IsOverZero = PublicFuction.CNullToStr(Request.QueryString["IsOverZero"]);
            string IsParent = PublicFuction.CNullToStr(Request.QueryString["IsParent"]);            
            string IsFixed = PublicFuction.CNullToStr(Request.QueryString["IsFixed"]);             
            // OrderNumber and FixedHouse are plain text filters of up to 100 characters each, like
            // CustomerName.
            string OrderNumber = PublicFuction.CNullToStr(Request.QueryString["OrderNumber"]);             
            string FixedHouse = PublicFuction.CNullToStr(Request.QueryString["FixedHouse"]);
            string SquareType = PublicFuction.CNullToStr(Request.QueryString["SquareType"]);
            
            ParameterList Param = new ParameterList();
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
           
            // The values are bounded by these sizes, for example 2000 characters for the house and
            // charge item lists.
            Param.addParameter("@HouseArray", SqlDbType.VarChar, 2000, HouseArray);
            Param.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, ChargeItemID);
            Param.addParameter("@OperatorStartDate", SqlDbType.VarChar, 100, OperatorStartDate);
            Param.addParameter("@OperatorEndDate", SqlDbType.VarChar, 100, OperatorEndDate);
            Param.addParameter("@ShouldChargeStartDate", SqlDbType.VarChar, 100, ShouldChargeStartDate);
            Param.addParameter("@ShouldChargeEndDate", SqlDbType.VarChar, 100, ShouldChargeEndDate);
            Param.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            Param.addParameter("@IsVirtual", SqlDbType.VarChar, 50, IsVirtual);
            Param.addParameter("@IsDiscount", SqlDbType.VarChar, 50, IsDiscount); 
            Param.addParameter("@IsOverZero", SqlDbType.VarChar, 50, IsOverZero);
            Param.addParameter("@IsParent", SqlDbType.VarChar, 50, IsParent);
            Param.addParameter("@IsFixed", SqlDbType.VarChar, 50, IsFixed);
            Param.addParameter("@OrderNumber", SqlDbType.VarChar, 100, OrderNumber);
            Param.addParameter("@FixedHouse", SqlDbType.VarChar, 100, FixedHouse);
            Param.addParameter("@SquareType", SqlDbType.VarChar, 0, SquareType);
            // Whether anything is shown is decided only by dt.Rows.Count below, so a procedure
            // that returns no rows ends in the no-data message rather than an error.
            rc = DataSource.RunProc("Charge_Charge_MonthlyChargeInfoGet_HD", Param, dt);
            // The report path is set before the data is bound, so there is always a layout even
            // when the no-data message is shown.
            ReportViewerControl1.ReportPath = "PropertyManagement/Report/Charge_MonthlyChargeReport.rdlc";
            // An empty result still renders the layout, with the viewer's no-data message in place
            // of the rows.
            if (dt.Rows.Count > 0)
            {
                ReportViewerControl1.SetReportData(dt);
            }
            else
            {
                ReportViewerControl1.SetNoDataMessage();
            }
        }
    }
}
