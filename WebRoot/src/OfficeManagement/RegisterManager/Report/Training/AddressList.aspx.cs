/*
 * Code-behind for a page that hosts the CTS1 user control and, on every load, hands it the IPATH
 * value the page inherits from BasePage.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using ReportManagerLib;
using BelleRia;
using BelleRia.Base;
using WorkFlowLib;
//training
using RegisterManager.Training;

namespace WebRoot.OfficeManagement.RegisterManager.Report.Training
{
	/// <summary>
	/// Summary description for AddressList.
	/// </summary>
    public class AddressList : BasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermSelStuSel CTS1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Runs on postbacks as well, and before the child control's own Load event, so the
            // control always sees the page's current IPATH.
            CTS1.IPATH = IPATH;
		}
	}
}
