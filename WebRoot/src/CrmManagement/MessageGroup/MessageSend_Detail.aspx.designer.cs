namespace WebRoot.CrmManagement.MessageGroup
{
    public partial class MessageSend_Detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnGenerate;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtHouseName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBeginSendDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEndSendDate;
    }
}
