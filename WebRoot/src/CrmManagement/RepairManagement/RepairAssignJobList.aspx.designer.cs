namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairAssignJobList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtServicesID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected global::System.Web.UI.WebControls.TextBox hdnPrecinctNames;
        protected global::System.Web.UI.WebControls.TextBox ResName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HouseID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Flag;
    }
}
