using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产卡片（SH_Assets）
    /// </summary>
    public class AssetE : NSEntityBase
    {
        public long RKDetailId { get; set; }
    }
}
