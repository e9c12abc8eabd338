
/*
 * Holds one department's share of an inventory plan: PlanID, a long like InventoryPlan.ID, ties
 * the row to its plan, and DepartmentID is a free string, null until set, with no check that
 * either value exists.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// InventoryPlanDetail:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class InventoryPlanDetail
    {
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 盘点计划ID
        /// </summary>
        private long _planid;
        public long PlanID
        {
            get { return _planid; }
            set { _planid = value; }
        }
        /// <summary>
        /// 部门ID
        /// </summary>
        private string _departmentid;
        public string DepartmentID
        {
            get { return _departmentid; }
            set { _departmentid = value; }
        }
    }
}
