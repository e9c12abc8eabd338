namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class StudentAttendanceUpload
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.PlaceHolder dataHolder;
    }
}
