using System;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维保修考核设置实体（SR_RepairExamine，每个菜单一条）
    /// </summary>
    [Serializable]
    public partial class RepairExamineEntity : NSEntityBase
    {
        /// <summary>
        /// 考核设置所属菜单
        /// </summary>
        public string MenuID { get; set; }

        /// <summary>
        /// 考核报表（1、2、3）
        /// </summary>
        public int ReportMenu { get; set; }

        /// <summary>
        /// 历史维修天数
        /// </summary>
        public int HistoryRepairDay { get; set; }

        /// <summary>
        /// 每日系数
        /// </summary>
        public decimal DayCoefficient { get; set; }

        /// <summary>
        /// 最大天数
        /// </summary>
        public int MaxDay { get; set; }

        /// <summary>
        /// 第1个月系数
        /// </summary>
        public decimal OneMonthCoefficient { get; set; }

        /// <summary>
        /// 第2个月系数
        /// </summary>
        public decimal TwoMonthCoefficient { get; set; }

        /// <summary>
        /// 第3个月系数
        /// </summary>
        public decimal ThreeMonthCoefficient { get; set; }

        /// <summary>
        /// 第4个月系数
        /// </summary>
        public decimal FourMonthCoefficient { get; set; }

        /// <summary>
        /// 第5个月系数
        /// </summary>
        public decimal FiveMonthCoefficient { get; set; }

        /// <summary>
        /// 第6个月系数
        /// </summary>
        public decimal SixMonthCoefficient { get; set; }

        /// <summary>
        /// 第7个月系数
        /// </summary>
        public decimal SevenMonthCoefficient { get; set; }

        /// <summary>
        /// 第8个月系数
        /// </summary>
        public decimal EightMonthCoefficient { get; set; }

        /// <summary>
        /// 第9个月系数
        /// </summary>
        public decimal NineMonthCoefficient { get; set; }

        /// <summary>
        /// 第10个月系数
        /// </summary>
        public decimal TenMonthCoefficient { get; set; }

        /// <summary>
        /// 第11个月系数
        /// </summary>
        public decimal ElevenMonthCoefficient { get; set; }

        /// <summary>
        /// 第12个月系数
        /// </summary>
        public decimal TwelveMonthCoefficient { get; set; }

        /// <summary>
        /// 十三个月以上系数
        /// </summary>
        public decimal ThirteenUpMonthCoefficient { get; set; }

    }
}
