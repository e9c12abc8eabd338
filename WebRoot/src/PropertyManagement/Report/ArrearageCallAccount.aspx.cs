/*
 * Sets up the parameter page for the arrearage call-account report. Page_Load registers
 * Charge_Calc_NotProductCharge for AjaxPro calls on every request; on first load only, BindControl
 * fills the Precincts combo box.
 */
using System;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using WebRoot.ExtendControl;
using BelleRia;
using BelleRia.Tools;
using BelleRia.Base;
using AjaxPro;
using ArrayList = System.Collections.ArrayList;
using Microsoft.JScript;

namespace WebRoot.PropertyManagement.Report
{
    public class ArrearageCallAccount : BasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::Obtelix.Web.Control.ObtelixComboBox Precincts;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ShouldBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ShouldEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PaidEndDate;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Charge_Calc_NotProductCharge));
            if (!IsPostBack)
            {
                BindControl();
            }
        }

        #region 二级联动
        private void BindControl()
        {
            DataTable dt = new DataTable();
            // The connection string is stored encrypted in the application settings and is
            // decrypted before the query runs.
            string SqlWhere = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            string sql = "select ParamValueID,ParamValueName from System_ParamValue with(nolock) where ParamTypeID='90100585' and ParamValueID>1";
            SqlConnection connection = new SqlConnection(SqlWhere);
            DataSource.Query(connection, sql, null, dt);
            // Rows of parameter type 90100585 with ParamValueID above 1 become the options, with
            // ParamValueID as the value and ParamValueName as the text; ChargeArrearsHouseHolds
            // builds the same list.
            Precincts.BindDataToControl(dt, "ParamValueID", "ParamValueName", "-1");
        }
        #endregion
    }
}
