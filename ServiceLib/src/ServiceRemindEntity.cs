/*
 * Plain data holders for timeout reminder settings, with no database access of their own.
 * ServiceRemindEntity describes one reminder rule: area, service type, level, timeout stage,
 * target, channels and intervals. It turns its numeric codes into display text through read-only
 * properties. ServiceRemindSaveEntity carries the values of a save, with service types and targets
 * held as strings rather than single IDs. ServiceRemindUsersEntity holds one target entry with a
 * RemindID, and ServiceRemindCountEntity holds per-stage counts for the platform, SMS and mail
 * channels. The label properties read only fields already set, so any name they return must be
 * assigned first.
 */
using System;
using System.Data.SqlClient;

using BelleRia.Base;
using BelleRia;
using WorkFlowLib;
namespace ServiceLib
{
    /// <summary>
    /// 超时提醒配置Entity
    /// </summary>
    public class ServiceRemindEntity
    {
        #region 私有变量
        /// <summary>
        /// The fields from _ID to _TimeInMinute are private. _IntervalInMinute, _IntervalOutMinute,
        /// _ChangeTargetType, _ChangeTargetID and _TimeOutRemindType are public, so those five can
        /// be written directly as well as through their properties, which use the same storage.
        /// </summary>
        private long _ID;
        /// <summary>
        /// 区域
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// 事务类型
        /// </summary>
        private long _ServiceTypeID;
        /// <summary>
        /// 事务级别
        /// </summary>
        private long _ServiceLevelID;
        /// <summary>
        /// 提醒时间阶段0:派工超时1:处理超时2:回访超时3:反馈超时4:跟进超时5:联系单位超时6:预约超时
        /// </summary>
        private int _TimeOutType;
        /// <summary>
        /// 超时时间单位为分钟
        /// </summary>
        private int _TimeOutMinute;
        /// <summary>
        /// 提醒对象类型1.受理人2.负责人
        /// </summary>
        private int _RemindTargetType;
        /// <summary>
        /// 提醒对象ID
        /// </summary>
        private long _RemindTargetID;
        /// <summary>
        /// 提醒对象部门
        /// </summary>
        private string _RemindTargetDepartment;
        /// <summary>
        /// 是否短信提醒
        /// </summary>
        private int _IsSmsRemind;
        /// <summary>
        /// 是否平台内提醒
        /// </summary>
        private int _IsPlatFormRemind;
        /// <summary>
        /// 是否邮件提醒
        /// </summary>
        private int _IsMailRemind;

        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime _CreateDateTime;
        /// <summary>
        /// 创建人
        /// </summary>
        private long _CreateUserID;
        /// <summary>
        /// 创建用户名
        /// </summary>
        private string _CreateUserName;
        /// <summary>
        /// 超时时长（分钟）
        /// </summary>
        private long _TimeInMinute;
        /// <summary>
        /// 发送间隔（分钟）
        /// </summary>
        public long _IntervalInMinute;
        /// <summary>
        /// 超时后发送间隔
        /// </summary>
        public long _IntervalOutMinute;
        /// <summary>
        /// 反馈更改类型
        /// </summary>
        public int _ChangeTargetType;
        /// <summary>
        /// 反馈更改对象
        /// </summary>
        public long _ChangeTargetID;

        /// <summary>
        /// 超时状态邮件提醒类型 0：流程一成不变 1:流程在进行中 2:流程步骤状态发生改变
        /// </summary>
        public int _TimeOutRemindType;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceRemindEntity()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="precinctID">区域</param>
        /// <param name="serviceTypeID">事务类型</param>
        /// <param name="serviceLevelID">事务级别</param>
        /// <param name="timeOutType">提醒时间阶段0:派工超时1:处理超时2:回访超时3:反馈超时4:跟进超时5:联系单位超时6:预约超时</param>
        /// <param name="timeOutMinute">超时时间单位为分钟</param>
        /// <param name="remindTargetType">提醒对象类型1.受理人2.负责人</param>
        /// <param name="remindTargetID">提醒对象ID</param>
        /// <param name="remindTargetDepartment">提醒对象部门</param>
        /// <param name="isSmsRemind">是否短信提醒</param>
        /// <param name="isPlatFormRemind">是否平台内提醒</param>
        /// <param name="isMailRemind">是否邮件提醒</param>
        /// <param name="createDateTime">创建日期</param>
        /// <param name="createUserID">创建人</param>
        /// <param name="createUserName">创建用户名</param>
        public ServiceRemindEntity(long iD, long precinctID, long serviceTypeID, long serviceLevelID, int timeOutType, int timeOutMinute, int remindTargetType, long remindTargetID, string remindTargetDepartment, int isSmsRemind, int isPlatFormRemind, int isMailRemind, DateTime createDateTime, long createUserID, string createUserName)
        {
            // Sets the fifteen core fields. TimeInMinute, the two interval values,
            // ChangeTargetType, ChangeTargetID and TimeOutRemindType keep 0 until they are set
            // through properties. Every name field, such as PrecinctName or RemindTargetName,
            // keeps null.
            this._ID = iD;
            this._PrecinctID = precinctID;
            this._ServiceTypeID = serviceTypeID;
            this._ServiceLevelID = serviceLevelID;
            this._TimeOutType = timeOutType;
            this._TimeOutMinute = timeOutMinute;
            this._RemindTargetType = remindTargetType;
            this._RemindTargetID = remindTargetID;
            this._RemindTargetDepartment = remindTargetDepartment;
            this._IsSmsRemind = isSmsRemind;
            this._IsPlatFormRemind = isPlatFormRemind;
            this._IsMailRemind = isMailRemind;
            this._CreateDateTime = createDateTime;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
        }
        #endregion

        #region 属性
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// This and the other name fields declared beside their properties (service type, level,
        /// target, target department and change target) have no constructor parameter. They stay
        /// null until assigned.
        /// </summary>
        private string _PrecinctName;
        public string PrecinctName
        {
            set { _PrecinctName = value; }
            get { return _PrecinctName; }
        }

        /// <summary>
        /// 事务类型
        /// </summary>
        public long ServiceTypeID
        {
            set { _ServiceTypeID = value; }
            get { return _ServiceTypeID; }
        }

        private string _ServiceTypeName;
        public string ServiceTypeName
        {
            set { _ServiceTypeName = value; }
            get { return _ServiceTypeName; }
        }

        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }

        /// <summary>
        /// 事务级别
        /// </summary>
        public long ServiceLevelID
        {
            set { _ServiceLevelID = value; }
            get { return _ServiceLevelID; }
        }

        private string _ServiceLevelName;
        public string ServiceLevelName
        {
            set { _ServiceLevelName = value; }
            get { return _ServiceLevelName; }
        }

        /// <summary>
        /// 提醒时间阶段0:派工超时1:处理超时2:回访超时3:反馈超时4:跟进超时5:联系单位超时6:预约超时
        /// </summary>
        public int TimeOutType
        {
            set { _TimeOutType = value; }
            get { return _TimeOutType; }
        }

        /// <summary>
        /// Codes 0 to 6 map to the stage labels listed on TimeOutType; for example, 4 gives 跟进超时.
        /// Any other value, negative ones included, gives an empty string. This differs from
        /// ServiceRemindCountEntity, which never returns empty.
        /// </summary>
        public string TimeOutTypeName
        {
            get
            {
                string remindname = "";
                switch (TimeOutType)
                {
                    case 0:
                        remindname = "派工超时";
                        break;
                    case 1:
                        remindname = "处理超时";
                        break;
                    case 2:
                        remindname = "回访超时";
                        break;
                    case 3:
                        remindname = "反馈超时";
                        break;
                    case 4:
                        remindname = "跟进超时";
                        break;
                    case 5:
                        remindname = "联系单位超时";
                        break;
                    case 6:
                        remindname = "预约超时";
                        break;

                }
                return remindname;
            }
        }
        /// <summary>
        /// 超时时间单位为分钟
        /// </summary>
        public int TimeOutMinute
        {
            set { _TimeOutMinute = value; }
            get { return _TimeOutMinute; }
        }

        /// <summary>
        /// 提醒对象类型1.受理人2.负责人
        /// </summary>
        public int RemindTargetType
        {
            set { _RemindTargetType = value; }
            get { return _RemindTargetType; }
        }
        /// <summary>
        /// 提醒对象ID
        /// </summary>
        public long RemindTargetID
        {
            set { _RemindTargetID = value; }
            get { return _RemindTargetID; }
        }
        private string _RemindTargetName;
        public string RemindTargetName
        {
            set { _RemindTargetName = value; }
            get { return _RemindTargetName; }
        }
        /// <summary>
        /// 提醒对象部门
        /// </summary>
        public string RemindTargetDepartment
        {
            set { _RemindTargetDepartment = value; }
            get { return _RemindTargetDepartment; }
        }

        private string _RemindTargetDepartmentName;
        public string RemindTargetDepartmentName
        {
            set { _RemindTargetDepartmentName = value; }
            get { return _RemindTargetDepartmentName; }
        }

        /// <summary>
        /// 提醒对象
        /// </summary>
        public string RemindTargetInfo
        {
            get
            {
                // Codes 1 to 5 and 10 return fixed labels. Codes 6, 7, 8 and 9 return
                // RemindTargetName as it was set, which is null if never assigned. Any other code,
                // including the default 0, gives an empty string. The codes handled here run from
                // 1 to 10.
                if (_RemindTargetType == 1)
                {
                    return "受理人";
                }
                else if (_RemindTargetType == 7)
                {
                    return RemindTargetName;
                }
                else if (_RemindTargetType == 8)
                {
                    return RemindTargetName;
                }
                else if (_RemindTargetType == 4)
                {
                    return "流程监控人";
                }
                else if (_RemindTargetType == 5)
                {
                    return "流程监控人领导";
                }
                else if (_RemindTargetType == 6)
                {
                    return RemindTargetName;
                }
                else if (_RemindTargetType == 2)
                {
                    return "负责人";
                }
                else if (_RemindTargetType == 3)
                {
                    return "受理人领导";
                }
                else if (_RemindTargetType == 9)
                {
                    return RemindTargetName;
                }
                else if (_RemindTargetType == 10)
                {
                    return "部门负责人";
                }
                else return "";
            }
        }

        /// <summary>
        /// 是否短信提醒
        /// </summary>
        public int IsSmsRemind
        {
            set { _IsSmsRemind = value; }
            get { return _IsSmsRemind; }
        }
        /// <summary>
        /// 是否平台内提醒
        /// </summary>
        public int IsPlatFormRemind
        {
            set { _IsPlatFormRemind = value; }
            get { return _IsPlatFormRemind; }
        }
        /// <summary>
        /// 是否邮件提醒
        /// </summary>
        public int IsMailRemind
        {
            set { _IsMailRemind = value; }
            get { return _IsMailRemind; }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDateTime
        {
            set { _CreateDateTime = value; }
            get { return _CreateDateTime; }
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
        /// 创建人
        /// </summary>
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }

        /// <summary>
        /// 超时时长（分钟）
        /// </summary>
        public long TimeInMinute
        {
            set { _TimeInMinute = value; }
            get { return _TimeInMinute; }
        }

        /// <summary>
        /// Reads and writes the public field _IntervalInMinute, which callers can also change
        /// directly.
        /// </summary>
        public long IntervalInMinute
        {
            set { _IntervalInMinute = value; }
            get { return _IntervalInMinute; }
        }

        public long IntervalOutMinute
        {
            set{_IntervalOutMinute = value; }
            get { return _IntervalOutMinute; }
        }

        public int ChangeTargetType
        {
            set { _ChangeTargetType = value; }
            get { return _ChangeTargetType; }
        }

        private string _ChangeTargetName;
        public string ChangeTargetName
        {
            set { _ChangeTargetName = value; }
            get { return _ChangeTargetName; }
        }
        public string ChangeTargetInfo
        {
            get {
                // Codes 1 and 2 return fixed labels, and codes 3 and 4 return ChangeTargetName,
                // which is null until set. Any other value, including the default 0, gives an
                // empty string.
                if (_ChangeTargetType == 1)
                {
                    return "直属领导";
                }
                else if (_ChangeTargetType == 2)
                {
                    return "部门负责人";
                }
                else if (_ChangeTargetType == 3)
                {
                    return ChangeTargetName;
                }
                else if (_ChangeTargetType == 4)
                {
                    return ChangeTargetName;
                }else return "";
            }
        }

        public long ChangeTargetID
        {
            set { _ChangeTargetID = value; }
            get { return _ChangeTargetID; }
        }

        public int TimeOutRemindType
        {
            set { _TimeOutRemindType = value; }
            get { return _TimeOutRemindType; }
        }
        #endregion
    }
    /// <summary>
    /// 超时提醒配置保存用
    /// </summary>
    public class ServiceRemindSaveEntity
    {
        /// <summary>
        /// Every property starts at 0 or null, so a switch that is never set reads as 0.
        /// </summary>
        public ServiceRemindSaveEntity()
        { }

        public long ID { get; set; }
        public long PrecinctID { get; set; }
        /// <summary>
        /// Held as a string, unlike the single long ServiceTypeID of ServiceRemindEntity. Nothing
        /// in this class parses it.
        /// </summary>
        public string ServiceTypeIDStr { get; set; }
        public long ServiceLevelID { get; set; }
        public int TimeOutType { get; set; }
        public int TimeOutMinute { get; set; }
        /// <summary>
        /// The IsRemind values are plain ints with no range check in this class.
        /// </summary>
        public int IsRemindReceptionUser { get; set; }
        public int IsRemindOrderUser { get; set; }
        public int IsRemindReceptionUpUser { get; set; }
        public int IsRemindMonitor { get; set; }
        public int IsRemindMonitorUp { get; set; }
        public int IsRemindDepartmentUser { get; set; }
        /// <summary>
        /// These four target strings are kept raw; this class neither splits nor checks them.
        /// </summary>
        public string RemindTargetIDStr { get; set; }
        public string RemindTargetID7Str { get; set; }
        public string RemindTargetID6Str { get; set; }
        public string RemindTargetDepartmentStr { get; set; }
        public int IsSmsRemind { get; set; }
        public int IsPlatFormRemind { get; set; }
        public int IsMailRemind { get; set; }

        public int RemindTargetExtendType { get; set; }

        /// <summary>
        /// TimeInMinute through TimeOutRemindType have the same names and types as the
        /// ServiceRemindEntity properties, so their values can be copied across one to one.
        /// </summary>
        public long TimeInMinute { get; set; }

        public long IntervalInMinute { get; set; }

        public long IntervalOutMinute { get; set; }

        public int ChangeTargetType { get; set; }

        public long ChangeTargetID { get; set; }

        public int TimeOutRemindType { get; set; }

        /// <summary>
        /// These three switches have no counterpart in ServiceRemindEntity.
        /// </summary>
        public int IsRemindBusiness { get; set; }

        public int IsRemindUsers { get; set; }

        public int IsWatchUser { get; set; }

    }

    /// <summary>
    /// 人员配置保存用
    /// </summary>
    public class ServiceRemindUsersEntity
    {
        public ServiceRemindUsersEntity()
        { }

        /// <summary>
        /// RemindTargetType, RemindTargetID and RemindTargetName match the names and types in
        /// ServiceRemindEntity. RemindID is a plain long whose link to other rows is not checked
        /// here.
        /// </summary>
        public long RemindID { get; set; }

        public int RemindTargetType { get; set; }

        public long RemindTargetID { get; set; }

        public string RemindTargetName { get; set; }


        /// <summary>
        /// Left unset, it holds DateTime.MinValue.
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        public long CreateUserID { get; set; }
    }

    /// <summary>
    /// 超时提醒统计
    /// </summary>
    public class ServiceRemindCountEntity
    {
        /// <summary>
        /// 提醒时间阶段0:派工超时1:处理超时2:回访超时3:反馈超时4:跟进超时5:联系单位超时6:预约超时
        /// </summary>
        public int TimeOutType { get; set; }
        /// <summary>
        /// 提醒名称
        /// </summary>
        public string TimeOutTypeName
        {
            // Codes 0, 2, 3 and 4 have their own labels. The default covers 1 and also 5, 6 and
            // any other value, so TimeOutType 5 reads 处理提醒, the same as 1, and the result is never
            // empty.
            get {
                string remindname = "";
                switch (TimeOutType)
                {
                    case 2:
                        remindname = "回访提醒";
                        break;
                    case 3:
                        remindname = "反馈提醒";
                        break;
                    case 4:
                        remindname = "跟时提醒";
                        break;
                    case 0:
                        remindname = "派工提醒";
                        break;
                    default:
                        remindname = "处理提醒";
                        break;
                }
                return remindname;
            }
        }
        /// <summary>
        /// 平台内数量
        /// </summary>
        public int PlatCount { get; set; }
        /// <summary>
        /// 短信数量
        /// </summary>
        public int SMSCount { get; set; }
        /// <summary>
        /// 邮件数量
        /// </summary>
        public int MailCount { get; set; }


    }
}
