/*
 * Page class for the member index; its load handler does nothing and it registers no AJAX methods.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public class MemberIndex : BasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }

      
    }
}
