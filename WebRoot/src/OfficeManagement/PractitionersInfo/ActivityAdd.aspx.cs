/*
 * Loads one WEB_Resource record into an edit form, renders its type radios and member checkboxes,
 * and saves the form back through an AjaxPro method. Page_Load must call InitData before the two
 * Html builders, because InitData fills checkedValue and cMemberValue, which decide what is
 * checked. A new record leaves both values empty, so the builders' defaults apply. Both builders
 * draw their options from SystemParamValue. Save gathers the form values into a hashtable, turns
 * them into a single insert or update script, and returns the result as escaped JSON.
 */
#region Using directives

using AjaxPro;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using BelleRia.Ado;
using HumanResourceLib.Recruitting;

using BelleRia.Base;
using Newtonsoft.Json;
#endregion

namespace WebRoot.OfficeManagement.PractitionersInfo
{
    public class ActivityAdd : BasePage
    {

        /// <summary>
        /// bllResource and bllFile serve InitData's lookups and Save's id and attachment calls.
        /// </summary>
        Resource bllResource = new Resource();
        SystemFile bllFile = new SystemFile();

        /// <summary>
        /// Filled only when the loaded record has a positive FileID, and null otherwise.
        /// </summary>
        protected string GetEditFileList;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputText txtYear;
        protected System.Web.UI.WebControls.Literal litClassType;
        protected System.Web.UI.WebControls.Literal litMemberType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtTitle;
        protected System.Web.UI.HtmlControls.HtmlInputText txtPublicDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtLimitDay;

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(ActivityAdd));

            long resourceId = 0;

            // A missing, non-numeric, zero or negative id leaves resourceId at 0 and takes the
            // new-record path.
            long.TryParse(Request.QueryString["id"], out resourceId);
            if (resourceId > 0)
            {
                InitData(resourceId);
            }
            else
            {
                txtPublicDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
                txtStartDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
            }
            // These two calls must come after InitData so they see the stored type and member
            // list. For a new record they see empty strings.
            litClassType.Text= GetClassTypeHtml(checkedValue);
            litMemberType.Text = GetMemberTypeHtml(cMemberValue);
        }

        private void InitData(long id)
        {
            bllResource.findById(id.ToString());
            System.Data.DataTable dtResource = bllResource.Datatable;
            if (dtResource != null && dtResource.Rows.Count > 0)
            {
                txtTitle.Value = dtResource.Rows[0]["Title"].ToString();
                // The year is read straight from the Year column, the same column Save writes.
                txtYear.Value = dtResource.Rows[0]["Year"].ToString();
                txtPublicDate.Value = PublicFuction.CNullToDate(dtResource.Rows[0]["PublicDate"], "yyyy-MM-dd");
                txtStartDate.Value = PublicFuction.CNullToDate(dtResource.Rows[0]["StartDate"], "yyyy-MM-dd");
                txtLimitDay.Value = dtResource.Rows[0]["LimitDay"].ToString();
                checkedValue = dtResource.Rows[0]["TypeId"].ToString();
                cMemberValue = dtResource.Rows[0]["MemberType"].ToString();
                // Keeping FileID in the hidden field lets a later save reuse it instead of drawing
                // a new one.
                hidFileID.Value = dtResource.Rows[0]["FileID"].ToString();
                long fileId = PublicFuction.CNullToInt64(dtResource.Rows[0]["FileID"]);
                if (fileId > 0)
                {
                    // Only a positive FileID has an attachment list.
                    GetEditFileList = bllFile.GetEditList(fileId);
                }
            }
        }

        private string GetClassTypeHtml( string checkedValue)
        {
            StringBuilder sb = new StringBuilder();
            // Each parameter row becomes one radio button, with ParamValue as the value and
            // ParamValueName as the label.
            DataTable dtType = new BelleRia.Ado.SystemParamValue().queryParam(10971001);
            int i = 0;
            
            // With no stored type, the first parameter row's value is preselected.
            if (string.IsNullOrEmpty(checkedValue))
            {
                if (dtType != null && dtType.Rows != null && dtType.Rows.Count > 0)
                {
                    checkedValue = PublicFuction.CNullToStr(dtType.Rows[0]["ParamValue"]);
                }
            }
            foreach (DataRow item in dtType.Rows)
            {
                string isChecked = item["ParamValue"].ToString() == checkedValue ? "checked=\"checked\"" : "";
                sb.AppendLine("<input type=\"radio\"  onclick=\"AutoSetTitle(this)\" id=\"ckbClassType_" + item["ParamValue"].ToString() + "\" value='" + item["ParamValue"].ToString() + "' class=\"Null\" name=\"rdoTypeID\" " + isChecked + " >");
                sb.AppendLine("<label id=\"lblClassType_" + item["ParamValue"].ToString() + "\" for=\"ckbClassType_" + item["ParamValue"].ToString() + "\">" + item["ParamValueName"].ToString() + "</label>");
                i++;
                // Only one break is written, after the fourth option. Everything after it stays on
                // the second line.
                if (i == 4)
                {
                    sb.AppendLine("<br/>");
                }
            }
            return sb.ToString();
        }

        private string GetMemberTypeHtml(string cValue)
        {
            BelleRia.Ado.SystemParamValue bllParam = new BelleRia.Ado.SystemParamValue();
            // Only parameter rows matching this type id and ParamFlag 1 become checkboxes.
            DataTable dtType = bllParam.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            StringBuilder sb = new StringBuilder();
            // A null or empty parameter table returns an empty string, so not even the fixed first
            // checkbox is rendered.
            if (dtType != null && dtType.Rows.Count > 0)
            {
                List<string> strMemberList = null;
                // A null list means nothing is stored, and every box starts checked. Otherwise a
                // box is checked only if its value is a whole item in the split list, so "1,5"
                // checks just 1 and 5.
                if (cValue != "" && cValue != "0")
                {
                    strMemberList = cValue.Split(',').ToList();
                }
                //非会员单位
                sb.AppendLine(@"<input type=""checkbox""  id=""ckbMemberType_" + "1" + "\" value='" + "1" + "' class=\"Null\" name=\"MemberType\" " + (!(strMemberList != null && !strMemberList.Contains("1")) ? "checked=\"checked\"" : "") + @" />");
                sb.AppendLine(@"<label id=""lblClassType_" + "1" + "\" for=\"ckbMemberType_" + "1" + "\" style=\"width:80px;\">" + "非会员单位" + "</label>");

                foreach (DataRow item in dtType.Rows)
                {
                    // Each label is the parameter name plus a fixed suffix.
                    string OrgName = item["ParamValueName"].ToString() + "单位";
                    string value = item["ParamValue"].ToString();
                    sb.AppendLine(@"<input type=""checkbox""  id=""ckbMemberType_" + value + "\" value='" + value + "' class=\"Null\" name=\"MemberType\" " + (!(strMemberList != null && !strMemberList.Contains(value)) ? "checked=\"checked\"" : "") + @" />");
                    sb.AppendLine(@"<label id=""lblClassType_" + value + "\" for=\"ckbMemberType_" + value + "\" style=\"width:80px;\">" + OrgName + "</label>");
                }
            }
          
            return sb.ToString();
        }

        /// <summary>
        /// Session read access is what lets Save take the user from the session. The userID
        /// argument is overwritten.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(Int64 id, string title, string content, string publicDate, string startDate, int limitDay, int typeId, long fileId, Int64 userID, string memberType, int year)
        {
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            Hashtable ht = new Hashtable();
            // A fileId of zero or below is replaced by a newly drawn id.
            if (fileId <= 0)
            {
                fileId = bllFile.getFileId();
            }
            ht.Add("TypeId", typeId);
            ht.Add("Title", title);
            ht.Add("Content", content);
            ht.Add("Summary", content);
            ht.Add("CreateBy", userID);
            ht.Add("PublicDate", publicDate);
            ht.Add("StartDate", startDate);
            ht.Add("LimitDay", limitDay);
            ht.Add("FileId", fileId);
            ht.Add("MemberType", memberType);
            // Year is saved in its own column, and InitData reads it back from there.
            ht.Add("Year", year);
            ht.Add("State", 1);
            ht.Add("KindId", "10600117");

            string strSql = string.Empty;
            if (id > 0)
            {
                strSql = BelleRia.Base.PublicFunction.GetUpdateSql(ht, "WEB_Resource", id);
            }
            else
            {
                // ResourceId and CreateDate are added only for inserts, so an update leaves both
                // as stored. The new id is the current maximum plus one.
                ht.Add("ResourceId", bllResource.getMaxBusinessId() + 1);
                ht.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//2011-06-01 16:30:03
                strSql = BelleRia.Base.PublicFunction.GetInsertSql(ht, "WEB_Resource");
                // This update is appended to the insert script and relinks this user's System_File
                // rows with fileID 0 to the new fileId, all in one Execute call.
                strSql += "\r\n update System_File set fileID=" + fileId + " where fileID=0 and CreateUserID=" + userID;
            }
            ReturnCode rcode = BelleRia.DataSource.Execute(strSql, null);

            // The ReturnCode is serialized to JSON and then passed through JScript escape, so the
            // client has to unescape the string before parsing it.
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(rcode));
        }

        /// <summary>
        /// Both fields are filled by InitData and read by Page_Load. They stay empty for a new
        /// record.
        /// </summary>
        private string checkedValue = "";
        private string cMemberValue = "";
    }
}
