/*
 * Provides asset queries and one update through StoreHouseNewData helpers. These are paged lists
 * of assets and stock, an asset's in/out history up to an end date, asset lookups by one stock-in
 * detail ID or a list of them for QR printing, and an asset card update.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 资产管理：资产台账、库存查询、资产出入记录、资产卡片
    /// </summary>
    public class AssetManage
    {
        public DataTable Query(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_Assets_QueryList", ht, out totalCount);
        }

        public DataTable StockQuery(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_AssetStock_QueryList", ht, out totalCount);
        }

        /// <summary>
        /// 资产出入记录（按入库明细ID，截至 endDate）
        /// </summary>
        public DataTable AssetInOutLogByRKID(long rkDetailID, string endDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RKDetailId", SqlDbType.BigInt, 8, rkDetailID);
            // endDate is passed as text, not as a date, so its format is left to the procedure.
            pl.addParameter("@EndDate", SqlDbType.NVarChar, 50, endDate);
            return StoreHouseNewData.Proc("SH_Assets_InOutLogByRKID", pl);
        }

        public DataTable GetAssetInfoByRKDetailId(long rkDetailID)
        {
            // Looks up assets by a single stock-in detail ID; GetAssetInfoByRKIDS handles several
            // IDs at once.
            return StoreHouseNewData.ProcByID("SH_Assets_GetByRKDetailId", "@RKDetailId", rkDetailID, null);
        }

        /// <summary>
        /// 按入库明细ID（逗号分隔）取资产（打印二维码）
        /// </summary>
        public DataTable GetAssetInfoByRKIDS(string ids)
        {
            ParameterList pl = new ParameterList();
            // The comma-separated IDs stay one text value; the procedure splits them.
            pl.addParameter("@RKDetailIds", SqlDbType.NVarChar, 0, ids);
            return StoreHouseNewData.Proc("SH_Assets_GetByRKDetailIds", pl);
        }

        public ReturnCode UpdateAssetInfo(AssetE asset)
        {
            // Reuses the bill-save helper, passing the asset entity with a null detail list.
            return StoreHouseNewData.SaveBill("SH_Assets_Update", asset, null);
        }
    }
}
