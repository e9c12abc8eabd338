/*
 * Loads one WEB_Resource record into an edit form and saves the form back as an insert or an
 * update. Page_Load reads the id query value. A positive id sends it to InitData, which fills the
 * inputs, copies TypeId and MemberType into checkedValue and cMemberValue, and loads the
 * attachment list; with no id, both date inputs default to today. GetClassTypeHtml and
 * GetMemberTypeHtml turn a stored type or member list into radio and checkbox markup with the
 * matching options checked. Save, a static web method, gathers the columns into a hashtable, has
 * PublicFunction turn it into SQL and runs that SQL in one DataSource.Execute call.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Text;

namespace WebRoot.OfficeManagement.NorsalixCreditPlatform
{
    public partial class ActivityAdd : BasePage
    {
        //资源类
        HumanResourceLib.Recruitting.Resource bllResource = new HumanResourceLib.Recruitting.Resource();
        /// <summary>
        /// Set by InitData only when the record has a positive FileID, and null otherwise. It is
        /// protected, so the page's markup can reach it.
        /// </summary>
        protected string GetEditFileList;
        SystemFile bllFile = new SystemFile();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro on every load, before the id is even looked
            // at.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ActivityAdd));

            long resourceId = 0;
            // TryParse leaves resourceId at 0 for a missing or non-numeric id. Such requests, and
            // any id of 0 or below, take the new-record branch.
            long.TryParse(Request.QueryString["id"], out resourceId);
            if (resourceId > 0)
            {
                InitData(resourceId);
            }
            else
            {
                // New records get today's date in yyyy-MM-dd form, the same format InitData uses
                // for stored dates.
                txtPublicDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
                txtStartDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// These are filled by InitData from the record's TypeId and MemberType. For a new record
        /// they keep their empty default, which both Html builders treat as nothing stored.
        /// </summary>
        private string checkedValue = "";
        private string cMemberValue = "";
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="id"></param>
        private void InitData(long id)
        {
            // findById fills bllResource.Datatable, which is read next. Only the first row is
            // used. A null or empty table leaves every input at its markup default.
            bllResource.findById(id.ToString());
            DataTable dt = bllResource.Datatable;
            if (dt != null && dt.Rows.Count > 0)
            {
                txtTitle.Value = dt.Rows[0]["Title"].ToString();
                string title = dt.Rows[0]["Title"].ToString();
                // Takes the year from the first four characters of the title, so a title beginning
                // with four digits yields that year. A title shorter than four characters passes
                // an empty string instead. txtYear is written only when the conversion gives a
                // positive number.
                int year = PublicFuction.CNullToInt(title.Length >= 4 ? title.Substring(0, 4) : "");
                if (year > 0)
                {
                    txtYear.Value = year.ToString();
                }
                txtKeywords.Value = dt.Rows[0]["Keywords"].ToString();
                textcontent.Value = dt.Rows[0]["Content"].ToString();
                txtPublicDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["PublicDate"], "yyyy-MM-dd");
                txtStartDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["StartDate"], "yyyy-MM-dd");
                txtLimitDay.Value = dt.Rows[0]["LimitDay"].ToString();
                checkedValue = dt.Rows[0]["TypeId"].ToString();
                cMemberValue = dt.Rows[0]["MemberType"].ToString();
                // The raw FileID is kept in the hidden field so a later save can send it back as
                // fileId and reuse it instead of drawing a new one.
                hidFileID.Value = dt.Rows[0]["FileID"].ToString();
                long fId = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                if (fId > 0){
                    // Only a positive FileID has an attachment list to render.
                    GetEditFileList = bllFile.GetEditList(fId);
                }
            }
        }
        /// <summary>
        /// 生成类型选择html
        /// </summary>
        private string GetClassTypeHtml(string checkedValue)
        {
            StringBuilder sbHtml = new StringBuilder();
            // Each parameter row becomes one radio button: ParamValue is the value and id suffix,
            // and ParamValueName is the label text.
            DataTable dt = new BelleRia.Ado.SystemParamValue().queryParam(10751001);//获取服务类型
            int index = 0;
            // When no type is stored, the first parameter row is preselected. A non-empty list
            // therefore always starts with one radio checked.
            if (string.IsNullOrEmpty(checkedValue))
            {
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    checkedValue = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
                }
            }
            foreach (DataRow dr in dt.Rows)
            {
                string checkedValueStr = "";
                // The comparison is between strings, so a stored TypeId must match the ParamValue
                // text exactly to be checked.
                checkedValueStr = dr["ParamValue"].ToString() == checkedValue ? "checked=\"checked\"" : "";
                sbHtml.AppendLine("<input type=\"radio\"  onclick=\"AutoSetTitle(this)\" id=\"ckbClassType_" + dr["ParamValue"].ToString() +
                                  "\" value='" + dr["ParamValue"].ToString() + "' class=\"Null\" name=\"rdoTypeID\" " + checkedValueStr + " >");
                sbHtml.AppendLine("<label id=\"lblClassType_" + dr["ParamValue"].ToString() + "\" for=\"ckbClassType_" + dr["ParamValue"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
                index++;
                // The break is written only once, after the fourth option. The fifth option and
                // every later one share the second line.
                if (index == 4)
                {
                    sbHtml.AppendLine("<br/>");
                }
            }
            return sbHtml.ToString();
        }

        /// <summary>
        /// 生成会员类型复选框Html
        /// </summary>
        private string GetMemberTypeHtml(string cValue)
        {
            // An empty value or "0" means no member list is stored. It is widened to every value
            // offered below, so all seven boxes start checked.
            if (cValue == "" || cValue == "0") cValue = "1,2,3,4,5,6,9";

            StringBuilder sbHtml = new StringBuilder();
            // The check uses String.Contains on the comma list. This works because every value
            // here is a single digit: "2,5" checks boxes 2 and 5 and no others.
            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_1\" value='1' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("1") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_1\" for=\"ckbMemberType_1\" style=\"width:80px;\">非会员单位</label>");

            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_2\" value='2' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("2") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_2\" for=\"ckbMemberType_2\" style=\"width:72px;\">会员单位</label>");

            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_5\" value='5' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("5") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_5\" for=\"ckbMemberType_5\" style=\"width:72px;\">理事单位</label>");

            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_6\" value='6' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("6") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_6\" for=\"ckbMemberType_6\" style=\"width:80px;\">常务理事单位</label><br />");

            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_4\" value='4' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("4") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_4\" for=\"ckbMemberType_4\" style=\"width:80px;\">副秘书长单位</label>");

            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_3\" value='3' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("3") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_3\" for=\"ckbMemberType_3\" style=\"width:72px;\">副会长单位</label>");

            sbHtml.AppendLine("<input type=\"checkbox\"  id=\"ckbMemberType_9\" value='9' class=\"Null\" name=\"MemberType\" " + (cValue.Contains("9") ? "checked=\"checked\"" : "") + " />");
            sbHtml.AppendLine("<label id=\"lblClassType_9\" for=\"ckbMemberType_9\" style=\"width:72px;\">会长单位</label>");
            return sbHtml.ToString();
        }

        [System.Web.Services.WebMethod]
        public static ReturnCode Save(long id, string title, string keywords, string content, string publicDate,
                                string startDate, int limitDay, int typeId, long fileId, long userID, string memberType)
        {
            // The passed userID is ignored and replaced by the session user. CreateBy and the
            // System_File update below therefore follow whoever is logged in.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            Hashtable hashtable = new Hashtable();
            // A fileId of zero or below means the form has no attachment id yet, so a fresh one is
            // drawn from SystemFile.
            if (!(fileId > 0))
            {
                fileId = new SystemFile().getFileId();
            }
            hashtable.Add("TypeId", typeId);
            hashtable.Add("Title", title);
            hashtable.Add("Content", content);
            // Summary receives the same text as Content.
            hashtable.Add("Summary", content);
            hashtable.Add("Keywords", keywords);
            hashtable.Add("CreateBy", userID);
            hashtable.Add("PublicDate", publicDate);
            hashtable.Add("StartDate", startDate);
            hashtable.Add("LimitDay", limitDay);
            hashtable.Add("FileId", fileId);
            hashtable.Add("MemberType", memberType);
            hashtable.Add("State", 1);
            // Every row this page saves carries this fixed KindId.
            hashtable.Add("KindId", "10600122");
            string strSql = string.Empty;
            ReturnCode rObj = null;
            //更新
            if (id>0)
            {
                // An update keeps the existing ResourceId and CreateDate, because those two keys
                // are added only on the insert path.
                strSql = PublicFunction.GetUpdateSql(hashtable, "WEB_Resource", id);
            }
            //添加
            else
            {
                HumanResourceLib.Recruitting.Resource bllResource = new HumanResourceLib.Recruitting.Resource();
                // The new ResourceId is the current maximum from getMaxBusinessId plus one.
                hashtable.Add("ResourceId", bllResource.getMaxBusinessId() + 1);
                hashtable.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                strSql = PublicFunction.GetInsertSql(hashtable, "WEB_Resource");
                //修改附件信息
                strSql = strSql + "\r\n update System_File set fileID=" + fileId + " where fileID=0 and CreateUserID=" + userID;
                
            }
            // On insert, the script holds two statements run in one Execute call: the insert, and
            // a relink that moves this user's System_File rows with fileID 0 onto the new fileId.
            // The ReturnCode is returned to the caller unchanged.
            rObj = DataSource.Execute(strSql, null);
            return rObj;
        }
    }
}
