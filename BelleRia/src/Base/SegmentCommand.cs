namespace BelleRia.Base
{
    /// <summary>
    /// 多分区单元查询
    /// </summary>
    public class SegmentCommand
    {
        /// <summary>
        /// 数据库请求文本
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// 参数列表
        /// </summary>
        public ParameterList ParameterList { get; set; }

        /// <summary>
        /// 主库/分库
        /// </summary>
        public long DbId { get; set; }
    }
}
