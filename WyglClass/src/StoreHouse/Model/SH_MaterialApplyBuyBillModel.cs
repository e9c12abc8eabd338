namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 物资申请单
    /// </summary>
    public class SH_MaterialApplyBuyBillModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 领用部门
        /// </summary>
        public long DepartmentID { get; set; }
        /// <summary>
        /// 申领时间
        /// </summary>
        public string ApplyBuyDate { get; set; }
        /// <summary>
        /// 申请人
        /// </summary>
        public long OperatorID { get; set; }
        /// <summary>
        /// 审批人
        /// </summary>
        public long ApproverID { get; set; }
        /// <summary>
        /// 审批日期
        /// </summary>
        public string ApproveDate { get; set; }
        /// <summary>
        /// 审批结果
        /// </summary>
        public int ApproveResult { get; set; }
        /// <summary>
        /// 审批意见
        /// </summary>
        public string ApproveRemark { get; set; }
        /// <summary>
        /// 验收人
        /// </summary>
        public long CheckerID { get; set; }
        /// <summary>
        /// 验收日期
        /// </summary>
        public string CheckDate { get; set; }
        /// <summary>
        /// 是否已验收
        /// </summary>
        public int IsCheck { get; set; }
        /// <summary>
        /// 计划价
        /// </summary>
        public decimal ApplyPrice { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 采购类别
        /// </summary>
        public string BuyType { get; set; }
        /// <summary>
        /// 物资大类
        /// </summary>
        public string BuyClass { get; set; }
        /// <summary>
        /// 运营经理名称
        /// </summary>
        public string ServiceManagerName { get; set; }
        /// <summary>
        /// 是否可以进场
        /// </summary>
        public int CanApplyIn { get; set; }
        /// <summary>
        /// 工作任务ID
        /// </summary>
        public long TaskID { get; set; }
        /// <summary>
        /// 是否生成采购申请单的节点，1是，0否
        /// </summary>
        public string IsFirstNode { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectID { get; set; }
        /// <summary>
        /// 材料进场时间
        /// </summary>
        public string MaterialComeinDate { get; set; }
        /// <summary>
        /// 发起项目公司ID
        /// </summary>
        public long LaborCompanyID { get; set; }
        /// <summary>
        /// 标段
        /// </summary>
        public string BidSection { get; set; }
        /// <summary>
        /// 接收地点
        /// </summary>
        public string MaterialReceiveAddress { get; set; }
        /// <summary>
        /// 接收人姓名
        /// </summary>
        public string MaterialReceiveUserName { get; set; }
        /// <summary>
        /// 接收人
        /// </summary>
        public long MaterialReceiveUserID { get; set; }
        /// <summary>
        /// 接收人电话
        /// </summary>
        public string MaterialReceiveUserPhone { get; set; }
        /// <summary>
        /// 申请人电话
        /// </summary>
        public string OperatorPhone { get; set; }
        /// <summary>
        /// 库房ID
        /// </summary>
        public long StoreHouseID { get; set; }
        /// <summary>
        /// 库房名称
        /// </summary>
        public string StoreHouseName { get; set; }
        //发票名称
        public string InvoiceName { get; set; }
        //发票类型
        public string InvoiceType { get; set; }
        /// <summary>
        /// Unlike the other properties, this one carries no summary. It is a plain string with no
        /// format check, so null, empty or any text is stored as given.
        /// </summary>
        public string BarCodeURL { get; set; }
        /// <summary>
        /// 采购方式
        /// </summary>
        public string PurchaseWay { get; set; }
        /// <summary>
        /// 所属标段
        /// </summary>
        public string PlanSection { get; set; }
        /// <summary>
        /// 预算项目代码
        /// </summary>
        public string BudgetItemCode { get; set; }
        /// <summary>
        /// 预算项目名称
        /// </summary>
        public string BudgetItemName { get; set; }
        /// <summary>
        /// 预算项目ID
        /// </summary>
        public string BudgetPlanID { get; set; }
        /// <summary>
        /// 预算项目名称
        /// </summary>
        public string BudgetPlanName { get; set; }
        /// <summary>
        /// 进度状态
        /// </summary>
        public string States { get; set; }
        /// <summary>
        /// 制单人
        /// </summary>
        public long CreaterID { get; set; }
        /// <summary>
        /// 制单时间
        /// </summary>
        public string CreaterDate { get; set; }
        /// <summary>
        /// 项目部现场管理人员总人数
        /// </summary>
        public long DepMemberNum { get; set; }
        /// <summary>
        /// 待办id
        /// </summary>
        public string ProcInstID { get; set; }
        /// <summary>
        /// 流程页面地址
        /// </summary>
        public string ProcInstUrl { get; set; }
        /// <summary>
        /// 是否归档
        /// </summary>
        public int IsEndBusiness { get; set; }
    }
}
