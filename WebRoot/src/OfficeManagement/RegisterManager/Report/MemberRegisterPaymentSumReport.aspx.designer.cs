namespace WebRoot.OfficeManagement.RegisterManager.Report
{
    public partial class MemberRegisterPaymentSumReport
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected System.Web.UI.HtmlControls.HtmlInputText RegisterID;
        protected System.Web.UI.HtmlControls.HtmlInputText BeginOccurDate;
        protected System.Web.UI.HtmlControls.HtmlInputText EndOccurDate;
        protected System.Web.UI.WebControls.PlaceHolder SquareTypeHolder;
        protected System.Web.UI.HtmlControls.HtmlInputText UserName;
    }
}
