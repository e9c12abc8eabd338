namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_MonthlyChargeInfoReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
