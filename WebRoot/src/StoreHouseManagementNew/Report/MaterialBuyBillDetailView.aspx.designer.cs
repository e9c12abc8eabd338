namespace WebRoot.StoreHouseManagementNew.Report
{
    public partial class MaterialBuyBillDetailView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
