/*
 * One line of a purchase request, held as plain get/set pairs with no base class. It carries
 * prices and quantities at several stages (plan, apply, buy, tax-free), supplier data in two
 * forms, and inbound totals. Nothing here derives one value from another. The only logic is in
 * MaterialDeliveryDate, which keeps raw text and, on each read, parses it to decide whether to
 * return it or an empty string.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 采购申请单
    /// </summary>
    public class BuyBillDetailE
    {

        /// <summary>
        /// 主键
        /// </summary>
        private Int64 _ID;
        public Int64 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 单据号
        /// </summary>
        private string _BillNo;
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// 计划主键
        /// </summary>
        private Int64 _MaterialBuyBillID;
        /// <summary>
        /// MaterialBuyBillID and MaterialApplyBuyBillID link the line to two different bills. Both
        /// are plain Int64 values that default to 0 when unset.
        /// </summary>
        public Int64 MaterialBuyBillID
        {
            get { return _MaterialBuyBillID; }
            set { _MaterialBuyBillID = value; }
        }
        /// <summary>
        /// 申请主键
        /// </summary>
        private Int64 _MaterialApplyBuyBillID;
        public Int64 MaterialApplyBuyBillID
        {
            get { return _MaterialApplyBuyBillID; }
            set { _MaterialApplyBuyBillID = value; }
        }
        /// <summary>
        /// 申请明细主键，如果是材料计划这个主键不存在有值。
        /// </summary>
        private Int64 _MaterialApplyBuyBillDetailID;
        public Int64 MaterialApplyBuyBillDetailID
        {
            get { return _MaterialApplyBuyBillDetailID; }
            set { _MaterialApplyBuyBillDetailID = value; }
        }
        /// <summary>
        /// 材料主键
        /// </summary>
        private Int64 _MaterialID;
        public Int64 MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        /// <summary>
        /// 材料编码
        /// </summary>
        private string _MaterialCode;
        public string MaterialCode
        {
            get { return _MaterialCode; }
            set { _MaterialCode = value; }
        }
        /// <summary>
        /// 材料名称
        /// </summary>
        private string _MaterialName;
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }
        /// <summary>
        /// 品牌
        /// </summary>
        private string _Brand;
        public string Brand
        {
            get { return _Brand; }
            set { _Brand = value; }
        }
        /// <summary>
        /// 规格
        /// </summary>
        private string _Spec;
        public string Spec
        {
            get { return _Spec; }
            set { _Spec = value; }
        }
        /// <summary>
        /// 计划单价
        /// </summary>
        private decimal _RefPrice;
        public decimal RefPrice
        {
            get { return _RefPrice; }
            set { _RefPrice = value; }
        }
        /// <summary>
        /// 采购单价
        /// </summary>
        private decimal _RefBigPrice;
        /// <summary>
        /// RefBigPrice and BigUnitName are stored independently of RefPrice and UnitName. The class
        /// holds no conversion factor between the two units.
        /// </summary>
        public decimal RefBigPrice
        {
            get { return _RefBigPrice; }
            set { _RefBigPrice = value; }
        }
        /// <summary>
        /// 采购单价
        /// </summary>
        private decimal _BuyPrice;
        public decimal BuyPrice
        {
            get { return _BuyPrice; }
            set { _BuyPrice = value; }
        }
        /// <summary>
        /// 采购数量
        /// </summary>
        private decimal _BuyMount;
        public decimal BuyMount
        {
            get { return _BuyMount; }
            set { _BuyMount = value; }
        }
        /// <summary>
        /// (不含税)采购单价
        /// </summary>
        private decimal _NoTaxPrice;
        /// <summary>
        /// Stored as given. Nothing here derives NoTaxPrice or NoTaxAmount from BuyPrice, BuyMount
        /// and TaxRate.
        /// </summary>
        public decimal NoTaxPrice
        {
            get { return _NoTaxPrice; }
            set { _NoTaxPrice = value; }
        }
        /// <summary>
        /// (不含税)采购金额
        /// </summary>
        private decimal _NoTaxAmount;
        public decimal NoTaxAmount
        {
            get { return _NoTaxAmount; }
            set { _NoTaxAmount = value; }
        }
        /// <summary>
        /// 申请单价
        /// </summary>
        private decimal _ApplyBuyPrice;
        public decimal ApplyBuyPrice
        {
            get { return _ApplyBuyPrice; }
            set { _ApplyBuyPrice = value; }
        }
        /// <summary>
        /// 申请数量
        /// </summary>
        private decimal _ApplyBuyMount;
        public decimal ApplyBuyMount
        {
            get { return _ApplyBuyMount; }
            set { _ApplyBuyMount = value; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private decimal _BuyTotalMoney;
        /// <summary>
        /// Not computed. With BuyPrice 3 and BuyMount 5 it keeps whatever was assigned, so the
        /// caller has to set 15 itself.
        /// </summary>
        public decimal BuyTotalMoney
        {
            get { return _BuyTotalMoney; }
            set { _BuyTotalMoney = value; }
        }
        /// <summary>
        /// 计量单位
        /// </summary>
        private string _UnitName;
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }
        /// <summary>
        /// 大单位名称
        /// </summary>
        private string _BigUnitName;
        public string BigUnitName
        {
            get { return _BigUnitName; }
            set { _BigUnitName = value; }
        }
        /// <summary>
        /// 物料送达时间
        /// </summary>
        private string _materialDeliveryDate;
        public string MaterialDeliveryDate
        {
            get
            {
                // Parsing happens on every read. Any parse failure is caught, so a bad stored
                // string reads as empty instead of throwing.
                try
                {
                    // A null field converts to DateTime.MinValue, which is not past the cutoff, so
                    // the result is empty. An empty string throws FormatException inside
                    // Convert.ToDateTime and ends in the catch, which also returns empty.
                    if (Convert.ToDateTime(_materialDeliveryDate) > Convert.ToDateTime("1990-12-31"))
                    {
                        // Returns the stored text unchanged, not reformatted. A value holding a
                        // time part keeps it, unlike the date-only output of
                        // BuyBillChangeDetailEntity.
                        return _materialDeliveryDate;
                    }
                    else
                    {
                        return "";
                    }
                }
                catch (Exception)
                {
                    return "";
                }
            }
            // Stores any text without checking it. The check happens only on read, and the raw
            // text stays in the field even when the getter hides it.
            set { _materialDeliveryDate = value; }
        }
        /// <summary>
        /// 在入库单中的主键，用于校验超量入库
        /// </summary>
        private decimal _CountInArrivalBill;
        public decimal CountInArrivalBill
        {
            get { return _CountInArrivalBill; }
            set { _CountInArrivalBill = value; }
        }
        /// <summary>
        /// 入库合计行
        /// </summary>
        private decimal _TotalInAmount;
        public decimal TotalInAmount
        {
            get { return _TotalInAmount; }
            set { _TotalInAmount = value; }
        }
        /// <summary>
        /// 附件主键
        /// </summary>
        private Int64 _FileID;
        public Int64 FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        /// <summary>
        /// 价格含税情况(0:未知;1:含税;2:不含税)
        /// </summary>
        private Int64 _TaxRate;
        /// <summary>
        /// TaxRate and TaxRateP share one description but differ in type and are set independently.
        /// Nothing here converts one into the other.
        /// </summary>
        public Int64 TaxRate
        {
            get { return _TaxRate; }
            set { _TaxRate = value; }
        }
        /// <summary>
        /// 价格含税情况(0:未知;1:含税;2:不含税)
        /// </summary>
        private string _TaxRateP;
        public string TaxRateP
        {
            get { return _TaxRateP; }
            set { _TaxRateP = value; }
        }
        /// <summary>
        /// 关联的采购申请单号
        /// </summary>
        private string _BuyBillNo;
        public string BuyBillNo
        {
            get { return _BuyBillNo; }
            set { _BuyBillNo = value; }
        }
        /// <summary>
        /// 供应商主键
        /// </summary>
        private string _PurveyID;
        /// <summary>
        /// Supplier key held as a string, while PurveyIDFromBuyBillDetail holds a supplier key as
        /// Int64. Copying between the two needs an explicit parse or ToString.
        /// </summary>
        public string PurveyID
        {
            get { return _PurveyID; }
            set { _PurveyID = value; }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        private string _PurveyName;
        public string PurveyName
        {
            get { return _PurveyName; }
            set { _PurveyName = value; }
        }
        /// <summary>
        /// 供应商主键
        /// </summary>
        private Int64 _PurveyIDFromBuyBillDetail;
        public Int64 PurveyIDFromBuyBillDetail
        {
            get { return _PurveyIDFromBuyBillDetail; }
            set { _PurveyIDFromBuyBillDetail = value; }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        private string _PurveyCompanyNameFromBuyBillDetail;
        public string PurveyCompanyNameFromBuyBillDetail
        {
            get { return _PurveyCompanyNameFromBuyBillDetail; }
            set { _PurveyCompanyNameFromBuyBillDetail = value; }
        }
        /// <summary>
        /// 供应商电话
        /// </summary>
        private string _PurveyPhoneFromBuyBillDetail;
        public string PurveyPhoneFromBuyBillDetail
        {
            get { return _PurveyPhoneFromBuyBillDetail; }
            set { _PurveyPhoneFromBuyBillDetail = value; }
        }
        /// <summary>
        /// 价格变更原因
        /// </summary>
        private string _PriceChangeExplain;
        public string PriceChangeExplain
        {
            get { return _PriceChangeExplain; }
            set { _PriceChangeExplain = value; }
        }
        /// <summary>
        /// 供应商变更原因
        /// </summary>
        private string _PurveyChangeExplain;
        public string PurveyChangeExplain
        {
            get { return _PurveyChangeExplain; }
            set { _PurveyChangeExplain = value; }
        }
        /// <summary>
        /// 用途
        /// </summary>
        private string _Usage;
        public string Usage
        {
            get { return _Usage; }
            set { _Usage = value; }
        }
        /// <summary>
        /// 材料类别
        /// </summary>
        private string _MaterialCategory;
        /// <summary>
        /// Held as a string here but as an int in BuyBillChangeDetailEntity. Moving values between
        /// the two classes needs a conversion.
        /// </summary>
        public string MaterialCategory
        {
            get { return _MaterialCategory; }
            set { _MaterialCategory = value; }
        }
        /// <summary>
        /// 材料类别名称
        /// </summary>
        private string _MaterialCategoryName;
        public string MaterialCategoryName
        {
            get { return _MaterialCategoryName; }
            set { _MaterialCategoryName = value; }
        }
        /// <summary>
        /// 申请单类型
        /// </summary>
        private string _ApplyType;
        /// <summary>
        /// ApplyType and ApplyClassify are free strings. The class sets no allowed values or
        /// defaults, so both are null until assigned.
        /// </summary>
        public string ApplyType
        {
            get { return _ApplyType; }
            set { _ApplyType = value; }
        }
        /// <summary>
        /// 申请单分类
        /// </summary>
        private string _ApplyClassify;
        public string ApplyClassify
        {
            get { return _ApplyClassify; }
            set { _ApplyClassify = value; }
        }
    }
}
