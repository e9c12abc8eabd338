namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class TermList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTerm CT1;
    }
}
