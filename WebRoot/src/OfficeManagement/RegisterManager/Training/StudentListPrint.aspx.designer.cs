namespace WebRoot.OfficeManagement.RegisterManager.Training {
    
    
    public partial class StudentListPrint {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// rptViewer 控件。
        /// </summary>
        protected global::WebRoot.ExtendControl.ReportViewerControl rptViewer;
    }
}
