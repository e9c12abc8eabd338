namespace WebRoot.OfficeManagement.PractitionersInfo
{
    public partial class WebResourcePractitionersInfoReject
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea CheckerReason;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnBack;
    }
}
