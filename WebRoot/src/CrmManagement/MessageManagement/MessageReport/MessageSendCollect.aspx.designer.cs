namespace WebRoot.CrmManagement.MessageManagement.MessageReport
{
    public partial class MessageSendCollect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden MessageGroupKinds;
        protected global::Obtelix.Web.Control.ObtelixComboBox cboMessageGroupKind;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HouseIDs;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Precincts;
        protected global::Obtelix.Web.Control.ObtelixComboBox cboPrecinct;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBeginSendDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEndSendDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOperatorName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidOperatorID;
    }
}
