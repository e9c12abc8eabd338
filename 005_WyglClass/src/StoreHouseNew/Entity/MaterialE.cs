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
    }
}
