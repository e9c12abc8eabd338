namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class TermAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtShortName;
        protected global::System.Web.UI.WebControls.DropDownList selCategory;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTrainClassID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingClassName;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgClass;
        protected global::System.Web.UI.WebControls.DropDownList selExams;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTestPaperID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTestPaperName;
        protected global::System.Web.UI.HtmlControls.HtmlImage img1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtYear;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCloseDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNameFront;
    }
}
