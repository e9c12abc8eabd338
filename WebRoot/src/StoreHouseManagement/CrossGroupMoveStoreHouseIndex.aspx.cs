/*
 * Backs the cross-group move index page; its Page_Load is empty, so this class adds no server-side
 * logic beyond what BasePage provides.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WyglClass.StoreHouseNew;
using BelleRia.Base;
using BelleRia.Ado;
namespace WebRoot.StoreHouseManagement
{
    public partial class CrossGroupMoveStoreHouseIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
