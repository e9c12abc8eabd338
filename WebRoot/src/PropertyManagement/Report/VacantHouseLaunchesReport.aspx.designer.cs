namespace WebRoot.PropertyManagement.Report
{
    
    
    /// <summary>
    /// VacantHouseLaunchesReport
    /// </summary>
    public partial class VacantHouseLaunchesReport
    {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// ReportViewerControl1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;
    }
}
