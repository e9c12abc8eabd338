namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    public partial class ChargeDiscountProgramEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnsave;
        protected global::System.Web.UI.HtmlControls.HtmlSelect drpActivityName;
        protected global::System.Web.UI.WebControls.TextBox ActivityTimes;
        protected global::System.Web.UI.WebControls.DropDownList IsWork;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea textActivityRemark;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ActivityStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ActivityEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText restTimes;
    }
}
