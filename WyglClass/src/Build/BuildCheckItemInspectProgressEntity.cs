/*
 * Holds one check-item inspection record as ConvertEntity in BuildCheckItemInspectProgress maps
 * it, plus display values joined from other tables: check item, building and user names and an
 * attachment path. Numeric and date properties are value types, so a column that ConvertEntity
 * skips because it is empty leaves 0 or DateTime.MinValue in the property. The full constructor
 * fills the stored record fields plus ServicesID, ServicesNo and ItemStatus. The joined display
 * fields are set only through their properties.
 */
using System;

namespace WyglClass.Build
{
    /// <summary>
    /// A plain data holder with no validation; any property can be set in any order.
    /// </summary>
    public class BuildCheckItemInspectProgressEntity
    {
		/// <summary>
		/// ConvertEntity uses this constructor and then assigns only the properties whose columns
		/// hold data.
		/// </summary>
		public BuildCheckItemInspectProgressEntity()
		{
		}
		/// <summary>
		/// Leaves CheckItemName, CheckItemContent, BuildName, BuildNo, HouseName, InputType,
		/// ItemResultName, MaxValue, MinValue, PlanDate, fileUrl and TaskName at their defaults.
		/// Arguments are taken by position, and the parameter named ServiceNo fills ServicesNo.
		/// </summary>
		public BuildCheckItemInspectProgressEntity(long iD,long checkItemID,long BuildInspectPlanID,long itemResult,string itemRemark,long fileID,long opUserID,string opUserName,DateTime opDate,long createUserID,string createUserName,DateTime createDate,long updateUserID,string updateUserName,DateTime updateDate, decimal ItemValue, string ItemStrValue, long RecheckStatus, long RecheckFileID, string RecheckRemark, long RecheckUserID, DateTime RecheckDate, long ServicesID, string ServiceNo, int ItemStatus)
		{
			this._ID = iD;
			this._CheckItemID = checkItemID;
			this._BuildInspectPlanID = BuildInspectPlanID;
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
		
		/// <summary>
		/// 0 here means the row had no ID value, because ConvertEntity sets it only from a
		/// non-empty column.
		/// </summary>
		private long _ID;

        /// <summary>
        /// 自动编号
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
		private long _CheckItemID;
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        } 
        /// <summary>
        /// 检查项名称
        /// </summary>
        public string CheckItemName { get; set; }
        /// <summary>
        /// 检查项内容
        /// </summary>
        public string CheckItemContent { get; set; }
		private long _BuildInspectPlanID;
        /// <summary>
        /// 建筑物维保计划ID
        /// </summary>
        public long BuildInspectPlanID
        {
            get { return _BuildInspectPlanID; }
            set { _BuildInspectPlanID = value; }
		}
        /// <summary>
        /// 建筑物名称
        /// </summary>
        public string BuildName { get; set; }
        /// <summary>
        /// 建筑物编号
        /// </summary>
        public string BuildNo { get; set; }
        /// <summary>
        /// 房间号/设施名称
        /// </summary>
        public string HouseName { get; set; }
		/// <summary>
		/// Parsed as a long, and left at 0 when ItemResult is empty.
		/// </summary>
		private long _ItemResult;
        /// <summary>
        /// 维保处理结果
        /// </summary>
        public long ItemResult
        {
            get { return _ItemResult; }
            set { _ItemResult = value; }
		}
		/// <summary>
		/// ConvertEntity always assigns ItemRemark, OpUserName, CreateUserName and UpdateUserName.
		/// After mapping, these are "" rather than null when the column is NULL.
		/// </summary>
		private string _ItemRemark;
        /// <summary>
        /// 维保说明
        /// </summary>
        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
		}
		/// <summary>
		/// Left at 0 when the record's FileID column is empty. The Get query derives fileUrl from
		/// this ID.
		/// </summary>
		private long _FileID;
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
		}
		/// <summary>
		/// The name is joined separately into OpUserName; this ID stays 0 when the column is empty.
		/// </summary>
		private long _OpUserID;
        /// <summary>
        /// 处理人
        /// </summary>
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
		}
		private string _OpUserName;
        /// <summary>
        /// 处理人名称
        /// </summary>
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
		}
		/// <summary>
		/// Holds DateTime.MinValue when OpDate was empty. The same holds for CreateDate, UpdateDate
		/// and RecheckDate.
		/// </summary>
		private DateTime _OpDate;
        /// <summary>
        /// 处理日期
        /// </summary>
        public DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
		}
		private long _CreateUserID;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
		}
		private string _CreateUserName;
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
		}
		private DateTime _CreateDate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
		}
		private long _UpdateUserID;
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
		}
		private string _UpdateUserName;
        /// <summary>
        /// 更新人名称
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
		}
		private DateTime _UpdateDate;
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        /// <summary>
        /// Stays 0 when the ItemValue column is empty, because ConvertEntity skips the parse.
        /// </summary>
        private decimal _ItemValue;
        /// <summary>
        /// 检查项数值
        /// </summary>
        public decimal ItemValue
        {
            get { return _ItemValue; }
            set { _ItemValue = value; }
        }
        private string _ItemStrValue;
        /// <summary>
        /// 检查项文本值
        /// </summary>
        public string ItemStrValue
        {
            get { return _ItemStrValue; }
            set { _ItemStrValue = value; }
        }
        /// <summary>
        /// Left at 0 when RecheckStatus is empty; RecheckFileID and RecheckUserID below behave the
        /// same way.
        /// </summary>
        private long _RecheckStatus;
        /// <summary>
        /// 复查状态字典11000
        /// </summary>
        public long RecheckStatus
        {
            get { return _RecheckStatus; }
            set { _RecheckStatus = value; }
        }
        private long _RecheckFileID;
        /// <summary>
        /// 复查文件ID
        /// </summary>
        public long RecheckFileID
        {
            get { return _RecheckFileID; }
            set { _RecheckFileID = value; }
        }
        private string _RecheckRemark;
        /// <summary>
        /// 复查结果
        /// </summary>
        public string RecheckRemark
        {
            get { return _RecheckRemark; }
            set { _RecheckRemark = value; }
        }
        private long _RecheckUserID;
        /// <summary>
        /// 复查人
        /// </summary>
        public long RecheckUserID
        {
            get { return _RecheckUserID; }
            set { _RecheckUserID = value; }
        }
        private DateTime _RecheckDate;
        /// <summary>
        /// 复查日期
        /// </summary>
        public DateTime RecheckDate
        {
            get { return _RecheckDate; }
            set { _RecheckDate = value; }
        }
        /// <summary>
        /// 0 when the InputType column is missing or empty. Get takes it from the joined check
        /// item.
        /// </summary>
        private long _InputType;
        /// <summary>
        /// 录入方式字典11600
        /// </summary>
        public long InputType
        {
            get { return _InputType; }
            set { _InputType = value; }
        }
        /// <summary>
        /// Set to "" rather than left null whenever the column exists, because ConvertEntity copies
        /// it without an emptiness test.
        /// </summary>
        private string _ItemResultName;
        /// <summary>
        /// ItemResultName
        /// </summary>
        public string ItemResultName
        {
            get { return _ItemResultName; }
            set { _ItemResultName = value; }
        }
        /// <summary>
        /// 0 when the MaxValue column is absent from the row, 9999999.9999 when it is present but
        /// empty, and otherwise the stored value.
        /// </summary>
        private decimal _MaxValue;
        /// <summary>
        /// MaxValue
        /// </summary>
        public decimal MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }
        /// <summary>
        /// 0 when the MinValue column is absent, -9999999.9999 when it is present but empty, and
        /// otherwise the stored value.
        /// </summary>
        private decimal _MinValue;
        /// <summary>
        /// MinValue
        /// </summary>
        public decimal MinValue
        {
            get { return _MinValue; }
            set { _MinValue = value; }
        }
        /// <summary>
        /// Holds DateTime.MinValue when PlanDate is missing or empty.
        /// </summary>
        private DateTime _PlanDate;
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        private long _ServicesID;
        /// <summary>
        /// 服务ID
        /// </summary>
        public long ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }
        /// <summary>
        /// Filled from the constructor argument ServiceNo. ConvertEntity sets it to "" when the
        /// column exists but is NULL.
        /// </summary>
        private string _ServicesNo;
        /// <summary>
        /// 服务单号
        /// </summary>
        public string ServicesNo
        {
            get { return _ServicesNo; }
            set { _ServicesNo = value; }
        }
        /// <summary>
        /// An int, unlike the long status fields. ConvertEntity parses it with int.Parse and needs
        /// the column to exist.
        /// </summary>
        private int _ItemStatus;
        /// <summary>
        /// 检查项状态
        /// </summary>
        public int ItemStatus
        {
            get { return _ItemStatus; }
            set { _ItemStatus = value; }
        }
        /// <summary>
        /// 附件URL
        /// </summary>
        public string fileUrl { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
    }
}
