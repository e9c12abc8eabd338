/*
 * The index page's load only calls SetDefaultDBId, and it calls it on a newly created BasePage
 * rather than on this page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;
using BelleRia;

namespace WebRoot.StoreHouseManagement
{
    public partial class MoveStoreHouseBillEnterpriseIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            new BasePage().SetDefaultDBId();

        }
    }
}
