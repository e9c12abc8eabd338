/*
 * Returns one page of receivable-adjustment detail rows whose ErrorMsg is not '成功', with house,
 * customer and charge names. It also returns the total count of such rows, both from a single
 * two-statement query.
 */
using System;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Charge
{
    /// <summary>
    /// 应收调整流程失败日志（页面 ChargeModifyFailList 调用）
    /// </summary>
    public partial class ShouldChargeDiscount
    {
        /// <summary>
        /// 得到调整失败日志（分页）：应收调整流程明细中 errormsg 不为'成功'的行
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页码（从0开始）</param>
        /// <param name="condition">查询条件（以 and 开头的条件串）</param>
        /// <returns>Tables[0] 当前页数据（RowIndex 为页内序号），Tables[1] 总条数</returns>
        public DataSet GetModifyFailInfo(int pageSize, int currentPage, string condition)
        {
            StringBuilder sb = new StringBuilder();
            // AllIndex numbers every matching row before paging, newest TaskID first and then by
            // ID within a task.
            sb.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY a.TaskID DESC,a.ID) AllIndex,a.TaskID AS Number,h.HouseName,b.CustomerName,c.ChargeName,");
            sb.AppendLine("a.ChargeSum,a.BeforeAmount,a.ModifyAmount,a.AfterAmount,");
            sb.AppendLine("(CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate,a.ErrorMsg");
            sb.AppendLine("FROM Wygl_BPM_ShouldChargeModifyInfoDetail a with (nolock)");
            sb.AppendLine("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock) ON a.CustomerID = b.ID");
            sb.AppendLine("LEFT JOIN dbo.Wygl_Charge_ChargeStandard c with (nolock) ON c.ID = a.ChargeID");
            sb.AppendLine("LEFT JOIN dbo.CRM_HouseInfo h with (nolock) ON h.ID = a.HouseID");
            sb.AppendLine("WHERE a.ErrorMsg <> '成功'");
            // condition goes on its own line after the WHERE clause, so it must begin with and;
            // without it, every non-success row is returned.
            if (!string.IsNullOrEmpty(condition))
            {
                sb.AppendLine(condition);
            }

            // currentPage counts from 0. With pageSize 20 and currentPage 2, rows 41 to 60 are
            // kept, and RowIndex = AllIndex - 40 runs from 1 to 20.
            int startRowIndex = currentPage * pageSize + 1;
            int endRowIndex = (currentPage + 1) * pageSize;

            StringBuilder query = new StringBuilder();
            query.AppendLine("SELECT t.AllIndex - " + (startRowIndex - 1) + " AS RowIndex,t.* FROM (");
            query.AppendLine(sb.ToString());
            query.AppendLine(") t WHERE t.AllIndex BETWEEN " + startRowIndex + " AND " + endRowIndex + " ORDER BY t.AllIndex");
            // The count repeats the same filtered query, so Tables[1] holds the total across all
            // pages, not only the rows returned.
            query.AppendLine("SELECT COUNT(*) CNT FROM (");
            query.AppendLine(sb.ToString());
            query.AppendLine(") t");

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(query.ToString(), null, ds);
            return ds;
        }
    }
}
