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

        /// <summary>
        /// NC编码
        /// </summary>
        public string NCCode { get; set; }

        /// <summary>
        /// 使用地点
        /// </summary>
        public string UsePlace { get; set; }
    }
}
