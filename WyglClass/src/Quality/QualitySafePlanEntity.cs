/*
 * Stores the data of one scheduled sending plan as a plain object: message text, send time, job
 * status, start and end dates, frequency, recipient ID text, and creation and update audit values.
 * Each field is reached through a matching get/set property, and either constructor may be used to
 * fill it.
 */
using System;

namespace WyglClass.Quality
{
    /// <summary>
    /// 定时短信发送计划
    /// (C程序自动生成于 2017/3/12.)
    /// </summary>
    public class QualitySafePlanEntity
    {
        #region 字段
        private long _ID;
        private string _MessageContent;
        private System.DateTime _RegularSendTime;
        private int _RegularJobStatus;
        private long _CreateUserID;
        private string _CreateUserName;
        private System.DateTime _CreateDate;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private int _Frequency;
        /// <summary>
        /// Recipient IDs are kept as one string; this class does no splitting or checking of its
        /// content.
        /// </summary>
        private string _SendUserIDs;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        #endregion
        #region 构造函数
        /// <summary>
        /// Leaves every DateTime field at DateTime.MinValue, number fields at 0 and string fields
        /// null until the properties are set.
        /// </summary>
        public QualitySafePlanEntity()
        {
        }
        /// <summary>
        /// sendUserIDs is the last parameter although its field sits after _Frequency, so
        /// positional callers have to pass it after updateDate.
        /// </summary>
        public QualitySafePlanEntity(long iD, string messageContent, DateTime regularSendTime, int regularJobStatus, long createUserID, string createUserName, DateTime createDate, DateTime startDate, DateTime endDate, int frequency, long updateUserID, string updateUserName, DateTime updateDate,string sendUserIDs)
        {
            _ID = iD;
            _MessageContent = messageContent;
            _RegularSendTime = regularSendTime;
            _RegularJobStatus = regularJobStatus;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _StartDate = startDate;
            _EndDate = endDate;
            _Frequency = frequency;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _SendUserIDs = sendUserIDs;
            _UpdateDate = updateDate;
        }
        #endregion
        #region 属性
        /// <summary>
        /// Properties read and write the backing fields directly, so any value is accepted,
        /// including null strings or an EndDate before StartDate.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string MessageContent
        {
            get { return _MessageContent; }
            set { _MessageContent = value; }
        }

        public DateTime RegularSendTime
        {
            get { return _RegularSendTime; }
            set { _RegularSendTime = value; }
        }

        public int RegularJobStatus
        {
            get { return _RegularJobStatus; }
            set { _RegularJobStatus = value; }
        }

        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        public int Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        public string SendUserIDs
        {
            get { return _SendUserIDs; }
            set { _SendUserIDs = value; }
        }
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        #endregion
    }
}
