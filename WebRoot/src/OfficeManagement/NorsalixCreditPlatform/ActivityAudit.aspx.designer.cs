namespace WebRoot.OfficeManagement.NorsalixCreditPlatform
{

    public partial class ActivityAudit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyOperatingYearFile;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCommunityGovernanceFile;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPartyOrganizationFile;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPublicityFile;

        protected global::System.Web.UI.WebControls.PlaceHolder WorkPH;

        protected global::System.Web.UI.WebControls.PlaceHolder AwardPH;

        protected global::System.Web.UI.WebControls.PlaceHolder BadPH;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPass;
    }
}
