/*
 * Carries one special schedule record as plain data, with a private field behind each public
 * get/set property and no checks or logic. Id columns sit beside text fields such as
 * CheckLayerName, ClassTypeName and the user names, so a single object can hold both a key and its
 * display text.
 */
using System;

namespace WyglClass.Quality
{
	//desc:特殊计划设置实体类
	public class SpecialSchduleEntity
	{
		/// <summary>
		/// Each backing field is read and written only through its matching property, or set all at
		/// once by the full constructor.
		/// </summary>
		private long _ID;
		private long _PrecinctID;
		private string _HouseName;
		private string _SchduleName;
		/// <summary>
		/// CheckLayer and IsCreate are bytes, so they hold only 0 to 255.
		/// </summary>
		private byte _CheckLayer;
		private string _CheckLayerName;
		private int _ClassType;
		private string _ClassTypeName;
		/// <summary>
		/// SchduleYear is stored as a full DateTime, not as a year number.
		/// </summary>
		private DateTime _SchduleYear;
		private DateTime _StartDate;
		private DateTime _EndDate;
		private DateTime _SchduleDate;
		private long _SchduleUserID;
		private string _SchduleUserName;
		private string _Remark;
		private byte _IsCreate;
		private DateTime _FinishDate;
		private long _CreateUserID;
		private string _CreateUserName;
		private DateTime _CreateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private DateTime _UpdateDate;
		
		/// <summary>
		/// Leaves every field at its default: numbers 0, dates DateTime.MinValue, strings null, so
		/// callers set what they need through the properties.
		/// </summary>
		public SpecialSchduleEntity()
		{
		}
		
		/// <summary>
		/// Arguments are positional and copied one by one; several share a type (eight DateTime,
		/// six long, seven string), so a swapped pair still compiles without complaint.
		/// </summary>
		public SpecialSchduleEntity(long iD, long precinctID, string houseName, string schduleName, byte checkLayer, string checkLayerName, int classType, string classTypeName, DateTime schduleYear, DateTime startDate, DateTime endDate, DateTime schduleDate, long schduleUserID, string schduleUserName, string remark, byte isCreate, DateTime finishDate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
		{
			this._ID = iD;
			this._PrecinctID = precinctID;
			this._HouseName = houseName;
			this._SchduleName = schduleName;
			this._CheckLayer = checkLayer;
			this._CheckLayerName = checkLayerName;
			this._ClassType = classType;
			this._ClassTypeName = classTypeName;
			this._SchduleYear = schduleYear;
			this._StartDate = startDate;
			this._EndDate = endDate;
			this._SchduleDate = schduleDate;
			this._SchduleUserID = schduleUserID;
			this._SchduleUserName = schduleUserName;
			this._Remark = remark;
			this._IsCreate = isCreate;
			this._FinishDate = finishDate;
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
			set { _ID = value;}
		}
		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value;}
		}
		public string HouseName
		{
			get { return _HouseName; }
			set { _HouseName = value;}
		}
		public string SchduleName
		{
			get { return _SchduleName; }
			set { _SchduleName = value;}
		}
		public byte CheckLayer
		{
			get { return _CheckLayer; }
			set { _CheckLayer = value;}
		}
		public string CheckLayerName {
			get { return _CheckLayerName; }
			set { _CheckLayerName=value; }
		}
		public int ClassType
		{
			get { return _ClassType; }
			set { _ClassType = value;}
		}
		public string ClassTypeName {
			get { return _ClassTypeName; }
			set { _ClassTypeName=value; }
		}
		public DateTime SchduleYear
		{
			get { return _SchduleYear; }
			set { _SchduleYear = value;}
		}
		public DateTime StartDate
		{
			get { return _StartDate; }
			set { _StartDate = value;}
		}
		public DateTime EndDate
		{
			get { return _EndDate; }
			set { _EndDate = value;}
		}
		public DateTime SchduleDate
		{
			get { return _SchduleDate; }
			set { _SchduleDate = value;}
		}
		public long SchduleUserID
		{
			get { return _SchduleUserID; }
			set { _SchduleUserID = value;}
		}
		public string SchduleUserName
		{
			get { return _SchduleUserName; }
			set { _SchduleUserName=value; }
		}
		public string Remark
		{
			get { return _Remark; }
			set { _Remark = value;}
		}
		public byte IsCreate
		{
			get { return _IsCreate; }
			set { _IsCreate = value;}
		}
		public DateTime FinishDate
		{
			get { return _FinishDate; }
			set { _FinishDate = value;}
		}
		public long CreateUserID
		{
			get { return _CreateUserID; }
			set { _CreateUserID = value;}
		}
		public string CreateUserName
		{
			get { return _CreateUserName; }
			set { _CreateUserName=value; }
		}
		public DateTime CreateDate
		{
			get { return _CreateDate; }
			set { _CreateDate = value;}
		}
		public long UpdateUserID
		{
			get { return _UpdateUserID; }
			set { _UpdateUserID = value;}
		}
		public string UpdateUserName
		{
			get { return _UpdateUserName; }
			set { _UpdateUserName=value; }
		}
		public DateTime UpdateDate
		{
			get { return _UpdateDate; }
			set { _UpdateDate = value;}
		}

	}
}
