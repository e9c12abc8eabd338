namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairOtherAssignJobAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAddRow;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected global::System.Web.UI.WebControls.TextBox hdnPrecinctNames;
        protected global::System.Web.UI.HtmlControls.HtmlSelect sMsgTempleteType_tempkeyid;
    }
}
