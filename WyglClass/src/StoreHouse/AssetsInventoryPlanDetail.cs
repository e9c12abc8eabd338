/*
 * Reads and changes stocktaking plan detail rows and moves them through approval, mostly by
 * calling SH_AssetsInventoryPlanDetail_* procedures and returning their results as they come.
 * Lookup lists are read from System_ParamValue by type ID. The paged queries expect two result
 * sets, with the total count in the second. The approval steps (submit, pass, return, refuse) each
 * send the detail ID and the signed-in user's ID and return the procedure's ReturnCode, so the
 * rules for moving between states sit in the database. Save follows the same convention as the
 * plan-level save: the error message comes back at parameter index 0.
 */
using System;
using System.Collections;
using BelleRia.Base;
using System.Data;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Has no fields, so any instance behaves the same and each call runs its own query through the
    /// data source.
    /// </summary>
    public class AssetsInventoryPlanDetail
    {

        /// <summary>
        /// 获取审核状态类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetCheckStatus()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='3050520505'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 获取方案状态类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetSchemeStatus()
        {
            // Same shape as GetCheckStatus but for another parameter type, returning all columns.
            string sql = "select * from System_ParamValue where ParamTypeID='3050520506'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 获取资产盘点类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetInventoryType()
        {
            // A third lookup of the same form, for a further parameter type.
            string sql = "select * from System_ParamValue where ParamTypeID='3050520508'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 是不是管理员
        /// </summary>
        public bool IsAssetsAdmin(long UserID)
        {
            // Checks the same btnDistribute control under the same menu as the plan class, so both
            // give the same answer for a user.
            string sql = @"select COUNT(1) from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where b.PropertyValue='btnDistribute' And a.RoleID in(select RoleID from System_RoleUser where UserID=" + UserID + @") 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            // COUNT(1) always returns one row, and any count other than "0" means true.
            string Count = dt.Rows[0][0].ToString();
            return Count != "0" ? true : false;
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
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The procedure must return the page rows first and the total count second.
            // Tables[1].Rows[0] throws if that second table or its row is missing.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_GetByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// The hashtable is converted straight into procedure parameters, so its keys must match
        /// the procedure's parameter names, and no current-user value is added.
        /// </summary>
        public DataTable GetByQueryHt(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = global::BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht); ;

            BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 盘点及人员明细
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQueryHtForSelect(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = global::BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht); ;

            // Calls the detail select procedure, with the same two-table layout as GetByQueryHt.
            BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetailSelect_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// 管理方式
        /// </summary>
        /// <returns></returns>
        public DataTable ManagementWay()
        {
            // Returns only the value and display-name columns, the same list as ManagementWay in
            // the plan class.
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
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_GetDetailByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 新增/修改盘点明细
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Save(ApplyAssetsManagement e,string saveStr)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg must stay first, because the check below reads parameter index 0 for the
            // message.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            // The fields come from an ApplyAssetsManagement model, e.g. AdminUserID and FileID,
            // and go to the detail save procedure.
            pl.addParameter("@ApplyID", SqlDbType.BigInt, 8, e.ID);
            pl.addParameter("@AdminUserID", SqlDbType.BigInt, 8, e.AdminUserID);
            pl.addParameter("@ApplyDescription", SqlDbType.NVarChar, 0, e.ApplyDescription);
            pl.addParameter("@StartUserID", SqlDbType.BigInt, 0, e.StartUserID);
            pl.addParameter("@ManagementWay", SqlDbType.Int, 10, e.ManagementWay);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, e.DepartmentID);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 20, e.StartDate);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, e.FileID);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_Save", pl);
            // A code of -9010 or lower copies @ErrMsg into Summary; higher codes keep the Summary
            // the call produced.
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
            // ids go to the procedure as one comma-separated string of up to 1000 characters, with
            // no parsing in this method.
            pl.addParameter("@IDS", SqlDbType.NVarChar, 1000, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_Delete", pl);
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
            // Uses the same menu ID as the plan class, so both classes list the same granted
            // controls for a user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pl, dt);
            // The "OpRoleList" table name goes with the table if it is added to a DataSet.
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
            // Fills one table from SH_AssetsInventoryPlanDetail_GetByID, using the parameter name
            // and size as written.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_GetByID", pl, dt);
            return dt; 
        }
        #region 流程共用方法

        /// <summary>
        /// 提交审核
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode SubmitCheck(long ID)
        {
            // Only the detail ID and the current user are sent. Whether the move is allowed is
            // decided by the procedure, and the outcome is found only in the returned ReturnCode,
            // since no message parameter is read back here.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_SubmitCheck", pl);
            return rc;
        }
        /// <summary>
        /// 提交审核通过
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode CheckPass(long ID)
        {
            // Sends the same two values as SubmitCheck to the pass procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_CheckPass", pl);
            return rc;
        }
        /// <summary>
        /// 提交退回
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode CheckReturn(long ID)
        {
            // Sends the same two values as SubmitCheck to the return procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_CheckReturn", pl);
            return rc;
        }
        /// <summary>
        /// 提交拒绝
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode CheckRefuse(long ID)
        {
            // Sends the same two values to the refuse procedure,
            // SH_AssetsInventoryPlanDetail_CheckRufuse, under that exact name.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_CheckRufuse", pl);
            return rc;
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="id"></param>
        public DataTable GetCheckForBPM(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            // Fills the table from the procedure's result, looked up by the given ID.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsInventoryPlanDetail_GetDataForBPM", pl, dt);
            return dt;
        }
        /// <summary>
        ///获取资产类别
        /// </summary>
        public DataTable GetAssetsType()
        {
            DataTable dt = new DataTable();
            // Passes null in place of a parameter list, so the procedure is called with no
            // arguments.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_Assets_GetAssetsType", null, dt);
            return dt;
        }

        /// <summary>
        /// 获取归还登记状态
        /// </summary>
        public DataTable GetBpmBackStatus(long ID)
        {
            // ISNULL turns a missing BpmBackStatus into an empty string, but ProcInstID can still
            // be DBNull. The @ApplyUseID parameter holds the detail ID passed in.
            string sql = @"select ID,ISNULL(BpmBackStatus,'')  BpmBackStatus,ProcInstID from SH_AssetsInventoryPlanDetail where ID=@ApplyUseID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ApplyUseID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pl, dt);
            // Names the table "BpmBackStatus", the name it carries if it is added to a DataSet.
            dt.TableName = "BpmBackStatus";
            return dt;
        }

        #endregion
    }
}
