/*
 * Holds one call-center duty log record as a plain data carrier with no behavior of its own. It
 * records who was on duty and on which agent, the shift's start and end, call counts and time
 * totals, per-category ticket counts, free-text shift notes, and audit, creation and update
 * stamps. It derives from NSEntityBase and adds only storage. Each public property reads and
 * writes exactly one private field, with no checks or side effects. An instance is filled either
 * field by field through the setters after the parameterless constructor, or all at once through
 * the full constructor; given the same values, both paths end in the same state.
 */
namespace ServiceLib.CallCenter
{
    using System;
    using BelleRia.Base;
    using System.Web;

    /// <summary>
    /// 值班日志
    /// </summary>
    public class DutyLogEntity : NSEntityBase
    {
        #region 字段
        /// <summary>
        /// Backing fields, one per property. After the parameterless constructor, numbers start at
        /// 0, strings at null and every DateTime at DateTime.MinValue until a setter assigns them.
        /// </summary>
        private long _ID;
        /// <summary>
        /// The duty user's ID and name are stored independently. Changing one through its setter
        /// leaves the other as it was, so callers must keep the pair consistent themselves.
        /// </summary>
        private long _DutyUserID;
        private string _DutyUserName;
        /// <summary>
        /// The agent number is kept as a string, unlike the numeric user IDs, so it holds whatever
        /// text the caller supplies.
        /// </summary>
        private string _DutyAgentID;
        private DateTime _DutyBeginDateTime;
        private DateTime _DutyEndDateTime;
        /// <summary>
        /// Call counts and time totals for the shift. The time fields hold whole seconds in an int,
        /// which tops out at 2,147,483,647 seconds, far beyond one shift.
        /// </summary>
        private int _CallInNumber;
        private int _CallOutNumber;
        private int _CallInDuration;
        private int _CallOutDuration;
        private int _IdleDuration;
        private int _BusyDuration;
        private int _LeaveDuration;
        /// <summary>
        /// Nine counters form a grid of three categories (complaint, suggestion, other) by three
        /// actions (receive, feedback, urge). Each counter is independent and none is derived from
        /// another.
        /// </summary>
        private int _ReceiveComplaintCount;
        private int _FeedbackComplaintCount;
        private int _UrgeComplaintCount;
        private int _ReceiveSuggestCount;
        private int _FeedbackSuggestCount;
        private int _UrgeSuggestCount;
        private int _ReceiveOtherCount;
        private int _FeedbackOtherCount;
        private int _UrgeOtherCount;
        /// <summary>
        /// Free-text shift notes. Any of them may be null or empty, since nothing here requires a
        /// value.
        /// </summary>
        private string _ErrorInfo;
        private string _ExceptionInfo;
        private string _EquFailureInfo;
        private string _LearnInfo;
        private string _SysImproveSuggest;
        private string _FlowSuggest;
        private string _SpeechSuggest;
        private string _RemindFlowSuggest;
        /// <summary>
        /// The next duty person is held only as text, with no matching numeric ID field in this
        /// class.
        /// </summary>
        private string _NextDutyPerson;
        /// <summary>
        /// This class keeps no separate audited flag beside this time, which stays
        /// DateTime.MinValue if never set.
        /// </summary>
        private DateTime _AuditDateTime;
        /// <summary>
        /// Creation and update stamps are plain fields. Nothing in this class fills them in or
        /// refreshes UpdateDateTime when other properties change.
        /// </summary>
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDateTime;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDateTime;
        #endregion

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public DutyLogEntity()
        { }

        /// <summary>
        /// 构造方法
        /// </summary>
        public DutyLogEntity(long iD, long dutyUserID, string dutyUserName, string dutyAgentID, DateTime dutyBeginDateTime,
            DateTime dutyEndDateTime, int callInNumber, int callOutNumber, int callInDuration, int callOutDuration,
            int idleDuration, int busyDuration, int leaveDuration, int receiveComplaintCount, int feedbackComplaintCount,
            int urgeComplaintCount, int receiveSuggestCount, int feedbackSuggestCount, int urgeSuggestCount,
            int receiveOtherCount, int feedbackOtherCount, int urgeOtherCount, string errorInfo, string exceptionInfo,
            string equFailureInfo,string learnInfo, string sysImproveSuggest, string flowSuggest, string speechSuggest, string remindFlowSuggest,
            string nextDutyPerson, DateTime auditDateTime, long createUserID, string createUserName, DateTime createDateTime,
            long updateUserID, string updateUserName, DateTime updateDateTime)
        {
            // Copies every argument straight into its field, with no validation or conversion, in
            // the same order as the field declarations.
            _ID = iD;
            _DutyUserID = dutyUserID;
            _DutyUserName = dutyUserName;
            _DutyAgentID = dutyAgentID;
            _DutyBeginDateTime = dutyBeginDateTime;
            _DutyEndDateTime = dutyEndDateTime;
            // Sixteen adjacent int parameters, from callInNumber to urgeOtherCount, share one
            // type. Swapping two positional arguments still compiles and silently stores counts or
            // durations in the wrong fields; named arguments avoid this.
            _CallInNumber = callInNumber;
            _CallOutNumber = callOutNumber;
            _CallInDuration = callInDuration;
            _CallOutDuration = callOutDuration;
            _IdleDuration = idleDuration;
            _BusyDuration = busyDuration;
            _LeaveDuration = leaveDuration;
            _ReceiveComplaintCount = receiveComplaintCount;
            _FeedbackComplaintCount = feedbackComplaintCount;
            _UrgeComplaintCount = urgeComplaintCount;
            _ReceiveSuggestCount = receiveSuggestCount;
            _FeedbackSuggestCount = feedbackSuggestCount;
            _UrgeSuggestCount = urgeSuggestCount;
            _ReceiveOtherCount = receiveOtherCount;
            _FeedbackOtherCount = feedbackOtherCount;
            _UrgeOtherCount = urgeOtherCount;
            // The nine string arguments from errorInfo to nextDutyPerson are likewise same-typed
            // and order-sensitive. Null is accepted and stored as is.
            _ErrorInfo = errorInfo;
            _ExceptionInfo = exceptionInfo;
            _EquFailureInfo = equFailureInfo;
            _LearnInfo = learnInfo;
            _SysImproveSuggest = sysImproveSuggest;
            _FlowSuggest = flowSuggest;
            _SpeechSuggest = speechSuggest;
            _RemindFlowSuggest = remindFlowSuggest;
            _NextDutyPerson = nextDutyPerson;
            // auditDateTime is required here even for records not yet audited, so callers of this
            // constructor must still pass some value, such as DateTime.MinValue.
            _AuditDateTime = auditDateTime;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDateTime = createDateTime;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDateTime = updateDateTime;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 值班日志,主键
        /// </summary>
        public long ID
        {
            // The key has a public setter like every other field, so it can be changed at any
            // time.
            set { _ID = value; }
            get { return _ID; }
        }

        /// <summary>
        /// 值班人
        /// </summary>
        public long DutyUserID
        {
            set { _DutyUserID = value; }
            get { return _DutyUserID; }
        }

        /// <summary>
        /// 值班人名称
        /// </summary>
        public string DutyUserName
        {
            set { _DutyUserName = value; }
            get { return _DutyUserName; }
        }

        /// <summary>
        /// 使用软电话Agent编号
        /// </summary>
        public string DutyAgentID
        {
            set { _DutyAgentID = value; }
            get { return _DutyAgentID; }
        }

        /// <summary>
        /// 值班开始时间
        /// </summary>
        public DateTime DutyBeginDateTime
        {
            // No check ties begin and end together, so an end earlier than the begin is accepted
            // as given.
            set { _DutyBeginDateTime = value; }
            get { return _DutyBeginDateTime; }
        }

        /// <summary>
        /// 值班结束时间
        /// </summary>
        public DateTime DutyEndDateTime
        {
            set { _DutyEndDateTime = value; }
            get { return _DutyEndDateTime; }
        }

        /// <summary>
        /// 呼入数量
        /// </summary>
        public int CallInNumber
        {
            set { _CallInNumber = value; }
            get { return _CallInNumber; }
        }

        /// <summary>
        /// 呼出数量
        /// </summary>
        public int CallOutNumber
        {
            set { _CallOutNumber = value; }
            get { return _CallOutNumber; }
        }

        /// <summary>
        /// 呼入时长，以秒进行统计
        /// </summary>
        public int CallInDuration
        {
            // Following the seconds unit in the summary, 15 minutes of inbound talk is stored as
            // 15 × 60 = 900.
            set { _CallInDuration = value; }
            get { return _CallInDuration; }
        }

        /// <summary>
        /// 呼出时长，以秒进行统计
        /// </summary>
        public int CallOutDuration
        {
            set { _CallOutDuration = value; }
            get { return _CallOutDuration; }
        }

        /// <summary>
        /// 空闲时长，以秒进行统计
        /// </summary>
        public int IdleDuration
        {
            // Idle, busy and leave totals are stored separately from the call totals. Nothing here
            // checks that all of them add up to the span from begin to end, which for an 8-hour
            // shift is 8 × 3600 = 28800 seconds.
            set { _IdleDuration = value; }
            get { return _IdleDuration; }
        }

        /// <summary>
        /// 置忙时长，以秒进行统计
        /// </summary>
        public int BusyDuration
        {
            set { _BusyDuration = value; }
            get { return _BusyDuration; }
        }

        /// <summary>
        /// 弃坐时长，以秒进行统计
        /// </summary>
        public int LeaveDuration
        {
            set { _LeaveDuration = value; }
            get { return _LeaveDuration; }
        }

        /// <summary>
        /// 抱怨接收数量
        /// </summary>
        public int ReceiveComplaintCount
        {
            // Negative values are accepted, since int allows them and the setter does not check.
            set { _ReceiveComplaintCount = value; }
            get { return _ReceiveComplaintCount; }
        }

        /// <summary>
        /// 抱怨回访数量
        /// </summary>
        public int FeedbackComplaintCount
        {
            set { _FeedbackComplaintCount = value; }
            get { return _FeedbackComplaintCount; }
        }

        /// <summary>
        /// 抱怨催办数量
        /// </summary>
        public int UrgeComplaintCount
        {
            set { _UrgeComplaintCount = value; }
            get { return _UrgeComplaintCount; }
        }

        /// <summary>
        /// 建议接收数量
        /// </summary>
        public int ReceiveSuggestCount
        {
            set { _ReceiveSuggestCount = value; }
            get { return _ReceiveSuggestCount; }
        }

        /// <summary>
        /// 建议回访数量
        /// </summary>
        public int FeedbackSuggestCount
        {
            set { _FeedbackSuggestCount = value; }
            get { return _FeedbackSuggestCount; }
        }

        /// <summary>
        /// 建议催办数量
        /// </summary>
        public int UrgeSuggestCount
        {
            set { _UrgeSuggestCount = value; }
            get { return _UrgeSuggestCount; }
        }

        /// <summary>
        /// 咨询接受数量
        /// </summary>
        public int ReceiveOtherCount
        {
            set { _ReceiveOtherCount = value; }
            get { return _ReceiveOtherCount; }
        }

        /// <summary>
        /// 咨询回访数量
        /// </summary>
        public int FeedbackOtherCount
        {
            set { _FeedbackOtherCount = value; }
            get { return _FeedbackOtherCount; }
        }

        /// <summary>
        /// 咨询催办数量
        /// </summary>
        public int UrgeOtherCount
        {
            set { _UrgeOtherCount = value; }
            get { return _UrgeOtherCount; }
        }

        /// <summary>
        /// 差错情况
        /// </summary>
        public string ErrorInfo
        {
            set { _ErrorInfo = value; }
            get { return _ErrorInfo; }
        }

        /// <summary>
        /// 本值日期内发生重大变更或有其他特殊情况
        /// </summary>
        public string ExceptionInfo
        {
            set { _ExceptionInfo = value; }
            get { return _ExceptionInfo; }
        }

        /// <summary>
        /// 设备故障情况
        /// </summary>
        public string EquFailureInfo
        {
            set { _EquFailureInfo = value; }
            get { return _EquFailureInfo; }
        }

        /// <summary>
        /// 业务疑难解答学习情况
        /// </summary>
        public string LearnInfo
        {
            set { _LearnInfo = value; }
            get { return _LearnInfo; }
        }

        /// <summary>
        /// 系统改进建议
        /// </summary>
        public string SysImproveSuggest
        {
            set { _SysImproveSuggest = value; }
            get { return _SysImproveSuggest; }
        }

        /// <summary>
        /// 业务流程改进建议
        /// </summary>
        public string FlowSuggest
        {
            set { _FlowSuggest = value; }
            get { return _FlowSuggest; }
        }

        /// <summary>
        /// 话务员话术改进建议
        /// </summary>
        public string SpeechSuggest
        {
            set { _SpeechSuggest = value; }
            get { return _SpeechSuggest; }
        }

        /// <summary>
        /// 提醒业务流程指导建议
        /// </summary>
        public string RemindFlowSuggest
        {
            set { _RemindFlowSuggest = value; }
            get { return _RemindFlowSuggest; }
        }

        /// <summary>
        /// 下值日人
        /// </summary>
        public string NextDutyPerson
        {
            set { _NextDutyPerson = value; }
            get { return _NextDutyPerson; }
        }

        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime AuditDateTime
        {
            set { _AuditDateTime = value; }
            get { return _AuditDateTime; }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }

        /// <summary>
        /// 创建人名
        /// </summary>
        public string CreateUserName
        {
            // The creator's name is stored apart from CreateUserID and is not looked up from it,
            // so the two can disagree if set separately.
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            // Creation and update times are independent; the setters do not keep UpdateDateTime at
            // or after CreateDateTime.
            set { _CreateDateTime = value; }
            get { return _CreateDateTime; }
        }

        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }

        /// <summary>
        /// 更新人名
        /// </summary>
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            // Setting UpdateDateTime does not touch UpdateUserID or UpdateUserName, so all three
            // update stamps must be written separately.
            set { _UpdateDateTime = value; }
            get { return _UpdateDateTime; }
        }
        #endregion
    }
}
