namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class ProjectManagerArchiveImport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.PlaceHolder dataHolder;
    }
}
