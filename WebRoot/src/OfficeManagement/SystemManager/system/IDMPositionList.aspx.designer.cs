namespace WebRoot.OfficeManagement.SystemManager.system
{
    public partial class IDMPositionList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lbl_PositionName;
    }
}
