/*
 * Keeps one tax-rate row per management office in SR_RepairTaxRate, holding a combined rate,
 * profit rate, tax rate and a closed flag, and converts between rows and RepairTaxRateEntity.
 * Insert and Update bind the entity's fields as parameters and stamp the session user and server
 * time. Delete removes a comma-separated batch of IDs. Reads join House so the office name lands
 * in PrecinctName, and RepairHelper maps the result to entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 维保修税率处理类
    /// <summary>
    /// 维保修税率（SR_RepairTaxRate）：管理处、综合费率、利润率、税率、停用
    /// </summary>
    public partial class RepairTaxRate
    {
        #region 添加
        /// <summary>
        /// 添加维保修税率
        /// </summary>
        public ReturnCode Insert(RepairTaxRateEntity entity, out long id)
        {
            // The decimal parameters are given size 0, which leaves precision and scale to the
            // library and the column. The creator is always the session user, whatever
            // entity.CreateUserID holds.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            paramList.addParameter("@SumRate", SqlDbType.Decimal, 0, entity.SumRate);
            paramList.addParameter("@ProfitRate", SqlDbType.Decimal, 0, entity.ProfitRate);
            paramList.addParameter("@TaxRate", SqlDbType.Decimal, 0, entity.TaxRate);
            paramList.addParameter("@IsClose", SqlDbType.Int, 4, entity.IsClose);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // Both statements run in one batch so that SCOPE_IDENTITY returns the ID of this
            // insert and fills dt with a single ID column.
            ReturnCode rc = DataSource.Query("INSERT INTO SR_RepairTaxRate(PrecinctID,SumRate,ProfitRate,TaxRate,IsClose,CreateUserID,CreateDate) VALUES(@PrecinctID,@SumRate,@ProfitRate,@TaxRate,@IsClose,@CreateUserID,getdate()); SELECT SCOPE_IDENTITY() AS ID", paramList, dt);
            // If the batch returned no row, id is 0, so callers should check rc before trusting
            // id.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改维保修税率
        /// </summary>
        public ReturnCode Update(RepairTaxRateEntity entity)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            paramList.addParameter("@SumRate", SqlDbType.Decimal, 0, entity.SumRate);
            paramList.addParameter("@ProfitRate", SqlDbType.Decimal, 0, entity.ProfitRate);
            paramList.addParameter("@TaxRate", SqlDbType.Decimal, 0, entity.TaxRate);
            paramList.addParameter("@IsClose", SqlDbType.Int, 4, entity.IsClose);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // Every editable column is overwritten, including PrecinctID, so the entity must carry
            // its full current values. CreateUserID and CreateDate are left untouched.
            return DataSource.Execute("UPDATE SR_RepairTaxRate SET PrecinctID=@PrecinctID,SumRate=@SumRate,ProfitRate=@ProfitRate,TaxRate=@TaxRate,IsClose=@IsClose,UpdateUserID=@UpdateUserID,UpdateDate=getdate() WHERE ID=@ID", paramList);
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除维保修税率（逗号分隔的ID）
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // The comma-separated ids go through Service.ToIdList, and its output is placed
            // directly inside IN(...), so no parameters are used.
            return DataSource.Execute("DELETE FROM SR_RepairTaxRate WHERE ID IN(" + Service.ToIdList(ids) + ")", null);
        }
        #endregion

        #region 查询
        /// <summary>
        /// 取一条维保修税率
        /// </summary>
        public RepairTaxRateEntity GetEntity(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // HouseName is aliased to PrecinctName so that ToEntity can fill the entity property
            // of that name.
            return RepairHelper.ToEntity<RepairTaxRateEntity>(RepairHelper.Query("SELECT a.*,b.HouseName AS PrecinctName FROM SR_RepairTaxRate a LEFT JOIN House b ON b.ID=a.PrecinctID WHERE a.ID=@ID", paramList));
        }

        /// <summary>
        /// 分页查询维保修税率
        /// </summary>
        public List<RepairTaxRateEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = RepairHelper.GetByQuery("SR_RepairTaxRate_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
            // The helper's total count is passed straight out, and the page rows are mapped to
            // entities.
            return RepairHelper.ToList<RepairTaxRateEntity>(dt);
        }
        #endregion
    }
    #endregion
}
