namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnChange;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::System.Web.UI.WebControls.Literal litTrainingClassType;
        protected global::System.Web.UI.WebControls.Literal litBookWay;
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltTrainingCate;
    }
}
