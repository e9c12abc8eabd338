/*
 * Holds a charge summary for one customer as two decimal amounts keyed by CustomerID. Decimal
 * keeps money values exact. Nothing relates ShouldPay to AllBalance, so any comparison between
 * them is left to callers.
 */
using System.Web;
using System.Xml.Serialization;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class CustomerChargeEntity : NSEntityBase
    {
        private long _CustomerID;

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private decimal _ShouldPay;

        public decimal ShouldPay
        {
            get { return _ShouldPay; }
            set { _ShouldPay = value; }
        }

        private decimal _AllBalance;

        public decimal AllBalance
        {
            get { return _AllBalance; }
            set { _AllBalance = value; }
        }



    }
}
