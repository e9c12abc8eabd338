namespace WebRoot.CrmManagement.MessageManagement.MessageSend
{
    public partial class MessageSendReplyDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
