using System;

namespace BelleRia.Entities
{
    /// <summary>
    ///  类名：EInformation.cs
    ///  功能：执行流程动作时附带的处理信息（处理人、意见、提醒）
    /// </summary>
    [Serializable]
    public class EInformation
    {
        /// <summary>
        /// 处理人，大于0时写入环节的处理人和处理时间
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 处理意见，非空时写入环节
        /// </summary>
        public string Advice { get; set; }

        /// <summary>
        /// 提醒消息ID
        /// </summary>
        public long MessageID { get; set; }

        /// <summary>
        /// 催办人，大于0时记入环节并累计催办次数
        /// </summary>
        public long WakeUserID { get; set; }
    }
}
