/*
 * Loads the enterprise out-stock bill list page; its only server-side step is to set the default
 * database ID on a separate, new BasePage instance.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using AjaxPro;
using Newtonsoft.Json;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew.Entity;
using WyglClass.StoreHouseNew;

namespace WebRoot.StoreHouseManagement
{
    public class OutStoreHouseBillEnterpriseIndex : BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            BasePage page = new BasePage();
            page.SetDefaultDBId();
        }
    }
}
