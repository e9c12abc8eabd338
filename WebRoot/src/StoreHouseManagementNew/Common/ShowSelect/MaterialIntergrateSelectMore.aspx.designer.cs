namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{


    public partial class MaterialIntergrateSelectMore
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label8;

        protected global::System.Web.UI.WebControls.Label lbl_SAPCode;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label lbl_ContractCode;

        protected global::System.Web.UI.WebControls.Label lbl_ContractSupplier;

        protected global::System.Web.UI.WebControls.Label lbl_ContractMaterialName;

        protected global::System.Web.UI.WebControls.Label lbl_ContractMaterialCode;

        protected global::System.Web.UI.WebControls.ListBox lstSUser;

        protected global::System.Web.UI.WebControls.TextBox tmpValue;

        protected global::System.Web.UI.WebControls.TextBox frmName;

        protected global::System.Web.UI.WebControls.LinkButton LinkButtonHidden;
    }
}
