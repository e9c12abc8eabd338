/*
 * Renders call in/out records through a local RDLC report, on the first GET only. GetDataSource
 * builds a where fragment from the condition query string plus optional BDate and EDate bounds on
 * A.CreateTime, then fetches matching rows from CallInOut.GetByQuery. BindReport either shows a
 * no-data message or gives rptViewer the rows and an empty parameter table.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Base;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class CallInOutPrint : BasePage
    {
        ServiceLib.CallCenter.CallInOut bllCallInOut = new ServiceLib.CallCenter.CallInOut();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindReport();
            }           
        }

        private void BindReport()
        {
            rptViewer.ReportPath = GetReportPath();
            rptViewer.Viewer.LocalReport.EnableExternalImages = true;

            var dataSource = GetDataSource();
            // With no rows, no report data or parameters are set and only the no-data message is
            // shown.
            if (dataSource == null || dataSource.Rows.Count <= 0)
            {
                rptViewer.SetNoDataMessage();
            }
            else
            {
                rptViewer.SetReportData(dataSource);
                rptViewer.SetReportParameters(GetParam());
            }
        }

        private string GetReportPath()
        {
            return "CrmManagement/ServiceManagement/CallInOutPrint.rdlc";
        }

        private System.Data.DataTable GetDataSource()//获取数据源
        {
            var where = Request.QueryString["condition"];
            where = PublicFrame.FormatCondition(where);

            // Each date bound is added only when its parameter exists, after CNullToDateString
            // formatting.
            if (Request["BDate"] != null)
            {
                where += " and A.CreateTime >='" + PublicFuction.CNullToDateString(Request["BDate"]) + "'";
            }
            if (Request["EDate"] != null)
            {
                where += " and A.CreateTime <='" + PublicFuction.CNullToDateString(Request["EDate"]) + "'";
            }
            // Only when the formatted condition is empty and neither date was given does the
            // filter fall back to records created from now onward.
            if (string.IsNullOrEmpty(where))
            {
                where += " and A.CreateTime >='" + BelleRia.Base.PublicFuction.CNullToDateString(DateTime.Now) + "'";
            }
            
           
            int recordCount = 0;
            // A page size of 999999 on page 0 pulls all matching rows into one report. recordCount
            // is not read afterwards.
            var dtReport = bllCallInOut.GetByQuery(999999, 0, where, "", out recordCount);
            return dtReport;
        }

        private Hashtable GetParam()
        {
            // The report receives an empty parameter table.
            var ht = new Hashtable();
           
            return ht;
        }
    }
}
