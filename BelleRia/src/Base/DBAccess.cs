using System;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：DBAccess.cs
    ///  功能：一个可访问的数据库（分库）：编号、名称、连接串和类型
    /// </summary>
    [Serializable]
    public class DBAccess
    {
        /// <summary>
        /// 数据库编号
        /// </summary>
        public long DBAccessID { get; set; }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DBAccessName { get; set; }

        /// <summary>
        /// 连接串（加密保存）
        /// </summary>
        public string ConnStr { get; set; }

        /// <summary>
        /// 类型 1.业主权限/2.资产权限
        /// </summary>
        public int DBType { get; set; }

        /// <summary>
        /// 所属公司
        /// </summary>
        public string DepartmentID { get; set; }

        /// <summary>
        /// 是否当前选中：1 选中
        /// </summary>
        public int IsChecked { get; set; }
    }
}
