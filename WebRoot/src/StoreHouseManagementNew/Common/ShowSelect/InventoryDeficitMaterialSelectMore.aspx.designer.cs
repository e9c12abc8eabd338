namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class InventoryDeficitMaterialSelectMore
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.PlaceHolder jsPc;
        protected global::System.Web.UI.WebControls.TextBox MaterialCode;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox MaterialName;
        protected global::System.Web.UI.WebControls.TextBox Brand;
        protected global::System.Web.UI.WebControls.TextBox AssetCode;
        protected global::System.Web.UI.WebControls.TextBox Model;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden DrawUserID;
        protected global::System.Web.UI.WebControls.TextBox Spec;
        protected global::System.Web.UI.WebControls.TextBox InventoryPlanName;
        protected global::System.Web.UI.WebControls.TextBox BillNo;
        protected global::System.Web.UI.WebControls.Label lbl_MaterialType;
        protected global::System.Web.UI.WebControls.ListBox lstSUser;
        protected global::System.Web.UI.WebControls.TextBox tmpValue;
        protected global::System.Web.UI.WebControls.TextBox frmName;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonHidden;
    }
}
