namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnModify;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDiscard;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAudit;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnToService;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCallLog;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnRet;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPrecinctID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerRoomName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCustomerRoomID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Flag;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCustomerID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContactPhone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtServicesID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContractMoveInDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNoticeMoveInDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDeliverDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUpdateUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtReceptionUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidReceptionUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoServiceKind0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoServiceKind1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsBreak0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsBreak1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtArriveDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtReceptionDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoState1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoState2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAccomplishTime;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoMakeUpStatus0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoMakeUpStatus1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMakeUpDate;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemark;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBackDate;
    }
}
