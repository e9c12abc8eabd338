namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class CourseListSendMsg
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        protected global::System.Web.UI.WebControls.Label lblMemberName;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtPhones;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtMsg;
    }
}
