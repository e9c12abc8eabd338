namespace WebRoot.OfficeManagement.SystemManager.system
{
    public partial class IDMDeptEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Action;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AncestorName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ERPDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidERPDeptId;
    }
}
