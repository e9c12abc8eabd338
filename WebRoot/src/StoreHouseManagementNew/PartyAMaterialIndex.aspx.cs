/*
 * Page code-behind that does nothing on load except set a default database ID through a new
 * BasePage instance.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using Aspose.Cells;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagementNew
{
    public class PartyAMaterialIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The setting is made on a new BasePage object, not on this page instance.
            BasePage bp = new BasePage();
            bp.SetDefaultDBId();
        }
    }
}
