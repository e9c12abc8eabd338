/*
 * Sets the default database ID whenever the stock query index page loads.
 */
using System;
using BelleRia.Base;
namespace WebRoot.StoreHouseManagementNew
{
    public class StockQueryIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            new BasePage().SetDefaultDBId();
        }
    }
}
