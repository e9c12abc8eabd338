/*
 * Holds one schedule row as a plain property bag. ConvertEntity fills it from query results, and
 * Insert and Update read it to build procedure parameters. The wide constructor sets only the
 * fields it names. Xml, HouseName, CycleBegin, CycleEnd, IsGenerate and the auditor, reviewer,
 * status, completion and bug properties keep their defaults unless set afterward.
 */
using System;

namespace WyglClass.Build
{
    public class BuildProgressEntity
    {
        public BuildProgressEntity()
        {
        }
        /// <summary>
        /// Sets the twenty backing fields in order. Every property declared after them is left at
        /// its default, e.g. CycleBegin stays DateTime.MinValue and CompletionRate stays null.
        /// </summary>
        public BuildProgressEntity(long iD
, string scheduleName
, int scheduleYear
, DateTime scheduleDate
, long scheduleUserID
, string scheduleUserName
, long houseID
, decimal finishRate
, byte isAudit
, long auditUserID
, string auditUserName
, DateTime auditDate
, string remark
, long createUserID
, string createUserName
, DateTime createDate
, long updateUserID
, string updateUserName
, DateTime updateDate
, string operationType)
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
        public string Xml { get; set; }
        public string HouseName { get; set; }
        /// <summary>
        /// Both cycle bounds are sent by Insert and Update. They stay DateTime.MinValue when the
        /// row's value is NULL.
        /// </summary>
        public DateTime CycleBegin { get; set; }
        public DateTime CycleEnd { get; set; }
        /// <summary>
        /// Filled from the IsGenerate column by ConvertEntity, but never sent by Insert or Update.
        /// </summary>
        public byte IsGenerate { get; set; }

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ScheduleName;
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { _ScheduleName = value; }
        }
        private int _ScheduleYear;
        public int ScheduleYear
        {
            get { return _ScheduleYear; }
            set { _ScheduleYear = value; }
        }
        private DateTime _ScheduleDate;
        public DateTime ScheduleDate
        {
            get { return _ScheduleDate; }
            set { _ScheduleDate = value; }
        }
        private long _ScheduleUserID;
        public long ScheduleUserID
        {
            get { return _ScheduleUserID; }
            set { _ScheduleUserID = value; }
        }
        private string _ScheduleUserName;
        public string ScheduleUserName
        {
            get { return _ScheduleUserName; }
            set { _ScheduleUserName = value; }
        }
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// Sent as a Decimal parameter of size 5. ConvertEntity parses it with the current culture.
        /// </summary>
        private decimal _FinishRate;
        public decimal FinishRate
        {
            get { return _FinishRate; }
            set { _FinishRate = value; }
        }
        private byte _IsAudit;
        public byte IsAudit
        {
            get { return _IsAudit; }
            set { _IsAudit = value; }
        }
        private long _AuditUserID;
        public long AuditUserID
        {
            get { return _AuditUserID; }
            set { _AuditUserID = value; }
        }
        private string _AuditUserName;
        public string AuditUserName
        {
            get { return _AuditUserName; }
            set { _AuditUserName = value; }
        }
        private DateTime _AuditDate;
        public DateTime AuditDate
        {
            get { return _AuditDate; }
            set { _AuditDate = value; }
        }
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        private long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// Sent as 4 characters. ConvertEntity sets "0000" when the column is NULL.
        /// </summary>
        private string _OperationType;
        public string OperationType
        {
            get { return _OperationType; }
            set { _OperationType = value; }
        }
        /// <summary>
        /// 审核人ID;
        /// </summary>
        public long AuditorID { get; set; }
        /// <summary>
        /// 审核人Name;
        /// </summary>
        public string AuditorName { get; set; }
        /// <summary>
        /// 复审人ID;
        /// </summary>
        public long ReviewerID { get; set; }
        /// <summary>
        /// 复审人Name;
        /// </summary>
        public string ReviewerName { get; set; }
        /// <summary>
        /// 进度计划状态：0、未生成，1、部分生成，2、已生成;
        /// </summary>
        public int PlanStatus { get; set; }


        /// <summary>
        /// 完成率
        /// </summary>
        public string CompletionRate { get; set; }

        /// <summary>
        /// Number read from the BugCount column, 0 when NULL. It is not written back by Insert or
        /// Update.
        /// </summary>
        public int BugCount { get; set; }
    }

}
