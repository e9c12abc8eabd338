namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class CourseIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
