namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TrainingClassAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.WebControls.HiddenField hidID;
        protected global::System.Web.UI.WebControls.HiddenField hidResourceId;
        protected global::System.Web.UI.WebControls.Label titleLab;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox txtFromBy;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPublicDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator11;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseStartDate;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtValidDays;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator2;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Content;
        protected global::FredCK.FCKeditorV2.FCKeditor FCKeditor1;
        protected global::System.Web.UI.WebControls.PlaceHolder pHolder;
    }
}
