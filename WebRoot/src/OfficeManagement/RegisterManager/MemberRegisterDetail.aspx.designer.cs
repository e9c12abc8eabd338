namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.WebControls.FormView fvMemberC;
    }
}
