namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class TrainingCourseCopy
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
    }
}
