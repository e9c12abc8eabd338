namespace WebRoot.PropertyManagement.Report
{
    public partial class Tenement_ImportInfoReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
