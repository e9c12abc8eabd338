/*
 * Serves a page for copying students into another training term. On the first load it fills a
 * category list and a term list. The client then calls CopyTo through AjaxPro with the target term
 * and the chosen student IDs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RegisterManager.Training;
using BelleRia.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Microsoft.JScript;

/// <summary>
/// 学员复制到
/// </summary>
namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class StudentCopyTo : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlSelect sltTrainingCate;
        protected System.Web.UI.HtmlControls.HtmlSelect selTerm;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StudentCopyTo));
            // Lists are bound only on the first request, so postbacks keep the user's selections.
            if (!IsPostBack)
            {
                BindCate();
            }
        }

        private void BindCate()
        {
            global::RegisterManager.Training.Category bll = new global::RegisterManager.Training.Category();

            DataTable dt = bll.GetAllCategory();
            sltTrainingCate.DataSource = dt;
            sltTrainingCate.DataTextField = "TrainingName";
            sltTrainingCate.DataValueField = "ID";
            sltTrainingCate.DataBind();


            global::RegisterManager.Training.Term tm = new global::RegisterManager.Training.Term();
            // Loads terms for the category selected after binding, which is the first one listed.
            DataSet ds = tm.GetTermByCateID(sltTrainingCate.Value);
            if (ds.Tables.Count > 0)
            {
                selTerm.DataSource = ds.Tables[0];
                selTerm.DataTextField = "TermName";
                selTerm.DataValueField = "ID";
                selTerm.DataBind();

                // When there are at least two terms, the second entry is preselected.
                if (ds.Tables[0].Rows.Count >= 2)
                {
                    selTerm.SelectedIndex = 1;
                }
            }
        }

        //复制学员
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string CopyTo(long toTermID, string ids, long userID)
        {
            // The userID argument is always replaced by the UserID held in the session. When the
            // session has no user, CNullToInt64 supplies the value.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            TermStudent bll = new TermStudent();

            ReturnCode rc = bll.StudentCopy(toTermID, ids, userID);

            // The ReturnCode is sent as JSON, then escaped with JScript escape, so the client must
            // unescape it before parsing.
            return GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }



    }
}
