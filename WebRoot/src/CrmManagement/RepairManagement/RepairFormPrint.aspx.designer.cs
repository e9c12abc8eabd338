namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairFormPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btntest;
    }
}
