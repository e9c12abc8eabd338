namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class OutBillSelectMone
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.TextBox txtBillNo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyBuyDate;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DrawUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden DrawUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDepartmentName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidDepartmentID;
        protected global::System.Web.UI.WebControls.TextBox tmpValue;
        protected global::System.Web.UI.WebControls.TextBox frmName;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonHidden;
    }
}
