/*
 * Process-wide singleton buffer for query results. When a session exists, values go into it under
 * a "DataBuffer_" key prefix, so they stay per user. Without a session they go into a shared
 * dictionary guarded by a lock. Values written in one mode cannot be read in the other.
 */
using System.Collections.Generic;
using System.Web;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：DataBuffer.cs
    ///  功能：查询结果缓冲区。有会话时按用户会话保存，否则保存在进程中
    /// </summary>
    public class DataBuffer
    {
        private static readonly DataBuffer instance = new DataBuffer();
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        private const string SessionPrefix = "DataBuffer_";

        private DataBuffer()
        {
        }

        public static DataBuffer Instance
        {
            get { return instance; }
        }

        public void SetData(string key, object value)
        {
            HttpContext context = HttpContext.Current;
            if (context != null && context.Session != null)
            {
                context.Session[SessionPrefix + key] = value;
                return;
            }
            // The fallback dictionary is shared by all threads, so both writes and reads take the
            // lock.
            lock (items)
                items[key] = value;
        }

        /// <summary>
        /// 取缓冲的数据，没有时为 null
        /// </summary>
        public object GetData(string key)
        {
            HttpContext context = HttpContext.Current;
            if (context != null && context.Session != null)
                return context.Session[SessionPrefix + key];
            lock (items)
            {
                object value;
                // A missing key and a stored null both return null.
                return items.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
