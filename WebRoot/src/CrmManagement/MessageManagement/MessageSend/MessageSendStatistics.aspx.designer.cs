namespace WebRoot.CrmManagement.MessageManagement.MessageSend {

    public partial class MessageSendStatistics {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelExport;

        protected global::Newsee.Web.Control.NewseeComboBox cboMessageGroupKind;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtHouseName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;

        protected global::System.Web.UI.WebControls.CheckBoxList chkSendStatus;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOperatorName;

        protected global::System.Web.UI.HtmlControls.HtmlSelect sltDQCompany;

        protected global::System.Web.UI.WebControls.CheckBoxList chkArriveStatus;
    }
}
