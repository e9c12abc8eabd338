/*
 * Holds one schedule record as properties backed by private fields, with no logic beyond get and
 * set. The parameterless constructor leaves every field at its type default. The full constructor
 * fills every field except HouseName and InspectByOrderID, which callers set through their
 * properties. The user-name and house-name fields are plain strings and are never looked up by
 * this class.
 */
using System;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 表Wygl_Tenement_ParkingSchedule的实体类
    /// </summary>
    public class ParkingScheduleEntity
    {
        /// <summary>
        /// Leaves strings null, numbers 0 and DateTime fields at DateTime.MinValue until the
        /// properties are set, so code that maps partial rows can fill only what it has.
        /// </summary>
        public ParkingScheduleEntity()
        {
        }

        /// <summary>
        /// Assigns nineteen fields in parameter order. HouseName and InspectByOrderID are not
        /// parameters and keep their defaults, null and 0.
        /// </summary>
        public ParkingScheduleEntity(long iD, string scheduleName, int scheduleYear, DateTime scheduleDate, long scheduleUserID, string scheduleUserName, long houseID, Decimal finishRate, byte isAudit, long auditUserID, string auditUserName, DateTime auditDate, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            this._ID = iD;
            this._ScheduleName = scheduleName;
            this._ScheduleYear = scheduleYear;
            this._ScheduleDate = scheduleDate;
            this._ScheduleUserID = scheduleUserID;
            this._ScheduleUserName = scheduleUserName;
            this._HouseID = houseID;
            // finishRate is stored unchanged; no range is checked here.
            this._FinishRate = finishRate;
            this._IsAudit = isAudit;
            this._AuditUserID = auditUserID;
            this._AuditUserName = auditUserName;
            this._AuditDate = auditDate;
            this._Remark = remark;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }

        /// <summary>
        /// 项目
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// Neither constructor sets this field, so it stays null until assigned.
        /// </summary>
        private string _HouseName;

        /// <summary>
        /// 排序
        /// </summary>
        public int InspectByOrderID
        {
            get { return _InspectByOrderID; }
            set { _InspectByOrderID = value; }
        }
        /// <summary>
        /// Defaults to 0 when not assigned, since neither constructor sets it.
        /// </summary>
        private int _InspectByOrderID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _ID;
        /// <summary>
        /// ScheduleName
        /// </summary>
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { _ScheduleName = value; }
        }
        private string _ScheduleName;
        /// <summary>
        /// ScheduleYear
        /// </summary>
        public int ScheduleYear
        {
            get { return _ScheduleYear; }
            set { _ScheduleYear = value; }
        }
        private int _ScheduleYear;
        /// <summary>
        /// ScheduleDate
        /// </summary>
        public DateTime ScheduleDate
        {
            get { return _ScheduleDate; }
            set { _ScheduleDate = value; }
        }
        private DateTime _ScheduleDate;
        /// <summary>
        /// ScheduleUserID
        /// </summary>
        public long ScheduleUserID
        {
            get { return _ScheduleUserID; }
            set { _ScheduleUserID = value; }
        }
        private long _ScheduleUserID;
        /// <summary>
        /// ScheduleUserName
        /// </summary>
        public string ScheduleUserName
        {
            get { return _ScheduleUserName; }
            set { _ScheduleUserName = value; }
        }
        private string _ScheduleUserName;
        /// <summary>
        /// HouseID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private long _HouseID;
        /// <summary>
        /// FinishRate
        /// </summary>
        public decimal FinishRate
        {
            get { return _FinishRate; }
            set { _FinishRate = value; }
        }
        /// <summary>
        /// A decimal with no scale or range enforced by this class.
        /// </summary>
        private decimal _FinishRate;
        /// <summary>
        /// IsAudit
        /// </summary>
        public byte IsAudit
        {
            get { return _IsAudit; }
            set { _IsAudit = value; }
        }
        /// <summary>
        /// A byte rather than a bool, so any value from 0 to 255 is accepted. This class gives the
        /// values no meaning.
        /// </summary>
        private byte _IsAudit;
        /// <summary>
        /// AuditUserID
        /// </summary>
        public long AuditUserID
        {
            get { return _AuditUserID; }
            set { _AuditUserID = value; }
        }
        /// <summary>
        /// AuditUserID and AuditUserName are independent fields, and setting one does not update
        /// the other. The same holds for the schedule, create and update user pairs.
        /// </summary>
        private long _AuditUserID;
        /// <summary>
        /// AuditUserName
        /// </summary>
        public string AuditUserName
        {
            get { return _AuditUserName; }
            set { _AuditUserName = value; }
        }
        private string _AuditUserName;
        /// <summary>
        /// AuditDate
        /// </summary>
        public DateTime AuditDate
        {
            get { return _AuditDate; }
            set { _AuditDate = value; }
        }
        /// <summary>
        /// Non-nullable, so a record without an audit keeps DateTime.MinValue unless a value is
        /// assigned.
        /// </summary>
        private DateTime _AuditDate;
        /// <summary>
        /// Remark
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private string _Remark;
        /// <summary>
        /// CreateUserID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private long _CreateUserID;
        /// <summary>
        /// CreateUserName
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private string _CreateUserName;
        /// <summary>
        /// CreateDate
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        /// <summary>
        /// CreateDate and UpdateDate are never filled automatically; callers must set them.
        /// </summary>
        private DateTime _CreateDate;
        /// <summary>
        /// UpdateUserID
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private long _UpdateUserID;
        /// <summary>
        /// UpdateUserName
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private string _UpdateUserName;
        /// <summary>
        /// UpdateDate
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        private DateTime _UpdateDate;
    }
}
