/*
 * Approval states for asset documents, stored as the integers 0 to 3.
 */
using System;

namespace WyglClass.Asset.Entity
{
    /// <summary>
    /// 资产单据审批状态（报废处置单等）
    /// </summary>
    public enum EnumStoreHouse
    {
        未提交 = 0,
        审批中 = 1,
        审批通过 = 2,
        审批不通过 = 3
    }
}
