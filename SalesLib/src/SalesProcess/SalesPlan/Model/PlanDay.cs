/*
 * Holds one row of a daily sales plan: the day's call and visit targets, the results, and the
 * next-day plans, with each list stored as JSON text. PlanDayService reads, saves and audits it.
 */
using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 销售日计划（表Sales_PlanDay）
    /// </summary>
    public class PlanDay
    {
        public Int32 ID { get; set; }
        public Int32 UserID { get; set; }
        /// <summary>项目ID</summary>
        public Int32 PrecinctID { get; set; }
        /// <summary>
        /// PlanDayService matches this by calendar day, so the time of day does not matter.
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>计划来电数</summary>
        public Int32 CallPlan { get; set; }
        /// <summary>计划拜访数</summary>
        public Int32 VisitPlan { get; set; }
        /// <summary>计划及完成情况（PlanResult列表的Json）</summary>
        public String PlanResultJson { get; set; }
        /// <summary>下一日计划来电数</summary>
        public Int32 NextCall { get; set; }
        /// <summary>下一日计划拜访客户数</summary>
        public Int32 NextCustomer { get; set; }
        /// <summary>下一日拜访计划（PlanNextVisit列表的Json）</summary>
        public String NextVisitJson { get; set; }
        /// <summary>状态：-1未保存，审核后为审核状态</summary>
        public Int32 Sta { get; set; }
        /// <summary>审核人</summary>
        public String Leader { get; set; }
        /// <summary>审核意见</summary>
        public String Opinion { get; set; }
    }
}
