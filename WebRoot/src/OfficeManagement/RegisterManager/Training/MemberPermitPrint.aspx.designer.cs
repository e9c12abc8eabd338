namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class MemberPermitPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Repeater rptPermit;
    }
}
