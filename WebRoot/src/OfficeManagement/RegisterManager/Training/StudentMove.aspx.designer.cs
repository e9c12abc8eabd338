namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class StudentMove
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
