/*
 * On each load it calls SetDefaultDBId on a freshly created BasePage rather than on this page; it
 * holds no other logic.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;

namespace WebRoot.StoreHouseManagement
{
    public partial class LossStoreHouseBillEnterpriseIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            new BasePage().SetDefaultDBId();
        }
    }
}
