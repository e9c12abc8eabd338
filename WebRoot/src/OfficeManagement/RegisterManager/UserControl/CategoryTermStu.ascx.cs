/*
* 功能说明：培训班/期数选择
* */

using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia.Base;
using RegisterManager.Training;

namespace WebRoot.OfficeManagement.RegisterManager.UserControl
{
    /// <summary>
    /// Category and term selector that can also act as an AJAX endpoint returning a term select for
    /// a cateId; IsTeacher narrows the category list to the categories linked to the current user.
    /// </summary>
    public class CategoryTermStu : System.Web.UI.UserControl
    {
        protected System.Data.DataTable cTable = null;
        protected System.Data.DataTable cTable2 = null;
        private string iPath;
        private bool isChecked = false;
        private bool isStudentInput = true;
        /// <summary>
        /// Must be set before Page_Load runs, since it is read only there.
        /// </summary>
        public bool IsTeacher = false; //增加可能报名展示，该展示记录在教师账户的TeacherIDS字段
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string cateId = Request.QueryString["cateId"];
            string notajax = Request.QueryString["notajax"];
            Term term = new Term();
            if (!string.IsNullOrEmpty(cateId) && string.IsNullOrEmpty(notajax))
            {
                DataSet ds = term.GetTermByCateID(cateId);
                StringBuilder sb = new StringBuilder("<select id='selTerm' name='selTerm'>");
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", PublicFuction.CNullToStr(dr["ID"]), PublicFuction.CNullToStr(dr["TermName"]) + "(" + dr["TermNameFront"] + ")");
                }
                sb.Append("</select>");
                Response.Clear();
                Response.Write(sb.ToString());
                // Ends the request, so the category tables below are built only for non-AJAX
                // requests.
                Response.End();
            }
            
            Category cate = new Category();
            if (IsTeacher)
            {
                int count = 0;
                // Wraps TeacherIDS and the user ID in commas so only whole list entries match;
                // e.g. TeacherIDS "3,15" becomes ",3,15,", which matches ",15," but not ",5,". The
                // user ID has its quotes doubled, and up to 1000 rows are requested.
                DataTable dt = cate.GetByQuery(1000, 0, " and (','+A.TeacherIDS+',') like '%," + Convert.ToString(Session["UserID"]).Replace("'", "''") + ",%'", null, out count);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    cTable = dt;
                }
                else
                {
                    // A user linked to no category sees all categories instead.
                    cTable = cate.GetAllCategory();
                }
                
            }
            else
            {
                cTable = cate.GetAllCategory();
            }
            if (cTable.Rows != null && cTable.Rows.Count > 0)
            {
                // A cateId from the query wins; otherwise the first category's terms fill cTable2,
                // and with no categories cTable2 stays null.
                cateId = string.IsNullOrEmpty(cateId) ? PublicFuction.CNullToStr(cTable.Rows[0]["ID"]) : cateId;
                DataSet ds2 = term.GetTermByCateID(cateId);
                cTable2 = ds2.Tables[0];
            }
        }

        public bool IsCheck
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        public string IPATH
        {
            get { return iPath; }
            set { iPath = value; }
        }

        public bool IsStudentInput
        {
            get { return isStudentInput; }
            set { isStudentInput = value; }
        }
	}
}
