/*
 * Review page for a company member's representative status. Page_Load reads the id query value
 * and, when it is positive, InitData loads that record through CompanyMember_Status.GetByQuery and
 * fills the form. A pending record with no auditor name gets the current session user and today's
 * date prefilled as the checker. Audit, called from the client through AjaxPro, writes the
 * decision, auditor, date and remark back to Register_CompanyMember_Status and returns the escaped
 * JSON of the result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using Microsoft.JScript;
using Newtonsoft.Json;
using RegisterManager.CompanyMember;
using Newtonsoft.Json.Linq; 

namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class CompanyMemberAuditRepresentAdd : BasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNoPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::System.Web.UI.WebControls.Label lblMemberName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidStatusID;
        protected global::System.Web.UI.WebControls.Label lblCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtSubmitDate;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtstatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCheckerUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCheckerUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCheckerDate;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtAuditRemark;

        CompanyMember_Status bllStatus = new CompanyMember_Status();

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CompanyMemberAuditRepresentAdd));
            string stepID = Request.QueryString["StepID"];
            long id = 0;
            // TryParse leaves id at 0 for a missing or non-numeric value, so no data is loaded.
            long.TryParse(Request.QueryString["id"], out id);
            if (id > 0)
            {
                InitData(id, stepID);
            }
        }

        /// <summary>
        /// Maps the IsRepresent codes "1", "2" and "-1" to status labels; any other code gives "".
        /// </summary>
        private string GetStatusName(string IsRepresent)
        {
            if (IsRepresent == "1")
                return "待审核";
            else if (IsRepresent == "2")
                return "审核通过";
            else if (IsRepresent == "-1")
                return "审核不通过";
            else
                return "";
        }

        private void InitData(long id, string stepID)
        {
            int allcount;
            // Asks for up to 10 rows from the first page, filtered by a.id and newest first; only
            // the first row is used.
            DataTable dt = bllStatus.GetByQuery(10, 0, " and   a.id="+id, " a.SubmitDate  desc", out allcount);

           

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                txtstatus.Value = dr["IsRepresent"].ToString();
                // The submit-date box shows RepresentDate formatted as yyyy-MM-dd.
                txtSubmitDate.Value = PublicFuction.CNullToDate(dr["RepresentDate"],"yyyy-MM-dd");

                hidCheckerUserID.Value = dr["RepresentAuditor"].ToString();
                // A pending record ("1") with no stored auditor name shows the name of the session
                // user and today's date. Otherwise the stored auditor name and audit date are
                // shown.
                if (dr["IsRepresent"].ToString() == "1" && dr["RepresentAuditorName"].ToString()=="")
                {
                    System.Data.DataTable dt_UserInfo = new System.Data.DataTable();
                    string SqlStr = "select UserName from System_Users where UserID=@UserID";
                    ParameterList parameters = new ParameterList();
                    // The session UserID is bound as BigInt; if no matching user is found, the
                    // checker fields stay blank.
                    parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, Session["UserID"]);
                    DataSource.Query(SqlStr, parameters, dt_UserInfo);
                    if (dt_UserInfo.Rows.Count > 0)
                    {
                        txtCheckerUserName.Value = dt_UserInfo.Rows[0][0].ToString();
                        txtCheckerDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                }
                else
                {
                    txtCheckerUserName.Value = dr["RepresentAuditorName"].ToString();
                    // An empty stored date stays blank; any other value goes through
                    // DateTime.Parse, which throws if it cannot be parsed.
                    txtCheckerDate.Value = dr["RepresentAuditDate"].ToString() == "" ? "" : PublicFuction.CNullToDateString(DateTime.Parse(dr["RepresentAuditDate"].ToString()));
                }
                

                txtAuditRemark.Value = dr["RepresentRemark"].ToString();
                // This record ID is what the client sends back to Audit as statusID.
                hidStatusID.Value = dr["ID"].ToString(); ;

                lblMemberName.Text = dr["MemberName"].ToString();




                lblCompanyName.Text = dr["CompanyName"].ToString();

                lblStatus.Text = GetStatusName(dr["IsRepresent"].ToString());


            }
 
        }  
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Audit( long statusID, int stepID, int status, String auditRemark, long userID, string checkerDate)
        {
            // The userID argument is overwritten with the session UserID; if the session value is
            // missing or not numeric, TryParse sets it to 0.
            long.TryParse(System.Convert.ToString(HttpContext.Current.Session["UserID"]), out userID);
            // The numeric status, auditor and ID are written into the SQL text. The date string
            // and the remark are bound as parameters, and the date is stored exactly as the client
            // sent it.
            string sql = @"
        update Register_CompanyMember_Status set IsRepresent=" + status + ",RepresentAuditor=" + userID + @",RepresentAuditDate=@RepresentAuditDate,RepresentRemark=@RepresentRemark
        where id=" + statusID;
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RepresentAuditDate", System.Data.SqlDbType.NVarChar, 50, checkerDate ?? "");
            parameters.addParameter("@RepresentRemark", System.Data.SqlDbType.NVarChar, 4000, auditRemark ?? "");
            ReturnCode rtn = DataSource.Execute(sql, parameters);

           // The ReturnCode is serialized to JSON and then JScript-escaped, so the client must
           // unescape it before parsing.
           return GlobalObject.escape(JsonConvert.SerializeObject(rtn));
        }
    }
}
