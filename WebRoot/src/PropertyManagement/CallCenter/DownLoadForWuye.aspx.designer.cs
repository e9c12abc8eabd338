namespace webroot.PropertyManagement.CallCenter
{
    public partial class DownLoadForWuye
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
