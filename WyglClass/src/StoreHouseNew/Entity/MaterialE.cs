/*
 * Holds a material master record as plain properties: code, name, file and class IDs, unit,
 * reference price, minimum order, a low and high amount pair, and an integer disable flag.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 物料档案
    /// </summary>
    public class MaterialE : NSEntityBase
    {
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public long FileID { get; set; }
        public long MaterialClassID { get; set; }
        public string MaterialAttributeId { get; set; }
        public string Unit { get; set; }
        public decimal RefPrice { get; set; }
        public decimal MinOrder { get; set; }
        public decimal AmountLow { get; set; }
        public decimal AmountHigh { get; set; }
        public int IsDisable { get; set; }
    }
}
