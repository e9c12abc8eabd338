/*
 * Shared helpers that the material and warehouse classes here use to call stored procedures. Query
 * helpers fill a DataTable or DataSet, optionally on a given connection. Run appends an @ErrMsg
 * parameter and turns any text in it into a failing ReturnCode. SaveBill chains EntityParameters,
 * ToXml and Run: the header's scalar properties become parameters, the detail list becomes one XML
 * string, and the current user is bound before the call.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 新仓储（资产/物资）数据访问公共方法：存储过程调用、分页查询、单据保存参数
    /// 存储过程约定：分页查询返回 表0=数据，表1=总行数；保存/删除的错误信息由 @ErrMsg 输出
    /// </summary>
    internal static class StoreHouseNewData
    {
        /// <summary>
        /// 执行查询类存储过程，conn 不为空时在该连接（分库）上执行
        /// </summary>
        public static DataTable Proc(string procName, ParameterList pl, SqlConnection conn)
        {
            DataTable dt = new DataTable();
            // A null list is replaced so the procedure still runs with no parameters.
            if (pl == null) pl = new ParameterList();
            if (conn != null)
                DataSource.RunProc(conn, procName, pl, dt);
            else
                DataSource.RunProc(procName, pl, dt);
            return dt;
        }

        public static DataTable Proc(string procName, ParameterList pl)
        {
            return Proc(procName, pl, null);
        }

        /// <summary>
        /// 单个ID参数的查询
        /// </summary>
        public static DataTable ProcByID(string procName, string paramName, object id, SqlConnection conn)
        {
            ParameterList pl = new ParameterList();
            // Every ID is sent as text whatever its .NET type, e.g. a long 25 is bound as the
            // VarChar "25".
            pl.addParameter(paramName, SqlDbType.VarChar, 0, PublicFuction.CNullToStr(id));
            return Proc(procName, pl, conn);
        }

        /// <summary>
        /// 分页查询：Hashtable 的键即存储过程参数名（@PageIndex、@PageSize 及条件），返回当前页，totalCount 为总行数
        /// </summary>
        public static DataTable QueryPage(string procName, Hashtable ht, out long totalCount)
        {
            return QueryPage(procName, ht == null ? new ParameterList() : PublicFunction.Hashtable2PlNoTrans(ht), null, out totalCount);
        }

        /// <summary>
        /// 分页查询（参数已组好），conn 不为空时在该连接（分库）上执行
        /// </summary>
        public static DataTable QueryPage(string procName, ParameterList pl, SqlConnection conn, out long totalCount)
        {
            DataSet ds = new DataSet();
            if (conn != null)
                DataSource.RunProc(conn, procName, pl, ds);
            else
                DataSource.RunProc(procName, pl, ds);
            totalCount = 0;
            // No result set at all yields an empty table and a count of 0.
            if (ds.Tables.Count == 0) return new DataTable();
            // Example: table 0 holds 20 rows for the page and table 1 holds 135, so totalCount is
            // 135. Without a count table totalCount falls back to 20, the size of the page rather
            // than the full total.
            if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                totalCount = PublicFuction.CNullToInt64(ds.Tables[1].Rows[0][0]);
            else
                totalCount = ds.Tables[0].Rows.Count;
            return ds.Tables[0];
        }

        /// <summary>
        /// 批量删除（ids 以逗号分隔），返回未能删除的单据及原因
        /// </summary>
        public static DataTable Delete(string procName, string ids, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@IDS", SqlDbType.NVarChar, 0, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return Proc(procName, pl);
        }

        /// <summary>
        /// 执行更新类存储过程，出错时 Summary 为 @ErrMsg
        /// </summary>
        public static ReturnCode Run(string procName, ParameterList pl, SqlConnection conn)
        {
            // Appended last so that its position can be recorded next and its value read back
            // after the call.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 500);
            int errIndex = pl.ParametersCount - 1;
            ReturnCode rc = conn != null ? DataSource.RunProc(conn, procName, pl, new DataTable()) : DataSource.RunProc(procName, pl);
            string err = PublicFuction.CNullToStr(pl.getParameter(errIndex).Value);
            if (err.Length > 0)
            {
                // A procedure that reports success but writes an error message is forced to -200.
                // An existing negative code is kept, and only Summary is replaced.
                if (rc.Code >= 0) rc.Code = -200;
                rc.Summary = err;
            }
            return rc;
        }

        public static ReturnCode Run(string procName, ParameterList pl)
        {
            return Run(procName, pl, null);
        }

        /// <summary>
        /// 保存单据：主表实体的公共属性作为同名参数，明细列表转为 @DetailXml（&lt;Rows&gt;&lt;Row 属性=值 /&gt;&lt;/Rows&gt;）
        /// </summary>
        public static ReturnCode SaveBill(string procName, object bill, IEnumerable details)
        {
            ParameterList pl = EntityParameters(bill);
            if (details != null)
                pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, ToXml(details));
            // Bound after the header parameters and detail XML; Run then appends @ErrMsg after it.
            pl.addParameter("@OperatorID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return Run(procName, pl);
        }

        /// <summary>
        /// 实体公共属性转为参数（属性名即参数名）
        /// </summary>
        public static ParameterList EntityParameters(object entity)
        {
            ParameterList pl = new ParameterList();
            if (entity == null) return pl;
            foreach (PropertyInfo p in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                Type t = p.PropertyType;
                // Only strings and value types, including nullable ones, are bound. Class-typed
                // properties such as lists or nested entities are skipped.
                if (t != typeof(string) && !t.IsValueType) continue;
                pl.addParameter("@" + p.Name, p.GetValue(entity, null));
            }
            return pl;
        }

        /// <summary>
        /// 列表转为XML，每项一行，属性名即列名
        /// </summary>
        public static string ToXml(IEnumerable items)
        {
            StringBuilder sb = new StringBuilder("<Rows>");
            foreach (object item in items)
            {
                if (item == null) continue;
                sb.Append("<Row");
                foreach (PropertyInfo p in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                    object v = p.GetValue(item, null);
                    // A null value produces no attribute at all rather than an empty one, so the
                    // procedure sees that column as missing for the row.
                    if (v == null) continue;
                    // DateTime uses a fixed 24-hour format; other values use their ToString.
                    string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : v.ToString();
                    // Attribute encoding escapes quotes, ampersands and '<', e.g. a Name of A&B is
                    // written Name="A&amp;B".
                    sb.Append(" ").Append(p.Name).Append("=\"").Append(HttpUtility.HtmlAttributeEncode(s)).Append("\"");
                }
                sb.Append(" />");
            }
            sb.Append("</Rows>");
            return sb.ToString();
        }
    }
}
