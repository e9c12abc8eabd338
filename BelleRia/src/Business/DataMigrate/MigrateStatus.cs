/*
 * Status codes for a migration run and for its steps, each carrying its display text in a
 * Description attribute.
 */
using System.ComponentModel;

namespace BelleRia.Business.DataMigrate
{
    /// <summary>
    /// 迁移状态（System_MigrateInfo.MigrateStatus）
    /// </summary>
    public enum MigrateStatus
    {
        [Description("未执行")]
        NoExcute = 0,
        [Description("执行中")]
        Excuting = 1,
        [Description("成功")]
        Success = 2,
        [Description("失败")]
        Fail = 3
    }

    /// <summary>
    /// 迁移步骤状态
    /// </summary>
    public enum MigrateStepStatus
    {
        [Description("未执行")]
        NoExcute = 0,
        /// <summary>
        /// There is no 1 here, so step and run codes line up for the states they share.
        /// </summary>
        [Description("成功")]
        Success = 2,
        [Description("失败")]
        Fail = 3
    }
}
