 
/*
 * Gathers fixed cache key strings, each exposed as a get-only static property that returns the
 * same literal on every read, so callers share one spelling.
 */
namespace BelleRia.Tools.NSCache.CacheKey
{
    /// <summary>
    /// 系统缓存
    /// </summary>
    public class SystemCacheKey
    {
        /// <summary>
        /// Changing a returned literal changes the key every caller uses, so entries stored under
        /// the old text can no longer be found through it.
        /// </summary>
        public static string DepartmentUser { get { return "SYS_User_QueryByDepartment"; } }

        public static string HouseInfoTree { get { return "SYS_HouseTree_Query"; } }

        public static string All { get { return "All"; } }

        public static string Child { get { return "Child"; } }

        /// <summary>
        /// 主页缓存键
        /// </summary>
        public static string News { get { return "PageIndexNews"; } }

        /// <summary>
        /// 文档缓存键
        /// </summary>
        public static string PageDocuments { get { return "PageDocuments"; } }

        /// <summary>
        /// 模块分页标签缓存键
        /// </summary>
        public static string PageModuleTabs { get { return "PageModuleTabs"; } }
    }
}
