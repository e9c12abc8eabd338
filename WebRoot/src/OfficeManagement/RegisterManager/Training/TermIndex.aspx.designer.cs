namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class TermIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
