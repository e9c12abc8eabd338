/*
 * Gives each table class the same operations, all keyed by the table name passed to the
 * constructor. These are paged queries through stored procedures named after the table, fetch by
 * ID, insert and update from a Hashtable of column names and values, and delete by a comma list of
 * IDs. Hashtable writes build column names with FieldName and numbered parameters through
 * FieldValue. IdList turns ID text into a list of numbers before it is placed in SQL. PageProc is
 * shared with subclasses that page through other procedures.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 报名管理业务基类：按表名提供分页查询、按ID取记录、以哈希表增加/修改记录、按编号删除记录
    /// 分页查询调用存储过程 表名_GetByQuery / 表名_GetByQueryCount
    /// </summary>
    public abstract class RegisterBase : BusinessBase
    {
        protected RegisterBase(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// 根据查询条件及分页参数返回数据集对象
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">页码(从0开始)</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">记录总数</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure name comes from the table; for example, Register_Course gives
            // Register_Course_GetByQuery.
            return PageProc(TableName + "_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 分页存储过程：第一张表为数据，第二张表为记录总数
        /// </summary>
        protected static DataTable PageProc(string procName, int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage starts at 0. A null condition or order is sent as an empty string.
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            p.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby ?? "");
            DataSet ds = new DataSet();
            DataSource.RunProc(procName, p, ds);
            // The count is the first cell of the second result table, or 0 when there is no second
            // table or no row. With no table at all, an empty DataTable is returned rather than
            // null.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 根据查询条件及分页参数返回数据集对象
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 根据查询条件，返回结果的记录总数
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            DataSet ds = new DataSet();
            DataSource.RunProc(TableName + "_GetByQueryCount", p, ds);
            // Returns 0 when the procedure gives no table or no row.
            return ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]) : 0;
        }

        /// <summary>
        /// 按ID取记录
        /// </summary>
        public DataTable Get(long id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            // Only the ID is a parameter; the table name comes from the constructor.
            DataSource.Query("Select A.* From " + TableName + " A WITH(NOLOCK) Where A.ID=@ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 以哈希表的方式添加记录
        /// </summary>
        /// <param name="ht">字段和值</param>
        /// <param name="id">新记录ID</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // id stays 0 when the query returns a negative Code or no row.
            id = 0;
            ParameterList p = new ParameterList();
            StringBuilder fields = new StringBuilder();
            StringBuilder values = new StringBuilder();
            int i = 0;
            foreach (DictionaryEntry entry in ht)
            {
                // Parameters are numbered @F0, @F1 and so on, in whatever order the Hashtable
                // enumerates. The column list and the value list are built in the same loop, so
                // each column stays paired with its own parameter.
                string name = "@F" + i++;
                fields.Append(fields.Length > 0 ? "," : "").Append(FieldName(entry.Key));
                values.Append(values.Length > 0 ? "," : "").Append(name);
                p.addParameter(name, FieldValue(entry.Value));
            }
            // SCOPE_IDENTITY in the same batch returns the identity this Insert created, and that
            // value is read back as the new ID.
            string sql = "Insert Into " + TableName + "(" + fields + ") Values(" + values + ")\nSelect SCOPE_IDENTITY() As ID";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, p, dt);
            if (rc.Code >= 0 && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return rc;
        }

        /// <summary>
        /// 以哈希表的方式修改记录
        /// </summary>
        /// <param name="ht">字段和值</param>
        /// <param name="id">记录ID</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            ParameterList p = new ParameterList();
            StringBuilder sets = new StringBuilder();
            int i = 0;
            foreach (DictionaryEntry entry in ht)
            {
                // Numbering works as in Insert. @ID is added after the loop, so a Hashtable key
                // named ID would become a Set column; Course.Save removes that key before calling.
                string name = "@F" + i++;
                sets.Append(sets.Length > 0 ? "," : "").Append(FieldName(entry.Key)).Append("=").Append(name);
                p.addParameter(name, FieldValue(entry.Value));
            }
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute("Update " + TableName + " Set " + sets + " Where ID=@ID", p);
        }

        /// <summary>
        /// 根据编号删除记录，编号用逗号分隔
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // IdList keeps only numeric IDs, so the In list holds only digits and commas and is
            // never empty.
            return DataSource.Execute("Delete From " + TableName + " Where ID In(" + IdList(ids) + ")", null);
        }

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// 逗号分隔的编号，只留数字编号；没有时为 0
        /// </summary>
        protected static string IdList(string ids)
        {
            StringBuilder idList = new StringBuilder();
            // Each item is trimmed and kept only if it parses as a long. For example, "3, x ,5,"
            // gives "3,5", while null, empty or all-invalid input gives "0".
            foreach (string item in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                {
                    idList.Append(idList.Length > 0 ? "," : "").Append(value);
                }
            }
            return idList.Length > 0 ? idList.ToString() : "0";
        }

        /// <summary>
        /// 字段名加方括号
        /// </summary>
        protected static string FieldName(object key)
        {
            // Spaces are removed and ] is doubled so the name stays inside one pair of brackets.
            // For example, "Course Name" becomes [CourseName] and a]b becomes [a]]b].
            return "[" + key.ToString().Replace(" ", "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 空串写为 NULL
        /// </summary>
        protected static object FieldValue(object value)
        {
            // Only null and the empty string become DBNull; a string of spaces is written as it
            // is.
            return value == null || value.ToString().Equals("") ? (object)DBNull.Value : value;
        }
    }
}
