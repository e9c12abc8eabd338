namespace WebRoot.PropertyManagement.Report
{
    public partial class Tenement_UserCheck
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
    }
}
