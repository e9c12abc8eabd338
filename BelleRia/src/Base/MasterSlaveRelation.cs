namespace BelleRia.Base
{
    /// <summary>
    ///  类名：MasterSlaveRelation.cs
    ///  功能：主库与从库的对应（System_DBMasterSlaveRelation 行）
    /// </summary>
    public class MasterSlaveRelation
    {
        public int Id { get; set; }

        /// <summary>
        /// 主库编号
        /// </summary>
        public int MasterDbId { get; set; }

        /// <summary>
        /// 从库编号
        /// </summary>
        public int SlaveDbId { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public int DBType { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsUse { get; set; }
    }
}
