namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class TrainingCourseList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAddRemark;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSendMsg;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCopy;
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltTrainingCate;
    }
}
