namespace BelleRia.Base
{
    /// <summary>
    ///  类名：DBModule.cs
    ///  功能：数据库类型对应的库及连接串（System_DBModule 行）
    /// </summary>
    public class DBModule
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        public int DBType { get; set; }

        /// <summary>
        /// 数据库编号
        /// </summary>
        public int DBAccessID { get; set; }

        /// <summary>
        /// 连接串
        /// </summary>
        public string DBConn { get; set; }
    }
}
