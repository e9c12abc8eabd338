namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class PaidServiceWorkSheetPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
    }
}
