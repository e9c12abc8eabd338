using System;

namespace WyglClass.StoreHouseNew.Entity.Enums
{
    /// <summary>
    /// 单据审核状态（SH_AssetBuyBill / SH_AssetInOutStockBill 的 CheckStatus）
    /// 0 未提交，1 审核中，2 已审核，3 已驳回，4 已废弃；各页面用的别名取同一值
    /// </summary>
    public enum CheckStatus
    {
        //未提交
        UnApply = 0,
        BPMUnSubmit = 0,
        Edit = 0,
        New = 0,
        //审核中
        Checking = 1,
        BPMProcessing = 1,
        BPMIng = 1,
        Submit = 1,
        CheckWait = 1,
        //已审核
        Checked = 2,
        BPMCheckOver = 2,
        BPMOver = 2,
        Process = 2,
        //已驳回
        CheckRejected = 3,
        BPMUnPass = 3,
        BPMBack = 3,
        Regression = 3,
        //已废弃
        Invalid = 4,
        Check = 4,
        ProcessRepeat = 4,
        //资产已处理完毕
        AssetOver = 5,
        Accept = 5,
        //中文名（列表显示用）
        待审核 = 0,
        审批中 = 1,
        已审核 = 2,
        被回退 = 3,
        废弃 = 4
    }

    /// <summary>
    /// 审核状态的列表显示名（Enum.GetName 取名；CheckStatus 一值多名，取名不定）
    /// </summary>
    public enum CheckStatusName
    {
        待审核 = 0,
        审批中 = 1,
        已审核 = 2,
        被回退 = 3,
        废弃 = 4
    }

    /// <summary>
    /// 资产购置流程回写的审核状态
    /// </summary>
    public enum BuyBillProcess_CheckStatus
    {
        //撤销
        Cancel = 3,
        //拒绝
        Deny = 4
    }

    /// <summary>
    /// 资产购置入库流程回写的审核状态
    /// </summary>
    public enum BuyInStockProcess_CheckStatus
    {
        Cancel = 3,
        Deny = 4
    }

    /// <summary>
    /// 非购置入库流程回写的审核状态
    /// </summary>
    public enum UnBuyRKProcess_CheckStatus
    {
        Cancel = 3,
        Deny = 4
    }

    /// <summary>
    /// 出入库单（SH_AssetInOutStockBill）流程回写的状态
    /// </summary>
    public enum InOutStockBillNew_Status
    {
        Cancel = 3,
        Deny = 4
    }

    /// <summary>
    /// 出入库业务类型（SH_AssetInOutStockBill.BusType）；非购置入库的类型为 9102～9106（盘盈入库单为 9102）
    /// </summary>
    public enum BusType
    {
        购置入库 = 9101,
        盘盈入库 = 9102,
        赠品礼品入库 = 9103,
        自有资产入库 = 9104,
        回收入库 = 9105,
        归还入库 = 9106,
        客户服务类 = 9201,
        秩序维护类 = 9202,
        案场服务类 = 9203,
        采购经营类 = 9204,
        工程维护类 = 9205,
        人事行政类 = 9206,
        培训类 = 9207,
        借用出库 = 9208,
        盘亏出库 = 9209,
        调拨出库 = 9301,
        调拨入库 = 9302,
        调拨入库单据 = 9302,
        报废出库 = 9401
    }

    /// <summary>
    /// 物料类型（供应方式）
    /// </summary>
    public enum MaterialType
    {
        合同内部物料 = 0,
        一般内部物料 = 1,
        地方物料 = 2,
        领用品 = 3
    }

    /// <summary>
    /// 资产类别
    /// </summary>
    public enum AssetClass
    {
        固定资产 = 1,
        低值易耗品 = 2
    }

    /// <summary>
    /// 盘点计划状态
    /// </summary>
    public enum InventoryStatus
    {
        已登记 = 0,
        待盘点 = 1,
        已结盘 = 2,
        审批中 = 3
    }

    /// <summary>
    /// 盘点方式
    /// </summary>
    public enum InventoryMode
    {
        明盘 = 0,
        盲盘 = 1
    }

    /// <summary>
    /// 盘点形式
    /// </summary>
    public enum InventoryMold
    {
        全盘 = 0,
        抽盘 = 1
    }

    /// <summary>
    /// 盘点类型
    /// </summary>
    public enum InventoryType
    {
        资产盘点 = 0,
        物料盘点 = 1
    }

    /// <summary>
    /// 购置单推送招标采购标志（SH_AssetBuyBill.PushBiddingPurchaseFlag）
    /// </summary>
    public enum PushBiddingPurchaseFlagName
    {
        未推送 = 0,
        已推送 = 1,
        推送失败 = 2
    }

    /// <summary>
    /// 发票类型（SH_AssetBuyBill.InvoiceType）
    /// </summary>
    public enum InvoiceTypeName
    {
        普通发票 = 0,
        增值税专用发票 = 1
    }
}
