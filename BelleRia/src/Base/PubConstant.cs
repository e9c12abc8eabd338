using System;

namespace BelleRia.Base
{
    /// <summary>
    /// 公共常量
    /// </summary>
    public static class PubConstant
    {
        /// <summary>
        /// 单据审批状态：0 未提交，1 审批中，2 审批通过，3 审批不通过
        /// </summary>
        public enum ApproveState
        {
            UnApprove = 0,
            Approving = 1,
            ApproveTrue = 2,
            ApproveFalse = 3
        }
    }
}
