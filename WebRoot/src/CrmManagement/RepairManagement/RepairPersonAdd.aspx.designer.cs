namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairPersonAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnPrecinctIDs;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hdnPrecinctNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtIDCardNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEMSAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RepairJob_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RepairJob_2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton RepairJob_3;
    }
}
