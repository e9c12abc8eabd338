/*
 * Keeps per-house check dates in SR_RepairCheckDate. SyncPrecinct calls a procedure with the user
 * ID, SaveCheckDate sets dates through a procedure, and CancelCheckDate clears them with a direct
 * UPDATE. Reads are plain queries or use the shared RepairHelper paging.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 房屋检查日期处理类
    /// <summary>
    /// 房屋检查日期（SR_RepairCheckDate）：每套房屋的检查日期与是否已检查
    /// </summary>
    public partial class RepairCheckDate
    {
        /// <summary>
        /// 取房屋的检查日期
        /// </summary>
        public DataTable GetCheckDate(string houseID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(houseID));
            // Unlike the house lookups in Repair, this query has no NOLOCK hint; an unknown house
            // gives an empty table.
            return RepairHelper.Query("SELECT HouseID,CheckDate,IsChecked FROM SR_RepairCheckDate WHERE HouseID=@HouseID", paramList);
        }

        /// <summary>
        /// 取房屋名称（ID、HouseName）
        /// </summary>
        public DataTable GetHouseName(string houseID)
        {
            // Reuses Repair.GetHouseName, so both classes read house names the same way.
            return new Repair().GetHouseName(houseID);
        }

        /// <summary>
        /// 保存检查日期
        /// </summary>
        /// <param name="houseIDs">逗号分隔的房屋ID</param>
        /// <param name="checkDate">检查日期</param>
        /// <param name="userID">操作人</param>
        /// <param name="isChecked">1 已检查</param>
        public ReturnCode SaveCheckDate(string houseIDs, string checkDate, long userID, int isChecked)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseIDs", SqlDbType.NVarChar, -1, Service.ToIdList(houseIDs));
            // checkDate is passed as text in a VARCHAR(30) parameter, so turning it into a date is
            // left to the procedure.
            paramList.addParameter("@CheckDate", SqlDbType.VarChar, 30, checkDate);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@IsChecked", SqlDbType.Int, 4, isChecked);
            return DataSource.RunProc("SR_RepairCheckDate_Save", paramList);
        }

        /// <summary>
        /// 取消检查日期
        /// </summary>
        /// <param name="houseIDs">逗号分隔的房屋ID</param>
        /// <param name="userID">操作人</param>
        /// <param name="isChecked">0 未检查</param>
        public ReturnCode CancelCheckDate(string houseIDs, long userID, int isChecked)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@IsChecked", SqlDbType.Int, 4, isChecked);
            // Sets CheckDate to NULL and stamps UpdateUserID and the server time. Rows are matched
            // by HouseID, and because UPDATE inserts nothing, houses without a row in this table
            // are left as they are.
            return DataSource.Execute("UPDATE SR_RepairCheckDate SET CheckDate=NULL,IsChecked=@IsChecked,UpdateUserID=@UserID,UpdateDate=getdate() WHERE HouseID IN(" + Service.ToIdList(houseIDs) + ")", paramList);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging, condition and totalCount are handled by RepairHelper.GetByQuery with this
            // procedure name.
            return RepairHelper.GetByQuery("SR_RepairCheckDate_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 把用户所管管理处下的房屋同步进检查日期表
        /// </summary>
        public ReturnCode SyncPrecinct(long userID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // Only the user ID is passed; which houses are added is decided inside
            // SR_RepairCheckDate_SyncPrecinct.
            return DataSource.RunProc("SR_RepairCheckDate_SyncPrecinct", paramList);
        }
    }
    #endregion
}
