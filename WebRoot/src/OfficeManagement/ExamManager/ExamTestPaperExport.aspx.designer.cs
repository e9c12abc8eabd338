namespace WebRoot.OfficeManagement.ExamManager
{
    public partial class ExamTestPaperExport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
