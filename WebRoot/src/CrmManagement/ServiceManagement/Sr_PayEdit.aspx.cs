/*
 * Updates one service charge detail row for an Action=editbyid request and answers with a
 * JSON-serialized ReturnCode. Edit looks up the row by ID and asks Service.GetChargeDelorEdit
 * whether the change is allowed. Only then does it build and execute an UPDATE from the posted
 * Money, hidinput and ChargeName values. A refusal becomes code -4000 carrying the service's
 * message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using ServiceLib;
using BelleRia.Ado;
using BelleRia;
using System.Text;
using Newtonsoft.Json;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class Sr_PayEdit : BelleRia.Base.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidinput;
        protected System.Web.UI.HtmlControls.HtmlInputText txtMoney;
        protected System.Web.UI.HtmlControls.HtmlSelect SelectLabor;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Dispatch runs on every request, postbacks included; an unknown or missing Action
            // leaves the page to render normally.
            string Action = Request["Action"];
            switch (Action)
            {
                case "editbyid":
                    Edit();
                    break;
            }

        }


        public void Edit()
        {
            ReturnCode code = new ReturnCode();
            StringBuilder str = new StringBuilder();
            // Without an ID nothing is checked or changed, and the default ReturnCode is still
            // written below.
            if (!string.IsNullOrEmpty(Request["ID"]))
            {
                string hidinput = Request["hidinput"];
                // An empty ChargeID becomes "0", and "0" later means ChargeName is not written.
                string ChargeID = (PublicFuction.CNullToStr(Request["ChargeID"]) == "" ? "0" : Request["ChargeID"]);

                string Money = Request["Money"];
                string ChargeName = Request["ChargeName"];
                
                ServiceLib.Service ser = new Service();
                ServiceLib.Service.ChargeCode chargecode = new Service.ChargeCode();
                DataTable chargedt = new DataTable();
                chargedt = ser.GetServicesChargeDetailByid(Request["ID"]);
                // When no row matches the ID, chargecode stays the freshly created object, and its
                // code field decides the next branch.
                if (chargedt != null && chargedt.Rows.Count > 0)
                    chargecode = ser.GetChargeDelorEdit(PublicFuction.CNullToStr(chargedt.Rows[0]["ChargeDetailID"]), PublicFuction.CNullToStr(chargedt.Rows[0]["precinctID"]), PublicFuction.CNullToStr(chargedt.Rows[0]["ServiceID"]), 1, Request["ChargeID"], Request["Money"]);
                if (chargecode.code == true)
                {
                    // Invariant culture keeps the decimal separator as "." in the SQL text,
                    // whatever the server culture is.
                    string moneyValue = PublicFuction.CNullToDec(Request["Money"]).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    str.Append("update SR_Services_ChargeDetail set ");
                    // setLength marks the end of the fixed prefix, so any growth past it means a
                    // SET assignment was added.
                    int setLength = str.Length;
                    // hidinput picks at most one cost column, and only for a positive amount.
                    if (hidinput == "LaborCosts" && PublicFuction.CNullToDec(Request["Money"]) > 0)
                        str.Append(" LaborCosts=" + moneyValue);
                    if (hidinput == "MaterielCost" && PublicFuction.CNullToDec(Request["Money"]) > 0)
                        str.Append(" MaterielCost=" + moneyValue);
                    if (hidinput == "OtherCost" && PublicFuction.CNullToDec(Request["Money"]) > 0)
                        str.Append(" OtherCost=" + moneyValue);
                    // Each later clause begins with a comma only when an assignment has been
                    // appended before it.
                    if (PublicFuction.CNullToDec(Request["Money"]) > 0)
                        str.Append((str.Length > setLength ? " ," : " ") + "ActualChargeSum=" + moneyValue);
                    // Single quotes in the name are doubled so the name stays inside its SQL
                    // string literal. For example, hidinput LaborCosts, Money 12.5, ChargeID 3 and
                    // ChargeName A'B give LaborCosts=12.5 ,ActualChargeSum=12.5
                    // ,ChargeName='A''B'.
                    if (ChargeID != "0")
                        str.Append((str.Length > setLength ? " ," : " ") + "ChargeName='" + PublicFuction.CNullToStr(Request["ChargeName"]).Replace("'", "''") + "'");
                    // With Money of zero or less and ChargeID "0", nothing was appended, so no
                    // statement runs and code keeps its default.
                    if (str.Length > setLength)
                    {
                        str.Append(" where Id=" + PublicFuction.CNullToInt64(Request["ID"]));
                        code = DataSource.Execute(str.ToString());
                    }
                }
                else
                {
                    // The refusal message from GetChargeDelorEdit is passed to the client in
                    // Summary.
                    code.Code = -4000;
                    code.Summary = chargecode.message;
                }
            
            }
            // Every path ends here, writing the JSON result and ending the response.
            Response.Write(JsonConvert.SerializeObject(code));
            Response.End();
        }
    }
}
