namespace WebRoot.OfficeManagement.RegisterManager.Training {
    
    
    public partial class StudentList {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// btnSearch 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        
        /// <summary>
        /// btnDownLoad 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDownLoad;
        
        /// <summary>
        /// btn 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btn;
        
        /// <summary>
        /// btnAlter 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAlter;
        
        /// <summary>
        /// btnAddAlter 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAddAlter;
        
        /// <summary>
        /// btnCopy 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCopy;
        
        /// <summary>
        /// btnShowDelete 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnShowDelete;
        
        /// <summary>
        /// btnSend 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSend;
        
        /// <summary>
        /// Button1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        
        /// <summary>
        /// CT1 控件。
        /// </summary>
        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu CT1;
    }
}
