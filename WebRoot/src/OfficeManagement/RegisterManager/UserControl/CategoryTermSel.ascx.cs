/*
 * Serves a category-to-term selector in two modes. With a cateId and no notajax value it acts as
 * an AJAX endpoint, writing only a bare select of that category's terms and ending the response.
 * Otherwise it loads all categories into cTable and the terms of the requested or first category
 * into cTable2 for the markup.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManager.Training;
using System.Text;
using BelleRia.Base;


namespace WebRoot.OfficeManagement.RegisterManager.UserControl
{
    public class CategoryTermSel : System.Web.UI.UserControl
    {
        protected System.Data.DataTable cTable = null;
        protected System.Data.DataTable cTable2 = null;
        protected string iPath;//项目根目录
        private string ipath;

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns a root application path "/" into an empty prefix so markup can append "/..."
            // without a double slash; an application at "/Web" keeps "/Web".
            iPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
            string cateId = Request.QueryString["cateId"];
            string notajax = Request.QueryString["notajax"];
            Term term = new Term();
           

            if (!string.IsNullOrEmpty(cateId) && string.IsNullOrEmpty(notajax))
            {
                DataSet ds = term.GetTermByCateID(cateId);
                StringBuilder sb = new StringBuilder("<select id='selTerm' name='selTerm'>");
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Option text is TermName followed by TermNameFront in parentheses; the value
                    // is the term ID.
                    sb.AppendFormat("<option value='{0}'>{1}</option>", PublicFuction.CNullToStr(dr["ID"]), PublicFuction.CNullToStr(dr["TermName"]) + "(" + dr["TermNameFront"]+")");
                }
                sb.Append("</select>");
                Response.Clear();
                Response.Write(sb.ToString());
                // Response.End stops the request here, so nothing below runs and no page markup is
                // sent.
                Response.End();
            }

            Category cate = new Category();
            cTable = cate.GetAllCategory();
            if (cTable.Rows != null && cTable.Rows.Count > 0)
            {
                // A cateId from the query wins; otherwise the first category is used. With no
                // categories cTable2 stays null.
                cateId = string.IsNullOrEmpty(cateId) ? PublicFuction.CNullToStr(cTable.Rows[0]["ID"]) : cateId;
                DataSet ds2 = term.GetTermByCateID(cateId);
                cTable2 = ds2.Tables[0];
            }
        }


        /// <summary>
        /// Reads and writes the private ipath field, which is separate from the iPath prefix set in
        /// Page_Load.
        /// </summary>
        public string IPATH
        {
            get { return ipath; }
            set { ipath = value; }
        }
    }
}
