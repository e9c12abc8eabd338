namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MemberExamSummaryReport
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
