/*
 * Edits or creates one student attendance record: sign date, sign-in time and sign-in status. On
 * first load, a positive id in the query string switches to edit mode. The form is then filled
 * from the stored record, and the save button is shown only with the Modify right; otherwise it is
 * shown only with the Add right. Save is called from client script and checks the same rights
 * again on the server. It then updates or inserts through the StudentAttendance business object
 * and returns an escaped "code#summary" string.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;
using BelleRia.Base;
using Microsoft.JScript;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class StudentAttendanceAdd : BasePage
    {
        #region Parameter

        /// <summary>
        /// Passed to Authorization in both Page_Load and Save, so the page and the save method
        /// check the same rights.
        /// </summary>
        private string MenuID = "10602520";//菜单列表中的ID

        private RegisterManagerLib.StudentAttendance bllStudentAttendance =
            new RegisterManagerLib.StudentAttendance();

        #endregion
        #region Method && Event

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StudentAttendanceAdd));

            // Filling only on the first load keeps postbacks from overwriting what the user typed.
            if (!IsPostBack)
            {
                InitControl();

                long Id = 0;
                // If the value is absent or not a number, TryParse leaves Id at 0, so the page
                // opens in add mode.
                long.TryParse(Request.QueryString["id"], out Id);
                BelleRia.Base.Authorization menu =
                    new BelleRia.Base.Authorization(MenuID);
                if (Id > 0)
                {
                    btnSave.Visible = menu.Modify;

                    InitData(Id);
                }
                else
                {
                    btnSave.Visible = menu.Add;
                }
            }
        }

        private void InitControl()
        {
        }

        private void InitData(long id)
        {
            // The id is appended as a filter, and the fields below read only the first returned
            // row.
            DataTable dt = bllStudentAttendance.GetByQuery(1, 0, " and a.Id=" + id, "");
            txtSignDate.Value = BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["SignDate"], "yyyy-MM-dd");
            txtSignInTime.Value = BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["SignInTime"], "yyyy-MM-dd HH:mm");

            txtMemberName.Value = dt.Rows[0]["MemberName"].ToString();
            txtStudentID.Value = dt.Rows[0]["StudentID"].ToString();
            txtTrainingClassName.Value = dt.Rows[0]["TrainingClassName"].ToString();
            txtTrainingClassRommName.Value = dt.Rows[0]["ClassRoomName"].ToString();
            // Status 1, 2 or 3 checks exactly one radio button; any other value leaves all three
            // unchecked.
            rdoSignInStatus_1.Checked = dt.Rows[0]["SignInStatus"].ToString() == "1";
            rdoSignInStatus_2.Checked = dt.Rows[0]["SignInStatus"].ToString() == "2";
            rdoSignInStatus_3.Checked = dt.Rows[0]["SignInStatus"].ToString() == "3";

            // Shows the study period name, then the normal sign-in time as HH:mm, e.g. a name
            // followed by " 08:30".
            lblClassRoomSignInDate.InnerText = dt.Rows[0]["StudyDatePartName"].ToString() + " " + 
                BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["NormalSignInTime"], "HH:mm");
        }
        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="memberClassPermitID"></param>
        /// <param name="signDate"></param>
        /// <param name="signInTime"></param>
        /// <param name="signInStatus"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(long id, long memberClassPermitID, string signDate, string signInTime, byte signInStatus)
        {
            Hashtable ht = new Hashtable();
            BelleRia.Base.ReturnCode rc = new ReturnCode();
            BelleRia.Base.Authorization menu = new BelleRia.Base.Authorization(MenuID);
            ht.Add("SignDate", signDate);
            ht.Add("SignInTime", signInTime);
            ht.Add("SignInStatus", signInStatus);
            if (id > 0)
            {
                // The right is checked again here because this method can be called without using
                // the page's button.
                if (!menu.Modify) throw new UnauthorizedAccessException();
                rc = bllStudentAttendance.Update(ht, id);
            }
            else
            {
                if (!menu.Add) throw new UnauthorizedAccessException();
                // MemberClassPermitID is sent only when inserting; an update leaves the stored
                // link unchanged.
                ht.Add("MemberClassPermitID", memberClassPermitID);
                rc = bllStudentAttendance.Insert(ht, out id);
            }
            // Code 1 with summary "ok" gives "1#ok", which JScript escape then percent-encodes,
            // including any non-ASCII summary text.
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }

        #endregion
    }
}
