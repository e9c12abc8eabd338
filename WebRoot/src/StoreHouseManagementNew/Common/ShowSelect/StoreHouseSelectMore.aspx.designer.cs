namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class StoreHouseSelectMore
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseName;
        protected global::System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DepartmentName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidDepartmentID;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_SHManageUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SHManageUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidSHManageUserID;
        protected global::System.Web.UI.WebControls.ListBox lstSUser;
        protected global::System.Web.UI.WebControls.TextBox tmpValue;
        protected global::System.Web.UI.WebControls.TextBox frmName;
        protected global::System.Web.UI.WebControls.LinkButton LinkButtonHidden;
    }
}
