namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    public partial class ChargeDiscountProgramAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnsave;
        protected global::System.Web.UI.WebControls.TextBox ActivityTimes;
        protected global::System.Web.UI.WebControls.DropDownList IsWork;
        protected global::System.Web.UI.WebControls.DropDownList IsTb;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ActivityStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ActivityEndDate;
        protected global::Obtelix.Web.Control.ObtelixComboBox ChargeID;
    }
}
