namespace webroot.PropertyManagement.Tenement.Inspect
{
    public partial class PlanDeleteReason
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
