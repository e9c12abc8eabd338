namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class PracticingList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
    }
}
