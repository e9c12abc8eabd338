/*
 * Holds one fitment inspection plan as FitmentInspectPlan reads and writes it: the stored columns
 * of Wygl_Tenement_FitmentInspectPlan, the three user names filled from the joins in Get, and
 * three optional display strings. ConvertEntity builds it with the parameterless constructor and
 * then assigns only the columns that are not empty. The typed Insert and Update read every stored
 * property back into parameters.
 */
using System;

namespace WyglClass.Tenement
{
    public class FitmentInspectPlanEntity
    {
		/// <summary>
		/// Value-type fields that are never assigned keep their defaults, so an unloaded date stays
		/// DateTime.MinValue and an unloaded id stays 0.
		/// </summary>
		private long _ID;
		private long _HouseID;
		private int _MasterID;
		private DateTime _PlanDate;
		private byte _PlanStatus;
		private byte _CycleTypeID;
		private int _CheckItemCount;
		private int _CompleteCount;
		private decimal _CompleteRate;
		private DateTime _OpStartTime;
		private DateTime _OpEndTime;
		private long _OpUserID;
		/// <summary>
		/// The user-name fields are never bound by Insert or Update; they are filled only from the
		/// System_Users joins.
		/// </summary>
		private string _OpUserName;
		private long _CreateUserID;
		private string _CreateUserName;
		private DateTime _CreateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private DateTime _UpdateDate;

			/// <summary>
			/// ItemNames, HouseName and CycErrSpanName are not part of the full constructor.
			/// ConvertEntity sets them only when the source row has a non-empty column of that
			/// name; otherwise they stay null.
			/// </summary>
			public string ItemNames { get; set; }

        public string HouseName { get; set; }

        public string CycErrSpanName { get; set; }

        /// <summary>
        /// ConvertEntity relies on this constructor's defaults for every column that is NULL in the
        /// row.
        /// </summary>
        public FitmentInspectPlanEntity()
		{
		}

        /// <summary>
        /// Assigns every backing field in one call, including ID and the user names. The three
        /// display properties are not parameters and remain null.
        /// </summary>
        public FitmentInspectPlanEntity(
			long iD, 
			long houseID, 
			int masterID, 
			DateTime planDate, 
			byte planStatus, 
			byte cycleTypeID, 
			int checkItemCount, 
			int completeCount, 
			decimal completeRate, 
			DateTime opStartTime, 
			DateTime opEndTime, 
			long opUserID, 
			string opUserName, 
			long createUserID, 
			string createUserName, 
			DateTime createDate, 
			long updateUserID, 
			string updateUserName, 
			DateTime updateDate)
		{
			this._ID = iD;
			this._HouseID = houseID;
			this._MasterID = masterID;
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

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }

        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }

        public byte PlanStatus
        {
            get { return _PlanStatus; }
            set { _PlanStatus = value; }
        }

        public byte CycleTypeID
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

        /// <summary>
        /// Sent to the database as Decimal with size 5 and read back by Decimal.Parse of the
        /// column's text.
        /// </summary>
        public decimal CompleteRate
        {
            get { return _CompleteRate; }
            set { _CompleteRate = value; }
        }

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
	}
}
