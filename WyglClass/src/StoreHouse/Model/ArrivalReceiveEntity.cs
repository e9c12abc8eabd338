/*
 * Holds one acceptance check of an arrival bill: the bill it refers to, an upload flag and its
 * time, a state, a remark, attachment text, the checking user and the received material lines. Its
 * DetailList never loads itself, unlike ArrivalBillEntity.DetailList. The list is null until a
 * caller assigns one, so code that reads it must handle null.
 */
using System;
using BelleRia.Base;
using System.Collections.Generic;
//***********************************************************
//功能说明：到货验收对象
//***********************************************************
namespace WyglClass.StoreHouse.Model
{
    public class ArrivalReceiveEntity : NSEntityBase
    {
        //来货单ID
        long _ArrivalBillID;
        //是否上传电子政务平台标识
        int _IsUpload;
        //上传时间
        DateTime _UploadDateTime;
        //到货验收状态
        int _ReceiveState;
        //备注
        string _Remark;
        //附件信息
        string _FileInfo;
        //收货人ID
        long _ReceiveUserID;
        //物资明细列表
        List<ArrivalReceiveDetailEntity> _DetailList;
        //******器物分割线
        //来货单ID
        public long ArrivalBillID
        {
            get { return _ArrivalBillID; }
            set { _ArrivalBillID = value; }
        }
        //是否上传电子政务平台标识
        public int IsUpload
        {
            // IsUpload is an int rather than a bool, so any value is stored. Nothing here ties it
            // to UploadDateTime, which stays DateTime.MinValue until set.
            get { return _IsUpload; }
            set { _IsUpload = value; }
        }
        //上传时间
        public DateTime UploadDateTime
        {
            get { return _UploadDateTime; }
            set { _UploadDateTime = value; }
        }
        //到货验收状态
        public int ReceiveState
        {
            get { return _ReceiveState; }
            set { _ReceiveState = value; }
        }
        //备注
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        //附件信息
        public string FileInfo
        {
            // FileInfo is free text; no structure is parsed or checked here.
            get { return _FileInfo; }
            set { _FileInfo = value; }
        }
        //验收人Id
        public long ReceiveUserID
        {
            get { return _ReceiveUserID; }
            set { _ReceiveUserID = value; }
        }
        //物资明细列表
        public List<ArrivalReceiveDetailEntity> DetailList
        {
            get { return _DetailList; }
            set { _DetailList = value; }
        }
    }
}
