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
        public decimal MinUnitAmount { get; set; }
        public decimal StockPrice { get; set; }
        public decimal UnitConvertRate { get; set; }
        public decimal TotalMoney { get; set; }
        public string Invoice { get; set; }
        public string Warranty { get; set; }
        public string WarrantyPeriod { get; set; }
        public string ProductionDate { get; set; }
        public long PicFileID { get; set; }
        public long FromDetailID { get; set; }
    }
}
