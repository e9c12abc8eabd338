namespace WebRoot.OfficeManagement.WelfareManager
{
    public partial class WelfareList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
    }
}
