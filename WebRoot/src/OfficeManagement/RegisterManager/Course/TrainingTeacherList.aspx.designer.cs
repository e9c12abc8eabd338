namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class TrainingTeacherList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
    }
}
