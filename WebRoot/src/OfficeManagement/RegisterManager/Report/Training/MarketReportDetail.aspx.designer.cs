namespace WebRoot.OfficeManagement.RegisterManager.Report.Training
{
    public partial class MarketReportDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
