/*
 * Runs the audit page for one credit reporting record, keyed by the query-string id. On every load
 * it reads the session user, that user's company fields and the user's audit AuthCode for the
 * record, then takes one of two paths. A request with method=save passes the posted form to
 * ActityPass, writes a JSON result and ends the response. Otherwise, when an id is present, it
 * loads the record row into row, forces type to "view" unless ReportingStatus is 3, 4 or 5, and
 * copies attachment ids into hidden fields and ViewState. It then calls setData to build the work,
 * award and bad-record score tables. The GetValue overloads, GetValueByIndex and the file-list
 * properties return record data only after Page_Load has set isGet, row and those ViewState
 * entries.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;


namespace WebRoot.OfficeManagement.NorsalixCreditPlatform
{
    public partial class ActivityAudit : BasePage
    {
        /// <summary>
        /// Shared data-access object. Page_Load uses it for the company, auth, record and save
        /// calls, and setData uses it for the three detail tables.
        /// </summary>
        CreditInfoProject creditInfoBll = new CreditInfoProject();//CreditInfoProject

        /// <summary>
        /// Record id from the query string. It keys the auth lookup, the record load, the save call
        /// and the operation log.
        /// </summary>
        protected string id = string.Empty;
        /// <summary>
        /// Either "view" or "edit" as passed in the link. Page_Load overwrites it with "view" when
        /// the loaded record's ReportingStatus is not 3, 4 or 5.
        /// </summary>
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        /// <summary>
        /// Holds finished select markup, not a job name. It is first built with nothing chosen and
        /// rebuilt with the stored EvaluationApplyForJob once a record loads.
        /// </summary>
        protected string ManagerJob = "";
        protected bool isGetTab1 = true;
        protected string CorporationCode = "";
        protected string CompanyName = "";
        protected string resourceid = string.Empty;
        /// <summary>
        /// AuthCode from the first row of GetCreditUserAuth for this record and user. It stays
        /// empty when that lookup returns no rows.
        /// </summary>
        protected string auditAuthCode = string.Empty;
        /// <summary>
        /// Raw ReportingStatus text of the loaded record. It stays empty when no record was found
        /// or on the save path.
        /// </summary>
        protected string reportingStatus = string.Empty;
        /// <summary>
        /// Allowed upload extensions as one pipe-separated string, each entry with its leading dot.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        /// <summary>
        /// First row of the reporting record. It is null until Page_Load finds the record and is
        /// then read by GetValue, GetValueByIndex and GetEditPublicityFileList.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Fallback row that the GetValue overloads consult only when isGet is false and isGet2 is
        /// true. They check the column exists before reading it.
        /// </summary>
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// Set in Page_Load as soon as a non-save request carries an id, before the record lookup.
        /// It can therefore be true while row is still null, which is why readers test both.
        /// </summary>
        bool isGet = false;
        private bool isGet2 = false;
        /// <summary>
        /// Each request ends in exactly one outcome: the save path with a JSON reply, the
        /// record-loading path, or, with neither method=save nor an id, only the company fields,
        /// ManagerJob and auth code filled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lets client script call the methods marked with AjaxPro.AjaxMethod, here the
            // parameterless uploadFile.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ActivityAudit)); //ajax 允许后台调用方法

            string myID = string.Empty;
            // The session must hold UserID. The session indexer returns null for a missing key, so
            // ToString would throw NullReferenceException before anything else runs.
            myID = Session["UserID"].ToString();
            UserID = myID;
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];//链接中添加,type=view或者type=edit
            resourceid = Request.QueryString["resourceid"];

            if (isGet)
            {
                if (row != null)
                {
                    if (row["ReportingStatus"].ToString() != "3")
                    {
                        type = "view";
                    }
                }
            }

            // Only the first row is used. When the user has no matching row, CorporationCode and
            // CompanyName keep their empty defaults.
            DataTable dt = creditInfoBll.GetCreditInfoPreByMemberId(myID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                CorporationCode = PublicFuction.CNullToStr(dt.Rows[0]["CorporationCode"]);
                CompanyName = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
            }

            SystemParamValue sysParamLib = new SystemParamValue();
            // The ParamValueName column of this parameter list supplies both the value and the
            // text of every option in ManagerJob.
            DataTable dt10400501 = sysParamLib.queryParam(10400501);
            // An empty selected value matches no option, so the trailing "---请选择---" placeholder
            // becomes the selected entry.
            ManagerJob = GetSelectJob(dt10400501, "EvaluationApplyForJob", "");//评定成绩填写人职务

            // Runs even when id is empty. auditAuthCode is simply left empty if nothing comes
            // back.
            DataTable dtUserAuth = creditInfoBll.GetCreditUserAuth(id, myID);
            if (dtUserAuth != null && dtUserAuth.Rows != null && dtUserAuth.Rows.Count > 0)
            {
                auditAuthCode = PublicFuction.CNullToStr(dtUserAuth.Rows[0]["AuthCode"]);
            }

            // The save check comes before the id check, so a save request never loads the row or
            // builds the score tables.
            if (method == "save")
            {
                string InstitutionID = Request.QueryString["id"];
                string resourceid = Request.Form["resourceid"];

                int status = PublicFuction.CNullToInt(Request.Form["status"]);

                // Receives the whole posted form plus the record id and user id. A negative Code
                // signals failure and its Summary carries the message for the client.
                ReturnCode r = creditInfoBll.ActityPass(Request.Form, id, myID);
                if (r.Code < 0)
                {
                    // The failure reply serialises a gm object built from the code and summary.
                    // Response.End then stops the request, so the log entry and the 200 reply
                    // below are not written.
                    Response.Write(JsonConvert.SerializeObject(new gm<int, string>(r.Code, r.Summary)));
                    Response.End();
                }
                // The log text embeds the posted status parsed by CNullToInt. The log is written
                // only after ActityPass returned a non-negative code.
                creditInfoBll.AddDevelopOperateLogs(myID, id, global::RegisterManager.Activity.ProjectLogType.EdituReportingStatus, "主审核-状态：" + status);
                // The success reply is a serialised gt<int> carrying 200, and Response.End stops
                // further page processing.
                Response.Write(JsonConvert.SerializeObject(new gt<int>(200)));
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                // Set before the lookup so that GetValue takes the row branch. If the lookup finds
                // nothing, row stays null and GetValue returns "".
                isGet = true;
                DataTable dtTab1 = creditInfoBll.GetCreditInfoReportingInfoById(id);
                if (dtTab1 != null && dtTab1.Rows != null && dtTab1.Rows.Count > 0)
                {
                    this.row = dtTab1.Rows[0];

                    // Only statuses 3, 4 and 5 keep the requested type. For example, status "4"
                    // with type=edit stays edit, while status "2" or "0" forces view.
                    if (!new string[] { "3", "4", "5" }.Contains(this.row["ReportingStatus"].ToString()))
                        type = "view";

                    reportingStatus = this.row["ReportingStatus"].ToString();

                    // Rebuilt now that isGet and row are set, so GetValue returns the stored job.
                    // If that text equals an option's ParamValueName, that option is marked
                    // selected and the placeholder is not.
                    ManagerJob = GetSelectJob(dt10400501, "EvaluationApplyForJob", GetValue("EvaluationApplyForJob"));//评定成绩填写人职务

                    // The hidden fields give the client the raw attachment ids as stored.
                    hidCompanyOperatingYearFile.Value = this.row["CompanyOperatingYearFile"].ToString();
                    hidCommunityGovernanceFile.Value = this.row["CommunityGovernanceFile"].ToString();
                    hidPartyOrganizationFile.Value = this.row["PartyOrganizationFile"].ToString();
                    // The same ids are parsed to long and kept in ViewState, which is where the
                    // GetEdit…FileList properties read them.
                    this.ViewState["CompanyOperatingYearFile"] = PublicFuction.CNullToInt64(this.row["CompanyOperatingYearFile"].ToString());
                    this.ViewState["CommunityGovernanceFile"] = PublicFuction.CNullToInt64(this.row["CommunityGovernanceFile"].ToString());
                    this.ViewState["PartyOrganizationFile"] = PublicFuction.CNullToInt64(this.row["PartyOrganizationFile"].ToString());

                    hidID.Value = this.row["ID"].ToString();

                    // The three detail tables are built only when the main record exists.
                    setData(id);
                }
            }
        }

        /// <summary>
        /// When isGet is true, colName must be a column of row, because the indexer throws
        /// ArgumentException for an unknown name. When isGet is true but row is null, the call
        /// falls through to the final return "".
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (this.row != null)
                {
                    return PublicFuction.CNullToStr(this.row[colName]);
                }
            }
            else
            {
                String str = "";

                if (isGet2)
                {
                    if (row2 != null)
                    {
                        // Checking the column first means an unknown name yields "" instead of
                        // throwing on the fallback row.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            str = PublicFuction.CNullToStr(row2[colName]);
                    }
                }

                return str;
            }

            return "";
        }


        /// <summary>
        /// 获取编辑时，表单 字段的值。 type( 1.INT类型 默认0, 2.decimal 类型 默认0.00)
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName, int type)
        {
            string str = "";
            // Any type other than 1 or 2 leaves the default as the empty string.
            if (type == 1)
            {
                str = "0";
            }
            else if (type == 2)
            {
                str = "0.00";
            }

            if (isGet)
            {
                if (this.row != null)
                {
                    // An empty stored value does not replace the default; only non-empty text is
                    // returned from row.
                    if (PublicFuction.CNullToStr(this.row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(this.row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            str = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return str;
        }

        /// <summary>
        /// 根据下标获取显示
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected string GetValueByIndex(string colName, int index)
        {
            if (isGet)
            {
                if (this.row != null)
                {
                    string str = PublicFuction.CNullToStr(this.row[colName]);
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        // Split keeps empty segments, so "a§§c" still has three parts and index 1
                        // returns "".
                        string[] strs = str.Split('§');
                        if (index < strs.Length)
                            return strs[index];
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Each get creates a new SystemFile and renders the read-only list for the attachment id
        /// stored in ViewState by Page_Load.
        /// </summary>
        public string GetEditCompanyOperatingYearFileList
        {
            get { return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState["CompanyOperatingYearFile"])); }
        }
        public string GetEditCommunityGovernanceFileList
        {
            get { return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState["CommunityGovernanceFile"])); }
        }
        public string GetEditPartyOrganizationFileList
        {
            get { return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState["PartyOrganizationFile"])); }
        }




        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        private long uploadFile(long FileID)
        {

            // For example, FileID 0 or -1 becomes a fresh id from getFileId, while 57 is reused so
            // new uploads join the existing attachment group.
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;

            BelleRia.Tools.FileUoload _fileUoload = new BelleRia.Tools.FileUoload();
            // Files are stored unencrypted under the public upload folder given as a path relative
            // to the site.
            _fileUoload.EncryptFlag = false;
            _fileUoload.SetSavePath = "\\upload\\file\\public\\";
            _fileUoload.Uoload(FileID);

            return FileID;
        }

        /// <summary>
        /// Builds one attachment record for SystemFile.Add. CreateUserID is fixed at 0 and the
        /// timestamp is a formatted string, not a DateTime.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            System.Collections.Hashtable ht1 = new System.Collections.Hashtable();
            ht1.Add("CreateUserID", 0);
            ht1.Add("FileID", fileId);
            ht1.Add("FileName", fileName);
            ht1.Add("URL", fileUrl);
            // Local server time in the fixed yyyy-MM-dd HH:mm:ss layout, such as 2000-01-31
            // 08:05:09.
            ht1.Add("DateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht1.Add("FileSize", fileLength);
            new SystemFile().Add(ht1);
        }


        /// <summary>
        /// 获取文件保存id
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            long FileID = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }

        /// <summary>
        /// 获取下拉列表框
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="name"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string html = "<select name=\"" + name + "\" id=\"" + name + "\" style='background: #ffffff; border: 1px solid #cccccc; border-radius: 3px; width: 194px; height: 30px;'>";
            bool isSelected = false;

            foreach (DataRow dr in dt.Rows)
            {
                // The match is exact and case-sensitive. With val "Manager", only an option whose
                // ParamValueName is exactly "Manager" gets selected.
                isSelected = val.Equals(dr["ParamValueName"].ToString());
                html += "<option value=\"" + dr["ParamValueName"] + "\" " + (isSelected ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }

            // The placeholder is appended last with value "0". It is marked selected only when the
            // markup built so far contains no "selected", so an empty or unmatched val selects it.
            html += "<option  " + (html.IndexOf("selected") >= 0 ? ""
                : " selected=\"selected\" ") + " value=\"0\">---请选择---</option>";

            html += "</select>";

            return html;
        }
        /// <summary>
        /// 查看时，翻译附件
        /// </summary>
        /// <returns></returns>
        public string GetEditPublicityFileList
        {
            get
            {
                if (isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2"))
                    return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState["PublicityFile"]));
                else
                    return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(this.ViewState["PublicityFile"]));
            }
        }
        /// <summary>
        /// The work, award and bad-record helpers parse a string id with CNullToInt64 and return
        /// the read-only list. setData calls them once per table row.
        /// </summary>
        public string GetEditWorkFileList(string WorkFileID)
        {
            return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(WorkFileID));
        }
        public string GetEditAwardFileList(string AwardFileID)
        {
            return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(AwardFileID));
        }
        public string GetEditBadFileList(string BadFileID)
        {
            return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(BadFileID));
        }

        /// <summary>
        /// Fills three placeholders in turn: work, award and bad records for record id. Each data
        /// row adds inputs named "&lt;n&gt;_Field" and three score inputs, System, Province and
        /// Norsalix, whose did attribute carries that row's ID. A closing total row then takes its
        /// sums from the first data row.
        /// </summary>
        protected void setData(string id)
        {
            //在职从业信用情况
            DataTable dt = creditInfoBll.GetCreditInfoWorkByMainId(id);
            // An empty result adds nothing, not even the total row.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Num restarts at 0 in each section and matches i. The first work row's fields are
                // therefore 0_WorkName, 0_WorkType and so on, keeping radio groups separate per
                // row.
                int Num = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    WorkPH.Controls.Add(new LiteralControl("<tr>"));
                    // HtmlText escapes the stored text, which is written both into the value
                    // attribute and between the textarea tags.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_WorkName' id = '" + Num + "_WorkName' value='" + HtmlText(dt.Rows[i]["WorkName"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["WorkName"]) + "</textarea></div></td>"));//项目名称
                    // Equals(1) on the boxed cell is true only when the column value is a boxed
                    // Int32 equal to 1. A DBNull, string or Int64 cell leaves every radio
                    // unchecked.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input id='" + Num + "_WorkType1' name='" + Num + "_WorkType' onclick='ChangeWorkLevel(" + Num + ", 1)' value='1' type='radio' class='chk' " + (dt.Rows[i]["WorkType"].Equals(1) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkType1'>标准编制</label><br />" +
                    "<input id='" + Num + "_WorkType2' name='" + Num + "_WorkType' onclick='ChangeWorkLevel(" + Num + ",2)' value='2' type='radio' class='chk' " + (dt.Rows[i]["WorkType"].Equals(2) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkType2'>课题研究</label><br />" +
                    "<input id='" + Num + "_WorkType3' name='" + Num + "_WorkType' onclick='ChangeWorkLevel(" + Num + ",3)' value='3' type='radio' class='chk' " + (dt.Rows[i]["WorkType"].Equals(3) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkType3'>发表文章和科技创新</label><br /></div></td>"));//类型
                    // The level cell depends on WorkType: 1 gives levels 1 to 6, 2 gives 7 to 9, 3
                    // gives 10 and 11. Any other value, including empty parsed to 0, emits no
                    // level cell, so that row has one column fewer.
                    switch (PublicFuction.CNullToInt(dt.Rows[i]["WorkType"]))
                    {
                        case 1:
                            WorkPH.Controls.Add(new LiteralControl("<td><div id='" + Num + "DivWorkLevel'>"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + Num + "_WorkLevel1' name='" + Num + "_WorkLevel' value='1' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(1) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel1'>国家级-企业主编</label><br />" +
                            "<input id='" + Num + "_WorkLevel2' name='" + Num + "_WorkLevel' value='2' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(2) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel2'>行业级-企业主编</label><br />" +
                            "<input id='" + Num + "_WorkLevel3' name='" + Num + "_WorkLevel' value='3' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(3) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel3'>地方级-企业主编</label><br />" +
                            "<input id='" + Num + "_WorkLevel4' name='" + Num + "_WorkLevel' value='4' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(4) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel4'>国家级-个人主编</label><br />" +
                            "<input id='" + Num + "_WorkLevel5' name='" + Num + "_WorkLevel' value='5' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(5) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel5'>行业级-个人主编</label><br />" +
                            "<input id='" + Num + "_WorkLevel6' name='" + Num + "_WorkLevel' value='6' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(6) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel6'>地方级-个人主编</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("</div></td>"));
                            break;
                        case 2:
                            WorkPH.Controls.Add(new LiteralControl("<td><div id='" + Num + "DivWorkLevel'>"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + Num + "_WorkLevel7' name='" + Num + "_WorkLevel' value='7' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(7) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel7'>国家级</label><br />" +
                            "<input id='" + Num + "_WorkLevel8' name='" + Num + "_WorkLevel' value='8' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(8) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel8'>行业级</label><br />" +
                            "<input id='" + Num + "_WorkLevel9' name='" + Num + "_WorkLevel' value='9' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(9) ? "checked='checked'" : "") + " /><label for='" + Num + "_WorkLevel9'>地方级</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("</div></td>"));
                            break;
                        case 3:
                            WorkPH.Controls.Add(new LiteralControl("<td><div id='" + Num + "DivWorkLevel'>"));
                            // Here the ids have no underscore (0WorkLevel10) while the name keeps
                            // "_WorkLevel". The label for attributes use the same ids, so the
                            // labels still bind.
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + Num + "WorkLevel10' name='" + Num + "_WorkLevel' value='10' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(10) ? "checked='checked'" : "") + " /><label for='" + Num + "WorkLevel10'>发表文章</label><br />" +
                            "<input id='" + Num + "WorkLevel11' name='" + Num + "_WorkLevel' value='11' type='radio' class='chk' " + (dt.Rows[i]["WorkLevel"].Equals(11) ? "checked='checked'" : "") + " /><label for='" + Num + "WorkLevel11'>科技创新</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("</div></td>"));
                            break;
                    }
                    WorkPH.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='" + Num + "_WorkAchievement' id='" + Num + "_WorkAchievement' value='" + HtmlText(dt.Rows[i]["WorkAchievement"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt.Rows[i]["WorkAchievement"]) + "</textarea></div></td>"));//工作成果
                    // CNullToDate renders the stored date as yyyy-MM-dd, and the WdatePicker
                    // script opens on focus using that same format.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + Num + "_WorkObtainDate' id='" + Num + "_WorkObtainDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["WorkObtainDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));//获奖时间
                    // This hidden input has only an id and no name, so it is not posted with the
                    // form. Its value is the raw WorkFile id.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + Num + "_hidWorkFile' value='" + dt.Rows[i]["WorkFile"] + "' />"));
                    WorkPH.Controls.Add(new LiteralControl(GetEditWorkFileList(dt.Rows[i]["WorkFile"].ToString())));//附件
                    WorkPH.Controls.Add(new LiteralControl("</div></td>"));//附件
                    // The System score shows Score1 exactly as stored, with no default. The
                    // Province and Norsalix scores pass through GetListValue, so blanks show 0.00,
                    // and their onchange handlers call the TotalSum_… scripts.
                    WorkPH.Controls.Add(new LiteralControl("<td class='System'><input class='LPTddd SystemScore' name='SystemWork' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_SystemWork' value='" + dt.Rows[i]["Score1_WorkLevel"] + "' ></td>"));
                    WorkPH.Controls.Add(new LiteralControl("<td class='Province'><input class='LPTddd ProvinceScore' name='ProvinceWork' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_ProvinceWork'  value='" + GetListValue(dt.Rows[i]["Score2_WorkLevel"].ToString()) + "' onchange='TotalSum_ProvinceWork()' ></td>"));
                    WorkPH.Controls.Add(new LiteralControl("<td class='Norsalix'><input class='LPTddd NorsalixScore' name='NorsalixWork' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_NorsalixWork'  value='" + GetListValue(dt.Rows[i]["Score3_WorkLevel"].ToString()) + "' onchange='TotalSum_NorsalixWork()' ></td>"));
                    WorkPH.Controls.Add(new LiteralControl("</tr>"));
                    Num++;
                }
                // The label states a cap of 9 points. The three sums come from the first row's
                // Score*_CreditWork columns, not from adding the rows here.
                WorkPH.Controls.Add(new LiteralControl("<tr>"));
                WorkPH.Controls.Add(new LiteralControl("<td colspan=6 style='text-align:center;font-weight:800;'>得分（上限9分）</td>"));
                WorkPH.Controls.Add(new LiteralControl("<td class='System'><input class='LPTddd SystemScore' name='Sum_SystemWork' id='Sum_SystemWork' value='" + dt.Rows[0]["Score1_CreditWork"] + "' ></td>"));
                WorkPH.Controls.Add(new LiteralControl("<td class='Province'><input class='LPTddd SystemScore' name='Sum_ProvinceWork' id='Sum_ProvinceWork' value='" + GetListValue(dt.Rows[0]["Score2_CreditWork"].ToString()) + "' ></td>"));
                WorkPH.Controls.Add(new LiteralControl("<td class='Norsalix'><input class='LPTddd SystemScore' name='Sum_NorsalixWork' id='Sum_NorsalixWork' value='" + GetListValue(dt.Rows[0]["Score3_CreditWork"].ToString()) + "' ></td>"));
                WorkPH.Controls.Add(new LiteralControl("</tr>"));
            }

            //个人获奖情况
            dt = creditInfoBll.GetCreditInfoAwardByMainId(id);
            if (dt != null && dt.Rows.Count > 0)
            {
                int Num = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    AwardPH.Controls.Add(new LiteralControl("<tr>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_AwardName' id = '" + Num + "_AwardName' value='" + HtmlText(dt.Rows[i]["AwardName"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["AwardName"]) + "</textarea></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_AwardParty' id = '" + Num + "_AwardParty' value='" + HtmlText(dt.Rows[i]["AwardParty"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["AwardParty"]) + "</textarea></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_AwardType' id = '" + Num + "_AwardType' value='" + HtmlText(dt.Rows[i]["AwardType"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["AwardType"]) + "</textarea></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div>"));
                    // The award levels 1 to 6 are always rendered, unlike the work levels, which
                    // depend on the type.
                    AwardPH.Controls.Add(new LiteralControl("<input id='" + Num + "_AwardLevel1' name='" + Num + "_AwardLevel' value='1' type='radio' class='chk' " + (dt.Rows[i]["AwardLevel"].Equals(1) ? "checked='checked'" : "") + " /><label for='" + Num + "_AwardLevel1'>国家级</label><br />" +
                    "<input id='" + Num + "_AwardLevel2' name='" + Num + "_AwardLevel' value='2' type='radio' class='chk' " + (dt.Rows[i]["AwardLevel"].Equals(2) ? "checked='checked'" : "") + " /><label for='" + Num + "_AwardLevel2'>省级</label><br />" +
                    "<input id='" + Num + "_AwardLevel3' name='" + Num + "_AwardLevel' value='3' type='radio' class='chk' " + (dt.Rows[i]["AwardLevel"].Equals(3) ? "checked='checked'" : "") + " /><label for='" + Num + "_AwardLevel3'>市级</label><br />" +
                    "<input id='" + Num + "_AwardLevel4' name='" + Num + "_AwardLevel' value='4' type='radio' class='chk' " + (dt.Rows[i]["AwardLevel"].Equals(4) ? "checked='checked'" : "") + " /><label for='" + Num + "_AwardLevel4'>国家级-社会组织</label><br />" +
                    "<input id='" + Num + "_AwardLevel5' name='" + Num + "_AwardLevel' value='5' type='radio' class='chk' " + (dt.Rows[i]["AwardLevel"].Equals(5) ? "checked='checked'" : "") + " /><label for='" + Num + "_AwardLevel5'>省级-社会组织</label><br />" +
                    "<input id='" + Num + "_AwardLevel6' name='" + Num + "_AwardLevel' value='6' type='radio' class='chk' " + (dt.Rows[i]["AwardLevel"].Equals(6) ? "checked='checked'" : "") + " /><label for='" + Num + "_AwardLevel6'>市级-社会组织</label><br />"));
                    AwardPH.Controls.Add(new LiteralControl("</div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + Num + "_AwardDate' id='" + Num + "_AwardDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["AwardDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + Num + "_hidAwardFile' value='" + dt.Rows[i]["AwardFile"] + "' />"));
                    AwardPH.Controls.Add(new LiteralControl(GetEditAwardFileList(dt.Rows[i]["AwardFile"].ToString())));
                    AwardPH.Controls.Add(new LiteralControl("</div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td class='System'><input class='LPTddd SystemScore' name='SystemAward' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_SystemAward' value='" + dt.Rows[i]["Score1_AwardLevel"] + "' ></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td class='Province'><input class='LPTddd ProvinceScore' name='ProvinceAward' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_ProvinceAward' value='" + GetListValue(dt.Rows[i]["Score2_AwardLevel"].ToString()) + "' onchange='TotalSum_ProvinceAward()' ></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td class='Norsalix'><input class='LPTddd NorsalixScore' name='NorsalixAward' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_NorsalixAward' value='" + GetListValue(dt.Rows[i]["Score3_AwardLevel"].ToString()) + "' onchange='TotalSum_NorsalixAward()' ></td>"));
                    AwardPH.Controls.Add(new LiteralControl("</tr>"));
                    Num++;
                }
                AwardPH.Controls.Add(new LiteralControl("<tr>"));
                // A colspan of 6 covers the six data columns before the three score columns.
                AwardPH.Controls.Add(new LiteralControl("<td colspan=6 style='text-align:center;font-weight:800;'>得分（上限9分）</td>"));
                AwardPH.Controls.Add(new LiteralControl("<td class='System'><input class='LPTddd SystemScore' name='Sum_SystemAward' id='Sum_SystemAward' value='" + dt.Rows[0]["Score1_CreditAward"] + "' ></td>"));
                AwardPH.Controls.Add(new LiteralControl("<td class='Province'><input class='LPTddd SystemScore' name='Sum_ProvinceAward' id='Sum_ProvinceAward' value='" + GetListValue(dt.Rows[0]["Score2_CreditAward"].ToString()) + "' ></td>"));
                AwardPH.Controls.Add(new LiteralControl("<td class='Norsalix'><input class='LPTddd SystemScore' name='Sum_NorsalixAward' id='Sum_NorsalixAward' value='" + GetListValue(dt.Rows[0]["Score3_CreditAward"].ToString()) + "' ></td>"));
                AwardPH.Controls.Add(new LiteralControl("</tr>"));
            }

            //不良行为记录
            dt = creditInfoBll.GetBadCreditByMainId(id);
            if (dt != null && dt.Rows.Count > 0)
            {
                int Num = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BadPH.Controls.Add(new LiteralControl("<tr>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_BadName' id = '" + Num + "_BadName' value='" + HtmlText(dt.Rows[i]["BadName"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["BadName"]) + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_BadBehavior' id = '" + Num + "_BadBehavior' value='" + HtmlText(dt.Rows[i]["BadBehavior"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["BadBehavior"]) + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_BadBehaviorType' id = '" + Num + "_BadBehaviorType' value='" + HtmlText(dt.Rows[i]["BadBehaviorType"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["BadBehaviorType"]) + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + Num + "_BadHandlingAuthority' id = '" + Num + "_BadHandlingAuthority' value='" + HtmlText(dt.Rows[i]["BadHandlingAuthority"]) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HtmlText(dt.Rows[i]["BadHandlingAuthority"]) + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + Num + "_BadProcessingDate' id='" + Num + "_BadProcessingDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["BadProcessingDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + Num + "_BadProcessingValidityPeriod' id='" + Num + "_BadProcessingValidityPeriod' value='" + PublicFuction.CNullToDate(dt.Rows[i]["BadProcessingValidityPeriod"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));
                    // The deduction is a plain encoded text input with no default, unlike the
                    // scores.
                    BadPH.Controls.Add(new LiteralControl("<td><div><input type='input' name = '" + Num + "_BadDeduction' id = '" + Num + "_BadDeduction' value='" + HtmlText(dt.Rows[i]["BadDeduction"]) + "' style='width:98%;height:25px;line-height:18px;border:1px solid rgb(204, 204, 204);' ></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + Num + "_hidBadFile' value='" + dt.Rows[i]["BadFile"] + "' />"));
                    BadPH.Controls.Add(new LiteralControl(GetEditBadFileList(dt.Rows[i]["BadFile"].ToString())));
                    BadPH.Controls.Add(new LiteralControl("</div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td class='System'><input class='LPTddd SystemScore' name='SystemBad' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_SystemBad' value='" + dt.Rows[i]["Score1_Bad"] + "' ></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td class='Province'><input class='LPTddd ProvinceScore' name='ProvinceBad' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_ProvinceBad' value='" + GetListValue(dt.Rows[i]["Score2_Bad"].ToString()) + "' onchange='TotalSum_ProvinceBad()' ></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td class='Norsalix'><input class='LPTddd NorsalixScore' name='NorsalixBad' did='" + dt.Rows[i]["ID"] + "' id='" + Num + "_NorsalixBad' value='" + GetListValue(dt.Rows[i]["Score3_Bad"].ToString()) + "' onchange='TotalSum_NorsalixBad()' ></td>"));
                    BadPH.Controls.Add(new LiteralControl("</tr>"));
                    Num++;
                }
                BadPH.Controls.Add(new LiteralControl("<tr>"));
                BadPH.Controls.Add(new LiteralControl("<td colspan=8 style='text-align:center;font-weight:800;'>得分（上限9分）</td>"));
                // This System total has no value attribute, so it renders empty, while the
                // Province and Norsalix totals read the first row's Score*_CreditBadCredit
                // columns.
                BadPH.Controls.Add(new LiteralControl("<td class='System'><input class='LPTddd SystemScore' name='Sum_SystemBad' id='Sum_SystemBad' ></td>"));
                BadPH.Controls.Add(new LiteralControl("<td class='Province'><input class='LPTddd SystemScore' name='Sum_ProvinceBad' id='Sum_ProvinceBad' value='" + GetListValue(dt.Rows[0]["Score2_CreditBadCredit"].ToString()) + "' ></td>"));
                BadPH.Controls.Add(new LiteralControl("<td class='Norsalix'><input class='LPTddd SystemScore' name='Sum_NorsalixBad' id='Sum_NorsalixBad' value='" + GetListValue(dt.Rows[0]["Score3_CreditBadCredit"].ToString()) + "' ></td>"));
                BadPH.Controls.Add(new LiteralControl("</tr>"));
            }
        }

        /// <summary>
        /// Supplies the display default for score cells. "" or "  " becomes "0.00", while "3.5" is
        /// returned unchanged, without parsing or reformatting.
        /// </summary>
        public string GetListValue(string data)
        {
            //默认值0.00
            string value = "0.00";
            if (!string.IsNullOrWhiteSpace(data))
                value = data;

            return value;
        }

        /// <summary>
        /// Convert.ToString turns null and DBNull into "", and HtmlEncode escapes markup characters
        /// so stored text cannot break the generated tags or attributes.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }
    }
}
