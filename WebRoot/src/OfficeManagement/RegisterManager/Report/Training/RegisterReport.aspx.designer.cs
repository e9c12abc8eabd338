namespace WebRoot.OfficeManagement.RegisterManager.Report.Training
{
    public partial class RegisterReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
