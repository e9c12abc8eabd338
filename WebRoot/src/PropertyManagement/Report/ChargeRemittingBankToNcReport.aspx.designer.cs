namespace WebRoot.PropertyManagement.Report
{
    public partial class ChargeRemittingBankToNcReport
    {
        /// <summary>
        /// form1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// ReportViewerControl1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
