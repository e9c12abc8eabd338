/*
 * Page_Load registers the class with AjaxPro so browser script can call its [AjaxMethod] members,
 * and on first load it shows the add-row and save buttons only when Authorization for MenuID
 * grants Add. Save hands the raw string to RepairAssignJob.SaveOtherAssignJob and returns the
 * ReturnCode as escaped JSON. SelectPrecinct returns the current user's precincts as one escaped
 * string, and GetDateTime returns the server's current time.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BelleRia.Ado;
using ServiceLib.RepairManagement;
using BelleRia.Base;
using Newtonsoft.Json;
using AjaxPro;
using Microsoft.JScript;

namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairOtherAssignJobAdd : BasePage
    {
        /// <summary>
        /// Menu key used for every Authorization check here, so the page load and Save test the
        /// same permission.
        /// </summary>
        private string MenuID = "602290";

        RepairAssignJob bll = new RepairAssignJob();
        Repair bllRepair = new Repair();

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairOtherAssignJobAdd));
            if (!IsPostBack)
            {
                Authorization auth = new Authorization(MenuID);
                this.btnAddRow.Visible = this.btnSave.Visible = auth.Add;
            }
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string saveStr)
        {
            // Repeats the Add check because an Ajax method can be called even when the buttons are
            // hidden.
            if (!new Authorization(MenuID).Add) throw new UnauthorizedAccessException();
            ReturnCode rc = new ReturnCode();
            rc = bll.SaveOtherAssignJob(saveStr);
            return GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string SelectPrecinct(string HelpInput)
        {
            string condition = string.Empty;
            // A null HelpInput passes this test and becomes like '%%', which matches every name.
            // Only an empty string skips the filter and the Level=1 restriction. Single quotes are
            // doubled, so a'b becomes a''b.
            if (HelpInput != "")
            {
                condition = " and Level=1 and HouseName like '%" + (HelpInput ?? "").Replace("'", "''") + "%' \n";
            }
            System.Data.DataTable dt = bllRepair.SelectPrecinct(BelleRia.Ado.SystemUsers.UserID.ToString(), condition);
            string set = string.Empty;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        // Builds comma-joined ID&Name pairs. For example, rows (5,North) and
                        // (7,South) give 5&North,7&South. No rows give an empty string.
                        set = dt.Rows[i]["ID"].ToString() + "&" + dt.Rows[i]["HouseName"].ToString();
                    }
                    else
                    {
                        set = set + "," + dt.Rows[i]["ID"].ToString() + "&" + dt.Rows[i]["HouseName"].ToString();
                    }
                }
            }
            return GlobalObject.escape(set);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetDateTime()
        {
            // Server local time, to the minute.
            return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }
    }
}
