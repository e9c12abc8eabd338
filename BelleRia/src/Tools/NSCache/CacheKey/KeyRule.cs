 
/*
 * Builds cache key text from a prefix and parameters, using two fixed separators exposed as static
 * properties.
 */
namespace BelleRia.Tools.NSCache.CacheKey
{
    /// <summary>
    /// 缓存键规则.
    /// </summary>
    public class KeyRule
    {
        /// <summary>
        /// 缓存键与参数间分隔符.
        /// </summary>
        public static string KeySeparator { get { return "#"; } }
        /// <summary>
        /// 缓存键参数间分隔符.
        /// </summary>
        public static string ParamSeparator { get { return "_"; } }
        /// <summary>
        /// 这里要求：传入的缓存key不能带"#"，也不能带"_"，不能带import_withsccode的,会导致无法通知的
        /// 缓存键的约定.比如，主题地址的缓存键为：
        /// MOF_HST_TOPICURL#127.0.0.1:8080/SunToExcel.exe_42該1_42該2_MNQ_2018-05-23
        /// 我们可以设定：prefix为MOF_HST_TOPICURL，即#之前的值，
        /// # 后面则为参数列表，且以 "_" 来分隔各个参数.
        /// </summary>
        /// <returns>缓存键</returns>
        public static string GenKey(string prefix, params string[] paramArray)
        {
            // The "#" follows the prefix and a "_" then precedes every parameter, so
            // GenKey("P","a","b") gives "P#_a_b" and no parameters give "P#"; a null element adds
            // only its separator.
            string cacheKey = prefix + KeySeparator;
            foreach (string s in paramArray)
            {
                cacheKey = cacheKey + ParamSeparator + s;
            }
            return cacheKey;
        }
    }
}
