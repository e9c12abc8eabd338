namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class TrainingEvalAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.Repeater rptTerm;
    }
}
