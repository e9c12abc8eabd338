namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class MemberDirectoryOrder
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMemberNo;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDirectoryNum;
    }
}
