/*
 * Holds one ClientManageInfo record in memory: a precinct reference and name, housing-type text,
 * built and chargeable areas by use, building and household counts, parking counts, fee standards
 * with collected and outstanding amounts, agreed profit ranges, equipment counts, payment modes
 * and audit values. Values come in either through the parameterless constructor followed by
 * setters, or all at once through the positional full constructor. Every property only reads or
 * writes its private backing field, so totals, ranges and related counts are stored exactly as
 * supplied and are never checked or recomputed here.
 */
using System;
using System.Web;

namespace WyglClass.Build
{
    /// <summary>
    /// ClientManageInfo:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public partial class ClientManageInfoEntity
    {
        /// <summary>
        /// Leaves every field at its default (0 for numbers, null for strings, DateTime.MinValue
        /// for dates), so callers fill in values through the setters.
        /// </summary>
        public ClientManageInfoEntity()
        { }
        /// <summary>
        /// 带全部字段的构造函数
        /// </summary>
        public ClientManageInfoEntity(long ID, long PrecinctID, string PrecinctName, string LivingHouseType, string UnLivingHouseType, string OtherLivingHouseType, string OtherUnLivingHouseType, string Developers, string DeliveryDate, decimal AboveGroundArea, decimal UnderGroundArea, decimal BuildHouseArea, decimal BuildClubArea, decimal BuildOfficeArea, decimal BuildShopArea, decimal BuildMallArea, decimal BuildPropertyArea, decimal BuildSchoolArea, decimal BuildTheaterArea, decimal BuildOtherArea, decimal ChargeHouseArea, decimal ChargeClubArea, decimal ChargeOfficeArea, decimal ChargeShopArea, decimal ChargeMallArea, decimal ChargeSchoolArea, decimal ChargeTheaterArea, int BlockCount, int TungCount, int DoorCount, string EquipmentState, int ParkingCount, int RentParkingCount, int EmptyParkingCount, decimal PropertyFee, decimal ParkingManageFee, decimal UnRealPropertyFee, decimal RealPropertyFee, decimal UnRealParkingManageFee, decimal RealParkingManageFee, string PropertyFeeReason, string ParkingManageFeeReason, decimal PropertyProfitBegin, decimal PropertyProfitEnd, decimal CommitteeProfitBegin, decimal CommitteeProfitEnd, decimal ProprietorProfitBegin, decimal ProprietorProfitEnd, long CreateUserID, DateTime CreateDate, long UpdateUserID, DateTime UpdateDate, long FileID, string PayMode, string PayRemark, string PayMode2, string PayRemark2, int Gateway, int WaterBox, int Reservoir, int Elevator, int Escalator, int DomesticPump, int FirePump, int Fan, int Transformer, int OtherEquip, decimal ChargeOtherArea, decimal ChargeTotalArea, decimal BuildTotalArea, int FloorParkingCount, string EquipRemark, int IsExistManage, int UnderPropertyParkingCount, int UnderShareParkingCount, int UnderSingleParkingCount, int UnderAttachedParkingCount, int PropertyParkingCount, int ShareParkingCount)
        {
            // Each argument is copied by position into the field of the same name, with no checks.
            // Callers must pass values in exactly this parameter order, which differs from the
            // field grouping: ChargeOtherArea, ChargeTotalArea and BuildTotalArea come after the
            // equipment counts rather than beside the other areas, and the parking breakdown comes
            // last.
            this._ID = ID;
            this._PrecinctID = PrecinctID;
            this._PrecinctName = PrecinctName;
            this._LivingHouseType = LivingHouseType;
            this._UnLivingHouseType = UnLivingHouseType;
            this._OtherLivingHouseType = OtherLivingHouseType;
            this._OtherUnLivingHouseType = OtherUnLivingHouseType;
            this._Developers = Developers;
            // DeliveryDate arrives as a string and is kept as text, so any format or an empty
            // value is accepted and nothing here parses it as a date.
            this._DeliveryDate = DeliveryDate;
            // The area arguments are stored as given; nothing checks that the per-use areas add up
            // to AboveGroundArea, BuildTotalArea or ChargeTotalArea.
            this._AboveGroundArea = AboveGroundArea;
            this._UnderGroundArea = UnderGroundArea;
            this._BuildHouseArea = BuildHouseArea;
            this._BuildClubArea = BuildClubArea;
            this._BuildOfficeArea = BuildOfficeArea;
            this._BuildShopArea = BuildShopArea;
            this._BuildMallArea = BuildMallArea;
            this._BuildPropertyArea = BuildPropertyArea;
            this._BuildSchoolArea = BuildSchoolArea;
            this._BuildTheaterArea = BuildTheaterArea;
            this._BuildOtherArea = BuildOtherArea;
            this._ChargeHouseArea = ChargeHouseArea;
            this._ChargeClubArea = ChargeClubArea;
            this._ChargeOfficeArea = ChargeOfficeArea;
            this._ChargeShopArea = ChargeShopArea;
            this._ChargeMallArea = ChargeMallArea;
            this._ChargeSchoolArea = ChargeSchoolArea;
            this._ChargeTheaterArea = ChargeTheaterArea;
            // Block, tung and door counts are plain ints with no range check, so negative values
            // are kept as well.
            this._BlockCount = BlockCount;
            this._TungCount = TungCount;
            this._DoorCount = DoorCount;
            this._EquipmentState = EquipmentState;
            // ParkingCount is stored separately from RentParkingCount and EmptyParkingCount;
            // values of 100, 30 and 80 would all be kept even though the parts exceed the total.
            this._ParkingCount = ParkingCount;
            this._RentParkingCount = RentParkingCount;
            this._EmptyParkingCount = EmptyParkingCount;
            // Fee standards and the collected and uncollected amounts are separate decimals; no
            // relation between Real, UnReal and the standard is enforced.
            this._PropertyFee = PropertyFee;
            this._ParkingManageFee = ParkingManageFee;
            this._UnRealPropertyFee = UnRealPropertyFee;
            this._RealPropertyFee = RealPropertyFee;
            this._UnRealParkingManageFee = UnRealParkingManageFee;
            this._RealParkingManageFee = RealParkingManageFee;
            this._PropertyFeeReason = PropertyFeeReason;
            this._ParkingManageFeeReason = ParkingManageFeeReason;
            // Each profit range is two independent values, so a Begin larger than its End is
            // stored unchanged.
            this._PropertyProfitBegin = PropertyProfitBegin;
            this._PropertyProfitEnd = PropertyProfitEnd;
            this._CommitteeProfitBegin = CommitteeProfitBegin;
            this._CommitteeProfitEnd = CommitteeProfitEnd;
            this._ProprietorProfitBegin = ProprietorProfitBegin;
            this._ProprietorProfitEnd = ProprietorProfitEnd;
            // Audit values come from the caller; the constructor does not stamp the current time
            // or user.
            this._CreateUserID = CreateUserID;
            this._CreateDate = CreateDate;
            this._UpdateUserID = UpdateUserID;
            this._UpdateDate = UpdateDate;
            this._FileID = FileID;
            this._PayMode = PayMode;
            this._PayRemark = PayRemark;
            this._PayMode2 = PayMode2;
            this._PayRemark2 = PayRemark2;
            // Equipment counts are copied as ints with no range check.
            this._Gateway = Gateway;
            this._WaterBox = WaterBox;
            this._Reservoir = Reservoir;
            this._Elevator = Elevator;
            this._Escalator = Escalator;
            this._DomesticPump = DomesticPump;
            this._FirePump = FirePump;
            this._Fan = Fan;
            this._Transformer = Transformer;
            this._OtherEquip = OtherEquip;
            this._ChargeOtherArea = ChargeOtherArea;
            this._ChargeTotalArea = ChargeTotalArea;
            // BuildTotalArea is taken as passed, so whether it excludes underground area depends
            // on whoever computes it.
            this._BuildTotalArea = BuildTotalArea;
            this._FloorParkingCount = FloorParkingCount;
            this._EquipRemark = EquipRemark;
            // IsExistManage is an int rather than a bool, and any integer passes through
            // unchanged.
            this._IsExistManage = IsExistManage;
            // The underground and above-ground parking breakdown is stored separately from
            // ParkingCount and FloorParkingCount, and none of these is derived from the others.
            this._UnderPropertyParkingCount = UnderPropertyParkingCount;
            this._UnderShareParkingCount = UnderShareParkingCount;
            this._UnderSingleParkingCount = UnderSingleParkingCount;
            this._UnderAttachedParkingCount = UnderAttachedParkingCount;
            this._PropertyParkingCount = PropertyParkingCount;
            this._ShareParkingCount = ShareParkingCount;
        }
        #region Model
        /// <summary>
        /// Private backing fields for the properties. Because the class is [Serializable], binary
        /// serialization writes and restores these fields, not the properties.
        /// </summary>
        private long _ID;
        private long _PrecinctID;
        private string _PrecinctName;
        /// <summary>
        /// House-type fields are free text, and nothing restricts them to a fixed list.
        /// </summary>
        private string _LivingHouseType;
        private string _UnLivingHouseType;
        private string _OtherLivingHouseType;
        private string _OtherUnLivingHouseType;
        private string _Developers;
        /// <summary>
        /// Stored as text rather than DateTime, so an unset value is null, not DateTime.MinValue.
        /// </summary>
        private string _DeliveryDate;
        /// <summary>
        /// Decimal area fields are 0 until assigned, which cannot be told apart from a real zero
        /// area.
        /// </summary>
        private decimal _AboveGroundArea;
        private decimal _UnderGroundArea;
        private decimal _BuildHouseArea;
        private decimal _BuildClubArea;
        private decimal _BuildOfficeArea;
        private decimal _BuildShopArea;
        private decimal _BuildMallArea;
        private decimal _BuildPropertyArea;
        private decimal _BuildSchoolArea;
        private decimal _BuildTheaterArea;
        private decimal _BuildOtherArea;
        private decimal _ChargeHouseArea;
        private decimal _ChargeClubArea;
        private decimal _ChargeOfficeArea;
        private decimal _ChargeShopArea;
        private decimal _ChargeMallArea;
        private decimal _ChargeSchoolArea;
        private decimal _ChargeTheaterArea;
        /// <summary>
        /// Count fields are 0 after the parameterless constructor until a setter or the full
        /// constructor assigns them.
        /// </summary>
        private int _BlockCount;
        private int _TungCount;
        private int _DoorCount;
        private string _EquipmentState;
        private int _ParkingCount;
        private int _RentParkingCount;
        private int _EmptyParkingCount;
        /// <summary>
        /// Money amounts use decimal, so they keep exact decimal digits without binary rounding.
        /// </summary>
        private decimal _PropertyFee;
        private decimal _ParkingManageFee;
        private decimal _UnRealPropertyFee;
        private decimal _RealPropertyFee;
        private decimal _UnRealParkingManageFee;
        private decimal _RealParkingManageFee;
        private string _PropertyFeeReason;
        private string _ParkingManageFeeReason;
        /// <summary>
        /// Each Begin and End pair is independent; no field records which of the two is the lower
        /// bound.
        /// </summary>
        private decimal _PropertyProfitBegin;
        private decimal _PropertyProfitEnd;
        private decimal _CommitteeProfitBegin;
        private decimal _CommitteeProfitEnd;
        private decimal _ProprietorProfitBegin;
        private decimal _ProprietorProfitEnd;
        private long _CreateUserID;
        /// <summary>
        /// CreateDate and UpdateDate stay at DateTime.MinValue when the parameterless constructor
        /// is used and they are never set.
        /// </summary>
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private DateTime _UpdateDate;
        /// <summary>
        /// FileID is 0 unless a value is assigned.
        /// </summary>
        private long _FileID;
        /// <summary>
        /// 缴交费形式1
        /// </summary>
        private string _PayMode;
        /// <summary>
        /// 备注1
        /// </summary>
        private string _PayRemark;
        /// <summary>
        /// 缴交费形式2
        /// </summary>
        private string _PayMode2;
        /// <summary>
        /// 备注2
        /// </summary>
        private string _PayRemark2;
        /// <summary>
        /// 大门
        /// </summary>
        private int _Gateway;
        /// <summary>
        /// 水箱
        /// </summary>
        private int _WaterBox;
        /// <summary>
        /// 水池
        /// </summary>
        private int _Reservoir;
        /// <summary>
        /// 电梯
        /// </summary>
        private int _Elevator;
        /// <summary>
        /// 扶梯
        /// </summary>
        private int _Escalator;
        /// <summary>
        /// 生活水泵
        /// </summary>
        private int _DomesticPump;
        /// <summary>
        /// 消防水泵
        /// </summary>
        private int _FirePump;
        /// <summary>
        /// 风机
        /// </summary>
        private int _Fan;
        /// <summary>
        /// 变压器
        /// </summary>
        private int _Transformer;
        /// <summary>
        /// 其他设备个数
        /// </summary>
        private int _OtherEquip;
        /// <summary>
        /// 其他可收费面积
        /// </summary>
        private decimal _ChargeOtherArea;
        /// <summary>
        /// 可收费总面积
        /// </summary>
        private decimal _ChargeTotalArea;
        /// <summary>
        /// 建筑面积总和（地下面积不计算在内）
        /// </summary>
        private decimal _BuildTotalArea;
        /// <summary>
        /// 楼面停车位
        /// </summary>
        private int _FloorParkingCount;
        /// <summary>
        /// 备注
        /// </summary>
        private string _EquipRemark;
        /// <summary>
        /// 是否存在管理处
        /// </summary>
        private int _IsExistManage;
        /// <summary>
        /// 地下停车场物业车位数量
        /// </summary>
        private int _UnderPropertyParkingCount;
        //<summary>
        //地下停车场共用车位数量
        //</summary>
        private int _UnderShareParkingCount;
        //<summary>
        //地下停车场单用车位数量
        //</summary>
        private int _UnderSingleParkingCount;
        //<summary>
        //地下停车场附属车位数量
        //</summary>
        private int _UnderAttachedParkingCount;
        //<summary>
        //物业车位数量（地上）
        //</summary>
        private int _PropertyParkingCount;
        //<summary>
        //共用车位数量（地上）
        //</summary>
        private int _ShareParkingCount;
        /// <summary>
        /// Like every property here, get and set go straight to the backing field with no side
        /// effects; ID has no description of its own.
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            set { _PrecinctName = value; }
            get { return _PrecinctName; }
        }
        /// <summary>
        /// 住宅种类
        /// </summary>
        public string LivingHouseType
        {
            set { _LivingHouseType = value; }
            get { return _LivingHouseType; }
        }
        /// <summary>
        /// 非住宅种类
        /// </summary>
        public string UnLivingHouseType
        {
            set { _UnLivingHouseType = value; }
            get { return _UnLivingHouseType; }
        }
        /// <summary>
        /// 其他住宅
        /// </summary>
        public string OtherLivingHouseType
        {
            set { _OtherLivingHouseType = value; }
            get { return _OtherLivingHouseType; }
        }
        /// <summary>
        /// 其他非住宅
        /// </summary>
        public string OtherUnLivingHouseType
        {
            set { _OtherUnLivingHouseType = value; }
            get { return _OtherUnLivingHouseType; }
        }
        /// <summary>
        /// 开发商
        /// </summary>
        public string Developers
        {
            set { _Developers = value; }
            get { return _Developers; }
        }
        /// <summary>
        /// 交付使用时间
        /// </summary>
        public string DeliveryDate
        {
            // Returns the stored text unchanged, so callers that need a date must parse it
            // themselves.
            set { _DeliveryDate = value; }
            get { return _DeliveryDate; }
        }
        /// <summary>
        /// 地上建筑面积
        /// </summary>
        public decimal AboveGroundArea
        {
            set { _AboveGroundArea = value; }
            get { return _AboveGroundArea; }
        }
        /// <summary>
        /// 地下建筑面积
        /// </summary>
        public decimal UnderGroundArea
        {
            set { _UnderGroundArea = value; }
            get { return _UnderGroundArea; }
        }
        /// <summary>
        /// 建筑面积-住宅
        /// </summary>
        public decimal BuildHouseArea
        {
            set { _BuildHouseArea = value; }
            get { return _BuildHouseArea; }
        }
        /// <summary>
        /// 建筑面积-会所
        /// </summary>
        public decimal BuildClubArea
        {
            set { _BuildClubArea = value; }
            get { return _BuildClubArea; }
        }
        /// <summary>
        /// 建筑面积-办公楼
        /// </summary>
        public decimal BuildOfficeArea
        {
            set { _BuildOfficeArea = value; }
            get { return _BuildOfficeArea; }
        }
        /// <summary>
        /// 建筑面积-商铺
        /// </summary>
        public decimal BuildShopArea
        {
            set { _BuildShopArea = value; }
            get { return _BuildShopArea; }
        }
        /// <summary>
        /// 建筑面积-商场
        /// </summary>
        public decimal BuildMallArea
        {
            set { _BuildMallArea = value; }
            get { return _BuildMallArea; }
        }
        /// <summary>
        /// 建筑面积-物业用房
        /// </summary>
        public decimal BuildPropertyArea
        {
            set { _BuildPropertyArea = value; }
            get { return _BuildPropertyArea; }
        }
        /// <summary>
        /// 建筑面积-学校
        /// </summary>
        public decimal BuildSchoolArea
        {
            set { _BuildSchoolArea = value; }
            get { return _BuildSchoolArea; }
        }
        /// <summary>
        /// 建筑面积-影剧院
        /// </summary>
        public decimal BuildTheaterArea
        {
            set { _BuildTheaterArea = value; }
            get { return _BuildTheaterArea; }
        }
        /// <summary>
        /// 建筑面积-其他
        /// </summary>
        public decimal BuildOtherArea
        {
            set { _BuildOtherArea = value; }
            get { return _BuildOtherArea; }
        }
        /// <summary>
        /// 可收费面积-住宅
        /// </summary>
        public decimal ChargeHouseArea
        {
            set { _ChargeHouseArea = value; }
            get { return _ChargeHouseArea; }
        }
        /// <summary>
        /// 可收费面积-会所
        /// </summary>
        public decimal ChargeClubArea
        {
            set { _ChargeClubArea = value; }
            get { return _ChargeClubArea; }
        }
        /// <summary>
        /// 可收费面积-办公楼
        /// </summary>
        public decimal ChargeOfficeArea
        {
            set { _ChargeOfficeArea = value; }
            get { return _ChargeOfficeArea; }
        }
        /// <summary>
        /// 可收费面积-商铺
        /// </summary>
        public decimal ChargeShopArea
        {
            set { _ChargeShopArea = value; }
            get { return _ChargeShopArea; }
        }
        /// <summary>
        /// 可收费面积-商场
        /// </summary>
        public decimal ChargeMallArea
        {
            set { _ChargeMallArea = value; }
            get { return _ChargeMallArea; }
        }
        /// <summary>
        /// 可收费面积-学校
        /// </summary>
        public decimal ChargeSchoolArea
        {
            set { _ChargeSchoolArea = value; }
            get { return _ChargeSchoolArea; }
        }
        /// <summary>
        /// 可收费面积-影剧院
        /// </summary>
        public decimal ChargeTheaterArea
        {
            set { _ChargeTheaterArea = value; }
            get { return _ChargeTheaterArea; }
        }
        /// <summary>
        /// 栋数
        /// </summary>
        public int BlockCount
        {
            set { _BlockCount = value; }
            get { return _BlockCount; }
        }
        /// <summary>
        /// 座数
        /// </summary>
        public int TungCount
        {
            set { _TungCount = value; }
            get { return _TungCount; }
        }
        /// <summary>
        /// 户数
        /// </summary>
        public int DoorCount
        {
            set { _DoorCount = value; }
            get { return _DoorCount; }
        }
        /// <summary>
        /// 设备状况
        /// </summary>
        public string EquipmentState
        {
            set { _EquipmentState = value; }
            get { return _EquipmentState; }
        }
        /// <summary>
        /// 停车位数量
        /// </summary>
        public int ParkingCount
        {
            // Setting ParkingCount does not adjust the rent, empty, floor or breakdown counts.
            set { _ParkingCount = value; }
            get { return _ParkingCount; }
        }
        /// <summary>
        /// 出租停车位
        /// </summary>
        public int RentParkingCount
        {
            set { _RentParkingCount = value; }
            get { return _RentParkingCount; }
        }
        /// <summary>
        /// 空置停车位
        /// </summary>
        public int EmptyParkingCount
        {
            set { _EmptyParkingCount = value; }
            get { return _EmptyParkingCount; }
        }
        /// <summary>
        /// 物业费标准
        /// </summary>
        public decimal PropertyFee
        {
            set { _PropertyFee = value; }
            get { return _PropertyFee; }
        }
        /// <summary>
        /// 车位管理费
        /// </summary>
        public decimal ParkingManageFee
        {
            set { _ParkingManageFee = value; }
            get { return _ParkingManageFee; }
        }
        /// <summary>
        /// 未收物业费
        /// </summary>
        public decimal UnRealPropertyFee
        {
            set { _UnRealPropertyFee = value; }
            get { return _UnRealPropertyFee; }
        }
        /// <summary>
        /// 已收物业费
        /// </summary>
        public decimal RealPropertyFee
        {
            // Setting RealPropertyFee leaves UnRealPropertyFee unchanged, so update both if they
            // must stay consistent.
            set { _RealPropertyFee = value; }
            get { return _RealPropertyFee; }
        }
        /// <summary>
        /// 未收车位管理费
        /// </summary>
        public decimal UnRealParkingManageFee
        {
            set { _UnRealParkingManageFee = value; }
            get { return _UnRealParkingManageFee; }
        }
        /// <summary>
        /// 已收车位管理费
        /// </summary>
        public decimal RealParkingManageFee
        {
            set { _RealParkingManageFee = value; }
            get { return _RealParkingManageFee; }
        }
        /// <summary>
        /// 开收物业费原因
        /// </summary>
        public string PropertyFeeReason
        {
            set { _PropertyFeeReason = value; }
            get { return _PropertyFeeReason; }
        }
        /// <summary>
        /// 开收车位管理费原因
        /// </summary>
        public string ParkingManageFeeReason
        {
            set { _ParkingManageFeeReason = value; }
            get { return _ParkingManageFeeReason; }
        }
        /// <summary>
        /// 物公司全年约定的利润开始
        /// </summary>
        public decimal PropertyProfitBegin
        {
            set { _PropertyProfitBegin = value; }
            get { return _PropertyProfitBegin; }
        }
        /// <summary>
        /// 物公司全年约定的利润结束
        /// </summary>
        public decimal PropertyProfitEnd
        {
            // Assigning PropertyProfitEnd does not compare it with PropertyProfitBegin.
            set { _PropertyProfitEnd = value; }
            get { return _PropertyProfitEnd; }
        }
        /// <summary>
        /// 业委会全年约定的利润开始
        /// </summary>
        public decimal CommitteeProfitBegin
        {
            set { _CommitteeProfitBegin = value; }
            get { return _CommitteeProfitBegin; }
        }
        /// <summary>
        /// 业委会全年约定的利润结束
        /// </summary>
        public decimal CommitteeProfitEnd
        {
            set { _CommitteeProfitEnd = value; }
            get { return _CommitteeProfitEnd; }
        }
        /// <summary>
        /// 业主全年约定的利润开始
        /// </summary>
        public decimal ProprietorProfitBegin
        {
            set { _ProprietorProfitBegin = value; }
            get { return _ProprietorProfitBegin; }
        }
        /// <summary>
        /// 业主全年约定的利润结束
        /// </summary>
        public decimal ProprietorProfitEnd
        {
            set { _ProprietorProfitEnd = value; }
            get { return _ProprietorProfitEnd; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        /// <summary>
        /// 最后修改人ID
        /// </summary>
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            // UpdateDate is not refreshed when other setters run; callers assign it themselves.
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID
        {
            set { _FileID = value; }
            get { return _FileID; }
        }
        /// <summary>
        /// 缴交费形式1
        /// </summary>
        public string PayMode
        {
            set { _PayMode = value; }
            get { return _PayMode; }
        }
        /// <summary>
        /// 备注1
        /// </summary>
        public string PayRemark
        {
            set { _PayRemark = value; }
            get { return _PayRemark; }
        }
        /// <summary>
        /// 缴交费形式2
        /// </summary>
        public string PayMode2
        {
            set { _PayMode2 = value; }
            get { return _PayMode2; }
        }
        /// <summary>
        /// 备注2
        /// </summary>
        public string PayRemark2
        {
            set { _PayRemark2 = value; }
            get { return _PayRemark2; }
        }
        /// <summary>
        /// 大门
        /// </summary>
        public int Gateway
        {
            set { _Gateway = value; }
            get { return _Gateway; }
        }
        /// <summary>
        /// 水箱
        /// </summary>
        public int WaterBox
        {
            set { _WaterBox = value; }
            get { return _WaterBox; }
        }
        /// <summary>
        /// 水池
        /// </summary>
        public int Reservoir
        {
            set { _Reservoir = value; }
            get { return _Reservoir; }
        }
        /// <summary>
        /// 电梯
        /// </summary>
        public int Elevator
        {
            set { _Elevator = value; }
            get { return _Elevator; }
        }
        /// <summary>
        /// 扶梯
        /// </summary>
        public int Escalator
        {
            set { _Escalator = value; }
            get { return _Escalator; }
        }
        /// <summary>
        /// 生活水泵
        /// </summary>
        public int DomesticPump
        {
            set { _DomesticPump = value; }
            get { return _DomesticPump; }
        }
        /// <summary>
        /// 消防水泵
        /// </summary>
        public int FirePump
        {
            set { _FirePump = value; }
            get { return _FirePump; }
        }
        /// <summary>
        /// 风机
        /// </summary>
        public int Fan
        {
            set { _Fan = value; }
            get { return _Fan; }
        }
        /// <summary>
        /// 变压器
        /// </summary>
        public int Transformer
        {
            set { _Transformer = value; }
            get { return _Transformer; }
        }
        /// <summary>
        /// 其他设备个数
        /// </summary>
        public int OtherEquip
        {
            set { _OtherEquip = value; }
            get { return _OtherEquip; }
        }
        /// <summary>
        /// 其他可收费面积
        /// </summary>
        public decimal ChargeOtherArea
        {
            set { _ChargeOtherArea = value; }
            get { return _ChargeOtherArea; }
        }
        /// <summary>
        /// 可收费总面积
        /// </summary>
        public decimal ChargeTotalArea
        {
            // ChargeTotalArea is not recomputed when any ChargeXxxArea setter runs; it keeps
            // whatever value was last assigned.
            set { _ChargeTotalArea = value; }
            get { return _ChargeTotalArea; }
        }
        /// <summary>
        /// 建筑面积总和（地下面积不计算在内）
        /// </summary>
        public decimal BuildTotalArea
        {
            // Likewise, changing any BuildXxxArea property leaves BuildTotalArea as it was.
            set { _BuildTotalArea = value; }
            get { return _BuildTotalArea; }
        }
        /// <summary>
        /// 楼面停车位
        /// </summary>
        public int FloorParkingCount
        {
            set { _FloorParkingCount = value; }
            get { return _FloorParkingCount; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string EquipRemark
        {
            set { _EquipRemark = value; }
            get { return _EquipRemark; }
        }
        /// <summary>
        /// 是否存在管理处
        /// </summary>
        public int IsExistManage
        {
            set { _IsExistManage = value; }
            get { return _IsExistManage; }
        }
        /// <summary>
        /// 地下停车场物业车位数量
        /// </summary>
        public int UnderPropertyParkingCount
        {
            set { _UnderPropertyParkingCount = value; }
            get { return _UnderPropertyParkingCount; }
        }
        //<summary>
        //地下停车场共用车位数量
        //</summary>
        public int UnderShareParkingCount
        {
            // These notes use // rather than ///, so they are not emitted as XML documentation for
            // these properties.
            set { _UnderShareParkingCount = value; }
            get { return _UnderShareParkingCount; }
        }
        //<summary>
        //地下停车场单用车位数量
        //</summary>
        public int UnderSingleParkingCount
        {
            set { _UnderSingleParkingCount = value; }
            get { return _UnderSingleParkingCount; }
        }
        //<summary>
        //地下停车场附属车位数量
        //</summary>
        public int UnderAttachedParkingCount
        {
            set { _UnderAttachedParkingCount = value; }
            get { return _UnderAttachedParkingCount; }
        }
        //<summary>
        //物业车位数量（地上）
        //</summary>
        public int PropertyParkingCount
        {
            set { _PropertyParkingCount = value; }
            get { return _PropertyParkingCount; }
        }
        //<summary>
        //共用车位数量（地上）
        //</summary>
        public int ShareParkingCount
        {
            // ShareParkingCount is the last member. A new field also needs a matching
            // full-constructor parameter if that constructor is to keep setting every field.
            set { _ShareParkingCount = value; }
            get { return _ShareParkingCount; }
        }
        #endregion Model

    }
}
