/*
 * Holds one staff user's record: identity, precinct and area, work licence dates, create and
 * update stamps, department, house and balance. It is a plain property bag with no data access of
 * its own. The long constructor fills the stored fields in one call, while HouseName, Money,
 * DepartmentName and IsDifficulty are left for callers to set. IsDifficultyName is derived from
 * IsDifficulty each time it is read.
 */
namespace WyglClass.Equip
{
    using System;


    public class UsersEntity
    {
        #region 内部变量
        /// <summary>
        /// Until assigned, these keep their defaults: 0 for numbers, DateTime.MinValue for dates
        /// and null for strings.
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
        /// <summary>
        /// Written only by the IsDifficultyName getter, which keeps its last label here.
        /// </summary>
        private string _IsDifficultyName;
        private string _IsDifficulty;
        private string _ProjectNo;
        private int _IsProjectUser;
        #endregion

        #region 构造方法
        /// <summary>
        /// Leaves every field at its default, for callers that fill properties one by one.
        /// </summary>
        public UsersEntity()
        {
        }

        /// <summary>
        /// Copies its 17 arguments into the matching fields. IsDifficulty, HouseName, Money and
        /// DepartmentName are not among them and stay null or 0 until set.
        /// </summary>
        public UsersEntity(long iD, long userID, string userName, long precinctID, decimal manageArea, string workLicense, DateTime workLicenseValidity, DateTime workLicenseCheck, long fileID, DateTime createDate, long createUserID, string createUserName, DateTime updateDate, long updateUserID, string updateUserName, string projectNo, int isProjectUser)
        {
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
        #endregion

        #region 属性列表
        //工作证编号
        public long ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        //用户编号
        public long UserID
        {
            get { return this._UserID; }
            set { this._UserID = value; }
        }

        public string UserName
        {
            get { return this._UserName; }
            set { this._UserName = value; }
        }

        //所属片区编号
        public long PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        }

        //负责片区面积
        public decimal ManageArea
        {
            get { return this._ManageArea; }
            set { this._ManageArea = value; }
        }

        //工号
        public string WorkLicense
        {
            get { return this._WorkLicense; }
            set { this._WorkLicense = value; }
        }

        //物业人员工作证有效开始日期
        public DateTime WorkLicenseValidity
        {
            get { return this._WorkLicenseValidity; }
            set { this._WorkLicenseValidity = value; }
        }

        //物业人员工作证到期提醒日期
        public DateTime WorkLicenseCheck
        {
            get { return this._WorkLicenseCheck; }
            set { this._WorkLicenseCheck = value; }
        }

        //工作证图片
        public long FileID
        {
            get { return this._FileID; }
            set { this._FileID = value; }
        }

        //创建日期
        public DateTime CreateDate
        {
            get { return this._CreateDate; }
            set { this._CreateDate = value; }
        }

        //创建人编号
        public long CreateUserID
        {
            get { return this._CreateUserID; }
            set { this._CreateUserID = value; }
        }

        //创建人
        public string CreateUserName
        {
            get { return this._CreateUserName; }
            set { this._CreateUserName = value; }
        }

        //更新日期
        public DateTime UpdateDate
        {
            get { return this._UpdateDate; }
            set { this._UpdateDate = value; }
        }

        //更新人编号
        public long UpdateUserID
        {
            get { return this._UpdateUserID; }
            set { this._UpdateUserID = value; }
        }

        //更新人姓名
        public string UpdateUserName
        {
            get { return this._UpdateUserName; }
            set { this._UpdateUserName = value; }
        }

        //负责楼宇
        private string _HouseName;
        /// <summary>
        /// HouseName, Money and DepartmentName declare their fields beside the property rather than
        /// in the block above, and neither constructor sets them.
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        //用户余额
        private decimal _Money;
        public decimal Money
        {
            get { return _Money; }
            set { _Money = value; }
        }

        //所属部门
        private string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        //员工状态名称
        public string IsDifficultyName
        {
            get
            {
                switch (this.IsDifficulty)
                {
                    case "-1": _IsDifficultyName = "新进";
                        break;
                    case "1": _IsDifficultyName = "试用中";
                        break;
                    case "2": _IsDifficultyName = "正式";
                        break;
                    case "3": _IsDifficultyName = "离职";
                        break;
                    case "4": _IsDifficultyName = "历史";
                        break;
                    case "0": _IsDifficultyName = "其他";
                        break;
                }
                return this._IsDifficultyName;
            }
        }

        //员工状态(-1新进1试用2正式3离职4历史)
        public string IsDifficulty
        {
            get { return _IsDifficulty; }
            set { _IsDifficulty = value; }
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNo
        {
            get { return _ProjectNo; }
            set { _ProjectNo = value; }
        }
        /// <summary>
        /// 是否项目部人员（1：相关人员 0：操作员）
        /// </summary>
        public int IsProjectUser
        {
            get { return _IsProjectUser; }
            set { _IsProjectUser = value; }
        }
        #endregion
    }
}
