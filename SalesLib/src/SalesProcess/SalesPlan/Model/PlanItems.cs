/*
 * Shapes of the objects held in the JSON text columns: PlanItem for Plan.ItemJson, PlanResult for
 * PlanDay.PlanResultJson and PlanNextVisit for PlanDay.NextVisitJson. ValueItem wraps a single
 * value of any type.
 */
using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 周计划、月计划的事项（Plan.ItemJson）
    /// </summary>
    public class PlanItem
    {
        /// <summary>
        /// The dates and the weight are kept as plain strings; nothing here parses them.
        /// </summary>
        public String name { get; set; }
        public String finishDate1 { get; set; }
        public String finishDate2 { get; set; }
        public String weight { get; set; }
        /// <summary>附件ID，小于0为未保存的临时附件</summary>
        public Int64 fileid { get; set; }
        /// <summary>附件列表Html</summary>
        public String files { get; set; }
    }

    /// <summary>
    /// 日计划的事项及完成情况（PlanDay.PlanResultJson）
    /// </summary>
    public class PlanResult
    {
        /// <summary>计划事项</summary>
        public String value { get; set; }
        /// <summary>完成情况</summary>
        public String result { get; set; }
        /// <summary>附件ID，小于0为未保存的临时附件</summary>
        public Int64 fileid { get; set; }
        /// <summary>附件列表Html</summary>
        public String files { get; set; }
    }

    /// <summary>
    /// 日计划的下一日拜访计划（PlanDay.NextVisitJson）
    /// </summary>
    public class PlanNextVisit
    {
        public String nextplan { get; set; }
    }

    /// <summary>
    /// 只有一个值的事项
    /// </summary>
    public class ValueItem<T>
    {
        public ValueItem(T value)
        {
            this.value = value;
        }

        public T value { get; set; }
    }
}
