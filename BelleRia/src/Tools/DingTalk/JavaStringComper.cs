using System.Collections.Generic;

namespace BelleRia.Tools.DingTalk
{
    /// <summary>
    /// Java字符串比较器
    /// </summary>
    public class JavaStringComper : IComparer<string>
    {
        /// <summary>
        /// Uses ordinal code-unit order, not the current culture's comparison rules.
        /// </summary>
        public int Compare(string x, string y)
        {
            return string.CompareOrdinal(x, y); //该比较实现值比较
        }
    }
}
