/*
 * Edit form for one sensitive keyword. Page_Load loads the keyword when the ID is positive and
 * hides the add button for users without add permission. Save is called from the client through
 * AjaxPro and inserts or updates the keyword with bound parameters, returning the serialized
 * ReturnCode. Save checks the add permission again and throws UnauthorizedAccessException without
 * it, because hiding the button does not block the Ajax call.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using AjaxPro;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WebRoot.CrmManagement.MemberManagement.InformManagement.InformExecute
{
    /// <summary>
    /// SensitiveKeyWordEdit 的摘要说明。
    /// </summary>
    public class SensitiveKeyWordEdit : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnClose;
        protected System.Web.UI.WebControls.Label lbl_KeyWord;
        protected System.Web.UI.HtmlControls.HtmlInputText KeyWord;
        /// <summary>
        /// ID from the request kept as a string for InitForm; Save receives its own CID argument
        /// from the client.
        /// </summary>
        protected string CID = "";
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers this page type so client script can call the AjaxMethod Save.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SensitiveKeyWordEdit));
            CID = PublicFuction.CNullToStr(Request["ID"]);
            InitForm();
            BelleRia.Base.Authorization CAuthorization = new BelleRia.Base.Authorization("702008");
            if (!CAuthorization.Add)
            {
                btnAdd.Visible = false;
            }
        }

        public void InitForm()
        {
            // Only a positive ID loads a row; zero or a missing row leaves the box empty, as for a
            // new keyword.
            if (PublicFuction.CNullToInt64(CID) > 0)
            {
                System.Data.DataTable dt = new DataTable();
                string sql = "select * from Msg_SensitiveKeyWords where ID=" + PublicFuction.CNullToInt64(CID);
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    KeyWord.Value = PublicFuction.CNullToStr(dt.Rows[0]["KeyWord"]);
                }
            }
        }
        /// <summary>
        /// 保存关键词
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(string KeyWords, string CID)
        {
            BelleRia.Base.Authorization CAuthorization = new BelleRia.Base.Authorization("702008");
            if (!CAuthorization.Add)
            {
                throw new UnauthorizedAccessException();
            }
            long id = PublicFuction.CNullToInt64(CID);
            string sql = "";
            // A positive id updates the keyword; otherwise a new row is inserted with both the
            // create and update stamps set to the current user and the server time.
            if (id > 0)
            {
                sql = @"UPDATE Msg_SensitiveKeyWords SET KeyWord=@KeyWord,UpdateUserID=@CurrentUserID,UpdateDate=GETDATE() where ID=@ID";
            }
            else
            {
                sql = @"Insert Into Msg_SensitiveKeyWords(KeyWord,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
values(@KeyWord,@CurrentUserID,GETDATE(),@CurrentUserID,GETDATE())";
            }

            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@KeyWord", KeyWords);
            parameterlist.addParameter("@CurrentUserID", SystemUsers.UserID.ToString());
            // @ID is always added; the insert statement does not refer to it.
            parameterlist.addParameter("@ID", id.ToString());
            ReturnCode rc = DataSource.Execute(sql, parameterlist);
            // The ReturnCode from Execute is sent back to the client as JSON.
            return JsonConvert.SerializeObject(rc);
        }
    }
}
