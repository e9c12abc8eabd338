/*
 * Keeps NSList objects in one process-wide dictionary keyed by string, and every read and write
 * happens under a lock on that dictionary. GetList and AddList do nothing when appSettings
 * IsCacheEnabled is "0", but Delete and DeleteLike run either way, so entries stored earlier can
 * still be cleared. Entries stay until they are removed; nothing here expires them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using BelleRia.Base;

namespace BelleRia.Tools.NSCache
{
    /// <summary>
    ///  类名：CacheManage.cs
    ///  功能：进程内的列表缓存。键由 KeyRule.GenKey 生成；DeleteLike 删除以给定键开头的所有缓存
    /// </summary>
    public static class CacheManage
    {
        /// <summary>
        /// All threads in the process share this dictionary, and it is also the lock object.
        /// </summary>
        private static readonly Dictionary<string, object> items = new Dictionary<string, object>();

        /// <summary>
        /// 是否启用缓存（appSettings IsCacheEnabled 为 0 时关闭）
        /// </summary>
        public static bool isCacheEnabled
        {
            // Only the exact string "0" disables caching; a missing setting or any other value
            // enables it.
            get { return ConfigurationManager.AppSettings["IsCacheEnabled"] != "0"; }
        }

        /// <summary>
        /// 取缓存的列表，没有时返回 null
        /// </summary>
        public static NSList<T> GetList<T>(string key) where T : new()
        {
            if (!isCacheEnabled) return null;
            lock (items)
            {
                object value;
                // "as" yields null when the stored list has a different element type, so a key
                // reused for another T reads as a miss.
                return items.TryGetValue(key, out value) ? value as NSList<T> : null;
            }
        }

        /// <summary>
        /// 缓存列表
        /// </summary>
        public static void AddList<T>(string key, NSList<T> list) where T : new()
        {
            if (!isCacheEnabled) return;
            lock (items)
            {
                // Indexer assignment replaces any list already stored under the key.
                items[key] = list;
            }
        }

        /// <summary>
        /// 删除一个缓存
        /// </summary>
        public static void Delete(string key)
        {
            lock (items)
            {
                items.Remove(key);
            }
        }

        /// <summary>
        /// 删除以给定键开头的所有缓存
        /// </summary>
        public static void DeleteLike(IEnumerable<string> keys)
        {
            lock (items)
            {
                // Matches are collected first because removing entries while enumerating
                // items.Keys would throw.
                List<string> remove = new List<string>();
                foreach (string key in keys)
                {
                    foreach (string item in items.Keys)
                    {
                        // This is an ordinal prefix match: the prefix "Vac_" removes "Vac_List_1"
                        // and "Vac_Sum", and an empty prefix removes every entry. A key matched by
                        // two prefixes is listed twice, and the second Remove simply finds
                        // nothing.
                        if (item.StartsWith(key, StringComparison.Ordinal))
                            remove.Add(item);
                    }
                }
                foreach (string item in remove)
                    items.Remove(item);
            }
        }
    }
}
