namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairPersonTreeXLoad
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
