/*
 * Read-only warehouse lookups through stored procedures, each returning a DataTable from
 * StoreHouseNewData. Two of the calls accept a SqlConnection so the query can run on that
 * connection instead of the default data source.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 仓库（资产仓库）查询
    /// </summary>
    public class StoreHouse
    {
        public DataTable QueryStoreHouseInfoById(long id, SqlConnection conn = null)
        {
            // conn defaults to null, so a call with just an ID runs on the default data source. A
            // second long argument selects the overload below instead.
            return StoreHouseNewData.ProcByID("SH_AssetStoreHouse_GetByID", "@ID", id, conn);
        }

        /// <summary>
        /// 按仓库ID及所属城市取仓库，isCrossArea 为真时到该城市的分库查询（调拨调入仓库）
        /// </summary>
        public DataTable QueryStoreHouseInfoById(long id, long houseID, bool isCrossArea = false)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@HouseId", SqlDbType.BigInt, 8, houseID);
            // The flag is sent as a Bit; with the default false the procedure receives 0.
            pl.addParameter("@IsCrossArea", SqlDbType.Bit, 1, isCrossArea);
            return StoreHouseNewData.Proc("SH_AssetStoreHouse_GetByIDAndHouse", pl);
        }

        /// <summary>
        /// 按条件查询仓库（condition 以 AND 开头，仓库表别名 S）
        /// </summary>
        public DataTable QueryStoreHouseByCondition(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            return StoreHouseNewData.Proc("SH_AssetStoreHouse_QueryByCondition", pl);
        }

        /// <summary>
        /// 当前用户可管理的仓库
        /// </summary>
        public DataTable QueryStoreHouseListByUser(Hashtable ht, out long totalCount, SqlConnection conn)
        {
            // Caller entries become parameters by key, so keys need the @ prefix; a null table
            // starts an empty list.
            ParameterList pl = ht == null ? new ParameterList() : PublicFunction.Hashtable2PlNoTrans(ht);
            // A caller-supplied @UserID takes precedence. The current user is added only when that
            // key is absent, so the parameter is never bound twice.
            if (ht == null || !ht.ContainsKey("@UserID"))
                pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.QueryPage("SH_AssetStoreHouse_QueryListByUser", pl, conn, out totalCount);
        }

        /// <summary>
        /// 城市下的仓库
        /// </summary>
        public DataTable QueryStoreHousesByHouseID(string houseID)
        {
            // The city ID is passed as a string and bound as VarChar by ProcByID.
            return StoreHouseNewData.ProcByID("SH_AssetStoreHouse_GetByHouseID", "@HouseId", houseID, null);
        }

        /// <summary>
        /// 城市默认开票信息
        /// </summary>
        public DataTable QueryInvoiceInfoByHouseID(string houseID)
        {
            return StoreHouseNewData.ProcByID("SH_AssetStoreHouse_GetInvoiceInfo", "@HouseId", houseID, null);
        }
    }
}
