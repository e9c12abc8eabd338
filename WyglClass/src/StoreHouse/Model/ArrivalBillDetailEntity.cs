/*
 * Stores one line of an arrival bill as plain get/set values on NSEntityBase. The line links to
 * its arrival bill, to the purchase order and the purchase order line, to the purchase requisition
 * and the requisition line, and to a material. Each link is held as a numeric ID, and the purchase
 * order line, requisition and material are also held as object references. The ID and the object
 * are stored separately, so setting an ID never loads or changes the matching object, and setting
 * the object never changes the ID. The arrival and receive quantities are decimals, and nothing
 * here relates them to each other.
 */
using BelleRia.Base;
//-----------------------------------------------------------------------------------
//-----来货单明细对象
//-----------------------------------------------------------------------------------
namespace WyglClass.StoreHouse.Model
{
    public class ArrivalBillDetailEntity : NSEntityBase
    {
        //来货单ID
        private long _MaterialArrivalBillID;
        //采购单ID
        private long _MaterialBuyBillID;
        //采购单明细ID
        private long _MaterialBuyBillDetailID;
        //采购单明细对象
        private BuyBillDetailEntity _BuyBillDetail;
        //请购单ID
        private long _MaterialApplyBuyBillID;
        //请购单对象
        private ApplyBuyBillEntity _ApplyBuyBill;
        //请购单 明细ID
        private long _MaterialApplyBuyBillDetailID;
        //物资ID
        private long _MaterialID;
        //物资对象
        private MaterialEntity _Material;
        //来货数量
        private decimal _MaterialArrivalCount;
        //收货数量
        private decimal _MaterialReceiveCount;
        //***********************器物分隔线*________________***********************
        //来货单ID
        public long MaterialArrivalBillID
        {
            // Every long ID here is 0 and every object reference is null until a caller assigns
            // it.
            get { return _MaterialArrivalBillID; }
            set { _MaterialArrivalBillID = value; }
        }
        //采购单ID
        public long MaterialBuyBillID
        {
            get { return _MaterialBuyBillID; }
            set { _MaterialBuyBillID = value; }
        }
        //采购单明细ID
        public long MaterialBuyBillDetailID
        {
            get { return _MaterialBuyBillDetailID; }
            set { _MaterialBuyBillDetailID = value; }
        }
        //采购单明细对象
        public BuyBillDetailEntity BuyBillDetail
        {
            // Returns whatever object was last assigned. It is not looked up from
            // MaterialBuyBillDetailID, so it stays null when only the ID was set.
            get { return _BuyBillDetail; }
            set { _BuyBillDetail = value; }
        }
        //请购单ID
        public long MaterialApplyBuyBillID
        {
            get { return _MaterialApplyBuyBillID; }
            set { _MaterialApplyBuyBillID = value; }
        }
        //请购单对象
        public ApplyBuyBillEntity ApplyBuyBill
        {
            get { return _ApplyBuyBill; }
            set { _ApplyBuyBill = value; }
        }
        //请购单 明细ID
        public long MaterialApplyBuyBillDetailID
        {
            get { return _MaterialApplyBuyBillDetailID; }
            set { _MaterialApplyBuyBillDetailID = value; }
        }
        //物资ID
        public long MaterialID
        {
            get
            {
                return _MaterialID;
            }
            set
            {
                _MaterialID = value;
            }
        }
        //物资对象
        public MaterialEntity Material
        {
            get
            {
                return _Material;
            }
            set
            {
                _Material = value;
            }
        }
        //来货数量
        public decimal MaterialArrivalCount
        {
            get
            {
                return _MaterialArrivalCount;
            }
            set
            {
                // Stored as given with no range check, so a negative count, or one below
                // MaterialReceiveCount, is kept unchanged.
                _MaterialArrivalCount = value;
            }
        }
        //收货数量
        public decimal MaterialReceiveCount
        {
            // This count is decimal, but ArrivalReceiveDetailEntity keeps its received count as
            // int. An explicit cast between them drops the fraction, so 2.5 becomes 2.
            get
            {
                return _MaterialReceiveCount;
            }
            set
            {
                _MaterialReceiveCount = value;
            }
        }
    }
}
