/*
 * Defines two shapes of an asset inventory plan. AssetsInventoryPlanEntity derives from
 * NSEntityBase and carries display text, such as department, status and check-status names, beside
 * string status codes. AssetsInventoryPlanModel is a plain row with an id, dates, '|'-joined class
 * and type filters, an int check status, a delete flag and audit fields. Converting between the
 * two takes explicit work: CheckStatus is a string in the entity but an int in the model, and each
 * property simply stores what it is given.
 */
using BelleRia.Base;
using System;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse.Model
{
    public class AssetsInventoryPlanEntity : NSEntityBase
    {
        /// <summary>
        /// 计划编号(计划编号必须按照：AStPxxxxxx 格式)
        /// </summary>		
        private string _billno;
        /// <summary>
        /// Stored as given. The setter does not check the AStPxxxxxx format, so callers must build
        /// or validate the number before assigning it.
        /// </summary>
        public string BillNo
        {
            set { _billno = value; }
            get { return _billno; }
        }

        /// <summary>
        /// 计划名称
        /// </summary>		
        private string _planname;
        public string PlanName
        {
            set { _planname = value; }
            get { return _planname; }
        }

        /// <summary>
        /// 盘点部门名称
        /// </summary>		
        private string _departmentname;
        public string DepartmentName
        {
            set { _departmentname = value; }
            get { return _departmentname; }
        }

        /// <summary>
        /// 盘点负责人标识
        /// </summary>		
        private string _adminusername;
        public string AdminUserName
        {
            set { _adminusername = value; }
            get { return _adminusername; }
        }
        /// <summary>
        /// 盘点计划开始时间
        /// </summary>		
        private DateTime _planbegindate;
        public DateTime PlanBeginDate
        {
            set { _planbegindate = value; }
            get { return _planbegindate; }
        }
        /// <summary>
        /// 盘点计划截止时间
        /// </summary>		
        private DateTime _planenddate;
        public DateTime PlanEndDate
        {
            set { _planenddate = value; }
            get { return _planenddate; }
        }
        /// <summary>
        /// 盘点设备类型多个类型时“|”分割
        /// </summary>		
        private string _assetstypes;
        /// <summary>
        /// Split on '|' to get the list: "3|7" gives "3" and "7". An empty string yields one empty
        /// entry and a trailing '|' adds another, so callers that want no empty items should pass
        /// StringSplitOptions.RemoveEmptyEntries.
        /// </summary>
        public string AssetsTypes
        {
            set { _assetstypes = value; }
            get { return _assetstypes; }
        }
        /// <summary>
        /// 盘点状态名称
        /// </summary>		
        private string _schemestatusname;
        public string SchemeStatusName
        {
            set { _schemestatusname = value; }
            get { return _schemestatusname; }
        }
        /// <summary>
        /// 审核状态名称
        /// </summary>		
        private string _checkstatusname;
        public string CheckStatusName
        {
            set { _checkstatusname = value; }
            get { return _checkstatusname; }
        }

        /// <summary>
        /// 盘点状态
        /// </summary>		
        private string _schemestatus;
        /// <summary>
        /// The raw status code, kept apart from SchemeStatusName. Setting one does not update the
        /// other, and the same holds for CheckStatus and CheckStatusName.
        /// </summary>
        public string SchemeStatus
        {
            set { _schemestatus = value; }
            get { return _schemestatus; }
        }
        /// <summary>
        /// 审核状态
        /// </summary>		
        private string _checkstatus;
        /// <summary>
        /// A string here but an int in AssetsInventoryPlanModel.CheckStatus, so copying needs
        /// int.Parse or ToString(). int.Parse throws on null or empty text.
        /// </summary>
        public string CheckStatus
        {
            set { _checkstatus = value; }
            get { return _checkstatus; }
        }

    }

    /// <summary>
    /// 设备盘点计划表
    /// </summary>
    public class AssetsInventoryPlanModel
    {
        #region Model

        /// <summary>
        /// 盘点计划表ID
        /// </summary>		
        private long _id;
        /// <summary>
        /// Long key. AssetsInventoryPlanDetailModel.PlanID is also long, so the two compare without
        /// conversion.
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 计划名称
        /// </summary>		
        private string _planname;
        public string PlanName
        {
            set { _planname = value; }
            get { return _planname; }
        }
        /// <summary>
        /// 盘点计划开始时间
        /// </summary>		
        private DateTime _planbegindate;
        public DateTime PlanBeginDate
        {
            set { _planbegindate = value; }
            get { return _planbegindate; }
        }
        /// <summary>
        /// 盘点类型
        /// </summary>		
        private string _inventorytype;
        public string InventoryType
        {
            set { _inventorytype = value; }
            get { return _inventorytype; }
        }
        /// <summary>
        /// 盘点级别
        /// </summary>		
        private string _inventorygrade;
        public string InventoryGrade
        {
            set { _inventorygrade = value; }
            get { return _inventorygrade; }
        }
        /// <summary>
        /// 盘点计划截止时间
        /// </summary>		
        private DateTime _planenddate;
        /// <summary>
        /// Nothing here checks that it falls after PlanBeginDate. When unset, both read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime PlanEndDate
        {
            set { _planenddate = value; }
            get { return _planenddate; }
        }
        /// <summary>
        /// 设备分类ID多个分类时“|”分割
        /// </summary>		
        private string _assetsclassids;
        /// <summary>
        /// Follows the same '|' splitting rule as AssetsTypes. The ids come back as strings and
        /// need parsing before numeric use.
        /// </summary>
        public string AssetsClassIds
        {
            set { _assetsclassids = value; }
            get { return _assetsclassids; }
        }
        /// <summary>
        /// 盘点设备类型多个类型时“|”分割
        /// </summary>		
        private string _assetstypes;
        public string AssetsTypes
        {
            set { _assetstypes = value; }
            get { return _assetstypes; }
        }
        /// <summary>
        /// 盘点计划审核状态：1-已审核 2-未审核 3-不通过
        /// </summary>		
        private int _checkstatus;
        /// <summary>
        /// A new instance reads 0, which is none of the listed codes 1, 2 or 3. Code must set it
        /// explicitly rather than rely on the default.
        /// </summary>
        public int CheckStatus
        {
            set { _checkstatus = value; }
            get { return _checkstatus; }
        }
        /// <summary>
        /// 审核人员ID
        /// </summary>		
        private long _checkuserid;
        public long CheckUserId
        {
            set { _checkuserid = value; }
            get { return _checkuserid; }
        }
        /// <summary>
        /// 审核日期
        /// </summary>		
        private string _checkdate;
        /// <summary>
        /// The audit dates are strings, while PlanBeginDate and PlanEndDate are DateTime. Nothing
        /// here converts between them or checks their format.
        /// </summary>
        public string CheckDate
        {
            set { _checkdate = value; }
            get { return _checkdate; }
        }
        /// <summary>
        /// 是否已删除：1-未删除 2-已删除
        /// </summary>		
        private int _isdelete;
        /// <summary>
        /// This also defaults to 0, which is neither 1 nor 2. A filter written as IsDelete == 1
        /// skips rows whose flag was never set, while IsDelete != 2 keeps them.
        /// </summary>
        public int IsDelete
        {
            set { _isdelete = value; }
            get { return _isdelete; }
        }
        /// <summary>
        /// 创建人员ID
        /// </summary>		
        private int _createuserid;
        /// <summary>
        /// An int, while CheckUserId and UpdateUserID are long. Storing a long user id here needs a
        /// cast and can overflow above 2147483647.
        /// </summary>
        public int CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>		
        private string _createdate;
        public string CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 最后修改人员ID
        /// </summary>		
        private long _updateuserid;
        public long UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 最后修改日期
        /// </summary>		
        private string _updatedate;
        public string UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        #endregion Model
    }

}
