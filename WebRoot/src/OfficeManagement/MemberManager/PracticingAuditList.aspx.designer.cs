namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class PracticingAuditList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
