namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServiceTypeTreeRadio
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::System.Web.UI.WebControls.PlaceHolder jsPc;
    }
}
