/*
 * Holds one check-item result row: the stored columns of Wygl_Build_BuildCheckItemInspect plus
 * display values that only joined queries supply, such as user, building and item names, value
 * limits and the file URL. Every property is a plain get and set over a private field, with no
 * validation. BuildCheckItemInspect fills instances in ConvertEntity and reads them back when
 * binding parameters.
 */
using System;

namespace WyglClass.Build
{
	public class BuildCheckItemInspectEntity
	{
		/// <summary>
		/// Leaves every field at its default, which is the starting state ConvertEntity relies on
		/// for NULL columns.
		/// </summary>
		public BuildCheckItemInspectEntity()
		{}
		/// <summary>
		/// Sets 25 fields from matching parameters, with ServiceNo going to _ServicesNo. The
		/// join-only values are left at their defaults: the check item name and content, building
		/// name and number, house name, input type, result name, limits, plan date and file URL.
		/// </summary>
		public BuildCheckItemInspectEntity(
			long iD,
			long checkItemID,
			long BuildInspectPlanID,
			long itemResult,
			string itemRemark,
			long fileID,
			long opUserID,
			string opUserName,
			DateTime opDate,
			long createUserID,
			string createUserName,
			DateTime createDate,
			long updateUserID,
			string updateUserName,
			DateTime updateDate,
            decimal ItemValue,
		    string ItemStrValue,
            long RecheckStatus,
            long RecheckFileID,
	        string RecheckRemark,
            long RecheckUserID,
	        DateTime RecheckDate,
			long ServicesID,
			string ServiceNo,
			int ItemStatus
			)
		{
			this._ID=iD;
			this._CheckItemID=checkItemID;
			this._BuildInspectPlanID=BuildInspectPlanID;
			this._ItemResult=itemResult;
			this._ItemRemark=itemRemark;
			this._FileID=fileID;
			this._OpUserID=opUserID;
			this._OpUserName=opUserName;
			this._OpDate=opDate;
			this._CreateUserID=createUserID;
			this._CreateUserName=createUserName;
			this._CreateDate=createDate;
			this._UpdateUserID=updateUserID;
			this._UpdateUserName=updateUserName;
			this._UpdateDate=updateDate;
			this._ItemValue=ItemValue;
		    this._ItemStrValue=ItemStrValue;
            this._RecheckStatus = RecheckStatus;
            this._RecheckFileID = RecheckFileID;
            this._RecheckRemark = RecheckRemark;
            this._RecheckUserID = RecheckUserID;
            this._RecheckDate = RecheckDate;
			this._ServicesID=ServicesID;
			this._ServicesNo=ServiceNo;
			this._ItemStatus = ItemStatus;
		}
	
		#region Model
		private long _ID;
		private long _CheckItemID;
        /// <summary>
        /// Filled from the CheckItemName join alias. The write methods never store it.
        /// </summary>
        private string checkItemName;

        public string CheckItemName
        {
            get { return checkItemName; }
            set { checkItemName = value; }
        }
        /// <summary>
        /// Holds either the row's own ItemContent or the check item's text, as chosen by the CASE
        /// in Get.
        /// </summary>
        private string checkItemContent;

        public string CheckItemContent
        {
            get { return checkItemContent; }
            set { checkItemContent = value; }
        }
		private long _BuildInspectPlanID;
        private string buildName;

        public string BuildName
        {
            get { return buildName; }
            set { buildName = value; }
        }
        /// <summary>
        /// Filled from the building's BuildID column, which Get aliases as BuildNo.
        /// </summary>
        private string buildNo;

        public string BuildNo
        {
            get { return buildNo; }
            set { buildNo = value; }
        }
        /// <summary>
        /// Set only when a query returns a HouseName column. Get does not return one.
        /// </summary>
        private string houseName;

        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }
		/// <summary>
		/// Update and InsertMulti bind this as TinyInt, so only values from 0 to 255 fit.
		/// </summary>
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
		/// <summary>
		/// Written by Update and InsertMulti, but not by the entity Insert.
		/// </summary>
		private decimal _ItemValue;
		private string _ItemStrValue;
        /// <summary>
        /// A positive value makes Update also write the four recheck fields below.
        /// </summary>
        private long _RecheckStatus;
        private long _RecheckFileID;
        private string _RecheckRemark;
        private long _RecheckUserID;
        private DateTime _RecheckDate;
		private long _InputType;
		private string _ItemResultName;
		/// <summary>
		/// ConvertEntity fills these with 9999999.9999 and -9999999.9999 when the column is present
		/// but empty.
		/// </summary>
		private decimal _MaxValue;
		private decimal _MinValue;
		/// <summary>
		/// Set only by queries that return a PlanDate column.
		/// </summary>
		private DateTime _PlanDate;
		private long _ServicesID;
		private string _ServicesNo;
		private int _ItemStatus;
        /// <summary>
        /// Holds SavePath and URL joined by '|', as built in Get.
        /// </summary>
        private string _fileUrl;

        /// <summary>
		/// 自增列
		/// </summary>
		public long ID
		{
			set{ _ID=value;}
			get{return _ID;}
		}
		/// <summary>
		/// 巡检项
		/// </summary>
		public long CheckItemID
		{
			set{ _CheckItemID=value;}
			get{return _CheckItemID;}
		}
		/// <summary>
		/// 巡检健
		/// </summary>
		public long BuildInspectPlanID
		{
			set{ _BuildInspectPlanID=value;}
			get{return _BuildInspectPlanID;}
		}
		/// <summary>
		/// 1-未巡检   2-正常   3-异常
		/// </summary>
		public long ItemResult
		{
			set{ _ItemResult=value;}
			get{return _ItemResult;}
		}
		/// <summary>
		/// 巡检说明
		/// </summary>
		public string ItemRemark
		{
			set{ _ItemRemark=value;}
			get{return _ItemRemark;}
		}
		/// <summary>
		/// 附件ID
		/// </summary>
		public long FileID
		{
			set{ _FileID=value;}
			get{return _FileID;}
		}
		/// <summary>
		/// 巡检人ID
		/// </summary>
		public long OpUserID
		{
			set{ _OpUserID=value;}
			get{return _OpUserID;}
		}
	    public string OpUserName
	    {
            set { _OpUserName = value; }
            get { return _OpUserName; }
	    }
		/// <summary>
		/// 巡检时间
		/// </summary>
		public DateTime OpDate
		{
			set{ _OpDate=value;}
			get{return _OpDate;}
		}
		/// <summary>
		/// 创建人ID
		/// </summary>
		public long CreateUserID
		{
			set{ _CreateUserID=value;}
			get{return _CreateUserID;}
		}
	    public string CreateUserName
	    {
	        get { return  _CreateUserName;}
	        set { _CreateUserName= value; }
	    }
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateDate
		{
			set{ _CreateDate=value;}
			get{return _CreateDate;}
		}
		/// <summary>
		/// 更新人
		/// </summary>
		public long UpdateUserID
		{
			set{ _UpdateUserID=value;}
			get{return _UpdateUserID;}
		}
	    public string UpdateUserName
	    {
            get { return _UpdateUserName; }
	        set { _UpdateUserName = value; }
	    }
		/// <summary>
		/// 更新时间
		/// </summary>
		public DateTime UpdateDate
		{
			set{ _UpdateDate=value;}
			get{return _UpdateDate;}
		}
		
		/// <summary>
		/// 巡检数值
		/// </summary>
		public decimal ItemValue
		{
			set{ _ItemValue=value;}
			get{return _ItemValue;}
		}
		/// <summary>
		/// 巡检字符
		/// </summary>
		public string ItemStrValue
		{
			set{ _ItemStrValue=value;}
			get{return _ItemStrValue;}
		} 
		/// <summary>
		/// 异常复查状态
		/// </summary>
		public long RecheckStatus
		{
			set{ _RecheckStatus=value;}
			get{return _RecheckStatus;}
		}
		/// <summary>
		/// 复查附件ID
		/// </summary>
		public long RecheckFileID
		{
			set{ _RecheckFileID=value;}
			get{return _RecheckFileID;}
		}
		/// <summary>
		/// 复查备注
		/// </summary>
		public string RecheckRemark
		{
			set{ _RecheckRemark=value;}
			get{return _RecheckRemark;}
		}
		/// <summary>
		/// 复查人
		/// </summary>
		public long RecheckUserID
		{
			set{ _RecheckUserID=value;}
			get{return _RecheckUserID;}
		}
		/// <summary>
		/// 复查时间
		/// </summary>
		public DateTime RecheckDate
		{
			set{ _RecheckDate=value;}
			get{return _RecheckDate;}
		}
		/// <summary>
		/// 0-按照选项输入， 1-手工输入
		/// </summary>
		public long InputType
		{
			set{ _InputType=value;}
			get{return _InputType;}
		}
		/// <summary>
		/// 1-未巡检   2-正常   3-异常
		/// </summary>
		public string ItemResultName
		{
			set{ _ItemResultName=value;}
			get{return _ItemResultName;}
		}
		public decimal MaxValue
		{
			set{ _MaxValue=value;}
			get{return _MaxValue;}
		}
		public decimal MinValue
		{
			set{ _MinValue=value;}
			get{return _MinValue;}
		}
		public DateTime PlanDate
		{
			set{ _PlanDate=value;}
			get{return _PlanDate;}
		}
		public long ServicesID
		{
			set{ _ServicesID=value;}
			get{return _ServicesID;}
		}
		public string ServicesNo
		{
			set{ _ServicesNo=value;}
			get{return _ServicesNo;}
		}
		public int ItemStatus
		{
			set{ _ItemStatus=value;}
			get{return _ItemStatus;}
		}
        /// <summary>
        /// The lower-case name matches the fileUrl column alias that ConvertEntity reads.
        /// </summary>
        public string fileUrl
        {
            set { this._fileUrl = value; }
            get { return this._fileUrl; }
        }
		#endregion Model
	}
}
