/*
 * Holds one day's call and visit targets inside a week or month plan. PlanService deletes all
 * details of a plan and inserts them again on every save.
 */
using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 周计划、月计划的明细：按日的来电、拜访计划（表Sales_PlanDetail）
    /// </summary>
    public class PlanDetail
    {
        public Int32 ID { get; set; }
        /// <summary>
        /// Refers to Plan.ID of the owning week or month plan.
        /// </summary>
        public Int32 PlanID { get; set; }
        public DateTime PlanDate { get; set; }
        /// <summary>计划来电数</summary>
        public Int32 CallPlan { get; set; }
        /// <summary>计划拜访数</summary>
        public Int32 VisitPlan { get; set; }
        public String Remark { get; set; }
    }
}
