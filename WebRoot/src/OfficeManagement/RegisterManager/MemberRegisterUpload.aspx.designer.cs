namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterUpload
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.PlaceHolder dataHolder;
    }
}
