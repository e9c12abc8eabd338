/*
 * Holds one row of a week or month sales plan. Its items are kept as JSON text in ItemJson, and
 * its per-day targets live in PlanDetail rows linked by PlanID. PlanService reads, saves and
 * audits it.
 */
using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 销售周计划、月计划（表Sales_Plan）
    /// </summary>
    public class Plan
    {
        public Int32 ID { get; set; }
        public Int32 UserID { get; set; }
        /// <summary>项目ID</summary>
        public Int32 PrecinctID { get; set; }
        /// <summary>计划日期（所在周、月即计划期间）</summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// Stored as the enum's int value; PlanService casts it in both directions.
        /// </summary>
        public PlanType PlanType { get; set; }
        /// <summary>计划事项（PlanItem列表的Json）</summary>
        public String ItemJson { get; set; }
        /// <summary>附件ID</summary>
        public Int64 FileID { get; set; }
        /// <summary>状态：-1未保存，审核后为审核状态</summary>
        public Int32 Sta { get; set; }
        /// <summary>审核人</summary>
        public String Leader { get; set; }
        /// <summary>审核意见</summary>
        public String Opinion { get; set; }
    }
}
