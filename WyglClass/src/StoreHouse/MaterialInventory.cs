/*
 * Manages stock-taking plans, the per-storehouse detail rows under each plan (also called schemes
 * or jobs), and the per-material check lines under each detail, all by building T-SQL batches and
 * running them through BelleRia's DataSource. Save writes a plan together with its detail rows,
 * and CheckPlan, UnCheckPlan and DeletePlan change the plan's IsCheck state. CreateInventoryScheme
 * opens one detail, moving SchemeStatus from 1 to 2, and copies current stock balances into
 * Sh_MaterialCheckScheme; the check-line methods then record counted quantities against those
 * lines. EndInventoryScheme closes the detail (2 to 3), and GetBatchList spreads each shortage
 * across batch balance rows so it can be frozen. Approval and rollback are handed to stored
 * procedures, and refusals come back as a ReturnCode with a negative Code and a Summary or Message
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouse.Model;
using System.Collections;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 盘点计划
    /// </summary>
    public class MaterialInventory : BelleRia.BusinessBase
    {
        /// <summary>
        /// Hands the plan table name Sh_MaterialInventoryPlan to the BusinessBase constructor.
        /// </summary>
        public MaterialInventory()
            : base("Sh_MaterialInventoryPlan")
        {
        }

        /// <summary>
        /// 查询盘点计划列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryInventoryList(string strWhere, string MaterialClassIDsCondition, int startIndex, int endIndex)
        {
            string sql = string.Empty;
            // Each plan gets two counts: PlanCount is the number of all its detail rows, and
            // CompleteCount is the number of rows with SchemeStatus=3 and TaskCheckStatus=4, or 0
            // when there are none. The splitt join turns the plan's comma-separated
            // MaterialClassIDs into one row per class, and splits matches those against the
            // caller's list. The detail and class joins multiply rows, for example 3 details × 2
            // classes gives 6. DISTINCT over the selected columns folds them back to one row per
            // plan.
            sql = @" SELECT DISTINCT a.*,su1.UserName AS InitiatorName,su2.UserName AS UpdateUserName,sp1.ParamValueName AS InventoryTypeName,sp2.ParamValueName AS InventoryGradeName,dc.PlanCount,ISNULL(dccp.CompleteCount,0) AS CompleteCount  
                            FROM Sh_MaterialInventoryPlan a WITH(NOLOCK) 
                            LEFT JOIN Sh_MaterialInventoryPlanDetail smipd  WITH(NOLOCK) ON a.ID = smipd.PlanID
                            LEFT JOIN System_Users su1 WITH(NOLOCK) ON a.InitiatorID = su1.UserID
                            LEFT JOIN System_Users su2 WITH(NOLOCK) ON a.UpdateUserID = su2.UserID
                            LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON sp1.ParamValue = a.InventoryType AND sp1.ParamTypeID='3050206503'
                            LEFT JOIN System_ParamValue sp2 WITH(NOLOCK) ON sp2.ParamValue = a.InventoryGrade AND sp2.ParamTypeID='3050206504'
                            LEFT JOIN (SELECT PlanID,COUNT(0) AS PlanCount FROM Sh_MaterialInventoryPlanDetail WITH(NOLOCK) GROUP BY PlanID) dc ON dc.PlanID=a.ID 
                            LEFT JOIN (SELECT PlanID,COUNT(0) AS CompleteCount FROM Sh_MaterialInventoryPlanDetail WITH(NOLOCK) WHERE SchemeStatus=3 AND TaskCheckStatus=4 GROUP BY PlanID) dccp ON dccp.PlanID=a.ID 
                            LEFT JOIN (SELECT aa.id,fs.item AS MaterialClassID FROM Sh_MaterialInventoryPlan AA WITH(NOLOCK) CROSS APPLY dbo.Fun_String2ToStringArray(AA.MaterialClassIDs,',') AS fs) splitt ON splitt.ID = a.ID
                            LEFT JOIN (SELECT F1 FROM  dbo.f_splitstr(@MaterialClassIDsCondition,',')) splits ON splits.F1 = splitt.MaterialClassID 
                            WHERE 1=1";
            // strWhere is added unchanged after WHERE 1=1, so it has to begin with AND (or another
            // boolean continuation) and may use the aliases above (a, smipd, su1, su2, sp1, sp2,
            // dc, dccp, splitt, splits). A null value adds nothing.
            if (strWhere != null) sql += strWhere;

            if (!string.IsNullOrEmpty(MaterialClassIDsCondition))
            {
                // With a class filter, a plan stays only when at least one of its class IDs
                // appears in the filter list. With an empty filter this clause is skipped and
                // every plan passes.
                sql += " AND splits.F1 IS NOT NULL and MaterialClassID in (SELECT F1 FROM  dbo.f_splitstr(@MaterialClassIDsCondition,','))";
            }
            // Rows are numbered from 1 in UpdateDate-descending order, and startIndex/endIndex are
            // inclusive bounds on that number: 11 and 20 return the second page of ten. Because
            // there is no zero check here, 0 and 0 return no rows.
            string pageSql = string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.UpdateDate DESC) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} 
", sql, startIndex, endIndex);
            string countSql = string.Format("SELECT COUNT(1) FROM ({0}) t ", sql);
            // Both SELECTs go out in one batch. The DataSet gets Tables[0] with the page rows and
            // Tables[1] with one cell holding the total count of the unpaged filtered query.
            string sql1 = pageSql + countSql;
            ParameterList paramList = new ParameterList();
            // The one parameter feeds both the splits join and the IN filter. A null filter is
            // sent as an empty string.
            paramList.addParameter("@MaterialClassIDsCondition", SqlDbType.VarChar, 0, MaterialClassIDsCondition ?? "");
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql1, paramList, ds);
            return ds;
        }

        /// <summary>
        /// 创建盘点计划
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public ReturnCode Save(MaterialInventoryPlanEntity Data)
        {
            // A positive ID means the plan already exists and is updated. Zero or a negative ID
            // creates a new plan.
            if (Data.ID > 0)
            {
                return Update(Data);
            }
            return Add(Data);
        }

        private ReturnCode Add(MaterialInventoryPlanEntity Data)
        {
            ReturnCode Code = new ReturnCode();
            Code.Code = 100;
            string ClassID = "30502065";
            Hashtable ht = null;
            // The plan number is the code PublicFuction.GetRoleCode returns for class ID
            // "30502065", with every '&' removed.
            string serCode = PublicFuction.GetRoleCode(ht, ClassID);
            string BillNo = serCode.Replace("&", "");

            string sql = string.Empty;
            // InventoryType, InventoryGrade and InitiatorID go into the text as bare literals, and
            // CreateUserID and UpdateUserID go in quoted. PlanNo is spliced in quoted. PlanName,
            // the dates, MaterialClassIds, OrderTime and Remark are bound as parameters.
            sql = @"INSERT INTO Sh_MaterialInventoryPlan (PlanNo,PlanName,InventoryType,InventoryGrade,PlanBeginDate,PlanEndDate,MaterialClassIds,InitiatorID,OrderTime,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Remark)
                        VALUES('" + BillNo + @"',@PlanName," + Data.InventoryType + @"," + Data.InventoryGrade + @",@PlanBeginDate,@PlanEndDate,@MaterialClassIds,"
+ Data.InitiatorID + @",@OrderTime,'" + Data.CreateUserID + @"',GETDATE(),'" + Data.UpdateUserID + @"',GETDATE(),@Remark) 
";
            // SCOPE_IDENTITY returns the last identity value made in the batch's scope. This line
            // must therefore stay directly after the plan INSERT and before the detail INSERTs, so
            // that @PlanID holds the new plan's ID.
            sql += @" DECLARE @PlanID BIGINT
                    SELECT @PlanID = SCOPE_IDENTITY()";
            // Adds one INSERT per detail, all pointing at @PlanID. An empty Detail list saves a
            // plan with no details, and a null list throws before any SQL runs.
            foreach (MaterialInventoryPlanDetailEntity DetailItem in Data.Detail)
            {
                sql += @" INSERT INTO  Sh_MaterialInventoryPlanDetail (PlanID,StoreHouseID,StoreHouseManagerUserID,DepartmentID,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
                        VALUES(@PlanID," + DetailItem.StoreHouseID + @"," + DetailItem.ManagerUserID + @"," + DetailItem.DepartmentID + @"," + Data.CreateUserID + @",GETDATE()," + Data.UpdateUserID + @",GETDATE()) 
";
            }

            // Puts the plan insert and every detail insert inside one explicit BEGIN/COMMIT
            // TRANSACTION block, sent as a single batch.
            sql = @"BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PlanName", SqlDbType.NVarChar, 0, Data.PlanName ?? "");
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 0, Data.Remark ?? "");
            // Convert.ToString formats the dates in the current culture, so the database has to be
            // able to parse that text as a date.
            paramList.addParameter("@PlanBeginDate", SqlDbType.VarChar, 0, Convert.ToString(Data.PlanBeginDate) ?? "");
            paramList.addParameter("@PlanEndDate", SqlDbType.VarChar, 0, Convert.ToString(Data.PlanEndDate) ?? "");
            // Single quotes are stripped from the class ID list. A null MaterialClassIds throws
            // here at Replace.
            paramList.addParameter("@MaterialClassIds", SqlDbType.VarChar, 0, Data.MaterialClassIds.Replace("'", ""));
            paramList.addParameter("@OrderTime", SqlDbType.VarChar, 0, Convert.ToString(Data.OrderTime) ?? "");
            ReturnCode rt = DataSource.Execute(sql, paramList);
            return rt;
        }

        private ReturnCode Update(MaterialInventoryPlanEntity Data)
        {
            ReturnCode Code = new ReturnCode();
            Code.Code = 100;
            // Reads the approval flag and the KeyLock version counter. Both are checked before
            // anything is written.
            string sql = "SELECT ISCHECK,KeyLock FROM Sh_MaterialInventoryPlan WHERE ID=" + Data.ID;
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            // If no plan row has this ID, both checks are skipped and the batch below still runs
            // for that ID.
            if (dt != null && dt.Rows.Count > 0)
            {
                // An approved plan (ISCHECK = 1) cannot be edited. The method returns -100 without
                // touching the database.
                if (PublicFuction.CNullToInt(dt.Rows[0]["ISCHECK"]) == 1)
                {
                    Code.Code = -100;
                    Code.Summary = "盘点计划已审核，无法修改！";
                    return Code;
                }
                // The caller has to send back the KeyLock it loaded. Update, CheckPlan and
                // UnCheckPlan each raise it by one, so a copy loaded at 5 is rejected once the row
                // holds 6.
                if (PublicFuction.CNullToInt(dt.Rows[0]["KeyLock"]) != Data.KeyLock)
                {
                    Code.Code = -100;
                    Code.Summary = "盘点计划已变更，请重新加载！";
                    return Code;
                }
            }
            // Keylock=Keylock+1 bumps the version, so any other client that still holds the old
            // value will fail the check above.
            sql = @"UPDATE Sh_MaterialInventoryPlan SET PlanName=@PlanName,InventoryType='" + Data.InventoryType + @"',InventoryGrade='" + Data.InventoryGrade + @"',PlanBeginDate=@PlanBeginDate,PlanEndDate=@PlanEndDate,"
             + "MaterialClassIds=@MaterialClassIds,InitiatorID='" + Data.InitiatorID + @"',OrderTime=@OrderTime,UpdateUserID='" + Data.UpdateUserID + @"',UpdateDate=GETDATE(),Remark=@Remark,Keylock=Keylock+1 WHERE ID=" + Data.ID;

            // Detail rows are replaced as a whole: every existing row for the plan is deleted,
            // then recreated from Data.Detail. Detail IDs change as a result, and values later
            // steps wrote on the old rows are not carried over.
            sql += " DELETE  FROM dbo.Sh_MaterialInventoryPlanDetail WHERE PlanID=" + Data.ID;
            foreach (MaterialInventoryPlanDetailEntity DetailItem in Data.Detail)
            {
                sql += @" INSERT INTO  Sh_MaterialInventoryPlanDetail (PlanID,StoreHouseID,StoreHouseManagerUserID,DepartmentID,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
                        VALUES(" + Data.ID + @"," + DetailItem.StoreHouseID + @"," + DetailItem.ManagerUserID + @"," + DetailItem.DepartmentID + @"," + Data.CreateUserID + @",GETDATE()," + Data.UpdateUserID + @",GETDATE()) 
";
            }
            sql = @"BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PlanName", SqlDbType.NVarChar, 0, Data.PlanName ?? "");
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 0, Data.Remark ?? "");
            paramList.addParameter("@PlanBeginDate", SqlDbType.VarChar, 0, Convert.ToString(Data.PlanBeginDate) ?? "");
            paramList.addParameter("@PlanEndDate", SqlDbType.VarChar, 0, Convert.ToString(Data.PlanEndDate) ?? "");
            paramList.addParameter("@MaterialClassIds", SqlDbType.VarChar, 0, Data.MaterialClassIds.Replace("'", ""));
            paramList.addParameter("@OrderTime", SqlDbType.VarChar, 0, Convert.ToString(Data.OrderTime) ?? "");
            ReturnCode rt = DataSource.Execute(sql, paramList);
            return rt;
        }

        /// <summary>
        /// select盘点计划
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable QueryInventoryPlanByID(long ID)
        {
            // STUFF(... FOR XML PATH('')) joins ',' plus ClassName for each class whose ID is in
            // the plan's list, then STUFF drops the first character. Classes A and B give ",A,B",
            // which becomes "A,B".
            string sql = @"SELECT a.*,su.UserName AS InitiatorName,
                            stuff((select ','+smc.ClassName from SH_MaterialClass smc  with (nolock) WHERE EXISTS (select F1 from dbo.f_splitstr(a.MaterialClassIds,',') WHERE F1=smc.ID) for xml path ('')),1,1,'') as MaterialClassNames 
                            FROM Sh_MaterialInventoryPlan a WITH(NOLOCK) 
                            LEFT JOIN System_Users su WITH(NOLOCK) ON a.InitiatorID = su.UserID
                            WHERE A.ID=" + ID;
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 盘点计划明细
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable QueryPlanDetail(string strWhere, long UserID)
        {
            // Passing 0 and 0 as row bounds turns paging off, so every matching row is returned.
            return QueryPlanDetail(strWhere, UserID, 0, 0);
        }
        public DataTable QueryPlanDetail(string strWhere, long UserID, int BeginRow, int EndRow)
        {
            DataTable dt = new DataTable();
            // The user's managed-department list, which is an empty string unless the user has
            // exactly one permission row.
            string DepartmentIDs = PublicFuction.CNullToStr(QueryUserManageDepartmentsID(UserID.ToString()));
            // ManagerUserName and DepartmentFullName come from the storehouse's current manager
            // and department, not from the StoreHouseManagerUserID or DepartmentID stored on the
            // detail row. The split join marks storehouses whose department is in the user's list.
            string sql = @"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY a.ID DESC) AS RowIndex,a.*,ssh.StoreHouseCode,ssh.StoreHouseName,su.UserName AS ManagerUserName,sd.AncestorName as DepartmentFullName,sp.ParamValueName AS SchemeStatusName,
                            b.PlanNo,b.PlanName,b.PlanBeginDate,b.PlanEndDate,sp2.ParamValueName AS TaskCheckStatusName,sp3.ParamValueName AS InventoryTypeName,sp4.ParamValueName AS InventoryGradeName
                            FROM Sh_MaterialInventoryPlanDetail a WITH(NOLOCK)
                            LEFT JOIN Sh_MaterialInventoryPlan b WITH(NOLOCK) ON a.PlanID=b.ID
                            LEFT JOIN SH_StoreHouse ssh WITH(NOLOCK) ON a.StoreHouseID = ssh.ID
                            LEFT JOIN System_Users su WITH(NOLOCK) ON ssh.ManagerUserID = su.UserID
                            LEFT JOIN System_Department sd WITH(NOLOCK) ON ssh.DepartmentID = sd.DepartmentID
                            LEFT JOIN System_ParamValue sp WITH(NOLOCK) ON sp.ParamValue = a.SchemeStatus AND sp.ParamTypeID='3050206501'
                            LEFT JOIN System_ParamValue sp2 WITH(NOLOCK) ON sp2.ParamValue = ISNULL(a.TaskCheckStatus,0) AND sp2.ParamTypeID='3050520505'
                            LEFT JOIN System_ParamValue sp3 WITH(NOLOCK) ON sp3.ParamValue = b.InventoryType AND sp3.ParamTypeID='3050206503'
                            LEFT JOIN System_ParamValue sp4 WITH(NOLOCK) ON sp4.ParamValue = b.InventoryGrade AND sp4.ParamTypeID='3050206504'
                            LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + DepartmentIDs + @"',',')) split ON split.F1 = ssh.DepartmentID 
                        WHERE 1=1 ";
            // strWhere lands inside the numbered derived table, so it can use the aliases a, b,
            // ssh, su, sd and sp to sp4. A null value adds nothing.
            sql += strWhere;

            // The department restriction applies only when the user has a list. An empty list
            // leaves every storehouse visible.
            if (!string.IsNullOrEmpty(DepartmentIDs))
            {
                sql += " AND split.F1 IS NOT NULL ";
            }
            sql += " ) t";
            // RowIndex follows a.ID descending. Paging applies only when both bounds are positive,
            // for example 1 and 20 for the first twenty rows.
            if (BeginRow > 0 && EndRow > 0)
            {
                sql += " WHERE RowIndex BETWEEN " + BeginRow + " AND " + EndRow + " ";
            }
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns ManageDepartmentsID only when exactly one permission row exists for the user.
        /// Zero rows or several rows give an empty string.
        /// </summary>
        private string QueryUserManageDepartmentsID(string UserID)
        {
            string sql = @"SELECT * FROM System_UserPermission   with (nolock) WHERE UserID=" + UserID;
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
                return dt.Rows[0]["ManageDepartmentsID"].ToString();
            else
                return "";
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode CheckPlan(long ID, long UserID)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                // The UPDATE only hits an unapproved row. @@ROWCOUNT then makes the batch return
                // -1 when nothing changed, because the plan was already approved or the ID does
                // not exist, and 1 otherwise.
                string sql = "UPDATE Sh_MaterialInventoryPlan SET IsCheck=1,keylock=keylock+1,CheckUserId=" + UserID + ",CheckDate=GETDATE() WHERE IsCheck=0 AND ID=" + ID + " IF @@ROWCOUNT = 0 SELECT -1  ELSE  SELECT 1";
                System.Data.DataTable dt = new System.Data.DataTable();
                code = DataSource.Query(sql, null, dt);
                // Only a successful query that reports -1 is turned into the "status changed"
                // refusal. An empty result table throws on Rows[0] and is reported through the
                // catch.
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) < 0 && code.Code > 0)
                {
                    code.Code = -100;
                    code.Summary = "盘点计划状态已变更，请刷新页面！";
                }
                return code;
            }
            catch (Exception ex)
            {
                // Any exception is turned into -100 with the exception message as the Summary.
                code.Code = -100;
                code.Summary = ex.Message;
                return code;
            } 
        }

        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode UnCheckPlan(long ID)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                // Counts detail rows whose SchemeStatus is not 1, meaning rows that have been
                // opened. Rows with a NULL SchemeStatus are not counted, because NULL != 1 is not
                // true in SQL.
                string sql = "SELECT COUNT(0) FROM dbo.Sh_MaterialInventoryPlanDetail WHERE PlanID = " + ID + " AND SchemeStatus !=1";
                System.Data.DataTable dt = new System.Data.DataTable();
                DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Any opened detail blocks un-approval with -110.
                    if (PublicFuction.CNullToInt64(dt.Rows[0][0]) > 0)
                    {
                        code.Code = -110;
                        code.Summary = "存在已经开始的盘点作业，无法反审核";
                        return code;
                    }
                    // Reverses CheckPlan: the update applies only while IsCheck=1, clears the
                    // checker and check date, and bumps KeyLock. The -1/1 result works the same
                    // way as in CheckPlan.
                    sql = "UPDATE Sh_MaterialInventoryPlan SET IsCheck=0,keylock=keylock+1,CheckUserId='',CheckDate=NULL WHERE IsCheck=1 AND ID=" + ID + " IF @@ROWCOUNT = 0 SELECT -1  ELSE  SELECT 1";
                    dt = new System.Data.DataTable();
                    code = DataSource.Query(sql, null, dt);
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) < 0 && code.Code > 0)
                    {
                        code.Code = -100;
                        code.Summary = "盘点计划状态已变更，请刷新页面！";
                    }
                    return code;
                }
                // Reached only when the count query gave no row. The result is -100 with no
                // Summary.
                code.Code = -100;
                return code;
            }
            catch (Exception ex)
            {
                code.Code = -100;
                code.Summary = ex.Message;
                return code;
            }
        }

        /// <summary>
        /// 删除盘点计划
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode DeletePlan(long ID)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                // Only an unapproved plan row is removed, and this statement deletes only the plan
                // row itself. @@ROWCOUNT yields -1 when nothing was deleted.
                string sql = "DELETE FROM  Sh_MaterialInventoryPlan  WHERE IsCheck=0 AND ID=" + ID + " IF @@ROWCOUNT = 0 SELECT -1  ELSE  SELECT 1";
                System.Data.DataTable dt = new System.Data.DataTable();
                code = DataSource.Query(sql, null, dt);
                // A -1 result from a successful query is reported as the approved-plan refusal.
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) < 0 && code.Code > 0)
                {
                    code.Code = -100;
                    code.Summary = "已审核的盘点计划无法删除！";
                }
                return code;
            }
            catch (Exception ex)
            {
                code.Code = -100;
                code.Summary = ex.Message;
                return code;
            }
        }

        /// <summary>
        /// 创建盘点作业信息
        /// </summary>
        /// <param name="InventorySchemeID"></param>
        /// <returns></returns>
        public ReturnCode CreateInventoryScheme(long InventorySchemeID, long UserID)
        {
            ReturnCode code = new ReturnCode();
            code.Code = 100;
            //条件判断 该仓库是否存在已结盘未审批的盘点作业
            string existsSql = "SELECT COUNT(0) FROM Sh_MaterialInventoryPlanDetail a WITH(NOLOCK) WHERE SchemeStatus=3 AND ISNULL(TaskCheckStatus,0) IN (0,1,2,3) "
+ " AND EXISTS (SELECT 1 FROM dbo.Sh_MaterialInventoryPlanDetail b WITH(NOLOCK)  WHERE a.StoreHouseID = b.StoreHouseID AND b.ID='" + InventorySchemeID + "')";
            System.Data.DataTable dtInforamtion = new System.Data.DataTable();
            code = BelleRia.DataSource.Query(existsSql, null, dtInforamtion);
            // If the count query fails, the check is skipped and opening goes ahead. The count
            // cell is compared as the text "0".
            if (code.Code > 0)
            {
                if (dtInforamtion != null && dtInforamtion.Rows.Count > 0)
                {
                    if (dtInforamtion.Rows[0][0].ToString() != "0")
                    {
                        code.Code = -100;
                        code.Message = "该仓库存在已结盘未审批的盘点作业,无法开盘！";
                        return code;
                    }
                }
            }

            DataTable dtSchemeInformation = new DataTable();
            // Loads the detail row to read its current SchemeStatus and StoreHouseID.
            string sql = @"SELECT * FROM Sh_MaterialInventoryPlanDetail WITH(NOLOCK)  WHERE ID=" + InventorySchemeID;
            DataSource.Query(sql, null, dtSchemeInformation);
            if (dtSchemeInformation != null && dtSchemeInformation.Rows.Count > 0)
            {
                string ClassID = "30502066";
                Hashtable ht = null;
                // The job number is the GetRoleCode result for class "30502066" with '&' removed.
                // It is requested before the status check below.
                string serCode = PublicFuction.GetRoleCode(ht, ClassID);
                string BillNo = serCode.Replace("&", "");
                int SchemeStatus = PublicFuction.CNullToInt(dtSchemeInformation.Rows[0]["SchemeStatus"]);
                long StoreHouseID = PublicFuction.CNullToInt64(dtSchemeInformation.Rows[0]["StoreHouseID"]);
                // Only a detail still at SchemeStatus 1 can be opened. Any other status returns
                // -100 with a refresh hint.
                if (SchemeStatus != 1)
                {
                    code.Code = -100;
                    code.Summary = "已开始盘点，无法再次生成盘点作业 信息，请刷新页面继续盘点！";
                    return code;
                }
                sql = "DECLARE @InventorySchemeID BIGINT, @StoreHouseID BIGINT \r\n";
                // @strAssets is loaded from System_ParamValue as a comma-separated list of
                // material categories. Balances in those categories are left out of the snapshot
                // below.
                sql += " DECLARE @strAssets VARCHAR(50),@MaterialClassIds VARCHAR(MAX)\r\n"
                                    + "SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'";
                sql += "  SELECT @InventorySchemeID =" + InventorySchemeID + ",@StoreHouseID=" + StoreHouseID;
                // Picks up the parent plan's class list through the detail ID, so the snapshot
                // covers only the classes the plan names.
                sql += @" SELECT @MaterialClassIds=MaterialClassIds FROM Sh_MaterialInventoryPlan smip WITH(NOLOCK)
                            LEFT JOIN dbo.Sh_MaterialInventoryPlanDetail smipd WITH(NOLOCK) ON smipd.PlanID = smip.ID
                            WHERE smipd.ID =" + InventorySchemeID;
                // #temp1 holds one row per class ID from the plan, split with f_splitstr. The
                // insert below keeps only materials whose class appears there.
                sql += @"create table #temp1
                            (
                              MaterialClassID BIGINT
                            )
                            INSERT INTO #temp1 Select F1 From f_splitstr(@MaterialClassIds,',') ";
                // Snapshots book stock: one row per material (with unit name, brand and spec) in
                // this storehouse. Only balance rows with Amount > 0 count, and listed categories
                // are excluded. Price is sum(Balance)/sum(Amount) as decimal(18,4): batches of 10
                // units worth 50 and 30 units worth 130 give 180/40 = 4.5. The Amount > 0 filter
                // keeps the divisor above zero.
                sql += @" INSERT INTO Sh_MaterialCheckScheme (PlanDetailID,MaterialID,Unit,Brand,Spec,Price,Balance,Amount)
                            SELECT @InventorySchemeID,smb.MaterialID,sp1.ParamValueName,sm.Brand,sm.Spec,Convert(decimal(18,4),sum(smb.Balance)/sum(smb.Amount)),sum(smb.Balance),sum(smb.Amount)
                            FROM SH_MaterialBalance smb WITH(NOLOCK)
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON smb.MaterialID = sm.ID
                            LEFT JOIN System_ParamValue sp1 WITH (NOLOCK) ON sm.Unit=convert(varchar(20),sp1.ParamValueID) and sp1.ParamTypeID = '1060'
                            LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON smb.MaterialCategory = ff.AssetsCategoryID
                            LEFT JOIN #temp1 fff ON sm.MaterialClassID = fff.MaterialClassID
                            LEFT JOIN SH_StoreHouseBillDetail sshbd WITH (NOLOCK) ON smb.InStoreHouseBillDetailID=sshbd.ID
                            LEFT JOIN SH_StoreHouseBill sshb WITH (NOLOCK) ON sshb.ID = sshbd.StoreHouseBillID
                            WHERE smb.StoreHouseID = @StoreHouseID AND smb.Amount > 0 AND ISNULL(ff.AssetsCategoryID,'')=''
                            AND ISNULL(fff.MaterialClassID,'') <> ''
                            GROUP BY smb.MaterialID,sp1.ParamValueName,sm.Brand,sm.Spec ";
                // Marks the detail as opened: it stores the job number, sets SchemeStatus 2 and
                // stamps SatrtDate (the column's own spelling) and the user.
                sql += @"  UPDATE Sh_MaterialInventoryPlanDetail SET BillNo='" + BillNo + @"', SchemeStatus=2,SatrtDate=GETDATE(),UpdateUserID='" + UserID + @"' WHERE ID=@InventorySchemeID 
";
                sql += " DROP TABLE #temp1";
                // Runs the whole batch (snapshot insert, status update, temp table drop) in one
                // Execute call.
                code = BelleRia.DataSource.Execute(sql, null);
            }
            else
            {
                // An unknown detail ID gives -100 with the ID in the Summary.
                code.Code = -100;
                code.Summary = "盘点计划明细ID(" + InventorySchemeID + ")不存在！";
            }
            return code;
        }

        /// <summary>
        /// 查询盘点作业信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterialInventoryPlanDetail(string strWhere)
        {
            // strWhere follows WHERE 1=1 and may use the aliases smipd, smip and ssh.
            string sql = @"SELECT smipd.*,smip.PlanName,smipd.SatrtDate,smipd.EndDate,smipd.StoreHouseID,ssh.StoreHouseName,smipd.SchemeStatus,smip.MaterialClassIds
                                FROM Sh_MaterialInventoryPlanDetail smipd WITH(NOLOCK) 
                                LEFT JOIN Sh_MaterialInventoryPlan smip WITH(NOLOCK) ON smip.ID = smipd.PlanID
                                LEFT JOIN SH_StoreHouse ssh WITH(NOLOCK) ON ssh.ID = smipd.StoreHouseID

                            WHERE 1=1 ";
            sql += strWhere;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询盘点作业明细信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterialCheckScheme(string strWhere)
        {
            // Passing 0 and 0 as row bounds turns paging off, so every matching row is returned.
            return QueryMaterialCheckScheme(strWhere, 0, 0);
        }
        public DataTable QueryMaterialCheckScheme(string strWhere, int BeginRow, int EndRow)
        {
            // The query starts from the detail table and LEFT JOINs the check lines, so a detail
            // with no lines still yields one row with NULL line columns. The lines starting with
            // -- are SQL comments inside the string and do not run. Rows are numbered by material
            // class descending, then MaterialID ascending.
            string sql = @"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY sm.MaterialClassID DESC,smcs.MaterialID ASC) AS RowIndex,smcs.*,sm.MaterialCode,
                                sm.MaterialName,smip.PlanName,smipd.SatrtDate,smipd.EndDate,smipd.StoreHouseID,ssh.StoreHouseName,smipd.SchemeStatus,smipd.CostDeparmetID,sp1.ParamValueName AS InventoryResultName,smip.MaterialClassIds,TaskCheckStatus
                                ,sscc.CostName AS CostDeparmetName
                                --FROM Sh_MaterialCheckScheme smcs WITH(NOLOCK)
                                --LEFT JOIN Sh_MaterialInventoryPlanDetail smipd WITH(NOLOCK) ON smipd.ID = smcs.PlanDetailID

                                FROM Sh_MaterialInventoryPlanDetail smipd WITH(NOLOCK) 
                                LEFT JOIN  Sh_MaterialCheckScheme smcs WITH(NOLOCK) ON smipd.ID = smcs.PlanDetailID

                                LEFT JOIN Sh_MaterialInventoryPlan smip WITH(NOLOCK) ON smip.ID = smipd.PlanID
                                LEFT JOIN SH_StoreHouse ssh WITH(NOLOCK) ON ssh.ID = smipd.StoreHouseID
                                LEFT JOIN SH_Material sm WITH(NOLOCK) ON  smcs.MaterialID = sm.ID
                                LEFT JOIN SH_MaterialClass smc with (nolock) ON sm.MaterialClassID = smc.ID
                                LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON smcs.InventoryResult = sp1.ParamValue AND sp1.ParamTypeID='3050206502'
                                LEFT JOIN SH_SAPCostCenter sscc WITH(NOLOCK) ON sscc.CostCode = smipd.CostDeparmetID

                            WHERE 1=1 ";
            // strWhere is added inside the derived table, so it can use every alias above. Paging
            // applies only when both bounds are positive.
            sql += strWhere;
            sql += @" ) T";
            if (BeginRow > 0 && EndRow > 0)
            {
                sql += " WHERE RowIndex BETWEEN " + BeginRow + " AND " + EndRow + " ";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取账存等信息
        /// </summary>
        /// <param name="MaterialCheckSchemeID"></param>
        /// <returns></returns>
        public DataTable GetStoreInfo(long MaterialCheckSchemeID)
        {
            // Recomputes the book quantity for one check line: the sum of balance Amount for the
            // line's material in its detail's storehouse, leaving out asset categories. The result
            // has one row per material and storehouse, and its Amount is NULL when no balance row
            // matches.
            string sql = @"DECLARE @strAssets VARCHAR(50),@MaterialClassIds VARCHAR(MAX)
                            SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                           
	                                SELECT smb.MaterialID,smb.StoreHouseID,SUM(smb.Amount) AS Amount FROM Sh_MaterialCheckScheme smcs WITH(NOLOCK) 
	                                LEFT JOIN SH_MaterialInventoryPlanDetail smipd WITH(NOLOCK) ON smipd.ID = smcs.PlanDetailID 
	                                LEFT JOIN SH_MaterialBalance smb WITH(NOLOCK) ON  smcs.MaterialID = smb.MaterialID AND smb.StoreHouseID = smipd.StoreHouseID
	                                LEFT JOIN SH_StoreHouseBillDetail sshbd WITH (NOLOCK) ON smb.InStoreHouseBillDetailID=sshbd.ID
	                                LEFT JOIN SH_StoreHouseBill sshb WITH (NOLOCK) ON sshb.ID = sshbd.StoreHouseBillID
                                    LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON smb.MaterialCategory = ff.AssetsCategoryID
	                                WHERE  smcs.ID=@SchemeID
                                    AND ISNULL(ff.AssetsCategoryID,'')=''
	                                GROUP BY smb.MaterialID,smb.StoreHouseID  ";
            ParameterList paramList = new ParameterList();
            // The only bound value is the check-line ID, sent as @SchemeID.
            paramList.addParameter("@SchemeID", SqlDbType.BigInt, 10, MaterialCheckSchemeID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 插入盘点明细信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode InsertCheckSchemeInfo(Sh_MaterialCheckScheme model)
        {
            // Adds a manual check line. DataType 1 marks it as user-added, which
            // DeleteCheckSchemeInfo needs before it will delete the line. Book Amount and Balance
            // start at 0. The material is looked up by MaterialCode, and no row is inserted when
            // the code matches nothing.
            string sql = @"INSERT INTO Sh_MaterialCheckScheme (PlanDetailID,DataType,MaterialID,Unit,Brand,Spec,Amount,Price,Balance,InventoryAmount,InventoryResult,UpdateUserID,UpdateDate,Remark)
                                SELECT @PlanDetailID,1,sm.ID,sp1.ParamValueName,sm.Brand,sm.Spec,0,@Price,0,@InventoryAmount,@InventoryResult,@UpdateUserID,GETDATE(),@Remark FROM SH_Material sm WITH(NOLOCK)
                                LEFT JOIN System_ParamValue sp1 WITH (NOLOCK) ON sm.Unit=convert(varchar(20),sp1.ParamValueID) and sp1.ParamTypeID = '1060' 
                                WHERE sm.MaterialCode = @MaterialCode
                              SELECT SCOPE_IDENTITY() ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PlanDetailID", SqlDbType.BigInt, 10, model.PlanDetailID);
            paramList.addParameter("@MaterialCode", SqlDbType.VarChar, 50, model.MaterialCode);
            paramList.addParameter("@Price", SqlDbType.Decimal, 50, model.Price);
            paramList.addParameter("@InventoryAmount", SqlDbType.Decimal, 10, model.InventoryAmount);
            // The result is always 4, the value UpdateCheckSchemeInfoApp uses when the counted
            // quantity is above book. That fits here because book Amount is 0.
            paramList.addParameter("@InventoryResult", SqlDbType.Int, 2, 4);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 200, model.Remark);
            DataTable dt = new DataTable();
            ReturnCode Code = DataSource.Query(sql, paramList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The new line's ID from SCOPE_IDENTITY is returned in ReturnData.
                Code.ReturnData = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return Code;
        }

        /// <summary>
        /// 更新盘点明细信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode UpdateCheckSchemeInfo(Sh_MaterialCheckScheme model)
        {
            // On this path the caller supplies both the book Amount and the InventoryResult;
            // nothing is recomputed.
            string sql = @"UPDATE Sh_MaterialCheckScheme SET Remark=@Remark,Amount=@Amount,InventoryAmount=@InventoryAmount,InventoryResult=@InventoryResult,UpdateUserID=@UpdateUserID,UpdateDate=GETDATE() WHERE ID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 10, model.ID);
            paramList.addParameter("@Amount", SqlDbType.Decimal, 10, model.Amount);
            paramList.addParameter("@InventoryAmount", SqlDbType.Decimal, 10, model.InventoryAmount);
            paramList.addParameter("@InventoryResult", SqlDbType.Int, 2, model.InventoryResult);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 200, model.Remark);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            ReturnCode Code = DataSource.Execute(sql, paramList);
            return Code;
        }

        /// <summary>
        /// APP的盘点(特殊处理，账存数量使用默认账存数量，前台不再赋值)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode UpdateCheckSchemeInfoApp(Sh_MaterialCheckScheme model)
        {
            DataTable dtAmount = new DataTable();
            // model.ID is a check-line ID. The book quantity comes from the first row, and stays 0
            // when GetStoreInfo returns no rows.
            dtAmount = GetStoreInfo(model.ID);
            decimal Amount = 0;
            if (dtAmount != null && dtAmount.Rows.Count > 0)
            {
                Amount = PublicFuction.CNullToDec(dtAmount.Rows[0]["Amount"]);
            }
            // The result follows from book versus counted. With book 10, a count of 12 gives 4, a
            // count of 7 gives 2, and a count of 10 gives 3.
            if (Amount < (decimal)model.InventoryAmount) // 盘盈
            {
                model.InventoryResult = 4;
            }
            else if (Amount > (decimal)model.InventoryAmount) // 盘亏
            {
                model.InventoryResult = 2;
            }
            else
            {
                model.InventoryResult = 3; // 已盘点
            }
            string sql = @"UPDATE Sh_MaterialCheckScheme SET Remark=@Remark,Amount=@Amount,InventoryAmount=@InventoryAmount,InventoryResult=@InventoryResult,UpdateUserID=@UpdateUserID,UpdateDate=GETDATE() WHERE ID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 10, model.ID);
            // Stores the recomputed book quantity, not model.Amount, so whatever the client sends
            // is ignored.
            paramList.addParameter("@Amount", SqlDbType.Decimal, 10, Amount);
            paramList.addParameter("@InventoryAmount", SqlDbType.Decimal, 10, model.InventoryAmount);
            paramList.addParameter("@InventoryResult", SqlDbType.Int, 2, model.InventoryResult);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 200, model.Remark);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            ReturnCode Code = DataSource.Execute(sql, paramList);
            return Code;
        }

        /// <summary>
        /// 更新盘点明细信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode UpdatePrice(long MaterialCheckSchemeID, long UpdateUserID, decimal Price)
        {
            // Changes only Price and the update stamps on one check line.
            string sql = @"UPDATE Sh_MaterialCheckScheme SET Price=@Price,UpdateUserID=@UpdateUserID,UpdateDate=GETDATE() WHERE ID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 10, MaterialCheckSchemeID);
            paramList.addParameter("@Price", SqlDbType.Decimal, 10, Price);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);
            ReturnCode Code = DataSource.Execute(sql, paramList);
            return Code;
        }

        /// <summary>
        /// 更新盘点明细信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode UpdateRemark(long MaterialCheckSchemeID, long UpdateUserID, string Remark)
        {
            // Changes only Remark and the update stamps on one check line.
            string sql = @"UPDATE Sh_MaterialCheckScheme SET Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=GETDATE() WHERE ID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 10, MaterialCheckSchemeID);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 200, Remark);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);
            ReturnCode Code = DataSource.Execute(sql, paramList);
            return Code;
        }

        /// <summary>
        /// 删除盘点明细
        /// </summary>
        /// <param name="MaterialCheckSchemeID"></param>
        /// <returns></returns>
        public ReturnCode DeleteCheckSchemeInfo(long MaterialCheckSchemeID)
        {
            // Reads DataType to tell manual lines from snapshot lines.
            string sql = "SELECT DataType FROM Sh_MaterialCheckScheme WHERE ID=" + MaterialCheckSchemeID;
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode Code = new ReturnCode();
            Code = DataSource.Query(sql, null, dt);
            if (Code.Code > 0)
            {
                // Only lines with DataType > 0 can be deleted, such as those from
                // InsertCheckSchemeInfo. If the ID matches no line, dt is empty and Rows[0]
                // throws, since this method has no catch.
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    sql = "DELETE FROM Sh_MaterialCheckScheme WHERE ID=" + MaterialCheckSchemeID;
                    Code = DataSource.Execute(sql, null);
                }
                else
                {
                    Code.Code = -100;
                    Code.Summary = "该明细为系统生成数据，无法删除！";
                }
            }
            return Code;
        }

        /// <summary>
        /// 结盘
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode EndInventoryScheme(long ID, long UserID)
        {
            ReturnCode Code = new ReturnCode();
            string sql = "";
            // ID is a plan detail ID. Closing is allowed only from SchemeStatus 2, the opened
            // state.
            if (GetCheckSchemeStatus(ID, 0) != 2)
            {
                Code.Code = -100;
                Code.Message = "盘点作业处于非盘点状态，无法结盘！";
                return Code;
            }

            //条件判断 该仓库是否存在已结盘未审批的盘点作业
            string existsSql = "SELECT COUNT(0) FROM Sh_MaterialInventoryPlanDetail a WITH(NOLOCK) WHERE SchemeStatus=3 AND ISNULL(TaskCheckStatus,0) IN (0,1,2,3) "
+ " AND EXISTS (SELECT 1 FROM dbo.Sh_MaterialInventoryPlanDetail b WITH(NOLOCK)  WHERE a.StoreHouseID = b.StoreHouseID AND ID='" + ID + "')";
            System.Data.DataTable dtInforamtion = new System.Data.DataTable();
            Code = BelleRia.DataSource.Query(existsSql, null, dtInforamtion);
            if (Code.Code > 0)
            {
                if (dtInforamtion != null && dtInforamtion.Rows.Count > 0)
                {
                    if (dtInforamtion.Rows[0][0].ToString() != "0")
                    {
                        Code.Code = -100;
                        Code.Message = "该仓库存在已结盘未审批的盘点作业,结盘失败！";
                        return Code;
                    }
                }
            }

            //判断是否有账存数量减冻结数量小于盘亏数量
            string querySql = @"DECLARE @strAssets VARCHAR(50)
                            SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                            SELECT smb.StoreHouseID,smb.MaterialID,sm.MaterialCode,sm.MaterialName,SUM(smb.Amount) as Amount,SUM(smb.FreezeAmount) as FreezeAmount,smcs.Amount - smcs.InventoryAmount AS AdjustAmount
                                FROM Sh_MaterialCheckScheme smcs 
                                LEFT JOIN Sh_MaterialInventoryPlanDetail smipd ON  smcs.PlanDetailID = smipd.ID 
                                LEFT JOIN SH_MaterialBalance smb ON smb.MaterialID = smcs.MaterialID AND smipd.StoreHouseID = smb.StoreHouseID
                                LEFT JOIN SH_StoreHouseBillDetail sshbd WITH (NOLOCK) ON smb.InStoreHouseBillDetailID=sshbd.ID
                                LEFT JOIN SH_StoreHouseBill sshb WITH (NOLOCK) ON sshb.ID = sshbd.StoreHouseBillID
                                LEFT JOIN SH_Material sm ON smb.MaterialID = sm.ID AND smb.StoreHouseID = smipd.StoreHouseID
                                LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON smb.MaterialCategory = ff.AssetsCategoryID
                                WHERE smcs.PlanDetailID=" + ID + @" AND InventoryResult = 2 
                                AND ISNULL(ff.AssetsCategoryID,'')=''
                                GROUP BY smb.StoreHouseID,smb.MaterialID,sm.MaterialCode,sm.MaterialName,smcs.Amount,smcs.InventoryAmount
                                HAVING  SUM(smb.Amount) - SUM(smb.FreezeAmount) < smcs.Amount - smcs.InventoryAmount ";
            // Lists shortage lines (InventoryResult 2) whose available stock cannot cover the
            // shortage. Available stock is summed balance Amount minus FreezeAmount, and the
            // shortage (AdjustAmount) is book minus counted. With book 20, frozen 15 and counted
            // 12, the shortage is 8 and only 5 is available, so the material is listed.
            System.Data.DataTable dt = new System.Data.DataTable();
            Code = DataSource.Query(querySql, null, dt);
            if (Code.Code > 0)
            {
                // The first material found blocks closing, and its name and code go into the
                // Message.
                if (dt != null && dt.Rows.Count > 0)
                {
                    Code.Code = -100;
                    Code.Message = "物料" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialName"]) + "(" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialCode"]) + ") ，账存数量减冻结数量小于盘亏数量,结盘失败";
                    return Code;
                }
                else
                {
                    //插入冻结信息
                    querySql = @"DECLARE @strAssets VARCHAR(50)
                            SELECT @strAssets=ParamValue FROM System_ParamValue WHERE ParamTypeID = '30502020' AND ParamValueID='11'
                            SELECT smb.StoreHouseID,smb.MaterialID,sm.MaterialCode,sm.MaterialName,SUM(smb.Amount) as Amount,SUM(smb.FreezeAmount) as FreezeAmount,smcs.Amount - smcs.InventoryAmount AS AdjustAmount
                                FROM Sh_MaterialCheckScheme smcs 
                                LEFT JOIN Sh_MaterialInventoryPlanDetail smipd ON  smcs.PlanDetailID = smipd.ID 
                                LEFT JOIN SH_MaterialBalance smb ON smb.MaterialID = smcs.MaterialID AND smipd.StoreHouseID = smb.StoreHouseID
                                LEFT JOIN SH_StoreHouseBillDetail sshbd WITH (NOLOCK) ON smb.InStoreHouseBillDetailID=sshbd.ID
                                LEFT JOIN SH_StoreHouseBill sshb WITH (NOLOCK) ON sshb.ID = sshbd.StoreHouseBillID
                                LEFT JOIN SH_Material sm ON smb.MaterialID = sm.ID AND smb.StoreHouseID = smipd.StoreHouseID
                                LEFT JOIN (Select F1 AS AssetsCategoryID From f_splitstr(@strAssets,',')) ff ON smb.MaterialCategory = ff.AssetsCategoryID
                                WHERE PlanDetailID=" + ID + @" AND InventoryResult = 2 
                                AND ISNULL(ff.AssetsCategoryID,'')=''
                                GROUP BY smb.StoreHouseID,smb.MaterialID,sm.MaterialCode,sm.MaterialName,smcs.Amount,smcs.InventoryAmount";
                    // Repeats the query without HAVING, which lists every shortage line so its
                    // quantity can be frozen.
                    dt = new System.Data.DataTable();
                    Code = DataSource.Query(querySql, null, dt);
                    if (Code.Code > 0)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            List<MaterialBatch> list;
                            // Builds one multi-row INSERT with tuples of (detail ID, balance row
                            // ID, freeze amount). There is no column list, so the tuple order has
                            // to match the table's column order.
                            sql += " INSERT INTO Sh_MaterialBalanceInventoryFreeze VALUES ";
                            foreach (DataRow Row in dt.Rows)
                            {
                                // GetBatchList spreads this material's shortage across its batch
                                // balance rows.
                                list = GetBatchList(PublicFuction.CNullToStr(Row["StoreHouseID"]), PublicFuction.CNullToStr(Row["MaterialID"]), PublicFuction.CNullToDec(Row["AdjustAmount"]));
                                foreach (MaterialBatch BatchItem in list)
                                {
                                    sql += "(" + ID + "," + BatchItem.ID + ", " + BatchItem.FreezAmount + "),";
                                }
                            }
                            // Removes the trailing comma left after the last tuple.
                            sql = sql.Substring(0, sql.Length - 1);

                            // Adds every frozen quantity recorded for this detail onto its balance
                            // row's FreezeAmount, joining on MaterilBalanceID.
                            sql += @"UPDATE smb SET smb.FreezeAmount = smb.FreezeAmount + freeze.FreezeAmount
                                FROM Sh_MaterialBalanceInventoryFreeze freeze 
                                LEFT JOIN SH_MaterialBalance smb ON smb.ID = freeze.MaterilBalanceID
                                WHERE freeze.InventoryPlanDetailID=" + ID;
                        }
                    }
                    // Sets SchemeStatus 3 and EndDate, but only while the detail is still at
                    // status 2.
                    sql += " UPDATE Sh_MaterialInventoryPlanDetail SET SchemeStatus=3,UpdateUserID=" + UserID + ",UpdateDate=GETDATE(),EndDate=GETDATE() WHERE ID = " + ID + " AND SchemeStatus=2";
                    sql = @"BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                    // The freeze inserts, balance updates and status change run as one
                    // BEGIN/COMMIT batch, and its ReturnCode is returned as is.
                    return DataSource.Execute(sql, null);
                }
            }
            else
                return Code;
        }

        /// <summary>
        /// 判断是否允许盘点
        /// </summary>
        /// <param name="PlanDetailID"></param>
        /// <returns></returns>
        public ReturnCode QueryInventoryRemarkRequire(long PlanDetailID)
        {
            ReturnCode Code = new ReturnCode();
            Code.Code = 100;
            // Finds shortage (2) or surplus (4) lines with an empty or NULL Remark. The first one
            // found blocks with -100 and its material name, and otherwise the method returns 100.
            string sql = @"SELECT sm.MaterialName FROM Sh_MaterialCheckScheme a WITH(NOLOCK) 
                        LEFT JOIN dbo.SH_Material sm ON a.MaterialID = sm.ID
                        WHERE a.InventoryResult IN (2,4) AND ISNULL(a.Remark, '')='' AND a.PlanDetailID=@PlanDetailID ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PlanDetailID", SqlDbType.BigInt, 0, PlanDetailID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                Code.Code = -100;
                Code.Summary = "盘盈盘亏物料，请填写盘盈盘亏说明！物料名称：【" + PublicFuction.CNullToStr(dt.Rows[0]["MaterialName"]) + "】";
            }
            return Code;
        }

        /// <summary>
        /// 根据账存编码获取物料信息
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <param name="MaterialCode"></param>
        /// <returns></returns>
        public DataTable GetMaterialInfo(long StoreHouseID, string MaterialCode)
        {
            // The WHERE on smb makes the LEFT JOIN act like an inner join, so materials with no
            // balance in the storehouse are not returned. TOP 1 has no ORDER BY, so which balance
            // row supplies AveragePrice is not fixed when there are several.
            string sql = @"SELECT TOP 1 sm.*,smb.Price AS AveragePrice,smb.NoTaxPrice AS AverageNoTaxPrice FROM SH_Material sm
                                LEFT JOIN SH_MaterialBalance smb ON sm.ID=smb.MaterialID
                            WHERE smb.StoreHouseID =@StoreHouseID AND sm.MaterialCode=@MaterialCode";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@StoreHouseID", SqlDbType.BigInt, 10, StoreHouseID);
            paramList.addParameter("@MaterialCode", SqlDbType.NVarChar, 200, MaterialCode);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 查询仓库基本信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable GetStoreHouseInfo(string strWhere)
        {
            // sp is joined on the constant ParamValue 1. Every storehouse therefore gets the
            // status name for SchemeStatus 1, the only status CreateInventoryScheme accepts.
            // strWhere may use the aliases ssh, sd, su and sp.
            string sql = @"SELECT ssh.*,ssh.ID as StoreHouseID,sd.AncestorName as DepartmentName,su.UserName AS ManagerUserName,sp.ParamValueName AS SchemeStatusName  FROM SH_StoreHouse ssh WITH(NOLOCK)
                            LEFT JOIN System_Department sd WITH(NOLOCK) ON ssh.DepartmentID = sd.DepartmentID
                            LEFT JOIN System_Users su WITH(NOLOCK) ON ssh.ManagerUserID = su.UserID
                            LEFT JOIN System_ParamValue sp WITH(NOLOCK) ON sp.ParamValue = 1 AND sp.ParamTypeID='3050206501'
                            WHERE 1=1 ";
            sql += strWhere;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 盘点明细/作业 查询盘点作业
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="DetailID"></param>
        /// <returns></returns>
        public int GetCheckSchemeStatus(long ID, long DetailID)
        {
            string sql = string.Empty;
            // A positive ID looks up a plan detail directly. Otherwise DetailID is treated as a
            // check-line ID and resolved through its detail. The method returns 0 when nothing is
            // found.
            if (ID > 0)
            {
                sql = "SELECT SchemeStatus FROM dbo.Sh_MaterialInventoryPlanDetail  WHERE ID =" + ID;
            }
            else
            {
                sql = "SELECT SchemeStatus FROM dbo.Sh_MaterialCheckScheme  a LEFT JOIN Sh_MaterialInventoryPlanDetail b ON b.ID= a.PlanDetailID WHERE a.ID =" + DetailID;
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// 查看盘点进度
        /// @return string(xxx/xxx-xx) Percent out
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public string GetCheckInfo(string strWhere)
        {
            string Percent = "";
            // The overload without an out parameter discards Percent and returns only the text.
            return GetCheckInfo(strWhere, out Percent);
        }
        public string GetCheckInfo(string strWhere, out string Percent)
        {
            string ReturnData = "盘点进度：{0}（待盘点明细：{1}条，已盘点明细：{2}条，全部盘点明细：{3}条）";
            // Two counts share strWhere: all lines, and lines whose InventoryResult is not 1.
            // strWhere must therefore be plain AND conditions on Sh_MaterialCheckScheme columns,
            // and lines with a NULL result are not counted as done.
            string sql = @"SELECT COUNT(0) FROM Sh_MaterialCheckScheme WHERE 1=1 " + strWhere;
            sql += @" SELECT COUNT(0) FROM Sh_MaterialCheckScheme WHERE 1=1 And InventoryResult!=1 " + strWhere;
            DataSet ds = new DataSet();
            ReturnCode Code = DataSource.QueryDataSet(sql, null, ds);
            // The total must be above 0, which keeps the division below safe. Otherwise the zero
            // text is returned.
            if (Code.Code > 0 && ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[1] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0 && PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]) > 0)
            {
                decimal Total = (decimal)PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                decimal Done = (decimal)PublicFuction.CNullToInt64(ds.Tables[1].Rows[0][0]);
                // With a total of 8 and 3 done, the percentage is 37.50 and the pending count is
                // 5.
                string P = ((Done / Total) * 100).ToString("F2");
                Percent = P + "%";
                return String.Format(ReturnData, P + "%", (Total - Done), Done, Total);
            }
            else
            {
                // On an empty or failed query, Percent is "0%" and every number in the text is 0.
                Percent = "0%";
                return String.Format(ReturnData, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// 自动生成批次
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <param name="MaterialID"></param>
        /// <param name="Amount"></param>
        /// <returns></returns>
        private List<MaterialBatch> GetBatchList(string StoreHouseID, string MaterialID, decimal Amount)
        {
            DataTable dt = new DataTable();
            // Gets batch rows for the storehouse and material. The shortage is taken from them in
            // the order they are returned.
            dt = new StoreHouseBill().QueryMaterialBatch2("", StoreHouseID, MaterialID, 0);
            List<MaterialBatch> List = new List<MaterialBatch>();
            if (dt != null && dt.Rows.Count > 0)
            {
                MaterialBatch Bill;
                foreach (DataRow Row in dt.Rows)
                {
                    // Skips rows with no BatchNo or whose YAmount text is exactly "0".
                    if (!(Row["BatchNo"] is DBNull) && Row["YAmount"].ToString() != "0")
                    {
                        Bill = new MaterialBatch();
                        // Greedy split: with a need of 8 and batches of 5 and 6, the method
                        // freezes 5 from the first and 3 from the second, then stops. If the
                        // batches hold less than the need, the list covers only what they hold.
                        if (Convert.ToDecimal(Row["YAmount"].ToString()) >= Amount)
                        {
                            Bill.ID = PublicFuction.CNullToInt64(Row["smbID"]);
                            Bill.FreezAmount = Amount;
                            List.Add(Bill);
                            break;
                        }
                        Bill.ID = PublicFuction.CNullToInt64(Row["smbID"]);
                        Bill.FreezAmount = PublicFuction.CNullToDec(Row["YAmount"]);
                        List.Add(Bill);
                        Amount -= Convert.ToDecimal(Row["YAmount"].ToString());
                    }
                }
            }
            return List;
        }

        /// <summary>
        /// 撤销或者驳回
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public ReturnCode RejectOrCancelCheckScheme(long ID, int Status, int TaskCheckStatus)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PlanDetailID", SqlDbType.BigInt, 8, ID);
            param.addParameter("@Status", SqlDbType.SmallInt, 2, Status);
            param.addParameter("@TaskCheckStatus", SqlDbType.SmallInt, 2, TaskCheckStatus);
            DataSet ds = new DataSet();
            // Rollback happens in the stored procedure. When it returns -910, the first cell of
            // the first result table becomes the Summary.
            ReturnCode code = DataSource.RunProc("SH_MaterialInventory_EndInventory_RollBack", param, ds);
            if (code.Code < 0 && ds != null && ds.Tables.Count > 0)
            {
                if (code.Code == -910)
                {
                    code.Summary = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
                }
            }
            return code;
        }

        /// <summary>
        /// 审批
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ApprovedCheckScheme(long ID)
        {
            ReturnCode code = new ReturnCode();
            string ClassID1 = "30502020";
            Hashtable ht1 = null;
            string serCode1 = PublicFuction.GetRoleCode(ht1, ClassID1);
            // Requests two bill numbers from GetRoleCode with '&' removed: class "30502020"
            // prefixed "PY" for the inbound bill, and class "30502025" prefixed "PK" for the
            // outbound bill.
            string InBillNo = "PY" + serCode1.Replace("&", "");

            string ClassID2 = "30502025";
            Hashtable ht2 = null;
            string serCode2 = PublicFuction.GetRoleCode(ht2, ClassID2);
            string OutBillNo = "PK" + serCode2.Replace("&", "");

            ParameterList param = new ParameterList();
            param.addParameter("@PlanDetailID", SqlDbType.BigInt, 8, ID);
            param.addParameter("@InBillNo", SqlDbType.VarChar, 100, InBillNo);
            param.addParameter("@OutBillNo", SqlDbType.VarChar, 100, OutBillNo);
            DataSet ds = new DataSet();
            code = DataSource.RunProc("SH_MaterialInventory_EndInventory_Approved", param, ds);
            // Messages are taken only when at least two result tables came back: -910 reads the
            // first table, and -920 reads the second.
            if (code.Code < 0 && ds != null && ds.Tables.Count > 1)
            {
                if (code.Code == -910)
                {
                    code.Summary = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
                }
                else if (code.Code == -920)
                {
                    code.Summary = PublicFuction.CNullToStr(ds.Tables[1].Rows[0][0]);
                }
            }
            return code;
        }
    }
}
