namespace WebRoot.CrmManagement.MessageGroup
{
    public partial class MessageSend_New
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnMsgAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSubmit;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSaveDraft;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSync;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanMessageGroupType;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoWorkFlowType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMsgCode;
        protected global::System.Web.UI.HtmlControls.HtmlSelect sltMsgTemplete;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanMsgTemplete;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTempletType;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtContent;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMessageGroupSendTime;
        protected global::System.Web.UI.WebControls.CheckBoxList chkCustomerType;
        protected global::System.Web.UI.WebControls.CheckBoxList chkCustomerTag;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtParkChargeDateBegin;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtParkChargeDateEnd;
        protected global::System.Web.UI.WebControls.CheckBoxList chkPackageKind;
        protected global::System.Web.UI.WebControls.CheckBoxList chkProfession;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtShouldChargeDateBegin;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtShouldChargeDateEnd;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCalcBegin;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCalcEnd;
        protected global::Obtelix.Web.Control.ObtelixComboBox cboChargeSubject;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtChargeSumBegin;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtChargeSumEnd;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoDelaySum;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtHouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoControlNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputText remark;
    }
}
