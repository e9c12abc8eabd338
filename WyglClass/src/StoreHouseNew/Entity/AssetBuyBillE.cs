/*
 * Holds the header of an asset purchase bill. AssetBuy.Save turns its properties into procedure
 * parameters.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产购置单（SH_AssetBuyBill）
    /// </summary>
    public class AssetBuyBillE : NSEntityBase
    {
        public string BillNo { get; set; }
        public string HouseId { get; set; }
        public int CheckStatus { get; set; }
        /// <summary>
        /// BuyType is text while InvoiceType is an int code.
        /// </summary>
        public string BuyType { get; set; }
        public int InvoiceType { get; set; }
        public string Invoice { get; set; }
        public string ReceiveName { get; set; }
        public string ReceiveAccount { get; set; }
        public string ReceiveContact { get; set; }
        public string ReceiveAddress { get; set; }
    }
}
