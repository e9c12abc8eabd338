namespace WebRoot.PropertyManagement.FinancialInterface.K3
{
    public partial class PosBankStatement
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText PaidBeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText PaidEndDate;
    }
}
