namespace WebRoot.PropertyManagement.Tenement
{
    public partial class ParingCloudErrorMsgAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList SyncType;
    }
}
