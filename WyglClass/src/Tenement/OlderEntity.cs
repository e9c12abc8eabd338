/*
 * Data holder for one Older record as ConvertEntity fills it and the save procedure reads it. It
 * combines stored columns (keys, byte status flags, dates, text) with display-only names joined in
 * from other tables. Every property just reads or writes its value, with no validation.
 */
using System;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Unset value fields keep their defaults: 0 for keys, flags and codes, and DateTime.MinValue
    /// for dates. Insert and Update pass these defaults to the save procedure as they are when an
    /// entity is only partly filled.
    /// </summary>
    public class OlderEntity
    {
        #region 字段定义
        private Int64 _ID;
        /// <summary>
        /// Kept as text, unlike the Int64 keys; ConvertEntity leaves it null when the column is
        /// empty.
        /// </summary>
        private string _DepartmentID;
        /// <summary>
        /// DepartmentName, PrecinctName, HouseName and CustomerName are filled from lookups in Get
        /// and are not among the save parameters.
        /// </summary>
        private string _DepartmentName;
        private Int64 _PrecinctID;
        private string _PrecinctName;
        private Int64 _HouseID;
        private string _HouseName;
        private Int64 _CustomerID;
        private string _CustomerName;
        /// <summary>
        /// Birthday and Gender are read from the individual-info join in Get, yet they are sent to
        /// the save procedure along with the Older fields.
        /// </summary>
        private DateTime _Birthday;
        private string _Gender;
        private byte _LivingState;
        private byte _SelfCare;
        private string _SelfCareReson;
        private byte _HealthRecord;
        private byte _OlderIdentity;
        private byte _IsAlive;
        /// <summary>
        /// Get reports a NULL IsRetire as 2, so a loaded entity holds 2 rather than 0 for that
        /// case.
        /// </summary>
        private byte _IsRetire;
        /// <summary>
        /// A NULL date column leaves DateTime.MinValue here, and that value reaches the save
        /// procedure unchanged.
        /// </summary>
        private DateTime _DeathDate;
        private byte _IsLiveIn;
        private DateTime _LiveInDate;
        private DateTime _MoveOutDate;
        private string _ChronicDisease;
        private string _Remark;
        /// <summary>
        /// ProvinceID and CityID come from the individual-info join and are only read; neither is
        /// passed to the save procedure.
        /// </summary>
        private string _ProvinceID;
        private string _CityID;
        private string _Religion;
        /// <summary>
        /// Sent to the save procedure as SqlDbType.Int, and loaded through CNullToInt.
        /// </summary>
        private int _BloodType;
        #endregion

        #region 构造函数
        /// <summary>
        /// Used by ConvertEntity, which then sets the properties one at a time.
        /// </summary>
        public OlderEntity()
        {

        }

        /// <summary>
        /// Sets all 28 backing fields, but not the auto-properties EduLevel, VocationID, Education
        /// and Vocation, which stay 0 or null. isRetire comes last in the parameter list, although
        /// its field sits between IsAlive and DeathDate.
        /// </summary>
        public OlderEntity(Int64 iD, string departmentID, string departmentName, Int64 precinctID, string precinctName, Int64 houseID, string houseName, Int64 customerID, string customerName, DateTime Birthday, string gender, byte livingState, byte selfCare, string selfCareReson, byte healthRecord, byte olderIdentity, byte isAlive, DateTime deathDate, byte isLiveIn, DateTime liveInDate, DateTime moveOutDate, string chronicDisease, string remark, string provinceID, string cityID, string religion,Int32 bloodType,byte isRetire)
        {
            this._ID = iD;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
            this._PrecinctID = precinctID;
            this._PrecinctName = precinctName;
            this._HouseID = houseID;
            this._HouseName = houseName;
            this._CustomerID = customerID;
            this._CustomerName = customerName;
            this._Birthday = Birthday;
            this._Gender = gender;
            this._LivingState = livingState;
            this._SelfCare = selfCare;
            this._SelfCareReson = selfCareReson;
            this._HealthRecord = healthRecord;
            this._OlderIdentity = olderIdentity;
            this._IsAlive = isAlive;
            this._DeathDate = deathDate;
            this._IsLiveIn = isLiveIn;
            this._LiveInDate = liveInDate;
            this._MoveOutDate = moveOutDate;
            this._ChronicDisease = chronicDisease;
            this._Remark = remark;
            this._ProvinceID = provinceID;
            this._CityID = cityID;
            this._Religion = religion;
            this._BloodType = bloodType;
            this._IsRetire = isRetire;
        }
        #endregion
        #region 属性

        public Int64 ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        public string DepartmentID
        {
            get { return this._DepartmentID; }
            set { this._DepartmentID = value; }
        }
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { this._DepartmentName = value; }
        }
        public Int64 PrecinctID
        {
            get { return this._PrecinctID; }
            set { this._PrecinctID = value; }
        }
        public string PrecinctName
        {
            get { return this._PrecinctName; }
            set { this._PrecinctName = value; }
        }
        public Int64 HouseID
        {
            get { return this._HouseID; }
            set { this._HouseID = value; }
        }
        public string HouseName
        {
            get { return _HouseName; }
            set { this._HouseName = value; }
        }
        public Int64 CustomerID
        {
            get { return _CustomerID; }
            set { this._CustomerID = value; }
        }
        public string CustomerName
        {
            get { return this._CustomerName; }
            set { this._CustomerName = value; }
        }
        public DateTime Birthday
        {
            get { return this._Birthday; }
            set { this._Birthday = value; }
        }
        public string Gender
        {
            get { return this._Gender; }
            set { this._Gender = value; }
        }
        public byte LivingState
        {
            get { return this._LivingState; }
            set { this._LivingState = value; }
        }
        public byte SelfCare
        {
            get { return _SelfCare; }
            set { this._SelfCare = value; }
        }
        public string SelfCareReson
        {
            get { return _SelfCareReson; }
            set { this._SelfCareReson = value; }
        }
        public byte HealthRecord
        {
            get { return this._HealthRecord; }
            set { this._HealthRecord = value; }
        }
        public byte OlderIdentity
        {
            get { return this._OlderIdentity; }
            set { this._OlderIdentity = value; }
        }
        public byte IsAlive
        {
            get { return this._IsAlive; }
            set { this._IsAlive = value; }
        }
        public DateTime DeathDate
        {
            get { return this._DeathDate; }
            set { this._DeathDate = value; }
        }
        public byte IsLiveIn
        {
            get { return this._IsLiveIn; }
            set { this._IsLiveIn = value; }
        }
        public DateTime LiveInDate
        {
            get { return this._LiveInDate; }
            set { this._LiveInDate = value; }
        }
        public DateTime MoveOutDate
        {
            get { return this._MoveOutDate; }
            set { this._MoveOutDate = value; }
        }
        public string ChronicDisease
        {
            get { return this._ChronicDisease; }
            set { this._ChronicDisease = value; }
        }
        public string Remark
        {
            get { return this._Remark; }
            set { this._Remark = value; }
        }
        public string ProvinceID
        {
            get { return this._ProvinceID; }
            set { this._ProvinceID = value; }
        }
        public string CityID
        {
            get { return _CityID; }
            set { _CityID = value; }
        }
        public string Religion
        {
            get { return this._Religion; }
            set { this._Religion = value; }
        }
        public int BloodType
        {
            get { return _BloodType; }
            set { _BloodType = value; }
        }
        /// <summary>
        /// EduLevel and VocationID are sent to the save procedure. Education and Vocation are the
        /// matching display names from the parameter joins in Get and are only read.
        /// </summary>
        public int EduLevel { get; set; }
        public int VocationID { get; set; }
        public string Education { get; set; }
        public string Vocation { get; set; }

        public byte IsRetire
        {
            get { return _IsRetire; }
            set { _IsRetire = value; }
        }

        #endregion
    }
}
