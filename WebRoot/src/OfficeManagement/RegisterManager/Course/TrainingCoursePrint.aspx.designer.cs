namespace WebRoot.OfficeManagement.RegisterManager.Course
{
    public partial class TrainingCoursePrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal litContent;
    }
}
