/*
 * Holds only the form and the reason text area for the markup. Page_Load does nothing, so the page
 * renders without server-side data.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    public class CalcChargeFrozen : BasePage
    {
        protected HtmlForm Form1;
        protected HtmlTextArea txtReason;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
