namespace WebRoot.PropertyManagement.charge.ChargeRemittingBank
{
    public partial class ChargeTrustPayBankList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden minDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginUpdateDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EndUpdateDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SettleDate;
    }
}
