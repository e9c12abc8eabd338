namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class Upload
    {
        protected global::System.Web.UI.WebControls.PlaceHolder jsHolder;
    }
}
