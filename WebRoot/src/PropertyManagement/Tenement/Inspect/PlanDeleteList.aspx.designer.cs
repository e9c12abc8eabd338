namespace webroot.PropertyManagement.Tenement.Inspect
{
    public partial class PlanDeleteList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
