/*
 * Holds one equipment progress record as a plain data holder with no behaviour beyond storing
 * values. Twenty fields back full properties and can be filled at once through the positional
 * constructor. Twelve further auto-properties sit outside that constructor and must be set one by
 * one. No property validates, converts or links to another, so every rule about these values lives
 * in the code that fills or reads the object.
 */
using System;

namespace WyglClass.Equip
{
    public class EquipProgressEntity
    {
        /// <summary>
        /// Until a constructor or setter assigns them, long, int, decimal and byte fields read 0
        /// and strings read null.
        /// </summary>
        private long _ID;
        private string _ScheduleName;
        private int _ScheduleYear;
        /// <summary>
        /// An unset DateTime field reads DateTime.MinValue, not null, so "no date" cannot be told
        /// apart from that value.
        /// </summary>
        private DateTime _ScheduleDate;
        private long _ScheduleUserID;
        private string _ScheduleUserName;
        private long _HouseID;
        private decimal _FinishRate;
        private byte _IsAudit;
        private long _AuditUserID;
        private string _AuditUserName;
        private DateTime _AuditDate;
        private string _Remark;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        private string _OperationType;
        /// <summary>
        /// Leaves every field and auto-property at its default; callers then fill values through
        /// the setters.
        /// </summary>
        public EquipProgressEntity()
        {

        }
        /// <summary>
        /// Assigns the twenty parameters to their fields in declaration order. Several neighbours
        /// share a type (auditDate, createDate and updateDate are all DateTime), so swapped
        /// arguments still compile; named arguments guard against this. The twelve auto-properties
        /// are not touched here and keep their defaults.
        /// </summary>
        public EquipProgressEntity(long iD, string scheduleName, int scheduleYear, DateTime scheduleDate, long scheduleUserID, string scheduleUserName, long houseID, decimal finishRate, byte isAudit, long auditUserID, string auditUserName, DateTime auditDate, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, string operationType)
        {
            this._ID = iD;
            this._ScheduleName = scheduleName;
            this._ScheduleYear = scheduleYear;
            this._ScheduleDate = scheduleDate;
            this._ScheduleUserID = scheduleUserID;
            this._ScheduleUserName = scheduleUserName;
            this._HouseID = houseID;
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
            this._OperationType = operationType;
        }
        /// <summary>
        /// Auto-properties from here on have no backing field in the list above and are never set
        /// by the positional constructor.
        /// </summary>
        public string Xml { get; set; }
        public string HouseName { get; set; }
        /// <summary>
        /// Nothing checks that CycleBegin comes before CycleEnd.
        /// </summary>
        public DateTime CycleBegin { get; set; }
        public DateTime CycleEnd { get; set; }
        /// <summary>
        /// A byte flag, like IsAudit, so any value from 0 to 255 is accepted.
        /// </summary>
        public byte IsGenerate { get; set; }
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public string ScheduleName
        {
            get
            {
                return _ScheduleName;
            }
            set
            {
                _ScheduleName = value;
            }
        }
        /// <summary>
        /// Not derived from ScheduleDate; the two can disagree, since no setter checks the other.
        /// </summary>
        public int ScheduleYear
        {
            get
            {
                return _ScheduleYear;
            }
            set
            {
                _ScheduleYear = value;
            }
        }
        public DateTime ScheduleDate
        {
            get
            {
                return _ScheduleDate;
            }
            set
            {
                _ScheduleDate = value;
            }
        }
        public long ScheduleUserID
        {
            get
            {
                return _ScheduleUserID;
            }
            set
            {
                _ScheduleUserID = value;
            }
        }
        public string ScheduleUserName
        {
            get
            {
                return _ScheduleUserName;
            }
            set
            {
                _ScheduleUserName = value;
            }
        }
        /// <summary>
        /// Only the ID is stored here; HouseName is a separate auto-property and is not looked up
        /// from it.
        /// </summary>
        public long HouseID {
            get
            {
                return _HouseID;
            }
            set
            {
                _HouseID = value;
            }
        }
        /// <summary>
        /// Stored as decimal with no range check; CompletionRate is an unrelated string property
        /// that this class never fills from it.
        /// </summary>
        public decimal FinishRate
        {
            get
            {
                return _FinishRate;
            }
            set
            {
                _FinishRate = value;
            }

        }
        /// <summary>
        /// A byte rather than a bool, so values other than 0 and 1 pass through unchanged.
        /// </summary>
        public byte IsAudit
        {
            get
            {
                return _IsAudit;
            }
            set
            {
                _IsAudit = value;
            }
        }
        /// <summary>
        /// AuditUserID and AuditUserName are set separately; changing the ID does not update the
        /// name.
        /// </summary>
        public long AuditUserID
        {
            get
            {
                return _AuditUserID;
            }
            set
            {
                _AuditUserID = value;
            }
        }
        public string AuditUserName
        {
            get
            {
                return _AuditUserName;
            }
            set
            {
                _AuditUserName = value;
            }
        }
        public DateTime AuditDate
        {
            get
            {
                return _AuditDate;
            }
            set
            {
                _AuditDate = value;
            }
        }
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                _Remark = value;
            }
        }
        /// <summary>
        /// CreateUserID, UpdateUserID and the matching name and date properties are plain values;
        /// the class never fills them from the current user or clock.
        /// </summary>
        public long CreateUserID
        {
            get
            {
                return _CreateUserID;
            }
            set
            {
                _CreateUserID = value;
            }

        }
        public string CreateUserName
        {
            get
            {
                return _CreateUserName;
            }
            set
            {
                _CreateUserName = value;
            }
        }
        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                _CreateDate = value;
            }
        }
        public long UpdateUserID
        {
            get
            {
                return _UpdateUserID;
            }
            set
            {
                _UpdateUserID =value;
            }
        }
        public string UpdateUserName
        {
            get
            {
                return _UpdateUserName;
            }
            set
            {
                _UpdateUserName = value;
            }
        }
        public DateTime UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                _UpdateDate = value;
            }

        }
        /// <summary>
        /// Free text with no fixed set of values in this class.
        /// </summary>
        public string OperationType
        {
            get
            {
                return _OperationType;
            }
            set
            {
                _OperationType = value;
            }

        }
        /// <summary>
        /// Separate from AuditUserID; setting one leaves the other as it was.
        /// </summary>
        public long AuditorID { get; set; }
        public string AuditorName { get; set; }
        public long ReviewerID { get; set; }
        public string ReviewerName { get; set; }
        public int PlanStatus { get; set; }
        /// <summary>
        /// A string, unlike the decimal FinishRate, so any text is accepted as it stands.
        /// </summary>
        public string CompletionRate { get; set; }
        public int BugCount { get; set; }
    }
}
