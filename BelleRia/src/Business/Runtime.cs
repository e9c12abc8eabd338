/*
 * Keeps one process-wide SysBuffer behind a lock and hands out a new EntityFactory on the system
 * connection string for each call.
 */
using BelleRia.Base;
using Grove.ORM;

namespace BelleRia.Business
{
    /// <summary>
    ///  类名：Runtime.cs
    ///  功能：运行期共用对象：系统缓冲（SysBuffer）和实体工厂（工作流等实体的持久化）
    /// </summary>
    public static class Runtime
    {
        private static SysBuffer buffer;
        private static readonly object locker = new object();

        /// <summary>
        /// 系统缓冲，首次使用或上次加载失败时加载
        /// </summary>
        public static SysBuffer Buffer
        {
            get
            {
                lock (locker)
                {
                    // An empty buffer is replaced on the next access, so a failed load is retried;
                    // the lock keeps concurrent callers from building two.
                    if (buffer == null || buffer.IsEmpty)
                        buffer = new SysBuffer();
                    return buffer;
                }
            }
        }

        /// <summary>
        /// 实体工厂，使用系统连接串
        /// </summary>
        public static EntityFactory GetFactory()
        {
            return new EntityFactory(SysConfig.ConnectionString);
        }
    }
}
