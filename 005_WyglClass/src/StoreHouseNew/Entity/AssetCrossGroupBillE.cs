using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 跨集团调拨单
    /// </summary>
    public class AssetCrossGroupBillE : NSEntityBase
    {
        public string BillNo { get; set; }
    }
}
