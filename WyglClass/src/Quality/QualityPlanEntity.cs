/*
 * Holds one quality plan row: its schedule, point item, precinct, planned and actual check times,
 * scores, counts, audit users and cycle settings. Each value sits in a private field behind a
 * plain get/set property, with no checks. One constructor leaves every field at its type default.
 * The other sets all fields at once from positional arguments.
 */
using System;
namespace WyglClass.Quality
{
    /// <summary>
    /// 实体类QualityPlanEntity 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class QualityPlanEntity
    {
        /// <summary>
        /// Numeric fields start at 0, strings at null and every DateTime at DateTime.MinValue until
        /// a property is set.
        /// </summary>
        public QualityPlanEntity()
        { }
        #region Model
        private long _ID;
        private long _SchduleID;
        private long _PointItemID;
        private long _PrecinctID;
        /// <summary>
        /// Held as a byte flag rather than a bool, so values other than 0 and 1 can be stored.
        /// </summary>
        private byte _IsChecked;
        private DateTime _PlanDate;
        /// <summary>
        /// Declared next to PlanDate, but in the full constructor it is passed after FrequencyID,
        /// near the end of the list.
        /// </summary>
        private DateTime _PlanEndDate;
        private long _PlanUserID;
        private string _PlanUserName;
        private long _CheckUserID;
        private string _CheckUserName;
        private DateTime _CheckDate;
        private DateTime _CheckStart;
        private DateTime _CheckEnd;
        /// <summary>
        /// ItemScore and CheckScore are decimals, so scores keep their fractional parts exactly.
        /// </summary>
        private decimal _ItemScore;
        private decimal _CheckScore;
        private int _ItemCount;
        private int _NoPassCount;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        private long _FrequencyID;
        /// <summary>
        /// The three cycle fields are held as long, which is wider than the byte and int types
        /// QualityFrequency's ConvertEntity parses for frequencies.
        /// </summary>
        private long _CycleCount;
        private long _CycleType;
        private long _CycleValue;

        /// <summary>
        /// The arguments are positional and do not follow the field order. After updateDate come
        /// FrequencyID, PlanEndDate, CycleCount, CycleType and CycleValue, so callers must follow
        /// this list exactly. Strings are stored as given, including null.
        /// </summary>
        public QualityPlanEntity(long iD, long schduleID, long pointItemID, long precinctID, byte isChecked, DateTime planDate, long planUserID, string planUserName, long checkUserID, string checkUserName, DateTime checkDate, DateTime checkStart, DateTime checkEnd, decimal itemScore, decimal checkScore, int itemCount, int noPassCount, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate,long FrequencyID,DateTime PlanEndDate,  long CycleCount,  long CycleType,long CycleValue)
        {
            this._ID = iD;
            this._SchduleID = schduleID;
            this._PointItemID = pointItemID;
            this._PrecinctID = precinctID;
            this._IsChecked = isChecked;
            this._PlanDate = planDate;
            this._PlanUserID = planUserID;
            this._PlanUserName = planUserName;
            this._CheckUserID = checkUserID;
            this._CheckUserName = checkUserName;
            this._CheckDate = checkDate;
            this._CheckStart = checkStart;
            this._CheckEnd = checkEnd;
            this._ItemScore = itemScore;
            this._CheckScore = checkScore;
            this._ItemCount = itemCount;
            this._NoPassCount = noPassCount;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._FrequencyID = FrequencyID;
            // PlanEndDate is the only DateTime assigned out of its field order, so a swapped
            // argument here would go unnoticed by the compiler.
            this._PlanEndDate = PlanEndDate;
            this._CycleCount = CycleCount;
            this._CycleType = CycleType;
            this._CycleValue = CycleValue;
        }
        /// <summary>
        /// The identity value has no validation, so 0 is accepted as well as any assigned key.
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 计划ID
        /// </summary>
        public long SchduleID
        {
            set { _SchduleID = value; }
            get { return _SchduleID; }
        }
        /// <summary>
        /// 项ID
        /// </summary>
        public long PointItemID
        {
            set { _PointItemID = value; }
            get { return _PointItemID; }
        }
        /// <summary>
        /// 楼幢ID
        /// </summary>
        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }
        /// <summary>
        /// 是否已生成精准计划
        /// </summary>
        public byte IsChecked
        {
            // Any byte is accepted; the property does not limit it to 0 or 1.
            set { _IsChecked = value; }
            get { return _IsChecked; }
        }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate
        {
            // PlanDate and PlanEndDate are independent, and nothing here checks that the end date
            // comes after the plan date.
            set { _PlanDate = value; }
            get { return _PlanDate; }
        }
        /// <summary>
        /// 计划人
        /// </summary>
        public long PlanUserID
        {
            set { _PlanUserID = value; }
            get { return _PlanUserID; }
        }
        /// <summary>
        /// 计划人名称
        /// </summary>
        public string PlanUserName
        {
            set { _PlanUserName = value; }
            get { return _PlanUserName; }
        }
        /// <summary>
        /// 检查人
        /// </summary>
        public long CheckUserID
        {
            set { _CheckUserID = value; }
            get { return _CheckUserID; }
        }
        /// <summary>
        /// 检查人名
        /// </summary>
        public string CheckUserName
        {
            set { _CheckUserName = value; }
            get { return _CheckUserName; }
        }
        /// <summary>
        /// 实际执行时间
        /// </summary>
        public DateTime CheckDate
        {
            set { _CheckDate = value; }
            get { return _CheckDate; }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime CheckStart
        {
            // CheckStart and CheckEnd are set separately, and neither property compares them.
            set { _CheckStart = value; }
            get { return _CheckStart; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime CheckEnd
        {
            set { _CheckEnd = value; }
            get { return _CheckEnd; }
        }
        /// <summary>
        /// 本项分数
        /// </summary>
        public decimal ItemScore
        {
            set { _ItemScore = value; }
            get { return _ItemScore; }
        }
        /// <summary>
        /// 实得分数
        /// </summary>
        public decimal CheckScore
        {
            set { _CheckScore = value; }
            get { return _CheckScore; }
        }
        /// <summary>
        /// 检查内容个数
        /// </summary>
        public int ItemCount
        {
            // ItemCount and NoPassCount are not tied to each other, so NoPassCount can exceed
            // ItemCount without error.
            set { _ItemCount = value; }
            get { return _ItemCount; }
        }
        /// <summary>
        /// 不合格内容个数
        /// </summary>
        public int NoPassCount
        {
            set { _NoPassCount = value; }
            get { return _NoPassCount; }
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
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 修改人名
        /// </summary>
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        /// <summary>
        /// 频率编号
        /// </summary>
        public long FrequencyID
        {
            // Holds the key of a frequency row, such as the ID values QualityFrequency returns,
            // with no check that the row exists.
            set { _FrequencyID = value; }
            get { return _FrequencyID; }
        }
        /// <summary>
        /// 计划截止时间
        /// </summary>
        public DateTime PlanEndDate
        {
            set { _PlanEndDate = value; }
            get { return _PlanEndDate; }
        }
        /// <summary>
        /// 周期次数
        /// </summary>
        public long CycleCount
        {
            // The three cycle properties store and return the long values unchanged.
            set { _CycleCount = value; }
            get { return _CycleCount; }
        }
        /// <summary>
        /// 周期类型
        /// </summary>
        public long CycleType
        {
            set { _CycleType = value; }
            get { return _CycleType; }
        }
        /// <summary>
        /// 周期位置
        /// </summary>
        public long CycleValue
        {
            set { _CycleValue = value; }
            get { return _CycleValue; }
        }
        #endregion Model

    }
}
