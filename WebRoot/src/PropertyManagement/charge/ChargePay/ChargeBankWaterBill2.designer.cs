namespace WebRoot.PropertyManagement.charge.ChargePay
{
    public partial class ChargeBankWaterBill2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl HouseID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginBillNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EndBillNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox IsBillClaim_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox IsBillClaim_1;
        protected global::System.Web.UI.HtmlControls.HtmlSelect BillType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EndAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox IsClaim_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox IsClaim_1;
    }
}
