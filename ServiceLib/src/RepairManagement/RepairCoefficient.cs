/*
 * Stores repair coefficients (days from contract, coefficient, household ratio) in
 * SR_RepairCoefficient. Insert, update and delete use inline SQL, and the inserts and updates
 * stamp the current user and the server time. Reads map rows onto RepairCoefficientEntity, and
 * paging goes through RepairHelper.GetByQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 维保修系数处理类
    /// <summary>
    /// 维保修系数（SR_RepairCoefficient）：距合同交房天数、系数、户数比例
    /// </summary>
    public partial class RepairCoefficient
    {
        #region 添加
        /// <summary>
        /// 添加维保修系数
        /// </summary>
        public ReturnCode Insert(RepairCoefficientEntity entity, out long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@DaysFromContract", SqlDbType.Int, 4, entity.DaysFromContract);
            paramList.addParameter("@Coefficient", SqlDbType.Decimal, 0, entity.Coefficient);
            paramList.addParameter("@HouseCountRate", SqlDbType.Decimal, 0, entity.HouseCountRate);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // INSERT and SELECT SCOPE_IDENTITY() run in one batch, so the returned ID comes from
            // this insert and not from inserts made by triggers; the result lands in dt.
            ReturnCode rc = DataSource.Query("INSERT INTO SR_RepairCoefficient(DaysFromContract,Coefficient,HouseCountRate,CreateUserID,CreateDate) VALUES(@DaysFromContract,@Coefficient,@HouseCountRate,@CreateUserID,getdate()); SELECT SCOPE_IDENTITY() AS ID", paramList, dt);
            // id is 0 when no row comes back, and rc still carries the outcome of the statement.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改维保修系数
        /// </summary>
        public ReturnCode Update(RepairCoefficientEntity entity)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            paramList.addParameter("@DaysFromContract", SqlDbType.Int, 4, entity.DaysFromContract);
            paramList.addParameter("@Coefficient", SqlDbType.Decimal, 0, entity.Coefficient);
            paramList.addParameter("@HouseCountRate", SqlDbType.Decimal, 0, entity.HouseCountRate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // All three values are overwritten, so the entity must carry the full record; an
            // unknown ID changes no rows.
            return DataSource.Execute("UPDATE SR_RepairCoefficient SET DaysFromContract=@DaysFromContract,Coefficient=@Coefficient,HouseCountRate=@HouseCountRate,UpdateUserID=@UpdateUserID,UpdateDate=getdate() WHERE ID=@ID", paramList);
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除维保修系数（逗号分隔的ID）
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // The converted id list goes directly into IN( ), and matching rows are removed
            // outright with no user or time stamp.
            return DataSource.Execute("DELETE FROM SR_RepairCoefficient WHERE ID IN(" + Service.ToIdList(ids) + ")", null);
        }
        #endregion

        #region 查询
        /// <summary>
        /// 取一条维保修系数
        /// </summary>
        public RepairCoefficientEntity GetEntity(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // SELECT * hands every column to ToEntity; an unknown ID passes an empty table.
            return RepairHelper.ToEntity<RepairCoefficientEntity>(RepairHelper.Query("SELECT * FROM SR_RepairCoefficient WHERE ID=@ID", paramList));
        }

        /// <summary>
        /// 分页查询维保修系数
        /// </summary>
        public List<RepairCoefficientEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging and totalCount come from RepairHelper.GetByQuery, and the returned page is
            // then converted to entities.
            DataTable dt = RepairHelper.GetByQuery("SR_RepairCoefficient_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
            return RepairHelper.ToList<RepairCoefficientEntity>(dt);
        }
        #endregion
    }
    #endregion
}
