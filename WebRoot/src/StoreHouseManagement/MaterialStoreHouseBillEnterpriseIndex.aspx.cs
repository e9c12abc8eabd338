/*
 * Sets the default database connection for this page on every load, through a separate BasePage
 * instance.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagement
{
    public class MaterialStoreHouseBillEnterpriseIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            new BasePage().SetDefaultDBId();//设置默认数据库连接
        }
    }
}
