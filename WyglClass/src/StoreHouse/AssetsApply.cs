/*
 * Reads and changes asset requisition bills. The status list, admin check, permission list and
 * paged queries follow the same pattern as the allocation code. Save sends one bill and its lines
 * to a procedure, and submit, pass, return and refuse each call a procedure with the bill ID and
 * the current user. Delete instead runs inline SQL: it first puts the bills' assets back to
 * AssetsStatus 1, then flags the bills deleted, touching only bills in CheckStatus 1 or 4.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Holds no fields; every method builds its own parameters and tables per call.
    /// </summary>
    public class AssetsApply
    {
        /// <summary>
        /// 获取审核状态
        /// </summary>
        /// <returns></returns>
        public DataTable GetCheckStatus()
        {
            // Same shape as the allocation status list, but reads this bill type's own parameter
            // type.
            string sqlstr = "select * from System_ParamValue where ParamTypeID='3050521001'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// 是否资产管理人员
        /// </summary>
        public bool IsAssetsAdmin(long UserID)
        {
            // Runs the same btnDistribute grant count on menu 30505215 as the allocation class,
            // returning true whenever the count text is not "0".
            string sqlstr = @"select COUNT(1) from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where b.PropertyValue='btnDistribute' And a.RoleID in(select RoleID from System_RoleUser where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, pList, dt);
            string type = dt.Rows[0][0].ToString();
            return type != "0";
        }

        /// <summary>
        /// 领用单查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage,
            string condition, string orderby, out int totalCount)
        {
            // Sends the current user, the page index and size, a condition of up to 1000
            // characters and an order-by of up to 250 characters to the procedure.
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            ParamList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            ParamList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            ParamList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            ParamList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet tables = new DataSet();
            // Expects the page of rows first and a single total cell second; CNullToInt converts
            // the total for the out parameter.
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_GetByQuery", ParamList, tables);
            totalCount = PublicFuction.CNullToInt(tables.Tables[1].Rows[0][0]);
            return tables.Tables[0];
        }

        /// <summary>
        /// 领用单详情查询
        /// </summary>
        public DataTable GetDetailByQuery(int pageSize, int currentPage,
            string condition, string orderby, out int totalCount)
        {
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            ParamList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            ParamList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            ParamList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            ParamList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet tables = new DataSet();
            // Same two-result-set contract, from the detail-row procedure.
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_GetDetailByQuery", ParamList, tables);
            totalCount = PublicFuction.CNullToInt(tables.Tables[1].Rows[0][0]);
            return tables.Tables[0];
        }

        /// <summary>
        /// 更新资产领用单
        /// </summary>
        public ReturnCode Save(ApplyAssets e, string saveStr)
        {
            ParameterList pList = new ParameterList();
            // @ErrMsg is kept at index 0 because the failure branch below reads it back by
            // position.
            pList.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 200);
            pList.addParameter("@ApplyID", System.Data.SqlDbType.BigInt, 8, e.ID);
            pList.addParameter("@AdminID", System.Data.SqlDbType.BigInt, 8, e.AdminID);
            pList.addParameter("@ApplyDescription", System.Data.SqlDbType.NVarChar, 0, e.ApplyDescription);
            pList.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 0, e.Remark);
            pList.addParameter("@StartUserID", System.Data.SqlDbType.BigInt, 0, e.StartUserID);
            // The model's DepartmentID is sent under the name @StartDepartmentID.
            pList.addParameter("@StartDepartmentID", System.Data.SqlDbType.VarChar, 50, e.DepartmentID);
            pList.addParameter("@StartDate", System.Data.SqlDbType.DateTime, 20, e.StartDate);
            pList.addParameter("@ReturnDate", System.Data.SqlDbType.DateTime, 20, e.ReturnDate);
            pList.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, e.FileID);
            pList.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 500, SystemUsers.UserID);

            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_Save", pList);
            // At -9010 and below the summary becomes @ErrMsg's value; higher codes keep the
            // procedure's own summary.
            if (!(rCode.Code > -9010))
            {
                rCode.Summary = pList.getParameter(0).Value.ToString();
            }
            return rCode;
        }


        /// <summary>
        /// 获取功能权限列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpRoleList()
        {
            // Same permission query as the allocation class, covering every granted control on
            // menu 30505215's pages for the current user's roles.
            string sqlstr = @"select b.* from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where a.RoleID in(select RoleID from System_RoleUser where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, pList, dt);
            dt.TableName = "OpRoleList";
            return dt;
        }

        /// <summary>
        /// Fetches one requisition by ID through its procedure and returns the filled table.
        /// </summary>
        public DataTable GetApplyByID(long ID)
        {
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_GetByID", ParamList, dt);
            return dt;
        }

        /// <summary>
        /// 提交审核
        /// </summary>
        public ReturnCode SubmitCheck(long ID)
        {
            // Submit and the three review steps run entirely inside procedures, so status values
            // and any asset changes are set there. Exceptions from RunProc are not caught in these
            // methods.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_SubmitCheck", pList);
            return rCode;
        }

        /// <summary>
        /// 通过
        /// </summary>
        public ReturnCode CheckPass(long ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_CheckPass", pList);
            return rCode;
        }

        /// <summary>
        /// 退回
        /// </summary>
        public ReturnCode CheckReturn(long ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_CheckReturn", pList);
            return rCode;
        }

        /// <summary>
        /// 驳回
        /// </summary>
        public ReturnCode CheckRefuse(long ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
            // The procedure is called by the exact name shown.
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_CheckRufuse", pList);
            return rCode;
        }

        /// <summary>
        /// Same call shape as GetApplyByID, but against the procedure that supplies BPM data.
        /// </summary>
        public DataTable GetApplyForBPM(long ID)
        {
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsApply_GetDataForBPM", ParamList, dt);
            return dt;
        }

        /// <summary>
        /// 删除领用单（只能删除未提交的和驳回的状态）
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rCode = new ReturnCode();
            try
            {
                // Keeps only the parts that parse as a long and rewrites them as plain numbers, so
                // "12, x,7" becomes "12,7". With no valid part the list becomes "0", which keeps
                // the IN lists below well formed.
                List<string> idList = new List<string>();
                foreach (string part in (ids ?? string.Empty).Split(','))
                {
                    long id;
                    if (long.TryParse(part.Trim(), out id))
                    {
                        idList.Add(id.ToString());
                    }
                }
                string safeIds = idList.Count > 0 ? string.Join(",", idList.ToArray()) : "0";

                // Order matters: the asset reset must run first, because once IsDelete is 1 the
                // bills no longer pass the IsDelete=0 filter and their assets would keep their
                // status. @@ROWCOUNT reports the rows changed by the second UPDATE, which is the
                // number of bills deleted.
                string strSql = @"UPDATE c SET c.AssetsStatus = 1
                                FROM SH_AssetsApplyUse a
                                INNER JOIN SH_AssetsApplyUseDetail b ON a.ID = b.ApplyUseID
                                INNER JOIN SH_Assets c ON b.AssetsID = c.ID
                                WHERE a.ID IN(" + safeIds + @") AND a.CheckStatus IN(1, 4) AND a.IsDelete=0 
                
                                UPDATE SH_AssetsApplyUse SET IsDelete=1  WHERE ID IN(" + safeIds + @") AND CheckStatus IN (1,4) AND IsDelete=0

                                SELECT @@ROWCOUNT
                            ";
                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(strSql, null, dt);
                // A count above zero gives Code 100 and a message with that number. Zero gives
                // -100 with a no-data message, for example when every ID was already deleted or in
                // another status.
                if (dt != null && dt.Rows.Count > 0 && BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    rCode.Code = 100;
                    rCode.Summary = "共删除" + BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) + "条数据";
                }
                else
                {
                    rCode.Code = -100;
                    rCode.Summary = "没有可以删除的数据";
                }
            }
            catch(Exception ex)
            {
                // An exception also yields -100, carrying its message as the summary.
                rCode.Code = -100;
                rCode.Summary = ex.Message;
            }
            return rCode;
        }
        public DataTable GetBpmBackStatus(long ID)
        {
            // ISNULL maps a missing BpmBackStatus to an empty string; the requisition ID is bound
            // as @ApplyUseID, and the table is named BpmBackStatus.
            string strSql = "select ID,ISNULL(BpmBackStatus,'')  BpmBackStatus,ProcInstID from SH_AssetsApplyUse where ID=@ApplyUseID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ApplyUseID", System.Data.SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pList, dt);
            dt.TableName = "BpmBackStatus";
            return dt;
        }
    }
}
