/*
 * Carries one count line's book, adjustment and actual quantities; Inventory sends lists of these
 * through StoreHouseNewData.ToXml.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 盘点明细
    /// </summary>
    public class InventoryDetail : NSEntityBase
    {
        public decimal AccountAmount { get; set; }
        public decimal AdjustAmount { get; set; }
        public decimal ActualAmount { get; set; }
    }
}
