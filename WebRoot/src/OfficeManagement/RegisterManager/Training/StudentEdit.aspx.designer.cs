namespace WebRoot.OfficeManagement.RegisterManager.Training {
    
    
    public partial class StudentEdit {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// txtUserName 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUserName;
        
        /// <summary>
        /// txtPassword 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPassword;
        
        /// <summary>
        /// hidId 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        
        /// <summary>
        /// txtName 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtName;
        
        /// <summary>
        /// txtCardID 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCardID;
        
        /// <summary>
        /// txtBirthday 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBirthday;
        
        /// <summary>
        /// selSex 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList selSex;
        
        /// <summary>
        /// hidCate 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCate;
        
        /// <summary>
        /// sltEthnic 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltEthnic;
        
        /// <summary>
        /// selEducation 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList selEducation;
        
        /// <summary>
        /// txtMobile 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMobile;
        
        /// <summary>
        /// txtPhoner 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPhoner;
        
        /// <summary>
        /// txtFax 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFax;
        
        /// <summary>
        /// txtEmail 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;
        
        /// <summary>
        /// txtCompany 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompany;
        
        /// <summary>
        /// txtEntAddress 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEntAddress;
        
        /// <summary>
        /// txtAddress 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAddress;
        
        /// <summary>
        /// txtPostCode 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPostCode;
        
        /// <summary>
        /// sltQualificationLevel 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltQualificationLevel;
        
        /// <summary>
        /// txtWorkDept 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDept;
        
        /// <summary>
        /// selJobTitle 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList selJobTitle;
        
        /// <summary>
        /// txtOtherJob 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOtherJob;
        
        /// <summary>
        /// txtPostName 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPostName;
        
        /// <summary>
        /// txtJobTitleYears 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtJobTitleYears;
    }
}
