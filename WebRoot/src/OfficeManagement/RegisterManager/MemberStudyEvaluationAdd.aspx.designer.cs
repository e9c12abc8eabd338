namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberStudyEvaluationAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTrainClassID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingClassName;

        protected global::System.Web.UI.HtmlControls.HtmlImage imgClass;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberId;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMembers;

        protected global::System.Web.UI.HtmlControls.HtmlImage imgStudent;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStudyTimes;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdIsExamYes;

        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdIsExamNo;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtStudyEvaluation;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemark;
    }
}
