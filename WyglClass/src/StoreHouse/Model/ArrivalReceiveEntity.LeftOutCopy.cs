/*
 * Holds one arrival-acceptance record as plain fields: its bill ID, upload flag and time, state,
 * remark, attachment index string, receiving user, and a list of detail entities. Every property
 * reads and writes its backing field directly, with no checks or conversions, so any rule on the
 * values rests with whoever fills the object. The detail list is not loaded on demand; it holds
 * only what a caller assigned.
 */
using BelleRia.Base;
using System;
using System.Collections.Generic;

namespace WyglClass.StoreHouse.Model
{
    public class ArrivalReceiveEntity : NSEntityBase
    {
        /// <summary>
        /// 到货验收单ID
        /// </summary>
        private Int64 _ArrivalBillID;
        /// <summary>
        /// 到货验收单ID
        /// </summary>
        public Int64 ArrivalBillID
        {
            get { return _ArrivalBillID; }
            set { _ArrivalBillID = value; }
        }

        /// <summary>
        /// 是否已经上传
        /// </summary>
        private Int32 _IsUpload;
        /// <summary>
        /// 是否已经上传
        /// </summary>
        public Int32 IsUpload
        {
            get { return _IsUpload; }
            set { _IsUpload = value; }
        }

        /// <summary>
        /// 上传时间
        /// </summary>
        private DateTime _UploadDateTime;
        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime UploadDateTime
        {
            // A DateTime is a value type, so an entity whose upload time was never set reports
            // DateTime.MinValue rather than null.
            get { return _UploadDateTime; }
            set { _UploadDateTime = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private Int32 _ReceiveState;
        /// <summary>
        /// 状态
        /// </summary>
        public Int32 ReceiveState
        {
            get { return _ReceiveState; }
            set { _ReceiveState = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 文件信息索引附件信息  多个"|"链接
        /// </summary>
        private string _FileInfo;
        /// <summary>
        /// 文件信息索引附件信息  多个"|"链接
        /// </summary>
        public string FileInfo
        {
            get { return _FileInfo; }
            set { _FileInfo = value; }
        }

        /// <summary>
        /// 接收人
        /// </summary>
        private Int64 _ReceiveUserID;
        /// <summary>
        /// 接收人
        /// </summary>
        public Int64 ReceiveUserID
        {
            get { return _ReceiveUserID; }
            set { _ReceiveUserID = value; }
        }

        /// <summary>
        /// Starts as null, and nothing in this class creates or queries it, so readers of
        /// DetailList must handle null until a caller assigns a list.
        /// </summary>
        List<ArrivalReceiveDetailEntity> _List;

        public List<ArrivalReceiveDetailEntity> DetailList
        {
            get { return _List; }
            set { _List = value; }
        }
    }
}
