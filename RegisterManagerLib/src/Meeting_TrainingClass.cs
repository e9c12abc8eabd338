/*
 * Binds the inherited table operations to Register_Meeting_TrainingClass and adds nothing of its
 * own.
 */
namespace RegisterManagerLib
{
    /// <summary>
    /// 会议培训班（表 Register_Meeting_TrainingClass）
    /// </summary>
    public class Meeting_TrainingClass : RegisterBase
    {
        public Meeting_TrainingClass()
            : base("Register_Meeting_TrainingClass")
        {
        }
    }
}
