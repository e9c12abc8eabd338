namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class StudentEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
