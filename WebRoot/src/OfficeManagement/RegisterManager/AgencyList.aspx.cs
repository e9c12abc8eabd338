/*
 * Lists agencies for a client-side grid and deletes them. Page_Load shows the add, print and
 * search buttons according to the user's rights for MenuID. The client pages through records by
 * calling Grid, which normalizes the paging arguments, queries through GetByQuery and returns the
 * rows as an escaped XML-like string. Its cells carry HTML in CDATA, with links that call back
 * into client script. Delete and DeleteOne check the Delete right, then remove several records or
 * one.
 */
namespace WebRoot.OfficeManagement.RegisterManager
{
	using AjaxPro;
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using BelleRia;
	using BelleRia.Base;
	using RegisterManagerLib;

    public class AgencyList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        String MenuID = "106011";
        RegisterManagerLib.Agency bllAgency = new RegisterManagerLib.Agency();
       
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(AgencyList));
            if (!IsPostBack)
            {
                BelleRia.Base.Authorization authorization = new BelleRia.Base.Authorization(MenuID);
                this.btnAdd.Visible = authorization.Add;
                this.btnPrint.Visible = authorization.Print;
                this.btnSearch.Visible = authorization.Read;
            }
        }
	   
		#region 显示数据-AjaxPro.AjaxMethod
		[AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
		public string Grid(int pageSize, int currentPage, string condition)
		{
			// A page size of zero or less falls back to 20.
			pageSize = (pageSize > 0) ? pageSize : 20;
			// currentPage arrives 1-based and becomes 0-based here, then is clamped; for example 3
			// becomes 2, and 0 or less becomes 0.
			currentPage--;
			currentPage = currentPage < 0 ? 0 : currentPage;
			int totalCount;
			// The raw condition from the client passes through FormatCondition before it reaches
			// the query.
			condition = PublicFrame.FormatCondition(condition);

			DataTable dtValue = GetByQuery(pageSize, currentPage, condition, out totalCount);

			StringBuilder sbValue = new StringBuilder();
			sbValue.AppendLine("<TABLE>");
			// Header tags give the total match count and the page size actually used; CurrentPage
			// holds the zero-based index, not the number sent in.
			sbValue.AppendLine("     <Count>" + totalCount + "</Count>");
			sbValue.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
			sbValue.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
			// i counts rows on this page and drives the running row number below.
			int i = 0;
			foreach (DataRow dr in dtValue.Rows)
			{
				i++;
				sbValue.AppendLine("     <Item ONDBLCLICK=\"AgencyList.Grid.RowDBLClick('" + dr["ID"].ToString() + "')\">");
				sbValue.AppendLine("         <ID CLASS=\"Col0\">");
				// Each row's checkbox carries its ID as value, under the shared name cbxId.
				sbValue.AppendLine("             <![CDATA[\n<input type=checkbox value='" + dr["ID"] + "' ID=\"cbxId" + dr["ID"] + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
				sbValue.AppendLine("         </ID>");
				sbValue.AppendLine("         <ID CLASS=\"Col0\">");
				// Running row number across pages: with pageSize 20 and zero-based page 2, the
				// first row shows 20*2+1 = 41.
				sbValue.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i) + "\n]]>");
				sbValue.AppendLine("         </ID>");
				sbValue.AppendLine("         <AgencyCode CLASS=\"ColL\">");
				// Text columns are HTML-encoded before being placed in CDATA.
				sbValue.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["AgencyCode"].ToString()) + "\n]]>");
				sbValue.AppendLine("         </AgencyCode>");
				sbValue.AppendLine("         <AgencyName CLASS=\"ColL\">");
				sbValue.AppendLine("             <![CDATA[\n <a href='#' onclick=\"AgencyList.Grid.RowDBLClick('" + dr["ID"].ToString() + "')\" >" + HttpUtility.HtmlEncode(dr["AgencyName"].ToString()) + "</a>\n]]>");
				sbValue.AppendLine("         </AgencyName>");
				sbValue.AppendLine("         <AgencyAddress CLASS=\"ColL\">");
				sbValue.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["AgencyAddress"].ToString()) + "\n]]>");
				sbValue.AppendLine("         </AgencyAddress>");
				sbValue.AppendLine("         <LinkMan CLASS=\"ColL\">");
				sbValue.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["LinkMan"].ToString()) + "\n]]>");
				sbValue.AppendLine("         </LinkMan>");
				sbValue.AppendLine("         <LinkPhone CLASS=\"ColL\">");
				sbValue.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["LinkPhone"].ToString()) + "\n]]>");
				sbValue.AppendLine("         </LinkPhone>");
				sbValue.AppendLine("         <Status CLASS=\"ColL\">");
				// The Status column shows StatusName rather than the stored code, and the
				// InsertUserID column below shows InsertUserName.
				sbValue.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["StatusName"].ToString()) + "\n]]>");
				sbValue.AppendLine("         </Status>");
				sbValue.AppendLine("         <InsertUserID CLASS=\"ColL\">");
				sbValue.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["InsertUserName"].ToString()) + "\n]]>");
				sbValue.AppendLine("         </InsertUserID>");
				sbValue.AppendLine("         <InsertDate CLASS=\"ColL\">");
				sbValue.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(dr["InsertDate"], "yyyy-MM-dd") + "\n]]>");
				sbValue.AppendLine("         </InsertDate>" );
				sbValue.AppendLine("         <z CLASS=\"ColL\">");
				// The last cell links each row to the client's Delete handler with that row's ID.
				sbValue.AppendLine("             <![CDATA[\n <a href='#' onclick=\"AgencyList.Grid.Delete('" + dr["ID"].ToString() + "')\" >删除</a>\n]]>");
				sbValue.AppendLine("         </z>");
				sbValue.AppendLine("     </Item>");
			}
			sbValue.AppendLine("</TABLE>");
			// The whole document is JScript-escaped into one string; a page with no rows still
			// carries the three header tags.
			return Microsoft.JScript.GlobalObject.escape(sbValue.ToString());  
		}
		#endregion

		#region 刪除记录-AjaxPro.AjaxMethod
		[AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
		public string Delete(string ids)
		{
			// The Delete right is checked on every call; a refusal throws before bllAgency is
			// reached.
			if (!new BelleRia.Base.Authorization(MenuID).Delete)
			{
				throw new UnauthorizedAccessException();
			}
			// ids goes to Delete unchanged as one string; its format is left to that overload.
			ReturnCode rtn = bllAgency.Delete(ids);
			// Same escaped code#summary reply as Save on the add page.
			return Microsoft.JScript.GlobalObject.escape(rtn.Code + "#" + rtn.Summary);  
		}
		[AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
		public string DeleteOne(long id)
		{
			if (!new BelleRia.Base.Authorization(MenuID).Delete)
			{
				throw new UnauthorizedAccessException();
			}
			// The long overload removes a single record by its id.
			ReturnCode rtn = bllAgency.Delete(id);
			return Microsoft.JScript.GlobalObject.escape(rtn.Code + "#" + rtn.Summary);
		}
		#endregion

		#region 查询
		/// <summary>
		/// Passes straight through to bllAgency.GetByQuery and hands back the total match count
		/// that Grid puts in its Count tag.
		/// </summary>
		public DataTable GetByQuery(int pageSize, int currentPage, string condition, out  int totalCount)
		{
			DataTable dt = bllAgency.GetByQuery(pageSize, currentPage, condition,"",out totalCount);
			return dt;
		}
		#endregion


	}
}
