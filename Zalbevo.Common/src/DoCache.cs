using System;
using System.Web;
using System.Web.Caching;

namespace Zalbevo.Common
{
    /// <summary>
    /// 系统缓存：放入 HttpRuntime.Cache，到期自动移除
    /// </summary>
    public class DoCache
    {
        /// <summary>
        /// 设置缓存值
        /// </summary>
        /// <param name="cacheKey">键</param>
        /// <param name="objObject">值</param>
        /// <param name="seconds">有效秒数（绝对过期）</param>
        public static void SetCache(string cacheKey, object objObject, int seconds)
        {
            HttpRuntime.Cache.Insert(cacheKey, objObject, null, DateTime.Now.AddSeconds(seconds), Cache.NoSlidingExpiration);
        }
    }
}
