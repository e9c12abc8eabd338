/*
 * Loads one WEB_Resource record into an edit form, renders member-type and register-type
 * checkboxes, and saves the form as an insert or update through a static web method. The form
 * works with an end date, but the row stores StartDate and LimitDay. InitData adds LimitDay days
 * to StartDate to show the end date, and Save subtracts the two dates to get LimitDay back.
 * Page_Load runs InitData first so that cMemberValue and cRegisterTypeValue are set before the
 * checkbox builders read them, and it passes the id along so a new record gets its first register
 * type checked.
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
using HumanResourceLib.Recruitting;
using BelleRia.Ado;
using BelleRia.Base;
using System.Text;
using System.Collections.Generic;
using System.Linq;



namespace WebRoot.OfficeManagement.StarRating
{
    /// <summary>
    /// 活动发布
    /// </summary>
    public class ActivityAdd : BasePage
    {
        /// <summary>
        /// bllResource serves InitData's lookup, and bllFile serves the attachment list.
        /// </summary>
        Resource bllResource = new Resource();

        SystemFile bllFile = new SystemFile();

        /// <summary>
        /// Filled only when the loaded record has a positive FileID, and null otherwise.
        /// </summary>
        protected string GetEditFileList;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden textcontent;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputText txtTitle;
        protected System.Web.UI.HtmlControls.HtmlInputText txtKeywords;
        protected System.Web.UI.HtmlControls.HtmlInputText txtYear;
        protected System.Web.UI.WebControls.Literal litMemberType;
        protected System.Web.UI.WebControls.Literal listRegisterType;
        protected System.Web.UI.HtmlControls.HtmlInputText txtPublicDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtEndDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtCertificateValidityDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtTopDays;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;

        public ActivityAdd()
        {

        }

        /// <summary>
        /// 类型
        /// </summary>
        string checkedValue = "";
        /// <summary>
        /// 是否是会员的单位类型
        /// </summary>
        string cMemberValue = "";
        /// <summary>
        /// Holds the record's comma-separated RegisterType values, and stays empty for a new
        /// record.
        /// </summary>
        string cRegisterTypeValue = "";

        //加载数据
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ActivityAdd));

            long id = 0;
            // A missing, non-numeric, zero or negative id leaves id at 0. That 0 takes the
            // new-record path here and also drives the default in GetRegisterTypeHtml.
            long.TryParse(Request.QueryString["id"], out id);
            if (id > 0)
            {
                InitData(id);
            }
            else
            {
                txtPublicDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
                txtStartDate.Value = DateTime.Today.ToString("yyyy-MM-dd");
                // A new record gets today's date in three of the date inputs. The end date is left
                // blank.
                txtCertificateValidityDate.Value=DateTime.Today.ToString("yyyy-MM-dd");
            }

            litMemberType.Text = GetMemberTypeHtml(cMemberValue);
            // The id is passed so a new record (id 0) gets its first register type checked.
            listRegisterType.Text = GetRegisterTypeHtml(id, cRegisterTypeValue);



        }

        private void InitData(long id)
        {
            bllResource.findById(id.ToString());
            System.Data.DataTable dt = bllResource.Datatable;
            if (dt != null && dt.Rows.Count > 0)
            {
                txtTitle.Value = dt.Rows[0]["Title"].ToString();
                string title = dt.Rows[0]["Title"].ToString();
                // A title that begins with four digits yields that year. Shorter titles pass an
                // empty string, and txtYear is written only for a positive result.
                int year = PublicFuction.CNullToInt(title.Length >= 4 ? title.Substring(0, 4) : "");
                if (year > 0)
                {
                    txtYear.Value = year.ToString();
                }
                txtKeywords.Value = dt.Rows[0]["Keywords"].ToString();
                textcontent.Value = dt.Rows[0]["Content"].ToString();

                txtPublicDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["PublicDate"], "yyyy-MM-dd");
                txtStartDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["StartDate"], "yyyy-MM-dd");
                txtCertificateValidityDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["CertificateValidityDate"], "yyyy-MM-dd");
                // The end date shown is StartDate plus LimitDay days, so a start on the 1st with
                // LimitDay 10 shows the 11th. CNullToDate gives it the same yyyy-MM-dd form as the
                // other dates.
                txtEndDate.Value = PublicFuction.CNullToDate(DateTime.Parse(dt.Rows[0]["StartDate"].ToString()).AddDays(PublicFuction.CNullToInt(dt.Rows[0]["LimitDay"])), "yyyy-MM-dd");

                checkedValue = dt.Rows[0]["TypeId"].ToString();
                cMemberValue = dt.Rows[0]["MemberType"].ToString();
                // cRegisterTypeValue is read by GetRegisterTypeHtml in Page_Load.
                cRegisterTypeValue = dt.Rows[0]["RegisterType"].ToString();
                // Keeping FileID in the hidden field lets a later save reuse it instead of drawing
                // a new one.
                hidFileID.Value = dt.Rows[0]["FileID"].ToString();
                txtTopDays.Value = dt.Rows[0]["TopDays"].ToString();


                long fileId = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);

                // Only a positive FileID has an attachment list to render.
                if (fileId > 0)
                {
                    GetEditFileList = bllFile.GetEditList(fileId);
                }
            }

        }

        private string GetClassTypeHtml(string checkedValue)
        {

            StringBuilder sbHtml = new StringBuilder();
            BelleRia.Ado.SystemParamValue paramValue = new SystemParamValue();
            // Each parameter row becomes one radio button, with ParamValue as the value and
            // ParamValueName as the label.
            DataTable dt = paramValue.queryParam(10751001);
            int iIndex = 0;
            // With no stored type, the first parameter row's value is preselected.
            if (string.IsNullOrEmpty(checkedValue))
            {
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    checkedValue = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
                }

            }

            foreach (DataRow dr in dt.Rows)
            {
                string sChecked = dr["ParamValue"].ToString() == checkedValue ? "checked=\"checked\"" : "";

                sbHtml.AppendLine("<input type=\"radio\"  onclick=\"AutoSetTitle(this)\" id=\"ckbClassType_" + dr["ParamValue"].ToString() + "\" value='" + dr["ParamValue"].ToString() + "' class=\"Null\" name=\"rdoTypeID\" " + sChecked + " >");
                sbHtml.AppendLine("<label id=\"lblClassType_" + dr["ParamValue"].ToString() + "\" for=\"ckbClassType_" + dr["ParamValue"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
                iIndex++;
                // One break is written, after the fourth option only.
                if (iIndex == 4)
                {
                    sbHtml.AppendLine("<br/>");
                }
            }

            return sbHtml.ToString();
        }

        /// <summary>
        /// 获取单位类型集合
        /// </summary>
        /// <returns></returns>
        private string GetMemberTypeHtml(string cValue)
        {
            BelleRia.Ado.SystemParamValue paramValue = new SystemParamValue();
            // Only parameter rows matching this type id and ParamFlag 1 become member checkboxes.
            // A null or empty result returns an empty string.
            DataTable dt = paramValue.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (dt != null && dt.Rows.Count > 0)
            {
                List<string> arys = null;
                // An empty value or "0" leaves arys null, which checks every box. Otherwise a box
                // is checked only when its value is a whole item of the split list.
                if (cValue != "" && cValue!="0")
                {
                    arys = cValue.Split(',').ToList();
                }

                // Value 1 is always rendered first as a fixed box, ahead of the parameter rows.
                // Appending null when the box is unchecked adds nothing, so that box simply lacks
                // the attribute.
                sb.AppendLine(string.Format("<input type=\"checkbox\"  id=\"ckbMemberType_{0}\" value='{0}' class=\"Null\" name=\"MemberType\" ", "1") +
                        (arys == null || arys.Contains("1") ? "checked=\"checked\"" : null) + " />");
                sb.AppendLine(
                    string.Format(
                        "<label id=\"lblClassType_{0}\" for=\"ckbMemberType_{0}\" style=\"width:80px;\">{1}</label>",
                       "1", "非会员单位"));

                foreach (DataRow row in dt.Rows)
                {
                    // Each label is the parameter name plus a fixed suffix.
                    var name = row["ParamValueName"].ToString()+"单位";
                    var value = row["ParamValue"].ToString();
                    sb.AppendLine(string.Format("<input type=\"checkbox\"  id=\"ckbMemberType_{0}\" value='{0}' class=\"Null\" name=\"MemberType\" ", value) +
                        (arys == null || arys.Contains(value) ? "checked=\"checked\"" : null) + " />");
                    sb.AppendLine(
                        string.Format(
                            "<label id=\"lblClassType_{0}\" for=\"ckbMemberType_{0}\" style=\"width:80px;\">{1}</label>",
                            value, name));
                }
            }

            return sb.ToString();
        }

        private string GetRegisterTypeHtml(long id, string cValue)
        {
            BelleRia.Ado.SystemParamValue paramValue = new SystemParamValue();

            // Unlike the member types, these rows are not filtered on ParamFlag.
            DataTable dt = paramValue.selectParam(" and  ParamTypeID='1055400510' ");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (dt != null && dt.Rows.Count > 0)
            {
                List<string> arys = new List<string>();
                // An empty value gives an empty list rather than null, so nothing matches it; only
                // the id rule below can then check a box. "0" is not special here and splits to
                // the single item "0".
                if (cValue != "")
                {
                    arys = cValue.Split(',').ToList();
                }
                int i = 0;
                foreach (DataRow row in dt.Rows)
                {
                    var name = row["ParamValueName"].ToString();
                    var value = row["ParamValue"].ToString();

                    // A new record (id 0) checks the first option. An existing record checks
                    // exactly its stored values, so one saved with none shows none checked.
                    sb.AppendLine(string.Format("<input type=\"checkbox\"  id=\"ckbRegisterType_{0}\" value='{0}' class=\"Null\" name=\"RegisterType\" ", value) +
                        ((id == 0 && i == 0) || arys.Contains(value) ? "checked=\"checked\"" : null) + " />");

                    sb.AppendLine(
                        string.Format(
                            "<label id=\"lblClassType_{0}\" for=\"ckbRegisterType_{0}\" style=\"width:80px;\">{1}</label>",
                            value, name));
                    i++;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        [System.Web.Services.WebMethod]
        public static ReturnCode Save(long id, string title, string keywords, string content, string publicDate, string startDate, string endDate, int typeId, long fileId, long userID, string memberType, string certificateValidityDate,int topDays, string registerType)
        {
            // The passed userID is ignored and replaced by the session user, who is used for
            // CreateBy and for the attachment relink.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            // A fileId of zero or below is replaced by a newly drawn id.
            if (!(fileId > 0))
            {
                fileId = new BelleRia.Ado.SystemFile().getFileId();
            }

            // LimitDay is the number of whole days from start to end: a start on the 1st and an
            // end on the 11th gives 10, and an end before the start gives a negative count.
            // DateTime.Parse throws if either string is not a date.
            int limitDay = (DateTime.Parse(endDate) - DateTime.Parse(startDate)).Days;

            ht.Add("TypeId", typeId);
            ht.Add("Title", title);
            ht.Add("Content", content);
            ht.Add("Summary", content);
            ht.Add("Keywords", keywords);
            ht.Add("CreateBy", userID);
            ht.Add("PublicDate", publicDate);
            ht.Add("StartDate", startDate);
            ht.Add("LimitDay", limitDay);
            ht.Add("FileId", fileId);
            ht.Add("MemberType", memberType);
            // CertificateValidityDate, TopDays and RegisterType are columns that only this page
            // writes among those shown.
            ht.Add("CertificateValidityDate", certificateValidityDate);
            ht.Add("TopDays", topDays);
            ht.Add("RegisterType", registerType);
            ht.Add("State", 1);
            // Every row this page saves carries this fixed KindId.
            ht.Add("KindId", "9907");

            string sql = String.Empty;
            if (id > 0)
            {
                sql = BelleRia.Base.PublicFunction.GetUpdateSql(ht, "WEB_Resource", id);
            }
            else
            {
                // ResourceId and CreateDate are added only for inserts, so an update leaves both
                // as stored. The new id is the current maximum plus one.
                ht.Add("ResourceId", new Resource().getMaxBusinessId() + 1);
                ht.Add("CreateDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sql = BelleRia.Base.PublicFunction.GetInsertSql(ht, "WEB_Resource");
                // This update is appended to the insert script, and in the same Execute call it
                // moves this user's System_File rows with fileID 0 onto the new fileId.
                sql = sql + "\r\n update System_File set fileID=" + fileId + " where fileID=0 and CreateUserID=" + userID + "";
            }
            // The ReturnCode from Execute goes back to the caller unchanged.
            ReturnCode result = BelleRia.DataSource.Execute(sql, null);
            return result;
        }

    }
}
