/*
 * Holds one row of frequency data as a plain object: thirteen private fields, each exposed by a
 * matching read/write property with no validation. The empty constructor leaves every field at its
 * default (0, null, DateTime.MinValue), while the full constructor assigns all thirteen in one
 * call.
 */
using System;

namespace WyglClass.UnderTake
{
	/// <summary>
	/// UnderTakeFrequencyEntity:实体类
	/// </summary>
	public class UnderTakeFrequencyEntity
	{
		public UnderTakeFrequencyEntity()
		{}
		#region Model
		private long _ID;
		private long _ItemID;
		private string _Position;
		/// <summary>
		/// Declared as byte, so CheckLayer can only hold 0 to 255.
		/// </summary>
		private byte _CheckLayer;
		private int _CycleCount;
		/// <summary>
		/// Also a byte, so CycleType is limited to 0 to 255; CycleCount and CycleValue next to it
		/// are full ints.
		/// </summary>
		private byte _CycleType;
		private int _CycleValue;
		private long _CreateUserID;
		private string _CreateUserName;
		private DateTime _CreateDate;
		private long _UpdateUserID;
		private string _UpdateUserName;
		private DateTime _UpdateDate;

		/// <summary>
		/// Arguments map one-to-one onto the fields in declaration order, so reordering either the
		/// fields or the parameters requires changing both together.
		/// </summary>
		public UnderTakeFrequencyEntity(long iD, long itemID, string position, byte checkLayer, int cycleCount, byte cycleType, int cycleValue, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
		{
			this._ID = iD;
			this._ItemID = itemID;
			this._Position = position;
			this._CheckLayer = checkLayer;
			this._CycleCount = cycleCount;
			this._CycleType = cycleType;
			this._CycleValue = cycleValue;
			this._CreateUserID = createUserID;
			this._CreateUserName = createUserName;
			this._CreateDate = createDate;
			this._UpdateUserID = updateUserID;
			this._UpdateUserName = updateUserName;
			this._UpdateDate = updateDate;
		}
		public long ID
		{
			set{ _ID=value;}
			get{return _ID;}
		}
		public long ItemID
		{
			set{ _ItemID=value;}
			get{return _ItemID;}
		}
		public string Position
		{
			set{ _Position=value;}
			get{return _Position;}
		}
		public byte CheckLayer
		{
			set{ _CheckLayer=value;}
			get{return _CheckLayer;}
		}
		public int CycleCount
		{
			set{ _CycleCount=value;}
			get{return _CycleCount;}
		}
		public byte CycleType
		{
			set{ _CycleType=value;}
			get{return _CycleType;}
		}
		public int CycleValue
		{
			set{ _CycleValue=value;}
			get{return _CycleValue;}
		}
		public long CreateUserID
		{
			set{ _CreateUserID=value;}
			get{return _CreateUserID;}
		}
		public string CreateUserName
		{
			set{ _CreateUserName=value;}
			get{return _CreateUserName;}
		}
		public DateTime CreateDate
		{
			set{ _CreateDate=value;}
			get{return _CreateDate;}
		}
		public long UpdateUserID
		{
			set{ _UpdateUserID=value;}
			get{return _UpdateUserID;}
		}
		public string UpdateUserName
		{
			set{ _UpdateUserName=value;}
			get{return _UpdateUserName;}
		}
		public DateTime UpdateDate
		{
			set{ _UpdateDate=value;}
			get{return _UpdateDate;}
		}
		#endregion Model

	}
}
