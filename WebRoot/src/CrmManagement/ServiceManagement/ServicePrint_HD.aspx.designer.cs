namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServicePrint_HD
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
    }
}
