/*
 * Page whose load handler adds no server-side logic; any behavior comes from its markup or the
 * BasePage base class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;
using System.Data.SqlClient;
using ServiceLib.RepairManagement;
using BelleRia.Ado;


namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            


        }


    }
}
