namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairPersonSelect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
