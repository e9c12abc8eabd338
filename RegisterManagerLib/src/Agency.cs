/*
 * Binds RegisterBase to the Register_Agency table; every other behavior comes from the base class.
 */
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 代理机构（表 Register_Agency）
    /// </summary>
    public class Agency : RegisterBase
    {
        public Agency()
            : base("Register_Agency")
        {
        }
    }
}
