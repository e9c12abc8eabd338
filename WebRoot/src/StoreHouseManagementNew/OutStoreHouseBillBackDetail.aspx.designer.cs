namespace WebRoot.StoreHouseManagementNew
{
    public partial class OutStoreHouseBillBackDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.Label lbl_BillNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillNo;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyUser;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyUserAccount;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyDept;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyDeptId;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SubmitDate;
        protected global::System.Web.UI.WebControls.Label lbl_InOutStockDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InOutStockDate;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FromBillNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden FromBillID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HouseID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CompanyID;
        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText StoreHouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden StoreHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_BusType;
        protected global::System.Web.UI.HtmlControls.HtmlSelect BusType;
        protected global::System.Web.UI.WebControls.Label lbl_OutDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OutDate;
        protected global::System.Web.UI.WebControls.Label lbl_StockManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputText StockManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden StockManagerUserID;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OutDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden OutDeptID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl btnGrid;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spnApplyBillId;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnAddMaterial;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl totalInfo;
    }
}
