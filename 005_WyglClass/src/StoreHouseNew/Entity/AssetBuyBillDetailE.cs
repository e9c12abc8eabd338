using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产购置单明细（SH_AssetBuyBillDetail）
    /// </summary>
    public class AssetBuyBillDetailE : NSEntityBase
    {
    }
}
