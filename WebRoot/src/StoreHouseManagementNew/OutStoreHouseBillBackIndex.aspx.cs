/*
 * Return-bill index page; each load only calls SetDefaultDBId on a freshly created BasePage.
 */
using System;
using WyglClass.StoreHouseNew;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class OutStoreHouseBillBackIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
             new BasePage().SetDefaultDBId();
           
        }
    }
}
