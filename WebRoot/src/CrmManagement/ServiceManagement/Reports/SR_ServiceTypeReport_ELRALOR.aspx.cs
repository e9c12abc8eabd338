/*
 * Report page whose code-behind only presets the month field; the other controls are declared here
 * but given no values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;

namespace WebRoot.CrmManagement.ServiceManagement.Reports
{
    public class SR_ServiceTypeReport_ELRALOR : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm myForm;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.HtmlControls.HtmlInputText HouseName;
        protected System.Web.UI.WebControls.TextBox txtServiceTypeID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidServiceTypeID;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdIsDimension;
        protected System.Web.UI.WebControls.TextBox txtBindDate;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Year and month only. It runs on every load, postbacks included, so it overwrites
            // whatever month was posted.
            txtBindDate.Text = DateTime.Now.ToString("yyyy-MM");
        }
    }
}
