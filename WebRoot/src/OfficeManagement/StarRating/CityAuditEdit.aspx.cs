/*
 * Backs a page for creating or editing one city audit record of a star-rating activity. On first
 * load it reads an optional numeric id from the query string and loads city data for a fixed city
 * name. When id is positive, it serializes the matching rows to JSON in CityAuditInfo for the page
 * markup. Save is exposed to client script through AjaxPro; it builds a column-to-value table,
 * then updates the record when id is positive and inserts one otherwise.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia;
using Newtonsoft.Json;

namespace WebRoot.OfficeManagement.StarRating
{
    public class CityAuditEdit : BasePage
	{
        protected HtmlForm form1;
        protected HtmlInputButton btnSave;
        protected DataTable CityInfo = null;
        private global::RegisterManager.CompanyMember.CompanyMember bllMember = new global::RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Stays an empty JSON array when no id is given or no row matches, so the page still
        /// receives valid JSON.
        /// </summary>
        protected string CityAuditInfo = "[]";
        private global::RegisterManager.Activity.WebResourceStarRating bllStarRating = new global::RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_StarRating_NonResidential");

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CityAuditEdit));
            long id = 0;
            int recordCount = 0;
            // A missing or non-numeric id leaves id at 0, which selects the create path.
            long.TryParse(Request.QueryString["id"], out id);
            if (!Page.IsPostBack)
            {
                CityInfo = bllMember.GetCitysHz("杭州");//获取城市信息（杭州）

                if (id > 0)//根据id号获取详细参数
                {
                    // Fetches at most 20 rows from offset 0, filtered on the single ID;
                    // recordCount is not read afterward.
                    DataTable dt = bllStarRating.GetCityAuditByQuery(20, 0, " and a.ID=" + id, "order by a.ID", out recordCount);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        CityAuditInfo = JsonConvert.SerializeObject(dt);
                    }
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Save(long id, int cityYear, string projectName, string companyName, string city, int projectType,
            string projectManger, string phone, string startDate, string endDate, long userID)
        {
            // The userID argument sent by the caller is replaced by the session value, passed
            // through CNullToInt64.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            ReturnCode code = new ReturnCode();
            Hashtable table = new Hashtable();
            table.Add("CityYear", cityYear);
            table.Add("ProjectName", projectName);
            table.Add("CompanyName", companyName);
            table.Add("CompanyCity", city);
            table.Add("ProjectType", projectType);
            table.Add("ProjectManger", projectManger);
            table.Add("Phone", phone);
            table.Add("StartDate", startDate);
            table.Add("EndDate", endDate);
            // Example: id 15 updates row 15 and records UpdateUserID, while id 0 inserts with
            // Status 1 and CreateUserID.
            if (id > 0)
            {
                table.Add("UpdateUserID", userID);
                code = bllStarRating.UpdateCityAudit(table, id);
            }
            else
            {
                table.Add("Status", 1);
                table.Add("CreateUserID", userID);
                code = bllStarRating.InsertCityAudit(table, out id);
            }
            // The ReturnCode is turned into JSON and then escaped before it is returned to the
            // script caller.
            return Microsoft.JScript.GlobalObject.escape(PublicFunction.Code2Json(code));
        }
    }
}
