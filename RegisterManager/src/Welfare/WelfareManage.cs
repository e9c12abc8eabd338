/*
 * Deletes member welfare records by passing the given ID text to the base class Delete for
 * Register_Welfare.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Welfare
{
    /// <summary>
    /// 会员福利（表 Register_Welfare）
    /// </summary>
    public class WelfareManage : RegisterBase
    {
        public WelfareManage()
            : base("Register_Welfare")
        {
        }

        /// <summary>
        /// 删除福利，id 可为逗号分隔的多个编号
        /// </summary>
        public ReturnCode deleteWelfare(string id)
        {
            // Returns the base Delete's ReturnCode unchanged.
            return Delete(id);
        }
    }
}
