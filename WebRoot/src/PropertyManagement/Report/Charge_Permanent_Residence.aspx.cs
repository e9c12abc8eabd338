/*
 * Builds the filter form for a residence report. On the first load it reads the parameter values
 * of types 1035 and 1019 and writes each one as a raw HTML checkbox with a label, into
 * HouseKindHolder and HouseTypeHolder. The checkboxes share the names HouseKind and HouseType, so
 * a submitted form carries the ticked values under those two names.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;
using WyglClass.House;

namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_Permanent_Residence : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The checkboxes are only built on the first load, so they are not there after a
            // postback.
            if (!IsPostBack)
            {
                DataTable dt = new DataTable();
                string strSql = "select ParamValue Value, ParamValueName Label from System_ParamValue WITH(NOLOCK) where ParamTypeID in ('1035')";
                DataSource.Query(strSql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    string value = dr["Value"].ToString();
                    string label = dr["Label"].ToString();
                    // The checkbox ids come from ParamValue, so duplicate values from type 1035
                    // would give duplicate ids.
                    string HouseKindStr = "<input type='checkbox' id='HouseKind" + value + "' name='HouseKind' value='" + value + "'><label for='HouseKind" + value + "'>" + label + "</label>";
                    HouseKindHolder.Controls.Add(new LiteralControl(HouseKindStr));
                }

                // dt is replaced with a new table rather than reused, so the 1019 rows do not mix
                // with the 1035 rows already written.
                dt = new DataTable();
                strSql = "select ParamValue Value, ParamValueName Label from System_ParamValue WITH(NOLOCK) where ParamTypeID in ('1019')";
                DataSource.Query(strSql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    string value = dr["Value"].ToString();
                    string label = dr["Label"].ToString();
                    // The markup is the same as above, but the ids are prefixed HouseType so they
                    // do not clash with HouseKind ids that have the same value.
                    string HouseTypeStr = "<input type='checkbox' id='HouseType" + value + "' name='HouseType' value='" + value + "'><label for='HouseType" + value + "'>" + label + "</label>";
                    HouseTypeHolder.Controls.Add(new LiteralControl(HouseTypeStr));
                }
            }
        }
    }
}
