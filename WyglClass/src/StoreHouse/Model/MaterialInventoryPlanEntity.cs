/*
 * Carries a material inventory plan with its detail rows. The header holds number, name, type and
 * grade codes, a date range, covered material classes, creator, audit stamps and approval state,
 * and Detail is a list of MaterialInventoryPlanDetailEntity. The using directive serves only
 * List<T>. The properties are plain get/set pairs with no validation, and the dates are strings,
 * so range or ordering checks must parse them first. Detail starts as null: code building a plan
 * assigns a new list before adding rows, and code reading one allows for null as well as an empty
 * list.
 */
using System.Collections.Generic;
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// MaterialInventoryPlanEntity:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class MaterialInventoryPlanEntity
    {
        /// <summary>
        /// 物料盘点计划ID
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 盘点计划编号
        /// </summary>
        private string _planNo;
        public string PlanNo
        {
            get { return _planNo; }
            set { _planNo = value; }
        }
        /// <summary>
        /// 盘点计划名称
        /// </summary>
        private string _planName;
        public string PlanName
        {
            get { return _planName; }
            set { _planName = value; }
        }
        /// <summary>
        /// 盘点类型（字典）
        /// </summary>
        private int _inventoryType;
        /// <summary>
        /// A dictionary code stored as int here, while InventoryPlan.InventoryType is a string, so
        /// moving a value between the two classes needs a conversion.
        /// </summary>
        public int InventoryType
        {
            get { return _inventoryType; }
            set { _inventoryType = value; }
        }
        /// <summary>
        /// 盘点等级（字典）
        /// </summary>
        private int _inventoryGrade;
        public int InventoryGrade
        {
            get { return _inventoryGrade; }
            set { _inventoryGrade = value; }
        }
        /// <summary>
        /// 盘点开始日期
        /// </summary>
        private string _planBeginDate;
        public string PlanBeginDate
        {
            get { return _planBeginDate; }
            set { _planBeginDate = value; }
        }
        /// <summary>
        /// 盘点结束日期
        /// </summary>
        private string _planEndDate;
        public string PlanEndDate
        {
            get { return _planEndDate; }
            set { _planEndDate = value; }
        }
        /// <summary>
        /// 盘点物料分类ids
        /// </summary>
        private string _materialClassIds;
        /// <summary>
        /// The ids and the names are two independent strings; nothing keeps their entries aligned,
        /// so changing one without the other leaves them out of step.
        /// </summary>
        public string MaterialClassIds
        {
            get { return _materialClassIds; }
            set { _materialClassIds = value; }
        }
        /// <summary>
        /// 盘点物料分类名称
        /// </summary>
        private string _materialClassNames;
        public string MaterialClassNames
        {
            get { return _materialClassNames; }
            set { _materialClassNames = value; }
        }
        /// <summary>
        /// 创建者ID
        /// </summary>
        private long _initiatorID;
        /// <summary>
        /// Separate from CreateUserID below; the two are set independently, and nothing here
        /// requires them to hold the same user.
        /// </summary>
        public long InitiatorID
        {
            get { return _initiatorID; }
            set { _initiatorID = value; }
        }
        /// <summary>
        /// 创建者
        /// </summary>
        private string _initiatorName;
        public string InitiatorName
        {
            get { return _initiatorName; }
            set { _initiatorName = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string _orderTime;
        public string OrderTime
        {
            get { return _orderTime; }
            set { _orderTime = value; }
        }
        /// <summary>
        /// 录入人ID
        /// </summary>
        private long _createUserID;
        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }
        /// <summary>
        /// 录入时间
        /// </summary>
        private string _createDate;
        public string CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        /// <summary>
        /// 修改人ID
        /// </summary>
        private long _updateUserID;
        public long UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        private string _updateDate;
        public string UpdateDate
        {
            get { return _updateDate; }
            set { _updateDate = value; }
        }
        /// <summary>
        /// 审核状态(0待提交，1待审核，2已审核拒绝，3审核通过)
        /// </summary>
        private int _isCheck;
        /// <summary>
        /// The int accepts any value, not only the four documented states, so code that branches on
        /// it must handle values outside 0 to 3.
        /// </summary>
        public int IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; }
        }
        /// <summary>
        /// 审核人
        /// </summary>
        private long _checkUserId;
        public long CheckUserId
        {
            get { return _checkUserId; }
            set { _checkUserId = value; }
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        private string _checkDate;
        public string CheckDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        private int _isDelete;
        public int IsDelete
        {
            get { return _isDelete; }
            set { _isDelete = value; }
        }
        /// <summary>
        /// 关联安全验证字段
        /// </summary>
        private long _keyLock;
        public long KeyLock
        {
            get { return _keyLock; }
            set { _keyLock = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 详细
        /// </summary>
        private List<MaterialInventoryPlanDetailEntity> _detail;
        /// <summary>
        /// Assignment stores the caller's list reference without copying it, so later Add or Remove
        /// calls on that list show up through Detail, and the reverse.
        /// </summary>
        public List<MaterialInventoryPlanDetailEntity> Detail
        {
            get { return _detail; }
            set { _detail = value; }
        }
    }
}
