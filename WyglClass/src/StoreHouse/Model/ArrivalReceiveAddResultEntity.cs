//------------------------------------------------
//功能说明：收货对象填加结果对象
//------------------------------------------------
using System;
using BelleRia.Base;
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Does not derive from NSEntityBase, so it has no inherited ID. It pairs an arrival bill ID
    /// and an attachment ID with the time and ReturnCode of an add operation.
    /// </summary>
    public class ArrivalReceiveAddResultEntity
    {
        //来货单Id
        long _ArrivalBillID;
        //附件明细Id
        long _FileID;
        //操作时间
        DateTime _OpDateTime;
        //结果
        ReturnCode _Result;
        //来货单Id
        public long ArrivalBillID
        {
            get { return _ArrivalBillID; }
            set { _ArrivalBillID = value; }
        }
        //附件明细Id
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        //操作时间
        public DateTime OpDateTime
        {
            // Returns DateTime.MinValue if never assigned.
            get { return _OpDateTime; }
            set { _OpDateTime = value; }
        }
        //结果
        public ReturnCode Result
        {
            // Holds the ReturnCode as given; nothing here sets it from the other fields.
            get { return _Result; }
            set { _Result = value; }
        }
    }
}
