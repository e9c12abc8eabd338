namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class CallInOutPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::WebRoot.ExtendControl.ReportViewerControl rptViewer;
    }
}
