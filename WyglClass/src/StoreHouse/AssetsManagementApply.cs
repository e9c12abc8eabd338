/*
 * Reads and writes asset handling applications and their detail rows through BelleRia.DataSource.
 * It covers paged lookups through stored procedures, lookup lists from System_ParamValue,
 * permission checks against UI control rights, saving and deleting, and the review state changes
 * on SH_AssetsManagementApply. GetByQuery, GetDetailByQuery, GetOpRoleList, Save, Delete and the
 * review methods take the acting user from SystemUsers.UserID, not from a parameter. The review
 * methods set CheckStatus as follows: SubmitCheck sets 1, CheckReturn 2, CheckPass 4 and
 * CheckRefuse 5. CheckPass also writes asset change history and, when a system parameter equals 1,
 * builds a completion record from the application's detail rows.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    public class AssetsManagementApply
    {
        public DataTable GetCheckStatus()
        {
            // Returns every column of the System_ParamValue rows under one fixed parameter type,
            // which is the list of check status values.
            string strSql = @"select * from System_ParamValue where ParamTypeID='3050520505'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }

        public bool IsAssetsAdmin(long UserID)
        {
            // Counts the rights rows that tie any of the user's roles to a control whose Name
            // property is btnDistribute, on a page under the fixed menu. COUNT always yields
            // exactly one row, so Rows[0][0] exists even when the user has no roles.
            string sql = "select COUNT(1) from [UI_ControlRoleRights] a \n" +
                "\tjoin UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'\n" +
                "where b.PropertyValue='btnDistribute' And a.RoleID in(select RoleID from System_RoleUser where UserID=" + UserID + ") \n" +
                "and a.ControlID IN( \n" +
                "\tselect ControlID from UI_Controls where  PageID IN(\tselect PageID from UI_Page where  MenuID='30505215'))\n";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            var result = dt.Rows[0][0].ToString();
            // Any nonzero count, whether 1 or 3, means the user holds the right; a count of 0
            // returns false.
            return result != "0";
        }

        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // @UserID comes from the session user, so paging results depend on who is logged in as
            // well as on condition and orderby.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_GetByQuery", pl, ds);

            // The procedure returns two result sets: table 0 holds the requested page and table 1
            // holds one cell with the total row count. If either set is missing, this indexing
            // throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public DataTable GetByQueryHt(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();

            // The procedure parameters come straight from the hashtable, so the caller must supply
            // every parameter the procedure expects, including any user ID.
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);

            BelleRia.DataSource.RunProc("SH_AssetsManagementApply_GetByQuery", pl, ds);

            // The total is read as an int and widened into the long out parameter.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

        }

        public DataTable GetByQueryHtForSelect(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();

            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);

            // Uses the same two-result-set shape as GetByQueryHt, but calls the selection variant
            // of the procedure.
            BelleRia.DataSource.RunProc("SH_AssetsManagementApplySelect_GetByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

        }

        public DataTable ManagementWay()
        {
            // Returns only the value and display name of each handling way. CheckPass branches on
            // the same ManagementWay values.
            string sql = "select ParamValue,ParamValueName from System_ParamValue where ParamTypeID='3050520504'";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Takes the same inputs as GetByQuery and returns the same page-plus-count shape, but for
        /// detail rows through its own procedure.
        /// </summary>
        public DataTable GetDetailByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_GetDetailByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="e">管理对象，用于ID=0时</param>
        /// <param name="saveStr">保存的数据Xml</param>
        /// <returns>返回值 >-9010：保存成功；&lt;=-9010 出错。
        /// 出错时returnValue.Summary返回错误信息</returns>
        public ReturnCode Save(ApplyAssetsManagement e, string saveStr)
        {
            
            ParameterList pl = new ParameterList();

            // @ErrMsg must stay the first parameter added, because the error branch below reads it
            // back by index 0.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            // An ID of 0 means a new application, as the summary above states. The procedure
            // decides between insert and update.
            pl.addParameter("@ApplyID", SqlDbType.BigInt, 8, e.ID);
            pl.addParameter("@AdminUserID", SqlDbType.BigInt, 8, e.AdminUserID);
            pl.addParameter("@ApplyDescription", SqlDbType.NVarChar, 0, e.ApplyDescription);
            pl.addParameter("@StartUserID", SqlDbType.BigInt, 0, e.StartUserID);
            pl.addParameter("@ManagementWay", SqlDbType.Int, 10, e.ManagementWay);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, e.DepartmentID);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 20, e.StartDate);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, e.FileID);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);

            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_Save", pl);

            // Only codes of -9010 or lower count as errors and get the procedure's message. For
            // example, -9011 copies @ErrMsg into Summary, while -9009 leaves Summary untouched.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }

            return rc;
        }

        public ReturnCode Delete(string ids)
        {
            ParameterList pl = new ParameterList();
            // ids is passed as one string of up to 1000 characters, and the procedure splits it.
            // The current user is sent along with it.
            pl.addParameter("@IDS", SqlDbType.NVarChar, 1000, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_Delete", pl);
            return rc;
        }

        public DataTable GetOpRoleList()
        {
            // Uses the same role and menu join as IsAssetsAdmin, but without the button filter. It
            // returns the Name property rows of every control on that menu's pages that the user's
            // roles grant.
            string strSql = @"select b.* from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where a.RoleID in(select RoleID from System_RoleUser where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, dt);
            // Gives the table a fixed name so it can be told apart from other tables by name.
            dt.TableName = "OpRoleList";
            return dt;
        }

        public DataTable GetApplyByID(long ID)
        {
            ParameterList pl = new ParameterList();

            // The parameter is named without the @ prefix and is passed to the procedure as given.
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);

            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_GetByID", pl, dt);

            return dt;
        }
        #region 报废申请相关
        /// <summary>
        /// 提交审核
        /// </summary>
        public ReturnCode SubmitCheck(long ID)
        {
            // Database exceptions are not thrown to the caller. They come back as code -100 with
            // the exception message in Summary.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // Moves the application to CheckStatus 1 and stamps the update user and time.
                string sql = @"UPDATE SH_AssetsManagementApply SET CheckStatus=1,UpdateDate=GETDATE(),UpdateUserID=@UserID WHERE ID=@ID";
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        /// <summary>
        /// 审核通过
        /// </summary>
        public ReturnCode CheckPass(long ID)
        {
            // Everything below builds one SQL batch that runs in a single Execute call. The @ID
            // and @UserID parameters are shared by all the appended statements.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // Marks the application as passed, then loads its header fields into variables for
                // the statements that follow. When ManagementWay is 1, every asset on its detail
                // rows gets AssetsStatus 8. Each detail row also gets one SH_AssetsChange history
                // row with BillType 2 and the application number.
                string sql = @"UPDATE SH_AssetsManagementApply set CheckStatus=4,CheckDate=GETDATE(),CheckUserID=@UserID where ID=@ID
                                declare @BillNo varchar(500) = '',@ManagementWay int,@AdminUserID BIGINT,@ComplateDescription nvarchar(MAX)='',@StartUserID BIGINT,@DepartmentID varchar(50)='',@StartDate datetime,@FileID BIGINT,@UID bigint =0,@ComplateID BIGINT	
                                select @BillNo = ManagementApplyNo,@ManagementWay=ManagementWay,@AdminUserID=AdminUserID,@StartUserID=StartUserID,@DepartmentID=DepartmentID,@StartDate=StartDate,@FileID=FileID,@UID=CheckUserID from SH_AssetsManagementApply WITH(NOLOCK) where ID = @ID
                                
                                if(@ManagementWay=1) --维修
	                            begin
	                            update a set a.AssetsStatus=8 from SH_Assets a
	                            inner join SH_AssetsManagementApplyDetail b on b.AssetsID=a.ID
	                            WHERE B.ManagementApplyID=@ID
	                            end

                                INSERT INTO SH_AssetsChange
                                (AssetsID, BillID, BillType, BillNo, BillTypeName, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
                                SELECT a.AssetsID, a.ManagementApplyID, 2, @BillNo, '资产处置申请', @UserID, GETDATE(), @UserID, GETDATE()
                                FROM dbo.SH_AssetsManagementApplyDetail a WITH(NOLOCK)
                                WHERE a.ManagementApplyID = @ID ";
                // Reads system parameter 10102011 with key 5. Only a value of 1 adds the automatic
                // completion statements. Any other value, including null converted to 0, leaves
                // the batch as it is.
                int OutStockAutomatic = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10102011", "5"));
                if (OutStockAutomatic == 1)
                {

                    // Appends statements that count today's completion records and build the next
                    // number. The number is a fixed prefix, then the date as yyyymmdd, then the
                    // count plus one padded to five digits. For example, with 3 records today,
                    // RIGHT('0000004',5) gives 00004. The header insert follows, and @@IDENTITY
                    // captures its new ID in @ComplateID for the detail inserts.
                    sql = sql + @"declare @FlowNumber int =0,@ManagementComplateNo nvarchar(500) select @FlowNumber = COUNT(1) from SH_AssetsManagementComplate a where Year(A.CreateDate) = CONVERT(varchar(20), year(getdate()))and Month(A.CreateDate)= CONVERT(varchar(20), month(getdate()))and Day(A.CreateDate)= CONVERT(varchar(20), day(getdate())) select @ManagementComplateNo='WZZCCZWC'+convert(varchar(20),getdate(),112)+CONVERT(varchar(100),RIGHT('000000'+CAST( @FlowNumber+1 AS nvarchar(50)),5)) insert into SH_AssetsManagementComplate(ManagementApplyID, ManagementWay, ManagementComplateNo, AdminUserID,ComplateDescription, StartUserID, Departmentid, StartDate, FileID, CheckStatus, CreateUserID, CreateDate, UpdateUserID, UpdateDate) select @ID, @ManagementWay, @ManagementComplateNo, @AdminUserID, null, @StartUserID, @DepartmentID, @StartDate, @FileID,0,@UID,GETDATE(),@UID,GETDATE() select @ComplateID =@@IDENTITY";
                    // This read runs at once and outside the transaction, so the detail rows are
                    // those present before the batch executes.
                    string Qsql = "SELECT * FROM SH_AssetsManagementApplyDetail WHERE ManagementApplyID=" + ID;
                    DataTable Qdt = new DataTable();
                    BelleRia.DataSource.Query(Qsql, null, Qdt);
                    // With no detail rows, the completion header above is still inserted, just
                    // with no details.
                    if (Qdt != null && Qdt.Rows.Count > 0)
                    {
                        foreach (DataRow Qitem in Qdt.Rows)
                        {
                            // Each completion detail copies one application detail row as quoted
                            // literals. SqlText doubles the quotes in text values, money columns
                            // go through CNullToDec, and ReportMoney is left null. This must be
                            // appended after the header insert, because it reads @ComplateID.
                            sql = sql+" insert into SH_AssetsManagementComplateDetails (ManagementComplateID, ManagementApplyDetailsID, AssetsID, StorageUserID, StorageLocation, ReportMoney, ManagementMoney, ManagementReason, ProductionDate, WarrantyDate, OriginalWorth, NetValue,ScrapValue, PredictUseTime, DepreciationTime, Remark, OldAssetsStatus, ManagementStatus,CreateUserID, CreateDate, UpdateUserID, UpdateDate) select @ComplateID,'" + Qitem["ID"].ToString() + "','"+ SqlText(Qitem["AssetsID"]) + "','" + SqlText(Qitem["StorageUserID"]) + "','" + SqlText(Qitem["StorageLocation"]) + "', null,'" + PublicFuction.CNullToDec(Qitem["ManagementMoney"]) + "','" + SqlText(Qitem["ManagementReason"]) + "','" + SqlText(Qitem["ProductionDate"]) + "','" + SqlText(Qitem["WarrantyDate"]) + "','" + PublicFuction.CNullToDec(Qitem["OriginalWorth"]) + "','" + PublicFuction.CNullToDec(Qitem["NetValue"]) + "','" + PublicFuction.CNullToDec(Qitem["ScrapValue"]) + "','" + SqlText(Qitem["PredictUseTime"]) + "','" + SqlText(Qitem["DepreciationTime"]) + "','" + SqlText(Qitem["Remark"]) + "','" + SqlText(Qitem["OldAssetsStatus"]) + "','" + SqlText(Qitem["ManagementStatus"]) + "','" + SqlText(Qitem["CreateUserID"]) + "','" + SqlText(Qitem["CreateDate"]) + "','" + SqlText(Qitem["UpdateUserID"]) + "','" + SqlText(Qitem["UpdateDate"]) + "'";
                            // Sets ManagementStatus to 1 on the source detail row in the same
                            // batch, so it changes only if the whole batch commits.
                            sql = sql + " UPDATE SH_AssetsManagementApplyDetail SET ManagementStatus=1 Where ID=" + Qitem["ID"].ToString();
                        }

                    }
                }
                // The whole batch, including any completion inserts appended above, runs between
                // one BEGIN and COMMIT; XACT_ABORT ON rolls all of it back when one statement fails.
                sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                // On failure, XACT_ABORT rolls the batch back and the exception turns into code
                // -100 below.
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        /// <summary>
        /// 审核退回
        /// </summary>
        public ReturnCode CheckReturn(long ID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // Returns the application by setting CheckStatus 2, stamping the update user
                // rather than the check user.
                string sql = @"UPDATE SH_AssetsManagementApply SET CheckStatus=2,UpdateDate=GETDATE(),UpdateUserID=@UserID WHERE ID=@ID";
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        /// <summary>
        /// 审核拒绝
        /// </summary>
        public ReturnCode CheckRefuse(long ID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, SystemUsers.UserID);
                // Marks the application as refused, stamping the check user. It then puts each
                // asset on the detail rows back to the OldAssetsStatus recorded on its detail row.
                string sql = @"UPDATE SH_AssetsManagementApply SET CheckStatus=5,CheckDate=GETDATE(),CheckUserID=@UserID WHERE ID=@ID
                        
                                UPDATE a SET a.AssetsStatus = b.OldAssetsStatus 
                                FROM SH_Assets a WITH(NOLOCK)
                                INNER JOIN SH_AssetsManagementApplyDetail b WITH(NOLOCK) on a.ID = B.AssetsID 
                                WHERE b.ManagementApplyID=@ID ";
                // Wrapping both updates in one transaction means the status change and the asset
                // restore either both commit or both roll back.
                sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        #endregion
        /// <summary>
        /// Passes the same unprefixed ID parameter as GetApplyByID, but calls the procedure that
        /// shapes data for the BPM flow.
        /// </summary>
        public DataTable GetApplyForBPM(long ID)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);

            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_AssetsManagementApply_GetDataForBPM", pl, dt);

            return dt;
        }

        public DataTable GetAssetsType()
        {
            DataTable dt = new DataTable();
            // Takes no parameters, so null is passed as the parameter list.
            ReturnCode rc = BelleRia.DataSource.RunProc("SH_Assets_GetAssetsType", null, dt);

            return dt;
        }

        public DataTable GetBpmBackStatus(long ID)
        {
            // ISNULL turns a missing BpmBackStatus into an empty string, so callers get '' rather
            // than DBNull. ProcInstID comes back unchanged.
            string sqlText = "select ID,ISNULL(BpmBackStatus,'')  BpmBackStatus,ProcInstID from SH_AssetsManagementApply where ID=@ApplyUseID";

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ApplyUseID", System.Data.SqlDbType.BigInt, 8, ID);
            DataTable dataTable = new DataTable();
            BelleRia.DataSource.Query(sqlText, parameterList, dataTable);
            // Names the table so it can be identified by name.
            dataTable.TableName = "BpmBackStatus";
            return dataTable;
        }

        /// <summary>
        /// Turns a value into text that can sit inside a single-quoted SQL literal. Null goes
        /// through CNullToStr first, and each single quote is doubled, so it's becomes it''s.
        /// CheckPass uses it to build the detail inserts.
        /// </summary>
        private static string SqlText(object value)
        {
            return PublicFuction.CNullToStr(value).Replace("'", "''");
        }
    }
}
