/*
 * Holds one empty-house inspection schedule record as get/set properties over private fields, with
 * no validation or other logic. The parameterless constructor leaves every field at its type
 * default. The long constructor fills every field except the house name, which only its own
 * property sets.
 */
using System;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 空置房巡检计划实体类
    /// </summary>
    public class EmptyHouseScheduleEntity
    {
        #region "define"
        /// <summary>
        /// These backing fields are written only by the full constructor and the matching property
        /// setters, and read only through the getters.
        /// </summary>
        private long _ID;//记录ID
        private string _ScheduleName;//计划名称
        private int _ScheduleYear;//计划年份
        private DateTime _ScheduleDate;//计划日期
        private long _ScheduleUserID;//计划人ID
        /// <summary>
        /// Each name field is a plain string set by the caller, and nothing here keeps it in step
        /// with the matching ID field.
        /// </summary>
        private string _ScheduleUserName;//计划人姓名
        private long _HouseID;//房号ID
        /// <summary>
        /// decimal keeps the rate exact, and nothing here limits its range.
        /// </summary>
        private decimal _FinishRate;//完成率
        /// <summary>
        /// The flag is a byte rather than a bool, so any value from 0 to 255 can be stored, and no
        /// check restricts it.
        /// </summary>
        private byte _IsAudit;//是否审批
        private long _AuditUserID;//记录人ID
        private string _AuditUserName;//记录人姓名
        /// <summary>
        /// DateTime fields are non-nullable, so a date that was never set reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _AuditDate;//记录时间
        private string _Remark;//备注
        private long _CreateUserID;//创建人ID
        private string _CreateUserName;//创建人
        private DateTime _CreateDate;//创建日期
        private long _UpdateUserID;//最后修改ID
        private string _UpdateUserName;//最后修改人
        private DateTime _UpdateDate;//最后修改日期
        /// <summary>
        /// Not covered by the full constructor, so it stays null until the HouseName property is
        /// assigned.
        /// </summary>
        private string _HouseName;

        /// <summary>
        /// Unlike the other properties, this one sits inside the define region next to its field,
        /// and it is the only way to set the house name.
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        #endregion

        /// <summary>
        /// Leaves numbers at 0, strings at null and dates at DateTime.MinValue, for callers that
        /// fill the properties one by one.
        /// </summary>
        public EmptyHouseScheduleEntity()
        {
        }

        /// <summary>
        /// 构造函数：EmptyHouseSchedule
        ///			  _ID 记录ID
        ///			  _ScheduleName 计划名称
        ///			  _ScheduleYear 计划年份
        ///			  _ScheduleDate 计划日期
        ///			  _ScheduleUserID 计划人ID
        ///			  _ScheduleUserName 计划人姓名
        ///			  _HouseID 房号ID
        ///			  _FinishRate 完成率
        ///			  _IsAudit 是否审批
        ///			  _AuditUserID 记录人ID
        ///			  _AuditUserName 记录人姓名
        ///			  _AuditDate 记录时间
        ///			  _Remark 备注
        ///			  _CreateUserID 创建人ID
        ///			  _CreateUserName 创建人
        ///			  _CreateDate 创建日期
        ///			  _UpdateUserID 最后修改ID
        ///			  _UpdateUserName 最后修改人
        ///			  _UpdateDate 最后修改日期
        /// </summary>
        public EmptyHouseScheduleEntity(long iD, string scheduleName, int scheduleYear, DateTime scheduleDate, long scheduleUserID, string scheduleUserName, long houseID, decimal finishRate, byte isAudit, long auditUserID, string auditUserName, DateTime auditDate, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            // Each argument is copied straight into its field in the order the parameters are
            // declared, and no value is checked or converted.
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
        }

        #region 属性

        /// <summary>
        /// 属性：记录ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 属性：计划名称
        /// </summary>
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { _ScheduleName = value; }
        }

        /// <summary>
        /// 属性：计划年份
        /// </summary>
        public int ScheduleYear
        {
            get { return _ScheduleYear; }
            set { _ScheduleYear = value; }
        }

        /// <summary>
        /// 属性：计划日期
        /// </summary>
        public DateTime ScheduleDate
        {
            get { return _ScheduleDate; }
            set { _ScheduleDate = value; }
        }

        /// <summary>
        /// 属性：计划人ID
        /// </summary>
        public long ScheduleUserID
        {
            get { return _ScheduleUserID; }
            set { _ScheduleUserID = value; }
        }

        /// <summary>
        /// 属性：计划人姓名
        /// </summary>
        public string ScheduleUserName
        {
            get { return _ScheduleUserName; }
            set { _ScheduleUserName = value; }
        }

        /// <summary>
        /// 属性：房号ID
        /// </summary>
        public long HouseID
        {
            // HouseID and HouseName are set separately, and no check ties one to the other.
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 属性：完成率
        /// </summary>
        public decimal FinishRate
        {
            // The setter stores the value as given, with no rounding or scaling.
            get { return _FinishRate; }
            set { _FinishRate = value; }
        }

        /// <summary>
        /// 属性：是否审批
        /// </summary>
        public byte IsAudit
        {
            // Whatever byte is stored here is returned unchanged; no mapping to true or false
            // takes place.
            get { return _IsAudit; }
            set { _IsAudit = value; }
        }

        /// <summary>
        /// 属性：记录人ID
        /// </summary>
        public long AuditUserID
        {
            get { return _AuditUserID; }
            set { _AuditUserID = value; }
        }

        /// <summary>
        /// 属性：记录人姓名
        /// </summary>
        public string AuditUserName
        {
            get { return _AuditUserName; }
            set { _AuditUserName = value; }
        }

        /// <summary>
        /// 属性：记录时间
        /// </summary>
        public DateTime AuditDate
        {
            get { return _AuditDate; }
            set { _AuditDate = value; }
        }

        /// <summary>
        /// 属性：备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 属性：创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 属性：创建人
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// 属性：创建日期
        /// </summary>
        public DateTime CreateDate
        {
            // Like the other dates, this one is DateTime.MinValue until it is assigned.
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        /// <summary>
        /// 属性：最后修改ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 属性：最后修改人
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>
        /// 属性：最后修改日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        #endregion

    }
}
