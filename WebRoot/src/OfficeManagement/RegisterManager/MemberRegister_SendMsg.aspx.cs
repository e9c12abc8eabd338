/*
 * Loads and sends a text message for one registration record, picked by the Type and ID query
 * values. Page_Load rejects non-positive values by showing a message and disabling the save
 * button, then calls Bind. Bind fills the message text, phone numbers and member name from the
 * Register_MemberRegister_SendMsgGet procedure. SendMsg can be called from client script; it
 * passes the edited phones and text, with the session user, to Register_MemberRegister_SendMsg and
 * returns the result as JSON. Both procedures put an error text in their first output parameter,
 * @ErrMsg.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia;
using AjaxPro;
using BelleRia.Tools;
using System.Data.SqlClient;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegister_SendMsg : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so client script can always
            // reach SendMsg.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegister_SendMsg));
            int type = PublicFuction.CNullToInt(Request.QueryString["Type"]);
            long id = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            // Bind still runs after this message, so the record is looked up even with a bad Type
            // or ID.
            if (type <= 0 || id <= 0)
            {
                BelleRia.Base.PublicFuction.PopMsg("参数有误！");
                btnSave.Disabled = true;
            }
            Bind(type, id);
        }

        private void Bind(int type, long id)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = GetMsg(type, id, out rc);
            // A negative code means the lookup failed: its summary is shown and the fields stay
            // empty; an empty table also leaves them empty.
            if (rc.Code < 0)
            {
                PublicFuction.PopMsg(rc.Summary);
                return;
            }
            else if (dt.Rows.Count > 0)
            {
                // Only the first returned row is used.
                txtMsg.Value=dt.Rows[0]["MsgContent"].ToString();
                txtPhones.Value=dt.Rows[0]["Mobile"].ToString();
                lblMemberName.Text=dt.Rows[0]["MemberName"].ToString();
            }
        }

        private DataTable GetMsg(int type, long id,out ReturnCode rc)
        {
            DataTable dt=new DataTable();
            ParameterList ps = new ParameterList();
            // @ErrMsg must stay the first parameter, because getParameter(0) reads it back after
            // the call.
            ps.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 500);
            ps.addParameter("@Type", System.Data.SqlDbType.Int, 8,type);
            ps.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            rc = DataSource.RunProc("Register_MemberRegister_SendMsgGet", ps, dt);
            // For any code at or below 9010, such as -1, the summary is replaced by the
            // procedure's @ErrMsg text.
            if (rc.Code <= 9010)
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            return dt;
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="phones"></param>
        /// <param name="msg"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string SendMsg(int type, long id, string phones, string msg, long userID)
        {
            // The userID sent by the caller is replaced by the session's UserID, so the procedure
            // always gets the signed-in user.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            ParameterList ps = new ParameterList();
            ps.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 500);
            ps.addParameter("@Type", System.Data.SqlDbType.Int, 8, type);
            ps.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            ps.addParameter("@Phones", System.Data.SqlDbType.NVarChar, 500, phones);
            ps.addParameter("@Msg", System.Data.SqlDbType.NVarChar, 500, msg);
            ps.addParameter("@userID", System.Data.SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Register_MemberRegister_SendMsg", ps);
            if (rc.Code <= 9010)
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            return PublicFunction.Code2Json(rc);
        }
        
    }
}
