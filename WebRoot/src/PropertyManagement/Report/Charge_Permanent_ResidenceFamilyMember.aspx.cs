/*
 * Fills the house kind and house type dropdowns of a report filter form on the first load only,
 * each with "-1" as the no-selection value.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using WyglClass.House;
using WyglClass.Charge;
using BelleRia.Ado;
namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_Permanent_ResidenceFamilyMember : BasePage
    {
        /// <summary>
        /// IsTM is protected, so the page markup can read it, and it starts at 0.
        /// </summary>
        protected int IsTM = 0;    
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

               BindControl();
            }

        }

        /// <summary>
        /// Binds the house kind (1035) and house type (1019) dropdowns, with "-1" as the
        /// no-selection value.
        /// </summary>
        private void BindControl()
        {
            string strSql = "select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID in ('1035')";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            HouseKind.BindDataToControl(dt, "ParamValue", "ParamValueName", "-1");

            strSql = "select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID in ('1019')";
            // A new table keeps the 1019 rows separate from the 1035 rows that were just bound.
            dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            HouseType.BindDataToControl(dt, "ParamValue", "ParamValueName", "-1");

        }
    }
}
