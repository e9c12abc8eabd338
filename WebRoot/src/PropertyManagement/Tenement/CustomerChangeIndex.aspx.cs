/*
 * Code-behind for the customer change record page; Page_Load does nothing, so the page only
 * renders its markup and inherits BasePage behaviour.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.Tenement
{
    /// <summary>
    /// 客户变更记录
    /// </summary>
    public partial class CustomerChangeIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
