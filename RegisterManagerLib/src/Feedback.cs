/*
 * Binds RegisterBase to the Register_Feedback table and adds nothing beyond that constructor.
 */
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 意见反馈（表 Register_Feedback）
    /// </summary>
    public class Feedback : RegisterBase
    {
        public Feedback()
            : base("Register_Feedback")
        {
        }
    }
}
