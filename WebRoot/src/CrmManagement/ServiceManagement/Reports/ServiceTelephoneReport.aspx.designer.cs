namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class ServiceTelephoneReportList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.WebControls.Label DepartmentLab;
        protected global::Obtelix.Web.Control.ObtelixComboBox txtDepartments;
        protected global::System.Web.UI.WebControls.Label PrecinctLab;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hdnPrecinctNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList Filiation;
    }
}
