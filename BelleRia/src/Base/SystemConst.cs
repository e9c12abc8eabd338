namespace BelleRia.Base
{
	/// <summary>
	/// These are mutable statics, so reassigning one changes the table name for every caller in the
	/// application.
	/// </summary>
	public class SystemConst
	{
        /// <summary>
        /// DataSet默认保存的表名
        /// </summary>
        public static string DefaultTableName = "DefaultTable";
        /// <summary>
        /// DataSet绑定报表的表名
        /// </summary>
        public static string BindTableName = "BindTable";
        /// <summary>
        /// DataSet附加信息表名
        /// </summary>
        public static string SubjoinTableName = "SubjoinTable";
        /// <summary>
        /// DataSet执行语句存储表名
        /// </summary>
        public static string ExecuteTableName = "ExecuteTable";
	}
}
