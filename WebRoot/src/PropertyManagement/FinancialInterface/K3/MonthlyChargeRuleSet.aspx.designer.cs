namespace WebRoot.PropertyManagement.FinancialInterface.K3
{
    public partial class MonthlyChargeRuleSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText RenewalPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlInputText MaxBillFines;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
