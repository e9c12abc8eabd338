/*
 * Holds one progress-schedule record as plain fields behind get/set properties, with no
 * validation, computation or shared state beyond the instance. An instance can be filled in two
 * ways: the parameterless constructor followed by property setters, or the twenty-argument
 * constructor, which fills only the fields from ID through OperationType. The fields declared
 * after OperationType are never set by either constructor, so they keep their type defaults until
 * a setter is called.
 */
using System;

namespace WyglClass.Build
{
    public class BuildScheduleEntity
    {
        /// <summary>
        /// Every field starts at its type default here: 0 for numeric and byte fields, null for
        /// strings and DateTime.MinValue for dates.
        /// </summary>
        public BuildScheduleEntity() { }

        /// <summary>
        /// Arguments are positional and map one-to-one onto fields ID through OperationType in
        /// declaration order; many neighbours share a type (for example scheduleUserID and houseID
        /// are both long), so swapping two of them compiles and silently stores wrong values. Xml,
        /// HouseName, CycleBegin, CycleEnd, IsGenerate, AuditorID, AuditorName, ReviewerID,
        /// ReviewerName, PlanStatus, CompletionRate, BugCount, DepartmentID and DepartmentName are
        /// not parameters and stay at their defaults.
        /// </summary>
        public BuildScheduleEntity(long iD, string scheduleName, int scheduleYear, DateTime scheduleDate, long scheduleUserID, string scheduleUserName, long houseID, decimal finishRate, byte isAudit, long auditUserID, string auditUserName, DateTime auditDate, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, string operationType)
        {
            // Each value is assigned to its backing field unchanged; no null, range or date-order
            // checks happen, so an auditDate earlier than createDate is kept exactly as passed.
            _ID = iD;
            _ScheduleName = scheduleName;
            _ScheduleYear = scheduleYear;
            _ScheduleDate = scheduleDate;
            _ScheduleUserID = scheduleUserID;
            _ScheduleUserName = scheduleUserName;
            _HouseID = houseID;
            _FinishRate = finishRate;
            _IsAudit = isAudit;
            _AuditUserID = auditUserID;
            _AuditUserName = auditUserName;
            _AuditDate = auditDate;
            _Remark = remark;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
            _OperationType = operationType;
        }

        /// <summary>
        /// Left at 0 when the parameterless constructor is used and ID is never set.
        /// </summary>
        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ScheduleName;
        /// <summary>
        /// 进度计划名称
        /// </summary>
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { _ScheduleName = value; }
        }
        private int _ScheduleYear;
        /// <summary>
        /// 进度计划所属年度
        /// </summary>
        public int ScheduleYear
        {
            get { return _ScheduleYear; }
            set { _ScheduleYear = value; }
        }
        private DateTime _ScheduleDate;
        /// <summary>
        /// 进度计划日期
        /// </summary>
        public DateTime ScheduleDate
        {
            get { return _ScheduleDate; }
            set { _ScheduleDate = value; }
        }
        private long _ScheduleUserID;
        /// <summary>
        /// 进度计划编制人
        /// </summary>
        public long ScheduleUserID
        {
            get { return _ScheduleUserID; }
            set { _ScheduleUserID = value; }
        }
        private string _ScheduleUserName;

        /// <summary>
        /// 计划编制人名称
        /// </summary>
        public string ScheduleUserName
        {
            get { return _ScheduleUserName; }
            set { _ScheduleUserName = value; }
        }
        private long _HouseID;
        /// <summary>
        /// 栋座ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// No bound is enforced, so negative values or values above any expected maximum are stored
        /// as given; this class does not fix whether the number is a fraction or a percentage.
        /// </summary>
        private decimal _FinishRate;
        /// <summary>
        /// 计划进度
        /// </summary>
        public decimal FinishRate
        {
            get { return _FinishRate; }
            set { _FinishRate = value; }
        }
        /// <summary>
        /// Stored as a byte, so only 0 to 255 fit; this class defines no meaning for the individual
        /// values.
        /// </summary>
        private byte _IsAudit;
        /// <summary>
        /// 审核状态
        /// </summary>
        public byte IsAudit
        {
            get { return _IsAudit; }
            set { _IsAudit = value; }
        }
        /// <summary>
        /// AuditUserID and AuditUserName are independent of AuditorID and AuditorName further down;
        /// nothing keeps the two pairs consistent.
        /// </summary>
        private long _AuditUserID;
        /// <summary>
        /// 审核人ID
        /// </summary>
        public long AuditUserID
        {
            get { return _AuditUserID; }
            set { _AuditUserID = value; }
        }
        private string _AuditUserName;
        /// <summary>
        /// 审核人
        /// </summary>
        public string AuditUserName
        {
            get { return _AuditUserName; }
            set { _AuditUserName = value; }
        }
        private DateTime _AuditDate;
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime AuditDate
        {
            get { return _AuditDate; }
            set { _AuditDate = value; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private long _CreateUserID;
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private string _CreateUserName;
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private DateTime _CreateDate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        private long _UpdateUserID;
        /// <summary>
        /// 更新人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private string _UpdateUserName;
        /// <summary>
        /// 更新人名称
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private DateTime _UpdateDate;
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        private string _OperationType;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperationType
        {
            get { return _OperationType; }
            set { _OperationType = value; }
        }
        /// <summary>
        /// Only reachable through the setter, since neither constructor takes an xml argument; it
        /// is null until assigned.
        /// </summary>
        private string _xml;
        /// <summary>
        /// 编制工期横道图xml字段
        /// </summary>
        public string Xml
        {
            get { return _xml; }
            set { _xml = value; }
        }

        /// <summary>
        /// 房间名称
        /// </summary>
        private string _houseName;

        /// <summary>
        /// Not filled from HouseID; the name and the ID are separate values that callers must keep
        /// matching.
        /// </summary>
        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        /// <summary>
        /// Unset, this reads as DateTime.MinValue.
        /// </summary>
        private DateTime _cycleBegin;
        /// <summary>
        /// 周期开始时间
        /// </summary>
        public DateTime CycleBegin
        {
            set { _cycleBegin = value; }
            get { return _cycleBegin; }
        }

        /// <summary>
        /// Independent of CycleBegin; nothing here checks that the end falls after the begin.
        /// </summary>
        private DateTime _cycleEnd;
        /// <summary>
        /// 周期结束时间
        /// </summary>
        public DateTime CycleEnd
        {
            set { _cycleEnd = value; }
            get { return _cycleEnd; }
        }

        /// <summary>
        /// The documented codes are 2 and 1, but a fresh instance holds 0, which matches neither,
        /// so readers should treat 0 as not yet set rather than as either state.
        /// </summary>
        private byte _isGenerate;
        /// <summary>
        /// 是否已经做工期横道图 2：已做 1：未做
        /// </summary>
        public byte IsGenerate
        {
            set { _isGenerate = value; }
            get { return _isGenerate; }
        }

        /// <summary>
        /// The backing field is named _auditor but holds an ID, matching the AuditorID property.
        /// </summary>
        private long _auditor;
        /// <summary>
        /// 审批人
        /// </summary>
        public long AuditorID
        {
            set { _auditor = value; }
            get { return _auditor; }
        }
        private string _auditorName;
        /// <summary>
        /// 审批人名称
        /// </summary>
        public string AuditorName
        {
            set { _auditorName = value; }
            get { return _auditorName; }
        }
        /// <summary>
        /// Like AuditorID, this is a long that defaults to 0 until set.
        /// </summary>
        private long _reviewer;
        /// <summary>
        /// 复核人
        /// </summary>
        public long ReviewerID
        {
            set { _reviewer=value; }
            get { return _reviewer; }
        }
        private string _reviewerName;
        /// <summary>
        /// 复核人名称
        /// </summary>
        public string ReviewerName
        {
            set { _reviewerName = value; }
            get { return _reviewerName; }
        }
        /// <summary>
        /// The default 0 coincides with the documented 新增 code, so an instance whose status was
        /// never set cannot be told apart from one explicitly marked new.
        /// </summary>
        private int _planstatus;
        /// <summary>
        /// 计划状态 0：新增  1 进行中 2 结束 3批复 4暂缓 5改变 6 下达
        /// </summary>
        public int PlanStatus
        {
            get { return _planstatus; }
            set { _planstatus = value; }
        }
        /// <summary>
        /// Held as a string, unlike the decimal FinishRate; no conversion or link between the two
        /// exists in this class.
        /// </summary>
        private string _completionRate;
        /// <summary>
        /// 完成比
        /// </summary>
        public string CompletionRate
        {
            get { return _completionRate; }
            set { _completionRate = value; }
        }
        /// <summary>
        /// 缺陷数量
        /// </summary>
        private int _defectCount;

        /// <summary>
        /// The property name differs from its backing field _defectCount; both refer to the same
        /// stored count.
        /// </summary>
        public int BugCount
        {
            get { return _defectCount; }
            set { _defectCount = value; }
        }
        /// <summary>
        /// 部门ID
        /// </summary>
        private long _departmentID;

        /// <summary>
        /// Not set by the constructor, so it reads 0 unless assigned; DepartmentName is likewise
        /// stored separately and not derived from this ID.
        /// </summary>
        public long DepartmentID
        {
            get { return _departmentID; }
            set { _departmentID = value; }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        private string _departmentName;

        public string DepartmentName
        {
            get { return _departmentName; }
            set { _departmentName = value; }
        }
    }
}
