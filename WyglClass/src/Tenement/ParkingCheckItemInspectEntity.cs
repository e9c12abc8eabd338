/*
 * Holds one inspection record for a check item: the item, the inspection plan it belongs to, the
 * result, a remark, an attached file ID, the operator, and separate creation and update audit
 * fields. Each property reads and writes its own private field with no checks or conversion. The
 * full constructor fills fifteen fields; CheckItemName, CheckItemContent, ParkingName and
 * HouseName are set by neither constructor and stay null until assigned.
 */
using System;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 说明:巡检项检查记录实体
    /// </summary>
    public class ParkingCheckItemInspectEntity
    {
        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        public ParkingCheckItemInspectEntity() { }

        /// <summary>
        /// 根据主键构造实体并初始化属性值
        /// </summary>
        public ParkingCheckItemInspectEntity(long iD, long checkItemID, long ParkingInspectPlanID, byte itemResult, string itemRemark, long fileID, long opUserID, string opUserName, DateTime opDate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            // Arguments are copied into fields in order; the plan ID is the third argument,
            // between the check item ID and the result, so a positional mix-up with the other long
            // arguments compiles silently.
            _ID = iD;
            _CheckItemID = checkItemID;
            _ParkingInspectPlanID = ParkingInspectPlanID;
            _ItemResult = itemResult;
            _ItemRemark = itemRemark;
            _FileID = fileID;
            _OpUserID = opUserID;
            _OpUserName = opUserName;
            _OpDate = opDate;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }
        #endregion
        #region 属性
        /// <summary>
        /// Record key; it is 0 after the parameterless constructor until set.
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// ID of the check item this record inspects, paired with the name and content fields
        /// below, which the constructors do not fill.
        /// </summary>
        private long _CheckItemID;
        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }
        /// <summary>
        /// Set only through this property; neither constructor takes a name.
        /// </summary>
        private string _CheckItemName;
        public string CheckItemName
        {
            get { return _CheckItemName; }
            set { _CheckItemName = value; }
        }
        private string _CheckItemContent;
        public string CheckItemContent
        {
            get { return _CheckItemContent; }
            set { _CheckItemContent = value; }
        }
        /// <summary>
        /// Ties the record to an inspection plan; the constructor parameter of the same name starts
        /// with a capital letter.
        /// </summary>
        private long _ParkingInspectPlanID;
        public long ParkingInspectPlanID
        {
            get { return _ParkingInspectPlanID; }
            set { _ParkingInspectPlanID = value; }
        }
        /// <summary>
        /// ParkingName and HouseName, like the item name, are filled only by property assignment.
        /// </summary>
        private string _ParkingName;
        public string ParkingName
        {
            get { return _ParkingName; }
            set { _ParkingName = value; }
        }

        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// Stored as a byte, so it holds 0 to 255; this class gives no meaning to the values.
        /// </summary>
        private byte _ItemResult;
        public byte ItemResult
        {
            get { return _ItemResult; }
            set { _ItemResult = value; }
        }

        private string _ItemRemark;
        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
        }

        /// <summary>
        /// ID of an attached file; 0 when unset.
        /// </summary>
        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// The operator fields record who carried out the inspection, kept apart from the creator
        /// and updater pairs below, each with its own ID, name and date.
        /// </summary>
        private long _OpUserID;
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        private string _OpUserName;
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
        }

        /// <summary>
        /// Like the other DateTime fields, it holds DateTime.MinValue unless set by the full
        /// constructor or the property.
        /// </summary>
        private DateTime _OpDate;
        public DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// Creation audit stamp, filled together with CreateUserID and CreateUserName by the full
        /// constructor.
        /// </summary>
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        private long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>
        /// Update audit stamp; no member here changes it automatically when other properties
        /// change.
        /// </summary>
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        #endregion
    }
}
