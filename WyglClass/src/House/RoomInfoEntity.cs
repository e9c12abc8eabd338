/*
 * Carries one room record as a plain set of fields with matching get and set properties, and does
 * no database work itself. It is filled either field by field through the setters or all at once
 * through the 31-argument constructor. No property checks or derives a value, so any consistency
 * between prices, areas, dates and statuses is up to the caller.
 */
using System;
using BelleRia.Base;
using BelleRia;


namespace WyglClass.House
{
    /// <summary>
    /// 对应表CRM_RoomInfo
    /// </summary>
    public class RoomInfoEntity
	{

		#region 私有字段

		/// <summary>
		/// Identity of the room row; it stays 0 until set, since the parameterless constructor
		/// leaves every field at its default.
		/// </summary>
		private long _ID;	///编号
  		private long _HouseID;	///房间编号
  		private string _BelongFloor;	///所属楼层
  		/// <summary>
  		/// RoomDetail.Delete(long) refuses to remove a CRM_RoomDetail row while any room carries
  		/// its id in this column, and RoomDetail.GetRelatedRoom filters rooms by it.
  		/// </summary>
  		private long _RoomDetailID;	///户型
  		private string _HouseType;	///房屋性质
  		private string _OwnerType;	///房屋类型
  		private string _HelpInput;	///辅助输入
  		private string _RoomStatus;	///房间状态
  		/// <summary>
  		/// The decimal area and price fields start at 0 and accept any value, negatives included.
  		/// </summary>
  		private decimal _ChargeArea;	///计费面积
  		private decimal _FloorSpace;	///使用面积
  		private string _HouseKind;	///房间用途
  		private long _PrecinctID;	///小区
  		private DateTime _DoupBeginDate;	///套内宽开始时间
  		private DateTime _DoupEndDate;	///套内宽结束时间
  		private decimal _ChargeAreaSecond;	///计费面积2
  		private int _RentStatus;	///出租状态 0未出租，1已出租
  		private string _HouseStatus;	///房屋状态
  		private decimal _BuildingArea;	///建筑面积
  		private decimal _HousePrice;	///房屋单价
  		private decimal _GardenArea;	///配套面积
  		private decimal _GardenPrice;	///配套单价
  		private decimal _TotalSum;	///房屋总价
  		private decimal _ApportionArea;	///分摊面积
  		private decimal _SalesArea;	///出售面积
  		private long _PriceSchemeID;	///定价方案
  		private decimal _BasementArea;	///地下室面积
  		private decimal _GiftArea;	///赠送面积
  		private decimal _StatsArea;	///统计面积
  		private decimal _PreSalePrice;	///预售价
  		private decimal _PreSaleTotalPrice;	///预售总价
  		private int _IsChargeAreaCalc;	///是否失用计费面积计算房价总价
		#endregion
		#region 构造函数
		/// <summary>
		/// Leaves strings null, numbers 0 and dates DateTime.MinValue.
		/// </summary>
		public RoomInfoEntity() {}

		/// <summary>
		/// Arguments are assigned strictly by position, in the order the fields are declared.
		/// Several neighbours share a type, such as chargeArea and floorSpace or doupBeginDate and
		/// doupEndDate, so swapped arguments still compile and are stored silently.
		/// </summary>
		public RoomInfoEntity(long iD, long houseID, string belongFloor, long roomDetailID, 
 			string houseType, string ownerType, string helpInput, string roomStatus, 
 			decimal chargeArea, decimal floorSpace, string houseKind, long precinctID, 
 			DateTime doupBeginDate, DateTime doupEndDate, decimal chargeAreaSecond, int rentStatus, 
 			string houseStatus, decimal buildingArea, decimal housePrice, decimal gardenArea, 
 			decimal gardenPrice, decimal totalSum, decimal apportionArea, decimal salesArea, 
 			long priceSchemeID, decimal basementArea, decimal giftArea, decimal statsArea, 
 			decimal preSalePrice, decimal preSaleTotalPrice, int isChargeAreaCalc)
		{
			this._ID = iD;
			this._HouseID = houseID;
			this._BelongFloor = belongFloor;
			this._RoomDetailID = roomDetailID;
			this._HouseType = houseType;
			this._OwnerType = ownerType;
			this._HelpInput = helpInput;
			this._RoomStatus = roomStatus;
			this._ChargeArea = chargeArea;
			this._FloorSpace = floorSpace;
			this._HouseKind = houseKind;
			this._PrecinctID = precinctID;
			this._DoupBeginDate = doupBeginDate;
			this._DoupEndDate = doupEndDate;
			this._ChargeAreaSecond = chargeAreaSecond;
			this._RentStatus = rentStatus;
			this._HouseStatus = houseStatus;
			this._BuildingArea = buildingArea;
			this._HousePrice = housePrice;
			this._GardenArea = gardenArea;
			this._GardenPrice = gardenPrice;
			this._TotalSum = totalSum;
			this._ApportionArea = apportionArea;
			this._SalesArea = salesArea;
			this._PriceSchemeID = priceSchemeID;
			this._BasementArea = basementArea;
			this._GiftArea = giftArea;
			this._StatsArea = statsArea;
			this._PreSalePrice = preSalePrice;
			this._PreSaleTotalPrice = preSaleTotalPrice;
			this._IsChargeAreaCalc = isChargeAreaCalc;
		}
		#endregion

		#region 公共属性
		///<summary>	///编号	///</summary>
		public long ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		///<summary>	///房间编号	///</summary>
		public long HouseID
		{
			// RoomDetail.GetRelatedRoom matches this column against houses under a given root
			// house.
			get { return _HouseID; }
			set { _HouseID = value; }
		}

		///<summary>	///所属楼层	///</summary>
		public string BelongFloor
		{
			get { return _BelongFloor; }
			set { _BelongFloor = value; }
		}

		///<summary>	///户型	///</summary>
		public long RoomDetailID
		{
			get { return _RoomDetailID; }
			set { _RoomDetailID = value; }
		}

		///<summary>	///房屋性质	///</summary>
		public string HouseType
		{
			get { return _HouseType; }
			set { _HouseType = value; }
		}

		///<summary>	///房屋类型	///</summary>
		public string OwnerType
		{
			get { return _OwnerType; }
			set { _OwnerType = value; }
		}

		///<summary>	///辅助输入	///</summary>
		public string HelpInput
		{
			get { return _HelpInput; }
			set { _HelpInput = value; }
		}

		///<summary>	///房间状态	///</summary>
		public string RoomStatus
		{
			get { return _RoomStatus; }
			set { _RoomStatus = value; }
		}

		///<summary>	///计费面积	///</summary>
		public decimal ChargeArea
		{
			// ChargeArea and ChargeAreaSecond are separate values; setting one leaves the other
			// unchanged.
			get { return _ChargeArea; }
			set { _ChargeArea = value; }
		}

		///<summary>	///使用面积	///</summary>
		public decimal FloorSpace
		{
			get { return _FloorSpace; }
			set { _FloorSpace = value; }
		}

		///<summary>	///房间用途	///</summary>
		public string HouseKind
		{
			get { return _HouseKind; }
			set { _HouseKind = value; }
		}

		///<summary>	///小区	///</summary>
		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}

		///<summary>	///套内宽开始时间	///</summary>
		public DateTime DoupBeginDate
		{
			// Without a constructor value both dates are DateTime.MinValue, and nothing enforces
			// that the begin date precedes the end date.
			get { return _DoupBeginDate; }
			set { _DoupBeginDate = value; }
		}

		///<summary>	///套内宽结束时间	///</summary>
		public DateTime DoupEndDate
		{
			get { return _DoupEndDate; }
			set { _DoupEndDate = value; }
		}

		///<summary>	///计费面积2	///</summary>
		public decimal ChargeAreaSecond
		{
			get { return _ChargeAreaSecond; }
			set { _ChargeAreaSecond = value; }
		}

		///<summary>	///出租状态 0未出租，1已出租	///</summary>
		public int RentStatus
		{
			// No check keeps the value to 0 or 1; any int is stored.
			get { return _RentStatus; }
			set { _RentStatus = value; }
		}

		///<summary>	///房屋状态	///</summary>
		public string HouseStatus
		{
			get { return _HouseStatus; }
			set { _HouseStatus = value; }
		}

		///<summary>	///建筑面积	///</summary>
		public decimal BuildingArea
		{
			get { return _BuildingArea; }
			set { _BuildingArea = value; }
		}

		///<summary>	///房屋单价	///</summary>
		public decimal HousePrice
		{
			get { return _HousePrice; }
			set { _HousePrice = value; }
		}

		///<summary>	///配套面积	///</summary>
		public decimal GardenArea
		{
			get { return _GardenArea; }
			set { _GardenArea = value; }
		}

		///<summary>	///配套单价	///</summary>
		public decimal GardenPrice
		{
			get { return _GardenPrice; }
			set { _GardenPrice = value; }
		}

		///<summary>	///房屋总价	///</summary>
		public decimal TotalSum
		{
			// Stored as given; changing HousePrice, GardenPrice or any area does not update it.
			get { return _TotalSum; }
			set { _TotalSum = value; }
		}

		///<summary>	///分摊面积	///</summary>
		public decimal ApportionArea
		{
			get { return _ApportionArea; }
			set { _ApportionArea = value; }
		}

		///<summary>	///出售面积	///</summary>
		public decimal SalesArea
		{
			get { return _SalesArea; }
			set { _SalesArea = value; }
		}

		///<summary>	///定价方案	///</summary>
		public long PriceSchemeID
		{
			// Only the id is held, not the scheme itself, so nothing here checks that it exists.
			get { return _PriceSchemeID; }
			set { _PriceSchemeID = value; }
		}

		///<summary>	///地下室面积	///</summary>
		public decimal BasementArea
		{
			get { return _BasementArea; }
			set { _BasementArea = value; }
		}

		///<summary>	///赠送面积	///</summary>
		public decimal GiftArea
		{
			get { return _GiftArea; }
			set { _GiftArea = value; }
		}

		///<summary>	///统计面积	///</summary>
		public decimal StatsArea
		{
			get { return _StatsArea; }
			set { _StatsArea = value; }
		}

		///<summary>	///预售价	///</summary>
		public decimal PreSalePrice
		{
			// PreSalePrice and PreSaleTotalPrice are independent fields; neither is computed from
			// the other or from an area.
			get { return _PreSalePrice; }
			set { _PreSalePrice = value; }
		}

		///<summary>	///预售总价	///</summary>
		public decimal PreSaleTotalPrice
		{
			get { return _PreSaleTotalPrice; }
			set { _PreSaleTotalPrice = value; }
		}

		///<summary>	///是否失用计费面积计算房价总价	///</summary>
		public int IsChargeAreaCalc
		{
			// Held as an int, so any number can be stored; the class itself never reads it.
			get { return _IsChargeAreaCalc; }
			set { _IsChargeAreaCalc = value; }
		}

		#endregion

	}
}
