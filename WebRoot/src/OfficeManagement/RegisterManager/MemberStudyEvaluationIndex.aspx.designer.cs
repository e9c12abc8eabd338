namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberStudyEvaluationIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnQuery;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTrainClassID;
    }
}
