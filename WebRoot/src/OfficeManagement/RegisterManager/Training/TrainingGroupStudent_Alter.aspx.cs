/*
 * Moves term students into another term. The first request binds the category list and, for a
 * positive TermID, preselects that term's category, shows the term name and fills the term list
 * with the category's terms. Grid, called through AjaxPro, returns a paged XML-like table of
 * students filtered by a client condition, and MoveIn hands the ticked ids, a target term and a
 * user id to StudentAlter_MoveIn. Both Ajax methods work through the bll field.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManager.Training;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class TrainingGroupStudent_AlterLoad : BasePage
    {
        protected HtmlForm form1;
        protected HtmlInputButton btnSearch;
        protected HtmlInputButton btnAdd;
        protected HtmlSelect sltTrainingCate;
        protected HtmlSelect sltTerm;
        protected Label lblTermName;

        /// <summary>
        /// Created with the page and shared by GetByQuery and MoveIn.
        /// </summary>
        private TermStudent bll = new TermStudent();
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(TrainingGroupStudent_AlterLoad));
            if (!IsPostBack)
            {
                BindCate();
                Int64 termID = 0;
                // TryParse leaves 0 on missing or non-numeric input, which skips InitData.
                Int64.TryParse(Request.QueryString["TermID"], out termID);
                if(termID>0)
                {
                    InitData(termID);
                }
            }
        }

        #region  初始化数据
        private void BindCate()
        {
            Category category = new Category();
            DataTable cateDt = category.GetAllCategory();
            // Options show TrainingName and carry the category ID as their value.
            sltTrainingCate.DataSource = cateDt;
            sltTrainingCate.DataTextField = "TrainingName";
            sltTrainingCate.DataValueField = "ID";
            sltTrainingCate.DataBind();
        }

        private void InitData(long termID)
        {
            Term term = new Term();
            DataSet ds = term.GetTermByID(termID.ToString());
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // The category select must be set first, because the term list query below reads
                // its value.
                sltTrainingCate.Value = ds.Tables[0].Rows[0]["TrainingCategoryID"].ToString();
                lblTermName.Text = ds.Tables[0].Rows[0]["TermName"].ToString();
                DataSet dsCate = term.GetTermByCateID(sltTrainingCate.Value);
                if (dsCate.Tables.Count > 0)
                {
                    sltTerm.DataSource = dsCate.Tables[0];
                    sltTerm.DataTextField = "TermName";
                    sltTerm.DataValueField = "ID";
                    sltTerm.DataBind();
                    // With two or more terms the second one is preselected; with a single term the
                    // first stays selected. Example: terms A, B, C show B.
                    if (dsCate.Tables[0].Rows.Count >= 2)
                    {
                        sltTerm.SelectedIndex = 1;
                    }
                }
            }
        }
        #endregion
        #region 查询数据Ajax方法

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // Defaults to 50 rows per page when the client sends zero or less; the page number is
            // then made 0-based and clamped at 0.
            pageSize = pageSize > 0 ? pageSize : 50;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            
            int totalCount = 0;
            // The raw client condition goes through PublicFrame.FormatCondition before it reaches
            // the query.
            condition = PublicFrame.FormatCondition(condition);
            // An empty order string is passed, leaving the ordering to StudentAlter_GetByQruey.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, "", out totalCount);

            StringBuilder stb = new StringBuilder();
            stb.AppendLine("<TABLE>");
            stb.AppendLine("     <Count>" + totalCount + "</Count>");
            stb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            stb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int count = 0;
            if (dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    count++;
                    stb.AppendLine("     <Item>");
                    stb.AppendLine("         <ID CLASS=\"Col0\"><![CDATA[\n");
                    // Checkbox values carry the row ID, which the client sends back as the ids for
                    // MoveIn.
                    stb.AppendLine("             <input type='checkbox' ID=\"cbxId\" name=\"cbxId\" value='" + dr["ID"] + "' />");
                    stb.AppendLine("         \n]]></ID>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    // The number shown is only the loop counter, so it restarts at 1 on every
                    // page; page 2 of 50 rows also starts at 1.
                    stb.AppendLine("             <![CDATA[\n" + count + "</a>\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    // Shows the term the student currently belongs to, taken from OrgTermName.
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["OrgTermName"]) + "</a>\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["MemberName"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["Sex"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["CardID"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["JobTitleName"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["WorkCompany"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["Mobile"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["RegID"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    // Status "3" shows the paid label; every other status shows the approved
                    // label.
                    stb.AppendLine("             <![CDATA[\n" + (BelleRia.Base.PublicFuction.CNullToStr(dr["Status"])=="3"? "已付费":"审核通过") + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("     </Item>");
                }
            }
            stb.AppendLine("</TABLE>");
            // Escaped with JScript escape; the client must unescape before parsing.
            return Microsoft.JScript.GlobalObject.escape(stb.ToString());
        }

        /// <summary>
        /// 查询报名数据
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            totalCount = 0;
            // Passes paging, condition and order straight through; totalCount is filled by the
            // library call.
            DataTable dt = bll.StudentAlter_GetByQruey(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        #endregion

        #region 移动学员
        /// <summary>
        /// 添加人员
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string MoveIn(long termID, string ids,long userID)
        {
            // userID comes from the client call, not from the session.
            ReturnCode rc = bll.StudentAlter_MoveIn(termID, ids, userID);
            // Serializes the whole ReturnCode with Newtonsoft.Json, then escapes it like the grid
            // text.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(rc));
        }
        #endregion
    }
}
