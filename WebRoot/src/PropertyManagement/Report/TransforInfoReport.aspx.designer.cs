namespace WebRoot.PropertyManagement.Report
{
    public partial class TransforInfoReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
