namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServiceRelationAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtRelationUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRelationUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtHouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtHouseID;
        protected global::System.Web.UI.HtmlControls.HtmlSelect txtRelation;
    }
}
