/*
 * Holds one record as plain mutable data, with explicit backing fields for the constructor-filled
 * values and auto-properties for the rest. Nothing is validated, computed or kept in sync between
 * members, so callers must keep related values consistent themselves.
 */
using System;

namespace WyglClass.Equip
{
    public class EquipInspectPlanEntity
    {
        /// <summary>
        /// Backing fields read and written only through the matching properties. If the
        /// parameterless constructor is used they keep their defaults: 0 for numbers, null for
        /// strings and DateTime.MinValue for dates.
        /// </summary>
        long _ID;
        long _EquipID;
        DateTime _PlanDate;
        /// <summary>
        /// PlanStatus, CycleTypeID and ItemKind are bytes, so they only hold values from 0 to 255.
        /// </summary>
        Byte _PlanStatus;
        Byte _CycleTypeID;
        int _CheckItemCount;
        int _CompleteCount;
        /// <summary>
        /// CompleteRate is stored exactly as supplied and is never derived from the counts. For
        /// example, with CheckItemCount 10 and CompleteCount 4, the rate stays whatever was passed
        /// in, even 0.
        /// </summary>
        decimal _CompleteRate;
        DateTime _OpStartTime;
        DateTime _OpEndTime;
        long _OpUserID;
        string _OpUserName;

        long _CreateUserID;
        string _CreateUserName;
        DateTime _CreateDate;

        long _UpdateUserID;
        string _UpdateUserName;
        DateTime _UpdateDate;
        long _HouseID;
        Byte _ItemKind;

        /// <summary>
        /// Leaves every member at its default, so callers can fill the object through property
        /// setters one at a time.
        /// </summary>
        public EquipInspectPlanEntity()
        { }

        /// <summary>
        /// Assigns each backing field from its parameter in declaration order. It does not touch
        /// the auto-properties (ScheduleID, CycErrSpan, CycErrDays, CycleValue, CycleCount,
        /// EquipName, ClassPlanID), so those stay at 0 or null until set separately.
        /// </summary>
        public EquipInspectPlanEntity(long iD, long equipID, DateTime planDate, Byte planStatus, Byte cycleTypeID, int checkItemCount, int completeCount, decimal completeRate, DateTime opStartTime, DateTime opEndTime,
            long opUserID, string opUserName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, long houseID, Byte itemKind)
        {
            this._ID = iD;
            this._EquipID = equipID;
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
            this._HouseID = houseID;
            this._ItemKind = itemKind;
        }

        /// <summary>
        /// These auto-properties have no backing field above and no constructor parameter.
        /// </summary>
        public long ScheduleID { get; set; }
        /// <summary>
        /// CycErrSpan is a short and CycErrDays an int, and no link between them is kept.
        /// </summary>
        public short CycErrSpan { get; set; }
        public int CycErrDays { get; set; }

        public int CycleValue { get; set; }

        public int CycleCount { get; set; }

        /// <summary>
        /// Each of these properties passes straight through to its field, with no range check or
        /// change notification.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public long EquipID
        {
            get { return _EquipID; }
            set { _EquipID = value; }
        }

        public string EquipName { get; set; }

        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        public Byte PlanStatus
        {
            get { return _PlanStatus; }
            set { _PlanStatus = value; }
        }
        public Byte CycleTypeID
        {
            get { return _CycleTypeID; }
            set { _CycleTypeID = value; }
        }
        public int CheckItemCount
        {
            get { return _CheckItemCount; }
            set { _CheckItemCount = value; }
        }
        public int CompleteCount
        {
            get { return _CompleteCount; }
            set { _CompleteCount = value; }
        }
        public decimal CompleteRate
        {
            get { return _CompleteRate; }
            set { _CompleteRate = value; }
        }
        /// <summary>
        /// No ordering is enforced between OpStartTime and OpEndTime, so an end earlier than the
        /// start is accepted.
        /// </summary>
        public DateTime OpStartTime
        {
            get { return _OpStartTime; }
            set { _OpStartTime = value; }
        }
        public DateTime OpEndTime
        {
            get { return _OpEndTime; }
            set { _OpEndTime = value; }
        }
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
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
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        public Byte ItemKind
        {
            get { return _ItemKind; }
            set { _ItemKind = value; }
        }

        /// <summary>
        /// Like the other auto-properties, ClassPlanID is outside the full constructor and defaults
        /// to 0.
        /// </summary>
        public long ClassPlanID { get; set; }
    }
}
