/*
 * Sets up the parameter page for the arrears-households report. On every request, postbacks
 * included, Page_Load registers ChargeDetail and GetReportsNew for AjaxPro and refills two combo
 * boxes.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using Microsoft.JScript;
using WebRoot.ExtendControl;
using WebRoot.PropertyManagement.charge.Report;
using WebRoot.SystemManagement.Report;
using AjaxPro;
using System.Data.SqlClient;
using DevExpress.XtraPrinting;

namespace WebRoot.PropertyManagement.Report
{
    public class ChargeArrearsHouseHolds : BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm paramForm;
        protected Obtelix.Web.Control.ObtelixComboBox Precincts;
        protected Obtelix.Web.Control.ObtelixComboBox HouseKind;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeDetail));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(GetReportsNew));

            DataTable dt = new DataTable();
            // Precincts lists the parameter type 90100585 rows with ParamValueID above 1, read
            // through the decrypted connection string from the application settings;
            // ArrearageCallAccount builds the same list.
            string SqlWhere = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            string sql = "select ParamValueID,ParamValueName from System_ParamValue with(nolock) where ParamTypeID='90100585' and ParamValueID>1";
            SqlConnection connection = new SqlConnection(SqlWhere);
            DataSource.Query(connection, sql, null, dt);
            Precincts.BindDataToControl(dt, "ParamValueID", "ParamValueName", "-1");
            // HouseKind lists parameter type 1035 through the default connection and uses
            // ParamValue, not ParamValueID, as the option value.
            string sqlKind = "select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID in ('1035')";
            DataTable dtKind = new DataTable();
            DataSource.Query(sqlKind, null, dtKind);
            HouseKind.BindDataToControl(dtKind, "ParamValue", "ParamValueName", "-1");
        }
    }
}
