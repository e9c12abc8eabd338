using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 合同物料
    /// </summary>
    public class ContractMaterialE : NSEntityBase
    {
        public long ContractID { get; set; }
        public string MaterialCode { get; set; }
    }
}
