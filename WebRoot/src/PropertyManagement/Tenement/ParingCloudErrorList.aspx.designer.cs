namespace WebRoot.PropertyManagement.Tenement
{
    public partial class ParingCloudErrorList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList SyncType;
    }
}
