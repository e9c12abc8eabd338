/*
 * Fills a report viewer with an expense reimbursement summary for a date range chosen from request
 * values. Page_Load calls Bind on every request, including postbacks. Bind derives the begin and
 * end dates from rDateType, gathers the subject code, department and process status filters plus
 * the session user, and fetches rows through GetData from BudgetExpenseReport.Summary. When rows
 * come back, it sets the report data and the Company, Title and DateRange parameters; otherwise it
 * shows the viewer's no-data message.
 */
using System;
using System.Data;
using BelleRia.Base;
using Microsoft.Reporting.WebForms;

namespace webroot.PropertyManagement.Budget
{
    /// <summary>
    /// ExpenseReportSummaryView 的摘要说明。
    /// </summary>
    public class ExpenseReportSummaryView : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected WebRoot.ExtendControl.ReportViewerControl rvcExpenseReportSummary;

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, so the report is rebuilt from the current request values each
            // time.
            Bind();
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            //日期类型0年1本月2上月3自定义
            string DateType = Request["rDateType"];
            //初始时间
            string BeginDate;
            //结束时间
            string EndDate;
            // rDateType must be present, since calling Equals on null throws. "0" means this year,
            // "1" this month, "2" last month, and any other value a custom range.
            if (DateType.Equals("0"))
            {
                //本年
                BeginDate = DateTime.Now.ToString("yyyy-01-01");
                EndDate = DateTime.Now.ToString("yyyy-12-31");
            }
            else if (DateType.Equals("1"))
            {
                //本月
                BeginDate = DateTime.Now.ToString("yyyy-MM-01");
                // The month end is the first day of next month minus one day. This gives day 30 in
                // a 30-day month and day 28 or 29 in February.
                EndDate = DateTime.Now.AddMonths(1).ToString("yyyy-MM-01").CStrToDate().AddDays(-1).ToString("yyyy-MM-dd");
            }
            else if (DateType.Equals("2"))
            {
                //上月
                BeginDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01");
                // Last month ends the day before the first of this month. Its start uses day 01
                // regardless of the current day.
                EndDate = DateTime.Now.ToString("yyyy-MM-01").CStrToDate().AddDays(-1).ToString("yyyy-MM-dd");
            }
            else
            {
                //自定义
                BeginDate = Request["BeginDate"];
                // Custom dates are passed through as given, without parsing or checks.
                EndDate = Request["EndDate"];
            }

            string code = Request["txtSubjectCode"];

            string ProcessStatusList = "";
            if (!string.IsNullOrEmpty(Request["ProcessStatus"]))
            {
                ProcessStatusList = Request["ProcessStatus"];
            }

            //加载
            DataTable dataTable = this.GetData(BeginDate, EndDate,Request["hndDepartmentID"], code, Session["UserID"].CNullToInt64(), ProcessStatusList);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                this.rvcExpenseReportSummary.SetReportData(dataTable);
                string Title = "";
                string DateRange = "";
                if (DateType.Equals("0"))
                {
                    //本年
                    Title = DateTime.Now.Year.ToString() + "年";
                }
                else
                {
                    // For the year type, the year goes into the title and DateRange stays empty;
                    // for the other types, the range is shown instead.
                    DateRange += "统计范围:" + BeginDate + "至" + EndDate;
                }
                Title += Request["txtDepartmentName"] + "费用报销支出统计表";

                // Session["companyName"] must be set, because ToString on a missing value throws.
                ReportParameter ReportParameter1 = new ReportParameter("Company", Session["companyName"].ToString());
                ReportParameter ReportParameter2 = new ReportParameter("Title", Title);
                ReportParameter ReportParameter3 = new ReportParameter("DateRange", DateRange);
                this.rvcExpenseReportSummary.Report.SetParameters(new ReportParameter[] { ReportParameter1, ReportParameter2, ReportParameter3 });
            }
            else
            {
                this.rvcExpenseReportSummary.SetNoDataMessage();
            }
        }

        /// <summary>
        /// 报表数据查询
        /// </summary>
        /// <param name="BeginDate">制单开始日期</param>
        /// <param name="EndDate">制单结束日期</param>
        /// <param name="DepartmentID">报销部门</param>
        /// <param name="code">费用科目编码</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="ProcessStatusList">流程状态</param>
        /// <returns></returns>
        private DataTable GetData(string BeginDate, string EndDate, string DepartmentID,string code, long UserID,string ProcessStatusList)
        {
            // Passes the filters through unchanged to BudgetExpenseReport.Summary and returns its
            // table, which may be null or empty.
            return new BudgetManageLib.BudgetExpenseReport().Summary(BeginDate, EndDate,DepartmentID,code, UserID, ProcessStatusList);
        }
    }
}
