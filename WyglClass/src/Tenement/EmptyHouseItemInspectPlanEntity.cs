/*
 * Holds one empty-house inspection plan as a plain data object: the house, plan date, status and
 * cycle type, counts of check items and completed items with a completion rate, operation start
 * and end times, and operator, creator and updater IDs with names. Every property is a get/set
 * pair over a private field with no checks or derived values.
 */
using System;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 空置房查验计划实体
    /// </summary>
    public class EmptyHouseItemInspectPlanEntity
    {
        /// <summary>
        /// These are the backing fields for the properties below. The full constructor sets all of
        /// them except _HouseName, which is filled only through its property.
        /// </summary>
        private long _ID;
        private long _HouseID;
        private string _HouseName;
        private DateTime _PlanDate;
        private byte _PlanStatus;
        private byte _CycleTypeID;
        private int _CheckItemCount;
        private int _CompleteCount;
        /// <summary>
        /// _CompleteRate is stored as given and is not computed from _CompleteCount and
        /// _CheckItemCount in this class.
        /// </summary>
        private decimal _CompleteRate;
        private DateTime _OpStartTime;
        private DateTime _OpEndTime;
        private long _OpUserID;
        private string _OpUserName;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        
        #region "用于界面显示的变量"
        /// <summary>
        /// This value is kept apart from the data fields and is set only through its property,
        /// never by a constructor.
        /// </summary>
        private string _CycErrSpanName;
        public string CycErrSpanName { get { return _CycErrSpanName; } set { _CycErrSpanName=value; } }
        #endregion

        #region "构造函数"
        /// <summary>
        /// The empty constructor leaves numbers at 0, dates at DateTime.MinValue and strings null,
        /// for callers that fill properties one by one.
        /// </summary>
        public EmptyHouseItemInspectPlanEntity()
        {

        }
        /// <summary>
        /// Takes the values in field order but has no houseName parameter, so HouseName stays null
        /// until it is set through its property.
        /// </summary>
        public EmptyHouseItemInspectPlanEntity(long iD, long houseID, DateTime planDate, byte planStatus, byte cycleTypeID, int checkItemCount, int completeCount, decimal completeRate, DateTime opStartTime, DateTime opEndTime, long opUserID, string opUserName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            this._ID = iD;
            this._HouseID = houseID;
            this._PlanDate = planDate;
            this._PlanStatus = planStatus;
            this._CycleTypeID = cycleTypeID;
            this._CheckItemCount = checkItemCount;
            this._CompleteCount = completeCount;
            this._CompleteRate = completeRate;
            this._OpStartTime = opStartTime;
            this._OpEndTime = opEndTime;
            this._OpUserID = opUserID;
            this._OpUserName = opUserName;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }
        #endregion

        #region "属性模块"


		/// <summary>
		/// Plain accessors with no validation, so any value, such as a negative count or ID, is
		/// stored as given.
		/// </summary>
		public long ID
		{
			get {  return _ID; }
			set {  _ID = value; }
		}
		public long HouseID
		{
			get {  return _HouseID; }
			set {  _HouseID = value; }
		}
		public string HouseName
		{
			get {  return _HouseName; }
			set {  _HouseName = value; }
		}
		public DateTime PlanDate
		{
			get {  return _PlanDate; }
			set {  _PlanDate = value; }
		}
		public byte PlanStatus
		{
			get {  return _PlanStatus; }
			set {  _PlanStatus = value; }
		}
		public byte CycleTypeID
		{
			get {  return _CycleTypeID; }
			set {  _CycleTypeID = value; }
		}
		public int CheckItemCount
		{
			get {  return _CheckItemCount; }
			set {  _CheckItemCount = value; }
		}
		public int CompleteCount
		{
			get {  return _CompleteCount; }
			set {  _CompleteCount = value; }
		}
		public decimal CompleteRate
		{
			get {  return _CompleteRate; }
			set {  _CompleteRate = value; }
		}
		public DateTime OpStartTime
		{
			get {  return _OpStartTime; }
			set {  _OpStartTime = value; }
		}
		public DateTime OpEndTime
		{
			get {  return _OpEndTime; }
			set {  _OpEndTime = value; }
		}
		public long OpUserID
		{
			get {  return _OpUserID; }
			set {  _OpUserID = value; }
		}
		public string OpUserName
		{
			get {  return _OpUserName; }
			set {  _OpUserName = value; }
		}
		public long CreateUserID
		{
			get {  return _CreateUserID; }
			set {  _CreateUserID = value; }
		}
		public string CreateUserName
		{
			get {  return _CreateUserName; }
			set {  _CreateUserName = value; }
		}
		public DateTime CreateDate
		{
			get {  return _CreateDate; }
			set {  _CreateDate = value; }
		}
		public long UpdateUserID
		{
			get {  return _UpdateUserID; }
			set {  _UpdateUserID = value; }
		}
		public string UpdateUserName
		{
			get {  return _UpdateUserName; }
			set {  _UpdateUserName = value; }
		}
		public DateTime UpdateDate
		{
			get {  return _UpdateDate; }
			set {  _UpdateDate = value; }
		}
		
        #endregion

    }
}
