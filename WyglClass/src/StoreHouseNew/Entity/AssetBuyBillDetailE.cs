/*
 * Holds one material line of an asset purchase bill. AssetBuy.Save serializes a list of these to
 * XML.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产购置单明细（SH_AssetBuyBillDetail）
    /// </summary>
    public class AssetBuyBillDetailE : NSEntityBase
    {
        public long MaterialID { get; set; }
        public string MaterialCode { get; set; }
        /// <summary>
        /// Amount and Price are decimals, so fractional quantities and prices keep their precision.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public string Brand { get; set; }
        public string Spec { get; set; }
        public string Model { get; set; }
        public string Unit { get; set; }
        public string Supplier { get; set; }
        public int MaterialType { get; set; }
        public string Code { get; set; }
        public string CodeID { get; set; }
    }
}
