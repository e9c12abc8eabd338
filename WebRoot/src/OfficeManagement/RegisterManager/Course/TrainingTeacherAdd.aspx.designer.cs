namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class TrainingTeacherAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTeacherName;
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltSex;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCardNo;
        protected global::System.Web.UI.WebControls.DropDownList selJobTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOtherJob;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtSummary;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtWorkDept;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtShortWorkDept;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMobilePhone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPhone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBirthDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBankCardNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden FileID;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File2;
        protected global::System.Web.UI.WebControls.Panel affixLab;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File3;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File4;
    }
}
