/*
 * Code-behind whose load handler and Bind method have empty bodies, so the page only renders its
 * markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Base;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class PaidServiceWorkSheetPrint : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        private void Bind(long id)
        {
        }
    }
}
