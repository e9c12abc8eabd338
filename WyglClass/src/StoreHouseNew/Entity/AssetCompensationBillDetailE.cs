/*
 * Holds one detail line of an asset compensation bill. It carries the asset's values,
 * depreciation, insurance and compensation amounts, and links to its stock-in and inventory rows.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产赔偿单明细（SH_AssetCompensationBillDetail），每行一条盘亏资产（InventoryDetailID）
    /// </summary>
    public class AssetCompensationBillDetailE : NSEntityBase
    {
        public long MaterialID { get; set; }
        public int AssetClass { get; set; }
        public string AssetCode { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public decimal AccountPrice { get; set; }
        /// <summary>
        /// Money fields are decimals. This entity only stores them and does not derive TotalMoney
        /// or DepreciatedWorth.
        /// </summary>
        public decimal TotalMoney { get; set; }
        public int UseAgeLimit { get; set; }
        public int UsedAge { get; set; }
        public decimal DepreciatedWorth { get; set; }
        public int HasInsuranceClaims { get; set; }
        public decimal InsuranceClaimsBalance { get; set; }
        public decimal CompensatorGap { get; set; }
        public decimal PunishBalance { get; set; }
        public string Invoice { get; set; }
        public string DrawUserID { get; set; }
        public string DrawUserName { get; set; }
        public string CompensatorReason { get; set; }
        /// <summary>
        /// RKDetailID and InventoryDetailID are 64-bit links to other rows.
        /// </summary>
        public long RKDetailID { get; set; }
        public int FromTypeID { get; set; }
        public long InventoryDetailID { get; set; }
    }
}
