/*
 * Carries one inventory-plan detail row: the plan it belongs to, the store house, manager and
 * department, plan and check status codes each paired with a display name, audit fields, a
 * workflow instance, a delete flag and a lock value. Most properties store and return their
 * backing field unchanged, and dates are kept as strings rather than DateTime, so nothing is
 * parsed or validated here. Only PlanBeginDate and PlanEndDate change a value on the way out: each
 * read passes the stored string through BelleRia.Base.PublicFuction.CNullToDateString, while the
 * setter keeps the raw input. No member keeps a status code in step with its name field.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// [描述对象"MaterialInventoryPlanDetail"]
    /// </summary>
    public  class MaterialInventoryPlanDetailEntity     
    {
        #region Property Members 

        private long m_ID;
        private string m_BillNo;
        private long m_PlanID;
        private string m_PlanNo;
        private string m_PlanName;
        private long m_StoreHouseID;
        private string m_StoreHouseName;
        private string m_StoreHouseCode;
        private long m_ManagerUserID;
        private string m_ManagerUserName;
        private long m_DepartmentID;
        private string m_DepartmentName;
        /// <summary>
        /// SchemeStatus and SchemeStatusName are independent fields; setting the code does not
        /// update the name, so a caller who changes one has to change the other.
        /// </summary>
        private int m_SchemeStatus;
        private string m_SchemeStatusName;
        /// <summary>
        /// Held as a string, so any text is accepted; neither its format nor its order against
        /// m_EndDate is checked in this class.
        /// </summary>
        private string m_SatrtDate;
        private string m_EndDate;
        /// <summary>
        /// Same pairing as SchemeStatus: TaskCheckStatusName is not derived from this code and must
        /// be set separately.
        /// </summary>
        private int m_TaskCheckStatus;
        private string m_TaskCheckStatusName;
        private long m_CreateUserID;
        private string m_CreateDate;
        private long m_UpdateUserID;
        private string m_UpdateDate;
        private long m_ProcInstID;
        private string m_ProcInstUrl;
        /// <summary>
        /// An int rather than a bool; the class gives no meaning to its values, and filtering on it
        /// is left to callers.
        /// </summary>
        private int m_IsDelete;
        /// <summary>
        /// Stored and returned as given; nothing in this class compares or changes it.
        /// </summary>
        private long m_KeyLock;
        private string m_InventoryTypeName;
        private string m_InventoryGradeName;
        /// <summary>
        /// 实体ID
        /// </summary>
        public long ID { get => m_ID; set => m_ID = value; }
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string BillNo { get => m_BillNo; set => m_BillNo = value; }
        /// <summary>
        /// 盘点计划ID
        /// </summary>
        public long PlanID { get => m_PlanID; set => m_PlanID = value; }
        /// <summary>
        /// 盘点计划单号
        /// </summary>
        public string PlanNo { get => m_PlanNo; set => m_PlanNo = value; }
        /// <summary>
        /// 盘点计划名称
        /// </summary>
        public string PlanName { get => m_PlanName; set => m_PlanName = value; }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID { get => m_StoreHouseID; set => m_StoreHouseID = value; }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName { get => m_StoreHouseName; set => m_StoreHouseName = value; }
        /// <summary>
        /// 仓库编号
        /// </summary>
        public string StoreHouseCode { get => m_StoreHouseCode; set => m_StoreHouseCode = value; }
        /// <summary>
        /// 仓管员ID
        /// </summary>
        public long ManagerUserID { get => m_ManagerUserID; set => m_ManagerUserID = value; }
        /// <summary>
        /// 仓管员
        /// </summary>
        public string ManagerUserName { get => m_ManagerUserName; set => m_ManagerUserName = value; }
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentID { get => m_DepartmentID; set => m_DepartmentID = value; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get => m_DepartmentName; set => m_DepartmentName = value; }
        /// <summary>
        /// 计划状态：1计划中，2结算中，3已完结
        /// </summary>
        public int SchemeStatus { get => m_SchemeStatus; set => m_SchemeStatus = value; }
        /// <summary>
        /// 计划状态名称
        /// </summary>
        public string SchemeStatusName { get => m_SchemeStatusName; set => m_SchemeStatusName = value; }
        /// <summary>
        /// 3所转开始时间
        /// </summary>
        public string SatrtDate { get => m_SatrtDate; set => m_SatrtDate = value; }
        /// <summary>
        /// 转3所截至时间
        /// </summary>
        public string EndDate { get => m_EndDate; set => m_EndDate = value; }
        /// <summary>
        /// 盘点状态：1.进行中，2.已完成
        /// </summary>
        public int TaskCheckStatus { get => m_TaskCheckStatus; set => m_TaskCheckStatus = value; }
        /// <summary>
        /// 盘点状态名称
        /// </summary>
        public string TaskCheckStatusName { get => m_TaskCheckStatusName; set => m_TaskCheckStatusName = value; }
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get => m_CreateUserID; set => m_CreateUserID = value; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get => m_CreateDate; set => m_CreateDate = value; }
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID { get => m_UpdateUserID; set => m_UpdateUserID = value; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateDate { get => m_UpdateDate; set => m_UpdateDate = value; }
        /// <summary>
        /// 流程实例ID
        /// </summary>
        public long ProcInstID { get => m_ProcInstID; set => m_ProcInstID = value; }
        /// <summary>
        /// 流程实例URL
        /// </summary>
        public string ProcInstUrl { get => m_ProcInstUrl; set => m_ProcInstUrl = value; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public int IsDelete { get => m_IsDelete; set => m_IsDelete = value; }
        /// <summary>
        /// 记录锁
        /// </summary>
        public long KeyLock { get => m_KeyLock; set => m_KeyLock = value; }
        /// <summary>
        /// 盘点类型名称
        /// </summary>
        public string InventoryTypeName { get => m_InventoryTypeName; set => m_InventoryTypeName = value; }
        /// <summary>
        /// 是否抽盘名称：1是，2否
        /// </summary>
        public string InventoryGradeName { get => m_InventoryGradeName; set => m_InventoryGradeName = value; }

        /// <summary>
        /// The conversion runs in the getter on every read rather than once in the setter, so the
        /// backing field always holds exactly what was assigned and each read calls the helper
        /// again.
        /// </summary>
        private string _planBeginDate;/// <summary>
                                      /// 盘点计划开始时间
                                      /// </summary>
        public string PlanBeginDate {
            get
            {
                // Returns the helper's result, not the raw field; because _planBeginDate is
                // private, code outside this class has no way to read the unconverted text.
                return BelleRia.Base.PublicFuction.CNullToDateString(_planBeginDate);
            }
            set { _planBeginDate = value; }
        }
        /// <summary>
        /// Same scheme as _planBeginDate: the setter stores the raw text and CNullToDateString is
        /// applied only when the value is read.
        /// </summary>
        private string _planEndDate;/// <summary>
                                    /// 盘点计划结束时间
                                    /// </summary>
        public string PlanEndDate
        {
            get
            {
                return BelleRia.Base.PublicFuction.CNullToDateString(_planEndDate);
            }
            // Assigning a value and reading it back may give different text, because only the
            // getter applies the conversion.
            set { _planEndDate = value; }
        }
        #endregion
    }
}
