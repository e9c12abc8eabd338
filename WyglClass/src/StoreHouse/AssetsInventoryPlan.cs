/*
 * Reads and changes stocktaking plans and their lookup lists. Simple lookups and state changes use
 * SQL text built in the method, while paging and saving go through stored procedures. Every paged
 * query expects two result sets: first the rows of the page, then one cell holding the total
 * count. IsAssetsAdmin and DeletePlan take the user as an argument instead of reading it. Check
 * builds its statement and hands it to FormatTXSql, which wraps it in one transaction before it
 * runs.
 */
using System;
using System.Collections;
using BelleRia.Base;
using System.Data;
using System.Text;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Data access for stocktaking plans; every call runs through BelleRia.DataSource, and the
    /// current user comes from BelleRia.Ado.SystemUsers.UserID rather than from a parameter.
    /// </summary>
    public class AssetsInventoryPlan
    {
        /// <summary>
        /// 获取审核状态类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetCheckStatus()
        {
            // Returns every column of the parameter-value rows of this type, in whatever order the
            // database gives them.
            string sql = "select * from System_ParamValue where ParamTypeID='3050520505'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 是不是管理员
        /// </summary>
        public bool IsAssetsAdmin(long UserID)
        {
            // Counts grants to the control named btnDistribute on pages under this menu, through
            // any role the user holds. UserID is a long, so it is written into the text as plain
            // digits.
            string sql = @"select COUNT(1) from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where b.PropertyValue='btnDistribute' And a.RoleID in(select RoleID from System_RoleUser where UserID=" + UserID + @") 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            // COUNT(1) always gives exactly one row, so Rows[0][0] exists. Any count other than
            // "0" returns true, e.g. 2 when two of the user's roles grant the same control.
            string Count = dt.Rows[0][0].ToString();
            return Count != "0" ? true : false;
        }
        #region 资产盘点计划
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // condition and orderby go to the procedure as text of up to 1000 and 250 characters,
            // for it to apply.
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The result layout is table 0 for the page rows and table 1 for the total. Reading
            // Tables[1].Rows[0] throws if the procedure returns fewer tables or no count row.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlan_GetByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// Runs the same procedure as GetByQuery, but its parameters are built from the hashtable.
        /// The keys must match the procedure's parameter names, and no current-user value is added
        /// here.
        /// </summary>
        public DataTable GetByQueryHt(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = global::BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht); ;

            BelleRia.DataSource.RunProc("SH_AssetsInventoryPlan_GetByQuery", pl, ds);
            // The count comes from the same PublicFuction.CNullToInt call that GetByQuery assigns
            // to an int, and here it is widened to long.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 资产管理申请单
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQueryHtForSelect(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = global::BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht); ;

            // Calls the apply-select procedure rather than the plan one, with the same two-table
            // layout.
            BelleRia.DataSource.RunProc("SH_AssetsManagementApplySelect_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// 管理方式
        /// </summary>
        /// <returns></returns>
        public DataTable ManagementWay()
        {
            // Unlike GetCheckStatus, only the value and display-name columns are returned.
            string sql = "select ParamValue,ParamValueName from System_ParamValue where ParamTypeID='3050520504'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetDetailByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // Takes the same parameters as GetByQuery but calls the detail query procedure.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlan_GetDetailByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
       
        /// <summary>
        /// 新增/修改盘点计划
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Save(AssetsInventoryPlanModel e, string saveStr)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first with no value, so it sits at index 0. The check below reads
            // it back by that index, so keep it first.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            pl.addParameter("@PlanID", SqlDbType.BigInt, 8, e.ID);
            pl.addParameter("@PlanName", SqlDbType.NVarChar, 2000, e.PlanName);
            pl.addParameter("@PlanBeginDate", SqlDbType.DateTime, 20, e.PlanBeginDate);
            pl.addParameter("@PlanEndDate", SqlDbType.DateTime, 20, e.PlanEndDate);
            pl.addParameter("@InventoryType", SqlDbType.NVarChar, 100, e.InventoryType);
            pl.addParameter("@InventoryGrade", SqlDbType.NVarChar, 100, e.InventoryGrade);
            pl.addParameter("@AssetsClassIds", SqlDbType.NVarChar, 100, e.AssetsClassIds);
            pl.addParameter("@AssetsTypes", SqlDbType.NVarChar, 100, e.AssetsTypes);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlan_Save", pl);
            // A code of -9010 or lower replaces Summary with the procedure's @ErrMsg text. For
            // example, -9011 gets the message, while -9009 keeps the Summary the call produced.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 刪除事件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ParameterList pl = new ParameterList();
            // The comma-separated ids go to SH_AssetsManagementApply_Delete unchanged, up to 1000
            // characters, with no parsing like DeletePlan does.
            pl.addParameter("@IDS", SqlDbType.NVarChar, 1000, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_Delete", pl);
            return rc;
        }
        /// <summary>
        /// 获取当前菜单所分配的所有操作权限已被授权的
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpRoleList()
        { string sql =
@"select b.* from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where a.RoleID in(select RoleID from System_RoleUser where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            // Returns the 'Name' property rows of every control on this menu's pages that any of
            // the user's roles may use. A control granted through two roles appears twice, because
            // the query has no DISTINCT.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pl, dt);
            // Names the table "OpRoleList", the name it carries if it is added to a DataSet.
            dt.TableName = "OpRoleList";
            return dt;
        }

        /// <summary>
        /// 单个查询
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public DataTable GetApplyByID(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            // Fills the table from SH_AssetsManagementApply_GetByID, using the parameter name and
            // size as written.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_GetByID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 单个查询盘点计划详情
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public DataTable QueryInventoryPlanById(long ID)
        {
            // WITH (NOLOCK) neither waits for nor blocks writers, but it can read uncommitted
            // rows. The filter is on ID alone, so rows flagged IsDelete=1 are still returned.
            string sql = @"select P.* from Sh_AssetsInventoryPlan P with (nolock)
where P.ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt,64,ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pl, dt);
            return dt;
        }
        #endregion
        #region 流程共用方法

        /// <summary>
        /// 删除资产盘点计划
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable DeletePlan(string ids,long Operator)
        {
            // Rebuilds the ID list from numbers only. Each comma part is trimmed of spaces and
            // single quotes and kept only if it parses as a long, so "'12', 7,abc" becomes "12,7".
            // A null ids is treated as empty.
            StringBuilder safeIds = new StringBuilder();
            foreach (string part in (ids ?? "").Split(','))
            {
                long idValue;
                if (long.TryParse(part.Trim().Trim('\''), out idValue))
                {
                    if (safeIds.Length > 0) safeIds.Append(",");
                    safeIds.Append(idValue);
                }
            }
            StringBuilder sql=new StringBuilder();
            // Plans are flagged IsDelete=1 rather than removed, and stamped with Operator and the
            // server time.
            sql.AppendFormat(@"update Sh_AssetsInventoryPlan set IsDelete=1,UpdateUserID={0},UpdateDate=GETDATE() where CheckStatus =0 and ID in ({1})",Operator,safeIds.ToString());
            //check 只能删除 审核状态未未提交的状态 
            sql.AppendLine(" select @@ROWCOUNT as RowNum"); //返回修改的行数
            DataTable dt = new DataTable();
            // The single returned RowNum is the count of plans changed. For example, three IDs
            // with one already submitted give 2.
            BelleRia.DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 提交审核
        /// </summary>
        /// <param name="id"></param>
        public DataTable Check(String id,string check)
        {
            //修改成为提交
            string sql = "";
            // "0" sets CheckStatus back to 0 and clears the reviewer fields, but only when no
            // detail of the plan has a SchemeStatus other than 1; otherwise RowNum -1 comes back
            // and nothing changes. A plan with no details passes. Any other value, including null,
            // sets CheckStatus 1 with the current user and time.
            if (check == "0")
            {
                sql = @"
                    IF EXISTS(SELECT 1 FROM Sh_AssetsInventoryPlanDetail WHERE SchemeStatus!=1 AND PlanID=@PlanID)
                    BEGIN
	                    SELECT -1 as RowNum
                    END
                    ELSE
                    BEGIN
	                    UPDATE Sh_AssetsInventoryPlan SET CheckStatus=0,CheckUserId=NULL,CheckDate=NULL WHERE ID=@PlanID
                        SELECT @@ROWCOUNT as RowNum
                    END
                    ";
            }
            else
            {
                sql = @"
                    UPDATE Sh_AssetsInventoryPlan SET CheckStatus=1,CheckUserId=@Operator,CheckDate=GETDATE() WHERE ID=@PlanID
                    SELECT @@ROWCOUNT as RowNum
                    ";
            }
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // @PlanID is added with only a name and a value. @Operator is bound in both branches
            // even though the revert text does not use it.
            pl.addParameter("@PlanID", id);
            pl.addParameter("@Operator", SqlDbType.BigInt, 64, BelleRia.Ado.SystemUsers.UserID);
            // The existence test and the update run inside the one transaction added by
            // FormatTXSql.
            BelleRia.DataSource.Query(FormatTXSql(sql), pl, dt);
            return dt;
        }
        /// <summary>
        /// 格式化Sql
        /// </summary>
        /// <param name="ssql"></param>
        /// <returns></returns>
        public string FormatTXSql(string ssql)
        {
            // XACT_ABORT ON makes a runtime error roll back the whole transaction. The wrapped
            // text must not commit or roll back on its own, or the closing COMMIT finds no open
            // transaction.
            string tmp = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
"
                         + ssql + @" 
COMMIT TRANSACTION";
            return tmp;
        }

        #endregion
    }

}
