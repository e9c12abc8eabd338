namespace WebRoot.OfficeManagement.SystemManager.system
{
    public partial class IDMPositionEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Action;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PositionName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText erpDept;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRolesID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ERPPosition;
        protected global::System.Web.UI.HtmlControls.HtmlImage chiRole;
    }
}
