/*
 * Stores and queries exemption records in SR_RepairExempt. A record names either a whole
 * management office, with HouseID equal to PrecinctID, or a single room. Save hands a
 * comma-separated ID list to a stored procedure and reads a new ID back from the parameter list.
 * Queries go through RepairHelper's paging and map rows onto RepairExemptEntity by column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 免考核设置处理类
    /// <summary>
    /// 免考核设置（SR_RepairExempt）：按管理处（HouseID 等于 PrecinctID）或按房号免考核
    /// </summary>
    public partial class RepairExempt
    {
        #region 保存
        /// <summary>
        /// 保存免考核房屋
        /// </summary>
        /// <param name="houseIDs">逗号分隔的管理处或房屋ID</param>
        /// <param name="houseType">1 项目（管理处）、2 房号</param>
        /// <param name="id">新增的第一条记录ID</param>
        public ReturnCode Save(string houseIDs, int houseType, out long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseIDs", SqlDbType.NVarChar, -1, Service.ToIdList(houseIDs));
            paramList.addParameter("@HouseType", SqlDbType.Int, 4, houseType);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // This parameter is added without a value and read back from paramList after the call.
            paramList.addParameter("@ID", SqlDbType.BigInt, 8);
            ReturnCode rc = DataSource.RunProc("SR_RepairExempt_Save", paramList);
            // The value is read by position 3, so the order of the addParameter calls above must
            // not change or a different parameter will be read.
            id = PublicFuction.CNullToInt64(paramList.getParameter(3).Value);
            return rc;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除免考核设置（逗号分隔的ID）
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // The IDs go into the IN list after Service.ToIdList.
            return DataSource.Execute("DELETE FROM SR_RepairExempt WHERE ID IN(" + Service.ToIdList(ids) + ")", null);
        }
        #endregion

        #region 查询
        /// <summary>
        /// 取一条免考核设置
        /// </summary>
        public RepairExemptEntity GetEntity(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // When no row matches, an empty entity comes back rather than null, so callers can
            // test its ID against the default.
            return RepairHelper.ToEntity<RepairExemptEntity>(RepairHelper.Query("SELECT * FROM SR_RepairExempt WHERE ID=@ID", paramList));
        }

        /// <summary>
        /// 分页查询（结果表）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return RepairHelper.GetByQuery("SR_RepairExempt_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 分页查询（实体列表）
        /// </summary>
        public List<RepairExemptEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Rows are mapped by column name, so result columns whose names match no
            // RepairExemptEntity property stay unset.
            return RepairHelper.ToList<RepairExemptEntity>(GetByQuery(pageSize, currentPage, condition, orderby, out totalCount));
        }

        /// <summary>
        /// 分页查询，只取给定房屋（逗号分隔的ID）下的设置
        /// </summary>
        public List<RepairExemptEntity> GetListByQuery(int pageSize, int currentPage, string condition, string houseIDs, string orderby, out int totalCount)
        {
            if (!string.IsNullOrEmpty(houseIDs))
            {
                // The clause refers to alias a in the paging query and starts with "and", so
                // condition must already be a filter that "and" can follow. An empty houseIDs
                // leaves condition unchanged.
                condition = condition + " and a.HouseID in(" + Service.ToIdList(houseIDs) + ")";
            }
            return GetListByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        #endregion
    }
    #endregion
}
