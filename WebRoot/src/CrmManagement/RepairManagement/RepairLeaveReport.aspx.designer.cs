namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairLeaveReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ReportMenuID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden DB;

        protected global::System.Web.UI.HtmlControls.HtmlSelect cboDB;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctIDs;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BatchYearMonthF;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BatchYearMonthT;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BatchMonthF;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BatchMonthT;

        protected global::System.Web.UI.HtmlControls.HtmlInputText StatDateF;

        protected global::System.Web.UI.HtmlControls.HtmlInputText StatDateT;
    }
}
