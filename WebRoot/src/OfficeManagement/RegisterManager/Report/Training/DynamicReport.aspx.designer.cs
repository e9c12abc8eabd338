namespace WebRoot.OfficeManagement.RegisterManager.Report.Training
{
    public partial class DynamicReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;

        protected global::CrystalDecisions.Web.CrystalReportSource CrystalReportSource1;
    }
}
