/*
 * Wraps the SR_RepairQuestion tree (the third level holds the actual questions) for single-node
 * reads, child-order lookup, insert or update, delete, paged lists and lazy tree loading. Reads go
 * through RepairHelper and come back as DataTables, while the two writes go through
 * DataSource.RunProc and return the stored procedure's ReturnCode, whose negative codes the caller
 * must check for duplicate or in-use nodes. The current user is taken from SystemUsers.UserID
 * rather than passed in. GetChildMaxOrderID and GetTreeNode both work per parent, so the tree is
 * read one level at a time.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 标准化问题处理类
    /// <summary>
    /// 标准化问题（SR_RepairQuestion）：三级树，第三级为具体问题
    /// </summary>
    public partial class RepairQuestion
    {
        /// <summary>
        /// 取一个节点（含 AncestorName、ParentAncestorName、ChildMaxOrderID）
        /// </summary>
        public DataTable Get(long id)
        {
            // The stored procedure builds the ancestor names and the child max order. This method
            // only binds the ID.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return RepairHelper.RunProc("SR_RepairQuestion_Get", paramList);
        }

        /// <summary>
        /// 子节点的最大序号，没有子节点时为 0
        /// </summary>
        public int GetChildMaxOrderID(long parentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            // ISNULL turns the MAX of an empty child set into 0. For example, children with
            // OrderID 1, 2 and 5 give 5, and a parent with no children gives 0.
            DataTable dt = RepairHelper.Query("SELECT ISNULL(MAX(OrderID),0) FROM SR_RepairQuestion WITH(NOLOCK) WHERE ParentID=@ParentID", paramList);
            // The aggregate always yields one row, so the Rows.Count guard only matters if the
            // query returns nothing at all.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 新增或修改节点；存储过程返回 -100 表示问题重复
        /// </summary>
        public ReturnCode TreeInsertUpdate(long id, long parentID, int orderID, string questionName, string questionTab, string questionType, string materialType,
            string questionReason, string questionExtent, string responsibleUnit, string applicationScope)
        {
            // Parameter lengths follow the column sizes, 200 for most text and 500 for reason and
            // scope. Which of insert or update happens is decided inside the stored procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            paramList.addParameter("@QuestionName", SqlDbType.NVarChar, 200, questionName);
            paramList.addParameter("@QuestionTab", SqlDbType.NVarChar, 200, questionTab);
            paramList.addParameter("@QuestionType", SqlDbType.NVarChar, 200, questionType);
            paramList.addParameter("@MaterialType", SqlDbType.NVarChar, 200, materialType);
            paramList.addParameter("@QuestionReason", SqlDbType.NVarChar, 500, questionReason);
            paramList.addParameter("@QuestionExtent", SqlDbType.NVarChar, 200, questionExtent);
            paramList.addParameter("@ResponsibleUnit", SqlDbType.NVarChar, 200, responsibleUnit);
            paramList.addParameter("@ApplicationScope", SqlDbType.NVarChar, 500, applicationScope);
            // The acting user comes from the session-wide SystemUsers.UserID, not from a
            // parameter, so calls made outside a logged-in context record whatever that holds.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_RepairQuestion_TreeInsertUpdate", paramList);
        }

        /// <summary>
        /// 删除节点；已被维保修单选用时存储过程返回负数
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // The ReturnCode is passed through unchanged, so the caller must look at its code to
            // know whether the delete was refused.
            return DataSource.RunProc("SR_RepairQuestion_Delete", paramList);
        }

        /// <summary>
        /// 查询（不要总数）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // The total count is produced by the paging helper and then dropped, because this
            // overload does not expose it.
            int totalCount;
            return RepairHelper.GetByQuery("SR_RepairQuestion_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 按维保修单查询已选问题（别名 a 为维保修明细，b 为问题）
        /// </summary>
        public DataTable GetByQueryByRepairID(int pageSize, int currentPage, string condition, string orderby)
        {
            // The condition and order strings must use the aliases a and b named in the summary,
            // because the stored procedure defines them.
            int totalCount;
            return RepairHelper.GetByQuery("SR_RepairQuestion_GetByQueryByRepairID", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 树节点（ID、QuestionName、HasChildren）；repairID 大于 0 时只取该维保修单可选的问题
        /// </summary>
        public DataTable GetTreeNode(long parentID, long repairID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            // RepairID is always sent. Per the summary, the procedure filters only when it is
            // above 0, so passing 0 loads the full tree.
            paramList.addParameter("@RepairID", SqlDbType.BigInt, 8, repairID);
            return RepairHelper.RunProc("SR_RepairQuestion_GetTreeNode", paramList);
        }
    }
    #endregion
}
