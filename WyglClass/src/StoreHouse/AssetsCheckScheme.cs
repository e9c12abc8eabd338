/*
 * Data-access methods for inventory plans, plan detail rows, check schemes, check results and
 * inventory detail rows. Each method builds SQL text or a parameter list and runs it through
 * DataSource, returning a DataTable, a ReturnCode or a 0/1 flag. Paged lists call a stored
 * procedure whose first result set holds the total count and whose second holds the rows.
 * Multi-statement writes are wrapped by FormatTXSql, and id lists spliced into SQL text go through
 * SafeIdList first. UpdatePlanTaskStatus writes to a secondary database whose connection string
 * QuerySubHouseConnStr looks up.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Has no fields, so the methods share no state and can be called in any order; the acting user
    /// always comes from SystemUsers.UserID.
    /// </summary>
    public class AssetsCheckScheme
    {
        /// <summary>
        /// Returns the System_ParamValue rows of one fixed parameter type, limited to value IDs 2
        /// and 3.
        /// </summary>
        public DataTable GetInventoryResult()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='3050520507' And ParamValueID IN(2,3) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// Lists the storehouses of a department and of all its descendants. For example, if
        /// department 10 has child 11 and grandchild 12, storehouses in 10, 11 and 12 come back
        /// with their department names; an unknown id gives an empty table.
        /// </summary>
        public DataTable QueryStoreHouseInCompany(string CompanyId)
        {
            DataTable result = new DataTable();
            // The anchor row is the given department itself, so its own storehouses are included;
            // each recursive step adds the children of the rows found so far, and SQL Server's
            // default recursion limit caps the depth at 100 levels.
            string ssql = @"with x as(
 select DepartmentID,FatherDepartmentID,DepartmentName from System_Department with (nolock) where DepartmentID=@DepartmentID
 union all
 select d.DepartmentID,d.FatherDepartmentID,d.DepartmentName from System_Department d with (nolock)  
 inner join x p on d.FatherDepartmentID=p.DepartmentID
)
select sh.ID, StoreHouseCode,StoreHouseName,sh.DepartmentID,x.DepartmentName from SH_StoreHouse sh
inner join x on sh.DepartmentID=x.DepartmentID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@DepartmentID", CompanyId);
            DataSource.Query(ssql, parms, result);
            return result;
        }

        /// <summary>
        /// 根据ID查询主表计划详情
        /// </summary>
        public DataTable QueryAssetsCheckSchemeById(long ID)
        {
            // The LEFT JOIN keeps the scheme row when it has no matching asset, in which case
            // FileIDs is null; an unknown ID gives an empty table.
            string ssql = @"select P.*,sa.FileIDs from Sh_AssetsCheckScheme P with (nolock)
LEFT JOIN dbo.SH_Assets sa WITH(NOLOCK)  ON p.AssetsID = sa.ID
where P.ID=@ID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ID", SqlDbType.BigInt, 64, ID);
            DataTable dt = new DataTable();
            DataSource.Query(ssql, parms, dt);
            return dt;
        }
        /// <summary>
        /// 根据ID查询盘点计划
        /// </summary>
        public DataTable QueryInventoryPlanById(long ID)
        {
            string ssql = @"select P.* from Sh_AssetsInventoryPlan P with (nolock)
where P.ID=@ID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ID", SqlDbType.BigInt, 64, ID);
            DataTable dt = new DataTable();
            DataSource.Query(ssql, parms, dt);
            return dt;
        }
        /// <summary>
        /// 根据ID查询盘点计划详情
        /// </summary>
        public DataTable QueryInventoryPlanDetailById(long PlanDetailID)
        {
            // Same single-row lookup as QueryInventoryPlanById, against the plan detail table.
            string ssql = @"select D.* from Sh_AssetsInventoryPlanDetail D with (nolock)
where D.ID=@ID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ID", SqlDbType.BigInt, 64, PlanDetailID);
            DataTable dt = new DataTable();
            DataSource.Query(ssql, parms, dt);
            return dt;
        }

        /// <summary>
        /// 根据ID查询盘点子表计划详情
        /// </summary>
        public DataTable QueryPlanDetailByPlanID(long PlanID)
        {
            DataTable result = new DataTable();
            // All joins are LEFT joins, so every detail row of the plan is returned even without a
            // storehouse, house or scheme; HouseID is reached through the storehouse's HouseId.
            string ssql = @"select pd.*,c.ResName,c.ID as HouseID,sh.StoreHouseName,s.IsCheck from InventoryPlanDetail pd
left join SH_StoreHouse sh with (nolock) on pd.StoreHouseID=sh.ID
left join CRM_HouseInfo c with (nolock) on sh.HouseId=c.ID
left join SH_CheckScheme s  with (nolock) on pd.SchemeID=s.ID
where pd.PlanID=@PlanID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@PlanID", SqlDbType.BigInt, 64, PlanID);
            DataSource.Query(ssql, parms, result);
            return result;
        }
        /// <summary>
        /// 盘点查询列表
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable QueryPlanList(Hashtable ht, out long totalCount)
        {
            // The hashtable's entries become the procedure parameters, and the procedure must
            // return at least two result sets, or the indexing below throws.
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SHInventoryPlan_Query", pl, ds);
            // The count sits in the first cell of the first result set; the page rows are in the
            // second.
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            return ds.Tables[1];
        }

        /// <summary>
        /// 盘点查询列表
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable QueryPlanDetailList(Hashtable ht, out long totalCount)
        {
            // Same two-result-set contract as QueryPlanList, against the plan detail procedure.
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SHInventoryPlanDetail_Query", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        /// <summary>
        /// 盘点审批
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Check(string id)
        {
            // Sets the plan's CheckStatus to 1 with the current user and time, then returns
            // RowNum: 1 if the plan exists, 0 if not.
            string sql = "";
            sql = @"
DECLARE @AssetClass VARCHAR(50)
SELECT @AssetClass=MaterialType FROM InventoryPlan WHERE ID=@PlanID
UPDATE InventoryPlan SET CheckStatus=1,CheckUserId=@Operator,CheckDate=GETDATE() WHERE ID=@PlanID
SELECT @@ROWCOUNT as RowNum
";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanID", id);
            pl.addParameter("@Operator", SqlDbType.BigInt, 64, SystemUsers.UserID);

            DataSource.Query(FormatTXSql(sql), pl, dt);
            return dt;
        }
        /// <summary>
        /// Soft-deletes plans by setting IsDel, but only those whose CheckStatus is 0, 3 or 4. For
        /// ids "5,6,7" with plan 6 at CheckStatus 1, RowNum is 2. An id list rejected by SafeIdList
        /// becomes IN (NULL), which matches nothing, so RowNum is 0.
        /// </summary>
        public DataTable DeletePlan(string ids, long Operator)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("update InventoryPlan set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where CheckStatus in (0,3,4) and ID in ({1})", Operator, SafeIdList(ids));
            // AppendFormat adds no line break, so the leading space is what separates the SELECT
            // from the UPDATE.
            sql.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Same two-result-set contract as QueryPlanList, against the scheme procedure.
        /// </summary>
        public DataTable QuerySchemeList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_SHCheckScheme_Query", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// 查询计划详情
        /// </summary>
        /// <param name="PlanDetailID">计划子表ID</param>
        /// <returns></returns>
        public DataTable QuerySchemeInfo(long PlanDetailID)
        {
            DataTable dt = new DataTable();
            // IsDel=0 sits in the ON clause, not in WHERE, so the detail row is still returned
            // when its scheme is deleted, with the scheme columns null. Several live schemes for
            // one detail give one row each.
            string strSql = @"select D.*,C.ToDate,C.SchemeName,C.IsCheck,C.Remark,sh.StoreHouseName from InventoryPlanDetail D
LEFT JOIN SH_CheckScheme C ON D.ID=C.PlanDetailID and C.IsDel=0
LEFT JOIN SH_StoreHouse SH ON SH.ID=D.StoreHouseID
WHERE D.ID=@PlanDetailID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 64, PlanDetailID);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Starts from the scheme and joins details by PD.SchemeID, which is the opposite direction
        /// from QuerySchemeInfo; there is no IsDel filter, and each detail pointing at the scheme
        /// adds a row.
        /// </summary>
        public DataTable QuerySchemeInfoBySchemeID(long SchemeID)
        {
            DataTable dt = new DataTable();
            string strSql = @"
select C.ID,C.SchemeName,C.PlanDetailID,P.PlanName,PD.DeptID,D.DepartmentName,C.ToDate,PD.StoreHouseID,sh.StoreHouseName,C.IsCheck,C.Remark
from SH_CheckScheme C 
left join InventoryPlanDetail PD  on C.ID=PD.SchemeID
left join InventoryPlan P on PD.PlanID=p.ID
left join System_Department D on PD.DeptID=D.DepartmentID
left join SH_StoreHouse sh on PD.StoreHouseID=sh.ID
where c.ID=@SchemeID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SchemeID", SqlDbType.BigInt, 64, SchemeID);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Returns live balances for one storehouse, limited to the given material classes and all
        /// their descendant classes. For example, class 3 with child class 8 covers materials of
        /// both. Column names match the SchemeId overload, so callers can treat the two results
        /// alike.
        /// </summary>
        public DataTable QuerySchemeMaterialList(long StoreHouseID, string MaterialClassIds)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(" with x as( ");
            // No line break is added here; the next fragment's leading space keeps the SQL tokens
            // apart.
            sbSql.AppendFormat("select ID,ParentID from SH_MaterialClass where ID in ({0}) ", SafeIdList(MaterialClassIds));
            sbSql.AppendLine(" union all ");
            sbSql.AppendLine(" select MC.ID,MC.ParentID from SH_MaterialClass MC with (nolock)  ");
            sbSql.AppendLine(" inner join x p on MC.ParentID=p.ID ");
            sbSql.AppendLine(")");
            sbSql.AppendLine(" select main.*,M.MaterialName,M.MaterialCode ,P.ParamValueName UnitName from (");
            // Balance rows with the same material, price and asset code are merged: amounts 2 and
            // 3 become one row with AccountAmount 5.
            sbSql.AppendLine(" select B.MaterialID,B.Price,B.AssetCode,SUM(B.Amount) AccountAmount,SUM(B.Balance) AccountBalance");
            sbSql.AppendLine(" from SH_MaterialBalance B  ");
            sbSql.AppendLine(" left join SH_Material M on B.MaterialID=M.ID");
            // Filtering on M.MaterialClassID drops any balance row that has no matching material,
            // even though the join is a LEFT join.
            sbSql.AppendFormat(" where B.StoreHouseID={0} and M.MaterialClassID in (select ID from x) group by MaterialID,Price,AssetCode ) main ", StoreHouseID);
            sbSql.AppendLine(" left join SH_Material M on main.MaterialID=M.ID");
            // UnitName comes from the parameter rows of type '1060' whose ParamValue equals the
            // material's Unit; when none matches, UnitName is null.
            sbSql.AppendLine(" left join System_ParamValue P on M.Unit=P.ParamValue and P.ParamTypeID='1060' ");
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Reads the check results stored for a scheme instead of live balances; AccountPrice is
        /// aliased to Price so the columns line up with the other overload.
        /// </summary>
        public DataTable QuerySchemeMaterialList(long SchemeId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(" select R.MaterialID,R.AccountAmount,R.ActualAmount,R.AccountPrice Price,R.AccountBalance,R.AdjustAmount,R.AdjustBalance,R.AssetCode,");
            sbSql.AppendLine(" M.MaterialName,M.MaterialCode,P.ParamValueName UnitName");
            sbSql.AppendLine(" from SH_CheckResult R");
            sbSql.AppendLine(" left join SH_Material M on R.MaterialID=M.ID");
            sbSql.AppendLine(" left join System_ParamValue P on M.Unit=P.ParamValue and P.ParamTypeID='1060'");
            sbSql.AppendFormat(" where R.CheckSchemeID={0}", SchemeId);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Same two-result-set contract as QueryPlanList, writing the count to TotalCount.
        /// </summary>
        public DataTable QueryInventoryDetail(Hashtable ht, out long TotalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Sh_AssetsCheckScheme_GetByQuery", pl, ds);
            TotalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// Returns the plan detail's inventory rows with a positive AdjustAmount, joined to their
        /// stock bill detail through RKDetailId. Rows with a zero adjustment appear neither here
        /// nor in QueryPanKuiAsset.
        /// </summary>
        public DataTable QueryPanYiAsset(long PlanDetailID)
        {
            DataTable dt = new DataTable();
            string strSql = @"
SELECT I.DiffReason,I.Remark as IRemark,I.AdjustAmount,I.StoreHouseID,P.ParamValueName MinUnitName,D.*
FROM InventoryDetail I WITH (NOLOCK)
left join SH_AssetInOutStockBillDetail D WITH (NOLOCK) ON I.RKDetailId=D.ID
left join SH_Material M with (nolock) on D.MaterialID=M.ID
left join System_ParamValue P WITH (NOLOCK) ON M.Unit=p.ParamValue and p.ParamTypeID='1060'
 WHERE I.AdjustAmount>0 and PlanDetailID=@PlanDetailID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 64, PlanDetailID);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Mirror of QueryPanYiAsset for negative AdjustAmount rows, with UseAmount added.
        /// </summary>
        public DataTable QueryPanKuiAsset(long PlanDetailID)
        {
            DataTable dt = new DataTable();
            string strSql = @"
SELECT I.DiffReason,I.Remark as IRemark,I.AdjustAmount,I.StoreHouseID,I.UseAmount,P.ParamValueName MinUnitName,D.*
FROM InventoryDetail I WITH (NOLOCK)
left join SH_AssetInOutStockBillDetail D WITH (NOLOCK) ON I.RKDetailId=D.ID
left join SH_Material M with (nolock) on D.MaterialID=M.ID
left join System_ParamValue P WITH (NOLOCK) ON M.Unit=p.ParamValue and p.ParamTypeID='1060'
 WHERE I.AdjustAmount<0 and PlanDetailID=@PlanDetailID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 64, PlanDetailID);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Returns 1 exactly when QueryPanYiAsset or QueryPanKuiAsset would return rows for the
        /// same plan detail, otherwise 0.
        /// </summary>
        public int IsExistsAdjuestAmount(long PlanDetailID)
        {
            DataTable dt = new DataTable();
            string strSql = @" SELECT 1 FROM InventoryDetail  WITH (NOLOCK) WHERE AdjustAmount<>0 and PlanDetailID=@PlanDetailID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 64, PlanDetailID);
            DataSource.Query(strSql, pl, dt);
            if (dt.Rows.Count > 0)
                return 1;
            return 0;
        }

        /// <summary>
        /// The procedure's ReturnCode is passed back unchanged; the current user is recorded as
        /// creator.
        /// </summary>
        public ReturnCode InventoryInitData(long PlanDetialId)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@PlanDetailId", SqlDbType.BigInt, 64, PlanDetialId);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
            return DataSource.RunProc("Proc_InventoryInitData", pList);
        }

        public ReturnCode UpdateInventoryDetail(long PlanDetailID, string Action, List<AssetsInventoryPlanModel> list)
        {
            ReturnCode rc = new ReturnCode();
            // Action and PlanDetailID are bound as untyped strings, so SQL Server converts them to
            // the column types; a failed conversion aborts the transaction added by FormatTXSql.
            string strSql = @"UPDATE Sh_InventoryPlanDetail SET SchemeStatus=@Action where ID=@PlanDetailID" + " \n";
            foreach (AssetsInventoryPlanModel model in list)
            {
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@Action", Action);
            pl.addParameter("@PlanDetailID", PlanDetailID.ToString());
            rc = DataSource.Execute(FormatTXSql(strSql), pl);
            return rc;
        }

        /// <summary>
        /// Same status update shape as UpdateInventoryDetail, against Sh_AssetsInventoryPlanDetail.
        /// </summary>
        public ReturnCode CloseInventory(long PlanDetailID, string Action)
        {
            ReturnCode rc = new ReturnCode();
            string strSql = @"UPDATE Sh_AssetsInventoryPlanDetail SET SchemeStatus=@Action where ID=@PlanDetailID" + " \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Action", Action);
            pl.addParameter("@PlanDetailID", PlanDetailID.ToString());
            rc = DataSource.Execute(FormatTXSql(strSql), pl);
            return rc;
        }

        /// <summary>
        /// Builds one UPDATE line per model, setting InventoryResult to 3 and stamping the user and
        /// time. Models with IDs 4 and 9 give two lines, run as one transaction. An empty list
        /// leaves the transaction with no statements.
        /// </summary>
        public ReturnCode BatchInventory(List<AssetsInventoryPlanModel> list)
        {
            ReturnCode rc = new ReturnCode();
            string strSql = string.Empty;
            foreach (AssetsInventoryPlanModel model in list)
            {
                strSql += " UPDATE Sh_AssetsCheckScheme set InventoryResult = 3,UpdateDate = GETDATE(),EnterUserID=" + SystemUsers.UserID + @" WHERE ID=" + model.ID + " \n";
            }
            ParameterList pl = new ParameterList();
            rc = DataSource.Execute(FormatTXSql(strSql), pl);
            return rc;
        }
        /// <summary>
        /// Hard-deletes each listed scheme row in one transaction, so either every delete succeeds
        /// or none is kept; the 1=1 term does not change the filter.
        /// </summary>
        public ReturnCode DeleteInventoryAsset(List<AssetsInventorySchemeModel> list)
        {
            ReturnCode rc = new ReturnCode();
            string strSql = string.Empty;
            foreach (AssetsInventorySchemeModel model in list)
            {
                strSql += @" DELETE Sh_AssetsCheckScheme WHERE 1=1 AND ID="+ model.ID + @" " + "\n";
            }
            ParameterList pl = new ParameterList();
            rc = DataSource.Execute(FormatTXSql(strSql), pl);
            return rc;
        }

        /// <summary>
        /// Refreshes one inventory row from the balance row that shares its RKDetailId and returns
        /// the new AccountAmount, or 0 when no row has that ID.
        /// </summary>
        public decimal UpdateNowAccountAmount(string ID)
        {
            decimal AccountAmount = 0;
            // UseAmount becomes 1 only when the balance has AssetStatus 1, Amount 0 and
            // MaterialType 2 or 3; otherwise, and also when no balance row matches, it becomes 0.
            string sql = @"UPDATE A SET A.AccountAmount = B.Amount,A.InventoryDate = GETDATE(),A.UseAmount = (CASE WHEN B.AssetStatus = 1 AND B.Amount = 0 AND B.MaterialType IN (2,3) THEN 1 ELSE 0 END)  FROM InventoryDetail A LEFT JOIN SH_MaterialBalance B ON A.RKDetailId = B.RKDetailId WHERE A.ID=@ID
                           SELECT AccountAmount FROM InventoryDetail  WITH (NOLOCK) WHERE ID =@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                AccountAmount = PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            return AccountAmount;
        }

        public ReturnCode Save(string InventoryPlanDetailID, string MaterialCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@InventoryPlanDetailID", SqlDbType.NVarChar, 100, InventoryPlanDetailID);
            pl.addParameter("@MaterialCode", SqlDbType.NVarChar, 1000, MaterialCode);
            pl.addParameter("@UserID", SqlDbType.BigInt, 100, SystemUsers.UserID);
            // The procedure receives the plan detail id and the material codes as strings, plus
            // the current user.
            ReturnCode returnCode = DataSource.RunProc("Sh_AssetsCheckScheme_Save", pl);
            // Codes of -9010 and below, such as -9012, get their Summary replaced by the current
            // value of the first parameter added, @InventoryPlanDetailID; a code like -9000 keeps
            // its Summary.
            if (returnCode.Code <= -9010)
            {
                returnCode.Summary = pl.getParameter(0).Value.ToString();
            }
            return returnCode;

        }

        /// <summary>
        /// Returns 1 only when the plan detail has SchemeStatus 3 and a workflow task id; an
        /// unknown id returns 0.
        /// </summary>
        public int CheckTaskSubmitted(long PlanDetailID)
        {
            DataTable dt = new DataTable();
            string strSql = @" SELECT 1 FROM InventoryPlanDetail  WITH (NOLOCK) WHERE SchemeStatus =3 AND ErpProcessTaskID IS NOT NULL AND  ID=@PlanDetailID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 64, PlanDetailID);
            DataSource.Query(strSql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return 1;
            }
            return 0;
        }


        /// <summary>
        /// Returns 1 when another plan detail for the same storehouse has SchemeStatus 1, 2 or 3.
        /// For an unknown CID the subquery yields NULL, nothing matches, and the result is 0.
        /// </summary>
        public int CheckInventoryStoreHouseRepeat(long CID)
        {
            DataTable dt = new DataTable();
            string strSql = @"SELECT 1 FROM InventoryPlanDetail A 
                            WHERE A.StoreHouseID = (SELECT StoreHouseID FROM InventoryPlanDetail B WHERE ID=@CID)
                            AND SchemeStatus IN(1,2,3)
                            AND A.ID<>@CID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", SqlDbType.BigInt, 64, CID);
            DataSource.Query(strSql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return 1;
            }
            return 0;
        }


        /// <summary>
        /// 修改从库盘点计划表
        /// </summary>
        /// <param name="Status">计划状态</param>
        /// <param name="TaskID">TaskID</param>
        /// <param name="PlanDetailID">盘点计划子表ID</param>
        /// <param name="DBID">从库ID</param>
        /// <returns></returns>
        public ReturnCode UpdatePlanTaskStatus(int Status, string TaskID, string PlanDetailID, string DBID)
        {
            // The update runs on the secondary database named by DBID, not on the default
            // DataSource connection; the stored connection string is decrypted before use.
            string connString = QuerySubHouseConnStr(DBID);
            ReturnCode rc = new ReturnCode();
            SqlConnection myConn = new SqlConnection(PublicFuction.Decrypt(connString));
            string sql = @"UPDATE InventoryPlanDetail SET SchemeStatus = @SchemeStatus,ErpProcessTaskID = @TaskID WHERE ID = @PlanDetailID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@SchemeStatus", Status.ToString());
            pl.addParameter("@TaskID", TaskID);
            pl.addParameter("@PlanDetailID", PlanDetailID);
            rc = DataSource.Execute(myConn, sql, pl);
            return rc;
        }


        /// <summary>
        /// 查询fa资产从库连接
        /// </summary>
        /// <param name="DBID"></param>
        /// <returns></returns>
        private string QuerySubHouseConnStr(string DBID)
        {
            // The lookup runs on the connection held in parameter type 90100585, value 1. It
            // returns the still-encrypted DBConn of the first module with DBType '2' whose
            // DBAccessID is in DBID, or an empty string when none matches.
            string subHouseConn = "";
            string conn = (new SystemParamValue()).getParamValue("90100585", "1");
            SqlConnection myConn = new SqlConnection(PublicFuction.Decrypt(conn));
            DataTable dt = new DataTable();
            string strSql = "";
            strSql = @"SELECT M.DBConn 
				FROM System_ParamValue P WITH (NOLOCK)
                INNER JOIN System_DBModule M 
                ON P.ParamTypeID='90100585' 
                AND M.DBAccessID=P.ParamValueID 
                AND DBType = '2'
                WHERE P.ParamValueID IN (" + SafeIdList(DBID) + ")";
            DataSource.Query(myConn, strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                subHouseConn = PublicFuction.CNullToStr(dt.Rows[0]["DBConn"]);
            }
            return subHouseConn;
        }

        /// <summary>
        /// 获取盘点任务的bpmstepid
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public string GetInventoryBPMStepID(string TaskID)
        {
            DataTable dt = new DataTable();
            // The table name is prefixed with BPMDBSetting.DBNameSql so the query reaches the
            // workflow database. TaskID is bound as BigInt, so it must hold a number.
            string strSql = @" SELECT MAX(StepID) AS StepID FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps  WHERE TaskID = @TaskID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.BigInt, 64, TaskID);
            string conn = (new SystemParamValue()).getParamValue("90100585", "1");
            SqlConnection myConn = new SqlConnection(PublicFuction.Decrypt(conn));
            DataSource.Query(myConn, strSql, pl, dt);
            // MAX over no rows still returns one row holding NULL, so a task with no steps goes
            // through CNullToStr here and not through the "0" branch.
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else { return "0"; }
        }

        #region 查看扫描盘点
        /// <summary>
        /// 专供查询计划扫描盘点调用
        /// </summary>
        /// <param name="Detail"></param>
        /// <returns></returns>
        public ReturnCode UpdateInventoryAsset(AssetsInventorySchemeModel Detail)
        {
            // Sets one scheme row's result and difference reason and stamps the current user and
            // time, inside a transaction.
            ReturnCode rc = new ReturnCode();
            string strWhere = string.Empty;
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"UPDATE Sh_AssetsCheckScheme set
");
            strSql.Append(@"InventoryResult = @InventoryResult,  
");
            strSql.Append(@"DifferenceReason = @DifferenceReason,  
");
            strSql.Append(@"UpdateDate = GETDATE(), 
");
            strSql.Append(@"EnterUserID = @EnterUserID  
");
            strSql.Append(@"WHERE ID=@ID    
");

            ParameterList pl = new ParameterList();
            pl.addParameter("@InventoryResult", SqlDbType.Int, 0, Detail.InventoryResult);
            pl.addParameter("@DifferenceReason", SqlDbType.VarChar, 0, Detail.DifferenceReason);
            pl.addParameter("@EnterUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, Detail.ID);
            rc = DataSource.Execute(FormatTXSql(strSql.ToString()), pl);
            return rc;
        }
        #endregion

        #region 删除盘点计划
        /// <summary>
        /// 删除盘点计划
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="Operator">当前登录人</param>
        /// <returns></returns>
        public DataTable DeleteScheme(string ids, long Operator)
        {
            StringBuilder sql = new StringBuilder();
            // The temp table fixes the set of deletable schemes (IsCheck 0, 3 or 4) and their plan
            // details, so both UPDATEs act on the same rows. For ids "21,22" with scheme 22 at
            // IsCheck 1, only 21 is soft-deleted and RowNum is 1.
            sql.AppendFormat(@"  create table #tempDel(
			ID int identity(1,1),
			PlanDetailID bigint ,
			SchemeID bigint
		  )
insert into #tempDel(PlanDetailID,SchemeID) select PlanDetailID,ID from SH_CheckScheme  where  IsCheck in (0,3,4) and ID in ({0})
UPDATE SH_CheckScheme SET IsDel=1,UpdateUserID={1},UpdateDate=GETDATE() WHERE ID IN (SELECT SchemeID FROM #tempDel)
UPDATE InventoryPlanDetail SET SchemeStatus=0,SchemeID=0 WHERE ID IN (SELECT PlanDetailID FROM #tempDel)
select COUNT(*) RowNum FROM #tempDel", SafeIdList(ids), Operator);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        #endregion

        #region 通用
        /// <summary>
        /// With XACT_ABORT ON, any runtime error rolls back the whole transaction, so a batch of
        /// several statements is applied completely or not at all.
        /// </summary>
        public string FormatTXSql(string ssql)
        {
            string result = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + ssql + @" 
COMMIT TRANSACTION";
            return result;
        }

        /// <summary>
        /// Accepts only a comma list of integers, each optionally negative and wrapped in single
        /// quotes, with whitespace allowed. For example, "1, 2,'3'" passes unchanged.
        /// </summary>
        private string SafeIdList(string ids)
        {
            if (ids != null && Regex.IsMatch(ids, @"^\s*'?-?\d+'?(\s*,\s*'?-?\d+'?)*\s*$"))
                return ids;
            // Null, empty or any other input, such as "1;2", becomes NULL, so an IN clause built
            // from it matches no rows.
            return "NULL";
        }
        #endregion
    }
}
