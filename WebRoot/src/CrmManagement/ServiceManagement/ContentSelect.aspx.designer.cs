namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ContentSelect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidContent;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
    }
}
