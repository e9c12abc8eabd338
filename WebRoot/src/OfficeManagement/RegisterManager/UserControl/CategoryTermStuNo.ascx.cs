/*
 * Feeds cascading selects for category, term and student-number range. A non-empty cateId makes
 * the request return JSON built from a term select and the category's max certificate ID; a termId
 * returns start and end selects of the term's student numbers; each of these ends the response.
 * Otherwise the markup gets all category details, the first category's terms, its max certificate
 * ID and the first term's student numbers.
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
using Newtonsoft.Json;

namespace WebRoot.OfficeManagement.RegisterManager.UserControl
{
    public class CategoryTermStuNo : System.Web.UI.UserControl
    {
        protected System.Data.DataTable cTable = null;
        protected System.Data.DataTable cTable2 = null;
        protected System.Data.DataTable cTable3 = null;
        protected string firstCerId = "";
        private string ipath;
        
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string cateId = Request.QueryString["cateId"];
            string termId = Request.QueryString["termId"];
            Term term = new Term();
            TermStudent termStudent = new TermStudent();

            

            // There is no notajax check here, so any non-empty cateId triggers this reply; it is
            // checked before termId, so a request carrying both only gets the category reply.
            if (!string.IsNullOrEmpty(cateId)) 
            {
                DataSet ds = term.GetTermByCateID(cateId);
                // The leading empty option forces a choice. Changing it calls the client function
                // CategoryTermStuNo.selCateTerm, and each option carries the term's start and end
                // dates as attributes.
                StringBuilder sb = new StringBuilder("<select id='selTerm' name='selTerm' onchange=\"CategoryTermStuNo.selCateTerm(this,'termId')\"><option value=''>选择期数</option>");
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    sb.AppendFormat("<option value='{0}' startDate='{2}' endDate='{3}'>{1}</option>", PublicFuction.CNullToStr(dr["ID"]), PublicFuction.CNullToStr(dr["TermName"]), PublicFuction.CNullToDateString(dr["TermBeginDate"]), PublicFuction.CNullToDateString(dr["TermEndDate"]));
                }
                sb.Append("</select>");


                Certificate bll = new Certificate();

                string maxCerID = bll.GetMaxCerID(cateId);


                Response.Clear();
                // The gt value is built from the select markup and maxCerID and serialized with
                // Newtonsoft.Json.
                Response.Write(JsonConvert.SerializeObject(new gt<string, string>(sb.ToString(),maxCerID)));
                Response.End();
            }

            if(!string.IsNullOrEmpty(termId))
            {
                DataTable dt = termStudent.GetStusNoByTermId(termId);
                StringBuilder sb = new StringBuilder("<select id='stuNoStart' name='stuNoStart'>");
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{0}</option>", PublicFuction.CNullToStr(dr["StudentNo"]));
                }
                sb.Append("</select>" +
                    "  至  " +
                    "<select id='stuNoEnd' name='stuNoEnd'>");
                // The end list is filled in reverse so its first, default option is the last
                // student number; with rows 001, 002, 003 the defaults run from 001 to 003, the
                // whole range.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    sb.AppendFormat("<option value='{0}'>{0}</option>", PublicFuction.CNullToStr(dt.Rows[i]["StudentNo"]));
                }
                sb.Append("</select>");
                Response.Clear();
                Response.Write(sb.ToString());
                Response.End();
            }


            Category cate = new Category();
            cTable = cate.GetAllCategoryDetail();
            if (cTable.Rows != null && cTable.Rows.Count > 0)
            {
                // Always the first category here, since a non-empty cateId has already ended the
                // response above.
                cateId = PublicFuction.CNullToStr(cTable.Rows[0]["ID"]);
                Certificate bll = new Certificate();
                firstCerId = bll.GetMaxCerID(cateId);
                DataSet ds2 = term.GetTermByCateID(cateId);
                cTable2 = ds2.Tables[0];
            }
            // Skipped when there are no categories (cTable2 null) or the first category has no
            // terms, leaving cTable3 null.
            if(cTable2 !=null && cTable2.Rows.Count>0)
            {
                termId = PublicFuction.CNullToStr(cTable2.Rows[0]["ID"]);
                cTable3 = termStudent.GetStusNoByTermId(termId);
            }
        }


        public string IPATH
        {
            get { return ipath; }
            set { ipath = value; }
        }
    }
}
