namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class TermStudentIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
