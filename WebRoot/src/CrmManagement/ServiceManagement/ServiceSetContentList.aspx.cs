/*
 * Backs a service content list page: each load registers the class with AjaxPro and rebuilds the
 * StyleID drop-down, while browser script calls Grid to fetch one page of rows and Delete to
 * remove checked ones. Grid splits a '§'-separated condition into four model filters plus an extra
 * where clause, and returns table markup with Count, PageSize, CurrentPage and one Item per row.
 * Both Ajax methods return JScript-escaped text, so the caller has to unescape it before parsing.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BelleRia.Base;
using ServiceLib;
using WorkFlowLib;
using Microsoft.JScript;
using Newtonsoft.Json;

namespace WebRoot.CrmManagement.ServiceManagement
{
    /// <summary>
    /// 客服话述项目
    /// </summary>
    public partial class ServiceSetContentList : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ServiceSetContentList));

            // Runs on every request, including postbacks, so the drop-down is rebuilt each time.
            BandCatalog();
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A pageSize of zero or less falls back to 20.
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a 1-based page number, and it becomes 0-based here; for example, 1
            // becomes 0, and 0 becomes -1, which the next line clamps to 0.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;

            int totalCount = 0;


            ServiceContentEntity model = new ServiceContentEntity();

            string sqlWhere = "";
            //条件处理
            if (!string.IsNullOrEmpty(condition))
            {
                // The condition must have at least four '§'-separated fields, because indexing
                // arr[3] throws otherwise.
                string[] arr = condition.Split('§');
                model.HouseID = arr[0];
                model.StyleID = arr[1];
                model.Content = arr[2];
                model.CreateDate = arr[3];

                // Any fields after the fourth are passed on to build the extra where text.
                sqlWhere = BelleRia.PublicFrame.FormatCondition(arr.Skip(4).ToArray());

            }

            // totalCount is filled through the out parameter and is emitted as Count so the client
            // can page.
            System.Collections.Generic.List<ServiceContentEntity> list = new ServiceContent().GetListByQuery(pageSize, currentPage, model, sqlWhere, out totalCount);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("<TABLE>");
            sb.AppendLine("     <Count>" + totalCount + "</Count>");
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // The value written here is the 0-based index, not the page number the client sent.
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int i = 0;
            foreach (ServiceContentEntity obj in list)
            {
                i++;
                sb.AppendLine("     <Item ONDBLCLICK=\"ServiceSetContentList.Grid.RowDBLClick('" + obj.ID + "')\">");

                sb.AppendLine("         <ID CLASS=\"Col0\">");
                sb.AppendLine("             <![CDATA[\n<input type=checkbox  value='" + obj.ID + "' ID=\"cbxId" + obj.ID + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                sb.AppendLine("         </ID>");

                sb.AppendLine("         <ID CLASS=\"Col0\">");
                // The running row number continues across pages; for example, pageSize 20, index 2
                // and the third row give 20*2+3 = 43.
                sb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i) + "\n]]>");
                sb.AppendLine("         </ID>");

                sb.AppendLine("         <HouseName CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + obj.HouseName + "\n]]>");
                sb.AppendLine("         </HouseName>");

                sb.AppendLine("         <StyleName CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + obj.StyleName + "\n]]>");
                sb.AppendLine("         </StyleName>");

                // Content is HTML-encoded in both the title tooltip and the visible div, and the
                // div clips long text with an ellipsis at 150px.
                sb.AppendLine("         <Content title=\"" + HttpUtility.HtmlEncode(obj.Content) + "\"><![CDATA[\n");
                sb.AppendLine("         <div style=\"width:150px;white-space: nowrap;text-overflow:ellipsis; overflow:hidden;\">" + HttpUtility.HtmlEncode(obj.Content) + "</div></td>");
                sb.AppendLine("         \n]]></Content>");


                sb.AppendLine("         <CreateUserName CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + obj.CreateUserName + "\n]]>");
                sb.AppendLine("         </CreateUserName>");

                sb.AppendLine("         <CreateDate CLASS=\"ColL\">");
                // The date is shown as yyyy-MM-dd.
                sb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(obj.CreateDate, "yyyy-MM-dd") + "\n]]>");
                sb.AppendLine("         </CreateDate>");

                sb.AppendLine("         <op CLASS=\"ColC\">");
                // The edit link passes the row ID to the client-side GoEdit handler.
                sb.AppendLine("             <![CDATA[\n<a href='#' onclick='ServiceSetContentList.Grid.GoEdit(" + obj.ID + ")'>修改</a>\n]]>");
                sb.AppendLine("         </op>");

                sb.AppendLine("     </Item>");
            }
            sb.AppendLine("</TABLE>");

            
            return GlobalObject.escape(sb.ToString());
        }       

        /// <summary>
        /// 删除数据
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string ids)
        {
            // The ids string is passed through unchanged, and the ReturnCode result goes back as
            // escaped JSON.
            ReturnCode ret = new ServiceContent().Delete(ids);

            return GlobalObject.escape(JsonConvert.SerializeObject(ret));
        }

        /// <summary>
        /// Fills StyleID from the "SR_Services" catalog: TableName becomes the text and
        /// StyleCataLog becomes the value.
        /// </summary>
        private void BandCatalog()
        {
            CatalogUrl help = new CatalogUrl();
            DataTable tabe = help.findCatalog("SR_Services");

            // The list is cleared first so that repeated loads don't append duplicate options.
            StyleID.Items.Clear();
            // An option with an empty value is always placed first.
            StyleID.Items.Add(new ListItem("全部", ""));

            for (int i = 0; i < tabe.Rows.Count; i++)
            {
                StyleID.Items.Add(new ListItem(tabe.Rows[i]["TableName"].ToString(), tabe.Rows[i]["StyleCataLog"].ToString()));
            }
            if (StyleID.Items.Count>0)
            {
                StyleID.Items[0].Selected = true;
            }
        }


    }
}
