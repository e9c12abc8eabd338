namespace BelleRia.Base
{
    /// <summary>
    ///  类名：DBAccessPageUrlEntity.cs
    ///  功能：页面地址与分库的对应（System_DBAccessPageUrl 缓存行）
    /// </summary>
    public class DBAccessPageUrlEntity
    {
        /// <summary>
        /// 页面地址
        /// </summary>
        public string PageUrl { get; set; }

        /// <summary>
        /// 数据库类型 1.业主权限/2.资产权限
        /// </summary>
        public int DBType { get; set; }

        /// <summary>
        /// 数据库编号
        /// </summary>
        public int DBID { get; set; }

        /// <summary>
        /// 是否读库
        /// </summary>
        public bool isRead { get; set; }
    }
}
