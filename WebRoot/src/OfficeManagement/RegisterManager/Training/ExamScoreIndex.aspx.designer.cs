namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class ExamScoreIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu CT1;
    }
}
