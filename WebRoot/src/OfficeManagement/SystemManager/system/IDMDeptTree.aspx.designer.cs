namespace WebRoot.OfficeManagement.SystemManager.system
{
    public partial class IDMDeptTree
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.PlaceHolder jsPc;
    }
}
