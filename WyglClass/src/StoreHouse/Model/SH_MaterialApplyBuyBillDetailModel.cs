using System.Collections.Generic;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 物资申请单保存，包含材料详情
    /// </summary>
    public class SH_MaterialApplyBuyBillE_Save: SH_MaterialApplyBuyBillModel
    {
        /// <summary>
        /// 材料详情列表
        /// </summary>
        public List<SH_MaterialApplyBuyBillDetailModel> List { get; set; }
    }
    
    /// <summary>
    /// 物资申请单详情
    /// </summary>
    public class SH_MaterialApplyBuyBillDetailModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 领用单ID
        /// </summary>
        public long MaterialApplyBuyBillID { get; set; }
        /// <summary>
        /// 物资ID
        /// </summary>
        public long MaterialID { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Mount { get; set; }
        /// <summary>
        /// 出入库单ID
        /// </summary>
        public long StoreHouseBillID { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 用途
        /// </summary>
        public string Usage { get; set; }
        /// <summary>
        /// 需用方时间
        /// </summary>
        public string DemandInDate { get; set; }
        /// <summary>
        /// 验收数量
        /// </summary>
        public decimal CheckAmount { get; set; }
        /// <summary>
        /// 合计值
        /// </summary>
        public decimal TotalPrice { get; set; }
        /// <summary>
        /// 供应商文字
        /// </summary>
        public string Purvey { get; set; }
        /// <summary>
        /// 供应商电话
        /// </summary>
        public string PurveyPhone { get; set; }
        /// <summary>
        /// 质量要求
        /// </summary>
        public string QualityRequire { get; set; }
        /// <summary>
        /// 参考价
        /// </summary>
        public decimal RefPrice { get; set; }
        /// <summary>
        /// 采购申请单数量
        /// </summary>
        public decimal CountInBuyBill { get; set; }
        /// <summary>
        /// 到货单数量
        /// </summary>
        public decimal CountInArrivalBill { get; set; }
        /// <summary>
        /// 出入库单数量
        /// </summary>
        public decimal CountInStoreHouseBill { get; set; }
        /// <summary>
        /// 验收单价
        /// </summary>
        public decimal CheckPrice { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal StockAmount { get; set; }
        /// <summary>
        /// 是否使用过该材料
        /// </summary>
        public long IsUse { get; set; }
        /// <summary>
        /// 大参数
        /// </summary>
        public string OverIntroduction { get; set; }
        /// <summary>
        /// 物资分类
        /// </summary>
        public string MaterialCategory { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long PurveyID { get; set; }
        /// <summary>
        /// 计量大单位
        /// </summary>
        public string BigUnit { get; set; }
        /// <summary>
        /// 单位换算系数
        /// </summary>
        public int UnitExchangeRatio { get; set; }
        /// <summary>
        /// 最低总价
        /// </summary>
        public decimal MinTotalPrice { get; set; }
        /// <summary>
        /// 最高总价
        /// </summary>
        public decimal MaxTotalPrice { get; set; }
    }
}
