/*
 * Fetches the expense reimbursement summary by passing the filter values to the stored procedure
 * Budget_ExpenseReport_Summary and returning the table it fills. The method does no filtering or
 * aggregation of its own.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace BudgetManageLib
{
    /// <summary>
    /// 费用报销报表（页面 PropertyManagement/Budget/ExpenseReportSummaryView 调用）
    /// </summary>
    public class BudgetExpenseReport
    {
        /// <summary>
        /// 费用报销支出统计（汇总）
        /// </summary>
        /// <param name="BeginDate">制单开始日期</param>
        /// <param name="EndDate">制单结束日期</param>
        /// <param name="DepartmentID">报销部门</param>
        /// <param name="Code">费用科目编码</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="ProcessStatusList">流程状态，逗号分隔</param>
        public DataTable Summary(string BeginDate, string EndDate, string DepartmentID, string Code, long UserID, string ProcessStatusList)
        {
            ParameterList pl = new ParameterList();
            // The dates go in as strings of up to 20 characters, and the procedure interprets
            // them.
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, DepartmentID);
            // The Code argument is bound under the parameter name @SubjectCode.
            pl.addParameter("@SubjectCode", SqlDbType.VarChar, 100, Code);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            // The comma-separated status list goes in as one string, and splitting it is left to
            // the procedure.
            pl.addParameter("@ProcessStatusList", SqlDbType.VarChar, 0, ProcessStatusList);
            DataTable dt = new DataTable();
            DataSource.RunProc("Budget_ExpenseReport_Summary", pl, dt);
            return dt;
        }
    }
}
