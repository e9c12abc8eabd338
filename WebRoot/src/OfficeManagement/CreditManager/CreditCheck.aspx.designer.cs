namespace WebRoot.OfficeManagement.CreditManager
{
    public partial class CreditCheck
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
    }
}
