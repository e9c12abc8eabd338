/*
 * Reads and writes storehouse asset records for the current user. Paged listings call stored
 * procedures that return one page of rows in the first result set and a one-cell total in the
 * second. Lookup lists are read from System_ParamValue by fixed type IDs. Callers pass ID lists as
 * comma-separated strings, and those lists go through ToIdList before being joined into SQL text,
 * so only integers reach the IN clauses. Update may call IsExistAssetCode before SH_Assets_Save,
 * depending on a system parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产登记，查询,删除(资产领用信息)
    /// </summary>
    public class AssetsRegister
    {
        /// <summary>
        /// Runs SH_Assets_GetByQuery with the signed-in user, paging values, the condition and
        /// order-by text and depValue. The method expects two result sets. Table 0 is returned as
        /// the page and the first cell of table 1 becomes totalCount. Indexing Tables[1].Rows[0]
        /// throws if the procedure returns fewer tables or rows.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, string depValue)
        {
            ParameterList pl = new ParameterList();
            // The user ID comes from the static SystemUsers.UserID, so the same arguments can give
            // different rows for different signed-in users.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            pl.addParameter("@DepValue", SqlDbType.NVarChar, 0, depValue);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_Assets_GetByQuery", pl, ds);
            // Only the first cell of the second result set is read, converted to int through
            // CNullToInt.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 删除无资产编码的未录入系统的资产
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode Delete(string IDs)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // Soft delete: only rows whose AssetsCode is null or empty are flagged, and rows
                // that have a code are skipped without error. SELECT @@ROWCOUNT runs in the same
                // batch and returns how many rows the UPDATE changed. Example: IDs "5,'7',x"
                // become "5,7". If only 5 has no code, the result is 1. An input with no numeric
                // IDs gives "IN ()", which the server rejects, so the catch below sets -100.
                string sqlstr = @"UPDATE SH_Assets SET IsDeleted=1 WHERE ID IN (" + ToIdList(IDs) + ") AND ISNULL(AssetsCode,'')='' " +
                               @" SELECT @@ROWCOUNT ";
                DataTable dt = new DataTable();
                DataSource.Query(sqlstr, null, dt);
                // rc.Code carries the number of rows soft-deleted. 0 means no listed row matched.
                rc.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            catch (Exception e)
            {
                // Any exception, including an SQL error, is turned into code -100, with the
                // exception text in Summary instead of being thrown.
                rc.Code = -100;
                rc.Summary = e.Message;
            }
            return rc;
        }
        /// <summary>
        /// Same paging contract as GetByQuery, but it calls SH_AssetsCard_GetByQuery and sends no
        /// department value.
        /// </summary>
        public DataTable GetByQueryCard(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsCard_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same paging contract as GetByQueryCard, against SH_AssetsChange_GetByQuery.
        /// </summary>
        public DataTable GetByQueryChange(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsChange_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Fills a single DataTable from SH_Assets_GetByID for the given ID. Only the rows reach
        /// the caller, not the ReturnCode.
        /// </summary>
        public DataTable GetByID(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("ID", SqlDbType.BigInt, 4, ID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SH_Assets_GetByID", pl, dt);

            return dt;
        }

        /// <summary>
        /// Returns every row of the parameter type '3050520501'. GetAssetsClassByMaterialClassName
        /// and AssetsSelect.GetAssetsClass use the same type ID.
        /// </summary>
        public DataTable GetAssetsClass()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='3050520501'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        //根据物料类别获取默认资产分类
        public string GetAssetsClassByMaterialClassName(string className)
        {
            // Matches className against ParamValueName within the same parameter type and reads
            // ParamValue. NOLOCK lets the read proceed without waiting on row locks.
            string sql = "select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID='3050520501' AND ParamValueName=@className";

            ParameterList pl = new ParameterList();
            pl.addParameter("@className", SqlDbType.VarChar, 50, className);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            // With no ORDER BY, if several rows share the name, the first row the server returns
            // is used. No match gives "".
            if(dt != null && dt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
            }

            return "";
        }

        /// <summary>
        /// Returns every row of the single parameter type '3050520502'.
        /// </summary>
        public DataTable GetAssetsResource()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='3050520502'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// Returns every row of the single parameter type '3050520503'.
        /// </summary>
        public DataTable GetAssetsStatus()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='3050520503'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// Returns every row of the single parameter type '1060'.
        /// </summary>
        public DataTable GetCalUnit()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='1060'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// The procedure is called with no parameters, so the result does not depend on the
        /// signed-in user.
        /// </summary>
        public DataTable GetAssetsType()
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SH_Assets_GetAssetsType", null, dt);

            return dt;
        }
         /// <summary>
        /// 资产登记
        /// </summary>
        /// <returns></returns>
        public ReturnCode Update(AssetsE o)
        {
            // The duplicate-code check runs only when system parameter "30502020" reads "1" ("99"
            // is passed as the second argument). Because of &&, IsExistAssetCode is not queried
            // otherwise. A duplicate returns -100 with a message and skips the save entirely.
            ReturnCode rd = new ReturnCode();
            if (new BelleRia.Ado.SystemParamValue().getParamValue("30502020", "99") == "1" && IsExistAssetCode(o.ID, o.AssetsCode))
            {
                rd.Code = -100;
                rd.Summary = "已存在相同资产编码！";
                return rd;
            }

            // Each AssetsE field maps one to one onto a SH_Assets_Save parameter. UpdateUserID is
            // taken from the signed-in user, not from o.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pl.addParameter("@AssetsCode", SqlDbType.NVarChar, 100, o.AssetsCode);
            pl.addParameter("@FormerAssetsCode", SqlDbType.NVarChar, 100, o.FormerAssetsCode);
            pl.addParameter("@AssetsClass", SqlDbType.Int, 9, o.AssetsClass);
            pl.addParameter("@AssetsType", SqlDbType.Int, 9, o.AssetsType);
            pl.addParameter("@AssetsName", SqlDbType.NVarChar, 200, o.AssetsName);
            pl.addParameter("@Brand", SqlDbType.NVarChar, 200, o.Brand);
            pl.addParameter("@SpeType", SqlDbType.NVarChar, 200, o.SpeType);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 2000, o.Remark);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, o.DepartmentID);
            pl.addParameter("@OrgnizationID", SqlDbType.VarChar, 0, o.OrgnizationID);
            pl.addParameter("@StorageUserID", SqlDbType.BigInt, 0, o.StorageUserID);
            pl.addParameter("@StorageDepartmentID", SqlDbType.VarChar, 0, o.StorageDepartmentID);
            pl.addParameter("@UseUserID", SqlDbType.BigInt, 0, o.UseUserID);
            pl.addParameter("@UseDepartmentID", SqlDbType.VarChar, 0, o.UseDepartmentID);
            pl.addParameter("@AccountDate", SqlDbType.DateTime, 8, o.AccountDate);
            pl.addParameter("@OriginalWorth", SqlDbType.Decimal, 20, o.OriginalWorth);
            pl.addParameter("@NetValue", SqlDbType.Decimal, 20, o.NetValue);
            pl.addParameter("@ScrapValue", SqlDbType.Decimal, 20, o.ScrapValue);
            pl.addParameter("@PredictUseTime", SqlDbType.Float, 20, o.PredictUseTime);
            pl.addParameter("@DepreciationTime", SqlDbType.Float, 20, o.DepreciationTime);
            pl.addParameter("@ResidualRate", SqlDbType.Float, 20, o.ResidualRate);
            pl.addParameter("@ResidualValue", SqlDbType.Float, 20, o.ResidualValue);
            pl.addParameter("@SPAAssetsCode", SqlDbType.VarChar, 200, o.SPAAssetsCode);
            pl.addParameter("@CostCode", SqlDbType.VarChar, 200, o.CostCode);
            pl.addParameter("@CostName", SqlDbType.VarChar, 200, o.CostName);
            pl.addParameter("@BuyBillNo", SqlDbType.VarChar, 0, o.BuyBillNo);
            pl.addParameter("@MaterialSource", SqlDbType.Int, 50, o.MaterialSource);
            pl.addParameter("@CalculateUnit", SqlDbType.Int, 100, o.CalculateUnit);
            pl.addParameter("@BuyDate", SqlDbType.DateTime, 8, o.BuyDate);
            pl.addParameter("@RegisterDate", SqlDbType.DateTime, 8, o.RegisterDate);
            pl.addParameter("@StorageLocation", SqlDbType.NVarChar, 500, o.StorageLocation);
            pl.addParameter("@UseLocation", SqlDbType.NVarChar, 500, o.UseLocation);
            pl.addParameter("@BuyUserID", SqlDbType.BigInt, 0, o.BuyUserID);
            pl.addParameter("@BuyReason", SqlDbType.NVarChar, 500, o.BuyReason);
            pl.addParameter("@SupplierID", SqlDbType.BigInt, 0, o.SupplierID);
            pl.addParameter("@SupplierContact", SqlDbType.NVarChar, 100, o.SupplierContact);
            pl.addParameter("@ContactPhone", SqlDbType.NVarChar, 100, o.ContactPhone);
            pl.addParameter("@BuyPrice", SqlDbType.Decimal, 20, o.BuyPrice);
            pl.addParameter("@InOpDate", SqlDbType.DateTime, 8, o.InOpDate);
            pl.addParameter("@WarrantyDate", SqlDbType.DateTime, 8, o.WarrantyDate);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, o.FileID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // A non-empty FileIDs gets a leading comma, e.g. "12,15" becomes ",12,15". Null or
            // empty is sent as "".
            pl.addParameter("@FileIDs", SqlDbType.NVarChar, 500, string.IsNullOrEmpty(o.FileIDs) ? "" : "," + o.FileIDs);

            // The procedure's ReturnCode is handed back unchanged. It replaces the empty rd
            // created above.
            rd = DataSource.RunProc("SH_Assets_Save", pl);
            return rd;
        }

        /// <summary>
        /// 根据资产编码判断是否已存在相同资产
        /// </summary>
        private bool IsExistAssetCode(long ID, string AssetCode)
        {
            // Looks for a different row (ID != @ID) with the same code. ISNULL(@AssetCode,'') !=
            // '' means a null or empty code never counts as a duplicate. Example: saving ID 10
            // with "A1" while ID 12 holds "A1" gives true. Saving ID 12 itself with "A1" gives
            // false.
            string sqlstr = @"SELECT 1 FROM SH_Assets WITH(NOLOCK) WHERE ISNULL(AssetsCode,'') = @AssetCode AND ISNULL(@AssetCode,'') != '' AND ID != @ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@AssetCode", SqlDbType.VarChar, 0, AssetCode);

            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, pl, dt);
            // Any single matching row is enough to report a duplicate.
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When isall is "1", IDS is ignored and every asset with a non-empty code qualifies.
        /// Otherwise only the listed IDs qualify. Both cases are limited to the user's department
        /// tree.
        /// </summary>
        public DataTable GetAssetInfoByIDS(string IDS, string isall)
        {
            DataTable dt = new DataTable();

            string wh = "";
            if (isall == "1")
                wh = " isnull(A.assetsCode,'')!='' ";
            else
                wh = "a.ID in (" + ToIdList(IDS) + ")";
            // The recursive CTE DE starts from the department(s) of the signed-in user and
            // repeatedly adds departments whose FatherDepartmentID points at one already found.
            // Example: user in D1, D2 under D1, D3 under D2 yields D1, D2, D3. Only code, name,
            // buy date and predicted use time are returned. An IDS with no numeric entries gives
            // "in ()", and the resulting SQL error is not caught here.
            string sql = ";WITH DE AS( " +
            "SELECT A.ID,A.DepartmentID FROM System_Department A WHERE A.DepartmentID in (select DepartmentID from System_Users WHERE UserID=" + BelleRia.Ado.SystemUsers.UserID.ToString() + ") " +
            "UNION ALL " +
            "SELECT A.ID,A.DepartmentID " +
            "FROM System_Department A " +
            "INNER JOIN DE B ON B.ID=A.FatherDepartmentID ) " +
                         "select a.AssetsCode,a.AssetsName,BuyDate,PredictUseTime from SH_Assets a " +
                         "where 1=1 and A.departmentid in (select departmentid from DE) and  " + wh;
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// Reuses SH_AssetsCard_GetByQuery with PageIndex 0 and PageSize 500. The condition is "And
        /// a.ID in (...)" for the listed IDs, or empty when IDS is null or empty. The total-count
        /// table is not read.
        /// </summary>
        public DataTable GetAssetInfo(string IDS)
        {
            string where = "";
            if (!string.IsNullOrEmpty(IDS))
                where = "And a.ID in (" + ToIdList(IDS) + ")";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, 0);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, 500);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, where);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, "");
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsCard_GetByQuery", pl, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 只保留数字ID，避免拼接SQL注入
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Splits on commas, then trims whitespace and single quotes from each piece. Pieces
            // that parse as long are kept and re-formatted; the rest are dropped. Example: " 5,
            // '07',abc,," gives "5,7". If nothing parses, the result is "".
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string s in ids.Split(','))
                {
                    long id;
                    // Whitespace is trimmed before quotes, so both "'12'" and " '12' " parse as
                    // 12.
                    if (long.TryParse(s.Trim().Trim('\''), out id))
                        list.Add(id.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
