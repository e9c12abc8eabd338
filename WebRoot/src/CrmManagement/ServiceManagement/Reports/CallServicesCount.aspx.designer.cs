namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class CallServicesCount
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hdnPrecinctNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
    }
}
