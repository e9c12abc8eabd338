/*
 * Carries one fitment check detail as a plain set of get/set properties with no logic or checks.
 * The long constructor fills 29 fields, every field from _MasterID to _IsReorganize except
 * _PlanDate. _PlanDate and the fields declared after _IsReorganize can only be set through their
 * properties. With the parameterless constructor every field starts at its type default: strings
 * null, numbers 0 and dates DateTime.MinValue.
 */
using System; 

namespace WyglClass.Tenement
{

    /// <summary>
    /// Every property has a public setter, so any code holding an instance can change any field; no
    /// property validates or derives a value.
    /// </summary>
    public class FitmentCheckDetailEntity
    {
        #region 构造函数
        /// <summary>
        /// Leaves all fields at their defaults, for filling properties one at a time.
        /// </summary>
        public FitmentCheckDetailEntity()
        { }
        /// <summary>
        /// Arguments are positional and many neighbours share a type, such as the three longs
        /// houseID, fitmentCheckItemID and fitmentInspectPlanID or the four trailing bytes. Two
        /// swapped values therefore still compile and land in the wrong fields.
        /// </summary>
        public FitmentCheckDetailEntity(
 int masterID,
 string checkItemID,
 string handle,
 double fineAmt,
 string checkBy,
 string remark,
 long id,
 int isBreach,
 string checkByD,
 string content,
 string dealWithD,
 string dealWith,
 string photoAnnex,
 DateTime checkDate,
 string cardState,
 string projectState,
 string safetyState,
 string enviromentState,
 string reworkRequest,
 DateTime reworkLimit,
 string reworkState,
 string checkItemName,
 long houseID,
 long fitmentCheckItemID,
 long fitmentInspectPlanID,
 byte itemResult,
 byte reworkMode,
 byte followStatus,
 byte isReorganize
 )
        {
            _MasterID = masterID;
            _CheckItemID = checkItemID;
            _Handle = handle;
            _FineAmt = fineAmt;
            _CheckBy = checkBy;
            _Remark = remark;
            // The id argument goes to _id, read through the lower-case id property.
            _id = id;
            _IsBreach = isBreach;
            _CheckByD = checkByD;
            _Content = content;
            _DealWithD = dealWithD;
            _DealWith = dealWith;
            _PhotoAnnex = photoAnnex;
            // checkDate and reworkLimit are non-nullable, so a caller with no date has to pass
            // some value, such as DateTime.MinValue.
            _CheckDate = checkDate;
            _CardState = cardState;
            _ProjectState = projectState;
            _SafetyState = safetyState;
            _EnviromentState = enviromentState;
            _ReworkRequest = reworkRequest;
            _ReworkLimit = reworkLimit;
            _ReworkState = reworkState;
            _CheckItemName = checkItemName;
            _HouseID = houseID;
            _FitmentCheckItemID = fitmentCheckItemID;
            _FitmentInspectPlanID = fitmentInspectPlanID;
            // These four are bytes, so each holds 0 to 255.
            _ItemResult = itemResult; 
            _ReworkMode = reworkMode;
            _FollowStatus = followStatus;
            _IsReorganize = isReorganize;
        }

        #endregion 构造函数

        #region 字段映射

        private int _MasterID;
        private string _CheckItemID;
        private string _Handle;
        /// <summary>
        /// A double, so amounts such as 0.1 are not held exactly, and adding many fines can leave
        /// small rounding differences.
        /// </summary>
        private double _FineAmt;
        private string _CheckBy;
        private string _Remark;
        private long _id;
        /// <summary>
        /// An int rather than bool; nothing here limits it to particular values.
        /// </summary>
        private int _IsBreach;
        private string _CheckByD;
        private string _Content;
        private string _DealWithD;
        private string _DealWith;
        private string _PhotoAnnex;
        private DateTime _CheckDate;
        private string _CardState;
        private string _ProjectState;
        private string _SafetyState;
        private string _EnviromentState;
        private string _ReworkRequest;
        private DateTime _ReworkLimit;
        /// <summary>
        /// Not a constructor parameter, so it stays DateTime.MinValue until PlanDate is set.
        /// </summary>
        private DateTime _PlanDate;//整改计划时间
        private string _ReworkState;//整改状态
        private string _CheckItemName;//检查项目
        private long _HouseID;//房间ID
        private long _FitmentCheckItemID;//装修检查表ID
        private long _FitmentInspectPlanID;//装修检查计划ID
        private byte _ItemResult;//巡查结果
        private byte _ReworkMode;//整改方式
        private byte _FollowStatus;//跟踪状态
        private byte _IsReorganize;//是否复查

        /// <summary>
        /// 处理人名称
        /// </summary>
        private string _CheckByName;
        /// <summary>
        /// 周期类型名称
        /// </summary>
        private string _CycleTypeName;

        /// <summary>
        /// 巡检内容组合
        /// </summary>
        private string _ItemName;

        /// <summary>
        /// 房间名
        /// </summary>
        private string _HouseName;

        /// <summary>
        /// No constructor sets it, so it stays null until ItemContent is assigned.
        /// </summary>
        private string _ItemContent;

        /// <summary>
        /// 整改方式
        /// </summary>
        private string _ReworkModeStr;

        /// <summary>
        /// 流程状态
        /// </summary>
        private int _ProcessState;

        /// <summary>
        /// An int, while id and the other ID fields are long, so a master key above 2,147,483,647
        /// cannot be stored here.
        /// </summary>
        public int MasterID
        {
            set
            {
                _MasterID = value;
            }
            get
            {
                return _MasterID;
            }
        }
        /// <summary>
        /// A string, separate from the long FitmentCheckItemID; nothing keeps the two in step.
        /// </summary>
        public string CheckItemID
        {
            set
            {
                _CheckItemID = value;
            }
            get
            {
                return _CheckItemID;
            }
        }
        public string Handle
        {
            set
            {
                _Handle = value;
            }
            get
            {
                return _Handle;
            }
        }
        public double FineAmt
        {
            set
            {
                _FineAmt = value;
            }
            get
            {
                return _FineAmt;
            }
        }
        public string CheckBy
        {
            set
            {
                _CheckBy = value;
            }
            get
            {
                return _CheckBy;
            }
        }
        public string Remark
        {
            set
            {
                _Remark = value;
            }
            get
            {
                return _Remark;
            }
        }
        /// <summary>
        /// The only property with a lower-case name, so code that looks properties up by exact name
        /// must use "id".
        /// </summary>
        public long id
        {
            set
            {
                _id = value;
            }
            get
            {
                return _id;
            }
        }
        /// <summary>
        /// Any int is accepted, and reading 0 does not tell an unset value from an explicit 0.
        /// </summary>
        public int IsBreach
        {
            set
            {
                _IsBreach = value;
            }
            get
            {
                return _IsBreach;
            }
        }
        public string CheckByD
        {
            set
            {
                _CheckByD = value;
            }
            get
            {
                return _CheckByD;
            }
        }
        public string Content
        {
            set
            {
                _Content = value;
            }
            get
            {
                return _Content;
            }
        }
        public string DealWithD
        {
            set
            {
                _DealWithD = value;
            }
            get
            {
                return _DealWithD;
            }
        }
        public string DealWith
        {
            set
            {
                _DealWith = value;
            }
            get
            {
                return _DealWith;
            }
        }
        public string PhotoAnnex
        {
            set
            {
                _PhotoAnnex = value;
            }
            get
            {
                return _PhotoAnnex;
            }
        }
        /// <summary>
        /// Returns DateTime.MinValue if never set, since the parameterless constructor leaves it at
        /// the default.
        /// </summary>
        public DateTime CheckDate
        {
            set
            {
                _CheckDate = value;
            }
            get
            {
                return _CheckDate;
            }
        }
        public string CardState
        {
            set
            {
                _CardState = value;
            }
            get
            {
                return _CardState;
            }
        }
        public string ProjectState
        {
            set
            {
                _ProjectState = value;
            }
            get
            {
                return _ProjectState;
            }
        }
        public string SafetyState
        {
            set
            {
                _SafetyState = value;
            }
            get
            {
                return _SafetyState;
            }
        }
        public string EnviromentState
        {
            set
            {
                _EnviromentState = value;
            }
            get
            {
                return _EnviromentState;
            }
        }
        public string ReworkRequest
        {
            set
            {
                _ReworkRequest = value;
            }
            get
            {
                return _ReworkRequest;
            }
        }
        /// <summary>
        /// Same default rule as CheckDate: an unset limit reads as DateTime.MinValue.
        /// </summary>
        public DateTime ReworkLimit
        {
            set
            {
                _ReworkLimit = value;
            }
            get
            {
                return _ReworkLimit;
            }
        }
        public string ReworkState
        {
            set
            {
                _ReworkState = value;
            }
            get
            {
                return _ReworkState;
            }
        }
        public string CheckItemName
        {
            set
            {
                _CheckItemName = value;
            }
            get
            {
                return _CheckItemName;
            }
        }
        /// <summary>
        /// Stored apart from HouseName; setting one does not change the other.
        /// </summary>
        public long HouseID
        {
            set
            {
                _HouseID = value;
            }
            get
            {
                return _HouseID;
            }
        }
        public long FitmentCheckItemID
        {
            set
            {
                _FitmentCheckItemID = value;
            }
            get
            {
                return _FitmentCheckItemID;
            }
        }
        public long FitmentInspectPlanID
        {
            set
            {
                _FitmentInspectPlanID = value;
            }
            get
            {
                return _FitmentInspectPlanID;
            }
        }
        /// <summary>
        /// ItemResult and the three byte properties after it accept only 0 to 255, and an int value
        /// needs an explicit cast from the caller.
        /// </summary>
        public byte ItemResult
        {
            set
            {
                _ItemResult = value;
            }
            get
            {
                return _ItemResult;
            }
        }
        public byte ReworkMode
        {
            set
            {
                _ReworkMode = value;
            }
            get
            {
                return _ReworkMode;
            }
        }
        public byte FollowStatus
        {
            set
            {
                _FollowStatus = value;
            }
            get
            {
                return _FollowStatus;
            }
        }
        public byte IsReorganize
        {
            set
            {
                _IsReorganize = value;
            }
            get
            {
                return _IsReorganize;
            }
        }
        /// <summary>
        /// Kept apart from CheckBy; nothing here fills one from the other.
        /// </summary>
        public string CheckByName
        {
            set
            {
                _CheckByName = value;
            }
            get
            {
                return _CheckByName;
            }
        }
        /// <summary>
        /// Not derived from any field here, so it stays null unless assigned.
        /// </summary>
        public string CycleTypeName
        {
            set
            {
                _CycleTypeName = value;
            }
            get
            {
                return _CycleTypeName;
            }
        }
        /// <summary>
        /// Separate from CheckItemName and ItemContent; each of the three is set on its own.
        /// </summary>
        public string ItemName
        {
            set
            {
                _ItemName = value;
            }
            get
            {
                return _ItemName;
            }
        }
        /// <summary>
        /// Neither constructor sets it, so it reads null until assigned.
        /// </summary>
        public string HouseName
        {
            set
            {
                _HouseName = value;
            }
            get
            {
                return _HouseName;
            }
        }
        public string ItemContent
        {
            set
            {
                _ItemContent = value;
            }
            get
            {
                return _ItemContent;
            }
        }
        /// <summary>
        /// Text kept apart from the byte ReworkMode; changing ReworkMode leaves it as it was.
        /// </summary>
        public string ReworkModeStr
        {
            set
            {
                _ReworkModeStr = value;
            }
            get
            {
                return _ReworkModeStr;
            }
        }

        /// <summary>
        /// The only way to set _PlanDate, since the constructor does not take it.
        /// </summary>
        public DateTime PlanDate
        {
            get
            {
                return _PlanDate;
            }
            set
            {
                _PlanDate = value;
            }
        }

        /// <summary>
        /// Starts at 0, so an unset state reads the same as an explicit 0.
        /// </summary>
        public int ProcessState
        {
            get
            {
                return _ProcessState;
            }
            set
            {
                _ProcessState = value;
            }
        }

        #endregion 字段映射

    }
}
