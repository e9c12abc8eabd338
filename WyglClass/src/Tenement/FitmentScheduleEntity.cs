/*
 * Carries one fitment schedule record: its name, year, house, audit state, cycle settings and the
 * create, update and audit fields with user names, plus HouseName and FromFitment. Apart from
 * plain accessors, its only logic is CycleTypeName, a display label chosen from the numeric
 * CycleType.
 */
using System;
 
namespace WyglClass.Tenement
{  
	public class FitmentScheduleEntity
	{
		/// <summary>
		/// Value-type fields that are not assigned keep their defaults: 0, false or
		/// DateTime.MinValue.
		/// </summary>
		private long _ID;
		private string _ScheduleName;
		private int _ScheduleYear;
		private DateTime _ScheduleDate;
		private long _ScheduleUserID;
		private string _ScheduleUserName;
		private long _HouseID;
		private decimal _FinishRate;
		private byte _IsAudit;
		private long _AuditUserID;
		private string _AuditUserName;
		private DateTime _AuditDate;
		private string _Remark;
		private long _CreateUserID;
		private string _CreateUserName;
		private DateTime _CreateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private DateTime _UpdateDate;
        /// <summary>
        /// _IsAuto and _CycleType are set by the full constructor, while _HouseName and
        /// _FromFitment are set only through their properties.
        /// </summary>
        private int _IsAuto;
        private int _CycleType;
        private string _HouseName;
        private bool _FromFitment;
		
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

		public FitmentScheduleEntity()
		{
		}
 
        /// <summary>
        /// The last two parameters come as cycleType and then isAuto, the reverse of the field
        /// order. Positional callers must therefore pass the cycle code before the auto flag.
        /// HouseName and FromFitment stay at null and false.
        /// </summary>
        public FitmentScheduleEntity(
			long iD, 
			string scheduleName, 
			int scheduleYear, 
			DateTime scheduleDate, 
			long scheduleUserID, 
			string scheduleUserName, 
			long houseID, 
			decimal finishRate, 
			byte isAudit, 
			long auditUserID, 
			string auditUserName, 
			DateTime auditDate, 
			string remark, 
			long createUserID, 
			string createUserName, 
			DateTime createDate, 
			long updateUserID, 
			string updateUserName, 
			DateTime updateDate
,int cycleType,int isAuto
			)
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
			this._IsAuto = isAuto;
            this._CycleType = cycleType;
        }
        
		public long ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public string ScheduleName
		{
			get { return _ScheduleName; }
			set { _ScheduleName = value; }
		}

		public int ScheduleYear
		{
			get { return _ScheduleYear; }
			set { _ScheduleYear = value; }
		}

		public DateTime ScheduleDate
		{
			get { return _ScheduleDate; }
			set { _ScheduleDate = value; }
		}

		public long ScheduleUserID
		{
			get { return _ScheduleUserID; }
			set { _ScheduleUserID = value; }
		}

		public string ScheduleUserName
		{
			get { return _ScheduleUserName; }
			set { _ScheduleUserName = value; }
		}

		public long HouseID
		{
			get { return _HouseID; }
			set { _HouseID = value; }
		}

		public decimal FinishRate
		{
			get { return _FinishRate; }
			set { _FinishRate = value; }
		}

		public byte IsAudit
		{
			get { return _IsAudit; }
			set { _IsAudit = value; }
		}

		public long AuditUserID
		{
			get { return _AuditUserID; }
			set { _AuditUserID = value; }
		}

		public string AuditUserName
		{
			get { return _AuditUserName; }
			set { _AuditUserName = value; }
		}

		public DateTime AuditDate
		{
			get { return _AuditDate; }
			set { _AuditDate = value; }
		}

		public string Remark
		{
			get { return _Remark; }
			set { _Remark = value; }
		}

		public long CreateUserID
		{
			get { return _CreateUserID; }
			set { _CreateUserID = value; }
		}

		public string CreateUserName
		{
			get { return _CreateUserName; }
			set { _CreateUserName = value; }
		}

		public DateTime CreateDate
		{
			get { return _CreateDate; }
			set { _CreateDate = value; }
		}

		public long UpdateUserID
		{
			get { return _UpdateUserID; }
			set { _UpdateUserID = value; }
		}

		public string UpdateUserName
		{
			get { return _UpdateUserName; }
			set { _UpdateUserName = value; }
		}

		public DateTime UpdateDate
		{
			get { return _UpdateDate; }
			set { _UpdateDate = value; }
        }

        /// <summary>
        /// A plain flag with no logic here; neither constructor sets it, so it starts as false.
        /// </summary>
        public bool FromFitment
        {
            get { return _FromFitment; }
            set { _FromFitment = value; }
        }

        /// <summary>
        /// 周期类别（1日 2周 3双周 4半月 5月 6季度 7半年 8年）
        /// </summary>
        public int CycleType
        {
            get { return _CycleType; }
            set { _CycleType = value; }
        }
        /// <summary>
        /// 是否自动生成计划
        /// </summary>
        public int IsAuto
        {
            get { return _IsAuto; }
            set { _IsAuto = value; }
        }

        /// <summary>
        /// 周期类别名称
        /// </summary>
        public string CycleTypeName
        {
            // Maps each of the codes 1 to 8 to one fixed label; for example, CycleType 4 yields 半月
            // and 6 yields 季. The label is recomputed on every read and has no setter, so it
            // always follows the current CycleType.
            get
            {
                string name = string.Empty;
                switch (this.CycleType)
                {
                    case 1:
                        name = "日";
                        break;
                    case 2:
                        name = "周";
                        break;
                    case 3:
                        name = "双周";
                        break;
                    case 4:
                        name = "半月";
                        break;
                    case 5:
                        name = "月";
                        break;
                    case 6:
                        name = "季";
                        break;
                    case 7:
                        name = "半年";
                        break;
                    case 8:
                        name = "年";
                        break;
                    // Any other code, including the default 0 of a schedule built with the
                    // parameterless constructor, yields an empty string rather than an exception.
                    default:
                        name = "";
                        break;
                }
                return name;
            }
        }
    }
}
