namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class CourseRemark
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidtermId;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea remark;
    }
}
