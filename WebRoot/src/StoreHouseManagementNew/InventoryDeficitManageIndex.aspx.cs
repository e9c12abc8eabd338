/*
 * On each load the page calls SetDefaultDBId on a new BasePage instance rather than on itself, and
 * it does nothing else.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Aspose.Cells;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagementNew
{
    public class InventoryDeficitManageIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            new BasePage().SetDefaultDBId();
        }

    }
}
