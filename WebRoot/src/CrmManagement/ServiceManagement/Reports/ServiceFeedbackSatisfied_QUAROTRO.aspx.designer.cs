namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public partial class ServiceFeedbackSatisfied_QUAROTRO
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HouseName;
        protected global::System.Web.UI.WebControls.TextBox txtServiceTypeID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidServiceTypeID;
        protected global::System.Web.UI.WebControls.TextBox txtBindDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator cvrtxtBindDate;
        protected global::System.Web.UI.WebControls.TextBox txtFinishDate;
        protected global::System.Web.UI.WebControls.TextBox txtFinishEndDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    }
}
