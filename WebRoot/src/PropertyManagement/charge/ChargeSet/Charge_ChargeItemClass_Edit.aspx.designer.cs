namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    public partial class ChargeItemClassEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.TextBox txt_parentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hd_id;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hd_parentid;
        protected global::System.Web.UI.WebControls.TextBox txt_ClassName;
        protected global::System.Web.UI.WebControls.TextBox txt_code;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txt_order;
        protected global::System.Web.UI.WebControls.TextBox txt_Remark;
    }
}
