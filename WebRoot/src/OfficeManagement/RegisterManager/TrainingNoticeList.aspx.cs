/*
 * Serves the training notice list page. On first load it shows the add, delete, print and search
 * buttons according to the current user's rights for one menu ID, and it exposes AjaxPro methods
 * that the browser calls afterwards. Grid normalizes the paging input, formats the filter through
 * PublicFrame, fetches one page of rows via GetByQuery and the shared TrainingNotice object, and
 * returns them as escaped table markup. Delete checks the delete right again before passing the ID
 * string to the same business object.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using Microsoft.JScript;
using Newtonsoft;
using Newtonsoft.Json;
using WorkFlowLib;
using RegisterManagerLib;
using BPM;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TrainingNoticeList : BasePage
    {
        /// <summary>
        /// Menu identifier that both Page_Load and Delete pass to Authorization, so the visible
        /// buttons and the server-side delete check come from the same rights entry.
        /// </summary>
        private string MenuID = "10602515";
       /// <summary>
       /// Business object shared by Grid, Delete and GetByQuery within this page instance.
       /// </summary>
       private TrainingNotice bllTrainingNotice = new TrainingNotice();
      
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postback or not, so the client proxy for Grid and
            // Delete is available.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(TrainingNoticeList));
            if (!IsPostBack) {
                // Button visibility is set only on the first load and is not evaluated again on
                // postbacks.
                BelleRia.Base.Authorization MyRight = new BelleRia.Base.Authorization(MenuID);
                this.btnAdd.Visible = MyRight.Add;
                this.btnDelete.Visible = MyRight.Delete;
                this.btnPrint.Visible = MyRight.Print;
                this.btnSearch.Visible = MyRight.Read;
                
            }
        }
        /// <summary>
        /// 列表查询方法
        /// </summary>
        /// <param name="PageSize">每页大小</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Condition">查询条件，动态生成的条件格式：以#间隔的字符串,字段名1#运算符1[.值1[@类型1]][;值N[@类型N」]][,字段名2#运算符N[,值1[@类型1]][;值N[@类型N]]]</param>
        /// <returns>转义后的字符串</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A page size of zero or less falls back to 20. The incoming page number is one-based,
            // so it is made zero-based and clamped at 0.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            
            int rowCount = 0;
            condition = PublicFrame.FormatCondition(condition);
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, out rowCount);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TABLE>");
            sb.AppendLine("     <Count>" + rowCount + "</Count>");
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // The page number written here is the zero-based value, so page 1 from the client is
            // reported as 0.
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            Int32 i=0;
            foreach (DataRow row in dt.Rows)
            {
                // i counts the rows within this page, starting at 1.
                i++;
                sb.AppendLine("     <Item ONDBLCLICK=\"TrainingNoticeList.Grid.RowDBLClick('" + row["ID"].ToString() + "')\">");
                sb.AppendLine("         <ID CLASS=\"Col0\">");
                sb.AppendLine("             <![CDATA[\n<input type=checkbox value='" + row["ID"] + "' ID=\"cbxId" + row["ID"] + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                sb.AppendLine("         </ID>");
                sb.AppendLine("         <ID CLASS=\"Col0\">");
                // Running row number across pages: with pageSize 20 and client page 3 (zero-based
                // 2), the first row shows 20*2+1 = 41.
                sb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i )+ "\n]]>");
                sb.AppendLine("         </ID>");
                sb.AppendLine("         <NoticeTitle CLASS=\"ColL\">");
                // The title is HTML-encoded, and its link calls the same row handler as a
                // double-click on the item.
                sb.AppendLine("             <![CDATA[\n <a href='#' onclick=\"TrainingNoticeList.Grid.RowDBLClick('" + row["ID"].ToString() + "')\" >" + HttpUtility.HtmlEncode(Convert.ToString(row["NoticeTitle"])) + "</a> \n]]>");
                sb.AppendLine("         </NoticeTitle>");
                sb.AppendLine("         <TrainingClassRoomId CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(Convert.ToString(row["TrainingClassRoomName"])) + "\n]]>");
                sb.AppendLine("         </TrainingClassRoomId>");
                sb.AppendLine("         <PubDate CLASS=\"ColL\">");
                // PubDate is rendered as yyyy-MM-dd through PublicFuction.CNullToDate.
                sb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(row["PubDate"], "yyyy-MM-dd") + "\n]]>");
                sb.AppendLine("         </PubDate>");
                sb.AppendLine("         <LimitDay CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + row["LimitDay"] + "\n]]>");
                sb.AppendLine("         </LimitDay>");
                sb.AppendLine("         <InsertUserID CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + row["InsertUserID"] + "\n]]>");
                sb.AppendLine("         </InsertUserID>");
                sb.AppendLine("     </Item>");
            }
            sb.AppendLine("</TABLE>");
            // The whole markup is percent-encoded with the JScript escape function before it is
            // returned to the caller.
            return GlobalObject.escape(sb.ToString());
           
            
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns>返回码#说明</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // The delete right is checked again on the server, because this AJAX method can be
            // called whether or not the delete button is shown.
            if (!new BelleRia.Base.Authorization(MenuID).Delete)
            {
                throw new UnauthorizedAccessException();
            }
            ReturnCode r = this.bllTrainingNotice.Delete(ids);
            // The result is returned as the code and summary joined by '#', escaped the same way
            // as Grid's output.
            return  GlobalObject.escape(r.Code+"#"+r.Summary);
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Condition">查询条件</param>
        /// <param name="TotalCount">总记录数</param>
        /// <returns>查询结果表</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // Paging and condition are passed straight through, and totalCount carries the overall
            // row count that Grid writes into the Count element.
            DataTable dt =this.bllTrainingNotice.GetByQuery(pageSize, currentPage, condition,"",out totalCount);
            return dt;
        }

    }
}
