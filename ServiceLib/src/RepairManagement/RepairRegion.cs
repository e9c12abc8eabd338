/*
 * Manages SR_RepairRegion, which holds one row per management office with its region name and
 * property-company name. New offices are pulled in by RegionSync through a stored procedure.
 * SyncSave then edits the two names of an existing row. The paged lists come from the shared
 * RepairHelper.GetByQuery. The role lookup delegates to SystemRoleUser for the current session
 * user.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 维保修区域处理类
    /// <summary>
    /// 维保修区域（SR_RepairRegion）：管理处所属区域与物业公司名称
    /// </summary>
    public partial class RepairRegion
    {
        /// <summary>
        /// 取一条区域设置（含管理处名称 HouseName）
        /// </summary>
        public DataTable GetRegionByIDOne(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // The LEFT JOIN keeps the region row even when no House row matches PrecinctID, in
            // which case HouseName is DBNull.
            return RepairHelper.Query("SELECT a.*,b.HouseName FROM SR_RepairRegion a WITH(NOLOCK) LEFT JOIN House b WITH(NOLOCK) ON b.ID=a.PrecinctID WHERE a.ID=@ID", paramList);
        }

        /// <summary>
        /// 保存管理处的区域与物业公司
        /// </summary>
        public ReturnCode SyncSave(long id, string regionName, string wyName, long userID)
        {
            // Despite its name, this is a plain UPDATE by ID and creates nothing. An ID with no
            // row changes nothing. The user ID is supplied by the caller here, unlike RegionSync.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@RegionName", SqlDbType.NVarChar, 100, regionName);
            paramList.addParameter("@WYName", SqlDbType.NVarChar, 100, wyName);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return DataSource.Execute("UPDATE SR_RepairRegion SET RegionName=@RegionName,WYName=@WYName,UpdateUserID=@UserID,UpdateDate=getdate() WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 分页查询区域设置
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Unlike the question lists, both region queries hand the total row count back through
            // the out parameter.
            return RepairHelper.GetByQuery("SR_RepairRegion_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 分页查询可选管理处（PrecinctID、PrecinctName）
        /// </summary>
        public DataTable GetByQueryPrecinct(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return RepairHelper.GetByQuery("SR_RepairRegion_GetByQueryPrecinct", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 当前用户的角色列表
        /// </summary>
        public DataTable GetOpRoleList()
        {
            // The numeric user ID is converted to text because queryRole takes a string.
            return new SystemRoleUser().queryRole(SystemUsers.UserID.ToString());
        }

        /// <summary>
        /// 把新管理处同步进区域设置表
        /// </summary>
        public ReturnCode RegionSync()
        {
            // Only the current user ID is sent, and the stored procedure decides which offices are
            // new.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_RepairRegion_Sync", paramList);
        }
    }
    #endregion
}
