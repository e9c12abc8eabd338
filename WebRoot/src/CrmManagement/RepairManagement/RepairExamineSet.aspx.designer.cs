namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairExamineSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoReportMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoReportMenu2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoReportMenu3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HistoryRepairDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DayCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MaxDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OneMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TwoMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ThreeMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FourMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FiveMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SixMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SevenMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EightMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText NineMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TenMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ElevenMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TwelveMonthCoefficient;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ThirteenUpMonthCoefficient;
    }
}
