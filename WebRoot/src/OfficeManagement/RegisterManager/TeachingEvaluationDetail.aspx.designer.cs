namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TeachingEvaluationDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Repeater rptTeachingEval;
    }
}
