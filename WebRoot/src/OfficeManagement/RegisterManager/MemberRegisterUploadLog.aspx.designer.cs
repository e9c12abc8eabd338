namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterUploadLog
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.TextBox BeginDate;

        protected global::System.Web.UI.WebControls.TextBox EndDate;
    }
}
