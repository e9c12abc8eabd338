-- Tenement jobs (customer changes, parking-cloud errors, inspection plan deletions, house information report),
-- building check items, budget expense summary, house checks and sales plans: their tables, procedures and seed rows.

-- ===== 客户变更记录（Tenement/CustomerChangeList）：家庭成员 =====
-- 客户关系：CustomerID / AnotherCustomerID 为客户编码（Wygl_Tenement_CustomerInfo.CustomerID），BetweenRelation 关系（CRM_CustomerRelationSet.ID）
CREATE TABLE CRM_CustomerRelation (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID varchar(50),
    AnotherCustomerID varchar(50),
    BetweenRelation bigint,
    CustomerFamilyID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE CRM_CustomerRelationSet (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RelationID varchar(50),
    RelationName nvarchar(50),
    OrderID int DEFAULT 0
)
GO

-- 客户调查（DutyID 职务，参数 1031）
CREATE TABLE CRM_CustomerInvestigate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID varchar(50),
    DutyID bigint
)
GO

-- ===== 停车场系统下发失败记录与错误信息配置（Tenement/ParingCloudError*） =====
-- 车辆（车位 ParkingSpaceID = CRM_HouseInfo.ID，IsUsing 1 在用）
CREATE TABLE Wygl_Tenement_AutoRecord (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AutoID nvarchar(100),
    CarOwnerCustomerName nvarchar(100),
    CarOwnerPhone varchar(100),
    ParkingSpaceID bigint,
    ParkingExpiryBeginDate datetime,
    ParkingExpiryEndDate datetime,
    IsUsing int DEFAULT 1,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 下发失败记录（SyncType 回执类型 参数 30259501；Status 0 未补发，1 已补发）
CREATE TABLE Wygl_Charge_ParkingCloudErrorRecord (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    ParkingSpaceID bigint,
    AutoID nvarchar(100),
    SyncType varchar(20),
    ErrorJson nvarchar(max),
    ErrorCode varchar(50),
    ErrorMsg nvarchar(500),
    CalcStartDate varchar(20),
    CalcEndDate varchar(20),
    DelayType varchar(20),
    Status int DEFAULT 0,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate(),
    UpdateTime datetime
)
GO

-- 错误信息配置（回执类型 + 错误编码 → 错误信息）
CREATE TABLE Wygl_Charge_ParkingCloudErrorMsg (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SyncType varchar(20),
    ErrorCode varchar(50),
    ErrorMsg nvarchar(500),
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateTime datetime
)
GO

-- ===== 巡查计划删除记录（Tenement/Inspect/PlanDeleteList；Kind 见 WyglClass.Tenement.PlanKind） =====
CREATE TABLE Wygl_Tenement_SchedulePlan_DeleteInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ScheduleID bigint,
    ItemName nvarchar(200),
    Kind int,
    PlanDate datetime,
    CycleTypeID int,
    CycErrBeginDate datetime,
    CycErrEndDate datetime,
    DeleteBy bigint,
    DeleteDate datetime,
    Reason nvarchar(200)
)
GO

-- 空置房巡查计划及其检查项目（删除时记入删除记录）
CREATE TABLE Wygl_Tenement_EmptyHouseItemInspectPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ScheduleID bigint,
    HouseID bigint,
    PlanDate datetime,
    PlanStatus int DEFAULT 0,
    CycleTypeID int,
    CycErrBeginDate datetime,
    CycErrEndDate datetime,
    CheckItemCount int DEFAULT 0,
    CompleteCount int DEFAULT 0,
    CompleteRate decimal(18,2) DEFAULT 0,
    OpStartTime datetime,
    OpEndTime datetime,
    OpUserID bigint,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

CREATE TABLE Wygl_Tenement_EmptyHouseCheckItemInspect (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    EmptyHouseInspectPlanID bigint,
    CheckItemID bigint,
    CheckResult nvarchar(200)
)
GO

-- 装修巡查计划
CREATE TABLE Wygl_Tenement_FitmentInspectPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ScheduleID bigint,
    HouseID bigint,
    PlanDate datetime,
    PlanStatus int DEFAULT 0,
    CycleTypeID int,
    CycErrBeginDate datetime,
    CycErrEndDate datetime,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- ===== 房屋信息统计（Tenement/Reports/Tenement_HouseInfo_Report） =====
-- 按项目统计房屋数、建筑面积、业主、租户、入住及空置户数；@PrecinctIDs 为选中的房产（项目或房屋）ID，逗号分隔
CREATE PROCEDURE Tenement_HouseInfo_View
    @UserID bigint,
    @PrecinctIDs varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT p.ID AS PrecinctID, p.HouseName AS PrecinctName,
           COUNT(h.ID) AS HouseCount,
           ISNULL(SUM(h.BuildArea), 0) AS BuildArea,
           SUM(CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_Sales s WHERE s.HouseID = h.ID AND s.TenementStatus = '1') THEN 1 ELSE 0 END) AS OwnerCount,
           SUM(CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_RentMaster r WHERE r.HouseID = h.ID AND r.IsCeased = 1) THEN 1 ELSE 0 END) AS RentCount,
           SUM(CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_ResidentMaster m WHERE m.HouseID = h.ID AND m.IsMoveOut = 0) THEN 1 ELSE 0 END) AS ResidentCount,
           SUM(CASE WHEN NOT EXISTS(SELECT 1 FROM Wygl_Tenement_Sales s WHERE s.HouseID = h.ID AND s.TenementStatus = '1') THEN 1 ELSE 0 END) AS VacantCount
    FROM CRM_HouseInfo h
    INNER JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    WHERE h.ID <> h.PrecinctID
      AND NOT EXISTS(SELECT 1 FROM CRM_HouseInfo c WHERE c.ParentID = h.ID)
      AND ((ISNULL(CONVERT(varchar(8000), @PrecinctIDs), '') = '')
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @PrecinctIDs + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @PrecinctIDs + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @PrecinctIDs + ',') > 0)
    GROUP BY p.ID, p.HouseName
    ORDER BY p.ID
    RETURN 100
END
GO

-- ===== 建筑物点检项目（Build/Build/BuildCheckItemAdd / List） =====
-- 建筑分类树（无页面新增，种子见文末）
CREATE TABLE Wygl_Build_BuildClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    ParentID bigint DEFAULT 0,
    LayerID int DEFAULT 1,
    OrderID int DEFAULT 0,
    AncestorID varchar(1000),
    AncestorName nvarchar(1000)
)
GO

-- 点检项目（HouseID 0 为所有项目；InputType 1 是否，2 数值，3 文本；ItemStatus 0 启用 1 停用；CheckItemClass 点检频次）
CREATE TABLE Wygl_Build_BuildCheckItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ItemName nvarchar(200),
    ItemContent nvarchar(2000),
    BuildClassID bigint,
    OrderID int DEFAULT 0,
    HouseID bigint DEFAULT 0,
    InputType int DEFAULT 1,
    ItemStatus int DEFAULT 0,
    MinValue decimal(18,4),
    MaxValue decimal(18,4),
    ValueUnit nvarchar(50),
    CheckItemClass int DEFAULT 0,
    LayerID int DEFAULT 1,
    ParentID bigint DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 点检项目的巡检记录（删除点检项目前查是否已使用）
CREATE TABLE Wygl_Build_BuildCheckItemInspect (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanID bigint,
    CheckItemID bigint,
    CheckResult nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 分类（及其下级分类）的点检项目；选了项目时取该项目的和所有项目（HouseID=0）的；@ItemStatus 为空时不限状态
CREATE PROCEDURE Wygl_Build_BuildCheckItem_GetByClassID
    @buildClassID bigint,
    @houseID bigint,
    @ItemStatus varchar(20) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.ID, a.ItemName, a.ItemContent, a.BuildClassID, a.OrderID, a.HouseID, a.InputType, a.ItemStatus,
           a.MinValue, a.MaxValue, a.ValueUnit, a.CheckItemClass, a.CreateUserID, a.CreateDate,
           ISNULL(h.HouseName, '所有项目') AS HouseName, c.Name AS ClassName,
           ISNULL(c.AncestorName, c.Name) AS BuildClassAllName
    FROM Wygl_Build_BuildCheckItem a
    INNER JOIN Wygl_Build_BuildClass c ON c.ID = a.BuildClassID
    LEFT JOIN CRM_HouseInfo h ON h.ID = a.HouseID
    WHERE (@buildClassID = 0 OR a.BuildClassID = @buildClassID
           OR CHARINDEX('|' + CONVERT(varchar(20), @buildClassID) + '|', ISNULL(c.AncestorID, '')) > 0)
      AND (@houseID = 0 OR a.HouseID = 0 OR a.HouseID = @houseID)
      AND ((ISNULL(CONVERT(varchar(8000), @ItemStatus), '') = '') OR CONVERT(varchar(20), a.ItemStatus) = @ItemStatus)
    ORDER BY a.OrderID, a.ID
    RETURN 100
END
GO

-- 删除点检项目：已有巡检记录时不删，返回 -9011 及原因；删除成功返回 1
CREATE PROCEDURE Wygl_Build_BuildCheckItem_Delete
    @ErrMsg nvarchar(100) OUTPUT,
    @BuildCheckItemID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS(SELECT 1 FROM Wygl_Build_BuildCheckItemInspect WHERE CheckItemID = @BuildCheckItemID)
    BEGIN
        SET @ErrMsg = '该点检项目已被巡检使用，不能删除！'
        RETURN -9011
    END
    DELETE FROM Wygl_Build_BuildCheckItem WHERE ID = @BuildCheckItemID
    SET @ErrMsg = ''
    RETURN 1
END
GO

-- ===== 费用报销支出统计（Budget/ExpenseReportSummaryView） =====
-- 费用报销单（MakeDate 制单日期，DepartmentID 报销部门 System_Department.DepartmentID，ProcessStatus 流程状态）
CREATE TABLE Budget_ExpenseReport (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo varchar(50),
    DepartmentID bigint,
    ApplyUserID bigint,
    MakeDate datetime,
    ProcessStatus int DEFAULT 0,
    Remark nvarchar(500),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 报销明细（SubjectCode 费用科目编码，层级编码以上级编码开头）
CREATE TABLE Budget_ExpenseReportDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ExpenseReportID bigint,
    SubjectCode varchar(100),
    SubjectName nvarchar(200),
    Amount money DEFAULT 0
)
GO

-- 按部门、费用科目汇总制单日期在期间内的报销金额；@DepartmentID 部门（逗号分隔，空为全部），@SubjectCode 科目编码（含下级），
-- @ProcessStatusList 流程状态（逗号分隔，空为全部）
CREATE PROCEDURE Budget_ExpenseReport_Summary
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @DepartmentID varchar(8000) = '',
    @SubjectCode varchar(100) = '',
    @UserID bigint = 0,
    @ProcessStatusList varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.DepartmentName, e.SubjectCode, e.SubjectName,
           COUNT(DISTINCT r.ID) AS BillCount,
           SUM(e.Amount) AS Amount
    FROM Budget_ExpenseReport r
    INNER JOIN Budget_ExpenseReportDetail e ON e.ExpenseReportID = r.ID
    LEFT JOIN System_Department d ON d.DepartmentID = r.DepartmentID
    WHERE ((ISNULL(CONVERT(varchar(8000), @BeginDate), '') = '') OR r.MakeDate >= CONVERT(datetime, @BeginDate))
      AND ((ISNULL(CONVERT(varchar(8000), @EndDate), '') = '') OR r.MakeDate < DATEADD(day, 1, CONVERT(datetime, @EndDate)))
      AND ((ISNULL(CONVERT(varchar(8000), @DepartmentID), '') = '') OR CHARINDEX(',' + CONVERT(varchar(20), r.DepartmentID) + ',', ',' + @DepartmentID + ',') > 0)
      AND ((ISNULL(CONVERT(varchar(8000), @SubjectCode), '') = '') OR e.SubjectCode LIKE @SubjectCode + '%')
      AND ((ISNULL(CONVERT(varchar(8000), @ProcessStatusList), '') = '') OR CHARINDEX(',' + CONVERT(varchar(20), r.ProcessStatus) + ',', ',' + @ProcessStatusList + ',') > 0)
    GROUP BY d.DepartmentName, e.SubjectCode, e.SubjectName
    ORDER BY d.DepartmentName, e.SubjectCode
    RETURN 100
END
GO

-- ===== 验房（CheckHouseManagement/Check ResultAdd / ResultRecodeAdd） =====
-- 检查类别（Type 0 选择结果，其它录入文字；无页面新增，种子见文末）
CREATE TABLE CheckHouse_CheckClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassName nvarchar(100),
    Type int DEFAULT 0
)
GO

-- 验房计划明细：计划下每户房屋所用的检查模板
CREATE TABLE CheckHouse_CheckPlanDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CheckPlanID bigint,
    HouseID bigint,
    CheckTemplateID bigint DEFAULT 0
)
GO

-- 检查结果（Result '1' 合格 '0' 不合格）
CREATE TABLE CheckHouse_CheckResult (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CheckPlanDetailID bigint,
    HouseID bigint,
    Title nvarchar(200),
    Result varchar(50),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 检查结果明细（Import 1 网页录入）
CREATE TABLE CheckHouse_CheckResultDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CheckResultID bigint,
    CheckClassID bigint,
    Result varchar(50),
    Remark nvarchar(500),
    Import int,
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 检查结果明细记录（Type 4 问题记录，0 问题说明，1 录音，2 图片）
CREATE TABLE CheckHouse_CheckResultDetailRecode (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CheckResultDetailID bigint,
    Type int,
    Content nvarchar(max),
    Remark nvarchar(max),
    AssistID bigint DEFAULT 0,
    AssistName nvarchar(max),
    ImageFileID bigint DEFAULT 0,
    RecordFileID bigint DEFAULT 0,
    OrderID int DEFAULT 0,
    ipadId bigint DEFAULT 0,
    ipadParentId bigint DEFAULT 0,
    ipadLinkId bigint DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- ===== 销售计划（SalesManagement/SalesProcess/SalesPlanHandler.ashx；PlanType 1 日 2 周 3 月） =====
CREATE TABLE Sales_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    PrecinctID int,
    PlanDate datetime,
    PlanType int,
    ItemJson nvarchar(max),
    FileID bigint,
    Sta int,
    Leader nvarchar(100),
    Opinion nvarchar(1000),
    AuditDate datetime
)
GO

CREATE TABLE Sales_PlanDetail (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PlanID int,
    PlanDate datetime,
    CallPlan int,
    VisitPlan int,
    Remark nvarchar(500)
)
GO

CREATE TABLE Sales_PlanDay (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    PrecinctID int,
    PlanDate datetime,
    CallPlan int,
    VisitPlan int,
    PlanResultJson nvarchar(max),
    NextCall int,
    NextCustomer int,
    NextVisitJson nvarchar(max),
    Sta int,
    Leader nvarchar(100),
    Opinion nvarchar(1000),
    AuditDate datetime
)
GO

-- ===== 种子：参数值与无页面新增的基础行 =====
-- 停车场回执类型（参数 30259501，ParamValue 为 SyncType）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30259501, 1, '1', '车辆长租变更', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30259501, 2, '2', '车位延期', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30259501, 3, '3', '车牌变更', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30259501, 4, '4', '车牌临时变更', 4)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30259501, 5, '5', '车辆资料下发', 5)
GO

-- 内测客户标志（点检项目修改页读取，0 否）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (3032150504, 1, '0', '内测客户')
GO

-- 附件编号序列（SystemFile.getFileId）
IF NOT EXISTS(SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 20)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (20, 1, '0', '附件编号')
GO

-- 建筑分类
INSERT INTO Wygl_Build_BuildClass (Name, ParentID, LayerID, OrderID, AncestorID, AncestorName) VALUES ('公共设施', 0, 1, 1, '|', '公共设施')
INSERT INTO Wygl_Build_BuildClass (Name, ParentID, LayerID, OrderID, AncestorID, AncestorName) VALUES ('外墙', 1, 2, 1, '|1|', '公共设施-外墙')
GO

-- 验房检查类别
INSERT INTO CheckHouse_CheckClass (ClassName, Type) VALUES ('墙面', 0)
INSERT INTO CheckHouse_CheckClass (ClassName, Type) VALUES ('门窗', 0)
INSERT INTO CheckHouse_CheckClass (ClassName, Type) VALUES ('其它说明', 1)
GO

-- 下属姓名（销售计划审核权限读 System_Users.UnderLings / UnderLingName）
ALTER TABLE System_Users ADD UnderLingName varchar(4000)
GO
