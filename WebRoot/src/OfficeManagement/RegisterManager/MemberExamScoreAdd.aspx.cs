/*
 * Adds or edits exam scores for training-class members, guarded by the permissions of menu 106040.
 * Without an ID in the query string the page is in add mode: Save parses a comma-separated member
 * list into an array and passes it to InsertMore. With an ID, the page loads that score and locks
 * the class and member fields, and Save updates that one record. Button visibility on load and
 * Save itself both check Authorization for the same menu, so a hidden button is matched by a
 * server-side refusal.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia.Base;


namespace WebRoot.OfficeManagement.RegisterManager
{
    public class MemberExamScoreAdd : BasePage 
    {
        private const string MenuID = "106040";

        protected HtmlForm form1;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnBack;
        protected HtmlInputHidden hidTrainClassID;
        protected HtmlInputText txtTrainingClassName;
        protected HtmlImage imgClass;
        protected HtmlInputHidden hidMemberId;
        protected HtmlInputText txtMembers;
        protected HtmlImage imgStudent;
        protected HtmlInputText txtExamName;
        protected HtmlInputText txtExamScore;
        protected HtmlInputText txtExamDate;
        protected HtmlTextArea txtRemark;

        /// <summary>
        /// One data-access object, used by both the load code and the Ajax methods of this page
        /// instance.
        /// </summary>
        private RegisterManagerLib.MemberExamScore bllMExamScore = new RegisterManagerLib.MemberExamScore();
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberExamScoreAdd));//注册Ajax
            
            if (!IsPostBack)
            {
                BelleRia.Base.Authorization auth = new BelleRia.Base.Authorization(MenuID);

                // An empty or missing ID means add mode; the exam date defaults to today's short
                // date string.
                if (string.IsNullOrEmpty(Request.QueryString["ID"]))
                {
                    this.btnSave.Visible = auth.Add;
                    this.txtExamDate.Value = System.DateTime.Now.ToShortDateString();
                }
                else
                {
                    this.btnSave.Visible = auth.Modify;
                    FillDataToCtrl();
                }
            }
        }

        private void FillDataToCtrl()
        {
            // Class and member cannot be changed when editing: the picker images are hidden and
            // the text boxes disabled.
            this.imgClass.Visible = false;
            this.imgStudent.Visible = false;
            this.txtMembers.Disabled = true;
            this.txtTrainingClassName.Disabled = true;

            long id;
            // An unparsable ID becomes 0, and an empty result leaves the form blank rather than
            // throwing.
            long.TryParse(Request.QueryString["ID"], out id);
            DataTable table = bllMExamScore.Query(" and a.ID=" + id);
            if (table.Rows.Count == 0) return;
            this.hidTrainClassID.Value = table.Rows[0]["TrainingClassID"].ToString();
            this.txtTrainingClassName.Value = table.Rows[0]["TrainingClassName"].ToString();
            this.hidMemberId.Value = table.Rows[0]["MemberID"].ToString();
            this.txtMembers.Value = table.Rows[0]["MemberName"].ToString();
            this.txtExamScore.Value = table.Rows[0]["ExamScore"].ToString();
            this.txtExamName.Value = table.Rows[0]["ExamName"].ToString();
            this.txtExamDate.Value = PublicFuction.CNullToDate(table.Rows[0]["ExamDate"], "yyyy-MM-dd");
            this.txtRemark.Value = table.Rows[0]["Remark"].ToString();
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string ID, string TrainingClassID, string MemberID, string ExamName, string ExamScore, string ExamDate, string UserID, string Remark)
        {
            // The UserID argument is ignored and replaced by the session user; the attribute's
            // session setting makes Session available here.
            UserID = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            BelleRia.Base.ReturnCode Rc = new ReturnCode();
            BelleRia.Base.Authorization auth = new BelleRia.Base.Authorization(MenuID);
            // "0" or empty selects insert; anything else selects update. Each path rechecks its
            // own permission and returns "-1#" plus a message when denied, and every other result
            // is "Code#Summary".
            if (ID=="0"|| string.IsNullOrEmpty(ID))
            {
                if (!auth.Add) return "-1#没有操作权限";
                Rc = bllMExamScore.InsertMore(TrainingClassID, GetMemberIDCollection(MemberID), ExamName, ExamScore, ExamDate, UserID, Remark);
            }
            else
            {
                if (!auth.Modify) return "-1#没有操作权限";
                Rc = bllMExamScore.Update(ID,TrainingClassID, MemberID, ExamName, ExamScore, ExamDate, UserID, Remark);
            }

            return Rc.Code + "#" + Rc.Summary;
        }

        [AjaxPro.AjaxMethod()]
        public bool ExamNameExist(string examName,string trainingClassID)
        {
            return bllMExamScore.ExamNameExist(examName, trainingClassID);
        }

        /// <summary>
        /// Splits on commas, keeps only entries that parse as long, and shrinks the array to the
        /// count kept. For example, "12,,abc,7" gives [12, 7], and "" gives an empty array.
        /// </summary>
        private long[] GetMemberIDCollection(string MemberIDs)
        {
            string[] ids = MemberIDs.Split(new char[] { ',' });
            long[] ColIDs = new long[ids.Length];
            int j = 0;
            foreach (string id in ids)
            {
                long newID = 0;
                if (long.TryParse(id, out newID))
                {
                    ColIDs[j] = newID;
                    j++;
                }
            }
            Array.Resize(ref ColIDs, j);
            return ColIDs;
        }
    }
}
