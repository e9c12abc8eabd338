/*
 * Builds a checkbox tree of service responsibility items as generated JavaScript and injects it
 * into the jsPc placeholder. It also exposes two AjaxPro methods, for leaf checks and name
 * searches. Page_Load picks the tree source from PrecinctID, then StyleCatalog, then a default. If
 * that tree's root has no children, it rebuilds the tree with a filter chosen by the "type"
 * parameter. addTree walks the items depth-first, appending to the shared jsText builder, so each
 * parent's variable is written before its children use it.
 */
using AjaxPro;
using BelleRia.Base;
using Microsoft.JScript;
using ServiceLib;
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebRoot.CrmManagement.ServiceManagement
{
	public class ServiceRspnTreeCheckBox : BasePage
	{
		protected HtmlForm paramForm;

		protected PlaceHolder jsPc;

		/// <summary>
		/// Shared by Page_Load and the recursive addTree calls; it collects the whole script before
		/// it is added to the page.
		/// </summary>
		private StringBuilder jsText = new StringBuilder();

		/// <summary>
		/// Must be set before addTree runs; 1 makes nodes show AncestorName instead of
		/// ServiceRspnName.
		/// </summary>
		private int IsShowFullName = 0;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Registration lets client script call IsLeaf and SearchServiceRspn.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(ServiceRspnTreeCheckBox));
			// A missing or non-positive PrecinctID gives 0, which skips the precinct-scoped tree.
			long pPrecinctID = (Request["PrecinctID"] != null) ? PublicFuction.CNullToInt64(Request["PrecinctID"]) : 0;
			string pStyleCatalog = (Request["StyleCatalog"] != null) ? Request["StyleCatalog"].ToString().Trim() : string.Empty;
			ServiceLib.ServersRspnTree newTree;
			if (pPrecinctID > 0)
			{
			    newTree = new ServiceLib.ServersRspnTree(pStyleCatalog, pPrecinctID);
			}
			//如果是所有页面的
			else if (Request.QueryString["StyleCatalog"] != null && !Request.QueryString["StyleCatalog"].Trim().Equals(""))
			{
				newTree = new ServersRspnTree(Request.QueryString["StyleCatalog"].Trim());
			}
			else
			{
			    newTree= new ServersRspnTree();
			}
			// The fallback applies to whichever tree was built above, whenever its root has no
			// children.
			if (!newTree.Root.hasChild)
			{
				//如果为null，即是第一次查询
				if (Request["type"] == "list")
				{//表示前台传过来说，是方法列表
					// "list" keeps rows with OrderID >= 0, and "currency" drops rows whose Isdel
					// is 1, treating null as 0.
					newTree = new ServersRspnTree(" where OrderID>=0 ",Request["type"].ToString());
				}
				else
				{
					if (Request["type"] == "currency")
					{
						newTree = new ServersRspnTree(" where ISNULL(Isdel,0)<>1",Request["type"].ToString());
					}
					else
					{
						newTree = new ServersRspnTree();
					}
				}
			}
			IsShowFullName = PublicFuction.CNullToInt(Request.QueryString["IsShowFullName"]);
			jsText.Append("<script language=javascript> ");
			// The root's JavaScript variable is named "item"; an item with a null ParentId
			// produces "item.add(...)" and attaches directly to it.
			jsText.Append("var item = new WebFXTree(\"事务定责\",\"javascript:checkAll()\",\"\",\"../../../images/tree/Department.gif\",\"../../../images/tree/Department.gif\"); ");
			jsText.Append("item.setBehavior('classic'); ");
			for (int i = 0; i < newTree.Root.Childs.Length; i++)
			{
				addTree(newTree.Root.Childs[i]);
			}
			jsText.Append("document.write(item); ");
			jsText.Append("</script>");
			jsPc.Controls.Add(new LiteralControl(jsText.ToString()));
		}

		private void addTree(ServiceLib.ServersRspnItem item)
		{
			//如果为Null那就过去吧
			if (item == null || item.ServiceRspnID == null || item.ServiceRspnID.Equals(""))
			{
				return;
			}
			string keyValue = item.OrderID.ToString();
			string uniqueCode = (item.ServiceRspnID == null) ? "" : "ServiceRspnID_" + item.ServiceRspnID.ToString();
			// For example, ServiceRspnID 5, ParentId 2 and LayerID 3 give "ServiceRspnID_5_2_3".
			string ExtAttr = (item.ServiceRspnID == null) ? "" : "ServiceRspnID_" + item.ServiceRspnID.ToString() + "_" + ((item.ParentId == null) ? "" : item.ParentId.ToString()) + "_" + item.LayerID.ToString();
			string ParentValue = (item.ParentId == null) ? "" : item.ParentId.ToString();
            string itemName = item.ServiceRspnName;
            if (IsShowFullName == 1)
            {
                itemName = item.AncestorName;
            }
			// Encoded for HTML and then as a JavaScript string, so quotes cannot end the
			// single-quoted literal and markup is not written raw by document.write.
			itemName = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(itemName));
			jsText.Append("var item" + item.ServiceRspnID.ToString() + " = new WebFXTreeItem('" + itemName + "','" + ExtAttr + "','','','','" + item.ServiceRspnID.ToString() + "');");
			// This refers to the variable "item" plus ParentId, so the parent must already have
			// been emitted; the depth-first recursion ensures that.
			jsText.Append("item" + ParentValue + ".add(item" + item.ServiceRspnID.ToString() + ");");
			//添加List中的
			for (int i = 0; i < item.Childs.Length; i++)
			{
				addTree(item.Childs[i]);
			}
		}
		[AjaxMethod]
		public string IsLeaf(long ID)
		{
			// Returns the strings "1" or "0" rather than a bool for the client side.
			if (new ServiceLib.ServersRspnSet().isLeaf(ID.ToString()))
				return "1";
			else
				return "0";
		}
		[AjaxMethod]
		public string SearchServiceRspn(string ServiceRspnName)
		{
			string strJson = String.Empty;
			DataTable dt= new ServiceLib.ServersRspnSet().SearchServiceRspn(ServiceRspnName);
			strJson = BelleRia.Base.PublicFunction.Data2Json(dt);//把datatable转化成字符串
			// The JSON is escaped with the JScript escape function, so the caller has to unescape
			// it before parsing.
			return GlobalObject.escape(strJson);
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
	}
}
