/*
 * Holds one staff record as plain properties, with no logic beyond a status label. The long
 * constructor fills the identity, area, licence, audit-trail and project fields. HouseName, Money,
 * DepartmentName and IsDifficulty are set only through their properties. IsDifficultyName derives
 * a Chinese label from IsDifficulty each time it is read.
 */
using System;

namespace WyglClass.Build
{
	/// <summary>
	/// UsersEntity 的摘要说明
	/// </summary>
	public class UsersEntity
	{
		/// <summary>
		/// 默认构造函数
		/// </summary>
		public UsersEntity()
		{
		}

		/// <summary>
		/// 带参数的构造函数
		/// </summary>
		public UsersEntity(long iD, long userID, string userName, long precinctID, decimal manageArea, 
							string workLicense, DateTime workLicenseValidity, DateTime workLicenseCheck, long fileID, 
							DateTime createDate, long createUserID, string createUserName, 
							DateTime updateDate, long updateUserID, string updateUserName,string projectNo,int isProjectUser)
		{
			// Copies each argument straight into its field. IsDifficulty, HouseName, Money and
			// DepartmentName keep their defaults until set through their properties.
			this._ID = iD;					
			this._UserID = userID;					
			this._UserName = userName;					
			this._PrecinctID = precinctID;					
			this._ManageArea = manageArea;					
			this._WorkLicense = workLicense;					
			this._WorkLicenseValidity = workLicenseValidity;					
			this._WorkLicenseCheck = workLicenseCheck;					
			this._FileID = fileID;	
			this._CreateDate = createDate;					
			this._CreateUserID = createUserID;					
			this._CreateUserName = createUserName;					
			this._UpdateDate = updateDate;			
			this._UpdateUserID = updateUserID;					
			this._UpdateUserName = updateUserName;
		    this._ProjectNo = projectNo;
		    this._IsProjectUser = isProjectUser;
		}

        #region 属性

        /// <summary>
		/// 记录ID
		/// </summary>
		public long ID
		{
			get { return _ID; }
			set { _ID  = value; }
		}
					
		/// <summary>
		/// 员工ID
		/// </summary>
		public long UserID
		{
			get { return _UserID; }
			set { _UserID  = value; }
		}
					
		/// <summary>
		/// 姓名
		/// </summary>
		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}
					
		/// <summary>
		/// 小区ID
		/// </summary>
		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID  = value; }
		}
					
		/// <summary>
		/// 服务片区
		/// </summary>
		public decimal ManageArea
		{
			get { return _ManageArea; }
			set { _ManageArea  = value; }
		}
					
		/// <summary>
		/// 维修资质证照
		/// </summary>
		public string WorkLicense
		{
			get { return _WorkLicense; }
			set { _WorkLicense  = value; }
		}
					
		/// <summary>
		/// 证照有效期
		/// </summary>
		public DateTime WorkLicenseValidity
		{
			get { return _WorkLicenseValidity; }
			set { _WorkLicenseValidity  = value; }
		}
					
		/// <summary>
		/// 年审日期
		/// </summary>
		public DateTime WorkLicenseCheck
		{
			get { return _WorkLicenseCheck; }
			set { _WorkLicenseCheck  = value; }
		}
					
		/// <summary>
		/// 照片ID
		/// </summary>
		public long FileID
		{
			get { return _FileID; }
			set { _FileID  = value; }
		}
					
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateDate
		{
			get { return _CreateDate; }
			set { _CreateDate  = value; }
		}
					
		/// <summary>
		/// 创建人ID
		/// </summary>
		public long CreateUserID
		{
			get { return _CreateUserID; }
			set { _CreateUserID  = value; }
		}
					
		/// <summary>
		/// 创建人
		/// </summary>
		public string CreateUserName
		{
			get { return _CreateUserName; }
			set { _CreateUserName = value; }
		}
					
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime UpdateDate
		{
			get { return _UpdateDate; }
			set { _UpdateDate  = value; }
		}
					
		/// <summary>
		/// 修改人ID
		/// </summary>
		public long UpdateUserID
		{
			get { return _UpdateUserID; }
			set { _UpdateUserID  = value; }
		}
					
		/// <summary>
		/// 修改人
		/// </summary>
		public string UpdateUserName
		{
			get { return _UpdateUserName; }
			set { _UpdateUserName  = value; }
		}

		/// <summary>
		/// 人员所属房号名
		/// </summary>
		private string _HouseName;

		public string HouseName
		{
			get { return _HouseName; }
			set { _HouseName = value; }
		}
        
		/// <summary>
		/// 余额
		/// </summary>
		private decimal _Money;

		public decimal Money
		{
			get { return _Money; }
			set { _Money = value; }
		}

		/// <summary>
		/// 所属部门
		/// </summary>
		private string _DepartmentName;

		public string DepartmentName
		{
			get { return _DepartmentName; }
			set { _DepartmentName = value; }
		}

		/// <summary>
		/// Read-only: the label is recomputed from IsDifficulty on every get and cached in
		/// _IsDifficultyName.
		/// </summary>
		public string IsDifficultyName
		{
			get
			{
				// Codes map as "-1" new, "1" on trial, "2" regular, "3" left, "4" history and "0"
				// other. There is no default case, so an unknown or null code returns the last
				// label computed. For example, reading with "2" then setting "9" still returns 正式.
				// If no code has ever matched, the getter returns null.
				switch (IsDifficulty)
				{
					case "-1":
						_IsDifficultyName = "新进";
						break;
					case "1":
						_IsDifficultyName = "试用中";
						break;
					case "2":
						_IsDifficultyName = "正式";
						break;
					case "3":
						_IsDifficultyName = "离职";
						break;
					case "4":
						_IsDifficultyName = "历史";
						break;
					case "0":
						_IsDifficultyName = "其他";
						break;
				}
				return _IsDifficultyName;
			}
			
		}

        /// <summary>
        /// A string code, not a number, so the switch above matches exact text only: "2" maps to a
        /// label, but " 2" does not.
        /// </summary>
        public string IsDifficulty
        {
            get { return _IsDifficulty; }
            set { _IsDifficulty = value; }
        }

         public string ProjectNo
        {
            get { return _ProjectNo; }
            set { _ProjectNo = value; }
        }

         public int IsProjectUser
     {
            get { return _IsProjectUser; }
            set { _IsProjectUser = value; }
        }

        #endregion

        #region 定义字段
        /// <summary>
        /// Backing fields for the properties above. _IsDifficultyName has no setter and is written
        /// only by the IsDifficultyName getter.
        /// </summary>
        private long _ID;
		private long _UserID;
		private string _UserName;
		private long _PrecinctID;
		private decimal _ManageArea;
		private string _WorkLicense;
		private DateTime _WorkLicenseValidity;
		private DateTime _WorkLicenseCheck;
		private long _FileID;
		private DateTime _CreateDate;
		private long _CreateUserID;
		private string _CreateUserName;
		private DateTime _UpdateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private string _IsDifficultyName;
        private string _IsDifficulty;
        private string _ProjectNo;
        private int _IsProjectUser;

        #endregion

    }
}
