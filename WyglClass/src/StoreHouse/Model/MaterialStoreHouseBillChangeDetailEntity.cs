/*
 * Describes one line of a store-house bill change: the change bill and original bill detail it
 * belongs to, the material, a direction flag, and quantity and money figures with and without tax.
 * It derives from BelleRia.Base.NSEntityBase, so instances carry whatever that base supplies in
 * addition to these fields. All keys are strings, and no property computes or checks another.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// [描述对象"MaterialStoreHouseBillChangeDetail"] 物资仓库单据修改单详情
    /// </summary>
    public class MaterialStoreHouseBillChangeDetailEntity : BelleRia.Base.NSEntityBase
    {
        #region Property Members

        private string m_DetailID;
        private string m_StoreHouseBillChangeID;
        private string m_StoreHouseBillDetailID;
        private string m_MaterialID;
        /// <summary>
        /// Held as a string, so the positive and negative markers are text values; this class never
        /// applies that sign to Amount or Balance.
        /// </summary>
        private string m_DetailType;
        private decimal m_Amount;
        private decimal m_Price;
        /// <summary>
        /// Balance, NoTaxAmount and NoTaxPrice are stored as given and never recalculated from
        /// Amount, Price or TaxRate, so whether they agree depends entirely on whoever sets them.
        /// </summary>
        private decimal m_Balance;
        private decimal m_NoTaxAmount;
        /// <summary>
        /// The tax rate is text rather than a number, so any arithmetic combining it with
        /// NoTaxPrice or Price has to parse it first.
        /// </summary>
        private string m_TaxRate;
        private decimal m_NoTaxPrice;
        private string m_Remark;

        /// <summary>
        /// 修改单详情ID
        /// </summary>
        public string DetailID { get => m_DetailID; set =>m_DetailID=value; }

        /// <summary>
        /// 修改单ID
        /// </summary>
        public string StoreHouseBillChangeID { get => m_StoreHouseBillChangeID; set =>m_StoreHouseBillChangeID=value; }

        /// <summary>
        /// 单据详情ID
        /// </summary>
        public string StoreHouseBillDetailID { get => m_StoreHouseBillDetailID; set =>m_StoreHouseBillDetailID=value; }

        /// <summary>
        /// 物资ID
        /// </summary>
        public string MaterialID { get => m_MaterialID; set =>m_MaterialID=value; }

        /// <summary>
        /// 明细类型 domian_match 明细类型 1_正;0_负
        /// </summary>
        public string DetailType { get => m_DetailType; set =>m_DetailType=value; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount { get => m_Amount; set =>m_Amount=value; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get => m_Price; set =>m_Price=value; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Balance { get => m_Balance; set =>m_Balance=value; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NoTaxAmount { get => m_NoTaxAmount; set =>m_NoTaxAmount=value; }

        /// <summary>
        /// 税率
        /// </summary>
        public string TaxRate { get => m_TaxRate; set =>m_TaxRate=value; }

        /// <summary>
        /// 不含税单价
        /// </summary>
        public decimal NoTaxPrice { get => m_NoTaxPrice; set =>m_NoTaxPrice=value; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => m_Remark; set =>m_Remark=value; }

        #endregion

    }
}
