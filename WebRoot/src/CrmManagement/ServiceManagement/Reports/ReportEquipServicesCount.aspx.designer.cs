namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class ReportEquipServicesCount
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.WebControls.TextBox txtServiceTypeID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidServiceTypeID;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtCreateDateBegin;
        protected global::System.Web.UI.WebControls.TextBox txtCreateDateEnd;
        protected global::System.Web.UI.WebControls.TextBox txtEndDateBegin;
        protected global::System.Web.UI.WebControls.TextBox txtEndDateEnd;
    }
}
