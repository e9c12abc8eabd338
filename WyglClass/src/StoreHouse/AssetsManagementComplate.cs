/*
 * Data access for asset disposal completion records: parameter-value lookups, paged queries
 * through stored procedures, save and delete, and review status changes on
 * SH_AssetsManagementComplate. Reads fill a fresh DataTable or DataSet, and writes return a
 * ReturnCode. The review methods set CheckStatus to 1 (SubmitCheck), 2 (CheckReturn), 4
 * (CheckPass) or 5 (CheckRefuse). CheckPass also changes asset statuses and writes change-log
 * rows. CheckRefuse resets ManagementStatus to 0 on the linked apply details, which makes them
 * show up again in QueryApplyDetailInfo, since it filters on ManagementStatus=0. The class holds
 * no fields, and the acting user is read from BelleRia.Ado.SystemUsers.UserID.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产处置申请单
    /// </summary>
    public class AssetsManagementComplate
    {
        /// <summary>
        /// 获取审核状态类
        /// </summary>
        public DataTable GetCheckStatus()
        {
            // Returns every column of the System_ParamValue rows for this one parameter type, so
            // callers get the full option list for review status.
            string selSql = "select * from System_ParamValue where ParamTypeID='3050520505'";
            DataTable dt = new DataTable();
            DataSource.Query(selSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns true when at least one of the user's roles is granted a control on a page of
        /// menu '30505215' whose Name property is btnDistribute.
        /// </summary>
        public bool IsAssetsAdmin(long UserID)
        {
            // The query counts matching grants across the user's roles; the user ID is inserted
            // into the text as a number, so only a long value can reach it.
            string selSql = @"select COUNT(1) from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where b.PropertyValue='btnDistribute' And a.RoleID in(select RoleID from System_RoleUser where UserID="+UserID.ToString()+@") 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            DataTable dt = new DataTable();
            DataSource.Query(selSql,null,dt);
            // COUNT always yields exactly one row, so Rows[0] exists even when nothing matches;
            // the count is read as text.
            string count = dt.Rows[0][0].ToString();
            // Any count other than "0" means admin, for example 2 grants from two roles gives
            // true.
            return count != "0";
        }

        /// <summary>
        /// 取得资产类别
        /// </summary>
        public DataTable GetAssetsType()
        {
            DataTable dt = new DataTable();
            // The ReturnCode is not inspected, so on failure the caller gets whatever the
            // procedure left in dt, possibly an empty table.
            ReturnCode result = DataSource.RunProc("SH_Assets_GetAssetsType",null, dt);
            return dt;
        }

        /// <summary>
        /// 资产处置使用申请单详细
        /// </summary>
        public DataTable QueryApplyDetailInfo(string CID)
        {
            // Lists the apply-detail lines of one disposal application joined to asset, asset-type
            // name and storage user; only lines with ManagementStatus=0 appear, so lines taken by
            // a completion record drop out until CheckRefuse resets them.
            string selSql = @"select a.ManagementApplyID,a.ID ManagementApplyDetailsID,B.ID AssetsID,b.AssetsCode,b.AssetsName,b.Brand,h.ParamValueName AssetsTypeName,
a.ReportMoney,a.ManagementWay,a.ManagementMoney,a.ManagementReason,a.ProductionDate,a.WarrantyDate,b.SpeType Spec,
a.NetValue,a.OriginalWorth,a.ScrapValue,a.PredictUseTime,a.DepreciationTime,a.Remark,
d.UserName StorageUserName,a.StorageUserID,a.StorageLocation from SH_AssetsManagementApplyDetail a
left join SH_Assets b on a.AssetsID=b.ID
left join System_ParamValue h with(nolock) on h.ParamTypeID='3050200525' and h.ParamValue=b.AssetsType  --资产类别
left join System_Users d with(nolock) on d.UserID=a.StorageUserID
 where a.ManagementApplyID=@CID And a.ManagementStatus=0";
            ParameterList pam = new ParameterList();
            // CID arrives as a string and is bound as BigInt, so a non-numeric value fails when
            // the parameter is converted.
            pam.addParameter("@CID", SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            DataSource.Query(selSql, pam, dt);
            return dt;
        }

        /// <summary>
        /// 根据条件查询报废明细
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, String condition, String orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            // The current user is passed so the procedure can scope results; the caller's
            // condition and order-by strings go through unchanged and are limited to 1000 and 250
            // characters.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // The procedure must return two result sets: the page of rows first, then a single
            // total-count cell.
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_GetByQuery", pl, ds);

            // Example: with pageSize 20 and 45 matching rows, Tables[0] holds up to 20 rows and
            // Tables[1].Rows[0][0] holds 45, which becomes totalCount.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        public DataTable GetByQueryHt(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_GetByQuery", pl, ds);
            // The count is converted with CNullToInt and then widened into the long out value.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 取得处置方式
        /// </summary>
        public DataTable ManagementWay()
        {
            // Returns value and display-name pairs for disposal ways; CheckPass branches on the
            // numeric ManagementWay value stored from this list.
            string selSql = "select ParamValue,ParamValueName from System_ParamValue where ParamTypeID='3050520504'";
            DataTable dt = new DataTable();
            DataSource.Query(selSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据条件查询报废明细
        /// </summary>
        public DataTable GetDetailByQuery(int pageSize, int currentPage, String condition, String orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // Same two-result-set layout as GetByQuery, but run against the detail-level
            // procedure.
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_GetDetailByQuery", pl, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// 保存处置使用申请单
        /// </summary>
        public ReturnCode Save(Model.ComplateAssetsManagement e, string saveStr)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg must stay the first parameter: the failure branch below reads it back by
            // index 0.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);
            pl.addParameter("@ComplateID", SqlDbType.BigInt, 8, e.ID);
            pl.addParameter("@ManagementApplyID", SqlDbType.BigInt, 8, e.ManagementApplyID);
            pl.addParameter("@ManagementWay", SqlDbType.BigInt, 8, e.ManagementWay);
            pl.addParameter("@AdminUserID", SqlDbType.BigInt, 8, e.AdminUserID);
            // Size 0 is passed for the free-text description and saveStr, so their length is left
            // to the data layer and the procedure.
            pl.addParameter("@ComplateDescription", SqlDbType.NVarChar, 0, e.ComplateDescription);
            pl.addParameter("@StartUserID", SqlDbType.BigInt, 0, e.StartUserID);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, e.DepartmentID);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 20, e.StartDate);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, e.FileID);
            // saveStr carries the detail lines in a format parsed by
            // SH_AssetsManagementComplate_Save, not by this class.
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr);
            pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_Save", pl);
            // Only codes at or below -9010 are treated as procedure-reported errors; for example
            // -9012 replaces Summary with the @ErrMsg text, while -1 or success leaves Summary as
            // the data layer set it.
            if (rc.Code <= -9010) { rc.Summary = pl.getParameter(0).Value.ToString(); }
            return rc;
        }
        /// <summary>
        /// 删除处置申请单
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ParameterList pl = new ParameterList();
            // ids is one string of record IDs whose separator and parsing are handled by the
            // delete procedure.
            pl.addParameter("@IDS", SqlDbType.NVarChar, 1000, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_Delete", pl);
            return rc;
        }

        /// <summary>
        /// Returns the Name-property rows of all controls on menu '30505215' pages that the current
        /// user's roles are granted; unlike IsAssetsAdmin, it does not filter on one button name,
        /// and it binds the user as a parameter.
        /// </summary>
        public DataTable GetOpRoleList()
        {
            string sql = @"select b.* from [UI_ControlRoleRights] a 
	join UI_ControlProperty b on a.ControlID=b.ControlID and b.PropertyName='Name'
where a.RoleID in(select RoleID from System_RoleUser where UserID=@UserID) 
and a.ControlID IN( 
	select ControlID from UI_Controls where  PageID IN(	select PageID from UI_Page where  MenuID='30505215'))
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // The table is named so callers that merge several tables into one DataSet can find it
            // by name.
            dt.TableName = "OpRoleList";
            return dt;
        }

        /// <summary>
        /// 根据处置申请单ID，查询处置申请单
        /// </summary>
        public DataTable GetComplateByID(long ID)
        {
            ParameterList pl = new ParameterList();
            // The parameter is bound under the name "ID" for the GetByID procedure; the return
            // code is not checked, so callers see only the table.
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_GetByID", pl, dt);
            return dt;
        }
        /// <summary>
        /// 重新提交审核
        /// </summary>
        /// <param name="ID">处置申请单ID</param>
        public BelleRia.Base.ReturnCode SubmitCheck(long ID)
        {
            ReturnCode rc = new ReturnCode();
            // Any exception is turned into Code -100 with the exception message, so callers always
            // get a ReturnCode back instead of an exception.
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);

                // Moves the record to CheckStatus 1 and stamps the update user and time; the ID is
                // not checked for existence, so an unknown ID updates zero rows.
                string sql = @"UPDATE SH_AssetsManagementComplate SET CheckStatus=1,UpdateDate=GETDATE(),UpdateUserID=@UserID WHERE ID=@ID";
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
        /// 审核单据通过
        /// </summary>
        /// <param name="ID">处置申请单ID</param>
        public BelleRia.Base.ReturnCode CheckPass(long ID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);

                // The batch sets CheckStatus 4 and then reads ManagementComplateNo and
                // ManagementWay for the same ID. It maps way to AssetsStatus for every asset in
                // the record's details: 1→1, 2→6, 3→7, 4→9, 5→12, any other value→1. It then
                // writes one SH_AssetsChange row per detail line with BillType 2.
                string sql = @"UPDATE SH_AssetsManagementComplate SET CheckStatus=4,CheckDate=GETDATE(),CheckUserID=@UserID WHERE ID=@ID

                                declare @BillNo varchar(500) = '',@ManagementWay int
                                SELECT @BillNo=ManagementComplateNo,@ManagementWay=ManagementWay from SH_AssetsManagementComplate with(nolock) where ID = @ID

                                if(@ManagementWay=1) --维修
	                            begin
	                            update a set a.AssetsStatus=1 from SH_Assets a
	                            inner join SH_AssetsManagementComplateDetails b on b.AssetsID=a.ID
	                            WHERE B.ManagementComplateID=@ID
	                            end
	                            else if(@ManagementWay=2)--报废
	                            begin
	                            update a set a.AssetsStatus=6 from SH_Assets a
	                            inner join SH_AssetsManagementComplateDetails b on b.AssetsID=a.ID
	                            WHERE B.ManagementComplateID=@ID
	                            end
	                            else if(@ManagementWay=3)--出售
	                            begin
	                            update a set a.AssetsStatus=7 from SH_Assets a
	                            inner join SH_AssetsManagementComplateDetails b on b.AssetsID=a.ID
	                            WHERE B.ManagementComplateID=@ID
	                            end
	                            else if(@ManagementWay=4)--捐赠
	                            begin
	                            update a set a.AssetsStatus=9 from SH_Assets a
	                            inner join SH_AssetsManagementComplateDetails b on b.AssetsID=a.ID
	                            WHERE B.ManagementComplateID=@ID
	                            end
                                else if(@ManagementWay=5)--报损
	                            begin
	                            update a set a.AssetsStatus=12 from SH_Assets a
	                            inner join SH_AssetsManagementComplateDetails b on b.AssetsID=a.ID
	                            WHERE B.ManagementComplateID=@ID
	                            end
                                else
	                            begin
	                            update a set a.AssetsStatus=1 from SH_Assets a
	                            inner join SH_AssetsManagementComplateDetails b on b.AssetsID=a.ID
	                            WHERE B.ManagementComplateID=@ID
	                            end

                                INSERT INTO SH_AssetsChange
                                (AssetsID, BillID, BillType, BillNo, BillTypeName, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
                                SELECT a.AssetsID, a.ManagementComplateID, 2, @BillNo, '资产处置完成', @UserID, GETDATE(), @UserID, GETDATE()
                                FROM SH_AssetsManagementComplateDetails a WITH(NOLOCK)
                                WHERE a.ManagementComplateID = @ID";
                // Wrapping the batch in BEGIN/COMMIT TRANSACTION groups the status change, the
                // asset updates and the change-log insert. Example: way 3 with two detail lines
                // sets both assets to 7 and inserts two change rows.
                sql = @"BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                // Execute runs the whole transaction text as one batch with the shared @ID and
                // @UserID parameters.
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception e)
            {
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }
        /// <summary>
        /// 审核单据退回
        /// </summary>
        /// <param name="ID">处置申请单ID</param>
        public BelleRia.Base.ReturnCode CheckReturn(long ID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);

                // Returning sets CheckStatus 2 and touches only the header row; asset statuses and
                // apply details stay as they are.
                string sql = @"UPDATE SH_AssetsManagementComplate SET CheckStatus=2,UpdateDate=GETDATE(),UpdateUserID=@UserID WHERE ID=@ID";
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception e)
            {
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }
        /// <summary>
        /// 审核单据不通过
        /// </summary>
        /// <param name="ID">处置申请单ID</param>
        public BelleRia.Base.ReturnCode CheckRefuse(long ID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 500, BelleRia.Ado.SystemUsers.UserID);

                // Refusal sets CheckStatus 5 and resets ManagementStatus to 0 on each apply-detail
                // line linked through this record's details, so those lines become selectable
                // again in QueryApplyDetailInfo.
                string sql = @"UPDATE SH_AssetsManagementComplate SET CheckStatus=5,CheckDate=GETDATE(),CheckUserID=@UserID WHERE ID=@ID
                                    UPDATE a SET a.ManagementStatus=0
	                                FROM SH_AssetsManagementApplyDetail a
	                                INNER JOIN SH_AssetsManagementComplateDetails b ON a.ID=b.ManagementApplyDetailsID
	                                WHERE b.ManagementComplateID=@ID";
                // The header update and the apply-detail reset are sent as one transaction batch.
                sql = @"BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                rc = BelleRia.DataSource.Execute(sql, pl);
            }
            catch (Exception e)
            {
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }
        /// <summary>
        /// 流程启动前传递资产处置完成数据到BPM
        /// </summary>
        public DataTable GetComplateForBPM(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            // The procedure shapes the record for the workflow start request; as in
            // GetComplateByID, the return code is not inspected.
            ReturnCode rc = DataSource.RunProc("SH_AssetsManagementComplate_GetDataForBPM", pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据处置申请单ID，获取申请单流程回写状态
        /// </summary>
        public DataTable GetBpmBackStatus(long ID)
        {
            // Reads SH_AssetsManagementComplate by ID. A null
            // BpmBackStatus comes back as an empty string.
            string str = "select ID,ISNULL(BpmBackStatus,'')  BpmBackStatus,ProcInstID from SH_AssetsManagementComplate where ID=@ComplateUseID";
            ParameterList pv = new ParameterList();
            pv.addParameter("@ComplateUseID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query(str, pv, dt);
            // The table is named BpmBackStatus so it can be picked out by name alongside other
            // tables.
            dt.TableName = "BpmBackStatus";
            return dt;
        }
    }
}
