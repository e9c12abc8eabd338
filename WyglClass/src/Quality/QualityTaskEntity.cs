/*
 * Holds one quality-check task as a mutable set of typed values: the schedule, item and frequency
 * it links to, its cycle settings, a planned window and planner, the check results, the reform and
 * recheck stages, audit fields and a precinct. Either constructor may be used. The parameterless
 * one leaves every field at its language default, while the full one takes thirty-five values and
 * copies each into its matching field. Every public property is a plain get and set over one
 * private field, so a read returns exactly what was last written, with no checks, conversions or
 * derived values in between.
 */
using System;
using BelleRia.Base;

namespace WyglClass.Quality//质量任务
{
    /// <summary>
    /// A data holder for one quality-check task row. It has no behaviour; every property reads or
    /// writes its backing field directly.
    /// </summary>
    public class QualityTaskEntity
    {
        /// <summary>
        /// Defaults to 0 when the parameterless constructor is used, so a new entity reads as ID 0
        /// until one is assigned.
        /// </summary>
        private long _ID;
        private long _SchduleID;
        private long _ItemID;
        private long _FrequencyID;
        /// <summary>
        /// Strings default to null, not to an empty string, when the parameterless constructor is
        /// used. Readers should allow for null here and in every name field below.
        /// </summary>
        private string _KeyCode;
        private int _CycleCount;
        /// <summary>
        /// CycleCount, CycleType and CycleValue are plain ints that are set independently. Nothing
        /// in this class ties them together or limits their range.
        /// </summary>
        private int _CycleType;
        private int _CycleValue;
        private int _ItemCount;
        /// <summary>
        /// Nothing here keeps PlanStartDate before PlanEndDate; both dates are stored exactly as
        /// given.
        /// </summary>
        private DateTime _PlanStartDate;
        private DateTime _PlanEndDate;
        private long _PlanUserID;
        /// <summary>
        /// The planner's name is stored beside the planner's ID, and the two are set separately.
        /// They agree only if the caller keeps them in step, and the same holds for the reform,
        /// recheck, create and update pairs.
        /// </summary>
        private string _PlanUserName;
        /// <summary>
        /// The flag and status fields are bytes, so each one holds values from 0 to 255.
        /// </summary>
        private byte _IsChecked;
        /// <summary>
        /// A DateTime that is never assigned stays DateTime.MinValue, which stands for "not set" on
        /// a new entity.
        /// </summary>
        private DateTime _CheckStart;
        /// <summary>
        /// Like CheckStart, this is kept as given, and nothing compares it with the start.
        /// </summary>
        private DateTime _CheckEnd;
        /// <summary>
        /// CheckCount and NoPassCount are independent ints. For example, CheckCount 20 with
        /// NoPassCount 1 fits a PassRate of 0.95, since 19 of 20 passed, but this class neither
        /// computes nor compares the three, so a caller must set all of them.
        /// </summary>
        private int _CheckCount;
        private int _NoPassCount;
        /// <summary>
        /// Rates are stored as decimal, so values such as 0.95 keep their exact value without
        /// binary rounding.
        /// </summary>
        private decimal _PassRate;
        /// <summary>
        /// CoverRate has the same decimal type as PassRate. Any value is accepted, including values
        /// above 1 or below 0.
        /// </summary>
        private decimal _CoverRate;
        /// <summary>
        /// The reform stage is four fields: a flag byte, a status byte, a user ID and a user name.
        /// Each is set on its own.
        /// </summary>
        private byte _IsReform;
        private byte _ReformStatus;
        private long _ReformUserID;
        private string _ReformUserName;
        /// <summary>
        /// The recheck stage mirrors the reform stage field for field: flag, status, user ID and
        /// user name.
        /// </summary>
        private byte _IsRecheck;
        private byte _RecheckStatus;
        private long _RecheckUserID;
        private string _RecheckUserName;
        /// <summary>
        /// The audit fields come as an ID, name and date triple for creation and another for
        /// update.
        /// </summary>
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        /// <summary>
        /// PrecinctID is the last constructor parameter and the last value the constructor assigns.
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// The four display-only fields below are not set by either constructor. Callers fill them
        /// in separately.
        /// </summary>
        private string _itemName;//新加属性用于显示
        private string _itemCode;//新加属性用于显示
        private string _positionName;//新加属性用于显示
        private string _isCheckedName;//新加属性用于显示


        /// <summary>
        /// 新增构造函数
        /// </summary>
        public QualityTaskEntity()
        {

        }
        /// <summary>
        /// 修改构造函数 
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="schduleID"></param>
        /// <param name="itemID"></param>
        /// <param name="frequencyID"></param>
        /// <param name="keyCode"></param>
        /// <param name="cycleCount"></param>
        /// <param name="cycleType"></param>
        /// <param name="cycleValue"></param>
        /// <param name="itemCount"></param>
        /// <param name="planStartDate"></param>
        /// <param name="planEndDate"></param>
        /// <param name="planUserID"></param>
        /// <param name="planUserName"></param>
        /// <param name="isChecked"></param>
        /// <param name="checkStart"></param>
        /// <param name="checkEnd"></param>
        /// <param name="checkCount"></param>
        /// <param name="noPassCount"></param>
        /// <param name="passRate"></param>
        /// <param name="coverRate"></param>
        /// <param name="isReform"></param>
        /// <param name="reformStatus"></param>
        /// <param name="reformUserID"></param>
        /// <param name="reformUserName"></param>
        /// <param name="isRecheck"></param>
        /// <param name="recheckStatus"></param>
        /// <param name="recheckUserID"></param>
        /// <param name="recheckUserName"></param>
        /// <param name="createUserID"></param>
        /// <param name="createUserName"></param>
        /// <param name="createDate"></param>
        /// <param name="updateUserID"></param>
        /// <param name="updateUserName"></param>
        /// <param name="updateDate"></param>
        /// <param name="precinctID"></param>
        public QualityTaskEntity(long iD, long schduleID, long itemID, long frequencyID,
            string keyCode, int cycleCount, int cycleType, int cycleValue, int itemCount,
            DateTime planStartDate, DateTime planEndDate, long planUserID, string planUserName,
            byte isChecked, DateTime checkStart, DateTime checkEnd, int checkCount, int noPassCount,
            decimal passRate, decimal coverRate, byte isReform, byte reformStatus, long reformUserID,
            string reformUserName, byte isRecheck, byte recheckStatus, long recheckUserID,
            string recheckUserName, long createUserID, string createUserName, DateTime createDate,
            long updateUserID, string updateUserName, DateTime updateDate,long precinctID)
        {
            // The assignments follow the parameter order one for one. Neighbouring parameters of
            // the same type, such as the four leading longs or the four ints after keyCode, can be
            // passed in the wrong order without a compile error, so callers must match positions
            // against this list. A new field needs both a parameter and an assignment here.
            _ID = iD;
            _SchduleID = schduleID;
            _ItemID = itemID;
            _FrequencyID = frequencyID;
            // The string reference is stored as passed, so a null argument leaves KeyCode null.
            _KeyCode = keyCode;
            _CycleCount = cycleCount;
            _CycleType = cycleType;
            _CycleValue = cycleValue;
            _ItemCount = itemCount;
            _PlanStartDate = planStartDate;
            _PlanEndDate = planEndDate;
            _PlanUserID = planUserID;
            _PlanUserName = planUserName;
            // A caller holding an int needs an explicit cast to byte for this argument, because C#
            // has no implicit int-to-byte conversion.
            _IsChecked = isChecked;
            _CheckStart = checkStart;
            _CheckEnd = checkEnd;
            _CheckCount = checkCount;
            _NoPassCount = noPassCount;
            // A double argument needs an explicit cast to decimal, and a literal needs the m
            // suffix, as in 0.95m.
            _PassRate = passRate;
            _CoverRate = coverRate;
            _IsReform = isReform;
            _ReformStatus = reformStatus;
            _ReformUserID = reformUserID;
            _ReformUserName = reformUserName;
            _IsRecheck = isRecheck;
            _RecheckStatus = recheckStatus;
            _RecheckUserID = recheckUserID;
            _RecheckUserName = recheckUserName;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
            _PrecinctID = precinctID;
        }

        /// <summary>
        /// Like every property below, the getter returns the field and the setter stores value with
        /// no check, so null is accepted.
        /// </summary>
        public string ItemName
        {
            get
            {
                return this._itemName;
            }
            set
            {
                this._itemName = value;
            }
        }
        public string ItemCode
        {
            get
            {
                return this._itemCode;
            }
            set
            {
                this._itemCode = value;
            }
        }
        public string PositionName
        {
            get
            {
                return this._positionName;
            }
            set
            {
                this._positionName = value;
            }
        }
        public string IsCheckedName
        {
            get
            {
                return this._isCheckedName;
            }
            set
            {
                this._isCheckedName = value;
            }
        }
        /// <summary>
        /// ID has a public setter, so an entity's identity can be changed after construction;
        /// nothing here makes it read-only.
        /// </summary>
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }
        /// <summary>
        /// The name is spelled as it stands; renaming it would break any code or binding that uses
        /// this spelling.
        /// </summary>
        public long SchduleID
        {
            get
            {
                return this._SchduleID;
            }
            set
            {
                this._SchduleID = value;
            }
        }
        public long ItemID
        {
            get
            {
                return this._ItemID;
            }
            set
            {
                this._ItemID = value;
            }
        }
        public long FrequencyID
        {
            get
            {
                return this._FrequencyID;
            }
            set
            {
                this._FrequencyID = value;
            }
        }
        public string KeyCode
        {
            get
            {
                return this._KeyCode;
            }
            set
            {
                this._KeyCode = value;
            }
        }
        public int CycleCount
        {
            get
            {
                return this._CycleCount;
            }
            set
            {
                this._CycleCount = value;
            }
        }
        public int CycleType
        {
            get
            {
                return this._CycleType;
            }
            set
            {
                this._CycleType = value;
            }
        }
        public int CycleValue
        {
            get
            {
                return this._CycleValue;
            }
            set
            {
                this._CycleValue = value;
            }
        }
        public int ItemCount
        {
            get
            {
                return this._ItemCount;
            }
            set
            {
                this._ItemCount = value;
            }
        }
        /// <summary>
        /// DateTime is a value type, so the getter returns a copy, and changing that copy does not
        /// alter the stored date.
        /// </summary>
        public DateTime PlanStartDate
        {
            get
            {
                return this._PlanStartDate;
            }
            set
            {
                this._PlanStartDate = value;
            }
        }
        public DateTime PlanEndDate
        {
            get
            {
                return this._PlanEndDate;
            }
            set
            {
                this._PlanEndDate = value;
            }
        }
        public long PlanUserID
        {
            get
            {
                return this._PlanUserID;
            }
            set
            {
                this._PlanUserID = value;
            }
        }
        public string PlanUserName
        {
            get
            {
                return this._PlanUserName;
            }
            set
            {
                this._PlanUserName = value;
            }
        }
        /// <summary>
        /// Setting this from an int needs a cast. In an unchecked context, a value outside 0 to 255
        /// wraps, so (byte)300 becomes 44. In a checked context the same cast throws an
        /// OverflowException.
        /// </summary>
        public byte IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                this._IsChecked = value;
            }
        }
        public DateTime CheckStart
        {
            get
            {
                return this._CheckStart;
            }
            set
            {
                this._CheckStart = value;
            }
        }
        public DateTime CheckEnd
        {
            get
            {
                return this._CheckEnd;
            }
            set
            {
                this._CheckEnd = value;
            }
        }
        /// <summary>
        /// Negative counts are accepted, because the setter stores any int.
        /// </summary>
        public int CheckCount
        {
            get
            {
                return this._CheckCount;
            }
            set
            {
                this._CheckCount = value;
            }
        }
        public int NoPassCount
        {
            get
            {
                return this._NoPassCount;
            }
            set
            {
                this._NoPassCount = value;
            }
        }
        /// <summary>
        /// PassRate holds whatever was last assigned. It is not recomputed when CheckCount or
        /// NoPassCount change.
        /// </summary>
        public decimal PassRate
        {
            get
            {
                return this._PassRate;
            }
            set
            {
                this._PassRate = value;
            }
        }
        public decimal CoverRate
        {
            get
            {
                return this._CoverRate;
            }
            set
            {
                this._CoverRate = value;
            }
        }
        public byte IsReform
        {
            get
            {
                return this._IsReform;
            }
            set
            {
                this._IsReform = value;
            }
        }
        public byte ReformStatus
        {
            get
            {
                return this._ReformStatus;
            }
            set
            {
                this._ReformStatus = value;
            }
        }
        public long ReformUserID
        {
            get
            {
                return this._ReformUserID;
            }
            set
            {
                this._ReformUserID = value;
            }
        }
        /// <summary>
        /// The reform user name is stored on its own and is not looked up from ReformUserID.
        /// </summary>
        public string ReformUserName
        {
            get
            {
                return this._ReformUserName;
            }
            set
            {
                this._ReformUserName = value;
            }
        }
        public byte IsRecheck
        {
            get
            {
                return this._IsRecheck;
            }
            set
            {
                this._IsRecheck = value;
            }
        }
        public byte RecheckStatus
        {
            get
            {
                return this._RecheckStatus;
            }
            set
            {
                this._RecheckStatus = value;
            }
        }
        public long RecheckUserID
        {
            get
            {
                return this._RecheckUserID;
            }
            set
            {
                this._RecheckUserID = value;
            }
        }
        public string RecheckUserName
        {
            get
            {
                return this._RecheckUserName;
            }
            set
            {
                this._RecheckUserName = value;
            }
        }
        public long CreateUserID
        {
            get
            {
                return this._CreateUserID;
            }
            set
            {
                this._CreateUserID = value;
            }
        }
        public string CreateUserName
        {
            get
            {
                return this._CreateUserName;
            }
            set
            {
                this._CreateUserName = value;
            }
        }
        /// <summary>
        /// CreateDate can be overwritten through this setter like any other field.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return this._CreateDate;
            }
            set
            {
                this._CreateDate = value;
            }
        }
        public long UpdateUserID
        {
            get
            {
                return this._UpdateUserID;
            }
            set
            {
                this._UpdateUserID = value;
            }
        }
        public string UpdateUserName
        {
            get
            {
                return this._UpdateUserName;
            }
            set
            {
                this._UpdateUserName = value;
            }
        }
        public DateTime UpdateDate
        {
            get
            {
                return this._UpdateDate;
            }
            set
            {
                this._UpdateDate = value;
            }
        }
        /// <summary>
        /// PrecinctID is a long like the other IDs and stays 0 until it is set.
        /// </summary>
        public long PrecinctID
        {
            get
            {
                return this._PrecinctID;
            }
            set
            {
                this._PrecinctID = value;
            }
        }
    }
}
