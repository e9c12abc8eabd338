/*
 * Base for entity data access. A subclass sets TableName, and Query reads one row by ID into an
 * entity through NSList.
 */
using System.Data;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：NSDAOBase.cs
    ///  功能：实体数据访问基类，子类设置 TableName
    /// </summary>
    public class NSDAOBase
    {
        private string _TableName;

        public NSDAOBase()
        {
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        /// <summary>
        /// 按ID读取一个实体，没有时返回 null
        /// </summary>
        public T Query<T>(long ID) where T : new()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            // TableName is spliced into the SQL, so it must be set first. Only ID travels as a
            // parameter.
            DataSource.Query("SELECT * FROM " + TableName + " WITH(NOLOCK) WHERE ID=@ID", pl, dt);
            NSList<T> list = new NSList<T>(dt);
            // With no row, the result is default(T), which is null for class entities.
            return list.Count > 0 ? list[0] : default(T);
        }
    }
}
