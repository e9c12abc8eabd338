/*
 * Shows and saves replies to a feedback record. On the first load the page reads an id from the
 * query string and binds that record to a repeater. Client script calls Save through AjaxPro,
 * which updates the record when the id is positive or inserts a new one, and returns the outcome
 * as one escaped string.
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
using RegisterManagerLib;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager
{
    /// <summary>
    /// 反馈添加功能
    /// </summary>
    public class FeedbackAdd : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.WebControls.Repeater rptFeedback;

        /// <summary>
        /// 反馈基本业务类
        /// </summary>
        Feedback bllFeedback = new Feedback();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering on every load, postbacks included, exposes Save to the page's client
            // script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(FeedbackAdd));
            if (!IsPostBack)
            {
                InitControl();
                //获取URL参数
                long argId = 0;
                // A missing or non-numeric id leaves argId at 0, so nothing is bound and the
                // repeater stays empty.
                long.TryParse(Request.QueryString["id"], out argId);
                if (argId > 0)
                {
                    InitData(argId);
                }
                else
                {
                }
            }
        }

        private void InitControl()
        {
        }



        private void InitData(long id)
        {
            DataTable dt = bllFeedback.Get(id);
            rptFeedback.DataSource = dt;
            rptFeedback.DataBind();
        }

        /// <summary>
        /// 储存信息
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="isReply"></param>
        /// <param name="replyUserID"></param>
        /// <param name="replyTitle"></param>
        /// <param name="replyContent"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Save(long iD, byte isReply, long replyUserID, string replyTitle, string replyContent)
        {
            // The replyUserID sent by the client is replaced by the session's UserID.
            replyUserID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);

            Hashtable htData = new Hashtable();

            ReturnCode rc = new ReturnCode();
            htData.Add("IsReply", isReply);
            htData.Add("ReplyUserID", replyUserID);
            htData.Add("ReplyTitle", replyTitle);
            htData.Add("ReplyContent", replyContent);
            // The reply time is the server's current time, stored as text in the server's culture
            // format.
            htData.Add("ReplyDateTime", System.DateTime.Now.ToString());
            // An id of 0 or less means a new record, and Insert hands back its id through iD.
            if (iD > 0)
            {
                rc = bllFeedback.Update(htData, iD);
            }
            else
            {
                rc = bllFeedback.Insert(htData, out iD);
            }
            // A Code of C and a Summary of S give the text "C#S", which the client must unescape
            // before splitting on '#'.
            return Microsoft.JScript.GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }
    }
}
