namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class CRM_CallInOutByLogList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText hdnPrecinctNames;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerRoomName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnCustomerRoomID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText hidUserName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;
    }
}
