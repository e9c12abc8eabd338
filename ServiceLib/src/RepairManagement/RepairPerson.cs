/*
 * Maintains SR_RepairPerson records for repair staff. Insert and update share one parameter
 * builder, and deletes take comma-separated IDs. Reads use stored procedures for a single record,
 * for a page of records, or for a tree of management offices and their staff. Creator and updater
 * IDs are read from SystemUsers at call time.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 维修人员处理类
    /// <summary>
    /// 维修人员（SR_RepairPerson）
    /// </summary>
    public partial class RepairPerson
    {
        /// <summary>
        /// 添加维修人员
        /// </summary>
        public ReturnCode Insert(RepairPersonE entity, out long id)
        {
            // The five shared column parameters come first, and CreateUserID is added on top for
            // the INSERT only.
            ParameterList paramList = ToParameters(entity);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // SCOPE_IDENTITY returns the ID generated by this INSERT in the same batch, and that
            // value is read back as the new record ID.
            ReturnCode rc = DataSource.Query("INSERT INTO SR_RepairPerson(PrecinctID,Name,IDCardNum,EMSAccount,RepairJob,CreateUserID,CreateDate) VALUES(@PrecinctID,@Name,@IDCardNum,@EMSAccount,@RepairJob,@CreateUserID,getdate()); SELECT SCOPE_IDENTITY() AS ID", paramList, dt);
            // id is 0 if no row came back; the ReturnCode is returned separately.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改维修人员
        /// </summary>
        public ReturnCode Update(RepairPersonE entity)
        {
            ParameterList paramList = ToParameters(entity);
            // The entity's ID picks the row to change. The insert path never adds @ID, because the
            // new ID comes from SCOPE_IDENTITY.
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.Execute("UPDATE SR_RepairPerson SET PrecinctID=@PrecinctID,Name=@Name,IDCardNum=@IDCardNum,EMSAccount=@EMSAccount,RepairJob=@RepairJob,UpdateUserID=@UpdateUserID,UpdateDate=getdate() WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// Builds the parameters shared by Insert and Update. Their names must match the
        /// placeholders in both SQL statements, so renaming one means changing all three places.
        /// </summary>
        private ParameterList ToParameters(RepairPersonE entity)
        {
            ParameterList paramList = new ParameterList();
            // PrecinctID is sent as an unbounded NVarChar rather than a BigInt, with null turned
            // into an empty string. The string fields below are sized at 50.
            paramList.addParameter("@PrecinctID", SqlDbType.NVarChar, -1, entity.PrecinctID ?? "");
            paramList.addParameter("@Name", SqlDbType.NVarChar, 50, entity.Name ?? "");
            paramList.addParameter("@IDCardNum", SqlDbType.NVarChar, 50, entity.IDCardNum ?? "");
            paramList.addParameter("@EMSAccount", SqlDbType.NVarChar, 50, entity.EMSAccount ?? "");
            paramList.addParameter("@RepairJob", SqlDbType.Int, 4, entity.RepairJob);
            return paramList;
        }

        /// <summary>
        /// 删除维修人员（逗号分隔的ID）
        /// </summary>
        public ReturnCode DeletePerson(string ids)
        {
            // The IDs go into the IN list after Service.ToIdList.
            return DataSource.Execute("DELETE FROM SR_RepairPerson WHERE ID IN(" + Service.ToIdList(ids) + ")", null);
        }

        /// <summary>
        /// 取一条维修人员（含管理处名称 HouseName）
        /// </summary>
        public DataTable Get(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return RepairHelper.RunProc("SR_RepairPerson_Get", paramList);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return RepairHelper.GetByQuery("SR_RepairPerson_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 分页查询（不要总数）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount;
            // The paging procedure's total count is read here and then dropped.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 树节点：0 下为管理处，管理处下为维修人员（ID、Name、HasChildren）
        /// </summary>
        public DataTable GetTreeNode(long parentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            // The signed-in user's ID from SystemUsers is sent along with the parent ID.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return RepairHelper.RunProc("SR_RepairPerson_GetTreeNode", paramList);
        }
    }
    #endregion
}
