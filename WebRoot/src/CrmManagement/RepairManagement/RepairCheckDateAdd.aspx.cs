/*
 * Page code-behind for viewing and editing one house's check date. On first load it shows the Save
 * and Cancel buttons according to the menu's Modify and Delete rights, then loads any stored check
 * date into public fields the markup can read. Client script calls the AjaxPro methods to look up
 * a house name, save a date or cancel it, through one shared business object.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using ServiceLib.RepairManagement;
using AjaxPro;
using BelleRia.Base;
using BelleRia.Ado;


namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairCheckDateAdd : BasePage
    {
        string MenuID = "602255";
        protected void Page_Load(object sender, EventArgs e)
        {
            //Ajax初始化
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairCheckDateAdd));
            BelleRia.Base.Authorization z = new BelleRia.Base.Authorization(MenuID);
            if (!IsPostBack)
            {
                btnSave.Visible = z.Modify;
                btnCancel.Visible = z.Delete;
                long HouseID=0;
                // A missing or non-numeric ID leaves HouseID at 0, and the lookup still runs with
                // "0".
                long.TryParse(Request.QueryString["ID"], out HouseID);
                this.HouseID = HouseID;
                DataTable dt=bll.GetCheckDate(HouseID.ToString());
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read; with no rows CheckDate stays "".
                    this.CheckDate = BelleRia.Base.PublicFuction.CNullToDateString(dt.Rows[0]["CheckDate"]);
                }

            }
        }

        private RepairCheckDate bll = new RepairCheckDate();

        public string CheckDate = "";
        public Int64 HouseID=0;

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetRoomInfo(string houseID)
        {
            DataTable dt = bll.GetHouseName(houseID);
            if (dt.Rows.Count > 0)
            {
                string HouseString = "";
                // Builds "ID$HouseName$", for example "12$A-101$", in the same shape as the "0$0$"
                // not-found reply.
                HouseString = dt.Rows[0]["ID"].ToString()+ "$"+ dt.Rows[0]["HouseName"].ToString()+ "$";
                return HouseString;
            }
            else
            {
                return "0$0$";
            }
            
        }
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string saveStr)
        {
            // Rights are checked again here because client script can call this method even when
            // the Save button is hidden.
            if (!new BelleRia.Base.Authorization(MenuID).Modify) throw new UnauthorizedAccessException();
            // saveStr must look like "houseID$date", for example "12$<date>"; a string with no '$'
            // makes strs[1] throw.
            string[] strs = saveStr.Split('$');
            ReturnCode rc = new ReturnCode();
            rc = bll.SaveCheckDate(strs[0],strs[1], SystemUsers.UserID,1);
            // The JSON is passed through the JavaScript escape function, so the client must
            // unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Cancel(string Str)
        {
            // The Delete right governs cancelling, matching how btnCancel is shown in Page_Load.
            if (!new BelleRia.Base.Authorization(MenuID).Delete) throw new UnauthorizedAccessException();
            ReturnCode rc = new ReturnCode();
            rc = bll.CancelCheckDate(Str, SystemUsers.UserID,0);
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }

    }
}
