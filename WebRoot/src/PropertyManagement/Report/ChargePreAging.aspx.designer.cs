namespace WebRoot.PropertyManagement.Report {
    
    
    public partial class ChargePreAging {
        
        /// <summary>
        /// paramForm 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
    }
}
