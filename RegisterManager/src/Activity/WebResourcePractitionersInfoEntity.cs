/*
 * Holds one row of a practitioner-information declaration as a serializable entity derived from
 * NSEntityBase. A nested byte-backed EnumStatus lists the declaration states. The status property
 * is a plain byte rather than EnumStatus, so a stored 1 corresponds to EnumStatus.Submit only
 * after a cast.
 */
using System;
using BelleRia.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 从业人员信息申报实体（表 Register_WebResourcePractitionersInfo）
    /// </summary>
    [Serializable]
    public class WebResourcePractitionersInfoEntity : NSEntityBase
    {
        public long ResourceID { get; set; }
        public long TypeId { get; set; }
        public string ResourceTitle { get; set; }
        public string MemberName { get; set; }
        public byte status { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 申报状态
        /// </summary>
        public enum EnumStatus : byte
        {
            /// <summary>录入</summary>
            InPut = 0,
            /// <summary>提交</summary>
            Submit = 1,
            /// <summary>驳回</summary>
            Back = 2,
            /// <summary>审核通过</summary>
            Agree = 3
        }
    }
}
