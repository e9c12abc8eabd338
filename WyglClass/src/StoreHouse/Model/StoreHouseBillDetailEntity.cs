using System;
using BelleRia.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 仓库材料账单明细实体
    /// </summary>
    public class StoreHouseBillDetailEntity : NSEntityBase
    {
        /// <summary>
        /// 仓库账单
        /// </summary>
        private Int64 _StoreHouseBillID;
        /// <summary>
        /// 仓库账单
        /// </summary>
        public Int64 StoreHouseBillID
        {
            // This is one stock-ledger line. StoreHouseBillID links it to its ledger header, and
            // ArrivalBillDetailID and ApplyBuyBillDetailID link it back to the lines it came from.
            get { return _StoreHouseBillID; }
            set { _StoreHouseBillID = value; }
        }

        /// <summary>
        /// 领料申请单明细ID
        /// </summary>
        private Int64 _ApplyBuyBillDetailID;
        /// <summary>
        /// 领料申请单明细ID
        /// </summary>
        public Int64 ApplyBuyBillDetailID
        {
            get { return _ApplyBuyBillDetailID; }
            set { _ApplyBuyBillDetailID = value; }
        }

        /// <summary>
        /// 到货验收单明细Id
        /// </summary>
        private Int64 _ArrivalBillDetailID;
        /// <summary>
        /// 到货验收单明细Id
        /// </summary>
        public Int64 ArrivalBillDetailID
        {
            get { return _ArrivalBillDetailID; }
            set { _ArrivalBillDetailID = value; }
        }

        /// <summary>
        /// 单据明细内部编码
        /// </summary>
        private Int32 _OrderID;
        /// <summary>
        /// 单据明细内部编码
        /// </summary>
        public Int32 OrderID
        {
            // This is Int32, unlike the Int64 ids around it.
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        /// <summary>
        /// 物料名称主键
        /// </summary>
        private Int64 _MaterialID;

        public Int64 MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        private string _MaterialCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _MaterialCode; }
            set { _MaterialCode = value; }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        private string _BatchNo;
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return _BatchNo; }
            set { _BatchNo = value; }
        }

        /// <summary>
        /// 出库数量
        /// </summary>
        private decimal _Amount;
        /// <summary>
        /// 出库数量
        /// </summary>
        public decimal Amount
        {
            // Amount, Price and NoTaxAmount are stored independently. No total is derived here, so
            // keep them consistent when editing any one of them.
            get { return _Amount; }
            set { _Amount = value; }
        }

        /// <summary>
        /// 单价
        /// </summary>
        private decimal _Price;
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        /// <summary>
        /// 领用时间
        /// </summary>
        private DateTime _LossMaterialOutDate;
        /// <summary>
        /// 领用时间  对应原来的领用时间
        /// </summary>
        public DateTime LossMaterialOutDate
        {
            get { return _LossMaterialOutDate; }
            set { _LossMaterialOutDate = value; }
        }

        /// <summary>
        /// 验收结果
        /// </summary>
        private string _LossCheckResult;
        /// <summary>
        /// 验收结果
        /// </summary>
        public string LossCheckResult
        {
            get { return _LossCheckResult; }
            set { _LossCheckResult = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 入库时间
        /// </summary>
        private DateTime _LossMaterialBuyDate;
        /// <summary>
        /// 入库时间  对应原来的采购时间
        /// </summary>
        public DateTime LossMaterialBuyDate
        {
            get { return _LossMaterialBuyDate; }
            set { _LossMaterialBuyDate = value; }
        }

        /// <summary>
        /// 仓库余额
        /// </summary>
        private decimal _Balance;
        /// <summary>
        /// 仓库余额
        /// </summary>
        public decimal Balance
        {
            // This is stored as given. Nothing here recomputes it from Amount.
            get { return _Balance; }
            set { _Balance = value; }
        }

        /// <summary>
        /// 不含税金额
        /// </summary>
        private decimal _NoTaxAmount;
        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NoTaxAmount
        {
            get { return _NoTaxAmount; }
            set { _NoTaxAmount = value; }
        }

        /// <summary>
        /// 税率
        /// </summary>
        private string _TaxRate;
        /// <summary>
        /// 税率
        /// </summary>
        public string TaxRate
        {
            // This is kept as text, not a number. Parse it before using it in arithmetic, and
            // expect null or non-numeric content.
            get { return _TaxRate; }
            set { _TaxRate = value; }
        }

        /// <summary>
        ///  供应商 修改为供应商id,详情改为名称
        /// </summary>
        private string _Application;
        /// <summary>
        /// 供应商  供应商ID 详情修改为名称
        /// </summary>
        public string Application
        {
            // This carries supplier data as text. Purvey, PurveyPhone and PurveyID hold supplier
            // details separately, and nothing here keeps them matched.
            get { return _Application; }
            set { _Application = value; }
        }

        /// <summary>
        /// 成本科目ID
        /// </summary>
        private Int64 _CostCheckItemID;
        /// <summary>
        /// 成本科目ID
        /// </summary>
        public Int64 CostCheckItemID
        {
            get { return _CostCheckItemID; }
            set { _CostCheckItemID = value; }
        }

        /// <summary>
        /// 领用人
        /// </summary>
        private Int64 _DrawUserID;
        /// <summary>
        /// 领用人
        /// </summary>
        public Int64 DrawUserID
        {
            get { return _DrawUserID; }
            set { _DrawUserID = value; }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        private string _Purvey;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string Purvey
        {
            get { return _Purvey; }
            set { _Purvey = value; }
        }

        /// <summary>
        /// 供应商电话
        /// </summary>
        private string _PurveyPhone;
        /// <summary>
        /// 供应商电话
        /// </summary>
        public string PurveyPhone
        {
            get { return _PurveyPhone; }
            set { _PurveyPhone = value; }
        }

        /// <summary>
        /// 来源图号--原M+C图号     FromDetialID（ESS领料明细Id）
        /// </summary>
        private string _FromDetialID;
        /// <summary>
        /// 来源图号  原M+C图号   ESS领料明细Id
        /// </summary>
        public string FromDetialID
        {
            // This is a string even though it holds a detail id, so compare it as text.
            get { return _FromDetialID; }
            set { _FromDetialID = value; }
        }

        /// <summary>
        /// 回填生成的物料主编码 原始单号
        /// </summary>
        private Int64 _BackflushDetailId;
        /// <summary>
        /// 回填生成的物料主编码 原始单号
        /// </summary>
        public Int64 BackflushDetailId
        {
            get { return _BackflushDetailId; }
            set { _BackflushDetailId = value; }
        }

        /// <summary>
        /// 发票号
        /// </summary>
        private string _InvoiceNo;

        public string InvoiceNo
        {
            get { return _InvoiceNo; }
            set { _InvoiceNo = value; }
        }

        /// <summary>
        /// 红冲单--1
        /// </summary>
        private Int32 _RedBackFlag;
        /// <summary>
        /// 红冲单--1
        /// </summary>
        public Int32 RedBackFlag
        {
            // This is a plain integer flag. Per the field comment, 1 marks a red-reversal line,
            // and other values get no special meaning here.
            get { return _RedBackFlag; }
            set { _RedBackFlag = value; }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        private DateTime _ProductDate;
        /// <summary>
        /// 生产日期 2018/3/2
        /// </summary>
        public DateTime ProductDate
        {
            // ProductDate and ValidDate default to DateTime.MinValue when unset. No check here
            // keeps ValidDate later than ProductDate.
            get { return _ProductDate; }
            set { _ProductDate = value; }
        }

        /// <summary>
        /// 有效日期
        /// </summary>
        private DateTime _ValidDate;
        /// <summary>
        /// 有效日期 2018/3/2
        /// </summary>
        public DateTime ValidDate
        {
            get { return _ValidDate; }
            set { _ValidDate = value; }
        }

        private int _PurveyID;
        /// <summary>
        /// 供应商ID  2018/10/20
        /// </summary>
        public int PurveyID
        {
            // This is Int32, while BuyBillEntity.PurveyID is Int64, so copying between them needs
            // an explicit cast.
            get { return _PurveyID; }
            set { _PurveyID = value; }
        }

    }
}
