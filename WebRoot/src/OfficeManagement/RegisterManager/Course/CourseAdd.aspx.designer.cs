namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class CourseAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseName;

        protected global::System.Web.UI.WebControls.DropDownList selType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseTime;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtContent;
    }
}
