namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class ServiceReportWeb
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
