using System;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Values mix nullable and non-nullable dates: the litigation start, end and case creation
    /// times may be absent, while CreateTime and LastUpdateTime always hold a value, defaulting to
    /// DateTime.MinValue if unset.
    /// </summary>
    public class LitigationRecordEntity
    {

        /// <summary>
        /// LetterTaskID
        /// </summary>
        public int LetterTaskID { get; set; }
        /// <summary>
        /// LetterSerialNum
        /// </summary>
        public string LetterSerialNum { get; set; }
        /// <summary>
        /// HouseID
        /// </summary>
        public int HouseID { get; set; }
        /// <summary>
        /// CustomerID
        /// </summary>
        public int CustomerID { get; set; }
        /// <summary>
        /// LitigationTaskID
        /// </summary>
        public int LitigationTaskID { get; set; }
        /// <summary>
        /// LitigationTaskState
        /// </summary>
        public int LitigationTaskState { get; set; }
        /// <summary>
        /// LitigationStage
        /// </summary>
        public string LitigationStage { get; set; }
        /// <summary>
        /// LitigationMoney
        /// </summary>
        public string LitigationMoney { get; set; }
        /// <summary>
        /// LitigationStartTime
        /// </summary>
        public DateTime? LitigationStartTime { get; set; }
        /// <summary>
        /// LitigationEndTime
        /// </summary>
        public DateTime? LitigationEndTime { get; set; }
        /// <summary>
        /// Court
        /// </summary>
        public string Court { get; set; }
        /// <summary>
        /// Trustee
        /// </summary>
        public string Trustee { get; set; }
        /// <summary>
        /// CaseNumber
        /// </summary>
        public string CaseNumber { get; set; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// CreateUser
        /// </summary>
        public string CreateUser { get; set; }
        /// <summary>
        /// LastUpdateTime
        /// </summary>
        public DateTime LastUpdateTime { get; set; }
        /// <summary>
        /// UpdateUser
        /// </summary>
        public string UpdateUser { get; set; }
        /// <summary>
        /// IsDeleted
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// CaseCreateTime
        /// </summary>
        public DateTime? CaseCreateTime { get; set; }
        /// <summary>
        /// 诉讼律所ID
        /// </summary>
        public string LaywerID { get; set; }

        /// <summary>
        /// 诉讼费用项目
        /// </summary>
        public int ChargeItemID { get; set; }

        /// <summary>
        /// 诉讼费用项目明细ID
        /// </summary>
        public string ChargeDetailID { get; set; }
    }
}
