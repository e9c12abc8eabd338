/*
 * Serves a list page of training entries and the AjaxPro methods its client script calls to page,
 * audit and delete them. Page_Load settles which menu ID governs permissions, hides the add and
 * delete buttons when they are not granted, and stores the add, delete and modify flags in
 * ViewState for the grid's item events. Grid filters resource rows to state 1 and one fixed kind,
 * slices out one page, and returns escaped XML-like markup with Count, PageSize and CurrentPage
 * headers followed by one Item per row. Aduit and Delete each check their own permission against
 * MenuID before changing data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia;
using HumanResourceLib;
using HumanResourceLib.Recruitting;
using RegisterManagerLib;

using RegisterManager.Training;

namespace WebRoot.OfficeManagement.RegisterManager
{
	/// <summary>
	/// TrainingClassIndex 的摘要说明。
	/// </summary>
	public class TrainingClassIndex : BasePage
	{
		protected System.Web.UI.WebControls.DataGrid MyDataGrid;
        protected System.Web.UI.WebControls.Label lblRecNum;
        protected System.Web.UI.WebControls.Label lblCurrentPage;
        protected System.Web.UI.WebControls.Label lblTotalPage;
        protected System.Web.UI.WebControls.DropDownList ddlCurrentPage;
        protected System.Web.UI.WebControls.LinkButton lnkFirst;
        protected System.Web.UI.WebControls.LinkButton lnkPrevious;
        protected System.Web.UI.WebControls.LinkButton lnkNext;
        protected System.Web.UI.WebControls.LinkButton lnkLast;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.WebControls.TextBox txt_stepID;
		protected System.Web.UI.WebControls.DropDownList txt_toStepID;
		protected System.Web.UI.WebControls.CompareValidator Comparevalidator1;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.DropDownList pRange;

		HumanResourceLib.Recruitting.Resource rs=new Resource();
		Kind kind = new Kind();
		protected int intCurrentPage = 0;

		/// <summary>
		/// Default permission menu, kept unless Page_Load finds a matching menu row for the MenuID
		/// in the query string.
		/// </summary>
		string  MenuID = "106010";

		/// <summary>
		/// Filled with every category only on the first, non-postback request.
		/// </summary>
		protected System.Data.DataTable cTable = null;

		public TrainingClassIndex()
		{
		}

        protected System.Web.UI.HtmlControls.HtmlForm myForm;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox publishTitle;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox FormBy;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.HtmlControls.HtmlInputText txtEndDate;
        protected System.Web.UI.WebControls.PlaceHolder jsPc;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Registers this page and the department tree so their AjaxMethod members can be
			// called from client script.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(TrainingClassIndex));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.SystemManager.system.DepartmentTree));

			if(Request.QueryString["MenuID"]!=null && Request.QueryString["MenuID"]!="")
			{
				//只取打开本页的菜单
				ParameterList menuParas = new ParameterList();
				menuParas.addParameter("@MenuID", SqlDbType.VarChar, 50, Request.QueryString["MenuID"]);
				DataTable dtMenu = new DataTable();
				// The query-string MenuID is used only if System_Menu holds that ID with a URL
				// pointing at this page, so another menu's ID cannot set the permissions checked
				// here.
				BelleRia.DataSource.Query("select MenuID from System_Menu WITH(NOLOCK) where MenuID=@MenuID and URL like '%TrainingClassIndex.aspx%'", menuParas, dtMenu);
				if (dtMenu.Rows.Count > 0)
					this.MenuID = Request.QueryString["MenuID"];
			}

			Authorization a = new Authorization(MenuID);
			if(!a.Add)
			{
				this.btnAdd.Visible = false;
			}
			if(!a.Delete)
			{
				this.btnDel.Visible = false;
			}
			// Stored as "1"/"0" strings because MyDataGrid_ItemCreated compares the delete flag
			// with "1".
			this.ViewState["Authorization_Add"] = a.Add ? "1":"0";
			this.ViewState["Authorization_Delete"] = a.Delete ? "1":"0";
			this.ViewState["Authorization_Modify"] = a.Modify ? "1":"0";

			if (!IsPostBack)
			{
                global::RegisterManager.Training.Category c = new Category();
				cTable = c.GetAllCategory();
            }
		}

		#region Web 窗体设计器生成的代码

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}

		#endregion

       

		private void Button2_Click(object sender, System.EventArgs e)
		{

		
		}

		private void MyDataGrid_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			switch(e.Item.ItemType)
			{
				case ListItemType.Item : 
				case ListItemType.AlternatingItem :
				case ListItemType.EditItem :
					// Only data and edit rows hold a btnDelete control; header, footer and pager
					// rows fall to the default case.
					LinkButton LB_LinkCul = (LinkButton) e.Item.FindControl("btnDelete");				
				
					// With delete rights the link asks for confirmation before posting back;
					// without them it is hidden.
					if(ViewState["Authorization_Delete"].ToString().Equals("1"))
					{
						LB_LinkCul.Attributes.Add("onclick","return confirm('你是否确定删除？')");
					}
					else
					{
						LB_LinkCul.Visible = false;
					}
					break;
				default :
					break;
			}

		}


		private void clearKind(string KindID)
		{
          
		
		}

		private void pRange_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			clearKind(null);
		}


        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize,int CurrentPage,string Condition) 
        {
            // Text after a "~~" marker goes to sTable and is passed to Resource.find with the
            // condition; with no marker sTable stays null.
            int iTable = Condition.IndexOf("~~");
            string  sTable =null;
            if (iTable > -1)
            {
                sTable = Condition.Substring(iTable + 2);
                Condition = Condition.Substring(0, iTable + 1);
            }
            // The fixed filter is appended after formatting, so every query is limited to
            // a.state=1 and kind 10600101 whatever the client sends.
            Condition=PublicFrame.FormatCondition(Condition);

            //只显示潜在培训
            Condition += " and a.state=1 and a.KindId = '10600101' ";

            System.Text.StringBuilder html=new System.Text.StringBuilder();

            // The client sends a 1-based page number; it is turned 0-based and clamped at 0, and
            // that 0-based value is what the CurrentPage header echoes back.
            PageSize=PageSize>0?PageSize:20;
            CurrentPage--;
            CurrentPage=CurrentPage<0?0:CurrentPage;

            HumanResourceLib.Recruitting.Resource rs = new Resource();
            rs.find(Condition, sTable); 


            System.Data.DataTable dtEmp = new System.Data.DataTable();
            dtEmp = rs.Datatable;
            
            // A null table still yields a well-formed reply with Count 0, so the client can draw
            // an empty grid.
            if (dtEmp == null)
            {
                html.Append("<TABLE>");
                html.Append("<Count>" + 0 + "</Count>");
                html.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                html.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                html.Append("</TABLE>");
            }
            else
            {
                // A start past the last row moves back to the start of the last partial page; for
                // example 45 rows, PageSize 20 and page 6 (5 after the decrement) gives 100 > 45,
                // so Start = 45 - 5 = 40 and End = min(60, 45) = 45. With 40 rows and the same
                // page, Start = 40 - 0 = 40 and End = 40, so no Item is written.
                int Start = CurrentPage * PageSize > dtEmp.Rows.Count ? (dtEmp.Rows.Count - dtEmp.Rows.Count % PageSize) : CurrentPage * PageSize;
                int End = Start + PageSize > dtEmp.Rows.Count ? dtEmp.Rows.Count : Start + PageSize;

                html.Append("<TABLE>");
                html.Append("<Count>" + dtEmp.Rows.Count.ToString() + "</Count>");
                html.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                html.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                // Built once per call from MenuID, and its Modify flag decides whether any action
                // links are written for the rows.
                Authorization a = new Authorization(MenuID);

                for (int i = Start; i < End; i++)
                {
                    html.Append("<Item>");

                    html.Append("<ID CLASS=\"Col0\" CID=\"" + dtEmp.Rows[i]["ID"].ToString() + "\">");
                    // The selection checkbox carries the row ID and is enabled only for rows
                    // created by the session user; other rows get a disabled box with no value.
                    if (dtEmp.Rows[i]["CreateBy"].ToString().Equals(getSession("UserID").ToString()))
                    {
                        html.Append("<![CDATA[\n" +
                            "<input type=checkbox value='" + dtEmp.Rows[i]["ID"].ToString()
                            + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    }
                    else
                    {
                        html.Append("<![CDATA[\n" +
                            "<input type=checkbox disabled  ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    }
                    html.Append("\n]]></ID>");

                    //序号
                    html.Append("<ID CLASS=\"Col0\" >");
                    // Sequence number counts from the whole result set, so row 41 shows 41 on the
                    // third page of 20.
                    html.Append("<![CDATA[\n" + (i + 1).ToString());
                    html.Append("\n]]></ID>");

                    //标题
                    html.Append("<Title><![CDATA[\n");
                    // Free text is HTML-encoded inside the CDATA block so it is shown as text by
                    // the client.
                    html.Append(HttpUtility.HtmlEncode(dtEmp.Rows[i]["Title"].ToString()));
                    html.Append("\n]]></Title>");

                    //发起人
                    html.Append("<Fromby><![CDATA[\n");
                    html.Append(HttpUtility.HtmlEncode(dtEmp.Rows[i]["Fromby"].ToString()));
                    html.Append("\n]]></Fromby>");

                    //开始日期
                    html.Append("<fStartData><![CDATA[\n");
                    // CNullToDate turns the column into a DateTime, and only the yyyy-MM-dd part
                    // is sent.
                    html.Append(BelleRia.Base.PublicFuction.CNullToDate(dtEmp.Rows[i]["fStartData"]).ToString("yyyy-MM-dd"));
                    html.Append("\n]]></fStartData>");

                    //发布日期
                    html.Append("<PublicDate><![CDATA[\n");
                    html.Append(BelleRia.Base.PublicFuction.CNullToDate(dtEmp.Rows[i]["PublicDate"]).ToString("yyyy-MM-dd"));
                    html.Append("\n]]></PublicDate>");

                    //操作                    
                    html.Append("<Action CLASS=\"ColC\"><![CDATA[\n");
                    if (a.Modify)
                    {
                        // The audit link appears only for registration type 5, on rows whose
                        // ViewState is not "1" and that were not created by the current user.
                        if (BasePage.RegType == 5 && dtEmp.Rows[i]["ViewState"].ToString() != "1" && dtEmp.Rows[i]["CreateBy"].ToString() != Session["UserID"].ToString())
                        {
                            html.Append("<a href=\"javascript:doAduit(" + dtEmp.Rows[i]["ID"].ToString() + ");\" >审核</a>");
                        }
                        html.Append("<a href=\"javascript:doEdit(" + dtEmp.Rows[i]["ID"].ToString() + ");\" >修改</a>");
                        // Lodging management is offered only for registration type 1; the edit
                        // link above is written for every row whenever Modify is granted.
                        if (BasePage.RegType == 1)
                        {
                            html.Append("<a href=\"javascript:EditHotel(" + dtEmp.Rows[i]["ID"].ToString() + ");\" >住宿管理</a>");
                        }
                    }
                    html.Append("\n]]></Action>");


                    html.Append("</Item>");
                }
                html.Append("</TABLE>");
            }
            // The whole markup is URL-style escaped, so the client has to unescape it before
            // parsing.
            return Microsoft.JScript.GlobalObject.escape(html.ToString());
        }

        /// <summary>
        /// 提交审核过程
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Aduit(string CID)
        {
            Authorization a = new Authorization(MenuID);
            // "-1" tells the client the user lacks modify rights; no update runs.
            if (!a.Modify)
            {
                return "-1";
            }

            // CID goes through CStrToInt before being put into the SQL, and the update marks the
            // row as audited by setting ViewState to 1, which stops Grid from offering the audit
            // link again.
            string sql1 = "update WEB_Resource set ViewState=1 where id=" + PublicFuction.CStrToInt(CID).ToString();

            ReturnCode rc = DataSource.Execute(sql1, null);

            return Microsoft.JScript.GlobalObject.escape(rc);

        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string CID)
        {
            Authorization a = new Authorization(MenuID);
            // Delete rights are checked against MenuID here rather than read from the ViewState
            // flags.
            if (!a.Delete)
            {
                return "-1";
            }
            // CID is a comma-separated list such as "12,15,18"; each part is turned into an
            // integer and joined back into "12,15,18", and any part whose conversion throws is
            // skipped by the empty catch.
            string[] cidarr = CID.Split(new char[] { ',' });
            string str_cid = string.Empty;
            for (int i = 0; i < cidarr.Length; i++)
            {
                try
                {
                    if (i == cidarr.Length - 1)
                    {
                        str_cid += PublicFuction.CStrToInt(cidarr[i]).ToString();
                    }
                    else
                    {
                        str_cid += PublicFuction.CStrToInt(cidarr[i]).ToString() + ",";
                    }
                }
                catch
                {

                }
            }

            // An empty result after conversion returns "-1" without calling the library.
            if (str_cid.Length < 1)
            {
                return "-1";
            }
            RegisterManagerLib.TrainingClass tc = new RegisterManagerLib.TrainingClass();
            // The joined ID list goes to DeleteResourceAndTraining in one call, and its result is
            // returned as an escaped string.
            return Microsoft.JScript.GlobalObject.escape(tc.DeleteResourceAndTraining(str_cid).ToString());
        }
	}

  
 
}
