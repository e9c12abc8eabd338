namespace WebRoot.OfficeManagement.CreditManager
{
    public partial class Check
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDownMain;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDownList;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBatchPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBatchPublish;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBatchNotPublish;
        protected global::System.Web.UI.WebControls.Label outportTotalNum;
        protected global::System.Web.UI.WebControls.Label dealNum;
    }
}
