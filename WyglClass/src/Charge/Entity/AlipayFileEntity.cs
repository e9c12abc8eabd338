/*
 * Data holders for a payment reconciliation file. AlipayFileEntity carries the total amount and
 * payment count together with a list of PayDetailEntity lines. Each line keeps house, customer,
 * bill numbers, dates, amount, currency and contract number as strings. Nothing here fills the
 * objects or checks that the totals agree with the lines.
 */
using System.Collections.Generic;
using BelleRia.Base;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Every property is a plain string, including the dates and the payment amount, so any parsing
    /// or arithmetic is left to callers.
    /// </summary>
    public class PayDetailEntity
    {
        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _HouseName; public string HouseName { get { return _HouseName; } set { _HouseName = value; } }

        /// <summary>
        /// 业主姓名
        /// </summary>
        private string _CustomerName; public string CustomerName { get { return _CustomerName; } set { _CustomerName = value; } }

        /// <summary>
        /// 支付宝账单号码
        /// </summary>
        private string _BillNo; public string BillNo { get { return _BillNo; } set { _BillNo = value; } }

        /// <summary>
        /// 银行账单N号
        /// </summary>
        private string _BankBillNo; public string BankBillNo { get { return _BankBillNo; } set { _BankBillNo = value; } }

        /// <summary>
        /// 账单日期
        /// </summary>
        private string _BillDate; public string BillDate { get { return _BillDate; } set { _BillDate = value; } }

        /// <summary>
        /// 支付日期
        /// </summary>
        private string _PayDate; public string PayDate { get { return _PayDate; } set { _PayDate = value; } }

        /// <summary>
        /// 支付金额（元）
        /// </summary>
        private string _PayAmount; public string PayAmount { get { return _PayAmount; } set { _PayAmount = value; } }

        /// <summary>
        /// 支付金额币种
        /// </summary>
        private string _Currency; public string Currency { get { return _Currency; } set { _Currency = value; } }

        /// <summary>
        /// 合同编号——此项由其他部门给予桥梁
        /// </summary>
        private string _ContractNo; public string ContractNo { get { return _ContractNo; } set { _ContractNo = value; } }     
    }

    /// <summary>
    /// 支付宝对账excel文件实体
    /// </summary>
    public class AlipayFileEntity
    {
        /// <summary>
        /// 支付总金额
        /// </summary>
        private decimal _TotalPayAmount; public decimal TotalPayAmount { get { return _TotalPayAmount; } set { _TotalPayAmount = value; } }

        /// <summary>
        /// 支付总笔数
        /// </summary>
        private int _TotalPayCount; public int TotalPayCount { get { return _TotalPayCount; } set { _TotalPayCount = value; } }

        /// <summary>
        /// No constructor assigns this list, so PayDetailLs is null until a caller sets it, and
        /// adding lines before that throws.
        /// </summary>
        private List<PayDetailEntity> _PayDetailLs; public List<PayDetailEntity> PayDetailLs { get { return _PayDetailLs; } set { _PayDetailLs = value; } }

    }
}
