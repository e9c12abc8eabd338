/*
 * Holds one schedule record as plain get/set properties over private fields, with no validation or
 * logic. The empty constructor leaves numbers at 0, dates at DateTime.MinValue and strings null.
 * The full constructor fills every field in one call, including the two scale fields declared
 * after it.
 */
using System;

namespace WyglClass.UnderTake
{
    public class UnderTakeSchduleEntity
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set {_ID= value; }
        }
        private long _CheckStandardID;

        public long CheckStandardID
        {
            get { return _CheckStandardID; }
            set { _CheckStandardID = value; }
        }
        /// <summary>
        /// Kept as a string, not a number; nothing in this class parses or checks it.
        /// </summary>
        private string _DepartmentID;

        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        private string _DepartmentName;

        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        private string _SchduleName;

        public string SchduleName
        {
            get { return _SchduleName; }
            set { _SchduleName = value; }
        }
        private byte _CheckLayer;

        public byte CheckLayer
        {
            get { return _CheckLayer; }
            set { _CheckLayer = value; }
        }
        /// <summary>
        /// The date fields are non-nullable DateTime, so an unset date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        private DateTime _StartDate;

        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        private DateTime _EndDate;

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        /// <summary>
        /// _SchduleMonth and _SchduleDate are both full DateTime values; nothing here strips the
        /// day or the time part.
        /// </summary>
        private DateTime _SchduleMonth;

        public DateTime SchduleMonth
        {
            get { return _SchduleMonth; }
            set { _SchduleMonth = value; }
        }
        private DateTime _SchduleDate;

        public DateTime SchduleDate
        {
            get { return _SchduleDate; }
            set { _SchduleDate = value; }
        }
        private long _SchduleUserID;

        public long SchduleUserID
        {
            get { return _SchduleUserID; }
            set { _SchduleUserID = value; }
        }
        private string _SchduleUserName;

        public string SchduleUserName
        {
            get { return _SchduleUserName; }
            set { _SchduleUserName = value; }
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
       /// 区块
       /// </summary>
        private long _PrecinctID;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 房屋
        /// </summary>
        private string _HouseName;

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// 查勤模板
        /// </summary>
        private string _StandardName;

        public string StandardName
        {
            get { return _StandardName; }
            set { _StandardName = value; }
        }
        /// <summary>
        /// A byte rather than a bool, so any value from 0 to 255 can be stored; nothing here
        /// restricts it to 0 or 1.
        /// </summary>
        private byte _IsCreate;
        /// <summary>
        /// 是否按频次生成计划
        /// </summary>
        public byte IsCreate
        {
            get { return _IsCreate; }
            set { _IsCreate = value; }
        }

        /// <summary>
        /// 按天，月，双星期，半个月
        /// </summary>
        private string _SchduleRule;

        /// <summary>
        /// Stored as free text; this class enforces no set of allowed values.
        /// </summary>
        public string SchduleRule
        {
            get { return _SchduleRule; }
            set { _SchduleRule = value; }
        }

        /// <summary>
        /// Leaves every field at its default, for callers that set the properties one by one.
        /// </summary>
        public UnderTakeSchduleEntity()
        {
        }

        /// <summary>
        /// Each parameter is copied to its matching field with no checks, so argument order must
        /// follow this signature exactly.
        /// </summary>
        public UnderTakeSchduleEntity(long iD, long checkStandardID, string departmentID, string departmentName, string schduleName, byte checkLayer, DateTime startDate, DateTime endDate, DateTime schduleMonth, DateTime schduleDate, long schduleUserID, string schduleUserName, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, byte IsCreate, string schduleRule, int scheduleScale, string scheduleScaleName)
        {
            this._ID = iD;
            this._CheckStandardID = checkStandardID;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
            this._SchduleName = schduleName;
            this._CheckLayer = checkLayer;
            this._StartDate = startDate;
            this._EndDate = endDate;
            this._SchduleMonth = schduleMonth;
            this._SchduleDate = schduleDate;
            this._SchduleUserID = schduleUserID;
            this._SchduleUserName = schduleUserName;
            this._Remark = remark;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            // The parameter IsCreate has the same name as the property, so the bare name here
            // means the parameter. The assignment therefore goes to the backing field.
            this._IsCreate = IsCreate;
            this._SchduleRule = schduleRule;
            // The scale fields are declared further down but are still set here; the order of
            // declarations in a class does not affect this.
            _ScheduleScale = scheduleScale;
            _ScheduleScaleName = scheduleScaleName;
        }

        /// <summary>
        ///规模
        /// </summary>
        private int _ScheduleScale;

        /// <summary>
        /// ScheduleScale and ScheduleScaleName are independent: setting one never updates the
        /// other.
        /// </summary>
        public int ScheduleScale
        {
            get { return _ScheduleScale; }
            set { _ScheduleScale = value; }
        }

        /// <summary>
        /// 规模
        /// </summary>
        private string _ScheduleScaleName;

        public string ScheduleScaleName
        {
            get { return _ScheduleScaleName; }
            set { _ScheduleScaleName = value; }
        }
    }
}
