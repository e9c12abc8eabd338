/*
 * Loads, for one user, the property companies and houses linked through CRM_OperatorHouse, plus
 * the user's projects through a stored procedure. The company list and project list are cached per
 * user in the ASP.NET application cache, and ClearCache removes both entries for the logged-in
 * user. Each company row carries DepartmentID and SubConnConfigID, which match the company and
 * connection-config parameters of GetHouseList. Every method reads HttpContext.Current, so calls
 * must happen inside a web request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.House
{
    /// <summary>
    /// 选择房间
    /// </summary>
    public class HouseForSelectController
    {
        /// <summary>
        /// 静态实例
        /// </summary>
        private static HouseForSelectController _houseForSelectController;
        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static HouseForSelectController Instance()
        {
            // Creates one shared instance on the first call, and later calls return that same
            // object, so the cache-name fields below are shared by every caller.
            if (_houseForSelectController == null)
            {

                _houseForSelectController = new HouseForSelectController();
            }
            return _houseForSelectController;
        }
        /// <summary>
        /// 当前登录人关联的物业公司
        /// </summary>
        /// <param name="pUserId">用户ID</param>
        /// <returns></returns>
        public DataTable GetUserHouseCompanyList(long pUserId)
        {
            DataTable dataTable = new DataTable();
            // The key is per user, so user 42 gives "CacheName_UserHouseCompany-42" and one user's
            // list is never served to another; ClearCache builds the same key to remove it.
            string cacheName = this.CacheName_UserHouseCompany + "-" + pUserId;
            if (System.Web.HttpContext.Current.Cache[cacheName] == null)
            {
                StringBuilder sqlText = new StringBuilder();
                // distinct collapses the many house rows a user has under one company into one row
                // per company, connection config and operator.
                sqlText.Append(@" SELECT  distinct D.DepartmentID,D.DepartmentName,E.SubConnConfigID,A.OperatorCode");
                sqlText.Append(@" FROM CRM_OperatorHouse A WITH(NOLOCK)");
                sqlText.Append(@" LEFT JOIN CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID");
                sqlText.Append(@" LEFT JOIN System_Department C WITH(NOLOCK) ON C.ID = B.DepartmentID");
                sqlText.Append(@" LEFT JOIN System_Department D WITH(NOLOCK) ON C.CompanyID = D.DepartmentID");
                sqlText.Append(@" LEFT JOIN System_Route_Company E WITH(NOLOCK) ON E.ComPanyId = D.DepartmentID");
                sqlText.Append(@" LEFT JOIN System_Route_DBConfig F WITH(NOLOCK) ON F.ID = E.SubConnConfigID   ");
                sqlText.Append(@" WHERE");
                sqlText.Append(@" A.OperatorCode =@UserId ");
                // isnull treats a house with no IsDelete value as not deleted. The next condition
                // drops rows whose company did not resolve, so only rows with a matching D
                // survive.
                sqlText.Append(@" and isnull(b.IsDelete,0)=0");
                sqlText.Append(@" and D.DepartmentID is not null");
                sqlText.Append(@" Order By D.DepartmentID");
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@UserId", System.Data.SqlDbType.BigInt, 0, pUserId);
                // 数据集定义:
                DataTable v_result = new DataTable();
                // The connection config of each company is not yet known here, so the query is
                // given the IDs of all segment databases returned by DBAccessPageUrl.
                var dbAccess = DBAccessPageUrl.GetSegmentDbAccess();
                var segmentIdList = dbAccess.Select(t => t.DBAccessID).ToList();//获取分库ID列表
                ReturnCode ret = DataSource.Query(sqlText.ToString(), parameter, v_result, segmentIdList);
                dataTable = v_result;
                // The absolute expiry is DateTime.MaxValue and the sliding window is 10 minutes,
                // so the entry lives as long as it is read at least once every 10 minutes.
                System.Web.HttpContext.Current.Cache.Insert(cacheName, v_result, null, DateTime.MaxValue, TimeSpan.FromMinutes(10));
            }
            else
            {
                // Returns the cached table object itself, so a caller that changes it changes what
                // later requests for this user receive.
                dataTable = System.Web.HttpContext.Current.Cache[cacheName] as DataTable;
            }

            return dataTable;
        }
        /// <summary>
        /// 根据用户ID获取物业公司底下的房间
        /// </summary>
        /// <param name="pUserId"></param>
        /// <returns></returns>
        public DataTable GetHouseList(long pUserId, string pCompanyId, string pConnConfigId)
        {
            DataTable dataTable = new DataTable();
            StringBuilder sqlText = new StringBuilder();
            sqlText = new StringBuilder();
            // This query is not cached, so each call runs it against the database.
            sqlText.Append(@" SELECT   B.ID,B.ResKind,B.ResName,B.AncestorID,B.DepartmentID,E.SubConnConfigID,C.CompanyID");
            sqlText.Append(@" FROM CRM_OperatorHouse A WITH(NOLOCK)");
            sqlText.Append(@" LEFT JOIN CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID");
            sqlText.Append(@" LEFT JOIN System_Department C WITH(NOLOCK) ON C.ID = B.DepartmentID");
            sqlText.Append(@" LEFT JOIN System_Department D WITH(NOLOCK) ON C.CompanyID = D.DepartmentID");
            sqlText.Append(@" LEFT JOIN System_Route_Company E WITH(NOLOCK) ON E.ComPanyId = D.DepartmentID");
            sqlText.Append(@" LEFT JOIN System_Route_DBConfig F WITH(NOLOCK) ON F.ID = E.SubConnConfigID ");
            sqlText.Append(@" WHERE A.OperatorCode =@UserId ");
            // Keeps only houses whose department belongs to the given company; pCompanyId is bound
            // as a BigInt parameter.
            sqlText.Append(@" and C.CompanyID=@CompanyID");
            sqlText.Append(@" Order By D.DepartmentID");
            // 数据集定义:
            DataTable v_result = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserId", System.Data.SqlDbType.BigInt, 0, pUserId);
            parameter.addParameter("@CompanyID", System.Data.SqlDbType.BigInt, 0, pCompanyId);

            // Unlike GetUserHouseCompanyList, this runs on the single database named by
            // pConnConfigId, such as a SubConnConfigID taken from a company row returned there.
            ReturnCode ret = DataSource.Query(sqlText.ToString(), parameter, v_result, pConnConfigId);
            dataTable = v_result;

            return dataTable;
        }
        /// <summary>
        /// 小区列表_获取小区
        /// </summary>
        /// <param name="pUserId"></param>
        /// <returns></returns>
        public DataTable CRM_HouseInfo_GetProjByUserID(long pUserId)
        {
            // The segment IDs are fetched before the cache check, so this lookup also runs on a
            // cache hit.
            var i = GetSegmentDbAccess();
            DataTable dataTable = new DataTable();
            string cacheName = this.CacheName_UserPrecinct + "-" + pUserId;
            if (System.Web.HttpContext.Current.Cache[cacheName] == null)
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, pUserId);
                // The stored procedure fills dataTable using the segment ID list i, and that same
                // table object is then cached and returned.
                DataSource.RunProc("CRM_HouseInfo_GetProjByUserID", parameter, dataTable, i, 0);
                System.Web.HttpContext.Current.Cache.Insert(cacheName, dataTable, null, DateTime.MaxValue, TimeSpan.FromMinutes(10));
            }
            else
            {
                dataTable = System.Web.HttpContext.Current.Cache[cacheName] as DataTable;
            }
            return dataTable;
        }
        /// <summary>
        /// Prefixes for the per-user cache keys. They are public fields on the shared instance, so
        /// changing one changes the keys used by every later call and by ClearCache.
        /// </summary>
        public string CacheName_UserPrecinct = "CacheName_UserPrecinct";
        public string CacheName_UserHouseCompany = "CacheName_UserHouseCompany";
        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="pCacheName"></param>
        public void ClearCache(string pCacheName)
        {
            // Uses the logged-in user from SystemUsers rather than a passed ID. It removes both of
            // that user's entries, so the next calls to either cached method requery, while other
            // users' entries remain.
            long userID = SystemUsers.UserID;
            string cacheName = this.CacheName_UserPrecinct + "-" + userID;
            string cacheName2 = this.CacheName_UserHouseCompany + "-" + userID;
            System.Web.HttpContext.Current.Cache.Remove(cacheName);
            System.Web.HttpContext.Current.Cache.Remove(cacheName2);
        }
        /// <summary>
        /// 取得数据分库
        /// </summary>
        /// <returns></returns>
        private List<long> GetSegmentDbAccess()
        {
            DBAccess[] allBDAccess;
            allBDAccess = DBAccessPageUrl.GetSegmentDbAccess();
            // Projects each DBAccess entry to its DBAccessID, the same projection
            // GetUserHouseCompanyList writes inline.
            var segmentIdList = allBDAccess.Select(t => t.DBAccessID).ToList();//获取分库ID列表

            return segmentIdList;
        }
    }
}
