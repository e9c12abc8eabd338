/*
 * Wraps the DataTable overload of RunProc so that a procedure's result, run against the listed
 * database IDs, is appended as a new table to a caller's DataSet.
 */
using System;
using System.Data;
using BelleRia.Base;

namespace BelleRia
{
    public partial class DataSource
    {
        /// <summary>
        /// 执行存储过程（带参数，按指定数据库返回值union，未指定时只执行默认数据库），结果作为一张表加入 ds
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">结果表加在其中（Tables[0] 为首次调用的结果）</param>
        /// <param name="strDbIds">数据库ID，逗号分隔</param>
        /// <param name="cmdTimeout"></param>
        public static ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataSet ds, string strDbIds, int cmdTimeout = 0)
        {
            DataTable dt = new DataTable();
            // The table is added whatever code the call returns, so each returning call adds one
            // table and table indexes follow call order.
            ReturnCode result = RunProc(ProcedureName, sqlParameters, dt, strDbIds, cmdTimeout);
            ds.Tables.Add(dt);
            return result;
        }
    }
}
