namespace WebRoot.OfficeManagement.RegisterManager.Training {
    
    
    public partial class StudentListSendMsg {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// btnSave 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        
        /// <summary>
        /// lblMemberName 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblMemberName;
        
        /// <summary>
        /// txtPhones 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtPhones;
        
        /// <summary>
        /// txtMsg 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtMsg;
    }
}
