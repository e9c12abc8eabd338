/*
 * Loads, checks and saves one agency record. On first load the page reads an optional id from the
 * query string. It fills the form from the stored row when the id is positive, and shows the save
 * button only if the user's rights for MenuID allow editing (existing record) or adding (new
 * record). The client then calls Save, which repeats that rights check and writes through the
 * shared bllAgency object. AgencyCodeExists lets the client look up a code.
 */
namespace WebRoot.OfficeManagement.RegisterManager
{
	using AjaxPro;
	using System;
	using System.Collections;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using BelleRia;
	using BelleRia.Base;
	
	using RegisterManagerLib;
	public class AgencyAdd : BasePage
	{		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
		protected System.Web.UI.HtmlControls.HtmlInputText txtAgencyName;
		protected System.Web.UI.HtmlControls.HtmlInputText txtAgencyCode;
		protected System.Web.UI.HtmlControls.HtmlInputText txtAgencyAddress;
		protected System.Web.UI.HtmlControls.HtmlInputText txtLinkMan;
		protected System.Web.UI.HtmlControls.HtmlInputText txtLinkPhone;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdoStatus_1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rdoStatus_0;
		protected FredCK.FCKeditorV2.FCKeditor txtIntroduction;

		/// <summary>
		/// Key for every Authorization check in this class; Page_Load and Save use it alike, so the
		/// button shown matches the rights Save enforces.
		/// </summary>
		String MenuID = "106011";
		RegisterManagerLib.Agency bllAgency = new RegisterManagerLib.Agency();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postback or not, so client script can call Save and
			// AgencyCodeExists.
			AjaxPro.Utility.RegisterTypeForAjax(typeof(AgencyAdd));

			if (!Page.IsPostBack)
			{
				InitControl();
				long id = 0;
				// A missing or non-numeric id fails TryParse and becomes 0, which selects the add
				// path; for example ?id=abc behaves like no id at all.
				if (!long.TryParse(Request.QueryString["id"], out id))
					id = 0;
				BelleRia.Base.Authorization authorization = new BelleRia.Base.Authorization(MenuID);
				if (id > 0)
				{
					btnSave.Visible = authorization.Modify;					
					InitData(id);
				}
				else
				{
					btnSave.Visible = authorization.Add;
				}
			}
		}
		private void InitControl()
		{
		}
		private void InitData(long id)
		{
			DataTable data = bllAgency.Get(id);
			// Assumes Get returns at least one row; an empty table makes Rows[0] throw.
			this.txtAgencyCode.Value = data.Rows[0]["AgencyCode"].ToString();
			this.txtAgencyName.Value = data.Rows[0]["AgencyName"].ToString();
			this.txtAgencyAddress.Value = data.Rows[0]["AgencyAddress"].ToString();
			this.txtIntroduction.Value = data.Rows[0]["Introduction"].ToString();
			this.txtLinkMan.Value = data.Rows[0]["LinkMan"].ToString();
			this.txtLinkPhone.Value = data.Rows[0]["LinkPhone"].ToString();
			// A Status other than 1 or 0 leaves both radio buttons unchecked.
			this.rdoStatus_1.Checked = data.Rows[0]["Status"].ToString() == "1";
			this.rdoStatus_0.Checked = data.Rows[0]["Status"].ToString() == "0";
		}
	 
		#region 保存-AjaxPro.AjaxMethod
		[AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
		public string Save(long id, string agencyCode, string agencyName, string agencyAddress, string introduction, string linkMan, string linkPhone, byte status, long insertUserID)
		{
			// The insertUserID argument sent by the client is replaced with the session's UserID,
			// so only the session value reaches Insert.
			insertUserID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
			BelleRia.Base.Authorization authorization = new BelleRia.Base.Authorization(MenuID);
			// A positive id needs Modify and zero or less needs Add; a refusal throws before any
			// data is built or written.
			if (id > 0 ? !authorization.Modify : !authorization.Add)
			{
				throw new UnauthorizedAccessException();
			}
			Hashtable htData = new Hashtable();
			ReturnCode rtn = new ReturnCode();
			htData.Add("AgencyCode", agencyCode);
			htData.Add("AgencyName", agencyName);
			htData.Add("AgencyAddress", agencyAddress);
			htData.Add("Introduction", introduction);
			htData.Add("LinkMan", linkMan);
			htData.Add("LinkPhone", linkPhone);
			htData.Add("Status", status);
			if (id > 0)
			{
				rtn = bllAgency.Update(htData, id);
			}
			else
			{
				// Only new records get InsertUserID; Update receives the other seven fields alone.
				htData.Add("InsertUserID", insertUserID);
				rtn = bllAgency.Insert(htData, out id);
			}
			// The reply joins code and summary with '#' and is JScript-escaped, so the caller gets
			// a single string.
			return Microsoft.JScript.GlobalObject.escape(rtn.Code + "#" + rtn.Summary);  
		}
		#endregion
		[AjaxMethod(HttpSessionStateRequirement.Read)]
		public int AgencyCodeExists(string agencyCode)
		{
			// Null becomes empty and single quotes are doubled before the code is placed in the
			// quoted filter; the result is the count of matching rows, so 0 means no agency has
			// that code.
			DataTable dt = bllAgency.GetByQuery(1, 0, " and a.agencyCode='" + (agencyCode ?? "").Replace("'", "''") + "'", "");
			return dt.Rows.Count;
		}
	}
}
