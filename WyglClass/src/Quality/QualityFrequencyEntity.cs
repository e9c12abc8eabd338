/*
 * Holds one frequency setting for a quality acceptance standard item, linked by ItemID, along with
 * its check level, cycle values and who created and last edited it. It has no logic or validation;
 * each private field is exposed through a matching get/set property.
 */
using System;

namespace WyglClass.Quality
{
    public class QualityFrequencyEntity
    {
        private long _ID;//ID
        private long _ItemID;//质量验收标准项ID
        private string _Position;//部位
        private byte _CheckLayer;//检查层次
        private int _CycleCount;//检查累计值
        private byte _CycleType;//检查类型
        private int _CycleValue;//区间值
        private long _CreateUserID;//添加人
        private string _CreateUserName;//添加人
        private DateTime _CreateDate;//添加时间
        private long _UpdateUserID;//编辑人
        private string _UpdateUserName;//编辑人
        private DateTime _UpdateDate;//编辑时间
        /// <summary>
        /// Leaves every field at its default: 0 for the numbers, null for the strings and
        /// DateTime.MinValue for the two dates.
        /// </summary>
        public QualityFrequencyEntity()
        { }
        /// <summary>
        /// Copies each argument into the field of the same name in declaration order, so the
        /// positional order of the thirteen arguments must match the fields.
        /// </summary>
        public QualityFrequencyEntity(long iD, long itemID, string position, byte checkLayer, int cycleCount, byte cycleType, int cycleValue, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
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
        #region 属性
        /// <summary>
        /// The properties read and write the backing fields directly, so any value is accepted.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        } 
        public long ItemID {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        public string Position
        {
            get { return _Position; }
            set { _Position = value; }
        }
        /// <summary>
        /// CheckLayer is a byte, so only values 0 through 255 fit.
        /// </summary>
        public byte CheckLayer
        {
            get { return _CheckLayer; }
            set { _CheckLayer = value; }
        }
        /// <summary>
        /// CycleCount and CycleValue are plain ints with no range checks.
        /// </summary>
        public int CycleCount
        {
            get { return _CycleCount; }
            set { _CycleCount = value; }
        }
        /// <summary>
        /// CycleType is also a byte, limited to 0 through 255.
        /// </summary>
        public byte CycleType
        {
            get { return _CycleType; }
            set { _CycleType = value; }
        }
        public int CycleValue
        {
            get { return _CycleValue; }
            set { _CycleValue = value; }
        }
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public string CreateUserName {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        /// <summary>
        /// CreateDate and UpdateDate are DateTime values and cannot be null; unset dates stay at
        /// DateTime.MinValue.
        /// </summary>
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
        #endregion
    }
}
