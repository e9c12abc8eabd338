namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairCoefficientAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDaysFromContract;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtHouseCountRate;
    }
}
