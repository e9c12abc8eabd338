/*
 * Wraps a single list of NCCvoucher under voucher, and it stays null until assigned.
 */
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 传入参数体
    /// </summary>
    public class VoucherNCCSendModel
    {
        private List<NCCvoucher> _voucher;

        public List<NCCvoucher> voucher { get => _voucher; set => _voucher = value; }
    }
}
