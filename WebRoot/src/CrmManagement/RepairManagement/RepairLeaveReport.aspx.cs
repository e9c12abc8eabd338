/*
 * Sets up the report filter page. It registers the page type with AjaxPro for client calls, and on
 * first load fills the cboDB list from system parameter type 90100585, skipping value ID 1.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;

namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairLeaveReport : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairLeaveReport));
            // Filling the list only on first load keeps postbacks from adding the same items
            // again.
            if (!IsPostBack)
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                BelleRia.DataSource.Query("select ParamValueID,ParamValueName from System_ParamValue with(nolock) where ParamTypeID = '90100585' and ParamValueID <> 1 order by ParamValueID ", (BelleRia.Base.ParameterList)null, dt);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    cboDB.Items.Add(new System.Web.UI.WebControls.ListItem(dr["ParamValueName"].ToString(), dr["ParamValueID"].ToString()));
                }
            }
        }
    }
}
