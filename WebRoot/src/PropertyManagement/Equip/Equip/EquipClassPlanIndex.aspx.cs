/*
 * Code-behind for a page whose load handler does nothing; all it adds to BasePage is an empty
 * Page_Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using BelleRia.Ado;
using BelleRia.Base;

namespace webroot.PropertyManagement.Equip.Equip
{
    public class EquipClassPlanIndex : BelleRia.Base.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
           
        }
    }
}
