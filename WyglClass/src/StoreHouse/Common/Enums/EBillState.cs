namespace WyglClass.StoreHouse.Common.Enums
{
    /// <summary>
    /// 采购单状态（SH_MaterialBuyBill.BillState）
    /// </summary>
    public enum EBillState
    {
        /// <summary>已提交</summary>
        已提交 = 1,
        /// <summary>发货中</summary>
        发货中 = 2,
        /// <summary>验收中</summary>
        验收中 = 3,
        /// <summary>已验收</summary>
        已验收 = 4
    }
}
