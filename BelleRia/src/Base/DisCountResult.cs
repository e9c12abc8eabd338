/*
 * Result object for customer discount details, serialized to JSON. It holds a list of rows, each
 * summed per property, house, customer, charge item and period.
 */
using System.Collections.Generic;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：DisCountResult.cs
    ///  功能：客户减免信息的返回结果（DoHttpPost.InsertJson 序列化为 JSON）
    /// </summary>
    public class DisCountResult
    {
        /// <summary>
        /// 减免明细（按房屋、客户、收费项目、期间汇总）
        /// </summary>
        public List<DisCountDetailResult> List { get; set; }
    }

    /// <summary>
    /// 减免明细
    /// </summary>
    public class DisCountDetailResult
    {
        /// <summary>
        /// Every field, including the IDs, amounts and rate, is a string, so the JSON carries them
        /// as text exactly as they were set.
        /// </summary>
        public string PrecinctId { get; set; }
        public string PrecinctName { get; set; }
        public string HouseName { get; set; }
        public string CustomerName { get; set; }
        public string ChargeItemName { get; set; }
        public string CalctDate { get; set; }
        public string BeforeAmount { get; set; }
        public string ModifyAmount { get; set; }
        public string AfterAmount { get; set; }
        public string Rate { get; set; }
        public string HouseID { get; set; }
        public string CustomerID { get; set; }
        public string ChargeItemID { get; set; }
    }
}
