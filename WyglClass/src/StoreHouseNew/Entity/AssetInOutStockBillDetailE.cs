/*
 * Holds one detail line of an asset in/out stock bill. It covers material, asset identity,
 * quantities and prices, and the warranty and production data.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产出入库单明细（SH_AssetInOutStockBillDetail）
    /// </summary>
    public class AssetInOutStockBillDetailE : NSEntityBase
    {
        public long MaterialID { get; set; }
        public string MaterialCode { get; set; }
        public int AssetClass { get; set; }
        public string NCCode { get; set; }
        public string AssetCode { get; set; }
        public string Brand { get; set; }
        public string Spec { get; set; }
        public string Model { get; set; }
        public string Unit { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// MinUnitAmount and UnitConvertRate sit beside Amount so the line can carry both its
        /// entered unit and a minimum-unit quantity; the entity does no conversion itself.
        /// </summary>
        public decimal MinUnitAmount { get; set; }
        public decimal StockPrice { get; set; }
        public decimal UnitConvertRate { get; set; }
        public decimal TotalMoney { get; set; }
        public string Invoice { get; set; }
        public string Warranty { get; set; }
        /// <summary>
        /// Warranty, WarrantyPeriod and ProductionDate are stored as text, not as dates.
        /// </summary>
        public string WarrantyPeriod { get; set; }
        public string ProductionDate { get; set; }
        public long PicFileID { get; set; }
        /// <summary>
        /// FromDetailID and PicFileID are 64-bit links to a source detail row and an image file.
        /// </summary>
        public long FromDetailID { get; set; }
        /// <summary>使用年限（报废单）</summary>
        public string UseTime { get; set; }
        /// <summary>已用年限（报废单）</summary>
        public string HasUseTime { get; set; }
        /// <summary>报废原因（报废单）</summary>
        public string BFReason { get; set; }
        /// <summary>处置方式（报废处置单，参数 30502036）</summary>
        public int HandleType { get; set; }
        /// <summary>处置款（报废处置单，处置方式为变卖时填）</summary>
        public decimal? HandleMony { get; set; }
    }
}
