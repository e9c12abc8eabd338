namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TeachingEvaluationList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
    }
}
