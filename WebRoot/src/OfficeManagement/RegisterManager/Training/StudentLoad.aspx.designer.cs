namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class StudentLoad
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnLoad;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermSel CTS1;
    }
}
