namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class ReportEquipServicesCountPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
