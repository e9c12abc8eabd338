/*
 * Renders a local RDLC report from a stored procedure whose filters come from request values.
 * Page_Load binds only on first load. BindReport picks the report file by ReportMenuID, makes
 * hyperlinks open in a new window, allows external images, then loads data through GetDataSource.
 * That method connects to the database whose ID arrives as DB and runs SR_RepairLeaveComplete_Get
 * with the request's filters. With no rows the viewer shows its no-data message; otherwise it
 * receives the table and the parameters from GetParam.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data.SqlClient;
using BelleRia.Base;

namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairLeaveReportView : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindReport();
            }
        }

        private void BindReport()
        {
            this.rptViewer.Viewer.LocalReport.EnableHyperlinks = true;
            this.rptViewer.Viewer.HyperlinkTarget = "_blank";
            string strRptName = GetReportPath();
            this.rptViewer.ReportPath = strRptName;
            this.rptViewer.Viewer.LocalReport.EnableExternalImages = true;
            DataTable dt = new DataTable();
            dt = GetDataSource();
            // A null table (no DB given) and an empty one both end here, and report parameters are
            // set only when there are rows.
            if (dt == null || dt.Rows.Count <= 0)
            {
                rptViewer.SetNoDataMessage();
            }
            else
            {
                rptViewer.SetReportData(dt);
                rptViewer.SetReportParameters(GetParam());
            }
        }

        private string GetReportPath()
        {
            string strRpt = "CrmManagement/RepairManagement/RepairLeaveReport.rdlc";
            string strReportMenuID = PublicFuction.CNullToStr(this.Request["ReportMenuID"]);
            // Only this menu ID switches to the batch report file; any other value, including
            // none, uses the default report.
            if (strReportMenuID == "6021900930")
            {
                strRpt = "CrmManagement/RepairManagement/RepairBatchLeaveReport.rdlc";
            }
            return strRpt;
        }

        /// <summary>
        /// Only the menu ID and the StatDateF/StatDateT range become report parameters; the other
        /// filters affect the report only through the stored procedure's rows.
        /// </summary>
        private Hashtable GetParam()
        {
            Hashtable htb = new Hashtable()
            {
                {"ReportMenuID",PublicFuction.CNullToStr(this.Request["ReportMenuID"])},
                {"StatDateF",PublicFuction.CNullToStr(this.Request["StatDateF"])},
                {"StatDateT",PublicFuction.CNullToStr(this.Request["StatDateT"])}
            };
            return htb;
        }

        private DataTable GetDataSource()
        {
            string strConn = "";
            string strDB = PublicFuction.CNullToStr(this.Request["DB"]);
            string strReportMenuID = PublicFuction.CNullToStr(this.Request["ReportMenuID"]);
            string strPrecinctIDs = PublicFuction.CNullToStr(this.Request["PrecinctIDs"]);
            string strBatchMode = PublicFuction.CNullToStr(this.Request["BatchMode"]);
            // BatchMode chooses which range is sent: 1 sends BatchYearMonthF/T, 2 sends
            // BatchMonthF/T, and any other value sends both pairs as empty strings.
            string strBatchYearMonthF = (strBatchMode == "1" ? PublicFuction.CNullToStr(this.Request["BatchYearMonthF"]) : "");
            string strBatchYearMonthT = (strBatchMode == "1" ? PublicFuction.CNullToStr(this.Request["BatchYearMonthT"]) : "");
            string strBatchMonthF = (strBatchMode == "2" ? PublicFuction.CNullToStr(this.Request["BatchMonthF"]) : "");
            string strBatchMonthT = (strBatchMode == "2" ? PublicFuction.CNullToStr(this.Request["BatchMonthT"]) : "");
            string strStatDateF = PublicFuction.CNullToStr(this.Request["StatDateF"]);
            string strStatDateT = PublicFuction.CNullToStr(this.Request["StatDateT"]);

            // Without a DB value there is no database to query, and returning null makes
            // BindReport show the no-data message.
            if (string.IsNullOrEmpty(strDB)) return null;
            // int.Parse throws on a DB value that is not a whole number. The connection string
            // found for that ID is decrypted before it is used.
            strConn = new DBAccessPageUrl().GetServerConnStringByDBID(int.Parse(strDB));
            SqlConnection tmpSqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
            ParameterList tmpList = new ParameterList();
            tmpList.addParameter("@ReportMenuID", SqlDbType.NVarChar, -1, strReportMenuID);
            tmpList.addParameter("@PrecinctIDs", SqlDbType.NVarChar, -1, strPrecinctIDs);
            tmpList.addParameter("@BatchYearMonthF", SqlDbType.VarChar, 10, strBatchYearMonthF);
            tmpList.addParameter("@BatchYearMonthT", SqlDbType.VarChar, 10, strBatchYearMonthT);
            tmpList.addParameter("@BatchMonthF", SqlDbType.VarChar, 10, strBatchMonthF);
            tmpList.addParameter("@BatchMonthT", SqlDbType.VarChar, 10, strBatchMonthT);
            tmpList.addParameter("@StatDateF", SqlDbType.VarChar, 10, strStatDateF);
            tmpList.addParameter("@StatDateT", SqlDbType.VarChar, 10, strStatDateT);
            DataTable dt = new DataTable();
            // The procedure's result set fills dt, which BindReport then checks only by its row
            // count.
            ReturnCode tmpReturn = BelleRia.DataSource.RunProc(tmpSqlConn, "SR_RepairLeaveComplete_Get", tmpList, dt);
            return dt;
        }
    }
}
