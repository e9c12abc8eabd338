namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class StudentAttendanceAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMemberName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberClassPermitID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStudentID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingClassName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingClassRommName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtSignDate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblClassRoomSignInDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtSignInTime;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoSignInStatus_1;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoSignInStatus_2;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoSignInStatus_3;
    }
}
