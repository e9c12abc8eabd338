namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairVisaSelect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
