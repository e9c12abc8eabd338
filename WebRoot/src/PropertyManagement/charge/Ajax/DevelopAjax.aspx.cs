/*
 * Handles batch actions on ChargeDevelop records. Page_Load reads type, a comma-separated ID list
 * from the posted Value field and a posted ClosingDate. It then runs delete, closing or
 * un-closing. Each handler trims the list, calls the matching ChargeDevelop method and writes back
 * the string it returns.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using Zalbevo.Common;
using WyglClass.Charge;
using BelleRia.Base;


namespace WebRoot.PropertyManagement.charge.Ajax
{
    public partial class DevelopAjax : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string Type = Request["type"];
            string ClosingDate = Request.Form["ClosingDate"];
            string CIDs = Request.Form["Value"];
            // These are separate ifs, but the type values differ, so at most one runs; any other
            // type writes nothing.
            if (Type == "del")
                DelBatchByIDs(CIDs);
            if (Type == "closing")
                ClosingByIDs(CIDs, ClosingDate);
            if (Type == "unclosing")
                unClosingByIDs(CIDs);

        }
        public void DelBatchByIDs(string CIDs)
        {
            // An empty list writes a no-data message. Response.End stops the request here, so the
            // ChargeDevelop call below is not reached.
            if (string.IsNullOrEmpty(CIDs))
            {
                Response.Write("没有数据");
                Response.End();
            }
            // Only leading and trailing commas go, so ",12,15," becomes "12,15".
            CIDs = CIDs.Trim(new char[] { ',' });
            string strReturn = new WyglClass.Charge.ChargeDevelop().DelByIds(CIDs);
            Response.Write(strReturn);
            Response.End();
        }
        public void ClosingByIDs(string CIDs, string ClosingDate)
        {
            if (string.IsNullOrEmpty(CIDs))
            {
                Response.Write("没有数据");
                Response.End();
            }
            CIDs = CIDs.Trim(new char[] { ',' });
            string strReturn = new WyglClass.Charge.ChargeDevelop().ClosingTypeByIds(CIDs, ClosingDate);
            Response.Write(strReturn);
            Response.End();
        }
        public void unClosingByIDs(string CIDs)
        {
            if (string.IsNullOrEmpty(CIDs))
            {
                Response.Write("没有数据");
                Response.End();
            }
            CIDs = CIDs.Trim(new char[] { ',' });
            string strReturn = new WyglClass.Charge.ChargeDevelop().unClosingTypeByIds(CIDs);
            Response.Write(strReturn);
            Response.End();
        }
    }
}
