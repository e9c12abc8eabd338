namespace WebRoot.OfficeManagement.SystemManager.system
{
    public partial class IDMDeptList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSync;
        protected global::System.Web.UI.WebControls.Label lbl_DeptName;
    }
}
