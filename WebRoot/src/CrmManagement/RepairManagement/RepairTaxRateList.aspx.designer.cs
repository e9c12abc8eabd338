namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairTaxRateList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.WebControls.TextBox hdnPrecinctNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkIsClose;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCreateUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUpdateUserName;
    }
}
