/*
 * Numbers stored in Sales_Plan.PlanType: day 1, week 2, month 3.
 */
using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 销售计划类型
    /// </summary>
    public enum PlanType
    {
        日计划 = 1,
        周计划 = 2,
        月计划 = 3
    }
}
