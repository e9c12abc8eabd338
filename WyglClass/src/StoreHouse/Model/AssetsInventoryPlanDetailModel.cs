/*
 * Holds one plan-to-department link row as a plain mutable object. PlanID is a long, like
 * AssetsInventoryPlanModel.ID, and ID is a long, like
 * AssetsInventorySchemeModel.InventoryPlanDetailID. DepartmentID is a string, so a department key
 * of another type must be converted first.
 */
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 设备盘点计划_部门跳转表
    /// </summary>
    public class AssetsInventoryPlanDetailModel
    {
        #region Model
        /// <summary>
        /// 盘点计划_部门跳转表ID
        /// </summary>		
        private long _id;
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 盘点计划编号
        /// </summary>		
        private long _planid;
        public long PlanID
        {
            set { _planid = value; }
            get { return _planid; }
        }
        /// <summary>
        /// 部门编号
        /// </summary>		
        private string _departmentid;
        public string DepartmentID
        {
            set { _departmentid = value; }
            get { return _departmentid; }
        }
        #endregion Model

    }
}
