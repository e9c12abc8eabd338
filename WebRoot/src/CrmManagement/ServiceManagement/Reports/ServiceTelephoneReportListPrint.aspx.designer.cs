namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class ServiceTelephoneReportListPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divReport;
        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
