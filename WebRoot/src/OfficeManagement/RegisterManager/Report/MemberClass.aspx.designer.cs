namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MemberClass
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
