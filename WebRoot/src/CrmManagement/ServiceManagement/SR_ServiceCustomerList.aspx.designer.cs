namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class SR_ServiceCustomerList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExecl;

        protected global::System.Web.UI.HtmlControls.HtmlInputText hdnPrecinctNames;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerRoomName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnCustomerRoomID;
    }
}
