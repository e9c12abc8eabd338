namespace WebRoot.OfficeManagement.RegisterManager.Report.Training
{
    public partial class PollingList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermSelStuSel CTS1;
    }
}
