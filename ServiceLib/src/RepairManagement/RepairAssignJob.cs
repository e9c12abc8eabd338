/*
 * Handles dispatch work on repair orders. Page-built strings and ID lists are passed to stored
 * procedures, each write returns the procedure's ReturnCode, and reads come back as DataTables.
 * Check, Review and Cancel differ only in the procedure name. All three go through SetState, which
 * binds the ID list and the logged-on user.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 派工处理类
    /// <summary>
    /// 维保修派工（SR_RepairAssignJob）：派工单的保存、删除，以及派工记录的检查、复核与取消
    /// </summary>
    public partial class RepairAssignJob
    {
        /// <summary>
        /// 维保修单的状态，没有该单时为 "0"
        /// </summary>
        public string GetRepairState(long repairID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, repairID);
            DataTable dt = RepairHelper.Query("SELECT State FROM SR_Repair WITH(NOLOCK) WHERE ID=@ID", paramList);
            // Returns the state as text; an unknown ID gives "0", and so does a stored State of 0,
            // e.g. State 4 gives "4".
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]).ToString() : "0";
        }

        /// <summary>
        /// 保存派工单（页面组好的派工串交给存储过程拆分）
        /// </summary>
        public ReturnCode Save(string saveStr)
        {
            // The whole dispatch batch travels as one NVARCHAR(MAX) string for
            // SR_RepairAssignJob_Save to split; null becomes '' and the operator is
            // SystemUsers.UserID.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_RepairAssignJob_Save", paramList);
        }

        /// <summary>
        /// 保存其它派工（不挂维保修明细的派工）
        /// </summary>
        public ReturnCode SaveOtherAssignJob(string saveStr)
        {
            // Same parameters as Save; only the procedure differs.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_RepairAssignJob_SaveOther", paramList);
        }

        /// <summary>
        /// 维保修单的派工列表
        /// </summary>
        public DataTable GetAssignJobList(long repairID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RepairID", SqlDbType.BigInt, 8, repairID);
            return RepairHelper.RunProc("SR_RepairAssignJob_GetList", paramList);
        }

        /// <summary>
        /// 删除派工单
        /// </summary>
        public ReturnCode DeleteAssignJob(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // The delete is stamped with the logged-on user rather than a caller argument.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_RepairAssignJob_Delete", paramList);
        }

        /// <summary>
        /// 派工记录分页查询
        /// </summary>
        public DataTable AssignJobLogGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging, condition and totalCount are handled by RepairHelper.GetByQuery with this
            // procedure name.
            return RepairHelper.GetByQuery("SR_RepairAssignJobLog_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 检查派工记录（逗号分隔的ID）
        /// </summary>
        public ReturnCode Check(string ids)
        {
            return SetState(ids, "SR_RepairAssignJob_Check");
        }

        /// <summary>
        /// 复核派工记录（逗号分隔的ID）
        /// </summary>
        public ReturnCode Review(string ids)
        {
            return SetState(ids, "SR_RepairAssignJob_Review");
        }

        /// <summary>
        /// 取消检查或复核（逗号分隔的ID）
        /// </summary>
        public ReturnCode Cancel(string ids)
        {
            return SetState(ids, "SR_RepairAssignJob_Cancel");
        }

        /// <summary>
        /// Shared by Check, Review and Cancel. The ids pass through Service.ToIdList into one
        /// NVARCHAR(MAX) parameter, so a whole selection is handled in one call stamped with the
        /// current user.
        /// </summary>
        private ReturnCode SetState(string ids, string procName)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@IDs", SqlDbType.NVarChar, -1, Service.ToIdList(ids));
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc(procName, paramList);
        }
    }
    #endregion
}
