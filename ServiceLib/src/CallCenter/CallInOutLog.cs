/*
 * Runs a paged query over the log of changes to links between recordings and service orders. Page,
 * filter and operator arguments go to one stored procedure, and its whole DataSet is returned
 * unchanged. The caller reads the page and the total out of the separate tables.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.CallCenter
{
    /// <summary>
    /// 来去电录音关系操作记录（解除、修改录音与服务单的关系）
    /// </summary>
    public class CallInOutLog
    {
        /// <summary>
        /// 分页查询录音关系操作记录；返回两张表：第一张为当前页数据，第二张的 num 列为总条数
        /// </summary>
        public DataSet GetCallInoutLogList(int pageSize, int currentPage, string precinctID, string projectNo, string operatType, long operatorID, string beginTime, long callerTypeLableID)
        {
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            cmdParams.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            // Null string filters are sent as empty strings, while the numeric operator and label
            // IDs are passed exactly as given.
            cmdParams.addParameter("@PrecinctID", SqlDbType.VarChar, -1, precinctID ?? "");
            cmdParams.addParameter("@ProjectNo", SqlDbType.NVarChar, 100, projectNo ?? "");
            cmdParams.addParameter("@OperatType", SqlDbType.VarChar, 50, operatType ?? "");
            cmdParams.addParameter("@OperatorID", SqlDbType.BigInt, 8, operatorID);
            cmdParams.addParameter("@BeginTime", SqlDbType.VarChar, 50, beginTime ?? "");
            cmdParams.addParameter("@CallerTypeLableID", SqlDbType.BigInt, 8, callerTypeLableID);
            DataSet ds = new DataSet();
            // The procedure fills the DataSet directly; its ReturnCode is not examined here.
            DataSource.RunProc("CRM_CallInOutLog_GetList", cmdParams, ds);
            // The DataSet goes back without checking how many tables it holds.
            return ds;
        }
    }
}
