/*
 * Carries one parking inspect plan record: its parking, plan date, status, cycle type, item and
 * completion counts, completion rate, operation times, and the IDs and names of the operating,
 * creating and updating users. Fields are plain storage behind get/set properties, with no checks
 * and no derived values. Every public property is marked DataMember, so data contract
 * serialization includes it, while [Serializable] lets field-based formatters copy the private
 * fields. The full constructor fills the plan's columns, and the names HouseName, ParkingName,
 * AncestorName and CycErrSpanName are set only through their properties.
 */
using System;
using BelleRia.Base;
using System.Runtime.Serialization;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 实体类 ParkingItemInspectPlanEntity
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParkingItemInspectPlanEntity
    {
        /// <summary>
        /// Leaves every field at its default until properties are set: 0 for numbers,
        /// DateTime.MinValue for dates and null for strings.
        /// </summary>
        public ParkingItemInspectPlanEntity() { }

        private long _ID;
        private long _ParkingID;
        private DateTime _PlanDate;
        /// <summary>
        /// _PlanStatus and _CycleTypeID are bytes, so they hold 0 to 255, and their codes are not
        /// defined in this class.
        /// </summary>
        private byte _PlanStatus;
        private byte _CycleTypeID;
        private int _CheckItemCount;
        private int _CompleteCount;
        /// <summary>
        /// _CompleteRate holds whatever is given; nothing here computes it from _CompleteCount and
        /// _CheckItemCount.
        /// </summary>
        private decimal _CompleteRate;
        private DateTime _OpStartTime;
        private DateTime _OpEndTime;
        private long _OpUserID;
        private String _OpUserName;
        private long _CreateUserID;
        private String _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private String _UpdateUserName;
        private DateTime _UpdateDate;


        /// <summary>
        /// Copies each argument into its field in order. HouseName, ParkingName, AncestorName and
        /// CycErrSpanName are not among them and stay null.
        /// </summary>
        public ParkingItemInspectPlanEntity(long iD, long parkingID, DateTime planDate, byte planStatus, byte cycleTypeID, int checkItemCount, int completeCount, decimal completeRate, DateTime opStartTime, DateTime opEndTime, long opUserID, string opUserName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            this._ID = iD;
            this._ParkingID = parkingID;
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

        [DataMember]
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        [DataMember]
        public long ParkingID
        {
            set { _ParkingID = value; }
            get { return _ParkingID; }
        }

        /// <summary>
        /// Filled only through HouseName, since no constructor argument sets it, and the same holds
        /// for the other name fields declared below.
        /// </summary>
        private string _HouseName;

        [DataMember]
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        private string _ParkingName;

        [DataMember]
        public string ParkingName
        {
            get { return _ParkingName; }
            set { _ParkingName = value; }
        }

        private string _AncestorName;

        [DataMember]
        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }


        /// <summary>
        /// The text comes from whoever sets the property; the entity does not derive it from
        /// CycleTypeID or any other field.
        /// </summary>
        private string _CycErrSpanName;

        [DataMember]
        public string CycErrSpanName
        {
            get { return _CycErrSpanName; }
            set { _CycErrSpanName = value; }
        }


        /// <summary>
        ///计划日期
        /// </summary>
        [DataMember]
        public DateTime PlanDate
        {
            set { _PlanDate = value; }
            get { return _PlanDate; }
        }
        /// <summary>
        ///状态
        /// </summary>
        [DataMember]
        public byte PlanStatus
        {
            set { _PlanStatus = value; }
            get { return _PlanStatus; }
        }
        /// <summary>
        ///周期类型
        /// </summary>
        [DataMember]
        public byte CycleTypeID
        {
            set { _CycleTypeID = value; }
            get { return _CycleTypeID; }
        }
        /// <summary>
        ///巡视项目项数量
        /// </summary>
        [DataMember]
        public int CheckItemCount
        {
            set { _CheckItemCount = value; }
            get { return _CheckItemCount; }
        }
        /// <summary>
        ///巡视完成数量
        /// </summary>
        [DataMember]
        public int CompleteCount
        {
            set { _CompleteCount = value; }
            get { return _CompleteCount; }
        }
        /// <summary>
        ///巡视完成率
        /// </summary>
        [DataMember]
        public decimal CompleteRate
        {
            // The setter accepts any decimal, because no range is enforced and no check against
            // the two counts is made.
            set { _CompleteRate = value; }
            get { return _CompleteRate; }
        }

        /// <summary>
        ///巡视开始时间
        /// </summary>
        [DataMember]
        public DateTime OpStartTime
        {
            set { _OpStartTime = value; }
            get { return _OpStartTime; }
        }
        /// <summary>
        ///巡视完成时间
        /// </summary>
        [DataMember]
        public DateTime OpEndTime
        {
            set { _OpEndTime = value; }
            get { return _OpEndTime; }
        }
        /// <summary>
        /// OpUserID, CreateUserID and UpdateUserID each pair with a name property. The ID and the
        /// name are set separately and are never checked against each other.
        /// </summary>
        [DataMember]
        public long OpUserID
        {
            set { _OpUserID = value; }
            get { return _OpUserID; }
        }
        /// <summary>
        /// 操作人
        /// </summary>
        [DataMember]
        public String OpUserName
        {
            set { _OpUserName = value; }
            get { return _OpUserName; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        [DataMember]
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        [DataMember]
        public String CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        [DataMember]
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        [DataMember]
        public String UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        [DataMember]
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
    }
}
