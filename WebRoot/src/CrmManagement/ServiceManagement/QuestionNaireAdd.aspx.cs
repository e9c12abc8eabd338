/*
 * Serves two uses of one form, both only on a first (non-postback) request and chosen by the
 * "action" parameter. With action=save it turns the posted Json parameter into a survey-plan save
 * object, inserts it through Service and writes back only the new ID. Otherwise it looks up a
 * record by BusinessID and fills the house, room and contact fields from it. It then lists the
 * survey plans of that record's precinct in the dropdown and stamps the current user and time.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using ServiceLib.Entity;
using BelleRia.Base;
using ServiceLib;
using BelleRia.Ado;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public class QuestionNaireAdd : BasePage
    {
        protected HtmlForm form1;

        protected HtmlSelect sltSurveyPlan;
        protected HtmlInputText PrecinctName;
        protected HtmlInputHidden PrecinctID;
        protected HtmlInputText CustomerRoomName;
        protected HtmlInputHidden CustomerRoomID;
        protected HtmlInputText CustomerName;
        protected HtmlInputText LinkPhone;
        protected HtmlInputText UserName;
        protected HtmlInputText Time;

        protected HtmlAnchor btnAdd;
        protected HtmlAnchor btnBack;


        protected void Page_Load(object sender, EventArgs e)
        {


            // Postbacks do nothing here, so saving is done by a request carrying action=save, not
            // by a server-side button event.
            if (!IsPostBack)
            {

                string strAction = Request["action"];

                switch (strAction)
                {
                    case "save":
                        DoSave();
                        break;
                    default:
                        Page_Init();
                        break;
                }
            }
        }

        private void DoSave()
        {
            // A missing Json parameter becomes an empty string; the value is unescaped first
            // because the client sends it escaped.
            string strJson = Request["Json"] != null ? PublicFunction.unescape(Request["Json"].ToString()) : "";

            ServiceLib.Entity.ServiceSurveyPlanE_SaveObject OjSave = Newtonsoft.Json.JsonConvert.DeserializeObject
                <ServiceLib.Entity.ServiceSurveyPlanE_SaveObject>(strJson);

            long NewID = new Service().InsetSurveyPlan(OjSave);
            // Response.End stops the page right after this, so the new ID is the whole response
            // body and no form markup follows it.
            Response.Write(NewID);
            Response.End();
         }
        //初始化页面
        private void Page_Init()
        {
            string BusinessID = PublicFuction.CNullToStr(Request["BusinessID"]);
            // Only the first row is read, even if the lookup returns several.
            DataTable dtHouseInfo = new Service().GetServiceID(BusinessID);
            if (dtHouseInfo != null && dtHouseInfo.Rows.Count > 0)
            {
                //赋值
                PrecinctName.Value = PublicFuction.CNullToStr(dtHouseInfo.Rows[0]["HouseName"]);
                PrecinctID.Value = PublicFuction.CNullToStr(dtHouseInfo.Rows[0]["precinctID"]);
                CustomerName.Value = PublicFuction.CNullToStr(dtHouseInfo.Rows[0]["ContactName"]);
                LinkPhone.Value = PublicFuction.CNullToStr(dtHouseInfo.Rows[0]["ContactPhone"]);
                CustomerRoomID.Value = PublicFuction.CNullToStr(dtHouseInfo.Rows[0]["CustomerRoomID"]);
                CustomerRoomName.Value = PublicFuction.CNullToStr(dtHouseInfo.Rows[0]["CustomerRoomName"]);

                //取出问卷方案
                DataTable dt = new Service().GetSurveyPlan(PublicFuction.CNullToInt64(dtHouseInfo.Rows[0]["precinctID"]));
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each option shows SurveyPlanName and posts SurveyPlanID as its value.
                        sltSurveyPlan.Items.Add(new ListItem(dr["SurveyPlanName"].ToString(), dr["SurveyPlanID"].ToString()));
                    }
                }
            }
            // These two fields are filled even when no record matched BusinessID.
            UserName.Value = SystemUsers.UserName;
            // Minute precision on a 24-hour clock, with no seconds.
            Time.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }


    }
}
