/*
 * Records one received material line as plain get/set values on NSEntityBase: the receive record,
 * arrival bill and bill line it belongs to, the material, and the quantity received.
 */
using BelleRia.Base;
//***********************************************************
//功能说明：收货对象的明细对象
//***********************************************************
namespace WyglClass.StoreHouse.Model
{
    public class ArrivalReceiveDetailEntity : NSEntityBase
    {
        //收货Id
        long _ReceiveID;
        //来货单Id
        long _ArrivalBillID;
        //明细ID
        long _BillDetailID;
        //物资ID
        long _MaterialID;
        //物资数量
        int _MaterialReceiveCount;
        //***************器物分割线
        //收货Id
        public long ReceiveID
        {
            get { return _ReceiveID; }
            set { _ReceiveID = value; }
        }
        //来货单Id
        public long ArrivalBillID
        {
            get { return _ArrivalBillID; }
            set { _ArrivalBillID = value; }
        }
        //明细ID
        public long BillDetailID
        {
            get { return _BillDetailID; }
            set { _BillDetailID = value; }
        }
        //物资ID
        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        //物资数量
        public int MaterialReceiveCount
        {
            // The count is int, unlike the decimal counts on ArrivalBillDetailEntity, so it cannot
            // hold a fractional quantity. Nothing checks it against the bill line's arrival count.
            get { return _MaterialReceiveCount; }
            set { _MaterialReceiveCount = value; }
        }
    }
}
