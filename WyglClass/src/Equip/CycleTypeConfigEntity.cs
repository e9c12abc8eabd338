/*
 * CycleTypeConfigEntity holds one periodic maintenance setting for an equipment class at a
 * property: identity and creation fields, a cycle type with two cycle values, status and menu type
 * bytes, and two display names that are not database fields. It has no logic of its own. Values
 * come either all at once through the full constructor or one by one through the property setters.
 * With the empty constructor every number is 0, CreateDate is DateTime.MinValue and the strings
 * are null.
 */
using System;
namespace WyglClass.Equip
{
    #region  设备周期性维护工作配置信息
    /// <summary>
    /// 设备配置周期信息实体
    /// </summary>
    public class CycleTypeConfigEntity
    {
        #region  构造函数
        /// <summary>
        /// 设备配置周期信息实体
        /// </summary>
        public CycleTypeConfigEntity()
        { }
        /// <summary>
        /// 设备配置周期信息实体
        /// </summary>
        public CycleTypeConfigEntity(long iD, DateTime createDate, long createUser, long precinctID, long eqiupClassID, string remarks, byte useStatus, byte menuType, int cycleTypeID, int cycleCount, int cycleValue)
        {
            // Copies each argument into its field one to one. HouseName and EqiupClass are not
            // among the arguments and stay null.
            _ID = iD;
            _CreateDate = createDate;
            _CreateUser = createUser;
            _PrecinctID = precinctID;
            _EqiupClassID = eqiupClassID;
            _Remarks = remarks;
            _UseStatus = useStatus;
            _MenuType = menuType;
            _CycleTypeID = cycleTypeID;
            _CycleCount = cycleCount;
            _CycleValue = cycleValue;
        }
        #endregion

        /// <summary>
        /// None of these fields are nullable, so an unset value reads as 0 or DateTime.MinValue
        /// rather than null.
        /// </summary>
        private long _ID;
        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _CreateDate;
        /// <summary>
        /// 创建人
        /// </summary>
        private long _CreateUser;
        /// <summary>
        /// 楼盘ID
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// 设备分类ID
        /// </summary>
        private long _EqiupClassID;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remarks;
        /// <summary>
        /// 状态
        /// </summary>
        private byte _UseStatus;
        /// <summary>
        /// 菜单类型
        /// </summary>
        private byte _MenuType;
        /// <summary>
        /// 周期类型ID
        /// </summary>
        private int _CycleTypeID;
        /// <summary>
        /// 周期值-周
        /// </summary>
        private int _CycleCount;
        /// <summary>
        /// 周期值-号数
        /// </summary>
        private int _CycleValue;

        #region 非数据库字段

        /// <summary>
        /// Display-only names that must be set separately after construction.
        /// </summary>
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        private string _EqiupClass;
        public string EqiupClass
        {
            get { return _EqiupClass; }
            set { _EqiupClass = value; }
        }
        #endregion
        /// <summary>
        /// 周期值-号数
        /// </summary>
        public int CycleValue
        {
            get
            {
                return _CycleValue;
            }
            set
            {
                _CycleValue = value;
            }
        }


        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// No range is checked on CycleTypeID, CycleCount or CycleValue. Any int, including 0 or a
        /// negative, is stored as given.
        /// </summary>
        public int CycleTypeID
        {
            get
            {
                return _CycleTypeID;
            }
            set
            {
                _CycleTypeID = value;
            }
        }
        /// <summary>
        /// 周期值-周
        /// </summary>
        public int CycleCount
        {
            get
            {
                return _CycleCount;
            }
            set
            {
                _CycleCount = value;
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // Non-nullable, so an entity built with the empty constructor reports
            // DateTime.MinValue here.
            get
            {
                return _CreateDate;
            }
            set
            {
                _CreateDate = value;
            }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUser
        {
            get
            {
                return _CreateUser;
            }
            set
            {
                _CreateUser = value;
            }
        }
        /// <summary>
        /// 楼盘ID
        /// </summary>
        public long PrecinctID
        {
            get
            {
                return _PrecinctID;
            }
            set
            {
                _PrecinctID = value;
            }
        }
        /// <summary>
        /// 设备分类ID
        /// </summary>
        public long EqiupClassID
        {
            get
            {
                return _EqiupClassID;
            }
            set
            {
                _EqiupClassID = value;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get
            {
                return _Remarks;
            }
            set
            {
                _Remarks = value;
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public byte UseStatus
        {
            // Stored as a byte, so the accepted values run from 0 to 255. The same applies to
            // MenuType.
            get
            {
                return _UseStatus;
            }
            set
            {
                _UseStatus = value;
            }
        }
        /// <summary>
        /// 菜单类型
        /// </summary>
        public byte MenuType
        {
            get
            {
                return _MenuType;
            }
            set
            {
                _MenuType = value;
            }
        }
    }
    #endregion
}
