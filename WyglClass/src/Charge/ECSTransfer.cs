/*
 * Plain data holders with no logic: ECSTransfer carries a request's header fields plus two lists
 * of row objects, TransferArea describes one such row, and RetU8Json carries a status, data and
 * error pair.
 */
namespace WyglClass.Charge
{
    public class ECSTransfer
    {
        public string title { get; set; }
        public string busiSysNo { get; set; }
        public string applyName { get; set; }
        public string applyDept { get; set; }
        public string applyTime { get; set; }
        public string propertyPro { get; set; }
        public string busiComp { get; set; }
        /// <summary>
        /// Amounts are strings here, so nothing checks their format or sums them.
        /// </summary>
        public string refundAmount { get; set; }
        public string remarks { get; set; }


        /// <summary>
        /// Neither list is created by this class, so both stay null until assigned.
        /// </summary>
        public System.Collections.Generic.List<TransferArea> transferArea { get; set; }
        public System.Collections.Generic.List<InvoiceDetailArea2> invoiceDetailArea { get; set; }

    }


    public class TransferArea
    {
        public string merchants { get; set; }
        public string depositOrnot { get; set; }
        public string chargePro { get; set; }
        public string paymentType { get; set; }
        public string refundAmount { get; set; }
        public string taxcalculation { get; set; }
        public string tariffReat { get; set; }
        public string amountExcludTax { get; set; }
        public string taxAmount { get; set; }
        /// <summary>
        /// Links the row to an earlier bill by its number.
        /// </summary>
        public string originalBillNo { get; set; }
    }

    public class RetU8Json
    {
        /// <summary>
        /// The status value is stored as given, with no fixed set of values.
        /// </summary>
        public string status { get; set; }
        public string data { get; set; }
        public string errorcode { get; set; }
        public string errormsg { get; set; }
    }
}
