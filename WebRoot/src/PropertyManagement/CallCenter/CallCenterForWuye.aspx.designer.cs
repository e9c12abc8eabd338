namespace webroot.PropertyManagement.CallCenter
{
    public partial class CallCenterForWuye
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
