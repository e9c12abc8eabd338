namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MemberRegisterPaymentDetailReportResult
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
