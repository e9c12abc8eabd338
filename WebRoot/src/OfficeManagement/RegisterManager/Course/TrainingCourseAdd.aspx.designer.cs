namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class TrainingCourseAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.Label lblCate;
        protected global::System.Web.UI.WebControls.Label lblTerm;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTermID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseID;
        protected global::System.Web.UI.WebControls.DropDownList dllUnit;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTeacherName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTeacherID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseDate;
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltTimeName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOrderID;
    }
}
