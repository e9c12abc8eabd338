/*
 * Supports pre-audit of one credit information pre-filing record. Page_Load loads the record named
 * by the id query parameter and switches the page to view mode unless its reporting status is "1".
 * It also stores the record's business license file key in ViewState and sends users whose auth
 * code is "0" away. The GetValue overloads read columns from the loaded row, and GetEditFileList
 * lists files for the stored key. Pass, callable through AjaxPro, approves a record only when its
 * reporting and audit statuses are both "1", logs the approval, and returns an escaped message
 * that is empty on success.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia;
using System.Data.SqlClient;
using BelleRia.Base;
using RegisterManager;
using System.Web.Mail;
using BelleRia.Ado;
using RegisterManager.Activity;

namespace WebRoot.OfficeManagement.NorsalixCreditPlatform
{
    public partial class CreditInfoPreAudit : BasePage
    {
        /// <summary>
        /// Data-access object shared by Page_Load and Pass for reading records, approving them and
        /// writing logs.
        /// </summary>
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected System.Data.DataRow row;
        protected System.Data.DataRow row2;
        protected System.Data.DataRow row3;
        /// <summary>
        /// Set in Page_Load when an id query parameter is present, and makes GetValue read from row
        /// instead of row2.
        /// </summary>
        private bool isGet;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidBusinessLicense;
        protected System.Web.UI.WebControls.FileUpload BusinessLicense;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPass;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnNoPass;
        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string jumptype = string.Empty;
        protected string UserID = string.Empty;
        /// <summary>
        /// Allowed upload extensions, separated by pipes.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this class so its AjaxMethod members, such as Pass, can be called from
            // client script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoPreAudit));
            string ssoUserType = string.Empty;
            // Requires a UserID in session, because ToString on a missing entry throws; the auth
            // code comes from the first returned row.
            DataTable dtUserAuth = creditInfoBll.GetCreditUserAuth("0", Session["UserID"].ToString());
            if (dtUserAuth != null && dtUserAuth.Rows != null && dtUserAuth.Rows.Count > 0)
            {
                ssoUserType = PublicFuction.CNullToStr(dtUserAuth.Rows[0]["AuthCode"]);
            }
            UserID = Session["UserID"].ToString();
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            if (isGet && row!=null && row["ReportingStatus"].ToString() != "3" )
                type = "view";
            if (!string.IsNullOrEmpty(id)) //修改转过来的
            {
                isGet = true;
                DataTable dt = creditInfoBll.GetCreditInfoPreById(id);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    // Any status other than "1" forces read-only mode, so status "2" yields "view"
                    // whatever the query string says.
                    if (row["ReportingStatus"].ToString() != "1" )
                        type = "view";
                    // Kept in ViewState so GetEditFileList can read the key on this request and on
                    // later postbacks.
                    this.ViewState["BusinessLicense"] = PublicFuction.CNullToInt64(row["BusinessLicense"].ToString());
                    // The user is only checked once a record is found; on a match an alert and a
                    // client redirect are written, and Response.End stops the page before hidID is
                    // filled.
                    if (ssoUserType == null || ssoUserType == "0") //机构人员
                    {
                        // A root application path "/" becomes empty so the redirect URL does not
                        // begin with two slashes.
                        string appPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + appPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }                   
                    hidID.Value = row["ID"].ToString();
                }
            }
        }

        /// <summary>
        /// Reads row when isGet is true, otherwise row2 only if isGet2 is set and its table has the
        /// column; every other case returns an empty string.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string result = "";
                if (isGet2)
                {
                    if (row2!= null )
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            result = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return result;
            }
            return "";
        }

        /// <summary>
        /// Type 1 defaults to "0", type 2 to "0.00", others to "". From row an empty value keeps
        /// the default (type 2, empty column gives "0.00"), but from row2 the column value replaces
        /// the default even when empty.
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string result = "";
            if (type == 1)
            {
                result = "0";
            }
            else if (type == 2)
            {
                result = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            result = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return result;
        }

        public string GetEditFileList
        {
            // Before Page_Load stores a key, the ViewState entry is absent and is passed through
            // the Int64 conversion as is.
            get { return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState["BusinessLicense"])); }
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Pass(string ID)
        {
            string userid = Session["UserID"].ToString();
            string ajaxResult = "";
            DataTable dt = creditInfoBll.GetCreditInfoPreById(ID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // Both statuses must be "1"; for example ReportingStatus "1" with AuditStatus "2"
                // returns the error text instead of approving.
                if (dt.Rows[0]["ReportingStatus"].ToString() != "1" || dt.Rows[0]["AuditStatus"].ToString() != "1") //待审核可以执行审核
                {
                    ajaxResult = "审核状态错误!";
                }
                else
                {
                    // The approval is followed by a log entry that records the approving user and
                    // this ID.
                    creditInfoBll.PrePass(ID, userid);
                    creditInfoBll.AddDevelopOperateLogs(userid, ID, ProjectLogType.CreditInfoPre, "预填报审核通过！");
                }
            }

            // When ID matches no record, the result stays empty, the same as a successful
            // approval.
            return PublicFunction.escape(ajaxResult);
        }
    }
}
