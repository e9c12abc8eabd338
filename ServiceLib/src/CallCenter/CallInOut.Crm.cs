/*
 * Gives the call-record page two database calls: updating a call record's caller type and label by
 * call ID, and a paged query over call records. Each call builds a typed parameter list and runs a
 * stored procedure through DataSource. The update returns the procedure's ReturnCode and rewrites
 * only the -100 summary. The query splits the result set into the page rows and a total count.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.CallCenter
{
    /// <summary>
    /// 呼叫中心来去电（服务管理 CallInoutLogEdit 页调用的成员）
    /// </summary>
    public partial class CallInOut
    {
        /// <summary>
        /// 根据录音编号修改来电类型与标签
        /// </summary>
        /// <param name="CallId">录音编号</param>
        /// <param name="CallerType">来电类型</param>
        /// <param name="CallerTypeLable">来电标签</param>
        public ReturnCode EditCallInOut(string CallId, string CallerType, string CallerTypeLable)
        {
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@CallId", SqlDbType.VarChar, 100, CallId);
            cmdParams.addParameter("@CallerType", SqlDbType.VarChar, 50, CallerType);
            cmdParams.addParameter("@CallerTypeLable", SqlDbType.NVarChar, 200, CallerTypeLable);
            // The procedure's ReturnCode is what the caller gets back; only its Summary may change
            // below.
            ReturnCode returnCode = DataSource.RunProc("SR_EditCallInOut", cmdParams); //执行存储过程
            // -100 gets a readable message saying the recording ID is empty. Every other code
            // keeps whatever summary the procedure set.
            if (returnCode.Code == -100) returnCode.Summary = "录音id为空";
            return returnCode;
        }

        /// <summary>
        /// 来去电分页查询（condition 中 A 为 CRM_CallInOut）；存储过程返回两张表，第二张第一格为总条数
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            cmdParams.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // Null condition or order-by are sent as empty strings, so the procedure always
            // receives a value for both.
            cmdParams.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            cmdParams.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby ?? "");
            DataSet ds = new DataSet();
            // The procedure may fill more than one table into the DataSet; the two lines below
            // read the first two.
            DataSource.RunProc("CRM_CallInOut_GetByQuery", cmdParams, ds);
            // The total is the first cell of the second table, or 0 when fewer than two tables
            // come back or the second has no rows. For example, tables [page rows, {57}] give
            // totalCount 57.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            // Falls back to a new empty DataTable, so the result is never null even if the
            // procedure returns no table.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }
    }
}
