/*
 * Binds the base record operations to the training notice table and adds nothing.
 */
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训通知（表 Register_TrainingNotice）
    /// </summary>
    public class TrainingNotice : RegisterBase
    {
        public TrainingNotice()
            : base("Register_TrainingNotice")
        {
        }
    }
}
