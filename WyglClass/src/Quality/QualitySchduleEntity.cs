/*
 * Plain data holder for a schedule. It keeps an ID, standard, department, dates, the scheduling,
 * creating and updating users with their names, check layer, flags, rule and scale values in
 * backing fields. There is no logic in it; properties only read and write their fields.
 */
using System;
namespace WyglClass.Quality
{
    /// <summary>
    /// 计划实体
    /// </summary>
    public class QualitySchduleEntity
    {
        long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        long _StandardID;
        public long StandardID
        {
            get { return _StandardID; }
            set { _StandardID = value; }
        }
        /// <summary>
        /// DepartmentID is stored as a string, so it can hold any text and is not checked as a
        /// number.
        /// </summary>
        string _DepartmentID;
        public string DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        string _SchduleName;
        public string SchduleName
        {
            get { return _SchduleName; }
            set { _SchduleName = value; }
        }
        /// <summary>
        /// A byte holds values from 0 to 255.
        /// </summary>
        byte _CheckLayer;
        public byte CheckLayer
        {
            get { return _CheckLayer; }
            set { _CheckLayer = value; }
        }
        DateTime _StartDate;
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        DateTime _EndDate;
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        /// <summary>
        /// SchduleMonth and SchduleDate are full DateTime values; nothing here limits them to a
        /// month or a day.
        /// </summary>
        DateTime _SchduleMonth;
        public DateTime SchduleMonth
        {
            get { return _SchduleMonth; }
            set { _SchduleMonth = value; }
        }
        DateTime _SchduleDate;
        public DateTime SchduleDate
        {
            get { return _SchduleDate; }
            set { _SchduleDate = value; }
        }
        long _SchduleUserID;
        public long SchduleUserID
        {
            get { return _SchduleUserID; }
            set { _SchduleUserID = value; }
        }
        string _SchduleUserName;
        public string SchduleUserName
        {
            get { return _SchduleUserName; }
            set { _SchduleUserName = value; }
        }
        string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        /// <summary>
        /// PrecinctID, HouseName and StandardName can only be set through their properties, since
        /// the full constructor takes no arguments for them.
        /// </summary>
        long _PrecinctID;
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        string _StandardName;
        public string StandardName
        {
            get { return _StandardName; }
            set { _StandardName = value; }
        }
        /// <summary>
        /// IsCreate is a byte, not a bool, so any value from 0 to 255 can be stored.
        /// </summary>
        byte _IsCreate;
        public byte IsCreate
        {
            get { return _IsCreate; }
            set { _IsCreate = value; }
        }

        string _SchduleRule;
        /// <summary>
        /// 频次
        /// </summary>
        public string SchduleRule
        {
            get { return _SchduleRule; }
            set { _SchduleRule = value; }
        }

        /// <summary>
        /// ScheduleScale and ScheduleScaleName are separate fields; setting one does not change the
        /// other.
        /// </summary>
        int _ScheduleScale;

        public int ScheduleScale
        {
            get { return _ScheduleScale; }
            set { _ScheduleScale = value; }
        }

        string _ScheduleScaleName;

        public string ScheduleScaleName
        {
            get { return _ScheduleScaleName; }
            set { _ScheduleScaleName = value; }
        }
        /// <summary>
        /// Leaves every field at its default: numbers at 0, dates at DateTime.MinValue and strings
        /// at null.
        /// </summary>
        public QualitySchduleEntity()
        {
        }
        /****构造函数定义开始******/
        public QualitySchduleEntity(long iD, long standardID, string departmentID, string departmentName, string schduleName, byte checkLayer, DateTime startDate, DateTime endDate, DateTime schduleMonth, DateTime schduleDate, long schduleUserID, string schduleUserName, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, byte IsCreate,string schduleRule,int scheduleScale,string scheduleScaleName)
        {
            // The constructor takes 23 arguments by position and copies each into its field.
            // Several arguments share a type (long, string, DateTime), so swapping two of them
            // still compiles.
            this._ID = iD;
            this._StandardID = standardID;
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
            // The IsCreate parameter has the same name as the property, so it is assigned to the
            // _IsCreate field directly.
            this._IsCreate = IsCreate;

            // Any field the constructor has no argument for stays at its default; for example,
            // PrecinctID is 0 and HouseName is null.
            this._SchduleRule = schduleRule;

            this._ScheduleScale = scheduleScale;
            this._ScheduleScaleName = scheduleScaleName;
        }
        /****构造函数定义结束******/
    }
}
