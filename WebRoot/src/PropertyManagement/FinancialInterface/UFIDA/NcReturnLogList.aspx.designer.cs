namespace WebRoot.PropertyManagement.FinancialInterface.UFIDA
{
    public partial class NcReturnLogList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
    }
}
