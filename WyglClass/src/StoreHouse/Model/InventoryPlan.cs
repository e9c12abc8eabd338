/*
 * Holds one inventory-count plan row: a name and a date range, the asset classes and types it
 * covers, an approval state, a delete flag, and audit user IDs and times. The properties are plain
 * get/set pairs with no checks, so a PlanEndDate earlier than PlanBeginDate, or any CheckStatus or
 * IsDelete value, is accepted as given. Date types are mixed: the plan range uses DateTime while
 * the check, create and update times are strings, so code copying between them must convert in
 * both directions.
 */
using System;


namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// InventoryPlan:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class InventoryPlan
    {
        /// <summary>
        /// 0 until assigned, which is the value every unsaved instance carries.
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 计划名称
        /// </summary>
        private string _planname;
        public string PlanName
        {
            get { return _planname; }
            set { _planname = value; }
        }
        /// <summary>
        /// 盘点开始日期
        /// </summary>
        private DateTime _planbegindate;
        public DateTime PlanBeginDate
        {
            get { return _planbegindate; }
            set { _planbegindate = value; }
        }
        /// <summary>
        /// 盘点类型（字典表提供）
        /// </summary>
        private string _inventorytype;
        public string InventoryType
        {
            get { return _inventorytype; }
            set { _inventorytype = value; }
        }
        /// <summary>
        /// 盘点结束日期
        /// </summary>
        private DateTime _planenddate;
        public DateTime PlanEndDate
        {
            get { return _planenddate; }
            set { _planenddate = value; }
        }
        /// <summary>
        /// 资产分类IDs
        /// </summary>
        private string _assetsclassids;
        /// <summary>
        /// Several IDs held in one string; no separator or parsing is defined here, so splitting it
        /// into single IDs is left to the code that reads it.
        /// </summary>
        public string AssetsClassIds
        {
            get { return _assetsclassids; }
            set { _assetsclassids = value; }
        }
        /// <summary>
        /// 资产类别（按分类）
        /// </summary>
        private string _assetstypes;
        public string AssetsTypes
        {
            get { return _assetstypes; }
            set { _assetstypes = value; }
        }
        /// <summary>
        /// 审核状态
        /// </summary>
        private int _checkstatus;
        public int CheckStatus
        {
            get { return _checkstatus; }
            set { _checkstatus = value; }
        }
        /// <summary>
        /// 审核人ID
        /// </summary>
        private long _checkuserid;
        public long CheckUserId
        {
            get { return _checkuserid; }
            set { _checkuserid = value; }
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        private string _checkdate;
        public string CheckDate
        {
            get { return _checkdate; }
            set { _checkdate = value; }
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        private int _isdelete;
        public int IsDelete
        {
            get { return _isdelete; }
            set { _isdelete = value; }
        }
        /// <summary>
        /// 录入人ID
        /// </summary>
        private int _createuserid;
        /// <summary>
        /// Declared int while UpdateUserID and CheckUserId are long, so copying a long user ID here
        /// needs an explicit cast, and values above int.MaxValue (2,147,483,647) do not fit.
        /// </summary>
        public int CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        /// <summary>
        /// 录入时间
        /// </summary>
        private string _createdate;
        public string CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        /// <summary>
        /// 更新人ID
        /// </summary>
        private long _updateuserid;
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        private string _updatedate;
        public string UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
    }
}
