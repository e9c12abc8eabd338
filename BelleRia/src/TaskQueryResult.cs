using System.Data;
using BelleRia.Base;

namespace BelleRia
{
    /// <summary>
    ///  类名：TaskQueryResult.cs
    ///  功能：多库并发查询时一个库的结果
    /// </summary>
    public class TaskQueryResult
    {
        /// <summary>
        /// 数据库编号
        /// </summary>
        public long DbId { get; set; }

        /// <summary>
        /// 查询结果表
        /// </summary>
        public DataTable Dt { get; set; }

        /// <summary>
        /// 查询结果集
        /// </summary>
        public DataSet Ds { get; set; }

        /// <summary>
        /// 返回代码
        /// </summary>
        public ReturnCode ReturnCode { get; set; }
    }
}
