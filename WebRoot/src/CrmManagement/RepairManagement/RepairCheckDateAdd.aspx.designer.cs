namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairCheckDateAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
    }
}
