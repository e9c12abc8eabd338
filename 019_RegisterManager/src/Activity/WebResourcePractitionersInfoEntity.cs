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
