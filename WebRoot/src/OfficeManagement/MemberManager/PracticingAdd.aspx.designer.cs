namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class PracticingAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
