/*
 * Holds one inspection schedule row as plain data: private fields behind get/set properties, with
 * no validation, database access or logic of its own. It can be built empty and filled through
 * setters, or built through a constructor that takes most values at once. StandardName and
 * CheckLayerName are not parameters of that constructor, so only their setters fill them.
 */
using System;
using System.Web.Security;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// 巡检记录排班表
    /// </summary>
    public class UnderTakeRecordScheduleEntity
    {
        #region  变量定义
        /// <summary>
        /// When the empty constructor is used, value-type fields keep their defaults: 0 for the ids
        /// and numeric codes, and DateTime.MinValue for every date. The string fields start as
        /// null.
        /// </summary>
        private long _ID;
        /// <summary>
        /// Unlike the other id fields, this one is a string, so no numeric check or conversion is
        /// applied to it.
        /// </summary>
        private string _CheckStandardID;
        /// <summary>
        /// The explicit 0 equals the field's default, so an instance built empty reports Iteration
        /// 0.
        /// </summary>
        private int _Iteration = 0;
        private int _FitType;
        private DateTime _DeliveryDate;
        private long _PrecinctID;
        private string _HouseName;
        private string _ScheduleName;
        private DateTime _StartDate;
        private DateTime _EndDate;
        /// <summary>
        /// The schedule year is held as a full DateTime rather than a number, so a reader of the
        /// year takes its Year part.
        /// </summary>
        private DateTime _ScheduleYear;
        private DateTime _ScheduleDate;
        private long _ScheduleUserID;
        private string _ScheduleUserName;
        private string _Remark;
        /// <summary>
        /// Held as a byte, like _CheckLayer, so only values 0 through 255 fit.
        /// </summary>
        private byte _IsCreate;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        private byte _CheckLayer;
        private long _DepartmentID;
        private string _DepartmentName;
        private string _SchduleRule;
        /// <summary>
        /// Set only through its property; neither constructor assigns it.
        /// </summary>
        private string _CheckLayerName;
        private string _OpUserName;
        #endregion

        #region  构造函数
        /// <summary>
        /// Leaves every field at its type default; the object is then filled through the setters.
        /// </summary>
        public UnderTakeRecordScheduleEntity()
        {
        }

        /// <summary>
        /// Takes 27 values whose order follows neither the field order nor the property order:
        /// Iteration, DeliveryDate and FitType come last, after OpUserName. Several parameters
        /// share a type, so swapping two DateTime or long arguments still compiles.
        /// </summary>
        public UnderTakeRecordScheduleEntity(long iD, string checkStandardID, string scheduleName, long PrecinctID, string HouseName, DateTime startDate, DateTime endDate, DateTime scheduleYear, DateTime scheduleDate, long scheduleUserID, string scheduleUserName, string remark, byte isCreate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, byte checkLayer, long departmentID, string departmentName, string schduleRule, string OpUserName, int Iteration, DateTime DeliveryDate,int FitType)
        {
            // Each argument is copied straight into its field with no checks, so an EndDate before
            // StartDate, or a FitType outside the documented values, is stored as given.
            this._ID = iD;
            this._CheckStandardID = checkStandardID;
            this._ScheduleName = scheduleName;
            this._PrecinctID = PrecinctID;
            _Iteration = Iteration;
            _DeliveryDate = DeliveryDate;
            _FitType = FitType;
            _HouseName = HouseName;
            this._StartDate = startDate;
            this._EndDate = endDate;
            this._ScheduleYear = scheduleYear;
            this._ScheduleDate = scheduleDate;
            this._ScheduleUserID = scheduleUserID;
            this._ScheduleUserName = scheduleUserName;
            this._Remark = remark;
            this._IsCreate = isCreate;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._CheckLayer = checkLayer;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
            this._SchduleRule = schduleRule;
            this._OpUserName = OpUserName;
        }
        #endregion

        /// <summary>
        /// Auto-property with no backing field among those declared above; neither constructor sets
        /// it, so it stays null until assigned.
        /// </summary>
        public string StandardName { get; set; }
        
        /// <summary>
        /// Each property below reads and writes its own field directly, so nothing is recalculated
        /// or validated when it is set.
        /// </summary>
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }
        //使用的检验标准id
        public string CheckStandardID
        {
            get
            {
                return this._CheckStandardID;
            }
            set
            {
                this._CheckStandardID = value;
            }
        }

        public long PrecinctID
        {
            get
            {
                return this._PrecinctID;
            }
            set
            {
                this._PrecinctID = value;
            }
        }
        /// <summary>
        /// 检查频次 0每天 1每周 2每月 3每年
        /// </summary>
        public int Iteration
        {
            // Any int is stored and returned as is, including values outside the documented
            // frequencies.
            get
            {
                return this._Iteration;
            }
            set
            {
                this._Iteration = value;
            }
        }
        /// <summary>
        /// 验收类型 1空置房 2常规巡检 3交付验收 4 临时验收 5碎片化验收
        /// </summary>
        public int FitType
        {
            // Values outside the documented types are not rejected; this getter returns whatever
            // int was stored.
            get
            {
                return this._FitType;
            }
            set
            {
                this._FitType = value;
            }
        }

        /// <summary>
        /// Reads as DateTime.MinValue until a date is set, either through this setter or the full
        /// constructor.
        /// </summary>
        public DateTime DeliveryDate
        {
            get
            {
                return this._DeliveryDate;
            }
            set
            {
                this._DeliveryDate = value;
            }
        }

        public string HouseName
        {
            get
            {
                return this._HouseName;
            }
            set
            {
                this._HouseName = value;
            }
        }
        //'排班名称
        public string ScheduleName
        {
            get
            {
                return this._ScheduleName;
            }
            set
            {
                this._ScheduleName = value;
            }
        }
        //'起始日期
        public DateTime StartDate
        {
            get
            {
                return this._StartDate;
            }
            set
            {
                this._StartDate = value;
            }
        }
        //'截至日期
        public DateTime EndDate
        {
            get
            {
                return this._EndDate;
            }
            set
            {
                this._EndDate = value;
            }
        }
        //'排班年份
        public DateTime ScheduleYear
        {
            get
            {
                return this._ScheduleYear;
            }
            set
            {
                this._ScheduleYear = value;
            }
        }
        //'排班日期
        public DateTime ScheduleDate
        {
            get
            {
                return this._ScheduleDate;
            }
            set
            {
                this._ScheduleDate = value;
            }
        }
        //'排班人员
        public long ScheduleUserID
        {
            get
            {
                return this._ScheduleUserID;
            }
            set
            {
                this._ScheduleUserID = value;
            }
        }
        /// <summary>
        /// The user name is stored separately from ScheduleUserID, so changing one leaves the other
        /// as it was.
        /// </summary>
        public string ScheduleUserName
        {
            get
            {
                return this._ScheduleUserName;
            }
            set
            {
                this._ScheduleUserName = value;
            }
        }
        //'备注
        public string Remark
        {
            get
            {
                return this._Remark;
            }
            set
            {
                this._Remark = value;
            }
        }
        //'是否开始
        public byte IsCreate
        {
            get
            {
                return this._IsCreate;
            }
            set
            {
                this._IsCreate = value;
            }
        }
        //'创建人
        public long CreateUserID
        {
            get
            {
                return this._CreateUserID;
            }
            set
            {
                this._CreateUserID = value;
            }
        }
        /// <summary>
        /// CreateUserName and CreateUserID are kept apart in the same way; neither is derived from
        /// the other.
        /// </summary>
        public string CreateUserName
        {
            get
            {
                return this._CreateUserName;
            }
            set
            {
                this._CreateUserName = value;
            }
        }
        //'创建时间
        public DateTime CreateDate
        {
            get
            {
                return this._CreateDate;
            }
            set
            {
                this._CreateDate = value;
            }
        }
        //'修改人
        public long UpdateUserID
        {
            get
            {
                return this._UpdateUserID;
            }
            set
            {
                this._UpdateUserID = value;
            }
        }
        /// <summary>
        /// UpdateUserName is likewise independent of UpdateUserID.
        /// </summary>
        public string UpdateUserName
        {
            get
            {
                return this._UpdateUserName;
            }
            set
            {
                this._UpdateUserName = value;
            }
        }
        //'修改时间
        public DateTime UpdateDate
        {
            get
            {
                return this._UpdateDate;
            }
            set
            {
                this._UpdateDate = value;
            }
        }
        //'巡检层级
        public byte CheckLayer
        {
            get
            {
                return this._CheckLayer;
            }
            set
            {
                this._CheckLayer = value;
            }
        }
        /// <summary>
        /// DepartmentID and DepartmentName are separate values, with no link kept between them.
        /// </summary>
        public long DepartmentID
        {
            get
            {
                return this._DepartmentID;
            }
            set
            {
                this._DepartmentID = value;
            }
        }
        public string DepartmentName
        {
            get
            {
                return this._DepartmentName;
            }
            set
            {
                this._DepartmentName = value;
            }
        }
        /// <summary>
        /// The name keeps the spelling SchduleRule, matching its field and constructor parameter,
        /// so code that binds by name must use that spelling.
        /// </summary>
        public string SchduleRule
        {
            get
            {
                return this._SchduleRule;
            }
            set
            {
                this._SchduleRule = value;
            }
        }
        //'巡检层级名称
        public string CheckLayerName
        {
            // Not derived from CheckLayer: the numeric layer and its name are stored separately
            // and can disagree.
            get
            {
                return this._CheckLayerName;
            }
            set
            {
                this._CheckLayerName = value;
            }
        }

        //'操作人
        public string OpUserName
        {
            // Assigned by the full constructor from its OpUserName parameter, otherwise null until
            // set here.
            get
            {
                return this._OpUserName;
            }
            set
            {
                this._OpUserName = value;
            }
        }
    }
}
