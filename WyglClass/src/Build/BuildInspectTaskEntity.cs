/*
 * Carries one inspection task between BuildInspectTask and its callers as plain get/set properties
 * over private fields. ConvertEntity fills it from a task row, including HouseName, ScheduleName
 * and the user name fields taken from joined tables. Insert, Update and InsertCopy read it back
 * into procedure parameters, and TaskBuildsID and PlanList travel only in that direction or as
 * optional extras.
 */
using System;

namespace WyglClass.Build
{
    public class BuildInspectTaskEntity
    {
        /// <summary>
        /// Fields never set keep C# defaults: 0 for numbers, null for strings and DateTime.MinValue
        /// for dates. ConvertEntity also leaves these in place for empty cells, and Insert and
        /// Update send them as they are for fields a caller never set.
        /// </summary>
        private long _ID;
        private long _PrecinctID;
        private string _HouseName;
        private string _TaskNo;
        private string _TaskName;
        private string _TaskRemark;
        private DateTime _TaskDate;
        private string _ScheduleName;
        private DateTime _BeginHour;
        private DateTime _EndHour;
        private long _FirstUserID;
        private string _FirstUserName;
        private long _SecondUserID;
        private string _SecondUserName;
        /// <summary>
        /// Delete refuses any task whose stored InspectStatus is above zero.
        /// </summary>
        private byte _InspectStatus;
        private DateTime _InspectStartDate;
        private DateTime _InspectEndDate;
        private DateTime _SendExpireDate;
        /// <summary>
        /// Delete refuses any task whose stored IsSend is 1.
        /// </summary>
        private byte _IsSend;
        private DateTime _SendDate;
        private long _SendUserID;
        private string _SendUserName;
        private long _TaskUserID;
        private string _TaskUserName;
        private int _BuildCount;
        private int _CompCount;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private string _TaskBuildsID;
        private long _PID;
        /// <summary>
        /// PlanList holds comma-separated pairs, plan ID then ClassPlanID, for example "11,5,12,6".
        /// BuildInspectTask applies it after a save or update whose code is positive.
        /// </summary>
        private string _PlanList;
        /// <summary>
        /// ConvertEntity uses this empty constructor and then fills the fields one by one.
        /// </summary>
        public BuildInspectTaskEntity() { }
        /// <summary>
        /// Sets every field except ScheduleName, PID and PlanList, which keep their defaults until
        /// set through the properties. The last parameter shares the field's name, which is why
        /// this. is used in its assignment.
        /// </summary>
        public BuildInspectTaskEntity(long iD, long precinctID, string HouseName, string taskNo, string taskName, string taskRemark, DateTime taskDate, DateTime beginHour, DateTime endHour, long firstUserID, string firstUserName, long secondUserID, string secondUserName, byte inspectStatus, DateTime inspectStartDate, DateTime inspectEndDate, DateTime sendExpireDate, byte isSend, DateTime sendDate, long sendUserID, string sendUserName, long taskUserID, string taskUserName, int buildCount, int compCount, long createUserID, string createUserName, DateTime createDate, string _TaskBuildsID)
        {
            _ID = iD; _PrecinctID = precinctID; _HouseName = HouseName; _TaskNo = taskNo; _TaskName = taskName; _TaskRemark = taskRemark; _TaskDate = taskDate; _BeginHour = beginHour; _EndHour = endHour; _FirstUserID = firstUserID; _FirstUserName = firstUserName; _SecondUserID = secondUserID; _SecondUserName = secondUserName; _InspectStatus = inspectStatus; _InspectStartDate = inspectStartDate; _InspectEndDate = inspectEndDate; _SendExpireDate = sendExpireDate; _IsSend = isSend; _SendDate = sendDate; _SendUserID = sendUserID; _SendUserName = sendUserName; _TaskUserID = taskUserID; _TaskUserName = taskUserName; _BuildCount = buildCount; _CompCount = compCount; _CreateUserID = createUserID; _CreateUserName = createUserName; _CreateDate = createDate; this._TaskBuildsID = _TaskBuildsID;
        }
        public long ID { get { return _ID; } set { _ID = value; } }
        public long PrecinctID { get { return _PrecinctID; } set { _PrecinctID = value; } }
        public string HouseName { get { return _HouseName; } set { _HouseName = value; } }
        public string TaskNo { get { return _TaskNo; } set { _TaskNo = value; } }
        public string TaskName { get { return _TaskName; } set { _TaskName = value; } }
        public string TaskRemark { get { return _TaskRemark; } set { _TaskRemark = value; } }
        public DateTime TaskDate { get { return _TaskDate; } set { _TaskDate = value; } }

        public string ScheduleName { get { return _ScheduleName; } set { _ScheduleName = value; } }

        public DateTime BeginHour { get { return _BeginHour; } set { _BeginHour = value; } }
        public DateTime EndHour { get { return _EndHour; } set { _EndHour = value; } }
        public long FirstUserID { get { return _FirstUserID; } set { _FirstUserID = value; } }
        public string FirstUserName { get { return _FirstUserName; } set { _FirstUserName = value; } }
        public long SecondUserID { get { return _SecondUserID; } set { _SecondUserID = value; } }
        public string SecondUserName { get { return _SecondUserName; } set { _SecondUserName = value; } }
        public byte InspectStatus { get { return _InspectStatus; } set { _InspectStatus = value; } }
        public DateTime InspectStartDate { get { return _InspectStartDate; } set { _InspectStartDate = value; } }
        public DateTime InspectEndDate { get { return _InspectEndDate; } set { _InspectEndDate = value; } }
        public DateTime SendExpireDate { get { return _SendExpireDate; } set { _SendExpireDate = value; } }
        public byte IsSend { get { return _IsSend; } set { _IsSend = value; } }
        public DateTime SendDate { get { return _SendDate; } set { _SendDate = value; } }
        public long SendUserID { get { return _SendUserID; } set { _SendUserID = value; } }
        public string SendUserName { get { return _SendUserName; } set { _SendUserName = value; } }
        public long TaskUserID { get { return _TaskUserID; } set { _TaskUserID = value; } }
        public string TaskUserName { get { return _TaskUserName; } set { _TaskUserName = value; } }
        public int BuildCount { get { return _BuildCount; } set { _BuildCount = value; } }
        public int CompCount { get { return _CompCount; } set { _CompCount = value; } }
        public long CreateUserID { get { return _CreateUserID; } set { _CreateUserID = value; } }
        public string CreateUserName { get { return _CreateUserName; } set { _CreateUserName = value; } }
        public DateTime CreateDate { get { return _CreateDate; } set { _CreateDate = value; } }
        /// <summary>
        /// Save, update and copy send TaskBuildsID, but ConvertEntity never fills it, so a loaded
        /// entity has it null.
        /// </summary>
        public string TaskBuildsID { get { return _TaskBuildsID; } set { _TaskBuildsID = value; } }

        public long PID { get { return _PID; } set { _PID = value; } }
        public string PlanList { get { return _PlanList; } set { _PlanList = value; } }
    }
}
