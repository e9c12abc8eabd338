using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产赔偿单
    /// </summary>
    public class AssetCompensationBillE : NSEntityBase
    {
        public string BillNo { get; set; }
    }
}
