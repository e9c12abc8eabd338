/*
 * Reads and maintains the SR_RepairConstruction tree, where LayerID 1 rows are construction units
 * and deeper rows hang under them through ParentID. Queries go through RepairHelper, which hands
 * back a bare DataTable. Saves and deletes call DataSource directly, so the caller gets the
 * ReturnCode the stored procedure produced. Deleting units by name is paired with
 * JudgeConstruction, which takes the same comma-separated names. The sync region copies level-1
 * rows to another database by connection string, one row at a time, with an update-or-insert batch
 * that matches on old name or code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 施工单位处理类
    /// <summary>
    /// 施工单位（SR_RepairConstruction）：一级为施工单位，二级为按管理处的施工班组（带编码、电话）
    /// </summary>
    public partial class RepairConstruction
    {
        #region 查询
        /// <summary>
        /// 节点的层级（LayerID）
        /// </summary>
        public DataTable GetConstructionLayerByID(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // The result has one LayerID column and is empty when the ID does not exist, so
            // callers must check the row count before reading it.
            return RepairHelper.Query("SELECT LayerID FROM SR_RepairConstruction WITH(NOLOCK) WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 新施工单位的编码（由存储过程生成）
        /// </summary>
        public string GetCode()
        {
            DataTable dt = RepairHelper.RunProc("SR_RepairConstruction_GetCode", null);
            // Only the first cell of the first row is used; when the procedure returns no row the
            // result is an empty string.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 取一个节点（含 AncestorName、ParentAncestorName、ChildMaxOrderID、HouseName）
        /// </summary>
        public DataTable Get(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return RepairHelper.RunProc("SR_RepairConstruction_Get", paramList);
        }

        /// <summary>
        /// 子节点的最大序号，没有子节点时为 0
        /// </summary>
        public int GetChildMaxOrderID(long parentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            // ISNULL turns the NULL that MAX gives for a parent without children into 0; for
            // children numbered 1, 2 and 5 the result is 5.
            DataTable dt = RepairHelper.Query("SELECT ISNULL(MAX(OrderID),0) FROM SR_RepairConstruction WITH(NOLOCK) WHERE ParentID=@ParentID", paramList);
            // The row-count guard falls back to 0 a second time, for the case where the table
            // comes back with no rows at all.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 取一级施工单位（修改前的名称）
        /// </summary>
        public DataTable GetTopConstruction(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // Because of the LayerID=1 filter, a second-level ID yields an empty table rather than
            // its parent unit.
            return RepairHelper.Query("SELECT ID,Code,ConstructionName FROM SR_RepairConstruction WITH(NOLOCK) WHERE ID=@ID AND LayerID=1", paramList);
        }

        /// <summary>
        /// 给定ID中的一级施工单位
        /// </summary>
        public DataTable GetConstructionTable(string ids)
        {
            // The ids string goes into the IN list after passing through Service.ToIdList. Rows at
            // other layers are dropped even when their IDs are listed.
            return RepairHelper.Query("SELECT ID,Code,ConstructionName FROM SR_RepairConstruction WITH(NOLOCK) WHERE LayerID=1 AND ID IN(" + Service.ToIdList(ids) + ")", null);
        }

        /// <summary>
        /// 一级施工单位名称，逗号分隔
        /// </summary>
        public string GetConstructionName(DataTable dt)
        {
            // Names are joined in table row order. Two rows named A and B give "A,B", and an empty
            // table gives an empty string. This is the comma-separated form that JudgeConstruction
            // and DeleteConstruction take as ancestorName.
            List<string> names = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                names.Add(PublicFuction.CNullToStr(dr["ConstructionName"]));
            }
            return string.Join(",", names.ToArray());
        }

        /// <summary>
        /// 分页查询（别名 a 为施工单位）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return RepairHelper.GetByQuery("SR_RepairConstruction_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 查询（不要总数）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount;
            // The total produced by the paging procedure is read into this local and then
            // discarded.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 树节点（ID、LayerID、Code、ConstructionName、HasChildren）
        /// </summary>
        public DataTable GetTreeNode(long parentID, long precinctID, int showAll, int showOpen, string keyMessage)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            paramList.addParameter("@ShowAll", SqlDbType.Int, 4, showAll);
            paramList.addParameter("@ShowOpen", SqlDbType.Int, 4, showOpen);
            // A null keyword is sent as an empty string.
            paramList.addParameter("@KeyMessage", SqlDbType.NVarChar, 200, keyMessage ?? "");
            // The user ID is read from SystemUsers at call time, not taken from the caller.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return RepairHelper.RunProc("SR_RepairConstruction_GetTreeNode", paramList);
        }
        #endregion

        #region 保存、删除
        /// <summary>
        /// 新增或修改节点；存储过程返回 -100 编码重复，-200 一级施工单位名称重复
        /// </summary>
        public ReturnCode TreeInsertUpdate(long id, long precinctID, string code, long parentID, string constructionName, int orderID, string remark, long userID, int isClose, string phoneNum)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            paramList.addParameter("@Code", SqlDbType.NVarChar, 50, code);
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@ConstructionName", SqlDbType.NVarChar, 200, constructionName);
            paramList.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, remark);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@IsClose", SqlDbType.Int, 4, isClose);
            // Only phoneNum is replaced with an empty string when null; code, constructionName and
            // remark go to the procedure as given. Here userID comes from the caller, unlike the
            // query methods, which read SystemUsers.
            paramList.addParameter("@PhoneNum", SqlDbType.NVarChar, 50, phoneNum ?? "");
            // The procedure's ReturnCode is returned unchanged, so callers must check Code before
            // treating the save as done.
            return DataSource.RunProc("SR_RepairConstruction_TreeInsertUpdate", paramList);
        }

        /// <summary>
        /// 删除节点；已被维保修单选用时存储过程返回负数
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.RunProc("SR_RepairConstruction_Delete", paramList);
        }

        /// <summary>
        /// 判断一级施工单位（逗号分隔的名称）是否已被维保修单选用；被选用时返回负数
        /// </summary>
        public ReturnCode JudgeConstruction(string ancestorName)
        {
            ParameterList paramList = new ParameterList();
            // Size -1 sends the names as an unbounded NVarChar, and null becomes an empty string.
            paramList.addParameter("@AncestorName", SqlDbType.NVarChar, -1, ancestorName ?? "");
            return DataSource.RunProc("SR_RepairConstruction_Judge", paramList);
        }

        /// <summary>
        /// 删除给定ID（逗号分隔）的施工班组；已被选用时存储过程返回负数
        /// </summary>
        public ReturnCode DeleteNoValidate(string ids)
        {
            ParameterList paramList = new ParameterList();
            // The IDs reach the procedure as one comma-separated string after Service.ToIdList,
            // not as separate parameters.
            paramList.addParameter("@IDs", SqlDbType.NVarChar, -1, Service.ToIdList(ids));
            return DataSource.RunProc("SR_RepairConstruction_DeleteByIDs", paramList);
        }

        /// <summary>
        /// 按名称（逗号分隔）删除一级施工单位
        /// </summary>
        public ReturnCode DeleteConstruction(string ancestorName)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@AncestorName", SqlDbType.NVarChar, -1, ancestorName ?? "");
            // This takes the same name-string format as JudgeConstruction, so the output of
            // GetConstructionName can be passed to both.
            return DataSource.RunProc("SR_RepairConstruction_DeleteByName", paramList);
        }
        #endregion

        #region 同步到其它服务器
        /// <summary>
        /// 把全部一级施工单位同步到另一台服务器（连接串）
        /// </summary>
        public ReturnCode DataSyncOneServer(string connectionString)
        {
            ReturnCode rc = new ReturnCode();
            // Starting at 100 means that when there are no level-1 rows, this positive code is
            // returned and the target server is never contacted.
            rc.Code = 100;
            DataTable dt = RepairHelper.Query("SELECT Code,ConstructionName FROM SR_RepairConstruction WITH(NOLOCK) WHERE LayerID=1", null);
            foreach (DataRow dr in dt.Rows)
            {
                string name = PublicFuction.CNullToStr(dr["ConstructionName"]);
                // The name is passed as both the new and the old name, so the target row is found
                // by its current name or by its code.
                rc = DataSyncOneServer(connectionString, PublicFuction.CNullToStr(dr["Code"]), name, name);
                // The loop stops at the first non-positive code and returns that failure; rows
                // after it are not synced. If every row succeeds, the last row's code is returned.
                if (rc.Code <= 0) break;
            }
            return rc;
        }

        /// <summary>
        /// 把一个一级施工单位同步到另一台服务器：按原名称或编码修改，没有则新增
        /// </summary>
        public ReturnCode DataSyncOneServer(string connectionString, string code, string name, string oldName)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Code", SqlDbType.NVarChar, 50, code);
            paramList.addParameter("@Name", SqlDbType.NVarChar, 200, name);
            // A null or empty oldName falls back to the new name, so a plain sync matches by name
            // or code.
            paramList.addParameter("@OldName", SqlDbType.NVarChar, 200, string.IsNullOrEmpty(oldName) ? name : oldName);
            // Example: renaming unit C01 from A to B updates any level-1 row named A or coded C01
            // to B and C01. Only when nothing matched does @@ROWCOUNT=0 insert a new top-level row
            // with ParentID 0, OrderID 0 and IsClose 0.
            string sql = "UPDATE SR_RepairConstruction SET Code=@Code,ConstructionName=@Name WHERE LayerID=1 AND (ConstructionName=@OldName OR Code=@Code);"
                + " IF @@ROWCOUNT=0 INSERT INTO SR_RepairConstruction(ParentID,LayerID,Code,ConstructionName,OrderID,IsClose,CreateDate) VALUES(0,1,@Code,@Name,0,0,getdate())";
            // The connection is built from the given string and disposed when the using block
            // ends, after Execute returns.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                return DataSource.Execute(conn, sql, paramList);
            }
        }
        #endregion
    }
    #endregion
}
