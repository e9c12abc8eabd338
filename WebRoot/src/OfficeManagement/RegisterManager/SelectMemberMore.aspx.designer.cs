namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class SelectMemberMore
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText MemberName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText OlderFrom;

        protected global::System.Web.UI.HtmlControls.HtmlInputText OlderTo;

        protected global::System.Web.UI.WebControls.PlaceHolder EducationHolder;

        protected global::System.Web.UI.WebControls.PlaceHolder MajorHolder;

        protected global::System.Web.UI.WebControls.PlaceHolder JobTitleHolder;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginWorkDateFrom;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginWorkDateTo;

        protected global::System.Web.UI.WebControls.PlaceHolder QualificationLevelHolder;

        protected global::System.Web.UI.WebControls.PlaceHolder MemberRegisterStatus;

        protected global::System.Web.UI.WebControls.TextBox TrainingClassName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TrainingClassID;
    }
}
