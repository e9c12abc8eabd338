/*
 * Declares a BasePage subclass whose load handler is empty.
 */
using BelleRia.Base;
namespace WebRoot.StoreHouseManagementNew
{
    using System;

    public class CompensationManageIndex : BasePage
    {
         protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
