/*
 * Serves the contract material index page; its load only calls SetDefaultDBId on a newly created
 * BasePage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Newtonsoft.Json;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
namespace WebRoot.StoreHouseManagementNew
{
    public partial class ContractMaterialIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BasePage b = new BasePage();
            b.SetDefaultDBId();
        }
    }
}
