/*
 * Holds one building inspection plan as plain properties, each a private field with a matching
 * getter and setter and no checks. The full constructor fills twenty stored columns. The cycle
 * helpers (ScheduleID, CycErrSpan, CycErrDays, CycleValue, CycleCount), BuildName and ClassPlanID
 * are set only through their properties.
 */
using System;

namespace WyglClass.Build
{
    /// <summary>
    /// 计划、问题单表(建筑物）
    /// </summary>
    public class BuildInspectPlanEntity
    {
        /// <summary>
        /// Leaves every field at its default: numbers 0, strings null, dates DateTime.MinValue.
        /// </summary>
        public BuildInspectPlanEntity()
        {
        }


        /// <summary>
        /// Copies each argument into its field one to one; the seven fields not in the list keep
        /// their defaults until set.
        /// </summary>
        public BuildInspectPlanEntity(long iD, long buildID, DateTime planDate, byte planStatus, byte cycleTypeID, int checkItemCount, int completeCount, decimal completeRate, DateTime opStartTime, DateTime opEndTime, long opUserID, string opUserName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, long houseID, byte itemKind)
        {

            _ID = iD;
            _BuildID = buildID;
            _PlanDate = planDate;
            _PlanStatus = planStatus;
            _CycleTypeID = cycleTypeID;
            _CheckItemCount = checkItemCount;
            _CompleteCount = completeCount;
            _CompleteRate = completeRate;
            _OpStartTime = opStartTime;
            _OpEndTime = opEndTime;
            _OpUserID = opUserID;
            _OpUserName = opUserName;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
            _HouseID = houseID;
            _ItemKind = itemKind;
        }


        /// <summary>
        /// 分类方案ID
        /// </summary>
        private long _ScheduleID;
        public long ScheduleID
        {
            get { return _ScheduleID; }
            set { _ScheduleID = value; }
        }

        /// <summary>
        /// 最新计划开始时间至上周期结束时间差,用于生成新计划时判断新计划是否超出
        /// </summary>
        private short _CycErrSpan;
        /// <summary>
        /// Stored as a short, so unlike CycErrDays it holds only -32768 to 32767.
        /// </summary>
        public short CycErrSpan
        {
            get { return _CycErrSpan; }
            set { _CycErrSpan = value; }
        }

        /// <summary>
        /// 间隔时间转换为分钟数
        /// </summary>
        private int _CycErrDays;
        public int CycErrDays
        {
            get { return _CycErrDays; }
            set { _CycErrDays = value; }
        }
        
        /// <summary>
        /// 计划周期具体值
        /// </summary>
        private int _CycleValue;
        public int CycleValue
        {
            get { return _CycleValue; }
            set { _CycleValue = value; }
        }
        
        /// <summary>
        /// 计划周期内计划总数
        /// </summary>
        private int _CycleCount;
        public int CycleCount
        {
            get { return _CycleCount; }
            set { _CycleCount = value; }
        }

        
        /// <summary>
        /// ID
        /// </summary>
        private long _ID;
        /// <summary>
        /// For new rows, this is the identity that BuildInspectPlan.add returns through
        /// SCOPE_IDENTITY().
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 楼栋ID
        /// </summary>
        private long _BuildID;
        /// <summary>
        /// BuildInspectPlan.add rejects an empty, non-numeric or "0" BuildID, so rows inserted
        /// there carry a nonzero value here.
        /// </summary>
        public long BuildID
        {
            get { return _BuildID; }
            set { _BuildID = value; }
        }

        /// <summary>
        /// 楼栋名称
        /// </summary>
        private string _BuildName;
        public string BuildName
        {
            get { return _BuildName; }
            set { _BuildName = value; }
        }

        /// <summary>
        /// 计划日期
        /// </summary>
        private DateTime _PlanDate;
        /// <summary>
        /// DateTime is not nullable, so an unset plan date reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }


        /// <summary>
        /// 计划状态 0:未执行 1:执行中 2:已执行
        /// </summary>
        private byte _PlanStatus;
        /// <summary>
        /// Any byte value is accepted here, while BuildInspectPlan.add and update only write "0",
        /// "1" or "2".
        /// </summary>
        public byte PlanStatus
        {
            get { return _PlanStatus; }
            set { _PlanStatus = value; }
        }


        /// <summary>
        /// 周期类型ID 0:每天 1:每周 2:每月 3:每季度 4:每半年 5:每年 6:每两年 7:每三年 8:每五年
        /// </summary>
        private byte _CycleTypeID;
        /// <summary>
        /// BuildInspectPlan only writes cycle types 0 to 8, the range checked in add and update.
        /// </summary>
        public byte CycleTypeID
        {
            get { return _CycleTypeID; }
            set { _CycleTypeID = value; }
        }


        /// <summary>
        /// 工作检查项目数
        /// </summary>
        private int _CheckItemCount;
        /// <summary>
        /// BuildInspectPlan.add stores 0 when no numeric count is given, so 0 can mean either none
        /// or not supplied.
        /// </summary>
        public int CheckItemCount
        {
            get { return _CheckItemCount; }
            set { _CheckItemCount = value; }
        }


        /// <summary>
        /// 工作检查项目完成数
        /// </summary>
        private int _CompleteCount;
        public int CompleteCount
        {
            get { return _CompleteCount; }
            set { _CompleteCount = value; }
        }


        /// <summary>
        /// 工作检查项目完成率
        /// </summary>
        private decimal _CompleteRate;
        /// <summary>
        /// Kept as a decimal. BuildInspectPlan.add stores 0 when no numeric rate is given, and
        /// nothing here derives the rate from CheckItemCount and CompleteCount.
        /// </summary>
        public decimal CompleteRate
        {
            get { return _CompleteRate; }
            set { _CompleteRate = value; }
        }


        /// <summary>
        /// 操作开始时间
        /// </summary>
        private DateTime _OpStartTime;
        /// <summary>
        /// Like the other dates, unset start and end times read as DateTime.MinValue;
        /// BuildInspectPlan.add leaves these columns out when no time is given.
        /// </summary>
        public DateTime OpStartTime
        {
            get { return _OpStartTime; }
            set { _OpStartTime = value; }
        }


        /// <summary>
        /// 操作结束时间
        /// </summary>
        private DateTime _OpEndTime;
        public DateTime OpEndTime
        {
            get { return _OpEndTime; }
            set { _OpEndTime = value; }
        }


        /// <summary>
        /// 操作人
        /// </summary>
        private long _OpUserID;
        /// <summary>
        /// 0 stands for no operator, matching add and update, which skip an OpUserID of "0".
        /// </summary>
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        private string _OpUserName;
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
        }


        /// <summary>
        /// 创建人
        /// </summary>
        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }


        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }


        /// <summary>
        /// 更新人
        /// </summary>
        private long _UpdateUserID;
        /// <summary>
        /// BuildInspectPlan.add writes 0 here for a new row, and update writes the session user.
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 更新人姓名
        /// </summary>
        private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }


        /// <summary>
        /// 更新日期
        /// </summary>
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }


        /// <summary>
        /// 门禁ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// Set by the constructor but not written by BuildInspectPlan.add or update.
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }


        /// <summary>
        /// 子检查项类别 1:老生成检查单 2:设备接入新生成检查单 3:传感数据设备
        /// </summary>
        private byte _ItemKind;
        /// <summary>
        /// Stored as a byte. The constructor sets it, but the add and update methods of
        /// BuildInspectPlan do not write it.
        /// </summary>
        public byte ItemKind
        {
            get { return _ItemKind; }
            set { _ItemKind = value; }
        }

        /// <summary>
        /// 计划所属计划表ID
        /// </summary>
        private long _ClassPlanID;
        /// <summary>
        /// Not filled by the full constructor, so it stays 0 unless assigned.
        /// </summary>
        public long ClassPlanID
        {
            get { return _ClassPlanID; }
            set { _ClassPlanID = value; }
        }
 
    }
}
