/*
 * Holds one record of warning recipients for a project house: a user ID and name at each of five
 * levels (project, branch, vice, manager, chairman), plus creator, updater and their dates. A
 * second group of fields holds the house name and a day count for each of the five levels. The
 * full constructor fills only the first group, so the second must be set through its properties.
 */
using System;
namespace WyglClass.Tenement
{
	/// <summary>
	/// 检查预警人员信息
	/// </summary>
	public class InspectWarnUserEntity
	{
		#region PrivateField0
		/// <summary>
		/// These fields are the ones the long constructor assigns, one parameter each, in this
		/// order.
		/// </summary>
		private long _ID;
		private long _ProjHouseID;
		private long _ProjUserID;
		private string _ProjUserName;
		private long _BranchUserID;
		private string _BranchUserName;
		private long _ViceUserID;
		private string _ViceUserName;
		private long _ManagerUserID;
		private string _ManagerUserName;
		private long _ChairmanUserID;
		private string _ChairmanUserName;
		private long _CreateUserID;
		private string _CreateUserName;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private DateTime _CreateDate;
		private DateTime _UpdateDate;
		#endregion
		#region PrivateField1
        /// <summary>
        /// The full constructor does not set these; until a property setter runs they stay null or
        /// 0.
        /// </summary>
        private string _ProjHouseName;
        private int _ProjDays;
        private int _BranchDays;
        private int _ViceDays;
        private int _ManagerDays;
        private int _ChairmanDays;
        public string ProjHouseName
        {
            get { return _ProjHouseName; }
            set { _ProjHouseName = value; }
        }


        public int ProjDays
        {
            get { return _ProjDays; }
            set { _ProjDays = value; }
        }

        public int BranchDays
        {
            get { return _BranchDays; }
            set { _BranchDays = value; }
        }

        public int ViceDays
        {
            get { return _ViceDays; }
            set { _ViceDays = value; }
        }

        public int ManagerDays
        {
            get { return _ManagerDays; }
            set { _ManagerDays = value; }
        }

        public int ChairmanDays
        {
            get { return _ChairmanDays; }
            set { _ChairmanDays = value; }
        }

		#endregion

        #region PublicConstructor
        /// <summary>
        /// Leaves every field at its default: 0 for IDs and day counts, null for names,
        /// DateTime.MinValue for the dates.
        /// </summary>
        public InspectWarnUserEntity()
		{
		}
        #endregion


        #region PublicConstructor
		/// <summary>
		/// Parameters follow the field order of the first group; ProjHouseName and the five day
		/// counts keep their defaults.
		/// </summary>
		public InspectWarnUserEntity(long iD,long projHouseID,long projUserID,string projUserName,long branchUserID,string branchUserName,long viceUserID,string viceUserName,long managerUserID,string managerUserName,long chairmanUserID,string chairmanUserName,long createUserID,string createUserName,long updateUserID,string updateUserName,DateTime createDate,DateTime updateDate)
        {
			_ID = iD;
			_ProjHouseID = projHouseID;
			_ProjUserID = projUserID;
			_ProjUserName = projUserName;
			_BranchUserID = branchUserID;
			_BranchUserName = branchUserName;
			_ViceUserID = viceUserID;
			_ViceUserName = viceUserName;
			_ManagerUserID = managerUserID;
			_ManagerUserName = managerUserName;
			_ChairmanUserID = chairmanUserID;
			_ChairmanUserName = chairmanUserName;
			_CreateUserID = createUserID;
			_CreateUserName = createUserName;
			_UpdateUserID = updateUserID;
			_UpdateUserName = updateUserName;
			_CreateDate = createDate;
			_UpdateDate = updateDate;
		}
		#endregion
		#region PublicProperty
		/// <summary>
		/// Each property reads and writes its backing field directly, with no checks or conversion.
		/// </summary>
		public long ID
		{
			get{ return _ID; }
			set{ _ID = value; }
		}
		public long ProjHouseID
		{
			get{ return _ProjHouseID; }
			set{ _ProjHouseID = value; }
		}
		public long ProjUserID
		{
			get{ return _ProjUserID; }
			set{ _ProjUserID = value; }
		}
		public string ProjUserName
		{
			get{ return _ProjUserName; }
			set{ _ProjUserName = value; }
		}
		public long BranchUserID
		{
			get{ return _BranchUserID; }
			set{ _BranchUserID = value; }
		}
		public string BranchUserName
		{
			get{ return _BranchUserName; }
			set{ _BranchUserName = value; }
		}
		public long ViceUserID
		{
			get{ return _ViceUserID; }
			set{ _ViceUserID = value; }
		}
		public string ViceUserName
		{
			get{ return _ViceUserName; }
			set{ _ViceUserName = value; }
		}
		public long ManagerUserID
		{
			get{ return _ManagerUserID; }
			set{ _ManagerUserID = value; }
		}
		public string ManagerUserName
		{
			get{ return _ManagerUserName; }
			set{ _ManagerUserName = value; }
		}
		public long ChairmanUserID
		{
			get{ return _ChairmanUserID; }
			set{ _ChairmanUserID = value; }
		}
		public string ChairmanUserName
		{
			get{ return _ChairmanUserName; }
			set{ _ChairmanUserName = value; }
		}
		public long CreateUserID
		{
			get{ return _CreateUserID; }
			set{ _CreateUserID = value; }
		}
		public string CreateUserName
		{
			get{ return _CreateUserName; }
			set{ _CreateUserName = value; }
		}
		public long UpdateUserID
		{
			get{ return _UpdateUserID; }
			set{ _UpdateUserID = value; }
		}
		public string UpdateUserName
		{
			get{ return _UpdateUserName; }
			set{ _UpdateUserName = value; }
		}
		/// <summary>
		/// DateTime cannot be null, so a record built with the default constructor reports
		/// DateTime.MinValue here until the property is set.
		/// </summary>
		public DateTime CreateDate
		{
			get{ return _CreateDate; }
			set{ _CreateDate = value; }
		}
		public DateTime UpdateDate
		{
			get{ return _UpdateDate; }
			set{ _UpdateDate = value; }
		}
        #endregion
    }
}
