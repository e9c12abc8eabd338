namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MemberExamSummary
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnQuery;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTrainClassID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingClassName;
    }
}
