/*
 * 功能说明：培训班科目/分班->分组->添加学员
 */
using System;
using System.Text;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    /// <summary>
    /// Page that lists a term's students who are in no group of that term and adds chosen ones to
    /// one group; Grid feeds the client table over AjaxPro and Add performs the assignment.
    /// </summary>
    public class TrainingGroupStudentAdd : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;

        /// <summary>
        /// Starts as a default-constructed entity so the page markup can read it even when no
        /// GroupID is given; Page_Load replaces it only for a positive GroupID.
        /// </summary>
        protected RegisterManagerLib.Training.TrainingGroupEntity GroupEntity = new RegisterManagerLib.Training.TrainingGroupEntity();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this class with AjaxPro on every request, postbacks included, so the
            // client-side proxies for Grid and Add are emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(TrainingGroupStudentAdd));
            Int64 GroupID = 0;
            GroupID = BelleRia.Base.PublicFuction.CNullToInt(Request.QueryString["GroupID"]);
            // A missing or non-positive GroupID skips the lookup and leaves the default entity in
            // place.
            if (GroupID > 0)
            {
                RegisterManagerLib.Training.TrainingGroup bll = new RegisterManagerLib.Training.TrainingGroup();
                GroupEntity = bll.GetEntity(GroupID);
            }
        }

        /// <summary>
        /// Runs as an AjaxPro call with read-write session access; the client receives escaped
        /// XML-like table text, not ready HTML.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a 1-based page number; it becomes a 0-based index clamped at 0, so
            // 1, 0 and negative values all mean the first page. Example: pageSize 20 and page 3
            // give index 2.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;

            int totalCount = 0;
            // The condition argument carries only a term ID; it is converted to Int64 and back to
            // text, so only a number goes into the SQL filter below.
            string termID = BelleRia.Base.PublicFuction.CNullToInt64(condition).ToString();
            // Keeps students of the term whose A.ID is not yet a TermStudentID in any group of the
            // same term, so a student already grouped anywhere in the term drops out; rows are
            // ordered by student number.
            System.Data.DataTable i_Table = GetByQuery(pageSize, currentPage, " and A.TermID=" + termID + " and A.ID not in(select a.TermStudentID from Register_TrainingGroupStudent a join Register_TrainingGroup b on a.GroupID=b.ID where b.TermID=" + termID + ")", "A.StudentNO", out totalCount);

            StringBuilder stb = new StringBuilder();
            stb.AppendLine("<TABLE>");
            stb.AppendLine("     <Count>" + totalCount + "</Count>");
            stb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // The echoed CurrentPage is the 0-based index, not the page number the client sent.
            stb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int count = 0;
            if (i_Table.Rows != null)
            {
                foreach (System.Data.DataRow dr in i_Table.Rows)
                {
                    count++;
                    stb.AppendLine("     <Item>");
                    stb.AppendLine("         <ID CLASS=\"Col0\"><![CDATA[\n");
                    // Each checkbox value is the row's A_ID; the client collects these values into
                    // the ids string that Add receives.
                    stb.AppendLine("             <input type='checkbox' ID=\"cbxId\" name=\"cbxId\" value='" + dr["A_ID"] + "' />");
                    stb.AppendLine("         \n]]></ID>");

                    stb.AppendLine("         <ID CLASS=\"Col0\">");
                    // Row numbers continue across pages as pageSize * index + count; with pageSize
                    // 20 and index 2 the first row shows 41.
                    stb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + count) + "\n]]>");
                    stb.AppendLine("         </ID>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["TrainingCode"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["TermNo"]) + "</a>\n]]>");
                    stb.AppendLine("         </z>");


                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["StudentNo"]) + "\n]]>");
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
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["EntAddress"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["Mobile"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["Fax"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("         <z CLASS=\"ColL\">");
                    stb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToDateString(dr["BirthDay"]) + "\n]]>");
                    stb.AppendLine("         </z>");

                    stb.AppendLine("     </Item>");
                }
            }
            stb.AppendLine("</TABLE>");
            // The whole table goes through JScript escape so it travels as one plain string; the
            // client must unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(stb.ToString());
        }

        /// <summary>
        /// 查询报名数据
        /// </summary>
        public System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Thin wrapper that hands paging, the raw SQL condition and the order clause to
            // TermStudent.GetByQuery_Proc and returns its table, with totalCount coming back
            // through the out parameter.
            global::RegisterManager.Training.TermStudent rel = new global::RegisterManager.Training.TermStudent();
            totalCount = 0;
            System.Data.DataTable dt = rel.GetByQuery_Proc(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }

        /// <summary>
        /// 添加人员
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Add(long groupID, string ids)
        {
            RegisterManagerLib.Training.TrainingGroup rel = new RegisterManagerLib.Training.TrainingGroup();
            // groupID and ids are passed through unchanged; any checks on them happen inside
            // StudentAdd.
            BelleRia.Base.ReturnCode rc = rel.StudentAdd(groupID, ids);
            // The ReturnCode is turned into JSON with Code2Json and escaped the same way as the
            // grid text.
            return Microsoft.JScript.GlobalObject.escape(BelleRia.Base.PublicFunction.Code2Json(rc));
        }

    }
}
