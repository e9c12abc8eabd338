/*
 * Read-only queries for selecting assets: the asset-class list and two paged listings. Each paged
 * listing calls its own stored procedure with the signed-in user. The first result set is the
 * page, and the first cell of the second becomes totalCount.
 */
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产领用，查询
    /// </summary>
    public class AssetsSelect
    {
        /// <summary>
        /// Uses the same parameter type ID as AssetsRegister.GetAssetsClass, so both return the
        /// same rows.
        /// </summary>
        public DataTable GetAssetsClass()
        {
            string sql = "select * from System_ParamValue where ParamTypeID='3050520501'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// Indexing Tables[1].Rows[0] requires the procedure to return a second result set with at
        /// least one row.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsSelect_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same contract as GetByQuery, but it calls SH_AssetsSelect_GetByQueryForReturn.
        /// </summary>
        public DataTable GetByQueryForReturn(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SH_AssetsSelect_GetByQueryForReturn", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
    }
}
