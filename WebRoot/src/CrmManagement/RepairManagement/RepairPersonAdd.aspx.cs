/*
 * Creates or edits one repair person record. On first load, a positive numeric id in the query
 * string switches the page to edit mode: the save button then follows the Modify permission and
 * InitData fills the form from RepairPerson.Get. Otherwise the button follows Add. The browser
 * posts JSON to Save, which deserializes a RepairPersonE and sends it to Update or Insert
 * according to its ID, re-checking the matching permission. SelectPrecinct supplies precinct
 * choices as comma-joined ID&Name pairs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BelleRia.Ado;
using ServiceLib.RepairManagement;
using Microsoft.JScript;
using BelleRia.Base;
using Newtonsoft.Json;
using AjaxPro;

namespace WebRoot.CrmManagement.RepairManagement
{ 
    public partial class RepairPersonAdd : BasePage
    {
        string MenuID = "602270";

        RepairPerson bll = new RepairPerson();
        Repair bllRepair = new Repair();
        
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairPersonAdd));
            if (!IsPostBack)
            {
                Authorization auth = new Authorization(MenuID);
                long id = 0;
                // TryParse leaves id at 0 for a missing, negative-free or non-numeric value, so
                // such requests open the page in add mode.
                long.TryParse(Request.QueryString["id"], out id);
                if (id > 0)
                {
                    this.btnSave.Visible = auth.Modify;
                    InitData(id);
                }
                else
                {
                    this.btnSave.Visible = auth.Add;
                }
            }
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string saveJson)
        {
            long id = 0;
            ReturnCode rc = new ReturnCode();
            ServiceLib.RepairManagement.RepairPersonE rpe =
                JsonConvert.DeserializeObject<ServiceLib.RepairManagement.RepairPersonE>(saveJson);
            Authorization auth = new Authorization(MenuID);
            // The permission comes from the submitted ID, not the query string. For example, ID 12
            // needs Modify and ID 0 needs Add.
            if (rpe.ID > 0 ? !auth.Modify : !auth.Add) throw new UnauthorizedAccessException();
            if (rpe.ID > 0)
            {
                rc = bll.Update(rpe);
            }
            else
            {
                rc = bll.Insert(rpe, out id);
            }
            return GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }
        
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string SelectPrecinct(string HelpInput)
        {
            string condition = string.Empty;
            if (HelpInput != "")
            {
                // A null input still adds the filter, with like '%%'. An empty string lists
                // precincts without the Level=1 restriction.
                condition = " and Level=1 and HouseName like '%" + (HelpInput ?? "").Replace("'", "''") + "%' \n";
            }
            System.Data.DataTable dt =  bllRepair.SelectPrecinct(BelleRia.Ado.SystemUsers.UserID.ToString(), condition);
            string set=string.Empty;
            if(dt.Rows.Count>0){
                for(int i=0;i<dt.Rows.Count;i++){
                    if(i == 0)
                    {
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

        private void InitData(long id)
        {
            System.Data.DataTable dt = bll.Get(id);
            // When no row matches the id, the fields stay blank but the save button still follows
            // Modify.
            if (dt.Rows.Count > 0)
            {
                // The hidden fields carry the stored precinct ID and house name to the client-side
                // picker.
                this.hdnPrecinctIDs.Value = dt.Rows[0]["PrecinctID"].ToString();
                this.hdnPrecinctNames.Value = dt.Rows[0]["HouseName"].ToString();
                this.txtName.Value = dt.Rows[0]["Name"].ToString();
                this.txtIDCardNum.Value = dt.Rows[0]["IDCardNum"].ToString();
                this.txtEMSAccount.Value = dt.Rows[0]["EMSAccount"].ToString();

                CheckRepairJob(dt.Rows[0]["RepairJob"].ToString());
            }
        }

        public void CheckRepairJob(string RepairJob)
        {
            string s = RepairJob;
            // Any value other than "1", "2" or "3" falls to the default and checks the first
            // option. This includes the empty string produced by a null database value, so a radio
            // is always preset.
            switch (s)
            {
                case "1":
                    RepairJob_1.Checked = true;
                    break;
                case "2":
                    RepairJob_2.Checked = true;
                    break;
                case "3":
                    RepairJob_3.Checked = true;
                    break;
                default:
                    RepairJob_1.Checked = true;
                    break;
            }
        }

    } 
}
