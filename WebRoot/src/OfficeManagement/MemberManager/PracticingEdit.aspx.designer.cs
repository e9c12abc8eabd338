namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class PracticingEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenId;

        protected global::System.Web.UI.HtmlControls.HtmlImage HeadPic;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HeadFileID;

        protected global::System.Web.UI.WebControls.CheckBoxList UserIdent;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Name;

        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;

        protected global::System.Web.UI.WebControls.RadioButtonList Sex;

        protected global::System.Web.UI.HtmlControls.HtmlInputText PostTitle;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EmployeeID;

        protected global::System.Web.UI.WebControls.Repeater rptTrainOther;

        protected global::System.Web.UI.WebControls.Repeater rptTrain;

        protected global::System.Web.UI.WebControls.Repeater rptContest;

        protected global::System.Web.UI.WebControls.Repeater rptHonor;

        protected global::System.Web.UI.WebControls.Repeater rptBadNews;
    }
}
