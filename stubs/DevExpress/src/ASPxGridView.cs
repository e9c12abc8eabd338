// Stand-in for the DevExpress web grid (DevExpress.Web.ASPxGridView; outside product, not available): a plain data-bound grid (System.Web GridView) that the pages fill before exporting it.
namespace DevExpress.Web.ASPxGridView
{
    /// <summary>A grid bound to a DataSource; binds and renders as a GridView does.</summary>
    public class ASPxGridView : System.Web.UI.WebControls.GridView
    {
    }
}
