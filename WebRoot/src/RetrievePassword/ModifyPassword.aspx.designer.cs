namespace WebRoot.RetrievePassword
{
    public partial class ModifyPassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel MsgPanel;
        protected global::System.Web.UI.WebControls.Label msg;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSub;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnClose;
    }
}
