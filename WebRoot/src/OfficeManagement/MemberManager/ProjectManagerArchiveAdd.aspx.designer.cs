namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class ProjectManagerArchiveAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;

        protected global::System.Web.UI.WebControls.Repeater certificateTypeRepeater;

        protected global::System.Web.UI.HtmlControls.HtmlInputText propertyManagementCompany;

        protected global::System.Web.UI.HtmlControls.HtmlInputText areaForDevelopment;

        protected global::System.Web.UI.HtmlControls.HtmlInputText projectName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText locationArea;

        protected global::System.Web.UI.HtmlControls.HtmlInputText builtArea;

        protected global::System.Web.UI.WebControls.Repeater communityTypeRepeater;

        protected global::System.Web.UI.HtmlControls.HtmlInputText projectManagerName;

        protected global::System.Web.UI.HtmlControls.HtmlSelect gender;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtbirthDate;

        protected global::System.Web.UI.WebControls.Repeater educationRepeater;

        protected global::System.Web.UI.WebControls.Repeater politicalOutlookRepeater;

        protected global::System.Web.UI.HtmlControls.HtmlInputText titleOrSkillLevel;

        protected global::System.Web.UI.HtmlControls.HtmlInputText holdCertificate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText cardId;

        protected global::System.Web.UI.HtmlControls.HtmlInputText phoneNumber;
    }
}
