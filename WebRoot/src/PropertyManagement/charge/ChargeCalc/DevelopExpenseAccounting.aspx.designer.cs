namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    public partial class DevelopExpenseAccounting
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::System.Web.UI.HtmlControls.HtmlInputText CheckBeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText CheckEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl HouseName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText UserNameList;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden UserIDArray;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
