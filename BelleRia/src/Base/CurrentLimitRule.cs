/*
 * Caps how many database operations run at once in this process. The running counter is static and
 * shared by every instance, while entered is per instance, so each instance's End releases at most
 * the one slot its Begin took.
 */
using System.Configuration;
using System.Threading;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：CurrentLimitRule.cs
    ///  功能：数据访问限流。Begin 占用一个并发名额，超过 appSettings CurrentLimit（大于0时）返回负代码；End 释放名额
    /// </summary>
    public class CurrentLimitRule
    {
        private static int running = 0;
        private bool entered = false;

        /// <summary>
        /// 同时执行的数据库操作上限，0 或未配置为不限
        /// </summary>
        public static int Limit
        {
            get { return PublicFuction.CNullToInt(ConfigurationManager.AppSettings["CurrentLimit"]); }
        }

        /// <summary>
        /// 申请执行名额
        /// </summary>
        /// <param name="commandText">要执行的语句或过程（记入提示）</param>
        /// <returns>Code 为 100 可以执行，负数表示系统繁忙</returns>
        public ReturnCode Begin(string commandText)
        {
            ReturnCode rc = new ReturnCode();
            // The counter is incremented before checking. Example: with a limit of 2, a third
            // concurrent caller sees 3, decrements back to 2 and gets -200.
            int count = Interlocked.Increment(ref running);
            // The limit is reread from configuration on every call.
            int limit = Limit;
            if (limit > 0 && count > limit)
            {
                Interlocked.Decrement(ref running);
                rc.Code = -200;
                rc.Summary = "系统繁忙，请稍后再试";
                return rc;
            }
            entered = true;
            rc.Code = 100;
            return rc;
        }

        /// <summary>
        /// 释放执行名额
        /// </summary>
        public void End()
        {
            // End after a rejected Begin, or a second End, does nothing, so the counter never
            // drops for a slot that was not held.
            if (entered)
            {
                entered = false;
                Interlocked.Decrement(ref running);
            }
        }
    }
}
