namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class CallInoutLogEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CallId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CallGuid;
    }
}
