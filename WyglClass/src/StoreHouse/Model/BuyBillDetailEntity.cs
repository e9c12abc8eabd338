/*
 * Holds one line of a purchase bill: the bill, requisition and requisition-line IDs it ties to,
 * the material, prices, quantities, delivery date and a count already taken into arrival bills.
 * Most properties pass straight through to their fields. BuyTotalMoney alone derives a value, from
 * the stored total and the purchase price and quantity.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouse.Model
{
    public class BuyBillDetailEntity : NSEntityBase
    {
        /// <summary>
        /// 采购单Id
        /// </summary>
        private Int64 _MaterialBuyBillID;

        public Int64 MaterialBuyBillID
        {
            get { return _MaterialBuyBillID; }
            set { _MaterialBuyBillID = value; }
        }
        /// <summary>
        /// 请购单ID
        /// </summary>
        private Int64 _MaterialApplyBuyBillID;

        public Int64 MaterialApplyBuyBillID
        {
            get { return _MaterialApplyBuyBillID; }
            set { _MaterialApplyBuyBillID = value; }
        }
        /// <summary>
        /// 请购单明细ID
        /// </summary>
        private Int64 _MaterialApplyBuyBillDetailID;

        public Int64 MaterialApplyBuyBillDetailID
        {
            get { return _MaterialApplyBuyBillDetailID; }
            set { _MaterialApplyBuyBillDetailID = value; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        private Int64 _MaterialID;

        public Int64 MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        /// <summary>
        /// 物料实体
        /// </summary>
        private MaterialEntity _Material;

        /// <summary>
        /// Setting this does not change MaterialID, and setting MaterialID does not clear or reload
        /// it, so keep the two consistent whenever either is changed.
        /// </summary>
        public MaterialEntity Material
        {
            get { return _Material; }
            set { _Material = value; }
        }
        /// <summary>
        /// 采购价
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
        /// 总价
        /// </summary>
        private decimal _TotalBuyMoney;

        public decimal TotalBuyMoney
        {
            get { return _TotalBuyMoney; }
            set { _TotalBuyMoney = value; }
        }
        /// <summary>
        /// 采购单价
        /// </summary>
        private decimal _ApplyBuyPrice;

        public decimal ApplyBuyPrice
        {
            get { return _ApplyBuyPrice; }
            set { _ApplyBuyPrice = value; }
        }
        /// <summary>
        /// 采购数量
        /// </summary>
        private decimal _ApplyBuyMount;

        public decimal ApplyBuyMount
        {
            get { return _ApplyBuyMount; }
            set { _ApplyBuyMount = value; }
        }

        /// <summary>
        /// Read-only. A stored TotalBuyMoney above zero wins; zero or a negative value falls back
        /// to BuyPrice times BuyMount rounded to two places, and ApplyBuyPrice and ApplyBuyMount
        /// are never used. With a stored total of 0 and a quantity of 1, a price of 3.335 gives
        /// 3.34 under Math.Round's default to-even rounding, while 2.125 gives 2.12.
        /// </summary>
        public decimal BuyTotalMoney
        {
            get
            {
                if (_TotalBuyMoney > 0) return _TotalBuyMoney;
                else return Math.Round(_BuyPrice * _BuyMount, 2);
            }
        }

        /// <summary>
        /// 材料计划到场时间
        /// </summary>
        private DateTime _MaterialDeliveryDate;

        /// <summary>
        /// Like every DateTime field here, it reads as DateTime.MinValue when never set.
        /// </summary>
        public DateTime MaterialDeliveryDate
        {
            get { return _MaterialDeliveryDate; }
            set { _MaterialDeliveryDate = value; }
        }
        /// <summary>
        /// 请购单实体
        /// </summary>
        private ApplyBuyBillEntity _ApplyBuyBill;

        public ApplyBuyBillEntity ApplyBuyBill
        {
            get { return _ApplyBuyBill; }
            set { _ApplyBuyBill = value; }
        }


        /// <summary>
        /// Has no link to BuyMount in this class: it stays 0 until a caller sets it, and nothing
        /// here subtracts it from any quantity.
        /// </summary>
        decimal _CountInArrivalBill;
        /// <summary>
        /// 在已有到货验收单里面出现的数量 用来判断采购单里面可用的采购数量
        /// </summary>
        public decimal CountInArrivalBill
        {
            get { return _CountInArrivalBill; }
            set { _CountInArrivalBill = value; }
        }

    }
}
