/*
 * Adds, edits, views or deletes one processing record tied to a service ticket and customer. The
 * page can be opened as a dialog or from RelationList. On first load the query string fills hidden
 * fields. An ID loads the record through setData; otherwise clearData fills defaults from the
 * session. Save either updates the record or, when a call-sheet id is present, adds one. Save,
 * back and delete all finish by closing the window or going back to RelationList, according to
 * From. Delete and the AJAX Update go ahead only when IsOwner matches the record's InsertUser to
 * Session["UserID"], and ShowBtn disables Save and Delete for other users.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace WebRoot.CrmManagement.ServiceManagement
{
    /// <summary>
    /// 处理记录
    /// </summary>
    public partial class RelationAdd : BasePage
    {
        public string MenuID = "602020";
        public string ID = string.Empty;
        /// <summary>
        /// setData sets this to the loaded record's InsertUser. It stays empty for new records.
        /// </summary>
        public string DataUserID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RelationAdd));

            if (!IsPostBack)
            {
                // ServiceID arrives escaped, so it is unescaped first and then URL-decoded.
                // ServiceID, CustomerID and Flag must be in the query string, because calling
                // ToString on a missing value throws.
                ServiceID.Value = HttpUtility.UrlDecode(PublicFunction.unescape(Request.QueryString["ServiceID"].ToString()));
                CustomerID.Value = Request.QueryString["CustomerID"].ToString();
                Flag.Value = Request.QueryString["Flag"].ToString();
                // From and RelationType default to empty when absent. From decides where the page
                // goes after save, back or delete.
                From.Value = string.IsNullOrEmpty(Request.QueryString["From"])?"":Request.QueryString["From"].ToString();
                RelationType.Value = Request.QueryString["RelationType"] == null ? "" : Request.QueryString["RelationType"].ToString();
                if (Request.QueryString["action"] != null)
                {
                    this.action.Value = Request.QueryString["action"].ToString();
                }
                // With an ID the stored record is loaded. Without one the form gets defaults and,
                // when given, a ContactPhone prefill.
                if (Request.QueryString["ID"] != null)
                {
                    ids.Value = Request.QueryString["ID"].ToString();
                    setData();
                }
                else
                {
                    ids.Value = null;
                    clearData();
                    if (Request.QueryString["ContactPhone"] != null)
                        txtPhoneNumber.Text= Request.QueryString["ContactPhone"].ToString();
                }
                // View mode hides Save and Delete, leaving the form read-only for this user.
                if ("view".Equals(Request.QueryString["action"]))
                {
                    btnDelete.Visible = false;
                    btnSave.Visible = false;
                }
                // Delete asks the browser for confirmation before the postback fires.
                btnDelete.Attributes.Add("onclick", "return confirm('你是否确定删除?')");
            }
            // ID mirrors the ids hidden field, which keeps the record id across postbacks.
            ID = ids.Value != null ? ids.Value : ID;
            //获取操作类型
            string actionType = Request["type"];
            switch (actionType)
            {
                case "getcalllable":
                    GetCalLable();
                    break;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                ServiceLib.RelationList lst = new ServiceLib.RelationList();
                // A positive numeric ids value means update; empty, zero or non-numeric means add.
                // Work time is combined from the day, hour and minute boxes by CFormatStrToDate.
                // If no link type is selected, SelectedItem is null and the catch below reports
                // the error.
                if (ids.Value != "" && BelleRia.Base.PublicFuction.CNullToInt64(ids.Value)>0)
                {
                    lst.update(BelleRia.Base.PublicFuction.CNullToInt64(ids.Value), BelleRia.Base.PublicFuction.CNullToInt(hidUserID.Value), BelleRia.Base.PublicFuction.CFormatStrToDate(txtWorkTimeDay.Text, txtWorkTimeHr.Text, txtWorkTimeMt.Text), rblLinkType.SelectedItem.Value, txtCustomerIdea.Text, txtLinkContent.Text,
                        BelleRia.Base.PublicFuction.CNullToInt(rblIsContact.SelectedValue), BelleRia.Base.PublicFuction.CNullToInt(RelationType.Value));
                    BelleRia.Base.PublicFuction.PopMsg("更新处理记录成功！");
                }
                else
                {
                    string savingMsg = "新增处理记录成功！";
                    // A record is added only when the CallsheetId hidden field has a value. The
                    // session user is recorded as the inserter and the current time as the insert
                    // time, together with FileID, RelationType and the phone number.
                    if (!string.IsNullOrEmpty(CallsheetId.Value))//如果为有推送录音编号等
                    {
                        lst.add(ServiceID.Value, BelleRia.Base.PublicFuction.CNullToStr(CustomerID.Value), BelleRia.Base.PublicFuction.CNullToInt(hidUserID.Value), BelleRia.Base.PublicFuction.CFormatStrToDate(txtWorkTimeDay.Text, txtWorkTimeHr.Text, txtWorkTimeMt.Text), rblLinkType.SelectedItem.Value, txtCustomerIdea.Text, txtLinkContent.Text,
                       BelleRia.Base.PublicFuction.CNullToInt64(Session["UserID"]), BelleRia.Base.PublicFuction.CNullToInt(rblIsContact.SelectedValue), System.DateTime.Now, BelleRia.Base.PublicFuction.CNullToInt64(FileID.Value), BelleRia.Base.PublicFuction.CNullToInt(RelationType.Value), txtPhoneNumber.Text, CallsheetId.Value, true);
                    }
                    else
                    {
                        // Without a call-sheet id nothing is saved. This message then acts as a
                        // marker that suppresses the success popup below.
                        savingMsg = "录音编号未返回！";
                    }

                    if (savingMsg != "录音编号未返回！")
                        BelleRia.Base.PublicFuction.PopMsg(savingMsg);
                }
            }
            catch (Exception cc)
            {
                // The failure popup includes the exception message and uses the add wording even
                // when an update failed.
                BelleRia.Base.PublicFuction.PopMsg("新增处理记录失败！原因："+cc.Message);
            }
            finally
            {
                // The finally block runs after both success and failure, so the page always closes
                // or navigates, even after an error popup. search just closes. record sets
                // returnValue to 1 for the opener. Anything else returns to RelationList carrying
                // the context values and ContactPhone.
                if (From.Value == "search")
                {
                    Response.Write("<script>window.close();</script>");
                }
                else if (From.Value == "record")
                {
                    Response.Write("<script>returnValue=1; window.close();</script>");
                }
                else
                {
                    PublicFunction.UrlGoTo("RelationList.aspx?ServiceID=" + ServiceID.Value + "&CustomerID=" + CustomerID.Value + "&Flag=" + Flag.Value + "&action=" + action.Value + "&RelationType=" + RelationType.Value + "&ContactPhone=" + Request["ContactPhone"]);
                }
            }
        }
        /// <summary>
        ///  返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Mirrors the navigation after save, but hands back returnValue 0 from a dialog and
            // omits ContactPhone from the list URL.
            if (From.Value == "search")
            {
                Response.Write("<script>window.close();</script>");
            }
            else if (From.Value == "record")
            {
                Response.Write("<script>returnValue=0; window.close();</script>");
            }
            else
            {
                Response.Redirect("RelationList.aspx?ServiceID=" + ServiceID.Value + "&CustomerID=" + CustomerID.Value + "&Flag=" + Flag.Value + "&action=" + action.Value + "&RelationType=" + RelationType.Value);
            }
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        protected override void clearData()
        {
            // New records default to today's date, the current hour and minute, and the session
            // user as handler.
            txtWorkTimeDay.Text = BelleRia.Base.PublicFuction.CDateToStr(System.DateTime.Now);
            txtWorkTimeHr.Text = BelleRia.Base.PublicFuction.CNullToStr(System.DateTime.Now.Hour);
            txtWorkTimeMt.Text = BelleRia.Base.PublicFuction.CNullToStr(System.DateTime.Now.Minute);
            txtUserID.Text = BelleRia.Base.PublicFuction.CNullToStr(Session["UserName"]);
            hidUserID.Value = BelleRia.Base.PublicFuction.CNullToStr(Session["UserID"]);
            new BelleRia.BindData("3015", rblLinkType, 1, null);
            // The first link type is preselected so that SelectedItem is not null when Save reads
            // it.
            rblLinkType.SelectedIndex = 0;
            txtLinkContent.Text = string.Empty;
            txtCustomerIdea.Text = string.Empty;
            // Delete is hidden because a new record has nothing to delete yet.
            btnDelete.Visible = false;
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        protected override void setData()
        {
            ServiceLib.RelationList lst = new ServiceLib.RelationList();
            DataTable dt = lst.findinfo(BelleRia.Base.PublicFuction.CNullToInt64(ids.Value));
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // The stored WorkTime is split back into the same date, hour and minute boxes that
                // save combines.
                txtWorkTimeDay.Text = BelleRia.Base.PublicFuction.CDateToStr(BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["WorkTime"]));
                txtWorkTimeHr.Text = BelleRia.Base.PublicFuction.CNullToStr(BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["WorkTime"]).Hour);
                txtWorkTimeMt.Text = BelleRia.Base.PublicFuction.CNullToStr(BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["WorkTime"]).Minute);
                txtUserID.Text = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                hidUserID.Value = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["UserID"]);
                new BelleRia.BindData("3015", rblLinkType, 1, dt.Rows[0]["LinkType"].ToString());
                txtLinkContent.Text = dt.Rows[0]["LinkContent"].ToString();
                txtCustomerIdea.Text = dt.Rows[0]["CustomerIdea"].ToString();
                // Save and Delete stay enabled only when the session user created the record.
                ShowBtn(dt.Rows[0]["InsertUser"].ToString());
                DataUserID = dt.Rows[0]["InsertUser"].ToString();
                FileID.Value = dr["FileID"].ToString();
                rblIsContact.SelectedValue = BelleRia.Base.PublicFuction.CNullToStr(dr["IsContact"]);
                txtPhoneNumber.Text = dt.Rows[0]["PhoneNumber"].ToString();
                // The call button is hidden for every existing record.
                btnCall.Visible = false;//默认淘汰打电话
                // The phone number is locked when the record is linked to a call log (LogID > 0)
                // and editable otherwise.
                if (BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0]["LogID"])>0)
                {
                    txtPhoneNumber.Enabled = false;
                }
                else
                {
                    txtPhoneNumber.Enabled = true;
                }
            }
            else
                Response.Write("<script>alert('记录不存在或已删除！');window.close();</script>");
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ServiceLib.RelationList lst = new ServiceLib.RelationList();
            // Ownership is re-read from the store rather than taken from button state, so a delete
            // posted by another user returns without deleting.
            if (!IsOwner(BelleRia.Base.PublicFuction.CNullToInt64(ids.Value)))
                return;
            lst.delete(BelleRia.Base.PublicFuction.CNullToInt64(ids.Value));

            if (From.Value == "search")
            {
                Response.Write("<script>window.close();</script>");
            }
            else if (From.Value == "record")
            {
                Response.Write("<script>returnValue=1; window.close();</script>");
            }
            else
            {
                Response.Redirect("RelationList.aspx?ServiceID=" + ServiceID.Value + "&CustomerID=" + CustomerID.Value + "&Flag=" + Flag.Value + "&action=" + action.Value + "&RelationType=" + RelationType.Value);
            }
        }

        private void ShowBtn(string UserID)
        {
            // Compares the creator id string with the session user id as converted by CNullToStr.
            if (UserID == BelleRia.Base.PublicFuction.CNullToStr(Session["UserID"]))
            {
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
            }
            else
            {
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        private bool IsOwner(long recordID)
        {
            DataTable dt = new ServiceLib.RelationList().findinfo(recordID);
            // Returns false when the record is missing or its InsertUser differs from the session
            // user.
            return dt != null && dt.Rows.Count > 0 && dt.Rows[0]["InsertUser"].ToString() == BelleRia.Base.PublicFuction.CNullToStr(Session["UserID"]);
        }
      
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Update(string SaveString, long ID)
        {
            // Non-owners get an empty string and nothing is saved. The string "100" tells the
            // caller the save went through.
            if (!IsOwner(ID))
                return string.Empty;
            // SaveString is parsed into a Hashtable by Str2HashTable, which is saved against the
            // record id passed as text.
            Hashtable _STable = PublicFunction.Str2HashTable(SaveString);
            ServiceLib.RelationList lst = new ServiceLib.RelationList();
            lst.Save(_STable, ID.ToString());
            return "100";
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BandFile(string sUserID, long FileID)
        {
            // When sUserID equals the session user, returns the upload list filtered to this
            // FileID. Otherwise returns the download list for it. Both are escaped for the client.
            if (sUserID == BelleRia.Base.PublicFuction.CNullToStr(Session["UserID"]))
            {
                string strWhere = " And FileID=" + FileID;
                return Microsoft.JScript.GlobalObject.escape(new BelleRia.Ado.SystemFile().GetUploadList(strWhere));
            }
            else return Microsoft.JScript.GlobalObject.escape(new BelleRia.Ado.SystemFile().GetDowloadList(FileID));
        }
        //获取录音关系guid
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetGuidByLogID(string logID)
        {
            string Guid = "";
            // logID goes through CNullToInt64 before it is formatted into the SQL, so only a
            // number is placed in the query.
            string SQL = string.Format("select Guid from CRM_CallInOut WITH(NOLOCK) where LogID={0}", BelleRia.Base.PublicFuction.CNullToInt64(logID));
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(SQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                Guid = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Guid"]);
            }
            // Returns an empty string when no call row has this LogID.
            return Guid;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetCalLable()
        {
            string sqlstr= "";
            // Looks up the parameter value named 关联工单 under parameter type 60200045.
            string SQL = string.Format("select  ParamValueID,ParamValueName from System_ParamValue with(nolock) where ParamTypeID='60200045' and ParamValueName='关联工单'");
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQL, null, dt);
            // Returns the first match as "ID,Name", or an empty string when there is none.
            if (dt != null && dt.Rows.Count > 0)
                sqlstr= dt.Rows[0]["ParamValueID"] + "," + dt.Rows[0]["ParamValueName"];

            return sqlstr;
        }
    }
}
