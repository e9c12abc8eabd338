/*
 * Defines plain data holders for three kinds of document: a sales-contract pre-receipt document
 * (ECSSales), a receivable document (ECSReceivable) and a tenant refund document (ECSRefund), plus
 * ECSSalesResult for a reply that carries a message, a message type and a success flag. Each
 * document class keeps its header values as strings and holds its rows in List properties of row
 * classes: ECSSales uses SalesDetailArea and InvoiceDetailArea, ECSReceivable uses
 * IncomeDetailArea, and ECSRefund uses RefundInformArea, InvoiceDetailArea2, PayArea,
 * DeductionArea and CollectionArea. Every property only stores and returns its backing field, so
 * nothing here validates, converts, totals or cross-checks values, and every list starts as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace WyglClass.Charge
{
    #region 销售合同信实
    /// <summary>
    /// Header of a pre-receipt document. Every scalar value, including amounts and the apply time,
    /// is a plain string, so number and date formats are whatever the caller puts in. Both row
    /// lists start as null. A caller that adds rows must first assign a list, for example
    /// salesDetailArea = new List&lt;SalesDetailArea&gt;(); otherwise Add throws
    /// NullReferenceException.
    /// </summary>
    public class ECSSales
    {

        /// <summary>
        /// Backs title. Like every string field in these classes it stays null until set, so code
        /// that needs a non-null heading has to check for it.
        /// </summary>
        private string _title;
        /// <summary>
        /// 单据抬头
        /// </summary>
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 业务预收单号
        /// </summary>
        private string _busiSysNo;
        /// <summary>
        /// 业务预收单号
        /// </summary>
        public string busiSysNo
        {
            get { return _busiSysNo; }
            set { _busiSysNo = value; }
        }
        /// <summary>
        /// 来源系统
        /// </summary>
        private string _sourceSys;
        /// <summary>
        /// 来源系统
        /// </summary>
        public string sourceSys
        {
            get { return _sourceSys; }
            set { _sourceSys = value; }
        }
        #region 预收信息区
        /// <summary>
        /// 申请人
        /// </summary>
        private string _applyName;
        /// <summary>
        /// 申请人
        /// </summary>
        public string applyName
        {
            get { return _applyName; }
            set { _applyName = value; }
        }
        /// <summary>
        /// 申请部门
        /// </summary>
        private string _applyDept;
        /// <summary>
        /// 申请部门
        /// </summary>
        public string applyDept
        {
            get { return _applyDept; }
            set { _applyDept = value; }
        }
        /// <summary>
        /// 申请时间
        /// </summary>
        private string _applyTime;
        /// <summary>
        /// 申请时间
        /// </summary>
        public string applyTime
        {
            get { return _applyTime; }
            set { _applyTime = value; }
        }
        /// <summary>
        /// 物业公司
        /// </summary>
        private string _propertyPro;
        /// <summary>
        /// 物业公司
        /// </summary>
        public string propertyPro
        {
            get { return _propertyPro; }
            set { _propertyPro = value; }
        }
        /// <summary>
        /// 核算公司
        /// </summary>
        private string _busiComp;
        /// <summary>
        /// 核算公司
        /// </summary>
        public string busiComp
        {
            get { return _busiComp; }
            set { _busiComp = value; }
        }
        /// <summary>
        /// 客户编号
        /// </summary>
        private string _collNo;
        /// <summary>
        /// 客户编号
        /// </summary>
        public string collNo
        {
            get { return _collNo; }
            set { _collNo = value; }
        }
        /// <summary>
        /// 合计预收金额
        /// </summary>
        private string _paymentAmount;
        /// <summary>
        /// 合计预收金额
        /// </summary>
        public string paymentAmount
        {
            // The total is kept apart from the rows and nothing sums salesDetailArea into it. With
            // two rows whose receivableAmount values are "100" and "50", paymentAmount keeps
            // whatever was set rather than becoming "150".
            get { return _paymentAmount; }
            set { _paymentAmount = value; }
        }
        /// <summary>
        /// 已冲账金额
        /// </summary>
        private string _paidAmount;
        /// <summary>
        /// 已冲账金额
        /// </summary>
        public string paidAmount
        {
            // paidAmount is independent of paymentAmount. The class computes no outstanding
            // balance and does not check that the paid value stays within the total.
            get { return _paidAmount; }
            set { _paidAmount = value; }
        }
        /// <summary>
        /// 代收佣金合计金额
        /// </summary>
        private string _totalCommission;
        /// <summary>
        /// 代收佣金合计金额
        /// </summary>
        public string totalCommission
        {
            // totalCommission is stored as given. No row field is summed into it, so it agrees
            // with the rows only if the caller makes it agree.
            get { return _totalCommission; }
            set { _totalCommission = value; }
        }
        /// <summary>
        /// 账期
        /// </summary>
        private string _paymentPeriod;
        /// <summary>
        /// 账期
        /// </summary>
        public string paymentPeriod
        {
            // The period is a free-form string. Any layout the caller uses passes through
            // unchanged, so writer and reader must agree on one form.
            get { return _paymentPeriod; }
            set { _paymentPeriod = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _remarks;
        /// <summary>
        /// 备注
        /// </summary>
        public string remarks
        {
            get { return _remarks; }
            set { _remarks = value; }
        }
        /// <summary>
        /// Rows of the pre-receipt detail area. The setter stores the caller's list reference
        /// rather than a copy, so later Add or Remove calls through the caller's variable also
        /// change what this property returns.
        /// </summary>
        private List<SalesDetailArea> _salesDetailArea;
        public List<SalesDetailArea> salesDetailArea  //预收信息明细区
        {
            get { return _salesDetailArea; }
            set { _salesDetailArea = value; }
        }
        #endregion
        /// <summary>
        /// Typed as InvoiceDetailArea (amountIncludingTax, amountExcludingTax, invoiceQuantity),
        /// not InvoiceDetailArea2, which ECSRefund uses. A change to either row type's fields does
        /// not affect the other document.
        /// </summary>
        private List<InvoiceDetailArea> _invoiceDetailArea;
        public List<InvoiceDetailArea> invoiceDetailArea//开票信息明细区
        {
            get { return _invoiceDetailArea; }
            set { _invoiceDetailArea = value; }
        }
        /// <summary>
        /// 合同编码
        /// </summary>
        private string _contractNo;
        /// <summary>
        /// 合同编码
        /// </summary>
        public string contractNo
        {
            // contractNo is a header value declared after both row lists. Nothing here links it to
            // busiSysNo or checks its format.
            get { return _contractNo; }
            set { _contractNo = value; }
        }
    }


    /// <summary>
    /// 单据区
    /// </summary>
    public class SalesDetailArea
    {
        /// <summary>
        /// 商家
        /// </summary>
        private string _merchants;
        /// <summary>
        /// 商家
        /// </summary>
        public string merchants
        {
            // Each SalesDetailArea is one row of ECSSales.salesDetailArea. Like the header, it
            // holds only strings and has no reference back to the document that owns it.
            get { return _merchants; }
            set { _merchants = value; }
        }
        /// <summary>
        /// 收费单元
        /// </summary>
        private string _chargePro;
        /// <summary>
        /// 收费单元
        /// </summary>
        public string chargePro
        {
            get { return _chargePro; }
            set { _chargePro = value; }
        }
        /// <summary>
        /// 业务部门
        /// </summary>
        private string _busiDept;
        /// <summary>
        /// 业务部门
        /// </summary>
        public string busiDept
        {
            get { return _busiDept; }
            set { _busiDept = value; }
        }
        /// <summary>
        /// 支付方式
        /// </summary>
        private string _paymentMethod;
        /// <summary>
        /// 支付方式
        /// </summary>
        public string paymentMethod
        {
            get { return _paymentMethod; }
            set { _paymentMethod = value; }
        }
        /// <summary>
        /// 款项类型
        /// </summary>
        private string _paymentType;
        /// <summary>
        /// 款项类型
        /// </summary>
        public string paymentType
        {
            get { return _paymentType; }
            set { _paymentType = value; }
        }
        /// <summary>
        /// 应收金额
        /// </summary>
        private string _receivableAmount;
        /// <summary>
        /// 应收金额
        /// </summary>
        public string receivableAmount
        {
            get { return _receivableAmount; }
            set { _receivableAmount = value; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        private string _tariffReat;
        /// <summary>
        /// 税率
        /// </summary>
        public string tariffReat
        {
            // The tax rate is a string with no fixed format. "6%" and "0.06" are both stored
            // unchanged, so code that computes with it must parse whichever form the caller chose.
            get { return _tariffReat; }
            set { _tariffReat = value; }
        }
        /// <summary>
        /// 不含税金额
        /// </summary>
        private string _amountExcludTax;
        /// <summary>
        /// 不含税金额
        /// </summary>
        public string amountExcludTax
        {
            // receivableAmount, amountExcludTax and taxAmount are three separate strings and none
            // is derived from the others. A row of "106", "100" and "6" is consistent only because
            // the caller filled it that way; "106", "100" and "5" is stored just as readily.
            get { return _amountExcludTax; }
            set { _amountExcludTax = value; }
        }
        /// <summary>
        /// 税额
        /// </summary>
        private string _taxAmount;
        /// <summary>
        /// 税额
        /// </summary>
        public string taxAmount
        {
            get { return _taxAmount; }
            set { _taxAmount = value; }
        }
        /// <summary>
        /// 预缴增值税计算方式
        /// </summary>
        private string _taxcalculation;
        /// <summary>
        /// 预缴增值税计算方式
        /// </summary>
        public string taxcalculation
        {
            // taxcalculation is stored as given and is not checked against any list of allowed
            // values.
            get { return _taxcalculation; }
            set { _taxcalculation = value; }
        }
        /// <summary>
        /// 预收免租收入
        /// </summary>
        private string _creditIncome;
        /// <summary>
        /// 预收免租收入
        /// </summary>
        public string creditIncome
        {
            // creditIncome is another independent string amount. It is not added to or subtracted
            // from receivableAmount anywhere in this class.
            get { return _creditIncome; }
            set { _creditIncome = value; }
        }
    }
    #endregion

    #region 销售合同返回结果类型
    /// <summary>
    /// Result of a sales-document call. success is a bool and defaults to false, so a result whose
    /// success was never set reads as a failure. messageType is a separate string, and nothing
    /// keeps it in step with success: success true together with messageType "2" can be stored.
    /// </summary>
    public class ECSSalesResult
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        private string _message;
        /// <summary>
        /// 提示信息
        /// </summary>
        public string message
        {
            // message may be null when the caller never sets it, so code that displays it should
            // allow for that.
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// 提示信息类型(1正确提示，2错误提示)
        /// </summary>
        private string _messageType;
        /// <summary>
        /// 提示信息类型(1正确提示，2错误提示)
        /// </summary>
        public string messageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }
        /// <summary>
        /// 执行状态 （true成功，false失败）
        /// </summary>
        private bool _success;
        /// <summary>
        /// 执行状态 （true成功，false失败）
        /// </summary>
        public bool success
        {
            // Only this flag is typed as bool in the whole file. The status of every other class
            // here is carried in strings.
            get { return _success; }
            set { _success = value; }
        }
    }
    #endregion

    #region 销售合同应收信实
    /// <summary>
    /// Receivable document header. It repeats the title, busiSysNo, sourceSys, apply and company
    /// fields of ECSSales but has customer instead of collNo and no totals, period or invoice list.
    /// The two classes share no base type, so a field added to one is not added to the other.
    /// </summary>
    public class ECSReceivable
    {
        /// <summary>
        /// Backs title and starts as null, as in ECSSales.
        /// </summary>
        private string _title;
        /// <summary>
        /// 单据抬头
        /// </summary>
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 应收单号
        /// </summary>
        private string _busiSysNo;
        /// <summary>
        /// 应收单号
        /// </summary>
        public string busiSysNo
        {
            get { return _busiSysNo; }
            set { _busiSysNo = value; }
        }
        /// <summary>
        /// 来源系统
        /// </summary>
        private string _sourceSys;
        /// <summary>
        /// 来源系统
        /// </summary>
        public string sourceSys
        {
            get { return _sourceSys; }
            set { _sourceSys = value; }
        }
        #region 预收信息区
        /// <summary>
        /// 申请人
        /// </summary>
        private string _applyName;
        /// <summary>
        /// 申请人
        /// </summary>
        public string applyName
        {
            get { return _applyName; }
            set { _applyName = value; }
        }
        /// <summary>
        /// 申请部门
        /// </summary>
        private string _applyDept;
        /// <summary>
        /// 申请部门
        /// </summary>
        public string applyDept
        {
            get { return _applyDept; }
            set { _applyDept = value; }
        }
        /// <summary>
        /// 申请时间
        /// </summary>
        private string _applyTime;
        /// <summary>
        /// 申请时间
        /// </summary>
        public string applyTime
        {
            get { return _applyTime; }
            set { _applyTime = value; }
        }
        /// <summary>
        /// 物业公司
        /// </summary>
        private string _propertyPro;
        /// <summary>
        /// 物业公司
        /// </summary>
        public string propertyPro
        {
            get { return _propertyPro; }
            set { _propertyPro = value; }
        }
        /// <summary>
        /// 核算公司
        /// </summary>
        private string _busiComp;
        /// <summary>
        /// 核算公司
        /// </summary>
        public string busiComp
        {
            get { return _busiComp; }
            set { _busiComp = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        private string _customer;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string customer
        {
            // customer holds a name string, unlike ECSSales.collNo. Nothing here maps one to the
            // other.
            get { return _customer; }
            set { _customer = value; }
        }
       
        /// <summary>
        /// 备注
        /// </summary>
        private string _remarks;
        /// <summary>
        /// 备注
        /// </summary>
        public string remarks
        {
            // remarks is free text with no length limit in this class.
            get { return _remarks; }
            set { _remarks = value; }

        }
        #endregion
        /// <summary>
        /// Rows of IncomeDetailArea. The list starts null and the setter keeps the caller's
        /// reference, the same as the lists on ECSSales. It is declared outside the header region,
        /// which has no effect on behaviour.
        /// </summary>
        private List<IncomeDetailArea> _incomeDetailArea;
        public List<IncomeDetailArea> incomeDetailArea  //预收信息明细区
        {
            get { return _incomeDetailArea; }
            set { _incomeDetailArea = value; }
        }


    }

    /// <summary>
    /// 单据区
    /// </summary>
    public class IncomeDetailArea
    {
        /// <summary>
        /// 应收类型
        /// </summary>
        private string _incomeType;
        /// <summary>
        /// 应收类型
        /// </summary>
        public string incomeType
        {
            // One row of ECSReceivable.incomeDetailArea. incomeType and receivableType are two
            // separate strings, and neither is checked against allowed values or against the
            // other.
            get { return _incomeType; }
            set { _incomeType = value; }
        }
        /// <summary>
        /// 收费单元
        /// </summary>
        private string _chargePro;
        /// <summary>
        /// 收费单元
        /// </summary>
        public string chargePro
        {
            get { return _chargePro; }
            set { _chargePro = value; }
        }
        /// <summary>
        /// 业务部门
        /// </summary>
        private string _busiDept;
        /// <summary>
        /// 业务部门
        /// </summary>
        public string busiDept
        {
            get { return _busiDept; }
            set { _busiDept = value; }
        }
        /// <summary>
        /// 应收金额
        /// </summary>
        private string _receivableAmount;
        /// <summary>
        /// 应收金额
        /// </summary>
        public string receivableAmount
        {
            get { return _receivableAmount; }
            set { _receivableAmount = value; }
        }
        /// <summary>
        /// 税率
        /// </summary>
        private string _tariffReat;
        /// <summary>
        /// 税率
        /// </summary>
        public string tariffReat
        {
            // The rate is a free-form string here too, so a row from this class and one from
            // SalesDetailArea can use different forms unless callers agree.
            get { return _tariffReat; }
            set { _tariffReat = value; }
        }
        /// <summary>
        /// 不含税金额
        /// </summary>
        private string _amountExcludTax;
        /// <summary>
        /// 不含税金额
        /// </summary>
        public string amountExcludTax
        {
            // For a receivable row, amountExcludTax "200" plus taxAmount "12" gives
            // receivableAmount "212" only if the caller fills it that way. The class computes
            // nothing.
            get { return _amountExcludTax; }
            set { _amountExcludTax = value; }
        }
        /// <summary>
        /// 税额
        /// </summary>
        private string _taxAmount;
        /// <summary>
        /// 税额
        /// </summary>
        public string taxAmount
        {
            get { return _taxAmount; }
            set { _taxAmount = value; }
        }
        /// <summary>
        /// 应收款类型
        /// </summary>
        private string _receivableType;
        /// <summary>
        /// 应收款类型
        /// </summary>
        public string receivableType
        {
            // receivableType is the last row field. Adding a field after it changes no existing
            // behaviour, because every property is independent.
            get { return _receivableType; }
            set { _receivableType = value; }
        }
    }
    #endregion

    #region "租户退款单"

    /// <summary>
    /// Tenant refund document. Unlike the other two documents it has fileNo and docId and five row
    /// lists, each null until assigned. Its invoiceDetailArea property has the same name as the one
    /// on ECSSales but holds InvoiceDetailArea2 rows, which have different fields.
    /// </summary>
    public class ECSRefund
    {
        #region 单据头部
        /// <summary>
        /// The header fields in this class carry no XML summaries, but their backing fields work
        /// like those in ECSSales: each is null until set.
        /// </summary>
        private string _title;
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        private string _busiSysNo;
        public string busiSysNo
        {
            get { return _busiSysNo; }
            set { _busiSysNo = value; }
        }
        private string _sourceSys;
        public string sourceSys
        {
            get { return _sourceSys; }
            set { _sourceSys = value; }
        }
        private string _applyName;
        public string applyName
        {
            get { return _applyName; }
            set { _applyName = value; }
        }
        private string _applyDept;
        public string applyDept
        {
            get { return _applyDept; }
            set { _applyDept = value; }
        }
        private string _applyTime;
        public string applyTime
        {
            get { return _applyTime; }
            set { _applyTime = value; }
        }
        private string _propertyPro;
        public string propertyPro
        {
            get { return _propertyPro; }
            set { _propertyPro = value; }
        }
        private string _busiComp;
        public string busiComp
        {
            get { return _busiComp; }
            set { _busiComp = value; }
        }
        /// <summary>
        /// refundAmount is a header total. It is not computed from refundInformArea rows, so a
        /// refund with rows of "300" and "200" keeps whatever total the caller set, not necessarily
        /// "500".
        /// </summary>
        private string _refundAmount;
        public string refundAmount
        {
            get { return _refundAmount; }
            set { _refundAmount = value; }
        }
        private string _paymentPeriod;
        public string paymentPeriod
        {
            get { return _paymentPeriod; }
            set { _paymentPeriod = value; }
        }
        private string _remarks;
        public string remarks
        {
            get { return _remarks; }
            set { _remarks = value; }
        }
        /// <summary>
        /// fileNo is stored as an opaque string. Nothing checks that it refers to anything.
        /// </summary>
        private string _fileNo;
        public string fileNo
        {
            get { return _fileNo; }
            set { _fileNo = value; }
        }
        /// <summary>
        /// docId is independent of fileNo and busiSysNo; the class keeps no relation among the
        /// three.
        /// </summary>
        private string _docId;
        public string docId
        {
            get { return _docId; }
            set { _docId = value; }
        }
        #endregion
        #region 单据明细区
        /// <summary>
        /// Refund rows. Each of the five lists in this region is stored by reference and may be
        /// left null independently, so code that reads one must check it even when another is
        /// filled.
        /// </summary>
        private List<RefundInformArea> _refundInformArea;   //退款信息明细区
        public List<RefundInformArea> refundInformArea
        {
            get { return _refundInformArea; }
            set { _refundInformArea = value; }
        }

        /// <summary>
        /// Typed as InvoiceDetailArea2, not InvoiceDetailArea, so invoice rows cannot be moved
        /// between ECSSales and ECSRefund without mapping each field.
        /// </summary>
        private List<InvoiceDetailArea2> _invoiceDetailArea;       //开票信息明细区
        public List<InvoiceDetailArea2> invoiceDetailArea
        {
            get { return _invoiceDetailArea; }
            set { _invoiceDetailArea = value; }
        }
        /// <summary>
        /// payArea rows describe payment entries. Their paymentAmount values are not summed into
        /// refundAmount.
        /// </summary>
        private List<PayArea> _payArea;       //付款信息明细区
        public List<PayArea> payArea
        {
            get { return _payArea; }
            set { _payArea = value; }
        }
        /// <summary>
        /// Deduction rows are kept apart from refundInformArea. Nothing pairs a deduction row with
        /// a refund row.
        /// </summary>
        private List<DeductionArea> _deductionArea;      //抵扣信息明细区
        public List<DeductionArea> deductionArea
        {
            get { return _deductionArea; }
            set { _deductionArea = value; }
        }
        /// <summary>
        /// Payee details. The property is a list, so more than one payee row can be stored; the
        /// class does not limit the count.
        /// </summary>
        private List<CollectionArea> _collectionArea;    //收款信息明细区
        public List<CollectionArea> collectionArea
        {
            get { return _collectionArea; }
            set { _collectionArea = value; }
        }
        #endregion
    }
    /// <summary>
    /// 单据区
    /// </summary>
    public class RefundInformArea
    {
        /// <summary>
        /// One refund row, holding only strings and no reference back to the owning ECSRefund.
        /// </summary>
        private string _merchants;
        public string merchants
        {
            get { return _merchants; }
            set { _merchants = value; }
        }
        private string _chargePro;
        public string chargePro
        {
            get { return _chargePro; }
            set { _chargePro = value; }
        }
        private string _refundAmount;
        public string refundAmount
        {
            get { return _refundAmount; }
            set { _refundAmount = value; }
        }
        /// <summary>
        /// refundAmount, actualRefundAmount and offsetAmount are independent strings. A refund of
        /// "1000" with offset "200" and actual refund "800" holds together only because the caller
        /// set all three; nothing subtracts one from another.
        /// </summary>
        private string _actualRefundAmount;
        public string actualRefundAmount
        {
            get { return _actualRefundAmount; }
            set { _actualRefundAmount = value; }
        }
        private string _offsetAmount;
        public string offsetAmount
        {
            get { return _offsetAmount; }
            set { _offsetAmount = value; }
        }
        private string _tariffReat;
        public string tariffReat
        {
            get { return _tariffReat; }
            set { _tariffReat = value; }
        }
        private string _amountExcludTax;
        public string amountExcludTax
        {
            get { return _amountExcludTax; }
            set { _amountExcludTax = value; }
        }
        private string _taxAmount;
        public string taxAmount
        {
            get { return _taxAmount; }
            set { _taxAmount = value; }
        }
        /// <summary>
        /// taxcalculation repeats the name used on SalesDetailArea but lives in a separate class,
        /// so the two can hold different forms of value.
        /// </summary>
        private string _taxcalculation;
        public string taxcalculation
        {
            get { return _taxcalculation; }
            set { _taxcalculation = value; }
        }
        private string _paymentType;
        public string paymentType
        {
            get { return _paymentType; }
            set { _paymentType = value; }
        }
        /// <summary>
        /// originalBillNo is stored as given. The class does not look it up or check that it
        /// matches any busiSysNo.
        /// </summary>
        private string _originalBillNo;
        public string originalBillNo
        {
            get { return _originalBillNo; }
            set { _originalBillNo = value; }
        }
    }
    /// <summary>
    /// 单据区
    /// </summary>
    public class InvoiceDetailArea
    {
        /// <summary>
        /// Invoice row used only by ECSSales.invoiceDetailArea. Its amount names
        /// (amountIncludingTax, amountExcludingTax) differ from those on InvoiceDetailArea2, so
        /// code that reads rows by property name must use this class's spelling.
        /// </summary>
        private string _invoiceType;
        public string invoiceType
        {
            get { return _invoiceType; }
            set { _invoiceType = value; }
        }
        private string _amountIncludingTax;
        public string amountIncludingTax
        {
            get { return _amountIncludingTax; }
            set { _amountIncludingTax = value; }
        }
        private string _amountExcludingTax;
        public string amountExcludingTax
        {
            get { return _amountExcludingTax; }
            set { _amountExcludingTax = value; }
        }
        private string _taxAmount;
        public string taxAmount
        {
            get { return _taxAmount; }
            set { _taxAmount = value; }
        }
        /// <summary>
        /// invoiceQuantity is a string like the amounts, so a count such as "3" is neither parsed
        /// nor checked to be positive.
        /// </summary>
        private string _invoiceQuantity;
        public string invoiceQuantity
        {
            get { return _invoiceQuantity; }
            set { _invoiceQuantity = value; }
        }
    }
    /// <summary>
    /// 单据区
    /// </summary>
    public class PayArea
    {
        /// <summary>
        /// paymentType, suPaymentmethod and paymentMethod are three separate strings with no check
        /// between them.
        /// </summary>
        private string _paymentType;
        public string paymentType
        {
            get { return _paymentType; }
            set { _paymentType = value; }
        }
        private string _suPaymentmethod;
        public string suPaymentmethod
        {
            get { return _suPaymentmethod; }
            set { _suPaymentmethod = value; }
        }
        private string _paymentMethod;
        public string paymentMethod
        {
            get { return _paymentMethod; }
            set { _paymentMethod = value; }
        }
        /// <summary>
        /// paymentAmount here belongs to a PayArea row and is distinct from ECSSales.paymentAmount,
        /// which is a header total. The two share a name but not a class.
        /// </summary>
        private string _paymentAmount;
        public string paymentAmount
        {
            get { return _paymentAmount; }
            set { _paymentAmount = value; }
        }
    }
    /// <summary>
    /// Payee bank details for a refund. Account and bank numbers are strings, so leading zeros and
    /// separators are kept exactly as given.
    /// </summary>
    public class CollectionArea
    {
        private string _payee;
        public string payee
        {
            get { return _payee; }
            set { _payee = value; }
        }
        private string _payeeBank;
        public string payeeBank
        {
            get { return _payeeBank; }
            set { _payeeBank = value; }
        }
        private string _payeeAccount;
        public string payeeAccount
        {
            get { return _payeeAccount; }
            set { _payeeAccount = value; }
        }
        /// <summary>
        /// payeeBankNumber is independent of payeeBank. Nothing checks that the number matches the
        /// bank name.
        /// </summary>
        private string _payeeBankNumber;
        public string payeeBankNumber
        {
            get { return _payeeBankNumber; }
            set { _payeeBankNumber = value; }
        }
    }
    /// <summary>
    /// Deduction rows repeat merchants, chargePro and offsetAmount from RefundInformArea. Nothing
    /// ties a deduction row to a refund row, so matching them by merchant and charge unit is left
    /// to the caller.
    /// </summary>
    public class DeductionArea
    {
        private string _merchants;
        public string merchants
        {
            get { return _merchants; }
            set { _merchants = value; }
        }
        private string _chargePro;
        public string chargePro
        {
            get { return _chargePro; }
            set { _chargePro = value; }
        }
        private string _offsetAmount;
        public string offsetAmount
        {
            get { return _offsetAmount; }
            set { _offsetAmount = value; }
        }
    }

    /// <summary>
    /// Invoice row used only by ECSRefund.invoiceDetailArea. It uses includeTaxAmount and
    /// amountExcludTax where InvoiceDetailArea uses amountIncludingTax and amountExcludingTax, so
    /// code that reads or writes rows by property name must use the spelling of the class it
    /// targets.
    /// </summary>
    public class InvoiceDetailArea2
    {
        private string _invoiceNumber;
        public string invoiceNumber
        {
            get { return _invoiceNumber; }
            set { _invoiceNumber = value; }
        }
        private string _invoiceCode;
        public string invoiceCode
        {
            get { return _invoiceCode; }
            set { _invoiceCode = value; }
        }
        private string _invoiceType;
        public string invoiceType
        {
            get { return _invoiceType; }
            set { _invoiceType = value; }
        }
        private string _invoiceItem;
        public string invoiceItem
        {
            get { return _invoiceItem; }
            set { _invoiceItem = value; }
        }
        /// <summary>
        /// includeTaxAmount, amountExcludTax and taxAmount are not derived from one another. For
        /// example, "113", "100" and "13" agree only because the caller set them so.
        /// </summary>
        private string _includeTaxAmount;
        public string includeTaxAmount
        {
            get { return _includeTaxAmount; }
            set { _includeTaxAmount = value; }
        }
        private string _amountExcludTax;
        public string amountExcludTax
        {
            get { return _amountExcludTax; }
            set { _amountExcludTax = value; }
        }
        private string _taxAmount;
        public string taxAmount
        {
            get { return _taxAmount; }
            set { _taxAmount = value; }
        }
    }
    #endregion
}
