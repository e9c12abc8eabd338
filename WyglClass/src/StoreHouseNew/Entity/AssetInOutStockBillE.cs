/*
 * Holds the header of an asset in/out stock bill. It records where the stock moves, who manages
 * and applies for it, and optional links to an inventory-plan detail, a receiving company and
 * house, or a repair number.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产出入库单（SH_AssetInOutStockBill）
    /// </summary>
    public class AssetInOutStockBillE : NSEntityBase
    {
        public string BillNo { get; set; }
        public int CheckStatus { get; set; }
        public string CompanyId { get; set; }
        public string HouseId { get; set; }
        /// <summary>
        /// The in/out date is stored as text.
        /// </summary>
        public string InOutStockDate { get; set; }
        public int IsContainFixedAsset { get; set; }
        public string BusType { get; set; }
        public long StoreHouseId { get; set; }
        public int HouseType { get; set; }
        public string StockManager { get; set; }
        public string StockManagerUserID { get; set; }
        public string StockManagerContact { get; set; }
        public string ApplyUserAccount { get; set; }
        public string ApplyUserName { get; set; }
        public string ApplyDeptId { get; set; }
        public long InventoryPlanDetailId { get; set; }
        /// <summary>
        /// The In… fields name a receiving company, house and storehouse for bills that move stock
        /// to another place.
        /// </summary>
        public string InCompanyId { get; set; }
        public string InCompanyName { get; set; }
        public long InHouseId { get; set; }
        public long InStoreHouseId { get; set; }
        public string RepairNo { get; set; }
    }
}
