namespace WebRoot.OfficeManagement.RegisterManager.Training {
    
    
    public partial class StudentListMsgList {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
