namespace WebRoot.CrmManagement.MessageManagement.MessageReport
{
    public partial class MessageSendCollectView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::WebRoot.ExtendControl.ReportViewerControl rptViewer;
    }
}
