/*
 * Holds one material row of an inventory check, linked to a plan detail through PlanDetailID: the
 * material's code, name, unit, brand, spec and batch, its prices and book values, the planned and
 * counted quantities, and the check result. DataType marks which kind of row it is, so notes, plan
 * rows and result rows share this same shape. TotalRecordCount is a count field carried on each
 * row rather than on a separate container. No property derives another, so the gap between Amount
 * and InventoryAmount and the result code are all set by callers.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// [描述对象"MaterialCheckScheme"]
    /// </summary>
    public class Sh_MaterialCheckScheme
    {
        #region Property Members

        private long m_ID;
        /// <summary>
        /// A long, the same type as MaterialInventoryPlanDetailEntity.ID.
        /// </summary>
        private long m_PlanDetailID;
        private int m_DataType;
        private long m_MaterialID;
        private string m_MaterialCode;
        private string m_MaterialName;
        /// <summary>
        /// Unit holds the unit ID as a string and UnitName holds its display text; the two are set
        /// independently.
        /// </summary>
        private string m_Unit;
        private string m_UnitName;
        private string m_Brand;
        private string m_Spec;
        private string m_BatchNo;
        private decimal m_Price;
        private decimal m_NoTaxPrice;
        /// <summary>
        /// NoTaxBalance and Balance are stored, not computed from Price, NoTaxPrice and Amount; for
        /// example, Amount 3 with Price 4 leaves Balance at whatever was assigned, not 12, unless
        /// the caller sets it.
        /// </summary>
        private decimal m_NoTaxBalance;
        private decimal m_Balance;
        private decimal m_Amount;
        /// <summary>
        /// InventoryAmount is 0 on a new instance, so this field alone cannot tell a row that has
        /// not been counted yet from one counted as zero.
        /// </summary>
        private decimal m_InventoryAmount;
        /// <summary>
        /// Not compared with Amount or InventoryAmount here; a caller sets it together with
        /// InventoryResultName.
        /// </summary>
        private int m_InventoryResult;
        private string m_InventoryResultName;
        private int m_TotalRecordCount;
        private long m_UpdateUserID;
        /// <summary>
        /// Non-nullable, so a value that is never set reads as DateTime.MinValue.
        /// </summary>
        private DateTime m_UpdateDate;
        private string m_Remark;

        /// <summary>
        /// 实体ID
        /// </summary>
        public long ID { get => m_ID; set =>m_ID=value; }
        /// <summary>
        /// 盘点计划明细ID
        /// </summary>
        public long PlanDetailID { get => m_PlanDetailID; set =>m_PlanDetailID=value; }
        /// <summary>
        /// 数据类型：0特别声明，1盘点方案，2盘点结果
        /// </summary>
        public int DataType { get => m_DataType; set =>m_DataType=value; }
        /// <summary>
        /// 物资ID
        /// </summary>
        public long MaterialID { get => m_MaterialID; set =>m_MaterialID=value; }
        /// <summary>
        /// 物资代码
        /// </summary>
        public string MaterialCode { get => m_MaterialCode; set =>m_MaterialCode=value; }
        /// <summary>
        /// 物资名称
        /// </summary>
        public string MaterialName { get => m_MaterialName; set =>m_MaterialName=value; }
        /// <summary>
        /// 计量单位ID
        /// </summary>
        public string Unit { get => m_Unit; set =>m_Unit=value; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string UnitName { get => m_UnitName; set =>m_UnitName=value; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get => m_Brand; set =>m_Brand=value; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Spec { get => m_Spec; set =>m_Spec=value; }
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get => m_BatchNo; set =>m_BatchNo=value; }
        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal Price { get => m_Price; set =>m_Price=value; }
        /// <summary>
        /// 不含税单价
        /// </summary>
        public decimal NoTaxPrice { get => m_NoTaxPrice; set =>m_NoTaxPrice=value; }
        /// <summary>
        /// 账面不含税金额
        /// </summary>
        public decimal NoTaxBalance { get => m_NoTaxBalance; set =>m_NoTaxBalance=value; }
        /// <summary>
        /// 账面价格
        /// </summary>
        public decimal Balance { get => m_Balance; set =>m_Balance=value; }
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal Amount { get => m_Amount; set =>m_Amount=value; }
        /// <summary>
        /// 盘点数量
        /// </summary>
        public decimal InventoryAmount { get => m_InventoryAmount; set =>m_InventoryAmount=value; }
        /// <summary>
        /// 库存结论：1无差异，2有差异
        /// </summary>
        public int InventoryResult { get => m_InventoryResult; set =>m_InventoryResult=value; }
        /// <summary>
        /// 库存结论名称
        /// </summary>
        public string InventoryResultName { get => m_InventoryResultName; set =>m_InventoryResultName=value; }
        /// <summary>
        /// 总数量
        /// </summary>
        public int TotalRecordCount { get => m_TotalRecordCount; set =>m_TotalRecordCount=value; }
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID { get => m_UpdateUserID; set =>m_UpdateUserID=value; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate { get => m_UpdateDate; set =>m_UpdateDate=value; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => m_Remark; set =>m_Remark=value; }

        #endregion

    }
}
