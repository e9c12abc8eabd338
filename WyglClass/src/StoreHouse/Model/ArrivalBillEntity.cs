/*
 * Holds the header of an arrival bill: its number, the purchase order it came from, the receiving
 * warehouse, the arrival and check dates, the receiver, the supplier and a check state. Besides a
 * read-only text form of the check state, the only behaviour is DetailList. On first read it fills
 * itself by querying ArrivalBillDetail with the ID inherited from NSEntityBase, so that ID has to
 * be set before the list is first read.
 */
using System;
using System.Collections.Generic;
//**********************************************************************
//文件说明：来货单
//**********************************************************************
using BelleRia.Base;

namespace WyglClass.StoreHouse.Model
{
    public class ArrivalBillEntity : NSEntityBase
    {
        private List<ArrivalBillDetailEntity> _detailList;
        private string _BillNo;
        private long _MaterialBuyBillID;
        private string _MaterialBuyBillNo;
        private long _StoreHouseID;
        private string _StoreHouseName;
        /// <summary>
        /// Both dates default to DateTime.MinValue, so a bill whose check date was never set
        /// returns that value.
        /// </summary>
        private DateTime _MaterialArrivalDate;
        private DateTime _MaterialCheckDate;
        private long _ReceiveUserID;
        private string _ReceiveUserName;
        private long _PurveyID;
        private string _PurveyName;
        private int _CheckState;

        //********器物分隔线
        //单据编号
        public string BillNo
        {
            set { _BillNo = value; }
            get { return _BillNo; }
        }
        //原采购单ID
        public long MaterialBuyBillID
        {
            set { _MaterialBuyBillID = value; }
            get { return _MaterialBuyBillID; }
        }
        //原采购单编号
        public string MaterialBuyBillNo
        {
            set { _MaterialBuyBillNo = value; }
            get { return _MaterialBuyBillNo; }
        }
        //到货仓库ID
        public long StoreHouseID
        {
            set { _StoreHouseID = value; }
            get { return _StoreHouseID; }
        }
        //到货仓库名称
        public string StoreHouseName
        {
            set { _StoreHouseName = value; }
            get { return _StoreHouseName; }
        }
        //到货日期
        public DateTime MaterialArrivalDate
        {
            set { _MaterialArrivalDate = value; }
            get { return _MaterialArrivalDate; }
        }
        //验收日期
        public DateTime MaterialCheckDate
        {
            set { _MaterialCheckDate = value; }
            get { return _MaterialCheckDate; }
        }
        //收货人ID
        public long ReceiveUserID
        {
            set { _ReceiveUserID = value; }
            get { return _ReceiveUserID; }
        }
        //收货人名称
        public string ReceiveUserName
        {
            set { _ReceiveUserName = value; }
            get { return _ReceiveUserName; }
        }
        //供应商ID
        public long PurveyID
        {
            set { _PurveyID = value; }
            get { return _PurveyID; }
        }
        //供应商名称
        public string PurveyName
        {
            set { _PurveyName = value; }
            get { return _PurveyName; }
        }
        //验收状态
        public int CheckState
        {
            set { _CheckState = value; }
            get { return _CheckState; }
        }
        //验收状态（文字说明）
        public string CheckStateName
        {
            // Only 0 maps to the not-checked text. Any other value, such as 1 or -1, gives the
            // checked text.
            get { return (_CheckState == 0 ? "未验收" : "已验收"); }
        }
        /// <summary>
        /// 明细列表
        /// </summary>
        public List<ArrivalBillDetailEntity> DetailList
        {
            get 
            {
                // The query runs only while the cached list is null. Assigning a list skips the
                // query, assigning null makes the next read query again, and a null query result
                // is queried again on every read.
                if (_detailList == null)
                {
                    // Uses base.ID as it is at the first read. Changing ID afterwards does not
                    // refresh a list that is already loaded.
                    _detailList = new ArrivalBillDetail().QueryByArrivalBillID(base.ID);
                }
                return _detailList;

            }
            set
            {
                _detailList = value;
            }
        }
    }
}
