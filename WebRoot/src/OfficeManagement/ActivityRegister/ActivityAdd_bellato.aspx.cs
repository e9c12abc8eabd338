/*
 * Edits or creates an activity record in the WEB_Resource table. On load, an id in the query
 * string fills the form from the stored record; otherwise both dates default to today. The type
 * radio buttons and member-type checkboxes are then built as raw HTML into literals. The fields
 * checkedValue and cMemberValue carry the stored choices from InitData to those builders, so
 * InitData must run first. Save is called from client script: it maps the arguments to columns,
 * builds an update or insert statement plus a System_File update, runs them as one batch and
 * returns escaped JSON.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Ado;
using BelleRia;
using BelleRia.Base;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WebRoot.OfficeManagement.ActivityRegister
{
    public partial class ActivityAdd_bellato : BasePage
    {
        HumanResourceLib.Recruitting.Resource bllResource = new HumanResourceLib.Recruitting.Resource();
        SystemFile bllFile = new SystemFile();
        /// <summary>
        /// Stays null unless the loaded record has a positive FileID.
        /// </summary>
        protected string GetEditFileList;
        /// <summary>
        /// Empty until InitData sets it; empty makes GetClassTypeHtml fall back to the first
        /// parameter row.
        /// </summary>
        private string checkedValue = "";
        /// <summary>
        /// Empty until InitData sets it; empty leaves every member-type checkbox checked.
        /// </summary>
        private string cMemberValue = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type so client script can call the AjaxMethod Save.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ActivityAdd_bellato));

            long reID = 0;
            // TryParse leaves reID at 0 for a missing or non-numeric id, which selects the
            // new-record branch.
            long.TryParse(Request.QueryString["id"], out reID);
            if (reID > 0)
            {
                InitData(reID);
            }
            else
            {
                txtPublicDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
                txtStartDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
            }
            this.litClassType.Text = GetClassTypeHtml(this.checkedValue);
            this.litMemberType.Text = GetMemberTypeHtml(this.cMemberValue);
        }

        private void InitData(long id)
        {
            bllResource.findById(id.ToString());
            DataTable dt = bllResource.Datatable;
            if (dt != null && dt.Rows.Count > 0)
            {
                this.txtTitle.Value = dt.Rows[0]["Title"].ToString();
                string title = dt.Rows[0]["Title"].ToString();
               // Reads the first four characters of the title as a year, e.g. a title starting
               // with 1234 fills the year box with 1234; titles shorter than four characters pass
               // an empty string.
               int IntYear = PublicFuction.CNullToInt(title.Length >= 4 ? title.Substring(0,4) : "");
               // The year box is only filled when the conversion gives a positive number.
               if (IntYear > 0)
               {
                   txtYear.Value = IntYear.ToString();

               }
            
                this.txtKeywords.Value = dt.Rows[0]["Keywords"].ToString();
                this.txtContent.Value = dt.Rows[0]["Content"].ToString();
                this.txtPublicDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["PublicDate"], "yyyy-MM-dd");
                this.txtStartDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["StartDate"], "yyyy-MM-dd");
                this.txtLimitDay.Value = dt.Rows[0]["LimitDay"].ToString();
                this.checkedValue = dt.Rows[0]["TypeId"].ToString();
                this.cMemberValue = dt.Rows[0]["MemberType"].ToString();

                // The hidden field round-trips FileID so Save can reuse it instead of allocating a
                // new one.
                this.hidFileID.Value = dt.Rows[0]["FileID"].ToString();
                long fileId = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                if (fileId > 0)
                {
                    GetEditFileList = bllFile.GetEditList(fileId);
                }
            }

        }

        private string GetClassTypeHtml(string checkedValue)
        {
            StringBuilder htmlBuilder = new StringBuilder();
            SystemParamValue sysParamManager = new SystemParamValue();

            DataTable dt = sysParamManager.queryParam(10751001);
            int i = 0;
            // With no stored type, the first row's ParamValue becomes the checked radio, so a new
            // record always has one type preselected.
            if (string.IsNullOrEmpty(checkedValue))
            {
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    checkedValue = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
                }
            }
            foreach (DataRow dr in dt.Rows)
            {
                string strChecked = dr["ParamValue"].ToString() == checkedValue ? "checked=\"checked\"" : "";
                htmlBuilder.AppendLine("<input type=\"radio\"  onclick=\"AutoSetTitle(this)\" id=\"ckbClassType_" + dr["ParamValue"].ToString() + "\" value='" + dr["ParamValue"].ToString() + "' class=\"Null\" name=\"rdoTypeID\" " + strChecked + " >");
                htmlBuilder.AppendLine("<label id=\"lblClassType_" + dr["ParamValue"].ToString() + "\" for=\"ckbClassType_" + dr["ParamValue"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
                i++;
                // The counter is never reset, so only one line break is emitted, after the fourth
                // radio; later radios stay on the same line.
                if (i == 4)
                {
                    htmlBuilder.AppendLine("<br/>");
                }
            }

            return htmlBuilder.ToString();
        }

        private string GetMemberTypeHtml(string cValue)
        {
            SystemParamValue sysParamManager = new SystemParamValue();

            DataTable dt = sysParamManager.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            StringBuilder htmlBuilder = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0)
            {
                List<string> seledted = null;
                // An empty or "0" value keeps seledted null, which checks every box; otherwise the
                // comma list picks them, e.g. "1,3" checks only the boxes with values 1 and 3,
                // matched as exact strings.
                if (cValue != "" && cValue != "0")
                {
                    seledted = cValue.Split(',').ToList();
                }
                // This first checkbox has the fixed value "1" and does not come from the parameter
                // table.
                htmlBuilder.AppendLine(string.Format("<input type=\"checkbox\"  id=\"ckbMemberType_{0}\" value='{0}' class=\"Null\" name=\"MemberType\" ", "1") + ((seledted == null || seledted.Contains("1")) ? "checked=\"checked\"" : "") + " />");
                htmlBuilder.AppendLine(string.Format("<label id=\"lblClassType_{0}\" for=\"ckbMemberType_{0}\" style=\"width:80px;\">{1}</label>", "1", "非会员单位"));
                foreach (DataRow dr in dt.Rows)
                {
                    string text = dr["ParamValueName"].ToString() + "单位";
                    string value = dr["ParamValue"].ToString();
                    htmlBuilder.AppendLine(string.Format("<input type=\"checkbox\"  id=\"ckbMemberType_{0}\" value='{0}' class=\"Null\" name=\"MemberType\" ", value) + ((seledted == null || seledted.Contains(value)) ? "checked=\"checked\"" : "") + " />");
                    htmlBuilder.AppendLine(string.Format("<label id=\"lblClassType_{0}\" for=\"ckbMemberType_{0}\" style=\"width:80px;\">{1}</label>", value, text));
                }
            }


            return htmlBuilder.ToString();
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Save(long id, string title, string keywords, string content, string publicDate, string startDate, int limitDay, int typeId, long fileId, long userID, string memberType)
        {
            // The userID argument is replaced by the session's UserID, so the client-sent value is
            // never used.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            Hashtable ht = new Hashtable();
            bool isNewFileId = false;
            // Zero or negative fileId allocates a new one and flags it so uploaded files can be
            // attached below.
            if (!(fileId > 0))
            {
                fileId = bllFile.getFileId();
                isNewFileId = true;
            }
            ht.Add("TypeId", typeId);
            ht.Add("Title", title);
            ht.Add("Content", content);
            // Summary is stored with the same text as Content.
            ht.Add("Summary", content);
            ht.Add("Keywords", keywords);
            ht.Add("CreateBy", userID);
            ht.Add("PublicDate", publicDate);
            ht.Add("StartDate", startDate);
            ht.Add("LimitDay", limitDay);
            ht.Add("FileId", fileId);
            ht.Add("MemberType", memberType);
            ht.Add("State", 1);
            ht.Add("KindId", "10600115");
            string strSql = string.Empty;
            if (id > 0)
            {//修改
                strSql = PublicFunction.GetUpdateSql(ht, "WEB_Resource", id);
                // On edit, rows are only re-pointed when a new file id was allocated above.
                if (isNewFileId)
                {
                    // Attaches this user's System_File rows that still have fileID 0 to the
                    // record's file id.
                    strSql += "\r\n update System_File set fileID=" + fileId + " where fileID=0 and CreateUserID=" + userID;
                }
            }
            else
            {//新增
                // New ResourceId is the current maximum plus one.
                ht.Add("ResourceId", bllResource.getMaxBusinessId() + 1);
                ht.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                strSql = PublicFunction.GetInsertSql(ht, "WEB_Resource");
                strSql += "\r\n update System_File set fileID=" + fileId + " where fileID=0 and CreateUserID=" + userID;
            }

            // The update or insert and the System_File update run together as a single statement
            // string.
            ReturnCode resultInfo = DataSource.Execute(strSql, null);
            // The result is serialized to JSON and escaped before returning to the client.
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(resultInfo));
        }
    }
}
