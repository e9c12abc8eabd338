namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServiceSetContentAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected global::System.Web.UI.WebControls.RadioButtonList StyleID;
        protected global::System.Web.UI.HtmlControls.HtmlTable Grid1;
    }
}
