using BelleRia.Ado;

namespace BelleRia.BPMWorkFlow
{
    /// <summary>
    ///  类名：BPMDBSetting.cs
    ///  功能：BPM 数据库名称（参数 100801 第2项），与系统库在同一服务器
    /// </summary>
    public static class BPMDBSetting
    {
        /// <summary>
        /// BPM 数据库名称
        /// </summary>
        public static string DBName
        {
            get { return new SystemParamValue().getParamValue("100801", "2").Trim(); }
        }

        /// <summary>
        /// 用于拼接表名的库名前缀 "库名.."；未配置时为空
        /// </summary>
        public static string DBNameSql
        {
            get
            {
                string name = DBName;
                return string.IsNullOrEmpty(name) ? string.Empty : name + "..";
            }
        }
    }

    /// <summary>
    ///  类名：BPMDataSource
    ///  功能：查询 BPM 库的数据（语句已用 BPMDBSetting.DBNameSql 指明库名，经系统连接执行）
    /// </summary>
    public static class BPMDataSource
    {
        public static BelleRia.Base.ReturnCode Query(string commandText, BelleRia.Base.ParameterList sqlParameters, System.Data.DataTable dt)
        {
            return DataSource.Query(commandText, sqlParameters, dt);
        }
    }
}
