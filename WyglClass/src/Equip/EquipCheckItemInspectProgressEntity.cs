/*
 * Holds one equipment inspection-check record as filled by
 * EquipCheckItemInspectProgress.ConvertEntity. It carries the record's IDs and result values and
 * the operator, creator, updater and recheck details. It also carries display values from other
 * tables, such as check item name and content, equipment name and number, house name, file link
 * and task name. Every member is a private field behind a get/set property with no checks.
 * Value-type fields default to 0 or DateTime.MinValue, which is also what ConvertEntity leaves
 * when a column is NULL, so those defaults stand for no value.
 */
using System;

namespace WyglClass.Equip
{
    public class EquipCheckItemInspectProgressEntity
    {
        /// <summary>
        /// ConvertEntity uses this constructor and then assigns only the properties whose columns
        /// are present and, for most of them, non-empty.
        /// </summary>
        public EquipCheckItemInspectProgressEntity()
        {
        }
        /// <summary>
        /// Sets the stored columns but not CheckItemName, CheckItemContent, EquipName, EquipNo,
        /// HouseName, InputType, ItemResultName, MaxValue, MinValue, PlanDate, fileUrl or TaskName.
        /// Those keep their defaults until set through their properties. The ServiceNo argument is
        /// stored in ServicesNo.
        /// </summary>
        public EquipCheckItemInspectProgressEntity(long iD, long checkItemID, long EquipInspectPlanID, long itemResult, string itemRemark, long fileID, long opUserID, string opUserName, DateTime opDate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, decimal ItemValue, string ItemStrValue, long RecheckStatus, long RecheckFileID, string RecheckRemark, long RecheckUserID, DateTime RecheckDate, long ServicesID, string ServiceNo, int ItemStatus)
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
            this._ItemStatus = ItemStatus;
        }
        private long _ID;
        private long _CheckItemID;
        private string var_CheckItemName;
        private string var_CheckItemContent;
        private long _EquipInspectPlanID;
        private string var_EquipName;
        private string var_EquipNo;
        private string var_HouseName;
        private long _ItemResult;
        private string _ItemRemark;
        private long _FileID;
        private long _OpUserID;
        private string _OpUserName;
        private DateTime _OpDate;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        private decimal _ItemValue;
        private string _ItemStrValue;
        private long _RecheckStatus;
        private long _RecheckFileID;
        private string _RecheckRemark;
        private long _RecheckUserID;
        private DateTime _RecheckDate;
        private long _InputType;
        private string _ItemResultName;
        private decimal _MaxValue;
        private decimal _MinValue;
        private DateTime _PlanDate;
        private long _ServicesID;
        private string _ServicesNo;
        private int _ItemStatus;
        /// <summary>
        /// The record's ID, parsed from the ID column. It is 0 when that column was NULL or the
        /// object came from the default constructor.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long CheckItemID
        {
            // The ID of the check item this record answers. The Get query joins on it to fetch the
            // item's name, content, input type and status.
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }

        public string CheckItemName
        {
            get { return var_CheckItemName; }
            set { var_CheckItemName = value; }
        }

        /// <summary>
        /// Holds the record's own content when it has one, otherwise the check item's content, as
        /// chosen in the Get query.
        /// </summary>
        public string CheckItemContent
        {
            get { return var_CheckItemContent; }
            set { var_CheckItemContent = value; }
        }
        /// <summary>
        /// 设备巡检计划ID
        /// </summary>
        public long EquipInspectPlanID
        {
            get { return _EquipInspectPlanID; }
            set { _EquipInspectPlanID = value; }
        }

        public string EquipName
        {
            get { return var_EquipName; }
            set { var_EquipName = value; }
        }

        public string EquipNo
        {
            get { return var_EquipNo; }
            set { var_EquipNo = value; }
        }

        /// <summary>
        /// Filled only when the result set has a HouseName column with a value; otherwise it stays
        /// null.
        /// </summary>
        public string HouseName
        {
            get { return var_HouseName; }
            set { var_HouseName = value; }
        }
        /// <summary>
        /// 检查结果：0良，1一般，2差，3缺陷，4废弃，7正常；9标准化结果： 50或者100 合格、50 或者  100分之间  不合格、50以下  不合格 ；13标准化得计算结果 ，34维保整改检查
        /// </summary>
        public long ItemResult
        {
            // A NULL result in the database also leaves 0 here, the same value as the first code
            // in the summary. 0 alone therefore does not show whether a result was recorded.
            get { return _ItemResult; }
            set { _ItemResult = value; }
        }
        /// <summary>
        /// 检查备注
        /// </summary>
        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
        }
        /// <summary>
        /// 检查图片
        /// </summary>
        public long FileID
        {
            // The Get query matches this against System_File.FileID to build fileUrl. It is 0 when
            // the column was NULL.
            get { return _FileID; }
            set { _FileID = value; }
        }
        /// <summary>
        /// 任务执行人ID
        /// </summary>
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }
        /// <summary>
        /// 任务执行人
        /// </summary>
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
        }
        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime OpDate
        {
            // Holds DateTime.MinValue when the row had no execution time.
            get { return _OpDate; }
            set { _OpDate = value; }
        }
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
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
        /// <summary>
        /// 数值结果值:检查结果为9时存储数值结果值，检查结果为8取1或者取0时为业户名称或者房号
        /// </summary>
        public decimal ItemValue
        {
            // Holds 0 both for a NULL value and for a real zero reading.
            get { return _ItemValue; }
            set { _ItemValue = value; }
        }
        /// <summary>
        /// 字符结果值， 检查结果为8取1或者取0时为业户名称或者房号ID
        /// </summary>
        public string ItemStrValue
        {
            get { return _ItemStrValue; }
            set { _ItemStrValue = value; }
        }
        /// <summary>
        /// 复查状态：1待整改、2待复查、3已完成
        /// </summary>
        public long RecheckStatus
        {
            // Holds 0 when no recheck state was stored, which is outside the three states listed.
            get { return _RecheckStatus; }
            set { _RecheckStatus = value; }
        }
        /// <summary>
        /// 复查图片
        /// </summary>
        public long RecheckFileID
        {
            get { return _RecheckFileID; }
            set { _RecheckFileID = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string RecheckRemark
        {
            get { return _RecheckRemark; }
            set { _RecheckRemark = value; }
        }
        public long RecheckUserID
        {
            get { return _RecheckUserID; }
            set { _RecheckUserID = value; }
        }
        public DateTime RecheckDate
        {
            get { return _RecheckDate; }
            set { _RecheckDate = value; }
        }
        /// <summary>
        /// 录入类型：检查6醒目类型
        /// </summary>
        public long InputType
        {
            // Left at 0 when the result set has no InputType column or the value is NULL.
            get { return _InputType; }
            set { _InputType = value; }
        }
        /// <summary>
        /// 检查结果名称
        /// </summary>
        public string ItemResultName
        {
            get { return _ItemResultName; }
            set { _ItemResultName = value; }
        }
        /// <summary>
        /// 最大值：检查结果为数值类型时存储最大值
        /// </summary>
        public decimal MaxValue
        {
            // Set to 9999999.9999 when the column exists but is NULL, and 0 when the column is
            // absent. MinValue mirrors this with -9999999.9999.
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }
        /// <summary>
        /// 最小值：检查结果为数值类型时存储最小值
        /// </summary>
        public decimal MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }
        /// <summary>
        /// 执行日期
        /// </summary>
        public DateTime PlanDate
        {
            // Set only when the result set has a PlanDate column with a value; otherwise it is
            // DateTime.MinValue.
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        /// <summary>
        /// 工单ID
        /// </summary>
        public long ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string ServicesNo
        {
            // An empty string rather than null when the column exists but is NULL, because
            // ConvertEntity copies it without an empty check.
            get { return _ServicesNo; }
            set { _ServicesNo = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int ItemStatus
        {
            // Parsed with int.Parse, so a stored value beyond int range fails during conversion
            // rather than here.
            get { return _ItemStatus; }
            set { _ItemStatus = value; }
        }

        /// <summary>
        /// Holds SavePath and URL joined by '|', as built in the Get query, or null when no file
        /// row matched.
        /// </summary>
        private string var_fileUrl;
        /// <summary>
        /// 图片链接
        /// </summary>
        public string fileUrl { get => var_fileUrl; set => var_fileUrl = value; }

        /// <summary>
        /// Stays null unless the row had a non-empty TaskName.
        /// </summary>
        private string var_TaskName;
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get => var_TaskName; set => var_TaskName = value; }
    }
}
