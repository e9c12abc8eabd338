/*
 * Provides shared data access for the repair classes. It runs paged procedure calls that split the
 * page data from the total count, runs plain queries and procedures that return a DataTable, and
 * maps rows onto entity types by column name. Each call builds a fresh DataTable or DataSet, so no
 * state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 公共数据访问
    /// <summary>
    /// 维保修模块各业务类共用的分页查询与实体转换（ID 列表整理用 Service.ToIdList）
    /// </summary>
    internal static class RepairHelper
    {
        /// <summary>
        /// 分页查询：存储过程返回两张表，第一张为当前页数据，第二张第一格为总条数
        /// </summary>
        public static DataTable GetByQuery(string procName, int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // A null condition or order-by is sent as an empty string.
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby ?? "");
            DataSet ds = new DataSet();
            DataSource.RunProc(procName, paramList, ds);
            // The count is 0 when the procedure returns fewer than two tables or an empty second
            // table. Example: a second table holding 57 gives totalCount 57, while the first table
            // holds only the current page.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            // When there is no result set at all, an empty DataTable is returned instead of null.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 执行带参数的 SQL 并返回结果表
        /// </summary>
        public static DataTable Query(string sql, ParameterList paramList)
        {
            DataTable dt = new DataTable();
            // The ReturnCode from DataSource is not passed on; callers see only the filled table.
            DataSource.Query(sql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 执行存储过程并返回结果表
        /// </summary>
        public static DataTable RunProc(string procName, ParameterList paramList)
        {
            DataTable dt = new DataTable();
            DataSource.RunProc(procName, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 按列名把结果表转换成实体列表
        /// </summary>
        public static List<T> ToList<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                // Each row gets its own new T, so entities in the list never share an instance.
                T entity = new T();
                NSEntityBase.Fill(entity, dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 取第一行转换成实体，没有数据时返回空实体
        /// </summary>
        public static T ToEntity<T>(DataTable dt) where T : new()
        {
            T entity = new T();
            // Without a row, the entity keeps its constructor defaults.
            if (dt.Rows.Count > 0)
            {
                NSEntityBase.Fill(entity, dt.Rows[0]);
            }
            return entity;
        }
    }
    #endregion
}
