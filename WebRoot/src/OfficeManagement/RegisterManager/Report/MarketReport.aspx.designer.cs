namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MarketReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermSel CTS1;
    }
}
