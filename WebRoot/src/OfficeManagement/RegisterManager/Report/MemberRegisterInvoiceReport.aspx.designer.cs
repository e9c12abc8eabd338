namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MemberRegisterInvoiceReport
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected System.Web.UI.HtmlControls.HtmlInputText Content;
        protected System.Web.UI.HtmlControls.HtmlInputText BeginDate;
        protected System.Web.UI.HtmlControls.HtmlInputText EndDate;
        protected System.Web.UI.WebControls.PlaceHolder MemberRegisterStatus;
        protected System.Web.UI.HtmlControls.HtmlInputText FeeBeginDate;
        protected System.Web.UI.HtmlControls.HtmlInputText FeeEndDate;
    }
}
