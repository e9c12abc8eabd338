using System.Collections.Generic;

namespace BelleRia.Tools.DingTalk
{
    /// <summary>
    /// Java字符串比较器
    /// </summary>
    public class JavaStringComper : IComparer<string>
    {
        /// <summary>
        /// Uses the current culture's comparison rules, not ordinal code-unit order.
        /// </summary>
        public int Compare(string x, string y)
        {
            return string.Compare(x, y); //该比较实现值比较
        }
    }
}
