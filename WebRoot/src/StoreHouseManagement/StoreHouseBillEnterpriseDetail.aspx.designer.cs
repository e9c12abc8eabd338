namespace WebRoot.StoreHouseManagement
{
    public partial class StoreHouseBillEnterpriseDetail
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSaveAndApprove;
        protected System.Web.UI.WebControls.Label lbl_Title;
        protected System.Web.UI.HtmlControls.HtmlInputText Title;
        protected System.Web.UI.WebControls.Label lbl_BillNo;
        protected System.Web.UI.HtmlControls.HtmlInputText BillNo;
        protected System.Web.UI.WebControls.Label lbl_BusType;
        protected System.Web.UI.HtmlControls.HtmlInputText BusType;
        protected System.Web.UI.WebControls.Label lbl_House;
        protected System.Web.UI.HtmlControls.HtmlInputText HouseName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected System.Web.UI.WebControls.Label lbl_ApplyUser;
        protected System.Web.UI.HtmlControls.HtmlInputText ApplyUserName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ApplyUserAccount;
        protected System.Web.UI.WebControls.Label lbl_ApplyDept;
        protected System.Web.UI.HtmlControls.HtmlInputText ApplyDeptName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ApplyDeptId;
        protected System.Web.UI.WebControls.Label lbl_StoreHouseId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidStoreHouseTypeId;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.HtmlControls.HtmlInputText DeptReceiveName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden DeptReceiverAccount;
        protected System.Web.UI.WebControls.Label lbl_IsContainFixedAsset;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFixedAsset_1;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFixedAsset_0;
        protected System.Web.UI.WebControls.Label lbl_InvoiceType;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton InvoiceType_0;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton InvoiceType_1;
        protected System.Web.UI.WebControls.Label lbl_Invoice;
        protected System.Web.UI.HtmlControls.HtmlInputText Invoice;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected System.Web.UI.HtmlControls.HtmlGenericControl BtnUpLoad;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputText SubmitDate;
        protected System.Web.UI.WebControls.Label lbl_InOutStockDate;
        protected System.Web.UI.HtmlControls.HtmlInputText InOutStockDate;
        protected System.Web.UI.WebControls.Label lbl_ReceptionTime;
        protected System.Web.UI.HtmlControls.HtmlInputText ReceptionTime;
        protected System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected System.Web.UI.WebControls.Label lbl_Buyer;
        protected System.Web.UI.HtmlControls.HtmlInputText BuyerName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden BuyerAccount;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.HtmlControls.HtmlInputText FinancialName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden FinancialAccount;
        protected System.Web.UI.HtmlControls.HtmlGenericControl btnGrid;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spnApplyBillId;
        protected System.Web.UI.HtmlControls.HtmlInputText BuyBillNo;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidBuyBillId;
        protected System.Web.UI.HtmlControls.HtmlGenericControl totalInfo;
    }
}
