/*
 * Loads the signed-in user's account and name from BelleRia.Ado.SystemUsers into protected fields
 * on every request, and does nothing else on load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using Zalbevo.Common;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.CallCenter.HollyCRM.phoneBar
{
    public partial class phoneberHD : BasePage
    {
        protected string UserAccount = "";
        protected string UserName = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            UserAccount = BelleRia.Ado.SystemUsers.Account;
            UserName = BelleRia.Ado.SystemUsers.UserName;
        }
    }
}
