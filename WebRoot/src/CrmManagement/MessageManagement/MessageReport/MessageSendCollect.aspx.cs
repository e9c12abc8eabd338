/*
 * Fills the two filter drop-downs of the send-summary report on first load. Message kinds come
 * from the service's menu list, and precincts come from a parameter table read over a connection
 * whose string is decrypted from appSettings.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using BelleRia.Base;

namespace WebRoot.CrmManagement.MessageManagement.MessageReport
{
    public partial class MessageSendCollect : BasePage
    {
        ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CrmManagement.MessageManagement.MessageReport.MessageSendCollect));
            if (!IsPostBack)
            {
                //绑定短信类型
                System.Data.DataTable dt = bll.GetOpRoleList();
                // Kinds are listed by MenuID, the same IDs that the message form maps its kind
                // codes to.
                cboMessageGroupKind.BindDataToControl(dt, "MenuID", "MenuName", "-1");

                // The connection string is stored encrypted in appSettings and decrypted before
                // use.
                string _strConnect = BelleRia.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
                // Only rows of this parameter type with ParamValueID above 1 are listed, read with
                // NOLOCK.
                string _strSql = @"select ParamValueID,ParamValueName from System_ParamValue with(nolock) where ParamTypeID='90100585' and ParamValueID>1";
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_strConnect);
                System.Data.DataTable dt2 = new System.Data.DataTable();
                BelleRia.DataSource.Query(conn, _strSql, null, dt2);
                cboPrecinct.BindDataToControl(dt2, "ParamValueID", "ParamValueName", "-1");
            }
        }
    }
}
