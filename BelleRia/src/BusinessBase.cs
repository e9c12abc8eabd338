/*
 * Base for table-bound business objects. A ParameterList keyed to the table collects values and
 * conditions, submit turns them into INSERT, UPDATE, DELETE or SELECT text and runs it through
 * DataSource, and query results land in a DataSet under the table name. Each query path goes
 * through Fill, and both Fill and the non-query branch of submit clear the parameters afterwards,
 * so values must be added again before each call. Logging reads the user and address from the
 * current HTTP request when there is one.
 */
using System;
using System.Data;
using System.Web;
using BelleRia.Base;

namespace BelleRia
{
    /// <summary>
    ///  类名：BusinessBase.cs
    ///  功能：业务组件基类。以表名构造；Parameters 收集字段值和条件，submit 按操作类型生成并执行语句，
    ///        查询结果放在 dataSet 中
    /// </summary>
    public class BusinessBase
    {
        #region 枚举
        /// <summary>
        /// 操作类型（同一操作的各种写法取同一个值）
        /// </summary>
        public enum OperatorType
        {
            /// <summary>
            /// Aliases share numeric values, so the switch in submit treats, for example, Add,
            /// SOP_ADD and InsertNoIdentity exactly like Insert.
            /// </summary>
            Query = 0, query = Query, Select = Query, SELECT = Query, Search = Query, find = Query,
            Read = Query, Load = Query, QueryDetail = Query, other = Query, None = Query,
            Insert = 1, INSERT = Insert, Add = Insert, ADD = Insert, add = Insert, Create = Insert,
            SOP_ADD = Insert, addValue = Insert, InsertNoIdentity = Insert,
            Update = 2, UPDATE = Update, update = Update, Modify = Update, Edit = Update,
            SOP_MODIFY = Update, updateValue = Update,
            Delete = 3, DELETE = Delete, delete = Delete, Del = Delete, delValue = Delete
        }

        /// <summary>
        /// 日志类型：None 一组不记日志，其余记入操作日志
        /// </summary>
        public enum LoggerType
        {
            /// <summary>
            /// Only the None group suppresses logging in submit; logger does not receive this
            /// value, so every other group writes the same entry.
            /// </summary>
            None = 0, NoLogger = None, NotLogging = None, UnLog = None, nolog = None,
            Log = 1, LOG = Log, ALWAYS = Log, All = Log, WithLogger = Log, Detailed = Log, Simple = Log,
            Json = Log, Msg = Log, Other = Log, done = Log,
            Business = 2, BusinessLogger = Business, AUDIT = Business, Record = Business, Branch = Business,
            Class = Business, Norms = Business, Manager = Business, Setting = Business,
            Add = 3, ADD = Add, Insert = Add, Save = Add, 新增 = Add,
            Update = 4, update = Update, Modify = Update,
            System = 5, system = System, SystemLogger = System
        }
        #endregion

        #region 变量
        private string tableName;
        private ParameterList parameters;
        /// <summary>
        /// 查询结果
        /// </summary>
        protected DataSet dataSet = new DataSet();
        #endregion

        #region 构造函数
        public BusinessBase()
            : this(null)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">表名</param>
        public BusinessBase(string tableName)
        {
            this.tableName = tableName;
            // The list gets the same table name so InsertText, UpdateText and DeleteText target
            // this table.
            this.parameters = new ParameterList(tableName);
        }
        #endregion

        #region 属性
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set
            {
                tableName = value;
                // Kept in step with the list so generated statements follow a changed table name.
                parameters.TableName = value;
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public ParameterList Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// 最近一次查询的结果表
        /// </summary>
        public DataTable Datatable
        {
            // The last table in the set; null before any query has filled it.
            get { return dataSet.Tables.Count > 0 ? dataSet.Tables[dataSet.Tables.Count - 1] : null; }
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询全部记录
        /// </summary>
        /// <returns>返回代码</returns>
        public virtual int findAll()
        {
            return submit(OperatorType.Query);
        }

        /// <summary>
        /// 按条件查询
        /// </summary>
        public virtual ReturnCode find(string condition)
        {
            // condition is appended as raw SQL text.
            string sql = "SELECT * FROM " + TableName;
            if (!string.IsNullOrEmpty(condition))
                sql += " WHERE " + condition;
            return Fill(sql);
        }

        /// <summary>
        /// 按ID查询
        /// </summary>
        public virtual ReturnCode findById(string ID)
        {
            // Earlier values and conditions are dropped so only @ID is bound.
            parameters.clareParameters();
            parameters.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            return Fill("SELECT * FROM " + TableName + " WHERE ID=@ID");
        }

        /// <summary>
        /// 取表中最大的ID
        /// </summary>
        public virtual long getMaxBusinessId()
        {
            DataTable table = new DataTable();
            // ISNULL turns the MAX of an empty table into 0.
            DataSource.Query("SELECT ISNULL(MAX(ID),0) AS MaxID FROM " + TableName, null, table);
            if (table.Rows.Count > 0)
                return PublicFuction.CNullToInt64(table.Rows[0][0]);
            return 0;
        }

        /// <summary>
        /// 取最近一次查询结果第一行的字段值，没有时返回 null
        /// </summary>
        public object fieldByName(string fieldName)
        {
            DataTable table = Datatable;
            // Gives null when there has been no query yet, no rows or an unknown column; a NULL
            // field comes back as DBNull.
            if (table == null || table.Rows.Count == 0 || !table.Columns.Contains(fieldName))
                return null;
            return table.Rows[0][fieldName];
        }
        #endregion

        #region 提交
        /// <summary>
        /// 按操作类型生成语句并执行，不记日志
        /// </summary>
        public int submit(OperatorType type)
        {
            return submit(type, LoggerType.None);
        }

        /// <summary>
        /// 按操作类型生成语句并执行：新增用 Parameters 的字段值，修改用字段值和条件，删除和查询用条件。
        /// 执行后清空 Parameters
        /// </summary>
        /// <returns>返回代码，100 为成功</returns>
        public int submit(OperatorType type, LoggerType logType)
        {
            string sql;
            switch (type)
            {
                case OperatorType.Insert:
                    sql = parameters.InsertText;
                    break;
                case OperatorType.Update:
                    sql = parameters.UpdateText;
                    break;
                case OperatorType.Delete:
                    sql = parameters.DeleteText;
                    break;
                // Query and any value outside 1 to 3 get the whole-table SELECT text; only Query
                // itself is then run through Fill.
                default:
                    sql = "SELECT * FROM " + TableName;
                    break;
            }
            ReturnCode rc;
            if (type == OperatorType.Query)
                rc = Fill(sql);
            else
            {
                // ConditionText is appended by Database to the command text.
                rc = DataSource.Execute(sql, parameters);
                // Cleared whatever the return code, so a retry must add the values again.
                parameters.clareParameters();
            }
            // The log entry is written after execution and records the return code.
            if (logType != LoggerType.None)
                logger(type, rc.Code);
            return rc.Code;
        }

        /// <summary>
        /// 执行给定语句，结果放入 dataSet
        /// </summary>
        public int submit(string sql)
        {
            return submit(sql, OperatorType.Query);
        }

        /// <summary>
        /// 执行给定语句，结果放入 dataSet
        /// </summary>
        public int submit(string sql, OperatorType type)
        {
            return Fill(sql).Code;
        }

        /// <summary>
        /// 记录操作日志
        /// </summary>
        /// <param name="type">操作类型</param>
        /// <param name="code">返回代码</param>
        public void logger(OperatorType type, int code)
        {
            HttpContext context = HttpContext.Current;
            // Falls back to "0" when there is no request, no session or no UserID in it.
            string userID = context != null && context.Session != null && context.Session["UserID"] != null ? context.Session["UserID"].ToString() : "0";
            string ip = context != null ? context.Request.UserHostAddress : string.Empty;
            new BelleRia.Ado.SystemOperationLog().add(userID, TableName + " " + type + " " + code, ip);
        }
        #endregion

        #region 支持函数
        /// <summary>
        /// 执行查询，结果表以表名放入 dataSet（同名的旧结果先移除），然后清空 Parameters
        /// </summary>
        private ReturnCode Fill(string sql)
        {
            // Example: with TableName empty, results are stored as "Table" and a second query
            // replaces the first.
            string name = string.IsNullOrEmpty(TableName) ? "Table" : TableName;
            if (dataSet.Tables.Contains(name))
                dataSet.Tables.Remove(name);
            ReturnCode rc = DataSource.Query(sql, parameters, name, dataSet);
            // Clearing here also drops conditions and sort fields, so each query starts from an
            // empty list.
            parameters.clareParameters();
            return rc;
        }
        #endregion
    }
}
