/*
 * Shows, edits and saves one training category and its list of exams. A request without a "method"
 * form field is an ordinary page load: with an "id" query string it loads the category row and its
 * exams into the inputs, looks up teacher names from the stored ID list, and builds the exam table
 * rows as HTML in strBuilder. A post with method "delExam" answers, as JSON, whether an exam can
 * be removed. Any other method value calls Save, which packs the posted exams into an XML string,
 * hands everything to the Category object and writes its result code and summary back as JSON.
 * Both the save button and the save post depend on the Modify permission for MenuID.
 */
namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using Newtonsoft.Json;
    using global::RegisterManager.Training;
    using RegisterManagerLib;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class CategoryAdd : BasePage
    {
        protected HtmlInputHidden txtID;
        protected HtmlInputText txtTrainingCode;
        protected HtmlInputText txtTrainingName;
        protected HtmlInputText txtTrainingFullName;
        protected HtmlInputText txtTrainingEnterprise;
        protected HtmlInputText txtCertificatelength;
        protected HtmlInputText txtCertificatePrefix;
        protected HtmlInputText txtCertificateName;
        protected HtmlInputText txtCertificateNameSecond;
        protected HtmlInputText txtFileCard;
        protected HtmlInputText txtTeacher;
        protected HtmlInputText txtTeacherID;
        protected HtmlInputText txtAMSignInTime;
        protected HtmlInputText txtAMSignOffTime;
        protected HtmlInputText txtPMSignInTime;
        protected HtmlInputText txtPMSignOffTime;
        protected HtmlInputText txtNightSignInTime;
        protected HtmlInputText txtNightSignOffTime;
        /// <summary>
        /// Holds the HTML rows of the exam table, built during a load with an id; it stays empty
        /// for a new category and for the JSON posts.
        /// </summary>
        protected StringBuilder strBuilder = new StringBuilder();
        private Category bll = new Category();
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnBack;
        protected HtmlForm form1;
        /// <summary>
        /// Passed to Authorization, whose Modify flag decides both whether the save button shows
        /// and whether a save post is accepted.
        /// </summary>
        private string MenuID = "10601505";

        protected void Page_Load(object sender, EventArgs e)
        {
            string strMethod = base.Request.Form["method"];
            string s = base.Request.QueryString["id"];
            Authorization authorization = new Authorization(this.MenuID);
            // Hiding the button only changes the rendered page, so the save branch further down
            // checks Modify again before calling Save.
            this.btnSave.Visible = authorization.Modify;
            if (string.IsNullOrEmpty(strMethod))
            {
                if (!string.IsNullOrEmpty(s))
                {
                    this.txtID.Value = s;
                    // An existing category's code is shown but cannot be edited.
                    this.txtTrainingCode.Disabled = true;
                    DataTable categoryByID = this.bll.GetCategoryByID(s);
                    DataTable examsByCateID = this.bll.GetExamsByCateID(s);
                    DataRow row = categoryByID.Rows[0];
                    this.txtCertificatelength.Value = PublicFuction.CNullToStr(row["Certificatelength"]);
                    this.txtTrainingCode.Value = PublicFuction.CNullToStr(row["TrainingCode"]);
                    this.txtTrainingName.Value = PublicFuction.CNullToStr(row["TrainingName"]);
                    this.txtTrainingFullName.Value = PublicFuction.CNullToStr(row["TrainingFullName"]);
                    this.txtTrainingEnterprise.Value = PublicFuction.CNullToStr(row["TrainingEnterprise"]);
                    this.txtCertificatePrefix.Value = PublicFuction.CNullToStr(row["CertificatePrefix"]);
                    this.txtCertificateName.Value = PublicFuction.CNullToStr(row["CertificateName"]);
                    this.txtCertificateNameSecond.Value = PublicFuction.CNullToStr(row["CertificateNameSecond"]);
                    this.txtFileCard.Value = PublicFuction.CNullToStr(row["FileCard"]);
                    string strTeacherIDs = PublicFuction.CNullToStr(row["TeacherIDS"]);
                    this.txtTeacherID.Value = strTeacherIDs;
                    // Sign times are shown as hours and minutes only, for example 08:30.
                    this.txtAMSignInTime.Value = PublicFuction.CNullToDate(row["AMSignInTime"], "HH:mm");
                    this.txtAMSignOffTime.Value = PublicFuction.CNullToDate(row["AMSignOffTime"], "HH:mm");
                    this.txtPMSignInTime.Value = PublicFuction.CNullToDate(row["PMSignInTime"], "HH:mm");
                    this.txtPMSignOffTime.Value = PublicFuction.CNullToDate(row["PMSignOffTime"], "HH:mm");
                    this.txtNightSignInTime.Value = PublicFuction.CNullToDate(row["NightSignInTime"], "HH:mm");
                    this.txtNightSignOffTime.Value = PublicFuction.CNullToDate(row["NightSignOffTime"], "HH:mm");
                    List<string> teacherIds = new List<string>();
                    // Each comma-separated entry is trimmed and kept only if it parses as a long,
                    // so "12, 7,abc" becomes the list 12 and 7, and only integers are joined into
                    // the condition string below.
                    if (!string.IsNullOrEmpty(strTeacherIDs))
                    {
                        foreach (string teacherId in strTeacherIDs.Split(','))
                        {
                            long value;
                            if (long.TryParse(teacherId.Trim(), out value))
                            {
                                teacherIds.Add(value.ToString());
                            }
                        }
                    }
                    if (teacherIds.Count > 0)
                    {
                        // The names found are joined with commas and the trailing comma is
                        // trimmed, so two matches give "A,B"; their order follows the query
                        // result, not the order of the stored IDs.
                        DataTable teachers = new SystemUsers().findDocCondition(" and A.UserID in (" + string.Join(",", teacherIds.ToArray()) + ")");
                        if (((teachers != null) && (teachers.Rows != null)) && (teachers.Rows.Count > 0))
                        {
                            StringBuilder builder = new StringBuilder();
                            foreach (DataRow teacherRow in teachers.Rows)
                            {
                                builder.Append(PublicFuction.CNullToStr(teacherRow["UserName"]) + ",");
                            }
                            this.txtTeacher.Value = builder.ToString().TrimEnd(new char[] { ',' });
                        }
                    }
                    this.txtID.Value = s;
                    // Row counter used only to stripe the table: the second, fourth and later
                    // even-numbered rows get the RowMeta class.
                    int num = 0;
                    if ((examsByCateID != null) && (categoryByID.Rows != null))
                    {
                        foreach (DataRow examRow in examsByCateID.Rows)
                        {
                            // ExamKind 1 marks the first option as selected; any other value,
                            // including a null converted by CNullToInt, marks the second.
                            bool flag = PublicFuction.CNullToInt(examRow["ExamKind"]) == 1;
                            // Exam code and name are attribute-encoded before insertion; hours and
                            // the exam ID go in as converted text, and the ID rides in a hidden
                            // input so the client can send it back when saving or deleting.
                            this.strBuilder.AppendFormat("<tr class='{6}'><td><input type='text' name='txtExamCode' value='{0}' disabled='true'/></td><td><input type='text' name='txtExamName' class='ExamName' value='{1}'/></td><td><select name='selExamKind'><option value='1' {2}>考试</option><option value='2' {3}>考核</option></select></td><td><input type='text' name='txtHours' value='{4}'/></td><td><a href='#' onclick='CategoryAdd.DelExam(this);return false;'>删除</a><input type='hidden' name='hidExamID' value='{5}' /></td></tr>", new object[] { HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(examRow["ExamCode"])), HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(examRow["ExamName"])), flag ? "selected='selected'" : "", flag ? "" : "selected='selected'", PublicFuction.CNullToStr(examRow["StudyHours"]), PublicFuction.CNullToStr(examRow["ID"]), (num % 2 == 1) ? "RowMeta" : "" });
                            num++;
                        }
                    }
                }
            }
            else if (strMethod == "delExam")
            {
                ExamScore score = new ExamScore();
                string examID = base.Request.Form["examId"];
                // Defaults to 1 (deletable) when no exam ID is posted; an existing exam becomes 0
                // as soon as any score is recorded for it.
                int canDelete = 1;
                if (!string.IsNullOrEmpty(examID))
                {
                    canDelete = score.ExistsScoreByExamID(examID) ? 0 : 1;
                }
                base.Response.Clear();
                // The response is cleared first and ended afterwards so the JSON is the whole
                // body, with no page markup around it.
                base.Response.Write(JsonConvert.SerializeObject(new gr<int>(canDelete)));
                base.Response.End();
            }
            else
            {
                // A save post without Modify permission is refused by throwing, whatever the page
                // showed.
                if (!authorization.Modify)
                    throw new UnauthorizedAccessException();
                this.Save(s);
            }
        }

        /// <summary>
        /// Reads the posted category fields, turns the exam list into XML, saves through the
        /// Category object and replies with its code and summary as JSON.
        /// </summary>
        protected void Save(string id)
        {
            string strCode = base.Request.Form["tCode"];
            string strName = base.Request.Form["tName"];
            string strFullName = base.Request.Form["tFullName"];
            string strEnterprise = base.Request.Form["tEnterprise"];
            string strCertificateName = base.Request.Form["tCName"];
            string strCertificateNameSecond = base.Request.Form["tCName2"];
            string length = base.Request.Form["tCLength"];
            string strPrefix = base.Request.Form["tCPrefix"];
            string strTeachIDs = base.Request.Form["tTeancherIds"];
            // Trim is called straight on the posted value, so the tFileCard field must be present
            // in the form.
            string s = base.Request.Form["tFileCard"].Trim();
            // The saving user is taken from the session, so a UserID entry must exist there.
            string userID = base.Session["UserID"].ToString();
            SignTime signTime = new SignTime {
                taMSignInTime = base.Request.Form["taMSignInTime"],
                taMSignOffTime = base.Request.Form["taMSignOffTime"],
                tpMSignInTime = base.Request.Form["tpMSignInTime"],
                tpMSignOffTime = base.Request.Form["tpMSignOffTime"],
                tnightSignInTime = base.Request.Form["tnightSignInTime"],
                tnightSignOffTime = base.Request.Form["tnightSignOffTime"]
            };
            // Exams arrive as records separated by '|', each with '#'-separated fields in the
            // order code, name, study hours, ID, kind.
            string examStr = base.Request.Form["examStr"];
            // With no exams posted, the XML is just the declaration followed by an empty root
            // element.
            StringBuilder builder = new StringBuilder("<?xml version=\"1.0\"  encoding=\"gbk\"?><root>");
            if (!string.IsNullOrEmpty(examStr))
            {
                foreach (string exam in examStr.Split(new char[] { '|' }))
                {
                    // Each record needs at least five fields; for example "E01#Safety#8#0#1"
                    // becomes an item with ID "0", ExamCode "E01", ExamName "Safety", ExamKind "1"
                    // and StudyHours "8".
                    string[] strArray = exam.Split(new char[] { '#' });
                    builder.Append("<item ");
                    // SecurityElement.Escape turns characters such as quotes, ampersands and angle
                    // brackets into XML entities so posted text cannot break the attribute.
                    builder.AppendFormat("ID=\"{0}\"", System.Security.SecurityElement.Escape(strArray[3]));
                    builder.AppendFormat(" ExamCode=\"{0}\"", System.Security.SecurityElement.Escape(strArray[0]));
                    builder.AppendFormat(" ExamName=\"{0}\"", System.Security.SecurityElement.Escape(strArray[1]));
                    builder.AppendFormat(" ExamKind=\"{0}\"", System.Security.SecurityElement.Escape(strArray[4]));
                    builder.AppendFormat(" StudyHours=\"{0}\"", System.Security.SecurityElement.Escape(strArray[2]));
                    builder.Append("></item>");
                }
            }
            builder.Append("</root>");
            // The category ID comes from the query string, while certificate length and user ID
            // are converted to numbers by the PublicFuction helpers before the call.
            ReturnCode code = this.bll.CategorySave(PublicFuction.CNullToInt64(id), strCode, strName, strFullName, strEnterprise, strCertificateName, strCertificateNameSecond, strPrefix, PublicFuction.CNullToInt(length), s, PublicFuction.CNullToInt64(userID), strTeachIDs, builder.ToString(), signTime);
            base.Response.Clear();
            // Only the code and summary of the ReturnCode are sent back to the client.
            base.Response.Write(JsonConvert.SerializeObject(new gi<int, string>(code.Code, code.Summary)));
            base.Response.End();
        }
    }
}
