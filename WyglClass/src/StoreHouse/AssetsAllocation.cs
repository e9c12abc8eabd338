/*
 * Reads and changes asset allocation bills through BelleRia.DataSource. Lookup lists come from
 * System_ParamValue, while paged lists, single bills, saving and deleting go through stored
 * procedures. The review steps are inline SQL batches that move a bill's CheckStatus: SubmitCheck
 * sets 1, CheckReturn 2, CheckPass 4 and CheckRefuse 5, and pass and refuse also rewrite the
 * assets listed in the bill's detail rows. Every write and the user-scoped queries take the acting
 * user from SystemUsers.UserID rather than from an argument. Methods returning ReturnCode report
 * failure through its Code and Summary, while the query methods return whatever table the database
 * fills.
 */
using System;
using System.Data;
using BelleRia.Ado;
using WyglClass.StoreHouse.Model;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Holds no fields; each call builds its own ParameterList and DataTable, so one instance can
    /// serve any number of calls.
    /// </summary>
    public class AssetsAllocation
    {
        /// <summary>
        /// 获取审核状态
        /// </summary>
        /// <returns></returns>
        public DataTable GetCheckStatus()
        {
            // Returns every column of the System_ParamValue rows for one fixed parameter type; the
            // type ID is a literal, so no parameter list is bound.
            string sqlstr = "select * from System_ParamValue where ParamTypeID='3050520505'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// 是否资产管理人员
        /// </summary>
        public bool IsAssetsAdmin(long UserID)
        {
            // Counts role grants, through any of the user's roles, on the control whose Name
            // property is btnDistribute among the controls on pages of menu 30505215; a control
            // with no Name property row never matches the join and so never counts.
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
            // COUNT without GROUP BY returns exactly one row, so Rows[0] exists. The count is
            // compared as text: 2 becomes "2" and gives true, while 0 becomes "0" and gives false.
            string type = dt.Rows[0][0].ToString();
            return type != "0";
        }

        /// <summary>
        /// 调拨单查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage,
                string condition, string orderby, out int totalCount)
        {
            // Paging, filtering and sorting all happen inside the procedure. The page index, page
            // size, a condition of up to 1000 characters and an order-by of up to 250 are passed
            // as given, together with the current user.
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            ParamList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            ParamList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            ParamList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            ParamList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet tables = new DataSet();
            // The procedure must return two result sets: the page of rows first, then a single
            // total cell. If the second set is absent, Tables[1] throws. CNullToInt turns the
            // total cell into the out count.
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_GetByQuery", ParamList, tables);
            totalCount = PublicFuction.CNullToInt(tables.Tables[1].Rows[0][0]);
            return tables.Tables[0];
        }

        /// <summary>
        /// 调拨单查询
        /// </summary>
        public DataTable GetByQueryHt(System.Collections.Hashtable ht, out long totalCount)
        {
            DataSet tables = new DataSet();
            // The hashtable becomes the procedure's parameter list as it stands, so its keys
            // decide what is sent. This method adds no user ID itself, and the total comes back as
            // a long.
            ParameterList ParamList = BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht);
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_GetByQuery", ParamList, tables);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(tables.Tables[1].Rows[0][0]);
            return tables.Tables[0];
        }

        /// <summary>
        /// 获取获取选择的调拨单单子
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQueryHtForSelect(System.Collections.Hashtable ht, out long totalCount)
        {

            DataSet tables = new DataSet();

            ParameterList ParamList = BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht);
            // Same two-result-set contract as GetByQueryHt, but it runs against a separate select
            // procedure.
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocationSelect_GetByQuery", ParamList, tables);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(tables.Tables[1].Rows[0][0]);
            return tables.Tables[0];
        }

        /// <summary>
        /// 管理方式
        /// </summary>
        /// <returns></returns>
        public DataTable ManagementWay()
        {
            // Only the value and display-name columns are returned, and for a different fixed
            // parameter type than GetCheckStatus.
            string sqlstr = "select ParamValue,ParamValueName from System_ParamValue where ParamTypeID='3050520504'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取调拨类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllocationType()
        {

            // Returns full rows for a third fixed parameter type, again with no bound parameters.
            string sqlstr = "select * from System_ParamValue where ParamTypeID='3050203001'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlstr, null, dt);
            return dt;
        }


        /// <summary>
        /// 调拨单详情查询
        /// </summary>
        public DataTable GetDetailByQuery(int pageSize, int currentPage,
                string condition, string orderby, out int totalCount)
        {
            // Same paging inputs and two-result-set contract as GetByQuery, but the procedure
            // returns detail rows.
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            ParamList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            ParamList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            ParamList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            ParamList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet tables = new DataSet();
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_GetDetailByQuery", ParamList, tables);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(tables.Tables[1].Rows[0][0]);
            return tables.Tables[0];
        }


        /// <summary>
        /// 更新资产调拨单
        /// </summary>
        public ReturnCode Save(AllocationAssets e, string saveStr)
        {

            ParameterList pList = new ParameterList();
            // @ErrMsg must stay the first parameter. After a failed run the method reads the
            // message back by position 0, so adding a parameter ahead of it would return the wrong
            // value.
            pList.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 200);
            pList.addParameter("@AllocationID", System.Data.SqlDbType.BigInt, 8, e.ID);
            pList.addParameter("@AllocationReason", System.Data.SqlDbType.NVarChar, 1000, e.AllocationReason);
            pList.addParameter("@OutDepartmentID", System.Data.SqlDbType.VarChar, 1000, e.OutDepartmentID);
            pList.addParameter("@OutStorageDepartmentID", System.Data.SqlDbType.VarChar, 1000, e.OutStorageDepartmentID);
            pList.addParameter("@OutAdminUserID", System.Data.SqlDbType.BigInt, 50, e.OutAdminUserID);
            pList.addParameter("@InDepartmentID", System.Data.SqlDbType.VarChar, 1000, e.InDepartmentID);
            pList.addParameter("@InStorageDepartmentID", System.Data.SqlDbType.VarChar, 1000, e.InStorageDepartmentID);
            pList.addParameter("@InAdminUserID", System.Data.SqlDbType.BigInt, 50, e.InAdminUserID);
            pList.addParameter("@IsCrossProfits", System.Data.SqlDbType.Int, 10, e.IsCrossProfits);
            pList.addParameter("@AllocationType", System.Data.SqlDbType.Int, 10, e.AllocationType);
            pList.addParameter("@StartDate", System.Data.SqlDbType.DateTime, 20, e.StartDate);
            pList.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, e.FileID);

            // The bill's detail lines reach the procedure as the single string saveStr.
            pList.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 500, SystemUsers.UserID);

            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_Save", pList);
            // Codes above -9010 keep the procedure's own summary. At -9010 or below the summary is
            // replaced by @ErrMsg's value: -9010 and -9500 take the message, while -9009 does not.
            if (!(rCode.Code > -9010))
            {
                rCode.Summary = pList.getParameter(0).Value.ToString();
            }
            return rCode;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // ids goes to the procedure as one string of up to 1000 characters; which bills are
            // actually removed is decided there.
            ParameterList pList = new ParameterList();
            pList.addParameter("@IDS", System.Data.SqlDbType.NVarChar, 1000, ids);
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_Delete", pList);
            return rCode;
        }

        /// <summary>
        /// 获取功能权限列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpRoleList()
        {
            // Unlike IsAssetsAdmin it has no btnDistribute filter. It returns the Name-property
            // rows of every control on pages of menu 30505215 that any of the current user's roles
            // is granted, so a control granted through two roles appears twice.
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
        /// Fetches one bill by ID through its procedure and returns the filled table; the
        /// ReturnCode is not read.
        /// </summary>
        public DataTable GetAllocationByID(long ID)
        {
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_GetByID", ParamList, dt);
            return dt;
        }

        /// <summary>
        /// 提交审核
        /// </summary>
        public ReturnCode SubmitCheck(long ID)
        {
            // Sets CheckStatus to 1 with the update date and user. An exception from Execute
            // becomes Code -100 with the exception message, so the caller still gets a ReturnCode.
            ReturnCode rCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
                pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                string sqlstr =
                @"UPDATE SH_AssetsAllocation SET CheckStatus=1,UpdateDate=GETDATE(),UpdateUserID=@UserID WHERE ID=@ID";
                rCode = BelleRia.DataSource.Execute(sqlstr, pList);
            }
            catch (Exception ex)
            {
                rCode.Code = -100;
                rCode.Summary = ex.Message;
                return rCode;
            }
            return rCode;
        }

        /// <summary>
        /// 通过
        /// </summary>
        public ReturnCode CheckPass(long ID)
        {
            ReturnCode rCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
                pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // The batch runs in this order: it marks the bill passed (4) with check date and
                // user, then loads the bill number into @BillNo. Next it moves each asset in the
                // detail rows to the bill's In department, storage department and storage user,
                // clears the use user, use department and use location, copies the detail remark
                // and sets StorageLocation to the In department's name. Finally it writes one
                // SH_AssetsChange row per detail line with BillType 2.
                string sqlstr =
                    @"UPDATE SH_AssetsAllocation SET CheckStatus=4,CheckDate=GETDATE(),CheckUserID=@UserID WHERE ID=@ID
        
                                declare @BillNo varchar(500) = ''
                                select @BillNo = AllocationNo from SH_AssetsAllocation WITH(NOLOCK) where ID = @ID

                                  UPDATE a set a.AssetsStatus=1,a.DepartmentID=c.InDepartmentID,a.StorageDepartmentID=c.InStorageDepartmentID,
                                    a.StorageUserID=c.InAdminUserID,a.OrgnizationID=c.InDepartmentID,a.UseUserID=0,UseDepartmentID=0,a.UseLocation='',
                                    a.Remark=b.Remark,a.StorageLocation=d.DepartmentName
                                  FROM SH_Assets a
                                    INNER JOIN SH_AssetsAllocationDetail b WITH(NOLOCK) ON b.AssetsID=a.ID
                                    LEFT JOIN SH_AssetsAllocation c WITH(NOLOCK) ON b.AllocationID=c.ID
                                    LEFT JOIN dbo.System_Department d WITH(NOLOCK) ON c.InDepartmentID=d.DepartmentID
                                    WHERE B.AllocationID=@ID

                                INSERT into SH_AssetsChange (AssetsID,BillID,BillType,BillNo,BillTypeName,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
                                SELECT AssetsID,a.AllocationID,2,b.AllocationNo,'资产调拨',@UserID,GETDATE(),@UserID,GETDATE() 
                                FROM dbo.SH_AssetsAllocationDetail a WITH(NOLOCK)
                                LEFT JOIN SH_AssetsAllocation b ON a.AllocationID=b.ID
                                WHERE a.AllocationID=@ID
                                "
                ;
                // For company ID 164 one more statement sets MaterialSource '4' on the same
                // assets. It is appended before the wrap below, so it runs inside the same
                // transaction as the rest.
                if (SystemCompany.Company.CompanyID == 164)
                {
                    sqlstr += @"UPDATE dbo.SH_Assets SET	MaterialSource='4' WHERE id IN (SELECT AssetsID FROM dbo.SH_AssetsAllocationDetail WHERE AllocationID=@ID)";
                }
                // BEGIN and COMMIT TRANSACTION enclose the header, asset and change-log statements
                // as one unit. The batch's trailing whitespace keeps any appended statement
                // separate from the one before it.
                sqlstr = "BEGIN TRANSACTION " + sqlstr + " COMMIT TRANSACTION";
                rCode = BelleRia.DataSource.Execute(sqlstr, pList);
            }
            catch (Exception ex)
            {
                // Any exception is reported as Code -100 with its message instead of being
                // rethrown.
                rCode.Code = -100;
                rCode.Summary = ex.Message;
                return rCode;
            }
            return rCode;
        }

        /// <summary>
        /// 退回
        /// </summary>
        public ReturnCode CheckReturn(long ID)
        {
            ReturnCode rCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
                pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // Status 2 touches only the bill header and stamps the Update columns rather than
                // the Check columns, leaving the bill's assets unchanged.
                string sqlstr =
                @"UPDATE SH_AssetsAllocation SET CheckStatus=2,UpdateDate=GETDATE(),UpdateUserID=@UserID WHERE ID=@ID";
                rCode = BelleRia.DataSource.Execute(sqlstr, pList);
            }
            catch (Exception ex)
            {
                rCode.Code = -100;
                rCode.Summary = ex.Message;
                return rCode;
            }
            return rCode;
        }

        /// <summary>
        /// 驳回
        /// </summary>
        public ReturnCode CheckRefuse(long ID)
        {
            ReturnCode rCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
                pList.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // Refusing sets status 5 with check date and user, then puts every asset in the
                // bill's detail rows back to AssetsStatus 1. Both updates share one transaction
                // through the wrap below.
                string sqlstr =
                @"UPDATE SH_AssetsAllocation SET CheckStatus=5,CheckDate=GETDATE(),CheckUserID=@UserID WHERE ID=@ID

                                    UPDATE a SET a.AssetsStatus=1
                                    FROM SH_Assets a WITH(NOLOCK)
                                    INNER JOIN SH_AssetsAllocationDetail b WITH(NOLOCK) ON a.ID=B.AssetsID 
                                    WHERE B.AllocationID=@ID
                                ";
                sqlstr = "BEGIN TRANSACTION " + sqlstr + " COMMIT TRANSACTION";
                rCode = BelleRia.DataSource.Execute(sqlstr, pList);
            }
            catch (Exception ex)
            {
                rCode.Code = -100;
                rCode.Summary = ex.Message;
                return rCode;
            }
            return rCode;
        }

        /// <summary>
        /// Same call shape as GetAllocationByID, but against the procedure that supplies the BPM
        /// data for one bill.
        /// </summary>
        public DataTable GetAllocationForBPM(long ID)
        {
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_AssetsAllocation_GetDataForBPM", ParamList, dt);
            return dt;
        }

        /// <summary>
        /// 获取已有设备类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetAssetsType() {
            DataTable dt = new System.Data.DataTable();
            // Passes null as the parameter list, so the procedure runs with no arguments.
            ReturnCode rCode = BelleRia.DataSource.RunProc("SH_Assets_GetAssetsType", null,dt);
            return dt;
        }

        public DataTable GetBpmBackStatus(long ID)
        {
            // ISNULL turns a missing BpmBackStatus into an empty string, so the column reads as
            // text instead of DBNull. The bill ID is bound as @AllocationUseID, and the table is
            // named BpmBackStatus before it is returned.
            string strSql = "select ID,ISNULL(BpmBackStatus,'')  BpmBackStatus,ProcInstID from SH_AssetsAllocation where ID=@AllocationUseID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@AllocationUseID", System.Data.SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pList, dt);
            dt.TableName = "BpmBackStatus";
            return dt;
        }
    }
}
