namespace WyglClass.StoreHouse.Common.Enums
{
    /// <summary>
    /// 同步NC的单据类型（存储过程 SH_NCSyncQuery 的 @BillType，接口日志 SH_InterfaceLog.BillType）
    /// </summary>
    public enum NCBillType
    {
        /// <summary>入库单</summary>
        入库单 = 1,
        /// <summary>出库单</summary>
        出库单 = 2,
        /// <summary>红冲入库单</summary>
        红冲入库单 = 3,
        /// <summary>退料单</summary>
        退料单 = 4,
        /// <summary>调拨入库单（9009）</summary>
        调拨入库单 = 5,
        /// <summary>调拨出库单（9008）</summary>
        调拨出库单 = 6,
        /// <summary>资产出库单</summary>
        资产出库单 = 7,
        /// <summary>资产退料单</summary>
        资产退料单 = 8
    }
}
