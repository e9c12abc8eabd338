/*
 * Holds one inspection result row for a check item as plain get/set properties, with no logic or
 * validation. The long constructor copies 24 values. The name, content, equipment, house, input
 * type, result name, min/max and plan date properties are not among them and keep their defaults
 * until set one by one.
 */
using System;

namespace WyglClass.Equip
{
    /// <summary>
    /// 巡检物品管理
    /// </summary>
    public class EquipCheckItemInspectEntity
    {
        /// <summary>
        /// Leaves every field at its default: long and decimal fields are 0, strings are null and
        /// DateTime fields are DateTime.MinValue.
        /// </summary>
        public EquipCheckItemInspectEntity()
        {
        }

        /// <summary>
        /// Each argument goes to the field of the same meaning. ServiceNo is stored in _ServicesNo,
        /// which ServicesNo exposes.
        /// </summary>
        public EquipCheckItemInspectEntity(long iD, long checkItemID, long EquipInspectPlanID, long itemResult, string itemRemark, long fileID, long opUserID, string opUserName, DateTime opDate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate,decimal ItemValue,string ItemStrValue,long RecheckStatus,long RecheckFileID,string RecheckRemark,long RecheckUserID,DateTime RecheckDate,long ServicesID,string ServiceNo)
        {
            this._ID = iD;
            this._CheckItemID = checkItemID;
            this._EquipInspectPlanID = EquipInspectPlanID;
            this._ItemResult = itemResult;
            this._ItemRemark = itemRemark;
            this._FileID = fileID;
            this._OpUserID = opUserID;
            this._OpUserName = opUserName;
            this._OpDate = opDate;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._ItemValue = ItemValue;
            this._ItemStrValue = ItemStrValue;
            this._RecheckStatus = RecheckStatus;
            this._RecheckFileID = RecheckFileID;
            this._RecheckRemark = RecheckRemark;
            this._RecheckUserID = RecheckUserID;
            this._RecheckDate = RecheckDate;
            this._ServicesID = ServicesID;
            this._ServicesNo = ServiceNo; 
        }

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _CheckItemID;
        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }
        /// <summary>
        /// Not set by either constructor; it stays null until assigned.
        /// </summary>
        private string _checkItemName;
        public string CheckItemName {
            get { return _checkItemName; }
            set { _checkItemName = value; }
        }

        private string _checkItemContent;
        public string CheckItemContent {
            get { return _checkItemContent; }
            set { _checkItemContent = value; }
        }

        private long _EquipInspectPlanID;
        public long EquipInspectPlanID
        {
            get { return _EquipInspectPlanID; }
            set { _EquipInspectPlanID = value; }
        }

        private string _equipName;
        public string EquipName
        {
            get { return _equipName; }
            set { _equipName = value; }
        }

        private string _equipNo;
        public string EquipNo
        {
            get { return _equipNo; }
            set { _equipNo = value; }
        }

        private string _houseName;
        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        private long _ItemResult;
        public long ItemResult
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
        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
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
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// Decimal slot for a numeric result, kept next to ItemStrValue, which holds a text result.
        /// </summary>
        private decimal _ItemValue;

        public decimal ItemValue
        {
            get { return _ItemValue; }
            set { _ItemValue = value; }
        }

        /// <summary>
        /// String counterpart to ItemValue; both are set by the long constructor.
        /// </summary>
        private string _ItemStrValue;

        public string ItemStrValue
        {
            get { return _ItemStrValue; }
            set { _ItemStrValue = value; }
        }

        /// <summary>
        /// Stored as a long with no meaning attached in this class. It is 0 when built with the
        /// parameterless constructor.
        /// </summary>
        private long _RecheckStatus;

        public long RecheckStatus
        {
            get { return _RecheckStatus; }
            set { _RecheckStatus = value; }
        }


        private long _RecheckFileID;

        public long RecheckFileID
        {
            get { return _RecheckFileID; }
            set { _RecheckFileID = value; }
        }

        private string _RecheckRemark;

        public string RecheckRemark
        {
            get { return _RecheckRemark; }
            set { _RecheckRemark = value; }
        }

        private long _RecheckUserID;

        public long RecheckUserID
        {
            get { return _RecheckUserID; }
            set { _RecheckUserID = value; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue when not supplied, so it reads as an unset date rather
        /// than null.
        /// </summary>
        private DateTime _RecheckDate;

        public DateTime RecheckDate
        {
            get { return _RecheckDate; }
            set { _RecheckDate = value; }
        }


        /// <summary>
        /// Not filled by either constructor, so it stays 0 unless it is set after construction.
        /// </summary>
        private long _InputType;

        public long InputType
        {
            get { return _InputType; }
            set { _InputType = value; }
        }


        /// <summary>
        /// Separate display text for ItemResult, set independently; nothing here keeps the two in
        /// step.
        /// </summary>
        private string _ItemResultName;

        public string ItemResultName
        {
            get { return _ItemResultName; }
            set { _ItemResultName = value; }
        }

        /// <summary>
        /// Decimal with a default of 0, so an unset bound cannot be told apart from a real bound of
        /// 0.
        /// </summary>
        private decimal _MaxValue;

        public decimal MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }

        private decimal _MinValue;

        public decimal MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }

        /// <summary>
        /// Not part of the long constructor; it stays DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _PlanDate;

        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }

        /// <summary>
        /// Set by the long constructor together with ServicesNo.
        /// </summary>
        private long _ServicesID;

        public long ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }

        private string _ServicesNo;

        public string ServicesNo
        {
            get { return _ServicesNo; }
            set { _ServicesNo = value; }
        }

    }
}
