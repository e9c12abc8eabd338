using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产赔偿单明细
    /// </summary>
    public class AssetCompensationBillDetailE : NSEntityBase
    {
    }
}
