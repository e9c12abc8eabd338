namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairVisaTreeXLoad
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPrecinctID;
    }
}
