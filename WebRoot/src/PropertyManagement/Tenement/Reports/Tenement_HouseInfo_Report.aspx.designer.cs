namespace WebRoot.PropertyManagement.Tenement.Reports
{
    public partial class Tenement_HouseInfo_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
