namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairLeaveReportView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl rptViewer;
    }
}
