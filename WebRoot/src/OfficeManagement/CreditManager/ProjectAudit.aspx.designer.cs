namespace WebRoot.OfficeManagement.CreditManager
{
    public partial class ProjectAudit
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApplyGood;
    }
}
