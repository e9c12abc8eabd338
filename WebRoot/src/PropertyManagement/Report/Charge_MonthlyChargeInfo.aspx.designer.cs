namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_MonthlyChargeInfo
    {
        protected global::System.Web.UI.WebControls.PlaceHolder SquareTypeHolder;

        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
    }
}
