-- Storehouse, old and new (asset storehouse): tables only this module uses, and the procedures the
-- library WyglClass.StoreHouseNew (StoreHouseNewData) and the storehouse pages call.
-- Conventions of the callers (StoreHouseNewData):
--   * paged lists: result set 0 = the page of rows, result set 1 = the total count; the Hashtable keys of the page's
--     Condition are the parameters (all passed as varchar); @Condition / @OrderBy are caller's SQL text (alias b = bill,
--     d = detail, m = material) run as dynamic SQL;
--   * saves: the entity's public properties as parameters of the same name, the detail list as @DetailXml
--     (<Rows><Row Prop="value" .../></Rows>), @OperatorID, and @ErrMsg OUTPUT (non-empty = refused, its text is shown);
--   * deletes: @IDS (comma list), @UserID; the rows returned are the bills not deleted, with the reason.
-- Bill status (CheckStatus, Entity/Enums.cs): 0 not submitted, 1 in approval, 2 approved, 3 rejected, 4 abandoned.
-- Stock (SH_MaterialBalance): an in-bill (91xx, 9302) records goods received, so saving it adds a balance row per
-- detail line (RKDetailId = the line); an out-bill (92xx, 9301, 9401) takes its lines from balance rows (FromDetailID =
-- RKDetailId): while it is not approved its amounts are frozen (FreezeAmount, recounted from the open out-bills), when
-- it is approved (2, written back by the workflow) they leave the stock; a return (9501) approved puts them back.

-- 资产出入库单（购置入库 9101、非购置入库 9102 盘盈 / 9103 赠品礼品 / 9104 自有资产 / 9105 回收 / 9106 归还、领用出库 92xx、调拨 9301/9302、报废 9401、报废处置 9402、退库 9501）
CREATE TABLE SH_AssetInOutStockBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    Title nvarchar(500),
    BusType varchar(20),
    CheckStatus int DEFAULT 0,
    CompanyId nvarchar(50),
    HouseId nvarchar(50),
    HouseType int DEFAULT 0,
    StoreHouseId bigint DEFAULT 0,
    InOutStockDate nvarchar(30),
    SubmitDate datetime DEFAULT getdate(),
    ReceptionTime datetime DEFAULT getdate(),
    IsContainFixedAsset int DEFAULT 0,
    IsContainFinancialAccountAsset int DEFAULT 0,
    InvoiceType int DEFAULT 0,
    Invoice nvarchar(200),
    ApplyUserAccount nvarchar(100),
    ApplyUserName nvarchar(100),
    ApplyDeptId nvarchar(50),
    DeptReceiveName nvarchar(100),
    DeptReceiverAccount nvarchar(100),
    BuyerAccount nvarchar(100),
    BuyerName nvarchar(100),
    FinancialAccount nvarchar(100),
    FinancialName nvarchar(100),
    StockManager nvarchar(100),
    StockManagerUserID nvarchar(50),
    StockManagerContact nvarchar(100),
    FromBillID bigint DEFAULT 0,
    FromBillNo nvarchar(100),
    FromBuyBillId bigint DEFAULT 0,
    InventoryPlanDetailId bigint DEFAULT 0,
    InHouseId bigint DEFAULT 0,
    InStoreHouseId bigint DEFAULT 0,
    InCompanyId nvarchar(50),
    InCompanyName nvarchar(200),
    InReason nvarchar(1000),
    MoveArea int DEFAULT 0,
    CrossAreaRelationDBID bigint DEFAULT 0,
    CrossAreaRelationSuccess int DEFAULT 0,
    InDeptAssetManager nvarchar(100),
    InDeptAssetManagerAccount nvarchar(100),
    InDeptCheckAccount nvarchar(100),
    InDeptCheckName nvarchar(100),
    OutDeptCheckAccount nvarchar(100),
    OutDeptCheckName nvarchar(100),
    BFReason nvarchar(1000),
    HandleType int DEFAULT 0,
    HandleMony decimal(18,4) DEFAULT 0,
    UseTime nvarchar(50),
    HasUseTime nvarchar(50),
    AssetBelong nvarchar(200),
    TechAccount nvarchar(100),
    TechName nvarchar(100),
    PropertyManagement nvarchar(100),
    PropertyManagementName nvarchar(100),
    PropertyManagementLeader nvarchar(100),
    PropertyManagementLeaderName nvarchar(100),
    PropertyCenterManager nvarchar(100),
    PropertyCenterManagerAccount nvarchar(100),
    ChiefAssetManager nvarchar(100),
    ChiefAssetManagerAccount nvarchar(100),
    PurchaseInquirer nvarchar(100),
    PurchaseInquirerAccount nvarchar(100),
    CompanyLeader nvarchar(100),
    CompanyLeaderAccount nvarchar(100),
    CompanyLeaderName nvarchar(100),
    CompanyEngineering nvarchar(100),
    CompanyEngineeringName nvarchar(100),
    AssetManageAccount nvarchar(100),
    AssetManageName nvarchar(100),
    InDeptName nvarchar(200),
    SupplierType nvarchar(50),
    RepairNo nvarchar(100),
    ReturnDate nvarchar(30),
    UsePlace nvarchar(500),
    UsedTo nvarchar(500),
    KeyLock int DEFAULT 0,
    IsImport int DEFAULT 0,
    FileID bigint DEFAULT 0,
    BPMIncident nvarchar(100),
    LanLingBPMIncident nvarchar(100),
    BPMURL nvarchar(1000),
    Remark nvarchar(2000),
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 资产出入库单明细（每行一种物料 / 一项资产；FromDetailID 出库类单据所出的入库明细）
CREATE TABLE SH_AssetInOutStockBillDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillID bigint,
    MaterialID bigint,
    MaterialCode nvarchar(100),
    AssetClass int DEFAULT 1,
    NCCode nvarchar(100),
    AssetCode nvarchar(100),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Model nvarchar(200),
    Unit nvarchar(50),
    Amount decimal(18,4) DEFAULT 0,
    Price decimal(18,4) DEFAULT 0,
    MinUnitAmount decimal(18,4) DEFAULT 0,
    StockPrice decimal(18,4) DEFAULT 0,
    UnitConvertRate decimal(18,4) DEFAULT 1,
    TotalMoney decimal(18,4) DEFAULT 0,
    Invoice nvarchar(200),
    Warranty nvarchar(50),
    WarrantyPeriod nvarchar(50),
    ProductionDate nvarchar(30),
    PicFileID bigint DEFAULT 0,
    FromDetailID bigint DEFAULT 0,
    BackAmount decimal(18,4) DEFAULT 0,
    CompensationAmount decimal(18,4) DEFAULT 0,
    UsePlace nvarchar(500),
    Supplier nvarchar(200),
    SupplierContact nvarchar(200),
    Remark nvarchar(1000),
    -- 报废单每行：使用年限、已用年限、报废原因；报废处置单每行：处置方式（参数 30502036）、处置款
    UseTime nvarchar(50),
    HasUseTime nvarchar(50),
    BFReason nvarchar(1000),
    HandleType int DEFAULT 0,
    HandleMony decimal(18,4) DEFAULT 0
)
GO

-- 资产购置单
CREATE TABLE SH_AssetBuyBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    HouseId nvarchar(50),
    CheckStatus int DEFAULT 0,
    CompanyId nvarchar(50),
    ApplyDate datetime DEFAULT getdate(),
    SubmitDate datetime DEFAULT getdate(),
    ApplyUserAccount nvarchar(100),
    ApplyUserName nvarchar(100),
    ApplyDeptId nvarchar(50),
    BuyType nvarchar(100),
    BuyReason nvarchar(1000),
    InvoiceType int DEFAULT 0,
    Invoice nvarchar(200),
    IsAreaGroup int DEFAULT 0,
    PushBiddingPurchaseFlag int DEFAULT 0,
    ReceiveAddress nvarchar(500),
    ReceiveName nvarchar(100),
    ReceiveAccount nvarchar(100),
    ReceiveContact nvarchar(100),
    SupplierType nvarchar(50),
    Contacts nvarchar(100),
    Place nvarchar(500),
    HouseType int DEFAULT 0,
    SHManageUserID bigint DEFAULT 0,
    DepartmentMaterial nvarchar(100),
    DepartmentMaterialName nvarchar(100),
    BuyerAccount nvarchar(100),
    BuyerName nvarchar(100),
    AssetManagerAccount nvarchar(100),
    AssetManagerName nvarchar(100),
    ChiefAssetManager nvarchar(100),
    ChiefAssetManagerAccount nvarchar(100),
    CompanyLeaderAccount nvarchar(100),
    CompanyLeaderName nvarchar(100),
    DeptApproverAccount nvarchar(100),
    DeptApproverName nvarchar(100),
    HRLeaderAccount nvarchar(100),
    HRLeaderName nvarchar(100),
    PropertyCenterManager nvarchar(100),
    PropertyCenterManagerAccount nvarchar(100),
    PropertyManagement nvarchar(100),
    PropertyManagementName nvarchar(100),
    CompanyEngineering nvarchar(100),
    CompanyEngineeringName nvarchar(100),
    FileID bigint DEFAULT 0,
    BPMIncident nvarchar(100),
    LanLingBPMIncident nvarchar(100),
    BPMURL nvarchar(1000),
    Remark nvarchar(2000),
    ISDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_AssetBuyBillDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BuyBillID bigint,
    MaterialID bigint,
    MaterialCode nvarchar(100),
    MaterialType int DEFAULT 0,
    Code nvarchar(100),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Model nvarchar(200),
    Unit nvarchar(50),
    Amount decimal(18,4) DEFAULT 0,
    Price decimal(18,4) DEFAULT 0,
    TotalMoney decimal(18,4) DEFAULT 0,
    InStockAmount decimal(18,4) DEFAULT 0,
    Supplier nvarchar(200),
    SupplierCode nvarchar(100),
    SupplierVersion nvarchar(100),
    SupplierContact nvarchar(200),
    ContractCode nvarchar(100),
    UnitConvertRate decimal(18,4) DEFAULT 1,
    PicFileID bigint DEFAULT 0,
    Remark nvarchar(1000)
)
GO

-- 资产赔偿单
CREATE TABLE SH_AssetCompensationBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    CheckStatus int DEFAULT 0,
    HouseId nvarchar(50),
    StoreHouseId bigint DEFAULT 0,
    CompanyId nvarchar(50),
    InventoryDetailID bigint DEFAULT 0,
    ApplyUserID bigint,
    ApplyUserName nvarchar(100),
    ApplyDeptId nvarchar(50),
    CompensatorUserID bigint,
    CompensatorUserName nvarchar(100),
    CompensatorDeptID nvarchar(50),
    CompensatorDeptName nvarchar(200),
    CompensatorReason nvarchar(1000),
    CompensatorGap decimal(18,4) DEFAULT 0,
    CompensationWay int DEFAULT 0,
    HasInsuranceClaims int DEFAULT 0,
    InsuranceClaimsBalance decimal(18,4) DEFAULT 0,
    PunishBalance decimal(18,4) DEFAULT 0,
    SubmitDate datetime DEFAULT getdate(),
    CheckDate datetime,
    ErpProcessTaskID nvarchar(100),
    DBID nvarchar(50),
    KeyLock int DEFAULT 0,
    Title nvarchar(500),
    HouseType int DEFAULT 0,
    InvoiceType int DEFAULT 0,
    IsContainFixedAsset int DEFAULT 0,
    IsContainFinanceAccountAsset int DEFAULT 0,
    HasEMSAccount int DEFAULT 0,
    AreaLeaderAccount nvarchar(100),
    AreaLeaderName nvarchar(100),
    AreaMaintainerAccount nvarchar(100),
    AreaMaintainerName nvarchar(100),
    CompensatorDeptManagerAccount nvarchar(100),
    CompensatorDeptManagerName nvarchar(100),
    FinanceDeptAssetACCTAccount nvarchar(100),
    FinanceDeptAssetACCTName nvarchar(100),
    GroupLeaderAccount nvarchar(100),
    GroupLeaderName nvarchar(100),
    SalarySpecialistAccount nvarchar(100),
    SalarySpecialistName nvarchar(100),
    ServiceCenterManagerAccount nvarchar(100),
    ServiceCenterManagerName nvarchar(100),
    FileID bigint DEFAULT 0,
    Remark nvarchar(2000),
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_AssetCompensationBillDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillID bigint,
    MaterialID bigint,
    AssetCode nvarchar(100),
    FromDetailID bigint DEFAULT 0,
    Amount decimal(18,4) DEFAULT 0,
    Price decimal(18,4) DEFAULT 0,
    AccountPrice decimal(18,4) DEFAULT 0,
    DepreciatedWorth decimal(18,4) DEFAULT 0,
    TotalMoney decimal(18,4) DEFAULT 0,
    Remark nvarchar(1000),
    AssetClass int DEFAULT 0,
    UseAgeLimit int DEFAULT 0,
    UsedAge int DEFAULT 0,
    HasInsuranceClaims int DEFAULT 0,
    InsuranceClaimsBalance decimal(18,4) DEFAULT 0,
    CompensatorGap decimal(18,4) DEFAULT 0,
    PunishBalance decimal(18,4) DEFAULT 0,
    Invoice nvarchar(200),
    DrawUserID nvarchar(50),
    DrawUserName nvarchar(100),
    CompensatorReason nvarchar(1000),
    RKDetailID bigint DEFAULT 0,
    FromTypeID int DEFAULT 0,
    InventoryDetailID bigint DEFAULT 0
)
GO

-- 跨集团调拨单
CREATE TABLE SH_AssetCrossGroupStockBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    CheckStatus int DEFAULT 0,
    CompanyId nvarchar(50),
    HouseId nvarchar(50),
    StoreHouseId bigint DEFAULT 0,
    InOutStockDate nvarchar(30),
    SubmitDate datetime DEFAULT getdate(),
    ApplyUserAccount nvarchar(100),
    ApplyUserName nvarchar(100),
    ApplyDeptId nvarchar(50),
    InGroupName nvarchar(200),
    InCompanyName nvarchar(200),
    InDeptName nvarchar(200),
    InHouseName nvarchar(200),
    InReason nvarchar(1000),
    InvoiceName nvarchar(200),
    ProcessTaskID nvarchar(100),
    DBID nvarchar(50),
    Title nvarchar(500),
    IsContainFixedAsset int DEFAULT 0,
    IsContainFinancialAccountAsset int DEFAULT 0,
    OutDeptId nvarchar(50),
    InvoiceBelongHouse nvarchar(200),
    MoveOutHouse nvarchar(200),
    FinancialAccount nvarchar(100),
    FinancialName nvarchar(100),
    InDeptAssetManager nvarchar(100),
    InDeptAssetManagerAccount nvarchar(100),
    InDeptChargePerson nvarchar(100),
    InDeptChargePersonName nvarchar(100),
    InDeptCheckAccount nvarchar(100),
    InDeptCheckName nvarchar(100),
    InDeptFixManage nvarchar(100),
    InDeptFixManageName nvarchar(100),
    InDeptHeadPerson nvarchar(100),
    InDeptHeadPersonName nvarchar(100),
    OutDeptChargePerson nvarchar(100),
    OutDeptChargePersonName nvarchar(100),
    OutDeptCheckAccount nvarchar(100),
    OutDeptCheckName nvarchar(100),
    OutDeptFixManage nvarchar(100),
    OutDeptFixManageName nvarchar(100),
    OutDeptHeadPerson nvarchar(100),
    OutDeptHeadPersonName nvarchar(100),
    FileID bigint DEFAULT 0,
    Remark nvarchar(2000),
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_AssetCrossGroupBillDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillID bigint,
    MaterialID bigint,
    MaterialCode nvarchar(100),
    AssetClass int DEFAULT 1,
    NCCode nvarchar(100),
    AssetCode nvarchar(100),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Model nvarchar(200),
    Unit nvarchar(50),
    Amount decimal(18,4) DEFAULT 0,
    Price decimal(18,4) DEFAULT 0,
    MinUnitAmount decimal(18,4) DEFAULT 0,
    StockPrice decimal(18,4) DEFAULT 0,
    UnitConvertRate decimal(18,4) DEFAULT 1,
    TotalMoney decimal(18,4) DEFAULT 0,
    Invoice nvarchar(200),
    Warranty nvarchar(50),
    WarrantyPeriod nvarchar(50),
    ProductionDate nvarchar(30),
    PicFileID bigint DEFAULT 0,
    FromDetailID bigint DEFAULT 0,
    Remark nvarchar(1000)
)
GO

-- 资产卡片补充信息（按入库明细）：使用地点等可改项
CREATE TABLE SH_Assets (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RKDetailId bigint,
    AssetCode nvarchar(100),
    NCCode nvarchar(100),
    UsePlace nvarchar(500),
    Remark nvarchar(1000),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 甲供物料
CREATE TABLE SH_PartyAMaterial (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SAPCode nvarchar(100),
    MaterialCode nvarchar(100),
    MaterialName nvarchar(200),
    MaterialTypeName nvarchar(100),
    MaterialCatagory nvarchar(100),
    MaterialType nvarchar(50),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Model nvarchar(200),
    ColorNo nvarchar(100),
    Unit nvarchar(50),
    Price decimal(18,4) DEFAULT 0,
    UnitConvertRate nvarchar(50),
    SupplierCode nvarchar(100),
    Supplier nvarchar(200),
    SupplierVersion nvarchar(100),
    SupplyCycle nvarchar(100),
    UsePlace nvarchar(500),
    Remark nvarchar(1000),
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 甲供物料导入出错记录
CREATE TABLE PartyAMaterialUploadErrorLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SAPCode nvarchar(100),
    MaterialCode nvarchar(100),
    MaterialName nvarchar(200),
    MaterialTypeName nvarchar(100),
    MaterialCatagory nvarchar(100),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Model nvarchar(200),
    ColorNo nvarchar(100),
    UnitName nvarchar(50),
    Price decimal(18,4) DEFAULT 0,
    UnitConvertRate nvarchar(50),
    SupplierCode nvarchar(100),
    Supplier nvarchar(200),
    SupplierVersion nvarchar(100),
    SupplyCycle nvarchar(100),
    UsePlace nvarchar(500),
    Remark nvarchar(1000),
    Detail nvarchar(2000),
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 合同（合同物料的主表）及合同物料
CREATE TABLE SH_Contract (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ContractCode nvarchar(100),
    ContractBeginDate nvarchar(30),
    ContractEndDate nvarchar(30),
    DepartmentID nvarchar(50),
    DepartmentName nvarchar(200),
    HouseIds nvarchar(2000),
    HouseNames nvarchar(4000),
    IsAreaGroup int DEFAULT 0,
    Supplier nvarchar(200),
    SupplierContact nvarchar(200),
    SupplierContactPerson nvarchar(100),
    Remark nvarchar(1000),
    ISDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_ContractMaterial (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ContractID bigint,
    MaterialCode nvarchar(100),
    ContractMaterialCode nvarchar(100),
    ContractMaterialName nvarchar(200),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Model nvarchar(200),
    Unit nvarchar(50),
    Price decimal(18,4) DEFAULT 0,
    MinOrder decimal(18,4) DEFAULT 0,
    SupplyCycle nvarchar(100),
    Remark nvarchar(1000),
    ISDel int DEFAULT 0
)
GO

-- 资产盘点计划明细（每仓库一条盘点任务）及盘点结果
CREATE TABLE SH_AssetInventoryPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanName nvarchar(200),
    PlanBeginDate datetime,
    PlanEndDate datetime,
    InventoryType int DEFAULT 0,
    InventoryMold int DEFAULT 0,
    InventoryMode int DEFAULT 0,
    MaterialType nvarchar(50),
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_AssetInventoryPlanDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanID bigint,
    StoreHouseID bigint,
    SchemeStatus int DEFAULT 0,
    ActualOpeningDate datetime,
    ActualOpeningUser nvarchar(100),
    InventoryDate datetime,
    ErpProcessTaskID nvarchar(100),
    LanLingBPMIncident nvarchar(100),
    BPMURL nvarchar(1000),
    BPMStepID nvarchar(100),
    DBID nvarchar(50),
    Remark nvarchar(1000),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_AssetInventoryDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanDetailID bigint,
    RKDetailId bigint DEFAULT 0,
    MaterialID bigint,
    AssetCode nvarchar(100),
    AccountAmount decimal(18,4) DEFAULT 0,
    ActualAmount decimal(18,4) DEFAULT 0,
    AdjustAmount decimal(18,4) DEFAULT 0,
    AccountPrice decimal(18,4) DEFAULT 0,
    DiffReason nvarchar(1000),
    IRemark nvarchar(1000),
    IsAddRow int DEFAULT 0,
    IsInventory int DEFAULT 0,
    DrawUserID bigint,
    DrawUserName nvarchar(100),
    UsePlace nvarchar(500),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 接口推送日志（NC / 流程）：失败的可重推
CREATE TABLE SH_InterfaceLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillID bigint,
    BillNo nvarchar(100),
    BillType nvarchar(50),
    InterfaceType nvarchar(50),
    RequestURL nvarchar(1000),
    RequestMsg nvarchar(max),
    ResponseMsg nvarchar(max),
    IsSuccess int DEFAULT 0,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 推送 NC 前生成的单据 PDF：NcFileID 为 System_NcFile 的行
CREATE TABLE SH_GeneratePDF (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillID bigint,
    BillType nvarchar(50),
    NcFileID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 物资退库单（旧仓储）及明细
CREATE TABLE SH_Material_Returned (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    BillType int DEFAULT 0,
    ReturnBillNo nvarchar(100),
    ReturnDate datetime,
    ReturnUserID bigint,
    UserID bigint,
    MaterialCode nvarchar(100),
    MaterialName nvarchar(200),
    Brand nvarchar(200),
    Spec nvarchar(200),
    Unit nvarchar(50),
    IsCheck int DEFAULT 0,
    NCSyncStatus int DEFAULT 0,
    NeedReGenerate int DEFAULT 0,
    FileUploadTime datetime,
    Remark nvarchar(1000),
    UpdateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE SH_Material_Returned_Detail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ReturnedID bigint,
    StoreHouseBillID bigint,
    StoreHouseBillDetailID bigint,
    MaterialID bigint,
    Amount decimal(18,4) DEFAULT 0,
    NoTaxAmount decimal(18,4) DEFAULT 0,
    DrawUserID bigint,
    DrawUserName nvarchar(100),
    OrderID int DEFAULT 0
)
GO

-- 月结（ClosingType 'SH' 仓储）：部门某年某月已月结（IsClosing 1）后，该月不能再出入库
CREATE TABLE System_MonthClosing (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    ClosingType varchar(20),
    ClosingYear int,
    ClosingMonth int,
    IsClosing int DEFAULT 0,
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 单据号流水：每前缀、日期一行
CREATE TABLE SH_BillNoSeq (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Prefix varchar(20),
    BillDate varchar(8),
    SeqNo int DEFAULT 0
)
GO

-- 解析 StoreHouseNewData.ToXml 写出的 <Rows><Row A="v" .../></Rows>：每个属性一行写入调用方建好的
-- #XmlAttr(RowNo int, Name nvarchar(200), Value nvarchar(4000))
CREATE PROCEDURE SH_XmlToRows @Xml nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @p int, @e int, @row int, @s nvarchar(max), @eq int, @q int, @name nvarchar(200), @val nvarchar(4000)
    SET @p = 1
    SET @row = 0
    WHILE 1 = 1
    BEGIN
        SET @p = CHARINDEX('<Row ', COALESCE(@Xml, ''), @p)
        IF @p = 0 BREAK
        SET @e = CHARINDEX('/>', @Xml, @p)
        IF @e = 0 BREAK
        SET @s = SUBSTRING(@Xml, @p + 5, @e - @p - 5)
        SET @row = @row + 1
        WHILE CHARINDEX('="', @s) > 0
        BEGIN
            SET @eq = CHARINDEX('="', @s)
            SET @name = LTRIM(RTRIM(LEFT(@s, @eq - 1)))
            SET @q = CHARINDEX('"', @s, @eq + 2)
            SET @val = SUBSTRING(@s, @eq + 2, @q - @eq - 2)
            SET @val = REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(@val, '&quot;', '"'), '&#39;', ''''), '&lt;', '<'), '&gt;', '>'), '&amp;', '&')
            INSERT INTO #XmlAttr (RowNo, Name, Value) VALUES (@row, @name, @val)
            SET @s = SUBSTRING(@s, @q + 1, LEN(@s) + 1)
        END
        SET @p = @e + 2
    END
END
GO

-- 新单据号：前缀 + yyyyMMdd + 4 位流水
CREATE PROCEDURE SH_NewBillNo @Prefix varchar(20), @BillNo nvarchar(100) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @d varchar(8), @n int
    SET @d = REPLACE(CONVERT(varchar(10), GETDATE(), 120), '-', '')
    IF NOT EXISTS (SELECT 1 FROM SH_BillNoSeq WHERE Prefix = @Prefix AND BillDate = @d)
        INSERT INTO SH_BillNoSeq (Prefix, BillDate, SeqNo) VALUES (@Prefix, @d, 0)
    UPDATE SH_BillNoSeq SET SeqNo = SeqNo + 1 WHERE Prefix = @Prefix AND BillDate = @d
    SELECT @n = SeqNo FROM SH_BillNoSeq WHERE Prefix = @Prefix AND BillDate = @d
    SET @BillNo = @Prefix + @d + RIGHT('0000' + CAST(@n AS varchar(10)), 4)
END
GO

-- ===================================================================================== 物料档案（新仓储）

-- 物料列表：@MaterialCode / @MaterialName 模糊，@MaterialClassID 含下级分类，@IsDisable；@Condition 追加条件（m 物料，c 分类）
CREATE PROCEDURE SH_AssetMaterial_QueryList
    @PageNum int = 0, @PageSize int = 20, @MaterialCode nvarchar(100) = NULL, @MaterialName nvarchar(200) = NULL,
    @MaterialClassID bigint = NULL, @IsDisable varchar(10) = NULL, @Condition nvarchar(max) = NULL, @OrderBy nvarchar(500) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int
    SET @from = N' FROM SH_Material m LEFT JOIN SH_MaterialClass c ON c.ID = m.MaterialClassID
        LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = m.Unit
        LEFT JOIN System_Users su ON su.UserID = m.CreateUserID
        WHERE ISNULL(m.IsDel, 0) = 0
          AND (COALESCE(@MaterialCode, '''') = '''' OR m.MaterialCode LIKE ''%'' + @MaterialCode + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR m.MaterialName LIKE ''%'' + @MaterialName + ''%'')
          AND (COALESCE(@MaterialClassID, 0) = 0 OR m.MaterialClassID = @MaterialClassID OR c.AncestorID LIKE ''%|'' + CAST(@MaterialClassID AS varchar(20)) + ''|%'')
          AND (COALESCE(@IsDisable, '''') = '''' OR m.IsDisable = CAST(@IsDisable AS int)) ' + COALESCE(@Condition, N'')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N'm.MaterialCode') + N') AS RowNum,
        m.ID, m.MaterialCode, m.MaterialName, m.MaterialClassID, c.ClassName, c.AncestorName, m.Unit, u.ParamValueName AS UnitName,
        m.IsDisable, m.RefPrice, m.MinOrder, m.AmountLow, m.AmountHigh, m.FileID, m.Remark, m.CreateUserID, su.UserName AS CreateUserName, m.CreateDate,
        m.Brand, m.Spec, m.Model, m.MaterialType, m.SAPCode, '''' AS Supplier, '''' AS SupplierCode, '''' AS SupplierVersion, '''' AS SupplierContact'
        + @from + N') t WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, N'@PageNum int, @PageSize int, @MaterialCode nvarchar(100), @MaterialName nvarchar(200), @MaterialClassID bigint, @IsDisable varchar(10)',
        @PageNum, @PageSize, @MaterialCode, @MaterialName, @MaterialClassID, @IsDisable
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    EXEC sp_executesql @sql, N'@MaterialCode nvarchar(100), @MaterialName nvarchar(200), @MaterialClassID bigint, @IsDisable varchar(10), @Total int OUTPUT',
        @MaterialCode, @MaterialName, @MaterialClassID, @IsDisable, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetMaterial_GetByID @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT m.*, c.ClassName, c.AncestorName, u.ParamValueName AS UnitName
    FROM SH_Material m LEFT JOIN SH_MaterialClass c ON c.ID = m.MaterialClassID
    LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = m.Unit
    WHERE m.ID = @ID
END
GO

CREATE PROCEDURE SH_AssetMaterial_GetByCode @MaterialCode nvarchar(100)
AS
BEGIN
    SET NOCOUNT ON
    SELECT m.*, c.ClassName, c.AncestorName, u.ParamValueName AS UnitName
    FROM SH_Material m LEFT JOIN SH_MaterialClass c ON c.ID = m.MaterialClassID
    LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = m.Unit
    WHERE m.MaterialCode = @MaterialCode AND ISNULL(m.IsDel, 0) = 0
END
GO

-- 只能在末级分类下新增物料：IsLastLayer 1 为末级
CREATE PROCEDURE SH_AssetMaterial_CheckClassLayer @ClassID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    SELECT @n = COUNT(*) FROM SH_MaterialClass WHERE ParentID = @ClassID AND ISNULL(IsDel, 0) = 0
    SELECT c.ID, c.ClassName, c.AncestorName, @n AS ChildCount, CASE WHEN @n = 0 THEN 1 ELSE 0 END AS IsLastLayer
    FROM SH_MaterialClass c WHERE c.ID = @ClassID
END
GO

-- 新增 / 修改物料（ID 为 0 新增）：编码、名称必填，编码不能重复；分类、属性、单位、参考价、最小订货量、库存上下限、停用随之保存
CREATE PROCEDURE SH_AssetMaterial_Save
    @ID bigint = 0, @Remark nvarchar(1000) = NULL, @UpdateUserID bigint = 0, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @FileID bigint = 0, @MaterialClassID bigint = 0, @MaterialAttributeId nvarchar(50) = NULL,
    @Unit nvarchar(50) = NULL, @RefPrice decimal(18,4) = 0, @MinOrder decimal(18,4) = 0, @AmountLow decimal(18,4) = 0,
    @AmountHigh decimal(18,4) = 0, @IsDisable int = 0, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF ISNULL(LTRIM(RTRIM(@MaterialCode)), '') = ''
    BEGIN
        SET @ErrMsg = '物料编码不能为空!'
        RETURN -1
    END
    IF ISNULL(LTRIM(RTRIM(@MaterialName)), '') = ''
    BEGIN
        SET @ErrMsg = '物料名称不能为空!'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM SH_Material WHERE MaterialCode = @MaterialCode AND ID <> COALESCE(@ID, 0) AND ISNULL(IsDel, 0) = 0)
    BEGIN
        SET @ErrMsg = '物料编码已存在!'
        RETURN -3
    END
    IF COALESCE(@ID, 0) > 0
    BEGIN
        UPDATE SH_Material SET MaterialCode = @MaterialCode, MaterialName = @MaterialName, FileID = @FileID, Remark = @Remark,
            MaterialClassID = @MaterialClassID, MaterialAttributeId = @MaterialAttributeId, Unit = @Unit, RefPrice = @RefPrice, MinOrder = @MinOrder,
            AmountLow = @AmountLow, AmountHigh = @AmountHigh, IsDisable = @IsDisable, UpdateUserID = @OperatorID, UpdateDate = GETDATE()
        WHERE ID = @ID
        RETURN 1
    END
    INSERT INTO SH_Material (MaterialCode, MaterialName, MaterialBarCode, FileID, Remark, MaterialClassID, MaterialAttributeId, Unit, RefPrice, MinOrder,
        AmountLow, AmountHigh, IsDisable, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
    VALUES (@MaterialCode, @MaterialName, @MaterialCode, @FileID, @Remark, @MaterialClassID, @MaterialAttributeId, @Unit, @RefPrice, @MinOrder,
        @AmountLow, @AmountHigh, @IsDisable, @OperatorID, GETDATE(), @OperatorID, GETDATE())
    RETURN 1
END
GO

-- 修改物料及其供应商（@DetailXml：MaterialPurveyCompanyDto 行，PurveyID / Price / ExpiryDate）
CREATE PROCEDURE SH_AssetMaterial_Update
    @ID bigint = 0, @Remark nvarchar(1000) = NULL, @UpdateUserID bigint = 0, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @FileID bigint = 0, @MaterialClassID bigint = 0, @MaterialAttributeId nvarchar(50) = NULL,
    @Unit nvarchar(50) = NULL, @RefPrice decimal(18,4) = 0, @MinOrder decimal(18,4) = 0, @AmountLow decimal(18,4) = 0,
    @AmountHigh decimal(18,4) = 0, @IsDisable int = 0, @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF NOT EXISTS (SELECT 1 FROM SH_Material WHERE ID = @ID)
    BEGIN
        SET @ErrMsg = '物料不存在!'
        RETURN -1
    END
    IF ISNULL(LTRIM(RTRIM(@MaterialName)), '') = ''
    BEGIN
        SET @ErrMsg = '物料名称不能为空!'
        RETURN -1
    END
    IF COALESCE(@MaterialCode, '') <> '' AND EXISTS (SELECT 1 FROM SH_Material WHERE MaterialCode = @MaterialCode AND ID <> @ID AND ISNULL(IsDel, 0) = 0)
    BEGIN
        SET @ErrMsg = '物料编码已存在!'
        RETURN -3
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    BEGIN TRAN
    UPDATE SH_Material SET MaterialCode = COALESCE(NULLIF(@MaterialCode, ''), MaterialCode), MaterialName = @MaterialName,
        FileID = @FileID, Remark = @Remark, MaterialClassID = @MaterialClassID, MaterialAttributeId = @MaterialAttributeId, Unit = @Unit,
        RefPrice = @RefPrice, MinOrder = @MinOrder, AmountLow = @AmountLow, AmountHigh = @AmountHigh, IsDisable = @IsDisable,
        UpdateUserID = @OperatorID, UpdateDate = GETDATE()
    WHERE ID = @ID
    IF @DetailXml IS NOT NULL
    BEGIN
        DELETE FROM SH_MaterialPurveyCompany WHERE MaterialID = @ID
        INSERT INTO SH_MaterialPurveyCompany (MaterialID, PurveyID, Price, ExpiryDate, CreateUserID)
        SELECT @ID, CAST(MAX(CASE WHEN Name = 'PurveyID' THEN Value END) AS bigint),
               CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
               CAST(MAX(CASE WHEN Name = 'ExpiryDate' THEN Value END) AS datetime), @OperatorID
        FROM #XmlAttr GROUP BY RowNo
    END
    COMMIT
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 删除物料：有库存或已用于出入库单的不删，返回未删的物料及原因
CREATE PROCEDURE SH_AssetMaterial_Delete @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List nvarchar(max)
    SET @List = ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ','
    CREATE TABLE #Refused (ID bigint, MaterialCode nvarchar(100), MaterialName nvarchar(200), Reason nvarchar(200))
    INSERT INTO #Refused (ID, MaterialCode, MaterialName, Reason)
    SELECT m.ID, m.MaterialCode, m.MaterialName, '物料已有库存或出入库记录，不能删除'
    FROM SH_Material m
    WHERE CHARINDEX(',' + CAST(m.ID AS varchar(20)) + ',', @List) > 0
      AND (EXISTS (SELECT 1 FROM SH_MaterialBalance b WHERE b.MaterialID = m.ID AND b.Amount <> 0)
        OR EXISTS (SELECT 1 FROM SH_AssetInOutStockBillDetail d INNER JOIN SH_AssetInOutStockBill h ON h.ID = d.BillID WHERE d.MaterialID = m.ID AND ISNULL(h.IsDel, 0) = 0)
        OR EXISTS (SELECT 1 FROM SH_StoreHouseBillDetail d WHERE d.MaterialID = m.ID))
    DELETE FROM SH_MaterialPurveyCompany WHERE CHARINDEX(',' + CAST(MaterialID AS varchar(20)) + ',', @List) > 0
        AND MaterialID NOT IN (SELECT ID FROM #Refused)
    DELETE FROM SH_Material WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND ID NOT IN (SELECT ID FROM #Refused)
    SELECT ID, MaterialCode, MaterialName, Reason FROM #Refused
    DROP TABLE #Refused
END
GO

-- ===================================================================================== 资产出入库单

-- 单据主表及其名称（项目、仓库、公司、部门、制单人、盘点计划）、合计金额、明细行数
CREATE VIEW SH_V_AssetInOutStockBill AS
SELECT b.*, ch.HouseName, s.StoreHouseName, s.StoreHouseTypeId, cp.DepartmentName AS CompanyName,
       dp.DepartmentName AS DeptName, b.ApplyDeptId AS DepartmentID, dp.DepartmentName AS DepartmentName,
       ih.HouseName AS InHouseName, si.StoreHouseName AS InStoreHouseName, su.UserName AS CreateUserName,
       pl.PlanName,
       CASE b.HandleType WHEN 1 THEN '变卖' WHEN 2 THEN '捐赠' WHEN 3 THEN '销毁' ELSE '' END AS HandleTypeName,
       (SELECT ISNULL(SUM(x.TotalMoney), 0) FROM SH_AssetInOutStockBillDetail x WHERE x.BillID = b.ID) AS TotalMoney,
       (SELECT COUNT(*) FROM SH_AssetInOutStockBillDetail x WHERE x.BillID = b.ID) AS DetailsCount
FROM SH_AssetInOutStockBill b
LEFT JOIN CRM_HouseInfo ch ON CONVERT(varchar(50), ch.ID) = b.HouseId
LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
LEFT JOIN System_Department cp ON CONVERT(varchar(50), cp.DepartmentID) = b.CompanyId
LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = b.ApplyDeptId
LEFT JOIN CRM_HouseInfo ih ON ih.ID = b.InHouseId
LEFT JOIN SH_StoreHouse si ON si.ID = b.InStoreHouseId
LEFT JOIN System_Users su ON su.UserID = b.CreateUserID
LEFT JOIN SH_AssetInventoryPlanDetail pd ON pd.ID = b.InventoryPlanDetailId
LEFT JOIN SH_AssetInventoryPlan pl ON pl.ID = pd.PlanID
GO

-- 单据明细及物料名称、资产类别名、单位名、来源入库信息、当前库存
CREATE VIEW SH_V_AssetInOutStockBillDetail AS
SELECT d.*, d.ID AS DetailID, m.MaterialName, m.MaterialClassID, mc.ClassName AS MaterialClassName,
       CASE d.AssetClass WHEN 1 THEN '固定资产' WHEN 2 THEN '低值易耗品' ELSE '' END AS AssetClassName,
       ISNULL(u.ParamValueName, d.Unit) AS MinUnitName, ISNULL(u.ParamValueName, d.Unit) AS UnitName,
       ISNULL(rb.InOutStockDate, hb.InOutStockDate) AS RKDate,
       ISNULL(mb.Amount, 0) - ISNULL(mb.FreezeAmount, 0) AS StockAmount,
       ISNULL(mb.Amount, 0) AS RemainAmount,
       d.MinUnitAmount - d.BackAmount AS BuyUnInStockAmount,
       d.MinUnitAmount AS InStockAmount, u.ParamValue, u.ParamValueName,
       hb.BillNo, hb.CheckStatus, hb.BusType, hb.HouseId, hb.StoreHouseId, sh.StoreHouseName, hb.FromBillNo, hb.InvoiceType,
       ISNULL(ht.ParamValueName, CASE d.HandleType WHEN 1 THEN '变卖' WHEN 2 THEN '捐赠' WHEN 3 THEN '销毁' ELSE '' END) AS HandleTypeName,
       hb.RepairNo, hb.UsedTo,
       (SELECT TOP 1 x.ID FROM System_File x WHERE x.FileID = d.PicFileID AND d.PicFileID > 0 ORDER BY x.ID) AS FID
FROM SH_AssetInOutStockBillDetail d
INNER JOIN SH_AssetInOutStockBill hb ON hb.ID = d.BillID
LEFT JOIN SH_StoreHouse sh ON sh.ID = hb.StoreHouseId
LEFT JOIN SH_Material m ON m.ID = d.MaterialID
LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = d.Unit
LEFT JOIN System_ParamValue ht ON ht.ParamTypeID = 30502036 AND ht.ParamValue = CONVERT(varchar(20), d.HandleType) AND d.HandleType <> 0
LEFT JOIN SH_AssetInOutStockBillDetail rd ON rd.ID = d.FromDetailID
LEFT JOIN SH_AssetInOutStockBill rb ON rb.ID = rd.BillID
LEFT JOIN SH_MaterialBalance mb ON mb.RKDetailId = CASE WHEN d.FromDetailID > 0 THEN d.FromDetailID ELSE d.ID END
GO

-- 出库类业务类型
-- 库存冻结数重算：调用方建好的 #OldFrom(FromDetailID) 所列库存行
CREATE PROCEDURE SH_AssetStock_RefreshFreezeRows
AS
BEGIN
    SET NOCOUNT ON
    UPDATE SH_MaterialBalance SET FreezeAmount = ISNULL((SELECT SUM(CASE WHEN x.MinUnitAmount > 0 THEN x.MinUnitAmount ELSE x.Amount END)
            FROM SH_AssetInOutStockBillDetail x INNER JOIN SH_AssetInOutStockBill xb ON xb.ID = x.BillID
            WHERE x.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(xb.IsDel, 0) = 0 AND xb.CheckStatus IN (0, 1, 3)
              AND (xb.BusType LIKE '92%' OR xb.BusType IN ('9301', '9401'))), 0)
            + ISNULL((SELECT SUM(CASE WHEN c.MinUnitAmount > 0 THEN c.MinUnitAmount ELSE c.Amount END)
            FROM SH_AssetCrossGroupBillDetail c INNER JOIN SH_AssetCrossGroupStockBill cb ON cb.ID = c.BillID
            WHERE c.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(cb.IsDel, 0) = 0 AND cb.CheckStatus IN (0, 1, 3)), 0)
    WHERE RKDetailId IN (SELECT FromDetailID FROM #OldFrom)
END
GO

-- 库存冻结数重算：所给单据（@BillID）各明细所出的库存行，冻结数为未删除、未审核完（0、1、3）的出库类单据及跨集团调拨单所占数量之和
CREATE PROCEDURE SH_AssetStock_RefreshFreeze @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE SH_MaterialBalance SET FreezeAmount = ISNULL((SELECT SUM(CASE WHEN x.MinUnitAmount > 0 THEN x.MinUnitAmount ELSE x.Amount END)
            FROM SH_AssetInOutStockBillDetail x INNER JOIN SH_AssetInOutStockBill xb ON xb.ID = x.BillID
            WHERE x.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(xb.IsDel, 0) = 0 AND xb.CheckStatus IN (0, 1, 3)
              AND (xb.BusType LIKE '92%' OR xb.BusType IN ('9301', '9401'))), 0)
            + ISNULL((SELECT SUM(CASE WHEN c.MinUnitAmount > 0 THEN c.MinUnitAmount ELSE c.Amount END)
            FROM SH_AssetCrossGroupBillDetail c INNER JOIN SH_AssetCrossGroupStockBill cb ON cb.ID = c.BillID
            WHERE c.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(cb.IsDel, 0) = 0 AND cb.CheckStatus IN (0, 1, 3)), 0)
    WHERE RKDetailId IN (SELECT FromDetailID FROM SH_AssetInOutStockBillDetail WHERE BillID = @BillID AND FromDetailID > 0)
END
GO

-- 入库类单据记库存：每行明细一条库存（已有的不重复记）
CREATE PROCEDURE SH_AssetInOutStockBill_PostIn @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @StoreHouseId bigint
    SELECT @StoreHouseId = StoreHouseId FROM SH_AssetInOutStockBill WHERE ID = @BillID AND (BusType LIKE '91%' OR BusType = '9302')
    IF @StoreHouseId IS NULL RETURN 0
    INSERT INTO SH_MaterialBalance (StoreHouseID, MaterialID, BatchNo, RKDetailId, InStoreHouseBillDetailID, AssetCode, AssetStatus,
        Amount, FreezeAmount, Price, Balance, CreateDate, UpdateUserID, UpdateDate)
    SELECT @StoreHouseId, d.MaterialID, CONVERT(varchar(20), d.ID), d.ID, d.ID, d.AssetCode, 1,
        CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END, 0,
        CASE WHEN d.StockPrice > 0 THEN d.StockPrice ELSE d.Price END, d.TotalMoney, GETDATE(), 0, GETDATE()
    FROM SH_AssetInOutStockBillDetail d
    WHERE d.BillID = @BillID AND NOT EXISTS (SELECT 1 FROM SH_MaterialBalance x WHERE x.RKDetailId = d.ID)
    RETURN 1
END
GO

-- 入库类单据的库存是否已被出库类单据用过（用过的不能改、不能删）：返回 1 用过
CREATE PROCEDURE SH_AssetInOutStockBill_InUsed @BillID bigint, @Used int = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @Used = 0
    IF EXISTS (SELECT 1 FROM SH_AssetInOutStockBillDetail d
               INNER JOIN SH_AssetInOutStockBillDetail o ON o.FromDetailID = d.ID
               INNER JOIN SH_AssetInOutStockBill ob ON ob.ID = o.BillID AND ISNULL(ob.IsDel, 0) = 0
               WHERE d.BillID = @BillID)
        SET @Used = 1
    RETURN @Used
END
GO

-- 单据状态变更：出库类变为已审核（2）时从库存扣出，退库（9501）审核时还回；冻结数重算
CREATE PROCEDURE SH_AssetInOutStockBill_SetStatus @BillID bigint, @NewStatus int
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int, @BusType varchar(20)
    SELECT @Old = CheckStatus, @BusType = BusType FROM SH_AssetInOutStockBill WHERE ID = @BillID
    IF @Old IS NULL OR @Old = @NewStatus RETURN 0
    UPDATE SH_AssetInOutStockBill SET CheckStatus = @NewStatus, UpdateDate = GETDATE() WHERE ID = @BillID
    IF @NewStatus = 2 AND (@BusType LIKE '92%' OR @BusType IN ('9301', '9401'))
        UPDATE mb SET Amount = mb.Amount - CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END,
            Balance = mb.Balance - d.TotalMoney, UpdateDate = GETDATE()
        FROM SH_MaterialBalance mb
        INNER JOIN SH_AssetInOutStockBillDetail d ON d.FromDetailID = mb.RKDetailId
        WHERE d.BillID = @BillID
    IF @NewStatus = 2 AND @BusType = '9501'
    BEGIN
        UPDATE mb SET Amount = mb.Amount + CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END,
            Balance = mb.Balance + d.TotalMoney, UpdateDate = GETDATE()
        FROM SH_MaterialBalance mb
        INNER JOIN SH_AssetInOutStockBillDetail od ON od.FromDetailID = mb.RKDetailId
        INNER JOIN SH_AssetInOutStockBillDetail d ON d.FromDetailID = od.ID
        WHERE d.BillID = @BillID
        UPDATE od SET BackAmount = od.BackAmount + CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END
        FROM SH_AssetInOutStockBillDetail od
        INNER JOIN SH_AssetInOutStockBillDetail d ON d.FromDetailID = od.ID
        WHERE d.BillID = @BillID
    END
    EXEC SH_AssetStock_RefreshFreeze @BillID
    RETURN 1
END
GO

-- 保存出入库单（各 Save 过程共用）：@Prefix 单号前缀，@DefaultBusType 未传业务类型时的类型，@IsOut 1 出库类（校验来源库存）
CREATE PROCEDURE SH_AssetInOutStockBill_SaveCore
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @Prefix varchar(20), @DefaultBusType varchar(20), @IsOut int = 0,
    @NewID bigint = 0 OUTPUT, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int, @n int, @bad nvarchar(200), @Used int
    SET @ErrMsg = ''
    IF COALESCE(@StoreHouseId, 0) <= 0
    BEGIN
        SET @ErrMsg = '请选择仓库!'
        RETURN -1
    END
    IF COALESCE(@ID, 0) > 0
    BEGIN
        SELECT @Old = CheckStatus FROM SH_AssetInOutStockBill WHERE ID = @ID AND ISNULL(IsDel, 0) = 0
        IF @Old IS NULL
        BEGIN
            SET @ErrMsg = '单据不存在!'
            RETURN -1
        END
        IF @Old NOT IN (0, 3)
        BEGIN
            SET @ErrMsg = '单据已提交审批，不能修改!'
            RETURN -2
        END
        EXEC SH_AssetInOutStockBill_InUsed @ID, @Used OUTPUT
        IF @Used = 1
        BEGIN
            SET @ErrMsg = '单据的资产已出库，不能修改!'
            RETURN -2
        END
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    CREATE TABLE #Line (RowNo int, MaterialID bigint, MaterialCode nvarchar(100), AssetClass int, NCCode nvarchar(100), AssetCode nvarchar(100),
        Brand nvarchar(200), Spec nvarchar(200), Model nvarchar(200), Unit nvarchar(50), Amount decimal(18,4), Price decimal(18,4),
        MinUnitAmount decimal(18,4), StockPrice decimal(18,4), UnitConvertRate decimal(18,4), TotalMoney decimal(18,4), Invoice nvarchar(200),
        Warranty nvarchar(50), WarrantyPeriod nvarchar(50), ProductionDate nvarchar(30), PicFileID bigint, FromDetailID bigint,
        Remark nvarchar(1000), UseTime nvarchar(50), HasUseTime nvarchar(50), BFReason nvarchar(1000), HandleType int, HandleMony decimal(18,4))
    INSERT INTO #Line (RowNo, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price, MinUnitAmount,
        StockPrice, UnitConvertRate, TotalMoney, Invoice, Warranty, WarrantyPeriod, ProductionDate, PicFileID, FromDetailID,
        Remark, UseTime, HasUseTime, BFReason, HandleType, HandleMony)
    SELECT RowNo,
        CAST(ISNULL(MAX(CASE WHEN Name = 'MaterialID' THEN Value END), '0') AS bigint),
        MAX(CASE WHEN Name = 'MaterialCode' THEN Value END),
        CAST(ISNULL(MAX(CASE WHEN Name = 'AssetClass' THEN Value END), '1') AS int),
        MAX(CASE WHEN Name = 'NCCode' THEN Value END),
        MAX(CASE WHEN Name = 'AssetCode' THEN Value END),
        MAX(CASE WHEN Name = 'Brand' THEN Value END),
        MAX(CASE WHEN Name = 'Spec' THEN Value END),
        MAX(CASE WHEN Name = 'Model' THEN Value END),
        MAX(CASE WHEN Name = 'Unit' THEN Value END),
        CAST(ISNULL(MAX(CASE WHEN Name = 'Amount' THEN Value END), '0') AS decimal(18,4)),
        CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
        CAST(ISNULL(MAX(CASE WHEN Name = 'MinUnitAmount' THEN Value END), '0') AS decimal(18,4)),
        CAST(ISNULL(MAX(CASE WHEN Name = 'StockPrice' THEN Value END), '0') AS decimal(18,4)),
        CAST(ISNULL(MAX(CASE WHEN Name = 'UnitConvertRate' THEN Value END), '1') AS decimal(18,4)),
        CAST(ISNULL(MAX(CASE WHEN Name = 'TotalMoney' THEN Value END), '0') AS decimal(18,4)),
        MAX(CASE WHEN Name = 'Invoice' THEN Value END),
        ISNULL(NULLIF(MAX(CASE WHEN Name = 'Warranty' THEN Value END), ''), '1900-01-01'),
        ISNULL(NULLIF(MAX(CASE WHEN Name = 'WarrantyPeriod' THEN Value END), ''), '1900-01-01'),
        ISNULL(NULLIF(MAX(CASE WHEN Name = 'ProductionDate' THEN Value END), ''), '1900-01-01'),
        CAST(ISNULL(MAX(CASE WHEN Name = 'PicFileID' THEN Value END), '0') AS bigint),
        CAST(ISNULL(MAX(CASE WHEN Name = 'FromDetailID' THEN Value END), '0') AS bigint),
        MAX(CASE WHEN Name = 'Remark' THEN Value END),
        MAX(CASE WHEN Name = 'UseTime' THEN Value END),
        MAX(CASE WHEN Name = 'HasUseTime' THEN Value END),
        MAX(CASE WHEN Name = 'BFReason' THEN Value END),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'HandleType' THEN Value END), ''), '0') AS int),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'HandleMony' THEN Value END), ''), '0') AS decimal(18,4))
    -- 保修、质保、生产日期未填的记 1900-01-01（SQL Server 的 datetime 收空串即此值，流程表单据此显示为空）
    FROM #XmlAttr GROUP BY RowNo
    -- 物料编码补物料ID
    UPDATE l SET MaterialID = m.ID FROM #Line l INNER JOIN SH_Material m ON m.MaterialCode = l.MaterialCode WHERE ISNULL(l.MaterialID, 0) = 0
    UPDATE #Line SET TotalMoney = CASE WHEN MinUnitAmount > 0 THEN MinUnitAmount ELSE Amount END * CASE WHEN StockPrice > 0 THEN StockPrice ELSE Price END
    WHERE ISNULL(TotalMoney, 0) = 0
    SELECT @n = COUNT(*) FROM #Line
    IF @n = 0
    BEGIN
        SET @ErrMsg = '请添加明细!'
        RETURN -1
    END
    SELECT TOP 1 @bad = ISNULL(MaterialCode, '') FROM #Line WHERE ISNULL(MaterialID, 0) = 0
    IF @bad IS NOT NULL
    BEGIN
        SET @ErrMsg = '物料不存在:' + @bad
        RETURN -1
    END
    SELECT TOP 1 @bad = ISNULL(l.MaterialCode, CONVERT(varchar(20), l.MaterialID)) FROM #Line l WHERE CASE WHEN l.MinUnitAmount > 0 THEN l.MinUnitAmount ELSE l.Amount END <= 0
    IF @bad IS NOT NULL
    BEGIN
        SET @ErrMsg = '数量必须大于0:' + @bad
        RETURN -1
    END
    IF @IsOut = 1
    BEGIN
        SELECT TOP 1 @bad = ISNULL(m.MaterialName, '') FROM #Line l
        LEFT JOIN SH_MaterialBalance mb ON mb.RKDetailId = l.FromDetailID AND mb.StoreHouseID = @StoreHouseId
        LEFT JOIN SH_Material m ON m.ID = l.MaterialID
        WHERE mb.ID IS NULL OR mb.Amount - mb.FreezeAmount
              + ISNULL((SELECT SUM(CASE WHEN o.MinUnitAmount > 0 THEN o.MinUnitAmount ELSE o.Amount END) FROM SH_AssetInOutStockBillDetail o
                        WHERE o.BillID = COALESCE(@ID, 0) AND o.FromDetailID = l.FromDetailID), 0)
              < CASE WHEN l.MinUnitAmount > 0 THEN l.MinUnitAmount ELSE l.Amount END
        IF @bad IS NOT NULL
        BEGIN
            SET @ErrMsg = '库存不足:' + @bad
            RETURN -4
        END
    END
    IF COALESCE(@BusType, '') = '' SET @BusType = @DefaultBusType
    CREATE TABLE #OldFrom (FromDetailID bigint)
    BEGIN TRAN
    IF COALESCE(@ID, 0) > 0
    BEGIN
        UPDATE SH_AssetInOutStockBill SET CompanyId = @CompanyId, HouseId = @HouseId, InOutStockDate = @InOutStockDate,
            IsContainFixedAsset = @IsContainFixedAsset, BusType = @BusType, StoreHouseId = @StoreHouseId, HouseType = @HouseType,
            StockManager = @StockManager, StockManagerUserID = @StockManagerUserID, StockManagerContact = @StockManagerContact,
            ApplyUserAccount = @ApplyUserAccount, ApplyUserName = @ApplyUserName, ApplyDeptId = @ApplyDeptId,
            InventoryPlanDetailId = @InventoryPlanDetailId, Remark = @Remark, UpdateUserID = @OperatorID, UpdateDate = GETDATE()
        WHERE ID = @ID
        DELETE FROM SH_MaterialBalance WHERE RKDetailId IN (SELECT ID FROM SH_AssetInOutStockBillDetail WHERE BillID = @ID)
        -- 原明细所出的库存：删明细前先记下，保存后重算冻结数
        INSERT INTO #OldFrom (FromDetailID) SELECT FromDetailID FROM SH_AssetInOutStockBillDetail WHERE BillID = @ID AND FromDetailID > 0
        DELETE FROM SH_AssetInOutStockBillDetail WHERE BillID = @ID
    END
    ELSE
    BEGIN
        IF COALESCE(@BillNo, '') = ''
            EXEC SH_NewBillNo @Prefix, @BillNo OUTPUT
        INSERT INTO SH_AssetInOutStockBill (BillNo, BusType, CheckStatus, CompanyId, HouseId, InOutStockDate, IsContainFixedAsset, StoreHouseId,
            HouseType, StockManager, StockManagerUserID, StockManagerContact, ApplyUserAccount, ApplyUserName, ApplyDeptId, InventoryPlanDetailId,
            Remark, SubmitDate, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
        VALUES (@BillNo, @BusType, 0, @CompanyId, @HouseId, @InOutStockDate, @IsContainFixedAsset, @StoreHouseId,
            @HouseType, @StockManager, @StockManagerUserID, @StockManagerContact, @ApplyUserAccount, @ApplyUserName, @ApplyDeptId, @InventoryPlanDetailId,
            @Remark, GETDATE(), @OperatorID, GETDATE(), @OperatorID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    INSERT INTO SH_AssetInOutStockBillDetail (BillID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price,
        MinUnitAmount, StockPrice, UnitConvertRate, TotalMoney, Invoice, Warranty, WarrantyPeriod, ProductionDate, PicFileID, FromDetailID,
        Remark, UseTime, HasUseTime, BFReason, HandleType, HandleMony)
    SELECT @ID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price,
        MinUnitAmount, StockPrice, UnitConvertRate, TotalMoney, Invoice, Warranty, WarrantyPeriod, ProductionDate, PicFileID, FromDetailID,
        Remark, UseTime, HasUseTime, BFReason, HandleType, HandleMony
    FROM #Line ORDER BY RowNo
    UPDATE SH_AssetInOutStockBill SET CheckStatus = 0 WHERE ID = @ID
    EXEC SH_AssetInOutStockBill_PostIn @ID
    IF COALESCE(@CheckStatus, 0) <> 0
        EXEC SH_AssetInOutStockBill_SetStatus @ID, @CheckStatus
    ELSE
        EXEC SH_AssetStock_RefreshFreeze @ID
    UPDATE SH_MaterialBalance SET FreezeAmount = ISNULL((SELECT SUM(CASE WHEN x.MinUnitAmount > 0 THEN x.MinUnitAmount ELSE x.Amount END)
            FROM SH_AssetInOutStockBillDetail x INNER JOIN SH_AssetInOutStockBill xb ON xb.ID = x.BillID
            WHERE x.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(xb.IsDel, 0) = 0 AND xb.CheckStatus IN (0, 1, 3)
              AND (xb.BusType LIKE '92%' OR xb.BusType IN ('9301', '9401'))), 0)
            + ISNULL((SELECT SUM(CASE WHEN c.MinUnitAmount > 0 THEN c.MinUnitAmount ELSE c.Amount END)
            FROM SH_AssetCrossGroupBillDetail c INNER JOIN SH_AssetCrossGroupStockBill cb ON cb.ID = c.BillID
            WHERE c.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(cb.IsDel, 0) = 0 AND cb.CheckStatus IN (0, 1, 3)), 0)
    WHERE RKDetailId IN (SELECT FromDetailID FROM #OldFrom)
    COMMIT
    DROP TABLE #OldFrom
    DROP TABLE #Line
    DROP TABLE #XmlAttr
    SET @NewID = @ID
    RETURN 1
END
GO

-- 购置入库单
CREATE PROCEDURE SH_AssetInOutStockBill_SaveBuyIn
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'GZRK', @DefaultBusType = '9101', @IsOut = 0, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    RETURN @rc
END
GO

-- 非购置入库单
CREATE PROCEDURE SH_AssetInOutStockBill_SaveUnBuyIn
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'FGZRK', @DefaultBusType = '9102', @IsOut = 0, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    RETURN @rc
END
GO

-- 领用出库单（业务类型 92xx 由页面传；关联工单号 RepairNo 记在单据上）
CREATE PROCEDURE SH_AssetInOutStockBill_SaveOut
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'LYCK', @DefaultBusType = '9201', @IsOut = 1, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    IF @rc > 0
        UPDATE SH_AssetInOutStockBill SET RepairNo = @RepairNo WHERE ID = @NewID
    RETURN @rc
END
GO

-- 调拨单（调拨出库）：调入公司、项目、仓库记在单据上（审批通过后调入该仓库）
CREATE PROCEDURE SH_AssetInOutStockBill_SaveMove
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'DB', @DefaultBusType = '9301', @IsOut = 1, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    IF @rc > 0
        UPDATE SH_AssetInOutStockBill SET InCompanyId = @InCompanyId, InCompanyName = @InCompanyName, InHouseId = @InHouseId, InStoreHouseId = @InStoreHouseId
        WHERE ID = @NewID
    RETURN @rc
END
GO

-- 报废单
CREATE PROCEDURE SH_AssetInOutStockBill_SaveScrap
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'BF', @DefaultBusType = '9401', @IsOut = 1, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    RETURN @rc
END
GO

-- 报废处置单（处置已报废的资产，不动库存）
CREATE PROCEDURE SH_AssetInOutStockBill_SaveScrapDisposal
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'BFCZ', @DefaultBusType = '9402', @IsOut = 0, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    RETURN @rc
END
GO

-- 退库单（退回领用出库的资产；明细 FromDetailID 为出库明细）
CREATE PROCEDURE SH_AssetInOutStockBill_SaveBack
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = @ID, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'TK', @DefaultBusType = '9501', @IsOut = 0, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    RETURN @rc
END
GO

-- 出入库单列表（每行一张单据）：@BusType 业务类型（逗号分隔），@BillNo、@MaterialName 模糊，@CheckStatus，
-- @StoreHouseId，@HouseId，@BeginDate / @EndDate（出入库日期）；@Condition 追加条件（b 单据，d 明细）
CREATE PROCEDURE SH_AssetInOutStockBill_QueryList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @ViewRight varchar(20) = NULL, @BusType varchar(500) = NULL,
    @BillNo nvarchar(100) = NULL, @MaterialName nvarchar(200) = NULL, @CheckStatus varchar(20) = NULL, @StoreHouseId varchar(20) = NULL,
    @HouseId varchar(50) = NULL, @BeginDate varchar(30) = NULL, @EndDate varchar(30) = NULL, @Condition nvarchar(max) = NULL,
    @OrderBy nvarchar(500) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetInOutStockBill b
        WHERE ISNULL(b.IsDel, 0) = 0
          AND (COALESCE(@BusType, '''') = '''' OR CHARINDEX('','' + b.BusType + '','', '','' + @BusType + '','') > 0)
          AND (COALESCE(@BillNo, '''') = '''' OR b.BillNo LIKE ''%'' + @BillNo + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR EXISTS (SELECT 1 FROM SH_AssetInOutStockBillDetail d INNER JOIN SH_Material m ON m.ID = d.MaterialID
               WHERE d.BillID = b.ID AND (m.MaterialName LIKE ''%'' + @MaterialName + ''%'' OR m.MaterialCode LIKE ''%'' + @MaterialName + ''%'')))
          AND (COALESCE(@CheckStatus, '''') = '''' OR CONVERT(varchar(20), b.CheckStatus) = @CheckStatus)
          AND (COALESCE(@StoreHouseId, '''') = '''' OR CONVERT(varchar(20), b.StoreHouseId) = @StoreHouseId)
          AND (COALESCE(@HouseId, '''') = '''' OR b.HouseId = @HouseId)
          AND (COALESCE(@BeginDate, '''') = '''' OR b.InOutStockDate >= @BeginDate)
          AND (COALESCE(@EndDate, '''') = '''' OR b.InOutStockDate <= @EndDate + '' 23:59:59'') ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @BusType varchar(500), @BillNo nvarchar(100), @MaterialName nvarchar(200), @CheckStatus varchar(20), @StoreHouseId varchar(20), @HouseId varchar(50), @BeginDate varchar(30), @EndDate varchar(30)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N'b.ID DESC') + N') AS RowNum, b.*'
        + @from + N') t WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BusType, @BillNo, @MaterialName, @CheckStatus, @StoreHouseId, @HouseId, @BeginDate, @EndDate
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BusType, @BillNo, @MaterialName, @CheckStatus, @StoreHouseId, @HouseId, @BeginDate, @EndDate, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_GetByID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetInOutStockBill WHERE ID = @BillID
END
GO

-- 调拨单信息（含调出、调入仓库）
CREATE PROCEDURE SH_AssetInOutStockBill_GetBillInfo @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetInOutStockBill WHERE ID = @BillID
END
GO

CREATE PROCEDURE SH_AssetInOutStockBillDetail_GetByBillID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetInOutStockBillDetail WHERE BillID = @BillID ORDER BY ID
END
GO

-- 明细及其图片附件的文件名、地址（PicFileID 对应 System_File.FileID 的第一个文件）
CREATE PROCEDURE SH_AssetInOutStockBillDetail_GetWithFile @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    -- 流程表单（StoreHouseBPMHandler）按 单位 / 数量 / 单价 读购置单位的数量及单价
    SELECT d.*, f.FileName, f.URL, d.UnitName AS 单位, d.Amount AS 数量, d.Price AS 单价
    FROM SH_V_AssetInOutStockBillDetail d
    OUTER APPLY (SELECT TOP 1 x.FileName, x.URL FROM System_File x WHERE x.FileID = d.PicFileID AND d.PicFileID > 0 ORDER BY x.ID) f
    WHERE d.BillID = @BillID ORDER BY d.ID
END
GO

-- 删除（作废）未提交或被退回的单据：@Types 该删除可删的业务类型；返回未删的单据及原因
CREATE PROCEDURE SH_AssetInOutStockBill_DeleteCore @IDS nvarchar(max), @UserID bigint, @Types varchar(500)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List nvarchar(max)
    SET @List = ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ','
    CREATE TABLE #Refused (ID bigint, BillNo nvarchar(100), Reason nvarchar(200))
    INSERT INTO #Refused (ID, BillNo, Reason)
    SELECT b.ID, b.BillNo, CASE WHEN CHARINDEX(',' + b.BusType + ',', ',' + @Types + ',') = 0 THEN '单据类型不符，不能在此删除'
                                WHEN b.CheckStatus NOT IN (0, 3) THEN '单据已提交审批或已审核，不能删除'
                                ELSE '单据的资产已出库，不能删除' END
    FROM SH_AssetInOutStockBill b
    WHERE CHARINDEX(',' + CAST(b.ID AS varchar(20)) + ',', @List) > 0 AND ISNULL(b.IsDel, 0) = 0
      AND (b.CheckStatus NOT IN (0, 3) OR CHARINDEX(',' + b.BusType + ',', ',' + @Types + ',') = 0
           OR EXISTS (SELECT 1 FROM SH_AssetInOutStockBillDetail d INNER JOIN SH_AssetInOutStockBillDetail o ON o.FromDetailID = d.ID
                      INNER JOIN SH_AssetInOutStockBill ob ON ob.ID = o.BillID AND ISNULL(ob.IsDel, 0) = 0 AND ob.ID <> b.ID
                      WHERE d.BillID = b.ID AND (b.BusType LIKE '91%' OR b.BusType = '9302')))
    CREATE TABLE #Del (ID bigint)
    INSERT INTO #Del (ID) SELECT ID FROM SH_AssetInOutStockBill
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND ISNULL(IsDel, 0) = 0 AND ID NOT IN (SELECT ID FROM #Refused)
    UPDATE SH_AssetInOutStockBill SET IsDel = 1, UpdateUserID = @UserID, UpdateDate = GETDATE() WHERE ID IN (SELECT ID FROM #Del)
    DELETE FROM SH_MaterialBalance WHERE RKDetailId IN (SELECT d.ID FROM SH_AssetInOutStockBillDetail d WHERE d.BillID IN (SELECT ID FROM #Del))
    UPDATE SH_MaterialBalance SET FreezeAmount = ISNULL((SELECT SUM(CASE WHEN x.MinUnitAmount > 0 THEN x.MinUnitAmount ELSE x.Amount END)
            FROM SH_AssetInOutStockBillDetail x INNER JOIN SH_AssetInOutStockBill xb ON xb.ID = x.BillID
            WHERE x.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(xb.IsDel, 0) = 0 AND xb.CheckStatus IN (0, 1, 3)
              AND (xb.BusType LIKE '92%' OR xb.BusType IN ('9301', '9401'))), 0)
            + ISNULL((SELECT SUM(CASE WHEN c.MinUnitAmount > 0 THEN c.MinUnitAmount ELSE c.Amount END)
            FROM SH_AssetCrossGroupBillDetail c INNER JOIN SH_AssetCrossGroupStockBill cb ON cb.ID = c.BillID
            WHERE c.FromDetailID = SH_MaterialBalance.RKDetailId AND ISNULL(cb.IsDel, 0) = 0 AND cb.CheckStatus IN (0, 1, 3)), 0)
    WHERE RKDetailId IN (SELECT d.FromDetailID FROM SH_AssetInOutStockBillDetail d WHERE d.BillID IN (SELECT ID FROM #Del))
    DROP TABLE #Del
    SELECT ID, BillNo, Reason FROM #Refused
    DROP TABLE #Refused
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_DeleteBuyIn @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    EXEC SH_AssetInOutStockBill_DeleteCore @IDS, @UserID, '9101'
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_DeleteUnBuyIn @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    EXEC SH_AssetInOutStockBill_DeleteCore @IDS, @UserID, '9102,9103,9104,9105,9106,9302'
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_DeleteOut @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    EXEC SH_AssetInOutStockBill_DeleteCore @IDS, @UserID, '9201,9202,9203,9204,9205,9206,9207,9208,9209,9210,9211,9301,9401'
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_DeleteBack @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    EXEC SH_AssetInOutStockBill_DeleteCore @IDS, @UserID, '9402,9501'
END
GO

-- 退库单审核（1 通过 -> 已审核 2，库存还回；4 拒绝）
CREATE PROCEDURE SH_AssetInOutStockBill_BackCheck @BillID bigint, @CheckStatus int, @UserID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int, @New int
    SET @ErrMsg = ''
    SELECT @Old = CheckStatus FROM SH_AssetInOutStockBill WHERE ID = @BillID AND ISNULL(IsDel, 0) = 0
    IF @Old IS NULL
    BEGIN
        SET @ErrMsg = '单据不存在!'
        RETURN -1
    END
    IF @Old IN (2, 4)
    BEGIN
        SET @ErrMsg = '单据已审核，不能重复审核!'
        RETURN -2
    END
    SET @New = CASE WHEN @CheckStatus = 1 THEN 2 ELSE @CheckStatus END
    EXEC SH_AssetInOutStockBill_SetStatus @BillID, @New
    UPDATE SH_AssetInOutStockBill SET UpdateUserID = @UserID WHERE ID = @BillID
    RETURN 1
END
GO

-- 流程回写：按流程实例号（@BPMIncident 或 @LanLingBPMIncident）及业务类型（@BusTypes）改单据状态
CREATE PROCEDURE SH_AssetInOutStockBill_OutCheck
    @CheckStatus int, @BPMIncident nvarchar(100) = NULL, @LanLingBPMIncident nvarchar(100) = NULL, @BusTypes nvarchar(500) = NULL,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint
    SET @ErrMsg = ''
    SELECT TOP 1 @ID = ID FROM SH_AssetInOutStockBill
    WHERE ISNULL(IsDel, 0) = 0
      AND ((COALESCE(@BPMIncident, '') <> '' AND BPMIncident = @BPMIncident) OR (COALESCE(@LanLingBPMIncident, '') <> '' AND LanLingBPMIncident = @LanLingBPMIncident))
      AND (COALESCE(@BusTypes, '') = '' OR CHARINDEX(',' + BusType + ',', ',' + @BusTypes + ',') > 0)
    IF @ID IS NULL
    BEGIN
        SET @ErrMsg = '未找到流程对应的单据!'
        RETURN -1
    END
    EXEC SH_AssetInOutStockBill_SetStatus @ID, @CheckStatus
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_ScrapDisposalCheck
    @CheckStatus int, @BPMIncident nvarchar(100) = NULL, @LanLingBPMIncident nvarchar(100) = NULL, @BusTypes nvarchar(500) = NULL,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int
    EXEC @rc = SH_AssetInOutStockBill_OutCheck @CheckStatus = @CheckStatus, @BPMIncident = @BPMIncident, @LanLingBPMIncident = @LanLingBPMIncident,
        @BusTypes = '9402', @ErrMsg = @ErrMsg OUTPUT
    RETURN @rc
END
GO

-- 发起调拨入库审批：调拨单提交审批（1）
CREATE PROCEDURE SH_AssetInOutStockBill_AllotInApproval @BillID bigint, @UserID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int
    SET @ErrMsg = ''
    SELECT @Old = CheckStatus FROM SH_AssetInOutStockBill WHERE ID = @BillID AND ISNULL(IsDel, 0) = 0
    IF @Old IS NULL
    BEGIN
        SET @ErrMsg = '单据不存在!'
        RETURN -1
    END
    IF @Old NOT IN (0, 3)
    BEGIN
        SET @ErrMsg = '单据已提交审批!'
        RETURN -2
    END
    EXEC SH_AssetInOutStockBill_SetStatus @BillID, 1
    UPDATE SH_AssetInOutStockBill SET UpdateUserID = @UserID, SubmitDate = GETDATE() WHERE ID = @BillID
    RETURN 1
END
GO

-- 提交审批前的检查（入库单按合约拆分：本程序的单据一单一合约，无需拆分）；单据有明细返回 1
CREATE PROCEDURE SH_AssetInOutStockBill_SplitUnBuyRK @BillID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF NOT EXISTS (SELECT 1 FROM SH_AssetInOutStockBillDetail WHERE BillID = @BillID)
    BEGIN
        SET @ErrMsg = '单据没有明细!'
        RETURN -1
    END
    RETURN 1
END
GO

-- 盘盈处理：更新盘盈入库单的说明及状态
CREATE PROCEDURE SH_AssetInOutStockBill_UpdateInventoryProfit
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int
    SET @ErrMsg = ''
    SELECT @Old = CheckStatus FROM SH_AssetInOutStockBill WHERE ID = @ID AND ISNULL(IsDel, 0) = 0
    IF @Old IS NULL
    BEGIN
        SET @ErrMsg = '单据不存在!'
        RETURN -1
    END
    IF @Old NOT IN (0, 3)
    BEGIN
        SET @ErrMsg = '单据已提交审批，不能修改!'
        RETURN -2
    END
    UPDATE SH_AssetInOutStockBill SET Remark = @Remark, InOutStockDate = COALESCE(@InOutStockDate, InOutStockDate),
        IsContainFixedAsset = @IsContainFixedAsset, UpdateUserID = @OperatorID, UpdateDate = GETDATE()
    WHERE ID = @ID
    IF COALESCE(@CheckStatus, 0) <> 0
        EXEC SH_AssetInOutStockBill_SetStatus @ID, @CheckStatus
    RETURN 1
END
GO

-- 盘盈生成入库单 / 盘亏生成出库单（盘点结束时）：@NewBillNo 返回生成的单号
CREATE PROCEDURE SH_AssetInOutStockBill_AddIn
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @NewBillNo nvarchar(100) = NULL OUTPUT, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = 0, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'PYRK', @DefaultBusType = '9102', @IsOut = 0, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    SELECT @NewBillNo = BillNo FROM SH_AssetInOutStockBill WHERE ID = @NewID
    RETURN @rc
END
GO

CREATE PROCEDURE SH_AssetInOutStockBill_AddOut
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @CheckStatus int = 0,
    @CompanyId nvarchar(50) = NULL, @HouseId nvarchar(50) = NULL, @InOutStockDate nvarchar(30) = NULL, @IsContainFixedAsset int = 0,
    @BusType varchar(20) = NULL, @StoreHouseId bigint = 0, @HouseType int = 0, @StockManager nvarchar(100) = NULL,
    @StockManagerUserID nvarchar(50) = NULL, @StockManagerContact nvarchar(100) = NULL, @ApplyUserAccount nvarchar(100) = NULL,
    @ApplyUserName nvarchar(100) = NULL, @ApplyDeptId nvarchar(50) = NULL, @InventoryPlanDetailId bigint = 0,
    @InCompanyId nvarchar(50) = NULL, @InCompanyName nvarchar(200) = NULL, @InHouseId bigint = 0, @InStoreHouseId bigint = 0, @RepairNo nvarchar(100) = NULL,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @NewBillNo nvarchar(100) = NULL OUTPUT, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int, @NewID bigint
    EXEC @rc = SH_AssetInOutStockBill_SaveCore @ID = 0, @Remark = @Remark, @BillNo = @BillNo, @CheckStatus = @CheckStatus, @CompanyId = @CompanyId,
        @HouseId = @HouseId, @InOutStockDate = @InOutStockDate, @IsContainFixedAsset = @IsContainFixedAsset, @BusType = @BusType,
        @StoreHouseId = @StoreHouseId, @HouseType = @HouseType, @StockManager = @StockManager, @StockManagerUserID = @StockManagerUserID,
        @StockManagerContact = @StockManagerContact, @ApplyUserAccount = @ApplyUserAccount, @ApplyUserName = @ApplyUserName,
        @ApplyDeptId = @ApplyDeptId, @InventoryPlanDetailId = @InventoryPlanDetailId, @DetailXml = @DetailXml, @OperatorID = @OperatorID,
        @Prefix = 'PKCK', @DefaultBusType = '9209', @IsOut = 1, @NewID = @NewID OUTPUT, @ErrMsg = @ErrMsg OUTPUT
    SELECT @NewBillNo = BillNo FROM SH_AssetInOutStockBill WHERE ID = @NewID
    RETURN @rc
END
GO

-- 按流程实例查调拨单：调出 / 调入城市
CREATE PROCEDURE SH_AssetInOutStockBill_GetCrossAreaTransfer @BPMIncident nvarchar(100) = NULL, @LanLingBPMIncident nvarchar(100) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 b.ID, CAST(ISNULL(NULLIF(b.HouseId, ''), '0') AS bigint) AS OutHouseId, CASE WHEN b.InHouseId > 0 THEN b.InHouseId ELSE CAST(ISNULL(NULLIF(b.HouseId, ''), '0') AS bigint) END AS InHouseId
    FROM SH_AssetInOutStockBill b
    WHERE b.BusType IN ('9301', '9302')
      AND ((COALESCE(@BPMIncident, '') <> '' AND b.BPMIncident = @BPMIncident) OR (COALESCE(@LanLingBPMIncident, '') <> '' AND b.LanLingBPMIncident = @LanLingBPMIncident))
END
GO

-- 跨分区调拨：在调入分区按调拨单生成调拨入库单（9302，待审核 0：调入方在非购置入库列表发起调拨入库审批），记库存
CREATE PROCEDURE SH_AssetInOutStockBill_CreateCrossAreaUnBuyRK
    @FromBillID bigint, @InHouseId int, @OutHouseId int, @BillNo nvarchar(100), @DetailXml nvarchar(max) = NULL, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint
    SET @ErrMsg = ''
    IF EXISTS (SELECT 1 FROM SH_AssetInOutStockBill WHERE FromBillID = @FromBillID AND BusType = '9302' AND ISNULL(IsDel, 0) = 0)
        RETURN 1
    INSERT INTO SH_AssetInOutStockBill (BillNo, BusType, CheckStatus, CompanyId, HouseId, InOutStockDate, StoreHouseId, FromBillID, FromBillNo,
        ApplyUserAccount, ApplyUserName, ApplyDeptId, Remark, CreateUserID, UpdateUserID)
    SELECT @BillNo + '-RK', '9302', 0, b.InCompanyId, CONVERT(varchar(50), @InHouseId), CONVERT(varchar(10), GETDATE(), 120), b.InStoreHouseId, b.ID, b.BillNo,
        b.ApplyUserAccount, b.ApplyUserName, b.ApplyDeptId, b.Remark, b.CreateUserID, b.CreateUserID
    FROM SH_AssetInOutStockBill b WHERE b.ID = @FromBillID
    SET @ID = SCOPE_IDENTITY()
    IF @ID IS NULL
    BEGIN
        SET @ErrMsg = '调拨单不存在!'
        RETURN -1
    END
    INSERT INTO SH_AssetInOutStockBillDetail (BillID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price,
        MinUnitAmount, StockPrice, UnitConvertRate, TotalMoney, Invoice, Warranty, WarrantyPeriod, ProductionDate, PicFileID, FromDetailID)
    SELECT @ID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price,
        MinUnitAmount, StockPrice, UnitConvertRate, TotalMoney, Invoice, Warranty, WarrantyPeriod, ProductionDate, PicFileID, ID
    FROM SH_AssetInOutStockBillDetail WHERE BillID = @FromBillID
    EXEC SH_AssetInOutStockBill_PostIn @ID
    UPDATE SH_AssetInOutStockBill SET CrossAreaRelationSuccess = 1 WHERE ID = @FromBillID
    RETURN 1
END
GO

-- ===================================================================================== 库存、资产

-- 库存行（每条入库明细一条）及其入库单、物料、仓库、最近一次已审核的出库信息；AssetStatusValue 1 在库，2 已领用，3 已报废
CREATE VIEW SH_V_AssetStock AS
SELECT mb.ID, mb.RKDetailId, mb.StoreHouseID, mb.MaterialID, mb.Amount, mb.FreezeAmount, mb.Amount - mb.FreezeAmount AS StockAbleAmount,
       mb.Amount AS RemainAmount, mb.Balance, mb.Price, mb.Amount * mb.Price AS TotalPrice, mb.AssetCode AS AssetCodeFromMB,
       ISNULL(ad.AssetCode, mb.AssetCode) AS AssetCode, ISNULL(sa.NCCode, ad.NCCode) AS NCCode, ad.AssetClass, ad.Brand, ad.Spec, ad.Model,
       ad.StockPrice, ad.Warranty, ad.WarrantyPeriod, ad.ProductionDate, ad.Supplier, ad.Invoice AS IBInvoice, ad.PicFileID AS FILEID,
       ib.ID AS InBillID, ib.BillNo, ib.BusType AS InBusType, ib.InOutStockDate, ib.SubmitDate AS ApplyDate, ib.HouseId AS IBInHouseId, ib.Invoice AS InvoiceTitle,
       m.MaterialCode, m.MaterialName, m.MaterialType, mc.ClassName, mc.ClassName AS MaterialClassName,
       ISNULL(u.ParamValueName, ad.Unit) AS MinUnitName, ISNULL(u.ParamValueName, ad.Unit) AS UnitName,
       s.StoreHouseName, s.HouseId, s.DepartmentID, dp.DepartmentName, ch.HouseName AS ResName,
       ob.ApplyUserName AS OBApplyUserName, ob.InOutStockDate AS OBInOutStockDate, ob.DeptName AS ApplyDeptName, ob.UsePlace AS ODUsePlace,
       ISNULL(sa.UsePlace, ob.UsePlace) AS UsePlace,
       CASE WHEN mb.Amount > 0 THEN 1 WHEN ob.BusType = '9401' THEN 3 ELSE 2 END AS AssetStatusValue,
       CASE WHEN mb.Amount > 0 THEN '在库' WHEN ob.BusType = '9401' THEN '已报废' ELSE '已领用' END AS AssetStatusName
FROM SH_MaterialBalance mb
LEFT JOIN SH_AssetInOutStockBillDetail ad ON ad.ID = mb.RKDetailId
LEFT JOIN SH_AssetInOutStockBill ib ON ib.ID = ad.BillID
LEFT JOIN SH_Assets sa ON sa.RKDetailId = mb.RKDetailId
LEFT JOIN SH_Material m ON m.ID = mb.MaterialID
LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = ad.Unit
LEFT JOIN SH_StoreHouse s ON s.ID = mb.StoreHouseID
LEFT JOIN System_Department dp ON dp.DepartmentID = s.DepartmentID
LEFT JOIN CRM_HouseInfo ch ON ch.ID = s.HouseId
OUTER APPLY (SELECT TOP 1 x.ApplyUserName, x.InOutStockDate, x.DeptName, x.UsePlace, x.BusType
             FROM SH_V_AssetInOutStockBill x INNER JOIN SH_AssetInOutStockBillDetail xd ON xd.BillID = x.ID
             WHERE xd.FromDetailID = mb.RKDetailId AND x.CheckStatus = 2 AND ISNULL(x.IsDel, 0) = 0 AND (x.BusType LIKE '92%' OR x.BusType IN ('9301', '9401'))
             ORDER BY x.ID DESC) ob
GO

-- 库存查询（结存数量大于 0 的行）：@StoreHouseID，@MaterialCode / @MaterialName 模糊，@AssetCode；@Condition 追加条件（t 库存行）
CREATE PROCEDURE SH_AssetStock_QueryList
    @pageNo int = 0, @pageSize int = 20, @SearchUserID bigint = 0, @StoreHouseID varchar(20) = NULL, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @AssetCode nvarchar(100) = NULL, @Condition nvarchar(max) = NULL, @OrderBy nvarchar(500) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetStock t WHERE t.Amount > 0
          AND (COALESCE(@StoreHouseID, '''') = '''' OR CONVERT(varchar(20), t.StoreHouseID) = @StoreHouseID)
          AND (COALESCE(@MaterialCode, '''') = '''' OR t.MaterialCode LIKE ''%'' + @MaterialCode + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR t.MaterialName LIKE ''%'' + @MaterialName + ''%'')
          AND (COALESCE(@AssetCode, '''') = '''' OR t.AssetCode LIKE ''%'' + @AssetCode + ''%'') ' + COALESCE(@Condition, N'')
    SET @params = N'@pageNo int, @pageSize int, @StoreHouseID varchar(20), @MaterialCode nvarchar(100), @MaterialName nvarchar(200), @AssetCode nvarchar(100)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N't.StoreHouseID, t.MaterialCode, t.RKDetailId') + N') AS RowNum, t.*'
        + @from + N') r WHERE RowNum > @pageNo * @pageSize AND RowNum <= (@pageNo + 1) * @pageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @StoreHouseID, @MaterialCode, @MaterialName, @AssetCode
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @StoreHouseID, @MaterialCode, @MaterialName, @AssetCode, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

-- 资产台账（所有入库的资产，含已领用、已报废）：@AssetStatus 1/2/3
CREATE PROCEDURE SH_Assets_QueryList
    @pageNo int = 0, @pageSize int = 20, @SearchUserID bigint = 0, @StoreHouseID varchar(20) = NULL, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @AssetCode nvarchar(100) = NULL, @AssetStatus varchar(10) = NULL, @Condition nvarchar(max) = NULL,
    @OrderBy nvarchar(500) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetStock t WHERE t.RKDetailId > 0
          AND (COALESCE(@StoreHouseID, '''') = '''' OR CONVERT(varchar(20), t.StoreHouseID) = @StoreHouseID)
          AND (COALESCE(@MaterialCode, '''') = '''' OR t.MaterialCode LIKE ''%'' + @MaterialCode + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR t.MaterialName LIKE ''%'' + @MaterialName + ''%'')
          AND (COALESCE(@AssetCode, '''') = '''' OR t.AssetCode LIKE ''%'' + @AssetCode + ''%'')
          AND (COALESCE(@AssetStatus, '''') = '''' OR CONVERT(varchar(10), t.AssetStatusValue) = @AssetStatus) ' + COALESCE(@Condition, N'')
    SET @params = N'@pageNo int, @pageSize int, @StoreHouseID varchar(20), @MaterialCode nvarchar(100), @MaterialName nvarchar(200), @AssetCode nvarchar(100), @AssetStatus varchar(10)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N't.RKDetailId DESC') + N') AS RowNum, t.*'
        + @from + N') r WHERE RowNum > @pageNo * @pageSize AND RowNum <= (@pageNo + 1) * @pageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @StoreHouseID, @MaterialCode, @MaterialName, @AssetCode, @AssetStatus
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @StoreHouseID, @MaterialCode, @MaterialName, @AssetCode, @AssetStatus, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

-- 仓库内可出库的物资（结存减冻结大于 0）：选择物资出库
CREATE PROCEDURE SH_AssetStock_QueryMaterial
    @pageNo int = 0, @pageSize int = 20, @SearchUserID bigint = 0, @StoreHouseID varchar(20) = NULL, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetStock t WHERE t.StockAbleAmount > 0
          AND (COALESCE(@StoreHouseID, '''') = '''' OR CONVERT(varchar(20), t.StoreHouseID) = @StoreHouseID)
          AND (COALESCE(@MaterialCode, '''') = '''' OR t.MaterialCode LIKE ''%'' + @MaterialCode + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR t.MaterialName LIKE ''%'' + @MaterialName + ''%'') ' + COALESCE(@Condition, N'')
    SET @params = N'@pageNo int, @pageSize int, @StoreHouseID varchar(20), @MaterialCode nvarchar(100), @MaterialName nvarchar(200)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.MaterialCode, t.RKDetailId) AS RowNum, t.*, t.StockAbleAmount AS rows' + @from
        + N') r WHERE RowNum > @pageNo * @pageSize AND RowNum <= (@pageNo + 1) * @pageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @StoreHouseID, @MaterialCode, @MaterialName
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @StoreHouseID, @MaterialCode, @MaterialName, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

-- 同上，按入库批次（每条入库明细一行）
CREATE PROCEDURE SH_AssetStock_QueryMaterialByBatch
    @pageNo int = 0, @pageSize int = 20, @SearchUserID bigint = 0, @StoreHouseID varchar(20) = NULL, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    EXEC SH_AssetStock_QueryMaterial @pageNo = @pageNo, @pageSize = @pageSize, @SearchUserID = @SearchUserID, @StoreHouseID = @StoreHouseID,
        @MaterialCode = @MaterialCode, @MaterialName = @MaterialName, @Condition = @Condition
END
GO

-- 已领用（已审核的领用出库）且未退完的资产，供退库选择：DetailID 为出库明细
CREATE PROCEDURE SH_AssetInOutStockBillDetail_QueryUseAsset
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @StoreHouseId varchar(20) = NULL, @MaterialName nvarchar(200) = NULL,
    @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetInOutStockBill b INNER JOIN SH_V_AssetInOutStockBillDetail d ON d.BillID = b.ID
        WHERE ISNULL(b.IsDel, 0) = 0 AND b.CheckStatus = 2 AND b.BusType LIKE ''92%'' AND d.BuyUnInStockAmount > 0
          AND (COALESCE(@StoreHouseId, '''') = '''' OR CONVERT(varchar(20), b.StoreHouseId) = @StoreHouseId)
          AND (COALESCE(@MaterialName, '''') = '''' OR d.MaterialName LIKE ''%'' + @MaterialName + ''%'') ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @StoreHouseId varchar(20), @MaterialName nvarchar(200)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY b.ID DESC, d.ID) AS RowNum, b.ID, b.BillNo, b.BusType, b.ApplyUserName, b.DeptName,
        b.HouseId, b.HouseName, b.StoreHouseId, b.StoreHouseName, b.InOutStockDate, d.DetailID, d.MaterialID, d.MaterialCode, d.MaterialName,
        d.MaterialClassName, d.AssetCode, d.Brand, d.Spec, d.Model, d.BuyUnInStockAmount' + @from
        + N') r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @StoreHouseId, @MaterialName
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @StoreHouseId, @MaterialName, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

-- 按出库明细ID（逗号分隔）取出库资产（退库明细的来源）
CREATE PROCEDURE SH_AssetInOutStockBillDetail_GetOutAsset @DetailIDs nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.ID, d.BillID, d.MaterialID, d.MaterialCode, d.MaterialName, d.MaterialClassName, d.AssetClass, d.AssetClassName, d.NCCode, d.AssetCode,
        d.Brand, d.Spec, d.Model, d.Unit, d.MinUnitName, d.Amount, d.Price, d.MinUnitAmount, d.StockPrice, d.UnitConvertRate, d.TotalMoney, d.Invoice,
        d.Warranty, d.WarrantyPeriod, d.ProductionDate, d.PicFileID, d.UsePlace, d.Remark, d.RKDate, d.BuyUnInStockAmount, d.BillNo, d.BusType,
        d.HouseId, d.StoreHouseId, d.StoreHouseName, b.HouseName, b.ApplyUserName, b.DeptName, b.CompanyId, d.RepairNo,
        d.ID AS FromDetailID, d.BackAmount, 0 AS CompensationAmount
    FROM SH_V_AssetInOutStockBillDetail d INNER JOIN SH_V_AssetInOutStockBill b ON b.ID = d.BillID
    WHERE CHARINDEX(',' + CAST(d.ID AS varchar(20)) + ',', ',' + REPLACE(COALESCE(@DetailIDs, ''), ' ', '') + ',') > 0
END
GO

CREATE PROCEDURE SH_Assets_GetByRKDetailId @RKDetailId bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetStock WHERE RKDetailId = @RKDetailId
END
GO

CREATE PROCEDURE SH_Assets_GetByRKDetailIds @RKDetailIds nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetStock
    WHERE CHARINDEX(',' + CAST(RKDetailId AS varchar(20)) + ',', ',' + REPLACE(COALESCE(@RKDetailIds, ''), ' ', '') + ',') > 0
END
GO

-- 修改资产信息（AssetE：RKDetailId、NC编码、使用地点）：资产卡片的可改项
CREATE PROCEDURE SH_Assets_Update
    @ID bigint = 0, @Remark nvarchar(1000) = NULL, @UpdateUserID bigint = 0, @RKDetailId bigint = 0, @NCCode nvarchar(100) = NULL,
    @UsePlace nvarchar(500) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF NOT EXISTS (SELECT 1 FROM SH_MaterialBalance WHERE RKDetailId = @RKDetailId AND @RKDetailId > 0)
    BEGIN
        SET @ErrMsg = '资产不存在!'
        RETURN -1
    END
    IF NOT EXISTS (SELECT 1 FROM SH_Assets WHERE RKDetailId = @RKDetailId)
        INSERT INTO SH_Assets (RKDetailId, AssetCode, NCCode) SELECT ID, AssetCode, NCCode FROM SH_AssetInOutStockBillDetail WHERE ID = @RKDetailId
    UPDATE SH_Assets SET NCCode = COALESCE(@NCCode, NCCode), UsePlace = COALESCE(@UsePlace, UsePlace), Remark = COALESCE(@Remark, Remark),
        UpdateUserID = @OperatorID, UpdateDate = GETDATE() WHERE RKDetailId = @RKDetailId
    RETURN 1
END
GO

-- 资产出入库记录（截至 @EndDate）：入库及其后各出库 / 退库单
CREATE PROCEDURE SH_Assets_InOutLogByRKID @RKDetailId bigint, @EndDate nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT b.BillNo, b.BusType, b.SubmitDate, b.FileID, su.UserName, dp.AncestorName
    FROM SH_AssetInOutStockBill b
    INNER JOIN SH_AssetInOutStockBillDetail d ON d.BillID = b.ID
    LEFT JOIN System_Users su ON su.UserID = b.CreateUserID
    LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = b.ApplyDeptId
    WHERE ISNULL(b.IsDel, 0) = 0
      AND (d.ID = @RKDetailId OR d.FromDetailID = @RKDetailId
           OR d.FromDetailID IN (SELECT x.ID FROM SH_AssetInOutStockBillDetail x WHERE x.FromDetailID = @RKDetailId))
      AND (COALESCE(@EndDate, '') = '' OR b.SubmitDate <= CAST(@EndDate AS datetime) + 1)
    ORDER BY b.SubmitDate, b.ID
END
GO

-- ===================================================================================== 仓库

-- 购置单的收货人取项目仓库的仓管员（SystemUsers.QuerySmartAdv 读的列，如 100 加 System_Users 列的写法）
-- 及仓库的收货地址 Place
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'posttitle')
    ALTER TABLE System_Users ADD PostTitle varchar(100)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'email')
    ALTER TABLE System_Users ADD Email varchar(200)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'isdifficulty')
    ALTER TABLE System_Users ADD IsDifficulty int
GO
ALTER TABLE SH_StoreHouse ADD Place varchar(500)
GO

CREATE VIEW SH_V_StoreHouse AS
SELECT s.*, dp.DepartmentName, ch.HouseName, ch.HouseName AS ResName, su.UserName AS SHManageUserName, su.MobilePhone AS Contacts,
       CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseType
FROM SH_StoreHouse s
LEFT JOIN System_Department dp ON dp.DepartmentID = s.DepartmentID
LEFT JOIN CRM_HouseInfo ch ON ch.ID = s.HouseId
LEFT JOIN System_Users su ON su.UserID = s.SHManageUserID
GO

CREATE PROCEDURE SH_AssetStoreHouse_GetByID @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_StoreHouse WHERE ID = @ID
END
GO

-- 按仓库ID及所属城市取仓库（@IsCrossArea：调入分区的仓库，本库即分库）
CREATE PROCEDURE SH_AssetStoreHouse_GetByIDAndHouse @ID bigint, @HouseId bigint = 0, @IsCrossArea bit = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_StoreHouse WHERE ID = @ID AND (COALESCE(@HouseId, 0) = 0 OR HouseId = @HouseId OR HouseId = 0)
END
GO

-- 按条件查仓库（@Condition 以 AND 开头，仓库别名 S）
CREATE PROCEDURE SH_AssetStoreHouse_QueryByCondition @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'SELECT S.* FROM SH_V_StoreHouse S WHERE ISNULL(S.IsDel, 0) = 0 ' + COALESCE(@Condition, N'') + N' ORDER BY S.ID'
    EXEC (@sql)
END
GO

-- 用户可管理的仓库（仓管员、负责人为本人，或管理员 UserID 1 看全部）：@StoreHouseName 模糊
CREATE PROCEDURE SH_AssetStoreHouse_QueryListByUser
    @PageNum int = 0, @PageSize int = 20, @UserID bigint = 0, @SearchUserID bigint = 0, @StoreHouseName nvarchar(200) = NULL,
    @HouseId varchar(50) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    IF COALESCE(@UserID, 0) = 0 SET @UserID = @SearchUserID
    SET @from = N' FROM SH_V_StoreHouse S WHERE ISNULL(S.IsDel, 0) = 0 AND ISNULL(S.Status, 1) = 1
          AND (@UserID = 1 OR S.SHManageUserID = @UserID OR S.ManagerUserID = @UserID OR S.CreateUserID = @UserID
               OR EXISTS (SELECT 1 FROM System_Users u WHERE u.UserID = @UserID AND u.DepartmentID = S.DepartmentID))
          AND (COALESCE(@StoreHouseName, '''') = '''' OR S.StoreHouseName LIKE ''%'' + @StoreHouseName + ''%'')
          AND (COALESCE(@HouseId, '''') = '''' OR CONVERT(varchar(50), S.HouseId) = @HouseId) ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @UserID bigint, @StoreHouseName nvarchar(200), @HouseId varchar(50)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY S.ID) AS RowNum, S.*' + @from
        + N') r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @UserID, @StoreHouseName, @HouseId
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @UserID, @StoreHouseName, @HouseId, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetStoreHouse_GetByHouseID @HouseId varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_StoreHouse WHERE CONVERT(varchar(50), HouseId) = @HouseId AND ISNULL(IsDel, 0) = 0 ORDER BY ID
END
GO

-- 城市默认开票信息：发票抬头（公司名）及发票类型（参数 30501530，无则普通发票）
CREATE PROCEDURE SH_AssetStoreHouse_GetInvoiceInfo @HouseId varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    SELECT p.ParamValueName AS Invoice, CAST(ISNULL(NULLIF(p.ParamValue, ''), '0') AS int) AS InvoiceType
    FROM System_ParamValue p WHERE p.ParamTypeID = 30501530
    ORDER BY p.ParamValueID
END
GO

-- ===================================================================================== 资产购置单

CREATE VIEW SH_V_AssetBuyBill AS
SELECT b.*, ch.HouseName, cp.DepartmentName AS CompanyName, dp.DepartmentName AS DeptName,
       b.ApplyDeptId AS DepartmentID, dp.DepartmentName AS DepartmentName,
       STUFF((SELECT ',' + p.ParamValueName FROM System_ParamValue p WHERE p.ParamTypeID = 3050200501
              AND CHARINDEX(',' + p.ParamValue + ',', ',' + b.BuyType + ',') > 0 ORDER BY p.OrderID FOR XML PATH('')), 1, 1, '') AS BuyTypeName,
       CASE b.InvoiceType WHEN 1 THEN '增值税专用发票' ELSE '普通发票' END AS InvoiceTypeName,
       '资产购置' AS Title,
       (SELECT ISNULL(SUM(x.TotalMoney), 0) FROM SH_AssetBuyBillDetail x WHERE x.BuyBillID = b.ID) AS BillTotalMoney
FROM SH_AssetBuyBill b
LEFT JOIN CRM_HouseInfo ch ON CONVERT(varchar(50), ch.ID) = b.HouseId
LEFT JOIN System_Department cp ON CONVERT(varchar(50), cp.DepartmentID) = b.CompanyId
LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = b.ApplyDeptId
GO

CREATE VIEW SH_V_AssetBuyBillDetail AS
SELECT d.*, d.ID AS DetailID, m.MaterialName, ISNULL(u.ParamValueName, d.Unit) AS MinUnitName, d.Amount - d.InStockAmount AS BuyUnReveiveAmount,
       d.Amount - d.InStockAmount AS RemainAmount, d.Price AS BuyPrice, d.Code AS CodeID, m.MaterialName AS ContractMaterialName,
       b.HouseId, b.BuyReason, b.IsAreaGroup, st.Amount AS StockAmount, st.Amount AS StockModelAmount,
       CONVERT(varchar(30), st.Amount) AS StockAmountDetail, CONVERT(varchar(30), st.Amount) AS StockModelAmountDetail,
       (SELECT TOP 1 x.ID FROM System_File x WHERE x.FileID = d.PicFileID AND d.PicFileID > 0 ORDER BY x.ID) AS FID
FROM SH_AssetBuyBillDetail d
INNER JOIN SH_AssetBuyBill b ON b.ID = d.BuyBillID
OUTER APPLY (SELECT ISNULL(SUM(mb.Amount), 0) AS Amount FROM SH_MaterialBalance mb WHERE mb.MaterialID = d.MaterialID) st
LEFT JOIN SH_Material m ON m.ID = d.MaterialID
LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = d.Unit
GO

-- 购置单列表（每行一张单据）：@BillNo、@MaterialName 模糊，@CheckStatus，@HouseId；@Condition（b 单据，d 明细）
CREATE PROCEDURE SH_AssetBuyBill_QueryList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @ViewRight varchar(20) = NULL, @BillNo nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @CheckStatus varchar(20) = NULL, @HouseId varchar(50) = NULL, @Condition nvarchar(max) = NULL,
    @OrderBy nvarchar(500) = NULL, @SearchUnInStock int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    -- @SearchUnInStock 1: only bills with lines not yet all in stock
    SET @from = N' FROM SH_V_AssetBuyBill b
        WHERE ISNULL(b.ISDel, 0) = 0
          AND (COALESCE(@BillNo, '''') = '''' OR b.BillNo LIKE ''%'' + @BillNo + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR EXISTS (SELECT 1 FROM SH_V_AssetBuyBillDetail d WHERE d.BuyBillID = b.ID AND d.MaterialName LIKE ''%'' + @MaterialName + ''%''))
          AND (COALESCE(@CheckStatus, '''') = '''' OR CONVERT(varchar(20), b.CheckStatus) = @CheckStatus)
          AND (COALESCE(@HouseId, '''') = '''' OR b.HouseId = @HouseId) '
        + CASE WHEN @SearchUnInStock = 1 THEN N' AND EXISTS (SELECT 1 FROM SH_AssetBuyBillDetail x WHERE x.BuyBillID = b.ID AND x.Amount > ISNULL(x.InStockAmount, 0))' ELSE N'' END
        + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @BillNo nvarchar(100), @MaterialName nvarchar(200), @CheckStatus varchar(20), @HouseId varchar(50)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N'b.ID DESC') + N') AS RowNum, b.*, b.ID AS OrderSn'
        + @from + N') t WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BillNo, @MaterialName, @CheckStatus, @HouseId
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BillNo, @MaterialName, @CheckStatus, @HouseId, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetBuyBill_GetByID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetBuyBill WHERE ID = @BillID
END
GO

CREATE PROCEDURE SH_AssetBuyBillDetail_GetByBillID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetBuyBillDetail WHERE BuyBillID = @BillID ORDER BY ID
END
GO

CREATE PROCEDURE SH_AssetBuyBillDetail_GetWithFile @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.*, f.FileName, f.URL
    FROM SH_V_AssetBuyBillDetail d
    OUTER APPLY (SELECT TOP 1 x.FileName, x.URL FROM System_File x WHERE x.FileID = d.PicFileID AND d.PicFileID > 0 ORDER BY x.ID) f
    WHERE d.BuyBillID = @BillID ORDER BY d.ID
END
GO

-- 保存购置单（AssetBuyBillE：BillNo、HouseId、CheckStatus、采购类型（逗号分隔）、发票、收货人；明细 AssetBuyBillDetailE，含物料类型及物料标准 Code），@IsSubmit 1 同时提交审批（1）
CREATE PROCEDURE SH_AssetBuyBill_Save
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @HouseId nvarchar(50) = NULL,
    @CheckStatus int = 0, @BuyType nvarchar(100) = NULL, @InvoiceType int = 0, @Invoice nvarchar(200) = NULL, @ReceiveName nvarchar(100) = NULL,
    @ReceiveAccount nvarchar(100) = NULL, @ReceiveContact nvarchar(100) = NULL, @ReceiveAddress nvarchar(500) = NULL,
    @DetailXml nvarchar(max) = NULL, @IsSubmit bit = 0, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int, @n int, @Account nvarchar(100), @UserName nvarchar(100), @Dept nvarchar(50)
    SET @ErrMsg = ''
    IF COALESCE(@HouseId, '') = '' OR @HouseId = '0'
    BEGIN
        SET @ErrMsg = '请选择项目!'
        RETURN -1
    END
    IF COALESCE(@ID, 0) > 0
    BEGIN
        SELECT @Old = CheckStatus FROM SH_AssetBuyBill WHERE ID = @ID AND ISNULL(ISDel, 0) = 0
        IF @Old IS NULL
        BEGIN
            SET @ErrMsg = '单据不存在!'
            RETURN -1
        END
        IF @Old NOT IN (0, 3)
        BEGIN
            SET @ErrMsg = '单据已提交审批，不能修改!'
            RETURN -2
        END
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    SELECT @n = COUNT(DISTINCT RowNo) FROM #XmlAttr
    IF COALESCE(@n, 0) = 0 AND @DetailXml IS NOT NULL AND COALESCE(@ID, 0) = 0
    BEGIN
        SET @ErrMsg = '请添加购置明细!'
        RETURN -1
    END
    SELECT @Account = Account, @UserName = UserName, @Dept = CONVERT(varchar(50), DepartmentID) FROM System_Users WHERE UserID = @OperatorID
    BEGIN TRAN
    IF COALESCE(@ID, 0) > 0
        UPDATE SH_AssetBuyBill SET HouseId = @HouseId, Remark = @Remark, CheckStatus = CASE WHEN @IsSubmit = 1 THEN 1 ELSE COALESCE(@CheckStatus, 0) END,
            BuyType = @BuyType, InvoiceType = @InvoiceType, Invoice = @Invoice, ReceiveName = @ReceiveName, ReceiveAccount = @ReceiveAccount,
            ReceiveContact = @ReceiveContact, ReceiveAddress = @ReceiveAddress,
            SubmitDate = CASE WHEN @IsSubmit = 1 THEN GETDATE() ELSE SubmitDate END, UpdateUserID = @OperatorID, UpdateDate = GETDATE()
        WHERE ID = @ID
    ELSE
    BEGIN
        IF COALESCE(@BillNo, '') = ''
            EXEC SH_NewBillNo 'GZ', @BillNo OUTPUT
        INSERT INTO SH_AssetBuyBill (BillNo, HouseId, CheckStatus, CompanyId, ApplyUserAccount, ApplyUserName, ApplyDeptId, BuyType, InvoiceType, Invoice,
            ReceiveName, ReceiveAccount, ReceiveContact, ReceiveAddress, Remark, CreateUserID, UpdateUserID)
        VALUES (@BillNo, @HouseId, CASE WHEN @IsSubmit = 1 THEN 1 ELSE COALESCE(@CheckStatus, 0) END, @Dept, @Account, @UserName, @Dept, @BuyType, @InvoiceType, @Invoice,
            @ReceiveName, @ReceiveAccount, @ReceiveContact, @ReceiveAddress, @Remark, @OperatorID, @OperatorID)
        SET @ID = SCOPE_IDENTITY()
    END
    IF COALESCE(@n, 0) > 0
    BEGIN
        DELETE FROM SH_AssetBuyBillDetail WHERE BuyBillID = @ID
        INSERT INTO SH_AssetBuyBillDetail (BuyBillID, MaterialID, MaterialCode, MaterialType, Code, Amount, Price, TotalMoney, Brand, Spec, Model, Unit, Supplier, Remark)
        SELECT @ID, CAST(ISNULL(MAX(CASE WHEN Name = 'MaterialID' THEN Value END), '0') AS bigint), MAX(CASE WHEN Name = 'MaterialCode' THEN Value END),
            CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'MaterialType' THEN Value END), ''), '0') AS int), MAX(CASE WHEN Name = 'Code' THEN Value END),
            CAST(ISNULL(MAX(CASE WHEN Name = 'Amount' THEN Value END), '0') AS decimal(18,4)),
            CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
            CAST(ISNULL(MAX(CASE WHEN Name = 'Amount' THEN Value END), '0') AS decimal(18,4)) * CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
            MAX(CASE WHEN Name = 'Brand' THEN Value END), MAX(CASE WHEN Name = 'Spec' THEN Value END), MAX(CASE WHEN Name = 'Model' THEN Value END),
            MAX(CASE WHEN Name = 'Unit' THEN Value END), MAX(CASE WHEN Name = 'Supplier' THEN Value END), MAX(CASE WHEN Name = 'Remark' THEN Value END)
        FROM #XmlAttr GROUP BY RowNo
        UPDATE d SET MaterialID = m.ID FROM SH_AssetBuyBillDetail d INNER JOIN SH_Material m ON m.MaterialCode = d.MaterialCode
        WHERE d.BuyBillID = @ID AND ISNULL(d.MaterialID, 0) = 0
    END
    COMMIT
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetBuyBill_Delete @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List nvarchar(max)
    SET @List = ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ','
    CREATE TABLE #Refused (ID bigint, BillNo nvarchar(100), Reason nvarchar(200))
    INSERT INTO #Refused (ID, BillNo, Reason)
    SELECT ID, BillNo, '单据已提交审批或已审核，不能删除' FROM SH_AssetBuyBill
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND ISNULL(ISDel, 0) = 0 AND CheckStatus NOT IN (0, 3)
    UPDATE SH_AssetBuyBill SET ISDel = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND ID NOT IN (SELECT ID FROM #Refused)
    SELECT ID, BillNo, Reason FROM #Refused
    DROP TABLE #Refused
END
GO

-- 推送招标采购：已审核的购置单标记已推送（1）
CREATE PROCEDURE SH_AssetBuyBill_PushBiddingPurchase @BillID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    UPDATE SH_AssetBuyBill SET PushBiddingPurchaseFlag = 1, UpdateDate = GETDATE() WHERE ID = @BillID AND CheckStatus = 2
    IF @@ROWCOUNT = 0
    BEGIN
        SET @ErrMsg = '单据未审核，不能推送!'
        RETURN -1
    END
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetBuyBill_GetUnPushed
AS
BEGIN
    SET NOCOUNT ON
    SELECT ID, BillNo FROM SH_AssetBuyBill WHERE CheckStatus = 2 AND ISNULL(PushBiddingPurchaseFlag, 0) <> 1 AND ISNULL(ISDel, 0) = 0
END
GO

-- 部门所属的分公司（一级部门）
CREATE PROCEDURE SH_AssetBuyBill_QueryBranchCompany @DepartmentID varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @id bigint, @p bigint, @i int
    SET @id = CAST(COALESCE(NULLIF(@DepartmentID, ''), '0') AS bigint)
    SET @i = 0
    SELECT @p = ParentID FROM System_Department WHERE DepartmentID = @id
    WHILE COALESCE(@p, 0) > 0 AND @i < 20
    BEGIN
        SET @id = @p
        SET @p = NULL
        SELECT @p = ParentID FROM System_Department WHERE DepartmentID = @id
        SET @i = @i + 1
    END
    SELECT DepartmentID, DepartmentName FROM System_Department WHERE DepartmentID = @id
END
GO

-- ===================================================================================== 甲供物料

-- 甲供物料列表：@MaterialCode、@MaterialName、@SAPCode、@Supplier 模糊；@Condition（a 甲供物料）
CREATE PROCEDURE SH_PartyAMaterial_QueryList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @MaterialCode nvarchar(100) = NULL, @MaterialName nvarchar(200) = NULL,
    @SAPCode nvarchar(100) = NULL, @Supplier nvarchar(200) = NULL, @Condition nvarchar(max) = NULL, @OrderBy nvarchar(500) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_PartyAMaterial a WHERE ISNULL(a.IsDel, 0) = 0
          AND (COALESCE(@MaterialCode, '''') = '''' OR a.MaterialCode LIKE ''%'' + @MaterialCode + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR a.MaterialName LIKE ''%'' + @MaterialName + ''%'')
          AND (COALESCE(@SAPCode, '''') = '''' OR a.SAPCode LIKE ''%'' + @SAPCode + ''%'')
          AND (COALESCE(@Supplier, '''') = '''' OR a.Supplier LIKE ''%'' + @Supplier + ''%'') ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @MaterialCode nvarchar(100), @MaterialName nvarchar(200), @SAPCode nvarchar(100), @Supplier nvarchar(200)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N'a.ID DESC') + N') AS RowNum, a.*,
        a.ID AS MaterialID, a.Unit AS UnitName, a.Unit AS MinUnitName, a.Unit AS MinUnit' + @from
        + N') t WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @MaterialCode, @MaterialName, @SAPCode, @Supplier
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @MaterialCode, @MaterialName, @SAPCode, @Supplier, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_PartyAMaterial_GetByID @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_PartyAMaterial WHERE ID = @ID
END
GO

CREATE PROCEDURE SH_PartyAMaterial_GetByCode @MaterialCode nvarchar(100) = NULL, @SAPCode nvarchar(100) = NULL, @SupplierCode nvarchar(100) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_PartyAMaterial
    WHERE ISNULL(IsDel, 0) = 0 AND (COALESCE(@MaterialCode, '') = '' OR MaterialCode = @MaterialCode)
      AND (COALESCE(@SAPCode, '') = '' OR SAPCode = @SAPCode) AND (COALESCE(@SupplierCode, '') = '' OR SupplierCode = @SupplierCode)
END
GO

CREATE PROCEDURE SH_PartyAMaterial_GetID @SAPCode nvarchar(100) = NULL, @SupplierCode nvarchar(100) = NULL, @SupplierVersion nvarchar(100) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 ID FROM SH_PartyAMaterial
    WHERE ISNULL(IsDel, 0) = 0 AND ISNULL(SAPCode, '') = COALESCE(@SAPCode, '') AND ISNULL(SupplierCode, '') = COALESCE(@SupplierCode, '')
      AND ISNULL(SupplierVersion, '') = COALESCE(@SupplierVersion, '')
END
GO

-- 新增 / 修改甲供物料：物料编码、名称必填；SAP编码 + 供应商编码 + 供应商版本不能重复
CREATE PROCEDURE SH_PartyAMaterial_Save
    @ID bigint = 0, @Remark nvarchar(1000) = NULL, @UpdateUserID bigint = 0, @SAPCode nvarchar(100) = NULL, @MaterialCode nvarchar(100) = NULL,
    @MaterialName nvarchar(200) = NULL, @MaterialTypeName nvarchar(100) = NULL, @MaterialCatagory nvarchar(100) = NULL, @Brand nvarchar(200) = NULL,
    @Spec nvarchar(200) = NULL, @Model nvarchar(200) = NULL, @ColorNo nvarchar(100) = NULL, @Unit nvarchar(50) = NULL, @Price decimal(18,4) = 0,
    @UnitConvertRate nvarchar(50) = NULL, @SupplierCode nvarchar(100) = NULL, @Supplier nvarchar(200) = NULL, @SupplierVersion nvarchar(100) = NULL,
    @SupplyCycle nvarchar(100) = NULL, @UsePlace nvarchar(500) = NULL, @MaterialType nvarchar(50) = NULL, @OperatorID bigint = 0,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF ISNULL(LTRIM(RTRIM(@MaterialCode)), '') = '' OR ISNULL(LTRIM(RTRIM(@MaterialName)), '') = ''
    BEGIN
        SET @ErrMsg = '物料编码、物料名称不能为空!'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM SH_PartyAMaterial WHERE ISNULL(IsDel, 0) = 0 AND ID <> COALESCE(@ID, 0) AND ISNULL(SAPCode, '') = COALESCE(@SAPCode, '')
               AND ISNULL(SupplierCode, '') = COALESCE(@SupplierCode, '') AND ISNULL(SupplierVersion, '') = COALESCE(@SupplierVersion, ''))
    BEGIN
        SET @ErrMsg = '该SAP编码、供应商及版本的甲供物料已存在!'
        RETURN -3
    END
    IF COALESCE(@ID, 0) > 0
    BEGIN
        UPDATE SH_PartyAMaterial SET SAPCode = @SAPCode, MaterialCode = @MaterialCode, MaterialName = @MaterialName, MaterialTypeName = @MaterialTypeName,
            MaterialCatagory = @MaterialCatagory, Brand = @Brand, Spec = @Spec, Model = @Model, ColorNo = @ColorNo, Unit = @Unit, Price = @Price,
            UnitConvertRate = @UnitConvertRate, SupplierCode = @SupplierCode, Supplier = @Supplier, SupplierVersion = @SupplierVersion,
            SupplyCycle = @SupplyCycle, UsePlace = @UsePlace, MaterialType = @MaterialType, Remark = @Remark, UpdateUserID = @OperatorID, UpdateDate = GETDATE()
        WHERE ID = @ID
        RETURN 1
    END
    INSERT INTO SH_PartyAMaterial (SAPCode, MaterialCode, MaterialName, MaterialTypeName, MaterialCatagory, Brand, Spec, Model, ColorNo, Unit, Price,
        UnitConvertRate, SupplierCode, Supplier, SupplierVersion, SupplyCycle, UsePlace, MaterialType, Remark, CreateUserID, UpdateUserID)
    VALUES (@SAPCode, @MaterialCode, @MaterialName, @MaterialTypeName, @MaterialCatagory, @Brand, @Spec, @Model, @ColorNo, @Unit, @Price,
        @UnitConvertRate, @SupplierCode, @Supplier, @SupplierVersion, @SupplyCycle, @UsePlace, @MaterialType, @Remark, @OperatorID, @OperatorID)
    RETURN 1
END
GO

-- 批量导入：按 SAP编码 + 供应商编码 + 版本，已有的更新，没有的新增
CREATE PROCEDURE SH_PartyAMaterial_Import @DetailXml nvarchar(max), @UserID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    CREATE TABLE #P (SAPCode nvarchar(100), MaterialCode nvarchar(100), MaterialName nvarchar(200), MaterialTypeName nvarchar(100), MaterialCatagory nvarchar(100),
        Brand nvarchar(200), Spec nvarchar(200), Model nvarchar(200), ColorNo nvarchar(100), Unit nvarchar(50), Price decimal(18,4), UnitConvertRate nvarchar(50),
        SupplierCode nvarchar(100), Supplier nvarchar(200), SupplierVersion nvarchar(100), SupplyCycle nvarchar(100), UsePlace nvarchar(500), MaterialType nvarchar(50),
        Remark nvarchar(1000))
    INSERT INTO #P
    SELECT MAX(CASE WHEN Name = 'SAPCode' THEN Value END), MAX(CASE WHEN Name = 'MaterialCode' THEN Value END), MAX(CASE WHEN Name = 'MaterialName' THEN Value END),
        MAX(CASE WHEN Name = 'MaterialTypeName' THEN Value END), MAX(CASE WHEN Name = 'MaterialCatagory' THEN Value END), MAX(CASE WHEN Name = 'Brand' THEN Value END),
        MAX(CASE WHEN Name = 'Spec' THEN Value END), MAX(CASE WHEN Name = 'Model' THEN Value END), MAX(CASE WHEN Name = 'ColorNo' THEN Value END),
        MAX(CASE WHEN Name = 'Unit' THEN Value END), CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
        MAX(CASE WHEN Name = 'UnitConvertRate' THEN Value END), MAX(CASE WHEN Name = 'SupplierCode' THEN Value END), MAX(CASE WHEN Name = 'Supplier' THEN Value END),
        MAX(CASE WHEN Name = 'SupplierVersion' THEN Value END), MAX(CASE WHEN Name = 'SupplyCycle' THEN Value END), MAX(CASE WHEN Name = 'UsePlace' THEN Value END),
        MAX(CASE WHEN Name = 'MaterialType' THEN Value END), MAX(CASE WHEN Name = 'Remark' THEN Value END)
    FROM #XmlAttr GROUP BY RowNo
    BEGIN TRAN
    UPDATE a SET MaterialCode = p.MaterialCode, MaterialName = p.MaterialName, MaterialTypeName = p.MaterialTypeName,
        MaterialCatagory = p.MaterialCatagory, Brand = p.Brand, Spec = p.Spec, Model = p.Model, ColorNo = p.ColorNo, Unit = p.Unit, Price = p.Price,
        UnitConvertRate = p.UnitConvertRate, Supplier = p.Supplier, SupplyCycle = p.SupplyCycle, UsePlace = p.UsePlace, MaterialType = p.MaterialType,
        Remark = p.Remark, UpdateUserID = @UserID, UpdateDate = GETDATE()
    FROM SH_PartyAMaterial a INNER JOIN #P p ON ISNULL(p.SAPCode, '') = ISNULL(a.SAPCode, '') AND ISNULL(p.SupplierCode, '') = ISNULL(a.SupplierCode, '')
        AND ISNULL(p.SupplierVersion, '') = ISNULL(a.SupplierVersion, '')
    WHERE ISNULL(a.IsDel, 0) = 0
    INSERT INTO SH_PartyAMaterial (SAPCode, MaterialCode, MaterialName, MaterialTypeName, MaterialCatagory, Brand, Spec, Model, ColorNo, Unit, Price,
        UnitConvertRate, SupplierCode, Supplier, SupplierVersion, SupplyCycle, UsePlace, MaterialType, Remark, CreateUserID, UpdateUserID)
    SELECT p.SAPCode, p.MaterialCode, p.MaterialName, p.MaterialTypeName, p.MaterialCatagory, p.Brand, p.Spec, p.Model, p.ColorNo, p.Unit, p.Price,
        p.UnitConvertRate, p.SupplierCode, p.Supplier, p.SupplierVersion, p.SupplyCycle, p.UsePlace, p.MaterialType, p.Remark, @UserID, @UserID
    FROM #P p
    WHERE NOT EXISTS (SELECT 1 FROM SH_PartyAMaterial a WHERE ISNULL(a.IsDel, 0) = 0 AND ISNULL(p.SAPCode, '') = ISNULL(a.SAPCode, '')
        AND ISNULL(p.SupplierCode, '') = ISNULL(a.SupplierCode, '') AND ISNULL(p.SupplierVersion, '') = ISNULL(a.SupplierVersion, ''))
    COMMIT
    DROP TABLE #P
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 记录导入出错的行
CREATE PROCEDURE SH_PartyAMaterial_InsertErrorLog @DetailXml nvarchar(max), @ErrorInfo nvarchar(2000) = NULL, @UserID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    INSERT INTO PartyAMaterialUploadErrorLog (SAPCode, MaterialCode, MaterialName, MaterialTypeName, MaterialCatagory, Brand, Spec, Model, ColorNo, UnitName,
        Price, UnitConvertRate, SupplierCode, Supplier, SupplierVersion, SupplyCycle, UsePlace, Remark, Detail, CreateUserID)
    SELECT MAX(CASE WHEN Name = 'SAPCode' THEN Value END), MAX(CASE WHEN Name = 'MaterialCode' THEN Value END), MAX(CASE WHEN Name = 'MaterialName' THEN Value END),
        MAX(CASE WHEN Name = 'MaterialTypeName' THEN Value END), MAX(CASE WHEN Name = 'MaterialCatagory' THEN Value END), MAX(CASE WHEN Name = 'Brand' THEN Value END),
        MAX(CASE WHEN Name = 'Spec' THEN Value END), MAX(CASE WHEN Name = 'Model' THEN Value END), MAX(CASE WHEN Name = 'ColorNo' THEN Value END),
        MAX(CASE WHEN Name = 'Unit' THEN Value END), CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
        MAX(CASE WHEN Name = 'UnitConvertRate' THEN Value END), MAX(CASE WHEN Name = 'SupplierCode' THEN Value END), MAX(CASE WHEN Name = 'Supplier' THEN Value END),
        MAX(CASE WHEN Name = 'SupplierVersion' THEN Value END), MAX(CASE WHEN Name = 'SupplyCycle' THEN Value END), MAX(CASE WHEN Name = 'UsePlace' THEN Value END),
        MAX(CASE WHEN Name = 'Remark' THEN Value END), @ErrorInfo, @UserID
    FROM #XmlAttr GROUP BY RowNo
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 清除当前用户的导入出错记录（重新导入前）
CREATE PROCEDURE SH_PartyAMaterial_DeleteImport @UserID bigint, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    DELETE FROM PartyAMaterialUploadErrorLog WHERE CreateUserID = @UserID
    RETURN 1
END
GO

CREATE PROCEDURE SH_PartyAMaterial_Delete @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE SH_PartyAMaterial SET IsDel = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ',') > 0
    SELECT ID, MaterialCode, '' AS Reason FROM SH_PartyAMaterial WHERE 1 = 0
END
GO

-- ===================================================================================== 合同物料

CREATE VIEW SH_V_ContractMaterial AS
SELECT c.ID, c.ContractCode, c.ContractCode AS ContractCodeNew, c.ContractBeginDate, c.ContractEndDate, c.DepartmentID, c.DepartmentName, c.HouseIds,
       c.HouseNames, c.HouseIds AS HouseID, c.IsAreaGroup, c.Supplier, c.SupplierContact, c.SupplierContactPerson, c.Remark, c.ISDel,
       cm.ID AS MaterialID, cm.MaterialCode, cm.ContractMaterialCode, cm.ContractMaterialName, ISNULL(m.MaterialName, cm.ContractMaterialName) AS MaterialName,
       cm.Brand, cm.Spec, cm.Model, cm.Unit, cm.Unit AS UnitName, cm.Unit AS MinUnitName, cm.Unit AS MinUnit, cm.Price, cm.MinOrder, cm.SupplyCycle,
       0 AS MaterialType, 1 AS UnitConvertRate, '' AS SupplierCode, '' AS SupplierVersion
FROM SH_Contract c
LEFT JOIN SH_ContractMaterial cm ON cm.ContractID = c.ID AND ISNULL(cm.ISDel, 0) = 0
LEFT JOIN SH_Material m ON m.MaterialCode = cm.MaterialCode
GO

-- 合同物料列表（每行一种物料，ID 为合同ID）：@ContractCode、@MaterialName、@Supplier 模糊；@Condition（t）
CREATE PROCEDURE SH_ContractMaterial_QueryList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @ContractCode nvarchar(100) = NULL, @MaterialName nvarchar(200) = NULL,
    @Supplier nvarchar(200) = NULL, @SearchType varchar(10) = NULL, @Condition nvarchar(max) = NULL, @OrderBy nvarchar(500) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    -- @SearchType 1：合同列表，每个合同一行（其第一种物料）；否则每种合同物料一行
    SET @from = N' FROM SH_V_ContractMaterial t WHERE ISNULL(t.ISDel, 0) = 0
          AND (COALESCE(@SearchType, '''') <> ''1'' OR t.MaterialID IS NULL
               OR t.MaterialID = (SELECT MIN(x.ID) FROM SH_ContractMaterial x WHERE x.ContractID = t.ID AND ISNULL(x.ISDel, 0) = 0))
          AND (COALESCE(@ContractCode, '''') = '''' OR t.ContractCode LIKE ''%'' + @ContractCode + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR t.MaterialName LIKE ''%'' + @MaterialName + ''%'' OR t.ContractMaterialName LIKE ''%'' + @MaterialName + ''%'')
          AND (COALESCE(@Supplier, '''') = '''' OR t.Supplier LIKE ''%'' + @Supplier + ''%'') ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @ContractCode nvarchar(100), @MaterialName nvarchar(200), @Supplier nvarchar(200), @SearchType varchar(10)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + COALESCE(NULLIF(@OrderBy, N''), N't.ID DESC, t.MaterialID') + N') AS RowNum, t.*' + @from
        + N') r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @ContractCode, @MaterialName, @Supplier, @SearchType
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @ContractCode, @MaterialName, @Supplier, @SearchType, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_ContractMaterial_GetContractByID @ContractID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_Contract WHERE ID = @ContractID
END
GO

CREATE PROCEDURE SH_ContractMaterial_GetByContractID @ContractID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_ContractMaterial WHERE ID = @ContractID AND MaterialID IS NOT NULL ORDER BY MaterialID
END
GO

CREATE PROCEDURE SH_ContractMaterial_GetByCode @MaterialCode nvarchar(100) = NULL, @ContractMaterialCode nvarchar(100) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_ContractMaterial
    WHERE ISNULL(ISDel, 0) = 0 AND (COALESCE(@MaterialCode, '') = '' OR MaterialCode = @MaterialCode)
      AND (COALESCE(@ContractMaterialCode, '') = '' OR ContractMaterialCode = @ContractMaterialCode)
END
GO

-- 合同的物料行（合同详情的表格，ID 为合同物料ID，ISDel 为该行停用）：@MaterialName 为空列出全部，否则模糊查
CREATE PROCEDURE SH_ContractMaterial_GetByContractIDAndName @ContractID bigint, @MaterialName nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT cm.*, ISNULL(m.MaterialName, cm.ContractMaterialName) AS MaterialName
    FROM SH_ContractMaterial cm LEFT JOIN SH_Material m ON m.MaterialCode = cm.MaterialCode
    WHERE cm.ContractID = @ContractID
      AND (COALESCE(@MaterialName, '') = '' OR m.MaterialName LIKE '%' + @MaterialName + '%' OR cm.ContractMaterialName LIKE '%' + @MaterialName + '%')
    ORDER BY cm.ID
END
GO

-- 保存合同及其物料（ContractInfo；明细 ContractMaterialE：ID 大于 0 的行修改该合同物料，其余新增）：合同编号必填且不重复
CREATE PROCEDURE SH_ContractMaterial_Save
    @ID bigint = 0, @Remark nvarchar(1000) = NULL, @UpdateUserID bigint = 0, @ContractCode nvarchar(100) = NULL, @ContractBeginDate nvarchar(30) = NULL,
    @ContractEndDate nvarchar(30) = NULL, @DepartmentID nvarchar(50) = NULL, @DepartmentName nvarchar(200) = NULL, @HouseIds nvarchar(2000) = NULL,
    @HouseNames nvarchar(4000) = NULL, @IsAreaGroup int = 0, @Supplier nvarchar(200) = NULL, @SupplierContact nvarchar(200) = NULL,
    @SupplierContactPerson nvarchar(100) = NULL, @DetailXml nvarchar(max) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF ISNULL(LTRIM(RTRIM(@ContractCode)), '') = ''
    BEGIN
        SET @ErrMsg = '合同编号不能为空!'
        RETURN -1
    END
    IF COALESCE(@ContractBeginDate, '') <> '' AND COALESCE(@ContractEndDate, '') <> '' AND CAST(@ContractEndDate AS datetime) < CAST(@ContractBeginDate AS datetime)
    BEGIN
        SET @ErrMsg = '合同结束日期不能早于开始日期!'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM SH_Contract WHERE ContractCode = @ContractCode AND ID <> COALESCE(@ID, 0) AND ISNULL(ISDel, 0) = 0)
    BEGIN
        SET @ErrMsg = '合同编号已存在!'
        RETURN -3
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    BEGIN TRAN
    IF COALESCE(@ID, 0) > 0
        UPDATE SH_Contract SET ContractCode = @ContractCode, ContractBeginDate = @ContractBeginDate, ContractEndDate = @ContractEndDate,
            DepartmentID = @DepartmentID, DepartmentName = @DepartmentName, HouseIds = @HouseIds, HouseNames = @HouseNames, IsAreaGroup = @IsAreaGroup,
            Supplier = @Supplier, SupplierContact = @SupplierContact, SupplierContactPerson = @SupplierContactPerson, Remark = @Remark,
            UpdateUserID = @UserID, UpdateDate = GETDATE()
        WHERE ID = @ID
    ELSE
    BEGIN
        INSERT INTO SH_Contract (ContractCode, ContractBeginDate, ContractEndDate, DepartmentID, DepartmentName, HouseIds, HouseNames, IsAreaGroup,
            Supplier, SupplierContact, SupplierContactPerson, Remark, CreateUserID, UpdateUserID)
        VALUES (@ContractCode, @ContractBeginDate, @ContractEndDate, @DepartmentID, @DepartmentName, @HouseIds, @HouseNames, @IsAreaGroup,
            @Supplier, @SupplierContact, @SupplierContactPerson, @Remark, @UserID, @UserID)
        SET @ID = SCOPE_IDENTITY()
    END
    SELECT CAST(ISNULL(MAX(CASE WHEN Name = 'ID' THEN Value END), '0') AS bigint) AS LineID, MAX(CASE WHEN Name = 'MaterialCode' THEN Value END) AS MaterialCode,
        MAX(CASE WHEN Name = 'ContractMaterialCode' THEN Value END) AS ContractMaterialCode, MAX(CASE WHEN Name = 'ContractMaterialName' THEN Value END) AS ContractMaterialName,
        MAX(CASE WHEN Name = 'Brand' THEN Value END) AS Brand, MAX(CASE WHEN Name = 'Spec' THEN Value END) AS Spec,
        MAX(CASE WHEN Name = 'Model' THEN Value END) AS Model, MAX(CASE WHEN Name = 'Unit' THEN Value END) AS Unit,
        CAST(ISNULL(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)) AS Price, CAST(ISNULL(MAX(CASE WHEN Name = 'MinOrder' THEN Value END), '0') AS decimal(18,4)) AS MinOrder,
        MAX(CASE WHEN Name = 'SupplyCycle' THEN Value END) AS SupplyCycle, MAX(CASE WHEN Name = 'Remark' THEN Value END) AS Remark,
        CAST(ISNULL(MAX(CASE WHEN Name = 'ISDel' THEN Value END), '0') AS int) AS ISDel
    INTO #Line FROM #XmlAttr GROUP BY RowNo
    UPDATE cm SET MaterialCode = l.MaterialCode, ContractMaterialCode = l.ContractMaterialCode, ContractMaterialName = l.ContractMaterialName, Brand = l.Brand,
        Spec = l.Spec, Model = l.Model, Unit = l.Unit, Price = l.Price, MinOrder = l.MinOrder, SupplyCycle = l.SupplyCycle, Remark = l.Remark, ISDel = l.ISDel
    FROM SH_ContractMaterial cm INNER JOIN #Line l ON l.LineID = cm.ID AND cm.ContractID = @ID
    INSERT INTO SH_ContractMaterial (ContractID, MaterialCode, ContractMaterialCode, ContractMaterialName, Brand, Spec, Model, Unit, Price, MinOrder, SupplyCycle, Remark)
    SELECT @ID, MaterialCode, ContractMaterialCode, ContractMaterialName, Brand, Spec, Model, Unit, Price, MinOrder, SupplyCycle, Remark
    FROM #Line WHERE LineID = 0 AND ISNULL(MaterialCode, '') <> ''
    COMMIT
    DROP TABLE #Line
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 删除合同（有物料的一并删除）
CREATE PROCEDURE SH_ContractMaterial_DeleteContract @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List nvarchar(max)
    SET @List = ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ','
    UPDATE SH_ContractMaterial SET ISDel = 1 WHERE CHARINDEX(',' + CAST(ContractID AS varchar(20)) + ',', @List) > 0
    UPDATE SH_Contract SET ISDel = 1, UpdateUserID = @UserID, UpdateDate = GETDATE() WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0
    SELECT ID, ContractCode, '' AS Reason FROM SH_Contract WHERE 1 = 0
END
GO

-- 删除合同物料（@IDS 为合同物料ID）
CREATE PROCEDURE SH_ContractMaterial_Delete @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE SH_ContractMaterial SET ISDel = 1 WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ',') > 0
    SELECT ID, MaterialCode, '' AS Reason FROM SH_ContractMaterial WHERE 1 = 0
END
GO

-- ===================================================================================== 资产盘点
-- 盘点任务（SH_AssetInventoryPlanDetail.SchemeStatus）：0 已登记，1 待盘点（已取账面数），2 已结盘（可发起审批、反结盘），3 审批中（流程发起时写入）

CREATE VIEW SH_V_AssetInventoryPlanDetail AS
SELECT pd.*, p.PlanName, p.PlanBeginDate, p.PlanEndDate, p.InventoryType, p.InventoryMold, p.InventoryMode, p.MaterialType,
       s.StoreHouseName, s.StoreHouseTypeId, s.HouseId, s.DepartmentID, s.SHManageUserID, su.UserName AS SHManageUserName,
       ch.HouseName, dp.DepartmentName AS CompanyName
FROM SH_AssetInventoryPlanDetail pd
INNER JOIN SH_AssetInventoryPlan p ON p.ID = pd.PlanID
LEFT JOIN SH_StoreHouse s ON s.ID = pd.StoreHouseID
LEFT JOIN System_Users su ON su.UserID = s.SHManageUserID
LEFT JOIN CRM_HouseInfo ch ON ch.ID = s.HouseId
LEFT JOIN System_Department dp ON dp.DepartmentID = s.DepartmentID
GO

-- 盘点任务表在流程发起（StoreHouseLanLingBPMHandler.SendBPM / UpdateIncident）的 SQL 里名为 InventoryPlanDetail
CREATE VIEW InventoryPlanDetail AS SELECT * FROM SH_AssetInventoryPlanDetail
GO

-- 盘点明细及资产信息；AdjustAmount = 实盘 - 账面（正为盘盈，负为盘亏）
CREATE VIEW SH_V_AssetInventoryDetail AS
SELECT i.ID, i.PlanDetailID, i.RKDetailId, i.MaterialID, i.AssetCode, i.AccountAmount, i.ActualAmount, i.AdjustAmount, i.AccountPrice,
       i.AdjustAmount * i.AccountPrice AS AdjuestBalance, i.DiffReason, i.IRemark, i.IRemark AS Remark, i.IsAddRow, i.IsInventory,
       i.DrawUserID, i.DrawUserName, i.UpdateDate AS InventoryDate, su.UserName AS UpdateUserName,
       pd.PlanName, pd.PlanBeginDate, pd.PlanEndDate, pd.StoreHouseID, pd.StoreHouseName, pd.HouseId, pd.HouseName, pd.CompanyName,
       pd.SchemeStatus, pd.InventoryMode, pd.InventoryType, pd.ActualOpeningUser, pd.CompanyName AS ActualOpeningDept, pd.HouseId AS SHouseId,
       pd.LanLingBPMIncident, pd.BPMURL,
       CASE pd.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseTypeName,
       m.MaterialCode, m.MaterialName, m.MaterialType, CASE m.MaterialType WHEN '0' THEN '合同内部物料' WHEN '1' THEN '一般内部物料' WHEN '2' THEN '地方物料' WHEN '3' THEN '领用品' ELSE '' END AS MaterialTypeName,
       st.AssetClass, st.NCCode, st.Brand, st.Spec, st.Model, st.MinUnitName, st.StockPrice, st.IBInvoice, st.IBInvoice AS Invoice, st.Warranty, st.WarrantyPeriod,
       st.ProductionDate, st.FILEID AS FileID, st.FILEID AS PicFileID, st.AssetStatusName, st.AssetStatusValue AS AssetStatus, st.OBApplyUserName, st.ODUsePlace,
       st.ODUsePlace AS UsePlace, st.InOutStockDate AS StockDate, st.InOutStockDate AS BuyDate, i.RKDetailId AS ODID, i.ActualAmount AS UseAmount,
       st.AssetClass AS AssetClassValue, i.RKDetailId AS FromDetailID, st.BillNo, st.ClassName,
       CASE WHEN i.AdjustAmount < 0 THEN -i.AdjustAmount ELSE 0 END - ISNULL(cp.Amount, 0) AS LeftCompensationAmount,
       CASE WHEN i.AdjustAmount < 0 THEN -i.AdjustAmount ELSE 0 END AS StockAmount
FROM SH_AssetInventoryDetail i
INNER JOIN SH_V_AssetInventoryPlanDetail pd ON pd.ID = i.PlanDetailID
LEFT JOIN SH_Material m ON m.ID = i.MaterialID
LEFT JOIN SH_V_AssetStock st ON st.RKDetailId = i.RKDetailId
LEFT JOIN System_Users su ON su.UserID = i.UpdateUserID
OUTER APPLY (SELECT SUM(cd.Amount) AS Amount FROM SH_AssetCompensationBillDetail cd INNER JOIN SH_AssetCompensationBill cb ON cb.ID = cd.BillID
             WHERE cd.InventoryDetailID = i.ID AND ISNULL(cb.IsDel, 0) = 0 AND cb.CheckStatus <> 4) cp
GO

-- 盘点任务列表：@PlanName 模糊，@SchemeStatus，@StoreHouseID
CREATE PROCEDURE SH_AssetInventory_QueryPlanDetailList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @PlanName nvarchar(200) = NULL, @SchemeStatus varchar(10) = NULL,
    @StoreHouseID varchar(20) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetInventoryPlanDetail t WHERE 1 = 1
          AND (COALESCE(@PlanName, '''') = '''' OR t.PlanName LIKE ''%'' + @PlanName + ''%'')
          AND (COALESCE(@SchemeStatus, '''') = '''' OR CONVERT(varchar(10), t.SchemeStatus) = @SchemeStatus)
          AND (COALESCE(@StoreHouseID, '''') = '''' OR CONVERT(varchar(20), t.StoreHouseID) = @StoreHouseID) ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @PlanName nvarchar(200), @SchemeStatus varchar(10), @StoreHouseID varchar(20)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.ID DESC) AS RowNum, t.*' + @from
        + N') r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @PlanName, @SchemeStatus, @StoreHouseID
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @PlanName, @SchemeStatus, @StoreHouseID, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetInventory_GetPlanDetailByID @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetInventoryPlanDetail WHERE ID = @PlanDetailID
END
GO

-- 盘点明细：@PlanDetailID（或明细 @ID），@ShowNone 1 只看未盘的，@MaterialName 模糊
CREATE PROCEDURE SH_AssetInventory_QueryDetail
    @pageNo int = 0, @pageSize int = 20, @PlanDetailID bigint = 0, @ID bigint = 0, @ShowNone varchar(10) = NULL, @MaterialName nvarchar(200) = NULL,
    @SearchUserID bigint = 0, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetInventoryDetail t WHERE (t.PlanDetailID = @PlanDetailID OR (@PlanDetailID = 0 AND t.ID = @ID)) AND (@ID = 0 OR t.ID = @ID)
          AND (COALESCE(@ShowNone, '''') <> ''1'' OR t.IsInventory = 0)
          AND (COALESCE(@MaterialName, '''') = '''' OR t.MaterialName LIKE ''%'' + @MaterialName + ''%'') ' + COALESCE(@Condition, N'')
    SET @params = N'@pageNo int, @pageSize int, @PlanDetailID bigint, @ID bigint, @ShowNone varchar(10), @MaterialName nvarchar(200)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.ID) AS RowNum, t.*' + @from
        + N') r WHERE RowNum > @pageNo * @pageSize AND RowNum <= (@pageNo + 1) * @pageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @PlanDetailID, @ID, @ShowNone, @MaterialName
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @pageNo, @pageSize, @PlanDetailID, @ID, @ShowNone, @MaterialName, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

-- 取账面数：盘点仓库当前在库的每项资产一行，任务变为待盘点（1）
CREATE PROCEDURE SH_AssetInventory_InitData @PlanDetailID bigint, @Action nvarchar(50) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @StoreHouseID bigint, @Status int
    SET @ErrMsg = ''
    SELECT @StoreHouseID = StoreHouseID, @Status = SchemeStatus FROM SH_AssetInventoryPlanDetail WHERE ID = @PlanDetailID
    IF @StoreHouseID IS NULL
    BEGIN
        SET @ErrMsg = '盘点任务不存在!'
        RETURN -1
    END
    IF @Status <> 0 RETURN 1
    INSERT INTO SH_AssetInventoryDetail (PlanDetailID, RKDetailId, MaterialID, AssetCode, AccountAmount, ActualAmount, AdjustAmount, AccountPrice, IsAddRow, IsInventory, UpdateUserID)
    SELECT @PlanDetailID, mb.RKDetailId, mb.MaterialID, mb.AssetCode, mb.Amount, 0, 0, mb.Price, 0, 0, @UserID
    FROM SH_MaterialBalance mb WHERE mb.StoreHouseID = @StoreHouseID AND mb.Amount > 0 AND mb.RKDetailId > 0
    UPDATE SH_AssetInventoryPlanDetail SET SchemeStatus = 1, ActualOpeningDate = GETDATE(),
        ActualOpeningUser = (SELECT UserName FROM System_Users WHERE UserID = @UserID), UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE ID = @PlanDetailID
    RETURN 1
END
GO

-- 录入实盘数（InventoryDetail：ID、ActualAmount）；实盘数不能为负
CREATE PROCEDURE SH_AssetInventory_UpdateDetail @PlanDetailID bigint, @Action nvarchar(50) = NULL, @DetailXml nvarchar(max) = NULL, @UserID bigint = 0,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Status int
    SET @ErrMsg = ''
    SELECT @Status = SchemeStatus FROM SH_AssetInventoryPlanDetail WHERE ID = @PlanDetailID
    IF @Status IS NULL OR @Status > 1
    BEGIN
        SET @ErrMsg = '盘点任务已提交或已完成，不能修改!'
        RETURN -2
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    CREATE TABLE #D (ID bigint, ActualAmount decimal(18,4), Remark nvarchar(1000))
    INSERT INTO #D (ID, ActualAmount, Remark)
    SELECT CAST(MAX(CASE WHEN Name = 'ID' THEN Value END) AS bigint), CAST(COALESCE(MAX(CASE WHEN Name = 'ActualAmount' THEN Value END), '0') AS decimal(18,4)),
        MAX(CASE WHEN Name = 'Remark' THEN Value END)
    FROM #XmlAttr GROUP BY RowNo
    IF EXISTS (SELECT 1 FROM #D WHERE ActualAmount < 0)
    BEGIN
        SET @ErrMsg = '实盘数量不能小于0!'
        RETURN -1
    END
    UPDATE i SET ActualAmount = d.ActualAmount, AdjustAmount = d.ActualAmount - i.AccountAmount, IRemark = COALESCE(d.Remark, i.IRemark),
        IsInventory = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    FROM SH_AssetInventoryDetail i INNER JOIN #D d ON d.ID = i.ID
    WHERE i.PlanDetailID = @PlanDetailID
    DROP TABLE #D
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 批量盘点：所选明细（ID）实盘数记为账面数
CREATE PROCEDURE SH_AssetInventory_Batch @DetailXml nvarchar(max) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    UPDATE SH_AssetInventoryDetail SET ActualAmount = AccountAmount, AdjustAmount = 0, IsInventory = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE ID IN (SELECT CAST(Value AS bigint) FROM #XmlAttr WHERE Name = 'ID')
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 追加资产（盘盈）：明细行 ID 为盘点任务ID，ActualAmount 实盘数，Remark 说明
CREATE PROCEDURE SH_AssetInventory_AddAsset @DetailXml nvarchar(max) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    INSERT INTO SH_AssetInventoryDetail (PlanDetailID, RKDetailId, MaterialID, AccountAmount, ActualAmount, AdjustAmount, AccountPrice, IRemark, IsAddRow, IsInventory, UpdateUserID)
    SELECT CAST(MAX(CASE WHEN Name = 'ID' THEN Value END) AS bigint), 0, 0, 0,
        CAST(COALESCE(MAX(CASE WHEN Name = 'ActualAmount' THEN Value END), '1') AS decimal(18,4)),
        CAST(COALESCE(MAX(CASE WHEN Name = 'ActualAmount' THEN Value END), '1') AS decimal(18,4)), 0,
        MAX(CASE WHEN Name = 'Remark' THEN Value END), 1, 1, @UserID
    FROM #XmlAttr GROUP BY RowNo
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

-- 删除追加的资产（只能删追加行）
CREATE PROCEDURE SH_AssetInventory_DeleteAsset @DetailXml nvarchar(max) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    IF EXISTS (SELECT 1 FROM SH_AssetInventoryDetail WHERE IsAddRow = 0 AND ID IN (SELECT CAST(Value AS bigint) FROM #XmlAttr WHERE Name = 'ID'))
    BEGIN
        SET @ErrMsg = '只能删除追加的资产!'
        RETURN -1
    END
    DELETE FROM SH_AssetInventoryDetail WHERE IsAddRow = 1 AND ID IN (SELECT CAST(Value AS bigint) FROM #XmlAttr WHERE Name = 'ID')
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetInventory_ExistsAdjustAmount @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT CASE WHEN EXISTS (SELECT 1 FROM SH_AssetInventoryDetail WHERE PlanDetailID = @PlanDetailID AND AdjustAmount <> 0) THEN 1 ELSE 0 END
END
GO

CREATE PROCEDURE SH_AssetInventory_GetProfitAsset @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetInventoryDetail WHERE PlanDetailID = @PlanDetailID AND AdjustAmount > 0 AND MaterialID > 0
END
GO

-- 盘亏资产：ID 为所出的入库明细（盘亏出库单明细的来源库存）
CREATE PROCEDURE SH_AssetInventory_GetDeficitAsset @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT RKDetailId AS ID, StoreHouseID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, MinUnitName, AdjustAmount,
        -AdjustAmount AS DeficitAmount, StockPrice, Invoice, Warranty, WarrantyPeriod, ProductionDate, PicFileID, IRemark
    FROM SH_V_AssetInventoryDetail WHERE PlanDetailID = @PlanDetailID AND AdjustAmount < 0
END
GO

CREATE PROCEDURE SH_AssetInventory_GetDetailByPlanDetailID @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetInventoryDetail WHERE PlanDetailID = @PlanDetailID ORDER BY ID
END
GO

-- 盘点结果（发起审批的表单按资产类别 MaterialType 各一行：1 固定资产、2 低值易耗品）：账面数量及金额（Total*）、盘盈（PY*）、盘亏（PK*）数量、
-- 金额及占账面数量的比例（%），已盘项数占比（SamplingRatio %）
CREATE PROCEDURE SH_AssetInventory_GetResult @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.TotalAmount = 0 THEN 0 ELSE CAST(t.PYAmount * 100 / t.TotalAmount AS decimal(18,2)) END AS PYRatio,
        CASE WHEN t.TotalAmount = 0 THEN 0 ELSE CAST(t.PKAmount * 100 / t.TotalAmount AS decimal(18,2)) END AS PKRatio,
        CASE WHEN t.TotalCount = 0 THEN 0 ELSE CAST(t.CountedCount * 100.0 / t.TotalCount AS decimal(18,2)) END AS SamplingRatio
    FROM (SELECT AssetClass AS MaterialType, COUNT(*) AS TotalCount, SUM(CASE WHEN IsInventory = 1 THEN 1 ELSE 0 END) AS CountedCount,
            ISNULL(SUM(AccountAmount), 0) AS TotalAmount, ISNULL(SUM(AccountAmount * AccountPrice), 0) AS TotalBalance,
            ISNULL(SUM(ActualAmount), 0) AS ActualAmount,
            ISNULL(SUM(CASE WHEN AdjustAmount > 0 THEN AdjustAmount ELSE 0 END), 0) AS PYAmount,
            ISNULL(SUM(CASE WHEN AdjustAmount > 0 THEN AdjustAmount * AccountPrice ELSE 0 END), 0) AS PYBalance,
            ISNULL(SUM(CASE WHEN AdjustAmount < 0 THEN -AdjustAmount ELSE 0 END), 0) AS PKAmount,
            ISNULL(SUM(CASE WHEN AdjustAmount < 0 THEN -AdjustAmount * AccountPrice ELSE 0 END), 0) AS PKBalance
          FROM SH_V_AssetInventoryDetail WHERE PlanDetailID = @PlanDetailID GROUP BY AssetClass) t
END
GO

-- 结束盘点：未盘的资产不能结束；已结盘（2）
CREATE PROCEDURE SH_AssetInventory_Close @PlanDetailID bigint, @Action nvarchar(50) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    IF EXISTS (SELECT 1 FROM SH_AssetInventoryDetail WHERE PlanDetailID = @PlanDetailID AND IsInventory = 0)
    BEGIN
        SET @ErrMsg = '还有未盘点的资产，不能结束盘点!'
        RETURN -1
    END
    UPDATE SH_AssetInventoryPlanDetail SET SchemeStatus = 2, InventoryDate = GETDATE(), UpdateUserID = @UserID, UpdateDate = GETDATE() WHERE ID = @PlanDetailID
    RETURN 1
END
GO

-- 退回盘点（回到待盘点 1）
CREATE PROCEDURE SH_AssetInventory_Return @PlanDetailID bigint, @Action nvarchar(50) = NULL, @UserID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    UPDATE SH_AssetInventoryPlanDetail SET SchemeStatus = 1, UpdateUserID = @UserID, UpdateDate = GETDATE() WHERE ID = @PlanDetailID AND SchemeStatus IN (2, 3)
    IF @@ROWCOUNT = 0
    BEGIN
        SET @ErrMsg = '盘点任务未提交，无需退回!'
        RETURN -1
    END
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetInventory_UpdatePlanTaskStatus @Status int, @PlanDetailID nvarchar(50), @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    UPDATE SH_AssetInventoryPlanDetail SET SchemeStatus = @Status, UpdateDate = GETDATE() WHERE CONVERT(varchar(50), ID) = @PlanDetailID
    RETURN 1
END
GO

-- 同一仓库是否有另一个未完成的盘点任务
CREATE PROCEDURE SH_AssetInventory_CheckStoreHouseRepeat @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT COUNT(*) FROM SH_AssetInventoryPlanDetail a INNER JOIN SH_AssetInventoryPlanDetail b ON b.StoreHouseID = a.StoreHouseID AND b.ID <> a.ID
    WHERE a.ID = @PlanDetailID AND b.SchemeStatus IN (1, 2)
END
GO

CREATE PROCEDURE SH_AssetInventory_CheckTaskSubmitted @PlanDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT CASE WHEN SchemeStatus >= 2 THEN 1 ELSE 0 END FROM SH_AssetInventoryPlanDetail WHERE ID = @PlanDetailID
END
GO

CREATE PROCEDURE SH_AssetInventory_GetBPMStepID @TaskID nvarchar(100)
AS
BEGIN
    SET NOCOUNT ON
    SELECT BPMStepID FROM SH_AssetInventoryPlanDetail WHERE ErpProcessTaskID = @TaskID OR LanLingBPMIncident = @TaskID
END
GO

-- 分库连接串（城市的分库；本程序单库，无分库时为空）
CREATE PROCEDURE SH_AssetInventory_GetSubHouseConnStr @HouseId varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    SELECT M.DBConn FROM Wygl_System_SubPrecinctConfig A
    INNER JOIN CRM_HouseInfo C ON A.PrecinctID = C.ID
    INNER JOIN System_DBModule M ON A.SubConnConfigID = M.DBAccessID AND M.DBType = 2
    WHERE CONVERT(varchar(50), C.ID) = @HouseId
END
GO

-- 单项资产的当前账面数：在库数（库存结存 AccountAmount）及在用数（已审核领用出库未退回的 UseAmount）
CREATE PROCEDURE SH_AssetInventory_GetNowAccountAmount @DetailID varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    SELECT i.ID, ISNULL(mb.Amount, 0) AS AccountAmount,
        ISNULL((SELECT SUM(CASE WHEN o.MinUnitAmount > 0 THEN o.MinUnitAmount ELSE o.Amount END - o.BackAmount)
                FROM SH_AssetInOutStockBillDetail o INNER JOIN SH_AssetInOutStockBill ob ON ob.ID = o.BillID
                WHERE o.FromDetailID = i.RKDetailId AND i.RKDetailId > 0 AND ob.CheckStatus = 2 AND ISNULL(ob.IsDel, 0) = 0 AND ob.BusType LIKE '92%'), 0) AS UseAmount
    FROM SH_AssetInventoryDetail i LEFT JOIN SH_MaterialBalance mb ON mb.RKDetailId = i.RKDetailId
    WHERE CONVERT(varchar(50), i.ID) = @DetailID
END
GO

CREATE PROCEDURE SH_AssetInventory_UpdateNowAccountAmount @DetailID varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE i SET AccountAmount = ISNULL(mb.Amount, 0), AdjustAmount = i.ActualAmount - ISNULL(mb.Amount, 0)
    FROM SH_AssetInventoryDetail i LEFT JOIN SH_MaterialBalance mb ON mb.RKDetailId = i.RKDetailId
    WHERE CONVERT(varchar(50), i.ID) = @DetailID
    SELECT i.ID, i.AccountAmount, i.ActualAmount, i.AdjustAmount,
        ISNULL((SELECT SUM(CASE WHEN o.MinUnitAmount > 0 THEN o.MinUnitAmount ELSE o.Amount END - o.BackAmount)
                FROM SH_AssetInOutStockBillDetail o INNER JOIN SH_AssetInOutStockBill ob ON ob.ID = o.BillID
                WHERE o.FromDetailID = i.RKDetailId AND i.RKDetailId > 0 AND ob.CheckStatus = 2 AND ISNULL(ob.IsDel, 0) = 0 AND ob.BusType LIKE '92%'), 0) AS UseAmount
    FROM SH_AssetInventoryDetail i WHERE CONVERT(varchar(50), i.ID) = @DetailID
END
GO

CREATE PROCEDURE SH_AssetInventory_UpdateAsset @DetailID nvarchar(50), @AccountAmount nvarchar(50) = NULL, @AdjustAmount nvarchar(50) = NULL, @UserID bigint = 0,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    UPDATE SH_AssetInventoryDetail SET AccountAmount = CAST(COALESCE(NULLIF(@AccountAmount, ''), '0') AS decimal(18,4)),
        AdjustAmount = CAST(COALESCE(NULLIF(@AdjustAmount, ''), '0') AS decimal(18,4)),
        ActualAmount = CAST(COALESCE(NULLIF(@AccountAmount, ''), '0') AS decimal(18,4)) + CAST(COALESCE(NULLIF(@AdjustAmount, ''), '0') AS decimal(18,4)),
        IsInventory = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CONVERT(varchar(50), ID) = @DetailID
    RETURN 1
END
GO

-- 蓝凌流程回写盘点任务：2 通过（4），3 / 4 退回待盘点（1）
CREATE PROCEDURE SH_AssetInventory_BillCheck @CheckStatus int, @LanLingBPMIncident nvarchar(100), @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    UPDATE SH_AssetInventoryPlanDetail SET SchemeStatus = CASE WHEN @CheckStatus = 2 THEN 4 WHEN @CheckStatus IN (3, 4) THEN 1 ELSE 2 END, UpdateDate = GETDATE()
    WHERE LanLingBPMIncident = @LanLingBPMIncident
    RETURN 1
END
GO

-- 盘亏资产（已结盘的盘点的盘亏行）：@OnlyShowCanCompensation 1 只列还可赔偿的
CREATE PROCEDURE SH_AssetInventory_QueryDeficitList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @ViewRight varchar(20) = NULL, @OnlyShowCanCompensation varchar(10) = NULL,
    @PlanName nvarchar(200) = NULL, @MaterialName nvarchar(200) = NULL, @StoreHouseID varchar(20) = NULL, @Condition nvarchar(max) = NULL,
    @InventoryIDs nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    -- @InventoryIDs: the shortfall rows the compensation bill was opened for (comma list)
    SET @from = N' FROM SH_V_AssetInventoryDetail t WHERE t.AdjustAmount < 0 AND t.SchemeStatus >= 2
          AND (COALESCE(@InventoryIDs, '''') = '''' OR CHARINDEX('','' + CAST(t.ID AS varchar(20)) + '','', '','' + @InventoryIDs + '','') > 0)
          AND (COALESCE(@OnlyShowCanCompensation, '''') <> ''1'' OR t.LeftCompensationAmount > 0)
          AND (COALESCE(@PlanName, '''') = '''' OR t.PlanName LIKE ''%'' + @PlanName + ''%'')
          AND (COALESCE(@MaterialName, '''') = '''' OR t.MaterialName LIKE ''%'' + @MaterialName + ''%'')
          AND (COALESCE(@StoreHouseID, '''') = '''' OR CONVERT(varchar(20), t.StoreHouseID) = @StoreHouseID) ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @OnlyShowCanCompensation varchar(10), @PlanName nvarchar(200), @MaterialName nvarchar(200), @StoreHouseID varchar(20), @InventoryIDs nvarchar(max)'
    -- 赔偿单新开时的明细行（CompensationDetail）：盘亏行即 InventoryDetailID，可赔数量 LeftAmount，赔偿金额各项待填
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.ID DESC) AS RowNum, t.*, 1 AS rows, t.ID AS InventoryDetailID,
        t.LeftCompensationAmount AS LeftAmount, 0 AS FromTypeID, 0 AS HasInsuranceClaims, 0 AS InsuranceClaimsBalance, 0 AS CompensatorGap,
        0 AS PunishBalance, '''' AS CompensatorReason,
        CASE t.AssetClass WHEN 1 THEN ''固定资产'' WHEN 2 THEN ''低值易耗品'' ELSE '''' END AS AssetClassName' + @from
        + N') r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @OnlyShowCanCompensation, @PlanName, @MaterialName, @StoreHouseID, @InventoryIDs
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @OnlyShowCanCompensation, @PlanName, @MaterialName, @StoreHouseID, @InventoryIDs, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetInventory_QueryCompensateList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @PlanName nvarchar(200) = NULL, @MaterialName nvarchar(200) = NULL,
    @StoreHouseID varchar(20) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    EXEC SH_AssetInventory_QueryDeficitList @PageNum = @PageNum, @PageSize = @PageSize, @SearchUserID = @SearchUserID, @OnlyShowCanCompensation = '1',
        @PlanName = @PlanName, @MaterialName = @MaterialName, @StoreHouseID = @StoreHouseID, @Condition = @Condition
END
GO

-- ===================================================================================== 资产赔偿

CREATE VIEW SH_V_AssetCompensationBill AS
SELECT b.*, ch.HouseName, s.StoreHouseName, CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseTypeName,
       cp.DepartmentName AS CompanyName, dp.DepartmentName AS ApplyDeptName, b.ApplyDeptId AS DepartmentID, dp.DepartmentName AS DepartmentName,
       (SELECT ISNULL(SUM(x.TotalMoney), 0) FROM SH_AssetCompensationBillDetail x WHERE x.BillID = b.ID) AS TotalMoney
FROM SH_AssetCompensationBill b
LEFT JOIN CRM_HouseInfo ch ON CONVERT(varchar(50), ch.ID) = b.HouseId
LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
LEFT JOIN System_Department cp ON CONVERT(varchar(50), cp.DepartmentID) = b.CompanyId
LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = b.ApplyDeptId
GO

CREATE PROCEDURE SH_AssetCompensationBill_QueryList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @ViewRight varchar(20) = NULL, @BillNo nvarchar(100) = NULL,
    @CheckStatus varchar(20) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetCompensationBill b
        WHERE ISNULL(b.IsDel, 0) = 0
          AND (COALESCE(@BillNo, '''') = '''' OR b.BillNo LIKE ''%'' + @BillNo + ''%'')
          AND (COALESCE(@CheckStatus, '''') = '''' OR CONVERT(varchar(20), b.CheckStatus) = @CheckStatus) ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @BillNo nvarchar(100), @CheckStatus varchar(20)'
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY b.ID DESC) AS RowNum, b.*' + @from
        + N') r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BillNo, @CheckStatus
    SET @sql = N'SELECT @Total = COUNT(*)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BillNo, @CheckStatus, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetCompensationBill_GetByID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetCompensationBill WHERE ID = @BillID
END
GO

CREATE PROCEDURE SH_AssetCompensationBillDetail_GetByBillID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.*, i.MaterialCode, i.MaterialName, i.Brand, i.Spec, i.Model, i.NCCode, i.MinUnitName, i.BuyDate, i.StockAmount,
        CASE d.AssetClass WHEN 1 THEN '固定资产' WHEN 2 THEN '低值易耗品' ELSE '' END AS AssetClassName,
        i.LeftCompensationAmount + d.Amount AS LeftAmount, i.LeftCompensationAmount, b.CheckStatus
    FROM SH_AssetCompensationBillDetail d
    INNER JOIN SH_AssetCompensationBill b ON b.ID = d.BillID
    LEFT JOIN SH_V_AssetInventoryDetail i ON i.ID = d.InventoryDetailID
    WHERE d.BillID = @BillID ORDER BY d.ID
END
GO

-- 保存赔偿单（AssetCompensationBillE 表头；明细 AssetCompensationBillDetailE 以 @DetailXml 传入，每行一条盘亏资产）：
-- 新单生成单号，改单（未提交 0 / 被回退 3）时表头更新、明细整体重写；总金额 = 数量 × 账面单价（页面未算时）
CREATE PROCEDURE SH_AssetCompensationBill_Save
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL,
    @Title nvarchar(500) = NULL, @KeyLock int = 0, @CompanyId nvarchar(50) = NULL,
    @HouseId nvarchar(50) = NULL, @HouseType int = 0, @StoreHouseId bigint = 0,
    @ApplyDeptId nvarchar(50) = NULL, @ApplyUserID bigint = 0, @ApplyUserName nvarchar(100) = NULL,
    @IsContainFixedAsset int = 0, @IsContainFinanceAccountAsset int = 0, @InvoiceType int = 0,
    @CompensatorUserID bigint = 0, @CompensatorUserName nvarchar(100) = NULL, @HasEMSAccount int = 0,
    @CompensatorDeptID nvarchar(50) = NULL, @CompensatorDeptName nvarchar(200) = NULL, @CompensatorDeptManagerAccount nvarchar(100) = NULL,
    @CompensatorDeptManagerName nvarchar(100) = NULL, @CompensationWay int = 0, @SalarySpecialistAccount nvarchar(100) = NULL,
    @SalarySpecialistName nvarchar(100) = NULL, @FinanceDeptAssetACCTAccount nvarchar(100) = NULL, @FinanceDeptAssetACCTName nvarchar(100) = NULL,
    @ServiceCenterManagerAccount nvarchar(100) = NULL, @ServiceCenterManagerName nvarchar(100) = NULL, @AreaMaintainerAccount nvarchar(100) = NULL,
    @AreaMaintainerName nvarchar(100) = NULL, @AreaLeaderAccount nvarchar(100) = NULL, @AreaLeaderName nvarchar(100) = NULL,
    @GroupLeaderAccount nvarchar(100) = NULL, @GroupLeaderName nvarchar(100) = NULL, @FileID bigint = 0,
    @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int, @n int, @bad nvarchar(200)
    SET @ErrMsg = ''
    IF COALESCE(@ID, 0) > 0
    BEGIN
        SELECT @Old = CheckStatus FROM SH_AssetCompensationBill WHERE ID = @ID AND ISNULL(IsDel, 0) = 0
        IF @Old IS NULL
        BEGIN
            SET @ErrMsg = '单据不存在!'
            RETURN -1
        END
        IF @Old NOT IN (0, 3)
        BEGIN
            SET @ErrMsg = '单据已提交审批，不能修改!'
            RETURN -2
        END
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    CREATE TABLE #Line (RowNo int, MaterialID bigint, AssetClass int, AssetCode nvarchar(100), Amount decimal(18,4), Price decimal(18,4), AccountPrice decimal(18,4), TotalMoney decimal(18,4), UseAgeLimit int, UsedAge int, DepreciatedWorth decimal(18,4), HasInsuranceClaims int, InsuranceClaimsBalance decimal(18,4), CompensatorGap decimal(18,4), PunishBalance decimal(18,4), Invoice nvarchar(200), DrawUserID nvarchar(50), DrawUserName nvarchar(100), CompensatorReason nvarchar(1000), Remark nvarchar(1000), RKDetailID bigint, FromTypeID int, InventoryDetailID bigint)
    INSERT INTO #Line (RowNo, MaterialID, AssetClass, AssetCode, Amount, Price, AccountPrice, TotalMoney, UseAgeLimit, UsedAge, DepreciatedWorth, HasInsuranceClaims, InsuranceClaimsBalance, CompensatorGap, PunishBalance, Invoice, DrawUserID, DrawUserName, CompensatorReason, Remark, RKDetailID, FromTypeID, InventoryDetailID)
    SELECT RowNo,
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'MaterialID' THEN Value END), ''), '0') AS bigint),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'AssetClass' THEN Value END), ''), '0') AS int),
        MAX(CASE WHEN Name = 'AssetCode' THEN Value END),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'Amount' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'Price' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'AccountPrice' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'TotalMoney' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'UseAgeLimit' THEN Value END), ''), '0') AS int),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'UsedAge' THEN Value END), ''), '0') AS int),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'DepreciatedWorth' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'HasInsuranceClaims' THEN Value END), ''), '0') AS int),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'InsuranceClaimsBalance' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'CompensatorGap' THEN Value END), ''), '0') AS decimal(18,4)),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'PunishBalance' THEN Value END), ''), '0') AS decimal(18,4)),
        MAX(CASE WHEN Name = 'Invoice' THEN Value END),
        MAX(CASE WHEN Name = 'DrawUserID' THEN Value END),
        MAX(CASE WHEN Name = 'DrawUserName' THEN Value END),
        MAX(CASE WHEN Name = 'CompensatorReason' THEN Value END),
        MAX(CASE WHEN Name = 'Remark' THEN Value END),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'RKDetailID' THEN Value END), ''), '0') AS bigint),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'FromTypeID' THEN Value END), ''), '0') AS int),
        CAST(ISNULL(NULLIF(MAX(CASE WHEN Name = 'InventoryDetailID' THEN Value END), ''), '0') AS bigint)
    FROM #XmlAttr GROUP BY RowNo
    SELECT @n = COUNT(*) FROM #Line
    IF @n = 0
    BEGIN
        SET @ErrMsg = '请添加明细!'
        RETURN -1
    END
    SELECT TOP 1 @bad = ISNULL(AssetCode, CONVERT(varchar(20), MaterialID)) FROM #Line WHERE Amount <= 0
    IF @bad IS NOT NULL
    BEGIN
        SET @ErrMsg = '赔偿数量须大于0:' + @bad
        RETURN -1
    END
    SELECT TOP 1 @bad = ISNULL(l.AssetCode, CONVERT(varchar(20), l.MaterialID)) FROM #Line l
    INNER JOIN SH_V_AssetInventoryDetail i ON i.ID = l.InventoryDetailID
    WHERE l.Amount > i.LeftCompensationAmount + ISNULL((SELECT SUM(x.Amount) FROM SH_AssetCompensationBillDetail x
                                                       WHERE x.BillID = @ID AND x.InventoryDetailID = l.InventoryDetailID), 0)
    IF @bad IS NOT NULL
    BEGIN
        SET @ErrMsg = '赔偿数量超过盘亏未赔偿数量:' + @bad
        RETURN -1
    END
    UPDATE #Line SET TotalMoney = Amount * CASE WHEN AccountPrice > 0 THEN AccountPrice ELSE Price END WHERE ISNULL(TotalMoney, 0) = 0
    IF COALESCE(@ID, 0) > 0
    BEGIN
        UPDATE SH_AssetCompensationBill SET Title = @Title, KeyLock = @KeyLock, CompanyId = @CompanyId,
            HouseId = @HouseId, HouseType = @HouseType, StoreHouseId = @StoreHouseId,
            ApplyDeptId = @ApplyDeptId, ApplyUserID = @ApplyUserID, ApplyUserName = @ApplyUserName,
            IsContainFixedAsset = @IsContainFixedAsset, IsContainFinanceAccountAsset = @IsContainFinanceAccountAsset, InvoiceType = @InvoiceType,
            CompensatorUserID = @CompensatorUserID, CompensatorUserName = @CompensatorUserName, HasEMSAccount = @HasEMSAccount,
            CompensatorDeptID = @CompensatorDeptID, CompensatorDeptName = @CompensatorDeptName, CompensatorDeptManagerAccount = @CompensatorDeptManagerAccount,
            CompensatorDeptManagerName = @CompensatorDeptManagerName, CompensationWay = @CompensationWay, SalarySpecialistAccount = @SalarySpecialistAccount,
            SalarySpecialistName = @SalarySpecialistName, FinanceDeptAssetACCTAccount = @FinanceDeptAssetACCTAccount, FinanceDeptAssetACCTName = @FinanceDeptAssetACCTName,
            ServiceCenterManagerAccount = @ServiceCenterManagerAccount, ServiceCenterManagerName = @ServiceCenterManagerName, AreaMaintainerAccount = @AreaMaintainerAccount,
            AreaMaintainerName = @AreaMaintainerName, AreaLeaderAccount = @AreaLeaderAccount, AreaLeaderName = @AreaLeaderName,
            GroupLeaderAccount = @GroupLeaderAccount, GroupLeaderName = @GroupLeaderName, FileID = @FileID,
            Remark = @Remark, UpdateUserID = @OperatorID, UpdateDate = GETDATE()
        WHERE ID = @ID
        DELETE FROM SH_AssetCompensationBillDetail WHERE BillID = @ID
    END
    ELSE
    BEGIN
        IF COALESCE(@BillNo, '') = ''
            EXEC SH_NewBillNo 'PC', @BillNo OUTPUT
        IF COALESCE(@ApplyUserID, 0) = 0
            SELECT @ApplyUserID = UserID, @ApplyUserName = COALESCE(NULLIF(@ApplyUserName, ''), UserName) FROM System_Users WHERE UserID = @OperatorID
        INSERT INTO SH_AssetCompensationBill (BillNo, CheckStatus, Title, KeyLock, CompanyId, HouseId, HouseType, StoreHouseId, ApplyDeptId, ApplyUserID, ApplyUserName, IsContainFixedAsset, IsContainFinanceAccountAsset, InvoiceType, CompensatorUserID, CompensatorUserName, HasEMSAccount, CompensatorDeptID, CompensatorDeptName, CompensatorDeptManagerAccount, CompensatorDeptManagerName, CompensationWay, SalarySpecialistAccount, SalarySpecialistName, FinanceDeptAssetACCTAccount, FinanceDeptAssetACCTName, ServiceCenterManagerAccount, ServiceCenterManagerName, AreaMaintainerAccount, AreaMaintainerName, AreaLeaderAccount, AreaLeaderName, GroupLeaderAccount, GroupLeaderName, FileID,
            InventoryDetailID, Remark, SubmitDate, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
        VALUES (@BillNo, 0, @Title, @KeyLock, @CompanyId, @HouseId, @HouseType, @StoreHouseId, @ApplyDeptId, @ApplyUserID, @ApplyUserName, @IsContainFixedAsset, @IsContainFinanceAccountAsset, @InvoiceType, @CompensatorUserID, @CompensatorUserName, @HasEMSAccount, @CompensatorDeptID, @CompensatorDeptName, @CompensatorDeptManagerAccount, @CompensatorDeptManagerName, @CompensationWay, @SalarySpecialistAccount, @SalarySpecialistName, @FinanceDeptAssetACCTAccount, @FinanceDeptAssetACCTName, @ServiceCenterManagerAccount, @ServiceCenterManagerName, @AreaMaintainerAccount, @AreaMaintainerName, @AreaLeaderAccount, @AreaLeaderName, @GroupLeaderAccount, @GroupLeaderName, @FileID,
            (SELECT MIN(InventoryDetailID) FROM #Line), @Remark, GETDATE(), @OperatorID, GETDATE(), @OperatorID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    INSERT INTO SH_AssetCompensationBillDetail (BillID, MaterialID, AssetClass, AssetCode, Amount, Price, AccountPrice, TotalMoney, UseAgeLimit, UsedAge, DepreciatedWorth, HasInsuranceClaims, InsuranceClaimsBalance, CompensatorGap, PunishBalance, Invoice, DrawUserID, DrawUserName, CompensatorReason, Remark, RKDetailID, FromTypeID, InventoryDetailID)
    SELECT @ID, MaterialID, AssetClass, AssetCode, Amount, Price, AccountPrice, TotalMoney, UseAgeLimit, UsedAge, DepreciatedWorth, HasInsuranceClaims, InsuranceClaimsBalance, CompensatorGap, PunishBalance, Invoice, DrawUserID, DrawUserName, CompensatorReason, Remark, RKDetailID, FromTypeID, InventoryDetailID FROM #Line ORDER BY RowNo
    DROP TABLE #Line
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetCompensationBill_Delete @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List nvarchar(max)
    SET @List = ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ','
    CREATE TABLE #Refused (ID bigint, BillNo nvarchar(100), Reason nvarchar(200))
    INSERT INTO #Refused (ID, BillNo, Reason)
    SELECT ID, BillNo, '单据已提交审批或已审核，不能删除' FROM SH_AssetCompensationBill
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND CheckStatus NOT IN (0, 3)
    UPDATE SH_AssetCompensationBill SET IsDel = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND ID NOT IN (SELECT ID FROM #Refused)
    SELECT ID, BillNo, Reason FROM #Refused
    DROP TABLE #Refused
END
GO

-- 赔偿单任务状态（作废 4 等）
CREATE PROCEDURE SH_AssetCompensationBill_UpdateTaskStatus @Status int, @TaskID nvarchar(100) = NULL, @ID nvarchar(50) = NULL, @DBID nvarchar(50) = NULL,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ErrMsg = ''
    UPDATE SH_AssetCompensationBill SET CheckStatus = @Status, ErpProcessTaskID = COALESCE(NULLIF(@TaskID, ''), ErpProcessTaskID), UpdateDate = GETDATE()
    WHERE CONVERT(varchar(50), ID) = @ID
    IF @@ROWCOUNT = 0
    BEGIN
        SET @ErrMsg = '单据不存在!'
        RETURN -1
    END
    RETURN 1
END
GO

-- ===================================================================================== 跨集团调拨

CREATE VIEW SH_V_AssetCrossGroupBill AS
SELECT b.*, ch.HouseName, s.StoreHouseName, cp.DepartmentName AS CompanyName, od.DepartmentName AS DeptName, b.ApplyDeptId AS DepartmentID,
       dp.DepartmentName AS DepartmentName,
       (SELECT ISNULL(SUM(x.TotalMoney), 0) FROM SH_AssetCrossGroupBillDetail x WHERE x.BillID = b.ID) AS TotalMoney
FROM SH_AssetCrossGroupStockBill b
LEFT JOIN CRM_HouseInfo ch ON CONVERT(varchar(50), ch.ID) = b.HouseId
LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
LEFT JOIN System_Department cp ON CONVERT(varchar(50), cp.DepartmentID) = b.CompanyId
LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = b.ApplyDeptId
LEFT JOIN System_Department od ON CONVERT(varchar(50), od.DepartmentID) = b.OutDeptId
GO

CREATE PROCEDURE SH_AssetCrossGroupBill_QueryList
    @PageNum int = 0, @PageSize int = 20, @SearchUserID bigint = 0, @ViewRight varchar(20) = NULL, @BillNo nvarchar(100) = NULL,
    @CheckStatus varchar(20) = NULL, @Condition nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max), @Total int, @params nvarchar(1000)
    SET @from = N' FROM SH_V_AssetCrossGroupBill b LEFT JOIN SH_AssetCrossGroupBillDetail d ON d.BillID = b.ID LEFT JOIN SH_Material m ON m.ID = d.MaterialID
        LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = d.Unit
        LEFT JOIN SH_AssetInOutStockBillDetail rd ON rd.ID = d.FromDetailID LEFT JOIN SH_AssetInOutStockBill rb ON rb.ID = rd.BillID
        WHERE ISNULL(b.IsDel, 0) = 0
          AND (COALESCE(@BillNo, '''') = '''' OR b.BillNo LIKE ''%'' + @BillNo + ''%'')
          AND (COALESCE(@CheckStatus, '''') = '''' OR CONVERT(varchar(20), b.CheckStatus) = @CheckStatus) ' + COALESCE(@Condition, N'')
    SET @params = N'@PageNum int, @PageSize int, @BillNo nvarchar(100), @CheckStatus varchar(20)'
    -- 每张单据一行：明细只用于 @Condition 的筛选
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY b.ID DESC) AS RowNum, b.ID, b.BillNo, b.CheckStatus, b.CompanyName, b.HouseName,
        b.StoreHouseName, b.ApplyUserName, b.InGroupName, b.InCompanyName, b.InDeptName, b.InvoiceName, b.ProcessTaskID, b.DBID, b.InOutStockDate,
        b.CreateDate, b.CreateUserID, b.Remark FROM SH_V_AssetCrossGroupBill b WHERE b.ID IN (SELECT b.ID' + @from
        + N')) r WHERE RowNum > @PageNum * @PageSize AND RowNum <= (@PageNum + 1) * @PageSize ORDER BY RowNum'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BillNo, @CheckStatus
    SET @sql = N'SELECT @Total = COUNT(DISTINCT b.ID)' + @from
    SET @params = @params + N', @Total int OUTPUT'
    EXEC sp_executesql @sql, @params, @PageNum, @PageSize, @BillNo, @CheckStatus, @Total OUTPUT
    SELECT @Total AS TotalCount
END
GO

CREATE PROCEDURE SH_AssetCrossGroupBill_GetByID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetCrossGroupBill WHERE ID = @BillID
END
GO

-- 调出方（出库）信息：跨集团调拨单本身即调出单
CREATE PROCEDURE SH_AssetCrossGroupBill_GetOutStockBill @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM SH_V_AssetCrossGroupBill WHERE ID = @BillID
END
GO

CREATE PROCEDURE SH_AssetCrossGroupBillDetail_GetByBillID @BillID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.*, m.MaterialName, ISNULL(u.ParamValueName, d.Unit) AS MinUnitName, rb.InOutStockDate AS RKDate, rb.InvoiceType,
        CASE d.AssetClass WHEN 1 THEN '固定资产' WHEN 2 THEN '低值易耗品' ELSE '' END AS AssetClassName,
        ISNULL(mb.Amount, 0) - ISNULL(mb.FreezeAmount, 0) AS StockAmount, cb.InvoiceName
    FROM SH_AssetCrossGroupBillDetail d
    INNER JOIN SH_AssetCrossGroupStockBill cb ON cb.ID = d.BillID
    LEFT JOIN SH_Material m ON m.ID = d.MaterialID
    LEFT JOIN System_ParamValue u ON u.ParamTypeID = 1060 AND CONVERT(varchar(20), u.ParamValueID) = d.Unit
    LEFT JOIN SH_AssetInOutStockBillDetail rd ON rd.ID = d.FromDetailID
    LEFT JOIN SH_AssetInOutStockBill rb ON rb.ID = rd.BillID
    LEFT JOIN SH_MaterialBalance mb ON mb.RKDetailId = d.FromDetailID
    WHERE d.BillID = @BillID ORDER BY d.ID
END
GO

-- 保存跨集团调拨单（AssetCrossGroupBillE：BillNo、标题、调出部门及其负责人、调入集团 / 公司 / 部门 / 项目及原因和负责人、财务、附件；
-- 明细同出入库单明细，FromDetailID 为所调出的入库明细）：来源库存须足够
CREATE PROCEDURE SH_AssetCrossGroupBill_Save
    @ID bigint = 0, @Remark nvarchar(2000) = NULL, @UpdateUserID bigint = 0, @BillNo nvarchar(100) = NULL, @Title nvarchar(500) = NULL,
    @IsContainFixedAsset int = 0, @IsContainFinancialAccountAsset int = 0, @FinancialName nvarchar(100) = NULL, @FinancialAccount nvarchar(100) = NULL,
    @FileID bigint = 0, @MoveOutHouse nvarchar(200) = NULL, @InvoiceBelongHouse nvarchar(200) = NULL, @OutDeptId nvarchar(50) = NULL,
    @InGroupName nvarchar(200) = NULL, @InCompanyName nvarchar(200) = NULL, @InDeptName nvarchar(200) = NULL, @InHouseName nvarchar(200) = NULL,
    @InReason nvarchar(1000) = NULL, @InDeptAssetManager nvarchar(100) = NULL, @InDeptAssetManagerAccount nvarchar(100) = NULL,
    @InDeptChargePerson nvarchar(100) = NULL, @InDeptChargePersonName nvarchar(100) = NULL, @InDeptCheckAccount nvarchar(100) = NULL,
    @InDeptCheckName nvarchar(100) = NULL, @InDeptFixManage nvarchar(100) = NULL, @InDeptFixManageName nvarchar(100) = NULL,
    @InDeptHeadPerson nvarchar(100) = NULL, @InDeptHeadPersonName nvarchar(100) = NULL, @OutDeptChargePerson nvarchar(100) = NULL,
    @OutDeptChargePersonName nvarchar(100) = NULL, @OutDeptCheckAccount nvarchar(100) = NULL, @OutDeptCheckName nvarchar(100) = NULL,
    @OutDeptFixManage nvarchar(100) = NULL, @OutDeptFixManageName nvarchar(100) = NULL, @OutDeptHeadPerson nvarchar(100) = NULL,
    @OutDeptHeadPersonName nvarchar(100) = NULL, @DetailXml nvarchar(max) = NULL, @OperatorID bigint = 0, @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Old int, @bad nvarchar(200), @StoreHouseId bigint
    SET @ErrMsg = ''
    IF COALESCE(@ID, 0) > 0
    BEGIN
        SELECT @Old = CheckStatus FROM SH_AssetCrossGroupStockBill WHERE ID = @ID AND ISNULL(IsDel, 0) = 0
        IF @Old IS NULL
        BEGIN
            SET @ErrMsg = '单据不存在!'
            RETURN -1
        END
        IF @Old NOT IN (0, 3)
        BEGIN
            SET @ErrMsg = '单据已提交审批，不能修改!'
            RETURN -2
        END
    END
    CREATE TABLE #XmlAttr (RowNo int, Name nvarchar(200), Value nvarchar(4000))
    EXEC SH_XmlToRows @DetailXml
    CREATE TABLE #Line (RowNo int, MaterialID bigint, MaterialCode nvarchar(100), AssetClass int, NCCode nvarchar(100), AssetCode nvarchar(100),
        Brand nvarchar(200), Spec nvarchar(200), Model nvarchar(200), Unit nvarchar(50), Amount decimal(18,4), Price decimal(18,4),
        MinUnitAmount decimal(18,4), StockPrice decimal(18,4), TotalMoney decimal(18,4), FromDetailID bigint)
    INSERT INTO #Line
    SELECT RowNo, CAST(COALESCE(MAX(CASE WHEN Name = 'MaterialID' THEN Value END), '0') AS bigint), MAX(CASE WHEN Name = 'MaterialCode' THEN Value END),
        CAST(COALESCE(MAX(CASE WHEN Name = 'AssetClass' THEN Value END), '1') AS int), MAX(CASE WHEN Name = 'NCCode' THEN Value END),
        MAX(CASE WHEN Name = 'AssetCode' THEN Value END), MAX(CASE WHEN Name = 'Brand' THEN Value END), MAX(CASE WHEN Name = 'Spec' THEN Value END),
        MAX(CASE WHEN Name = 'Model' THEN Value END), MAX(CASE WHEN Name = 'Unit' THEN Value END),
        CAST(COALESCE(MAX(CASE WHEN Name = 'Amount' THEN Value END), '0') AS decimal(18,4)), CAST(COALESCE(MAX(CASE WHEN Name = 'Price' THEN Value END), '0') AS decimal(18,4)),
        CAST(COALESCE(MAX(CASE WHEN Name = 'MinUnitAmount' THEN Value END), '0') AS decimal(18,4)), CAST(COALESCE(MAX(CASE WHEN Name = 'StockPrice' THEN Value END), '0') AS decimal(18,4)),
        CAST(COALESCE(MAX(CASE WHEN Name = 'TotalMoney' THEN Value END), '0') AS decimal(18,4)), CAST(COALESCE(MAX(CASE WHEN Name = 'FromDetailID' THEN Value END), '0') AS bigint)
    FROM #XmlAttr GROUP BY RowNo
    IF NOT EXISTS (SELECT 1 FROM #Line)
    BEGIN
        SET @ErrMsg = '请添加明细!'
        RETURN -1
    END
    SELECT TOP 1 @bad = COALESCE(l.MaterialCode, '') FROM #Line l LEFT JOIN SH_MaterialBalance mb ON mb.RKDetailId = l.FromDetailID
    WHERE mb.ID IS NULL OR mb.Amount - mb.FreezeAmount
              + ISNULL((SELECT SUM(CASE WHEN o.MinUnitAmount > 0 THEN o.MinUnitAmount ELSE o.Amount END) FROM SH_AssetCrossGroupBillDetail o
                        WHERE o.BillID = COALESCE(@ID, 0) AND o.FromDetailID = l.FromDetailID), 0)
              < CASE WHEN l.MinUnitAmount > 0 THEN l.MinUnitAmount ELSE l.Amount END
    IF @bad IS NOT NULL
    BEGIN
        SET @ErrMsg = '库存不足:' + @bad
        RETURN -4
    END
    SELECT TOP 1 @StoreHouseId = mb.StoreHouseID FROM #Line l INNER JOIN SH_MaterialBalance mb ON mb.RKDetailId = l.FromDetailID
    CREATE TABLE #OldFrom (FromDetailID bigint)
    BEGIN TRAN
    IF COALESCE(@ID, 0) > 0
    BEGIN
        UPDATE SH_AssetCrossGroupStockBill SET Remark = @Remark, StoreHouseId = @StoreHouseId, Title = @Title, IsContainFixedAsset = @IsContainFixedAsset,
            IsContainFinancialAccountAsset = @IsContainFinancialAccountAsset, FinancialName = @FinancialName, FinancialAccount = @FinancialAccount,
            FileID = @FileID, MoveOutHouse = @MoveOutHouse, InvoiceBelongHouse = @InvoiceBelongHouse, OutDeptId = @OutDeptId,
            InGroupName = @InGroupName, InCompanyName = @InCompanyName, InDeptName = @InDeptName, InHouseName = @InHouseName, InReason = @InReason,
            InDeptAssetManager = @InDeptAssetManager, InDeptAssetManagerAccount = @InDeptAssetManagerAccount, InDeptChargePerson = @InDeptChargePerson,
            InDeptChargePersonName = @InDeptChargePersonName, InDeptCheckAccount = @InDeptCheckAccount, InDeptCheckName = @InDeptCheckName,
            InDeptFixManage = @InDeptFixManage, InDeptFixManageName = @InDeptFixManageName, InDeptHeadPerson = @InDeptHeadPerson,
            InDeptHeadPersonName = @InDeptHeadPersonName, OutDeptChargePerson = @OutDeptChargePerson, OutDeptChargePersonName = @OutDeptChargePersonName,
            OutDeptCheckAccount = @OutDeptCheckAccount, OutDeptCheckName = @OutDeptCheckName, OutDeptFixManage = @OutDeptFixManage,
            OutDeptFixManageName = @OutDeptFixManageName, OutDeptHeadPerson = @OutDeptHeadPerson, OutDeptHeadPersonName = @OutDeptHeadPersonName,
            UpdateUserID = @OperatorID, UpdateDate = GETDATE() WHERE ID = @ID
        INSERT INTO #OldFrom (FromDetailID) SELECT FromDetailID FROM SH_AssetCrossGroupBillDetail WHERE BillID = @ID AND FromDetailID > 0
        DELETE FROM SH_AssetCrossGroupBillDetail WHERE BillID = @ID
    END
    ELSE
    BEGIN
        IF COALESCE(@BillNo, '') = ''
            EXEC SH_NewBillNo 'KJTDB', @BillNo OUTPUT
        INSERT INTO SH_AssetCrossGroupStockBill (BillNo, CheckStatus, StoreHouseId, HouseId, CompanyId, ApplyUserAccount, ApplyUserName, ApplyDeptId,
            InOutStockDate, Remark, Title, IsContainFixedAsset, IsContainFinancialAccountAsset, FinancialName, FinancialAccount, FileID, MoveOutHouse,
            InvoiceBelongHouse, OutDeptId, InGroupName, InCompanyName, InDeptName, InHouseName, InReason, InDeptAssetManager, InDeptAssetManagerAccount,
            InDeptChargePerson, InDeptChargePersonName, InDeptCheckAccount, InDeptCheckName, InDeptFixManage, InDeptFixManageName, InDeptHeadPerson,
            InDeptHeadPersonName, OutDeptChargePerson, OutDeptChargePersonName, OutDeptCheckAccount, OutDeptCheckName, OutDeptFixManage,
            OutDeptFixManageName, OutDeptHeadPerson, OutDeptHeadPersonName, CreateUserID, UpdateUserID)
        SELECT @BillNo, 0, @StoreHouseId, (SELECT CONVERT(varchar(50), HouseId) FROM SH_StoreHouse WHERE ID = @StoreHouseId),
            CONVERT(varchar(50), u.DepartmentID), u.Account, u.UserName, CONVERT(varchar(50), u.DepartmentID), CONVERT(varchar(10), GETDATE(), 120),
            @Remark, @Title, @IsContainFixedAsset, @IsContainFinancialAccountAsset, @FinancialName, @FinancialAccount, @FileID, @MoveOutHouse,
            @InvoiceBelongHouse, @OutDeptId, @InGroupName, @InCompanyName, @InDeptName, @InHouseName, @InReason, @InDeptAssetManager, @InDeptAssetManagerAccount,
            @InDeptChargePerson, @InDeptChargePersonName, @InDeptCheckAccount, @InDeptCheckName, @InDeptFixManage, @InDeptFixManageName, @InDeptHeadPerson,
            @InDeptHeadPersonName, @OutDeptChargePerson, @OutDeptChargePersonName, @OutDeptCheckAccount, @OutDeptCheckName, @OutDeptFixManage,
            @OutDeptFixManageName, @OutDeptHeadPerson, @OutDeptHeadPersonName, @OperatorID, @OperatorID
        FROM System_Users u WHERE u.UserID = @OperatorID
        SET @ID = SCOPE_IDENTITY()
    END
    INSERT INTO SH_AssetCrossGroupBillDetail (BillID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price,
        MinUnitAmount, StockPrice, TotalMoney, FromDetailID)
    SELECT @ID, MaterialID, MaterialCode, AssetClass, NCCode, AssetCode, Brand, Spec, Model, Unit, Amount, Price, MinUnitAmount, StockPrice,
        CASE WHEN TotalMoney = 0 THEN CASE WHEN MinUnitAmount > 0 THEN MinUnitAmount ELSE Amount END * CASE WHEN StockPrice > 0 THEN StockPrice ELSE Price END ELSE TotalMoney END,
        FromDetailID
    FROM #Line ORDER BY RowNo
    INSERT INTO #OldFrom (FromDetailID) SELECT FromDetailID FROM #Line
    EXEC SH_AssetStock_RefreshFreezeRows
    COMMIT
    DROP TABLE #OldFrom
    DROP TABLE #Line
    DROP TABLE #XmlAttr
    RETURN 1
END
GO

CREATE PROCEDURE SH_AssetCrossGroupBill_Delete @IDS nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List nvarchar(max)
    SET @List = ',' + REPLACE(COALESCE(@IDS, ''), ' ', '') + ','
    CREATE TABLE #Refused (ID bigint, BillNo nvarchar(100), Reason nvarchar(200))
    INSERT INTO #Refused (ID, BillNo, Reason)
    SELECT ID, BillNo, '单据已提交审批或已审核，不能删除' FROM SH_AssetCrossGroupStockBill
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND CheckStatus NOT IN (0, 3)
    UPDATE SH_AssetCrossGroupStockBill SET IsDel = 1, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 AND ID NOT IN (SELECT ID FROM #Refused)
    CREATE TABLE #OldFrom (FromDetailID bigint)
    INSERT INTO #OldFrom (FromDetailID) SELECT d.FromDetailID FROM SH_AssetCrossGroupBillDetail d
    WHERE CHARINDEX(',' + CAST(d.BillID AS varchar(20)) + ',', @List) > 0
    EXEC SH_AssetStock_RefreshFreezeRows
    SELECT ID, BillNo, Reason FROM #Refused
    DROP TABLE #Refused
END
GO

-- 跨集团调拨任务状态（@DetailID 单据ID；2 通过时扣减来源库存，5 作废）
CREATE PROCEDURE SH_AssetCrossGroupBill_UpdateStatus @Status int, @TaskID nvarchar(100) = NULL, @DetailID nvarchar(100) = NULL, @Remark nvarchar(max) = NULL,
    @ErrMsg nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @Old int
    SET @ErrMsg = ''
    SELECT @ID = ID, @Old = CheckStatus FROM SH_AssetCrossGroupStockBill WHERE CONVERT(varchar(100), ID) = @DetailID OR (COALESCE(@TaskID, '') <> '' AND ProcessTaskID = @TaskID)
    IF @ID IS NULL
    BEGIN
        SET @ErrMsg = '单据不存在!'
        RETURN -1
    END
    IF @Old = 2
    BEGIN
        SET @ErrMsg = '单据已审核，不能变更状态!'
        RETURN -2
    END
    UPDATE SH_AssetCrossGroupStockBill SET CheckStatus = @Status, ProcessTaskID = COALESCE(NULLIF(@TaskID, ''), ProcessTaskID),
        Remark = CASE WHEN COALESCE(@Remark, '') = '' THEN Remark ELSE @Remark END, UpdateDate = GETDATE()
    WHERE ID = @ID
    IF @Status = 2
        UPDATE mb SET Amount = mb.Amount - CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END,
            Balance = mb.Balance - d.TotalMoney, UpdateDate = GETDATE()
        FROM SH_MaterialBalance mb INNER JOIN SH_AssetCrossGroupBillDetail d ON d.FromDetailID = mb.RKDetailId
        WHERE d.BillID = @ID
    CREATE TABLE #OldFrom (FromDetailID bigint)
    INSERT INTO #OldFrom (FromDetailID) SELECT FromDetailID FROM SH_AssetCrossGroupBillDetail WHERE BillID = @ID
    EXEC SH_AssetStock_RefreshFreezeRows
    RETURN 1
END
GO

-- ===================================================================================== NC 同步（旧仓储出入库单、退料单）

-- 待同步 NC 的单据（StoreHouseNCHandler、StoreHouseNCSync.SubmitReturnToNC）：@BillIDs 单据ID（逗号分隔），@BillType NC 单据类型
-- （1 入库、2 出库、3 红冲入库、4 退料、5 调拨入库 9009、6 调拨出库 9008）。已审核、未同步成功（NCSyncStatus 0/5/6/8）、不需重新生成附件的单据
-- 每张一行：BillID、BillNo、PushBillNo 推送 NC 的单号（出入库单为单号，退料单为退料单号）、StoreHouseID、BillDetailIDs 推送的明细ID
-- （逗号分隔，推送前回写其 NCUniqueIdentifier；出库单不含资产类 MaterialCategory 1/4/5 的明细），及单据日期、业务标志
CREATE PROCEDURE SH_NCSyncQuery @BillIDs varchar(8000), @BillType int
AS
BEGIN
    SET NOCOUNT ON
    IF @BillType = 4
    BEGIN
        SELECT r.ID AS BillID, r.ReturnBillNo AS BillNo, r.ReturnBillNo AS PushBillNo, hb.StoreHouseID, r.ReturnDate AS BillDate, 0 AS BusinessFlag,
            STUFF((SELECT ',' + CAST(x.ID AS varchar(20)) FROM SH_Material_Returned_Detail x WHERE x.ReturnedID = r.ID ORDER BY x.ID FOR XML PATH('')), 1, 1, '') AS BillDetailIDs
        FROM SH_Material_Returned r
        OUTER APPLY (SELECT TOP 1 b.StoreHouseID FROM SH_Material_Returned_Detail rd INNER JOIN SH_StoreHouseBillDetail d ON d.ID = rd.StoreHouseBillDetailID
                     INNER JOIN SH_StoreHouseBill b ON b.ID = d.StoreHouseBillID WHERE rd.ReturnedID = r.ID) hb
        WHERE CHARINDEX(',' + CAST(r.ID AS varchar(20)) + ',', ',' + @BillIDs + ',') > 0 AND r.BillType = 1 AND r.IsCheck = 1
          AND r.NCSyncStatus IN (0, 5, 6, 8) AND ISNULL(r.NeedReGenerate, 0) = 0
        ORDER BY r.ID
        RETURN
    END
    SELECT b.ID AS BillID, b.BillNo, b.BillNo AS PushBillNo, b.StoreHouseID, b.InOutOpdate AS BillDate, b.BusinessFlag,
        STUFF((SELECT ',' + CAST(d.ID AS varchar(20)) FROM SH_StoreHouseBillDetail d
               WHERE d.StoreHouseBillID = b.ID AND (@BillType <> 2 OR ISNULL(d.MaterialCategory, 0) NOT IN (1, 4, 5)) ORDER BY d.ID FOR XML PATH('')), 1, 1, '') AS BillDetailIDs
    FROM SH_StoreHouseBill b
    WHERE CHARINDEX(',' + CAST(b.ID AS varchar(20)) + ',', ',' + @BillIDs + ',') > 0 AND b.IsCheck = 1
      AND b.NCSyncStatus IN (0, 5, 6, 8) AND ISNULL(b.NeedReGenerate, 0) = 0
      AND ((@BillType = 1 AND b.BusinessFlag IN (9001, 9003, 9004, 9020, 9021, 9025, 9027))
        OR (@BillType = 2 AND b.BusinessFlag IN (9005, 9006, 9007, 9016, 9017))
        OR (@BillType = 3 AND b.BusinessFlag = 9011) OR (@BillType = 5 AND b.BusinessFlag = 9009) OR (@BillType = 6 AND b.BusinessFlag = 9008))
    ORDER BY b.ID
END
GO

-- ===================================================================================== 仓储报表
-- 共同条件：@CompanyId 地区公司、@HouseID 项目（逗号分隔）、@StoreHouseTypeId 仓库类型、@AssetName 资产名称或编码、
-- @MaterialClassID 资产类别（逗号分隔）、@StartDate / @EndDate 单据日期；统计未删除、未废弃（4）的单据

-- 资产购置明细表（未废弃的购置单明细）：@BuyType 采购方式，@ApplyDepartmentId 申请部门，@SupplyType 供货类型（物料类型）
CREATE PROCEDURE Report_MaterialBuyBillDetail
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @SupplyType varchar(20) = '',
    @BuyType varchar(20) = '', @AssetName nvarchar(200) = '', @MaterialClassID varchar(8000) = '', @ApplyDepartmentId varchar(50) = '',
    @StartDate varchar(30) = '', @EndDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY b.ID, d.ID) AS ID, b.BillNo, b.CompanyName, b.HouseName AS ResName, b.DeptName AS ApplyDep, b.ApplyUserName,
        b.ApplyDate, b.BuyTypeName AS BusinessType, m.MaterialCode, m.MaterialName, mc.ClassName AS MaterialClassName, d.Brand, d.Spec, d.Model, d.MinUnitName,
        d.Amount, d.Price, d.TotalMoney, d.InStockAmount AS HasInAmount, d.Amount - d.InStockAmount AS UnInStockAmount, d.Supplier, b.Remark
    FROM SH_V_AssetBuyBill b
    INNER JOIN SH_V_AssetBuyBillDetail d ON d.BuyBillID = b.ID
    LEFT JOIN SH_Material m ON m.ID = d.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    WHERE ISNULL(b.ISDel, 0) = 0 AND b.CheckStatus <> 4
      AND (COALESCE(@SupplyType, '') = '' OR CONVERT(varchar(20), d.MaterialType) = @SupplyType)
      AND (COALESCE(@BuyType, '') = '' OR CHARINDEX(',' + @BuyType + ',', ',' + b.BuyType + ',') > 0)
      AND (COALESCE(@ApplyDepartmentId, '') = '' OR b.ApplyDeptId = @ApplyDepartmentId)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.CompanyId) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR b.ApplyDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR b.ApplyDate <= @EndDate + ' 23:59:59')
    ORDER BY b.ID, d.ID
END
GO


-- 入库明细表（未废弃的购置入库、非购置入库、调拨入库）：@BusType 入库类型，@InvoiceType 发票类型，@MaterialType / @SupplyType 物料类型
CREATE PROCEDURE Report_InHouseBillDetail
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @SupplyType varchar(20) = '', @InvoiceType varchar(20) = '', @MaterialType varchar(20) = '', @BusType varchar(100) = '',
    @AssetName nvarchar(200) = '', @MaterialClassID varchar(8000) = '', @StartDate varchar(30) = '', @EndDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY b.ID, d.ID) AS ID, b.BillNo,
        CASE b.BusType WHEN '9101' THEN '购置入库' WHEN '9102' THEN '盘盈入库' WHEN '9103' THEN '赠品礼品入库' WHEN '9104' THEN '自有资产入库'
            WHEN '9105' THEN '回收入库' WHEN '9106' THEN '归还入库' WHEN '9302' THEN '调拨入库' ELSE b.BusType END AS BusType,
        b.CompanyName, b.CompanyName AS DepartmentName, b.HouseName AS ResName, b.StoreHouseName,
        CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseType, b.InOutStockDate, b.ApplyUserName, b.DeptName,
        m.MaterialCode, m.MaterialName, m.MaterialType, mc.ClassName AS MaterialClassName, d.AssetCode, d.NCCode, d.Brand, d.Spec, d.Model, d.MinUnitName,
        CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END AS Amount, CASE WHEN d.StockPrice > 0 THEN d.StockPrice ELSE d.Price END AS StockPrice,
        d.TotalMoney, b.Invoice AS IBInvoice, b.CompanyName AS IBInvoiceUnit, gb.DeptName AS ApplyDeptName,
        gb.BillNo AS GZBillNo, CASE WHEN b.BusType = '9302' THEN b.FromBillNo ELSE '' END AS DBBillNo, gb.CreateDate, gb.ApplyDate,
        b.ReceptionTime, b.CreateDate AS BPMStartDate, d.Supplier, gb.BuyReason AS Reason, b.Remark
    FROM SH_V_AssetInOutStockBill b
    INNER JOIN SH_V_AssetInOutStockBillDetail d ON d.BillID = b.ID
    LEFT JOIN SH_Material m ON m.ID = d.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
    LEFT JOIN SH_V_AssetBuyBill gb ON gb.ID = b.FromBuyBillId
    WHERE ISNULL(b.IsDel, 0) = 0 AND b.CheckStatus <> 4 AND (b.BusType LIKE '91%' OR b.BusType = '9302')
      AND (COALESCE(@BusType, '') = '' OR CHARINDEX(',' + b.BusType + ',', ',' + @BusType + ',') > 0)
      AND (COALESCE(@MaterialType, '') = '' OR m.MaterialType = @MaterialType)
      AND (COALESCE(@SupplyType, '') = '' OR m.MaterialType = @SupplyType)
      AND (COALESCE(@InvoiceType, '') = '' OR CONVERT(varchar(20), b.InvoiceType) = @InvoiceType)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.CompanyId) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@StoreHouseTypeId, '') = '' OR CONVERT(varchar(10), s.StoreHouseTypeId) = @StoreHouseTypeId)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR b.InOutStockDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR b.InOutStockDate <= @EndDate + ' 23:59:59')
    ORDER BY b.ID, d.ID
END
GO

-- 报废明细表（未废弃的报废出库单）
CREATE PROCEDURE Report_MaterialScrapBillDetail
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @MaterialType varchar(20) = '',
    @AssetName nvarchar(200) = '', @MaterialClassID varchar(8000) = '', @StartDate varchar(30) = '', @EndDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY b.ID, d.ID) AS ID, b.BillNo, b.BusType, b.CompanyName, b.HouseName AS ResName, b.StoreHouseName,
        CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseType, b.InOutStockDate, b.ApplyUserName, b.DeptName,
        m.MaterialCode, m.MaterialName, m.MaterialType, mc.ClassName AS MaterialClassName, d.AssetCode, d.NCCode, d.Brand, d.Spec, d.Model, d.MinUnitName,
        CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END AS Amount, CASE WHEN d.StockPrice > 0 THEN d.StockPrice ELSE d.Price END AS Price,
        d.TotalMoney, d.HandleType, d.HandleTypeName, d.HandleMony, b.Invoice AS IBInvoice, b.CompanyName AS IBInvoiceUnit, b.Remark,
        d.RKDate, b.SubmitDate, d.UseTime, d.BFReason AS BFReasON
    FROM SH_V_AssetInOutStockBill b
    INNER JOIN SH_V_AssetInOutStockBillDetail d ON d.BillID = b.ID
    LEFT JOIN SH_Material m ON m.ID = d.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
    WHERE ISNULL(b.IsDel, 0) = 0 AND b.CheckStatus <> 4 AND b.BusType IN ('9401')
      AND (COALESCE(@MaterialType, '') = '' OR m.MaterialType = @MaterialType)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.CompanyId) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@StoreHouseTypeId, '') = '' OR CONVERT(varchar(10), s.StoreHouseTypeId) = @StoreHouseTypeId)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR b.InOutStockDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR b.InOutStockDate <= @EndDate + ' 23:59:59')
    ORDER BY b.ID, d.ID
END
GO

-- 报废处置明细表（未废弃的报废处置单）：@HandleType 处置方式
CREATE PROCEDURE Report_MaterialScrapDisposalBillDetail
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @MaterialType varchar(20) = '', @HandleType varchar(20) = '',
    @AssetName nvarchar(200) = '', @MaterialClassID varchar(8000) = '', @StartDate varchar(30) = '', @EndDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY b.ID, d.ID) AS ID, b.BillNo, b.BusType, b.CompanyName, b.HouseName AS ResName, b.StoreHouseName,
        CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseType, b.InOutStockDate, b.ApplyUserName, b.DeptName,
        m.MaterialCode, m.MaterialName, m.MaterialType, mc.ClassName AS MaterialClassName, d.AssetCode, d.NCCode, d.Brand, d.Spec, d.Model, d.MinUnitName,
        CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END AS Amount, CASE WHEN d.StockPrice > 0 THEN d.StockPrice ELSE d.Price END AS Price,
        d.TotalMoney, d.HandleTypeName AS HandleType, d.HandleTypeName, d.HandleMony, b.Invoice AS IBInvoice, b.CompanyName AS IBInvoiceUnit, b.Remark
    FROM SH_V_AssetInOutStockBill b
    INNER JOIN SH_V_AssetInOutStockBillDetail d ON d.BillID = b.ID
    LEFT JOIN SH_Material m ON m.ID = d.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
    WHERE ISNULL(b.IsDel, 0) = 0 AND b.CheckStatus <> 4 AND b.BusType IN ('9402')
      AND (COALESCE(@MaterialType, '') = '' OR m.MaterialType = @MaterialType)
      AND (COALESCE(@HandleType, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), d.HandleType) + ',', ',' + @HandleType + ',') > 0)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.CompanyId) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@StoreHouseTypeId, '') = '' OR CONVERT(varchar(10), s.StoreHouseTypeId) = @StoreHouseTypeId)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR b.InOutStockDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR b.InOutStockDate <= @EndDate + ' 23:59:59')
    ORDER BY b.ID, d.ID
END
GO

-- 资产台账：已入库的每项资产及其当前状态；@AssetStatus 1 在库 2 已领用 3 已报废，@InvoiceType 发票类型，@SupplyType / @MaterialType 物料类型
CREATE PROCEDURE Report_MaterialStandingBook
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @SupplyType varchar(20) = '',
    @AssetName nvarchar(200) = '', @MaterialClassID varchar(8000) = '', @MaterialType varchar(20) = '', @InvoiceType int = 0,
    @AssetStatus varchar(20) = '', @StartDate varchar(30) = '', @EndDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY t.RKDetailId) AS ID, t.DepartmentName, t.ResName,
        CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseType, t.StoreHouseName,
        t.MaterialCode, t.MaterialName, t.MaterialType, t.MaterialClassName, t.AssetCode, t.NCCode, t.Brand, t.Spec, t.Model,
        ad.MinUnitAmount AS Amount, t.MinUnitName, t.StockPrice, ad.TotalMoney, t.AssetStatusName, t.AssetStatusValue, t.OBApplyUserName, t.ApplyDeptName,
        t.ODUsePlace, dp.DepartmentName AS BuyDeptName, t.InOutStockDate, t.IBInvoice, t.DepartmentName AS IBInvoiceUnit, mc.Code AS AssetClassCode,
        ad.Remark
    FROM SH_V_AssetStock t
    INNER JOIN SH_AssetInOutStockBillDetail ad ON ad.ID = t.RKDetailId
    INNER JOIN SH_AssetInOutStockBill ib ON ib.ID = ad.BillID
    LEFT JOIN SH_StoreHouse s ON s.ID = t.StoreHouseID
    LEFT JOIN SH_Material m ON m.ID = t.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = ib.ApplyDeptId
    WHERE 1 = 1
      AND (COALESCE(@AssetStatus, '') = '' OR CONVERT(varchar(10), t.AssetStatusValue) = @AssetStatus)
      AND (COALESCE(@MaterialType, '') = '' OR m.MaterialType = @MaterialType)
      AND (COALESCE(@SupplyType, '') = '' OR m.MaterialType = @SupplyType)
      AND (COALESCE(@InvoiceType, 0) = 0 OR ib.InvoiceType = @InvoiceType)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), s.DepartmentID) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), s.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@StoreHouseTypeId, '') = '' OR CONVERT(varchar(10), s.StoreHouseTypeId) = @StoreHouseTypeId)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR t.InOutStockDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR t.InOutStockDate <= @EndDate + ' 23:59:59')
    ORDER BY t.RKDetailId
END
GO

-- 资产台账（统计到 @StatisDate）：统计日以前入库的每项资产及其统计日当时的状态；@AssetStatus 1 在库 2 已领用 3 已报废，@InvoiceType 发票类型，@SupplyType / @MaterialType 物料类型
CREATE PROCEDURE Report_MaterialStandingBook_Statis
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @SupplyType varchar(20) = '',
    @AssetName nvarchar(200) = '', @MaterialClassID varchar(8000) = '', @MaterialType varchar(20) = '', @InvoiceType int = 0,
    @AssetStatus varchar(20) = '', @StartDate varchar(30) = '', @EndDate varchar(30) = '', @StatisDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY t.RKDetailId) AS ID, t.DepartmentName, t.ResName,
        CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END AS StoreHouseType, t.StoreHouseName,
        t.MaterialCode, t.MaterialName, t.MaterialType, t.MaterialClassName, t.AssetCode, t.NCCode, t.Brand, t.Spec, t.Model,
        ad.MinUnitAmount AS Amount, t.MinUnitName, t.StockPrice, ad.TotalMoney,
        CASE WHEN ob.BusType IS NULL THEN '在库' WHEN ob.BusType = '9401' THEN '已报废' ELSE '已领用' END AS AssetStatusName,
        CASE WHEN ob.BusType IS NULL THEN 1 WHEN ob.BusType = '9401' THEN 3 ELSE 2 END AS AssetStatusValue, t.OBApplyUserName, t.ApplyDeptName,
        t.ODUsePlace, dp.DepartmentName AS BuyDeptName, t.InOutStockDate, t.IBInvoice, t.DepartmentName AS IBInvoiceUnit, mc.Code AS AssetClassCode,
        ad.Remark
    FROM SH_V_AssetStock t
    INNER JOIN SH_AssetInOutStockBillDetail ad ON ad.ID = t.RKDetailId
    INNER JOIN SH_AssetInOutStockBill ib ON ib.ID = ad.BillID
    LEFT JOIN SH_StoreHouse s ON s.ID = t.StoreHouseID
    LEFT JOIN SH_Material m ON m.ID = t.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.DepartmentID) = ib.ApplyDeptId
    -- 统计日当时的状态：统计日及以前已审核的领用、调拨、报废出库单取走的为已领用 / 已报废，其余在库
    OUTER APPLY (SELECT TOP 1 x.BusType FROM SH_AssetInOutStockBill x INNER JOIN SH_AssetInOutStockBillDetail xd ON xd.BillID = x.ID
                 WHERE xd.FromDetailID = t.RKDetailId AND x.CheckStatus = 2 AND ISNULL(x.IsDel, 0) = 0
                   AND (x.BusType LIKE '92%' OR x.BusType IN ('9301', '9401')) AND x.InOutStockDate <= @StatisDate
                 ORDER BY x.InOutStockDate DESC, x.ID DESC) ob
    WHERE 1 = 1
      AND (COALESCE(@AssetStatus, '') = '' OR CONVERT(varchar(10), CASE WHEN ob.BusType IS NULL THEN 1 WHEN ob.BusType = '9401' THEN 3 ELSE 2 END) = @AssetStatus)
      AND (COALESCE(@MaterialType, '') = '' OR m.MaterialType = @MaterialType)
      AND (COALESCE(@SupplyType, '') = '' OR m.MaterialType = @SupplyType)
      AND (COALESCE(@InvoiceType, 0) = 0 OR ib.InvoiceType = @InvoiceType)
      AND (COALESCE(@StatisDate, '') = '' OR t.InOutStockDate <= @StatisDate)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), s.DepartmentID) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), s.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@StoreHouseTypeId, '') = '' OR CONVERT(varchar(10), s.StoreHouseTypeId) = @StoreHouseTypeId)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR t.InOutStockDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR t.InOutStockDate <= @EndDate + ' 23:59:59')
    ORDER BY t.RKDetailId
END
GO

-- 资产收发汇总：每种物料（每个仓库）的期间入库、出库数量及金额（按入库类型、出库类型分列），计未删除、未废弃的单据
CREATE PROCEDURE Report_MaterialUseSummary
    @CompanyId varchar(8000) = '', @HouseID varchar(8000) = '', @StoreHouseTypeId varchar(20) = '', @MaterialCode nvarchar(200) = '',
    @AssetName nvarchar(200) = '', @MaterialType varchar(20) = '', @MaterialClassID varchar(8000) = '', @StartDate varchar(30) = '', @EndDate varchar(30) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT ROW_NUMBER() OVER (ORDER BY b.StoreHouseId, m.MaterialCode) AS ID, MAX(b.CompanyName) AS CompanyName, MAX(b.HouseName) AS ResName,
        MAX(CASE s.StoreHouseTypeId WHEN 1 THEN '资产仓库' WHEN 2 THEN '物料仓库' ELSE '' END) AS StoreHouseType, MAX(b.StoreHouseName) AS StoreHouseName,
        m.MaterialCode, MAX(m.MaterialName) AS MaterialName, MAX(m.MaterialType) AS MaterialType, MAX(d.AssetCode) AS AssetsCode, MAX(d.Brand) AS Brand,
        MAX(d.Spec) AS Spec, MAX(d.Model) AS Model, MAX(d.MinUnitName) AS MinUnitName, MAX(CASE WHEN d.StockPrice > 0 THEN d.StockPrice ELSE d.Price END) AS Price,
        SUM(CASE WHEN b.BusType = '9101' THEN q.Amt ELSE 0 END) AS BuyInAmount, SUM(CASE WHEN b.BusType = '9101' THEN d.TotalMoney ELSE 0 END) AS BuyInMoney,
        SUM(CASE WHEN b.BusType = '9103' THEN q.Amt ELSE 0 END) AS ZPInAmount,
        SUM(CASE WHEN b.BusType = '9103' THEN d.TotalMoney ELSE 0 END) AS ZPInMoney,
        SUM(CASE WHEN b.BusType = '9102' THEN q.Amt ELSE 0 END) AS PYInAmount,
        SUM(CASE WHEN b.BusType = '9102' THEN d.TotalMoney ELSE 0 END) AS PYInMoney,
        SUM(CASE WHEN b.BusType = '9104' THEN q.Amt ELSE 0 END) AS ZYInAmount, SUM(CASE WHEN b.BusType = '9104' THEN d.TotalMoney ELSE 0 END) AS ZYInMoney,
        SUM(CASE WHEN b.BusType = '9302' THEN q.Amt ELSE 0 END) AS DBInAmount, SUM(CASE WHEN b.BusType = '9302' THEN d.TotalMoney ELSE 0 END) AS DBInMoney,
        SUM(CASE WHEN b.BusType = '9105' THEN q.Amt ELSE 0 END) AS HSInAmount, SUM(CASE WHEN b.BusType = '9105' THEN d.TotalMoney ELSE 0 END) AS HSInMoney,
        SUM(CASE WHEN b.BusType IN ('9106', '9501') THEN q.Amt ELSE 0 END) AS GHInAmount, SUM(CASE WHEN b.BusType IN ('9106', '9501') THEN d.TotalMoney ELSE 0 END) AS GHInMoney,
        SUM(CASE WHEN b.BusType LIKE '91%' OR b.BusType IN ('9302', '9501') THEN q.Amt ELSE 0 END) AS TotalInAmount,
        SUM(CASE WHEN b.BusType LIKE '91%' OR b.BusType IN ('9302', '9501') THEN d.TotalMoney ELSE 0 END) AS TotalInMoney,
        SUM(CASE WHEN b.BusType LIKE '92%' AND b.BusType <> '9209' THEN q.Amt ELSE 0 END) AS LYOutAmount,
        SUM(CASE WHEN b.BusType LIKE '92%' AND b.BusType <> '9209' THEN d.TotalMoney ELSE 0 END) AS LYOutMoney,
        SUM(CASE WHEN b.BusType = '9301' THEN q.Amt ELSE 0 END) AS DBOutAmount, SUM(CASE WHEN b.BusType = '9301' THEN d.TotalMoney ELSE 0 END) AS DBOutMoney,
        SUM(CASE WHEN b.BusType = '9401' THEN q.Amt ELSE 0 END) AS BFOutAmount, SUM(CASE WHEN b.BusType = '9401' THEN d.TotalMoney ELSE 0 END) AS BFOutMoney,
        SUM(CASE WHEN b.BusType = '9209' THEN q.Amt ELSE 0 END) AS PKOutAmount, SUM(CASE WHEN b.BusType = '9209' THEN d.TotalMoney ELSE 0 END) AS PKOutMoney,
        SUM(CASE WHEN b.BusType LIKE '92%' OR b.BusType IN ('9301', '9401') THEN q.Amt ELSE 0 END) AS TotalOutAmount,
        SUM(CASE WHEN b.BusType LIKE '92%' OR b.BusType IN ('9301', '9401') THEN d.TotalMoney ELSE 0 END) AS TotalOutMoney,
        '' AS Remark
    FROM SH_V_AssetInOutStockBill b
    INNER JOIN SH_V_AssetInOutStockBillDetail d ON d.BillID = b.ID
    CROSS APPLY (SELECT CASE WHEN d.MinUnitAmount > 0 THEN d.MinUnitAmount ELSE d.Amount END AS Amt) q
    LEFT JOIN SH_Material m ON m.ID = d.MaterialID
    LEFT JOIN SH_MaterialClass mc ON mc.ID = m.MaterialClassID
    LEFT JOIN SH_StoreHouse s ON s.ID = b.StoreHouseId
    WHERE ISNULL(b.IsDel, 0) = 0 AND b.CheckStatus <> 4 AND b.BusType <> '9402'
      AND (COALESCE(@MaterialCode, '') = '' OR m.MaterialCode LIKE '%' + @MaterialCode + '%' OR m.MaterialName LIKE '%' + @MaterialCode + '%')
      AND (COALESCE(@MaterialType, '') = '' OR m.MaterialType = @MaterialType)
      AND (COALESCE(@CompanyId, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.CompanyId) + ',', ',' + @CompanyId + ',') > 0)
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(50), b.HouseId) + ',', ',' + @HouseID + ',') > 0)
      AND (COALESCE(@StoreHouseTypeId, '') = '' OR CONVERT(varchar(10), s.StoreHouseTypeId) = @StoreHouseTypeId)
      AND (COALESCE(@AssetName, '') = '' OR m.MaterialName LIKE '%' + @AssetName + '%' OR m.MaterialCode LIKE '%' + @AssetName + '%')
      AND (COALESCE(@MaterialClassID, '') = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.MaterialClassID) + ',', ',' + @MaterialClassID + ',') > 0)
      AND (COALESCE(@StartDate, '') = '' OR b.InOutStockDate >= @StartDate)
      AND (COALESCE(@EndDate, '') = '' OR b.InOutStockDate <= @EndDate + ' 23:59:59')
    GROUP BY b.StoreHouseId, m.MaterialCode
    ORDER BY b.StoreHouseId, m.MaterialCode
END
GO

-- ===================================================================================== 选择框（项目、部门树、城市）

-- 部门的上级（页面按 FatherDepartmentID 查部门树；0 为一级部门）
ALTER TABLE System_Department ADD FatherDepartmentID bigint DEFAULT 0
GO

-- 部门 / 项目树：不传 @Type 时取 @FatherDepartmentID 的下级部门及其项目（两个结果集，QueryChildren；@DepAncestorID 为页面的树路径），
-- @Type 1 同上但合为一个结果集（选择框 HouseForSelect，部门行 IsDept 为 1），@Type 2 按 @HouseName 查项目。
-- 项目限用户可管的（CRM_OperatorHouse），管理员 UserID 1 看全部
CREATE PROCEDURE House_House_DepartmentTree
    @FatherDepartmentID varchar(50) = '0', @HouseName nvarchar(200) = '', @Type int = 0, @UserID bigint = 0, @DepAncestorID varchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @f bigint
    SET @f = CAST(COALESCE(NULLIF(@FatherDepartmentID, ''), '0') AS bigint)
    IF @Type = 2
    BEGIN
        SELECT H.ID, H.HouseName, ISNULL(H.ResName, H.HouseName) AS ResName, H.ResKind, H.AncestorID, H.DepartmentID, H.ParentID
        FROM CRM_HouseInfo H
        WHERE H.ResKind = 1 AND ISNULL(H.IsDelete, 0) = 0 AND H.HouseName LIKE '%' + COALESCE(@HouseName, '') + '%'
          AND (@UserID = 1 OR EXISTS (SELECT 1 FROM CRM_OperatorHouse O WHERE O.OperatorCode = @UserID AND O.HouseID = H.ID))
        ORDER BY H.OrderID, H.ID
        RETURN 0
    END
    IF @Type = 1
    BEGIN
        SELECT 1 AS IsDept, D.ID, D.DepartmentID, D.DepartmentName, D.FatherDepartmentID, D.AncestorName,
            D.DepartmentName AS HouseName, D.DepartmentName AS ResName, 0 AS ResKind, '' AS AncestorID, 0 AS ParentID, 0 AS OrderID
        FROM System_Department D WHERE ISNULL(D.FatherDepartmentID, 0) = @f AND D.DepartmentID <> @f
        UNION ALL
        SELECT 0, H.ID, CAST(H.DepartmentID AS bigint), NULL, NULL, NULL, H.HouseName, ISNULL(H.ResName, H.HouseName), H.ResKind, H.AncestorID, H.ParentID, H.OrderID
        FROM CRM_HouseInfo H
        WHERE H.ResKind = 1 AND ISNULL(H.IsDelete, 0) = 0 AND H.DepartmentID = @f
          AND (@UserID = 1 OR EXISTS (SELECT 1 FROM CRM_OperatorHouse O WHERE O.OperatorCode = @UserID AND O.HouseID = H.ID))
        ORDER BY IsDept DESC, OrderID, ID
        RETURN 0
    END
    SELECT D.ID, D.DepartmentID, D.DepartmentName, D.FatherDepartmentID, D.AncestorName
    FROM System_Department D WHERE ISNULL(D.FatherDepartmentID, 0) = @f AND D.DepartmentID <> @f
    ORDER BY D.DepartmentID
    SELECT H.ID, H.HouseName, ISNULL(H.ResName, H.HouseName) AS ResName, H.ResKind, H.AncestorID, H.DepartmentID, H.ParentID
    FROM CRM_HouseInfo H
    WHERE H.ResKind = 1 AND ISNULL(H.IsDelete, 0) = 0 AND H.DepartmentID = @f
      AND (@UserID = 1 OR EXISTS (SELECT 1 FROM CRM_OperatorHouse O WHERE O.OperatorCode = @UserID AND O.HouseID = H.ID))
    ORDER BY H.OrderID, H.ID
END
GO

-- 用户可见项目所在的城市（@Level 城市层级：项目的上级中 LayerID 为该层的房产），分页
CREATE PROCEDURE Sales_ProjectCity_GetByQueryByHouseID @PageSize int = 20, @PageIndex int = 0, @Level int = 2, @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM (
        SELECT ROW_NUMBER() OVER (ORDER BY C.OrderID, C.ID) AS RowNum, C.ID, C.HouseName AS CityName, C.HouseName, C.LayerID
        FROM CRM_HouseInfo C
        WHERE C.LayerID = @Level AND ISNULL(C.IsDelete, 0) = 0
          AND EXISTS (SELECT 1 FROM CRM_HouseInfo P WHERE P.ResKind = 1 AND P.AncestorID LIKE '%|' + CAST(C.ID AS varchar(20)) + '|%'
                      AND (@UserID = 1 OR EXISTS (SELECT 1 FROM CRM_OperatorHouse O WHERE O.OperatorCode = @UserID AND O.HouseID = P.ID)))
    ) t WHERE RowNum > @PageIndex * @PageSize AND RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY RowNum
END
GO

-- ===================================================================================== 基础数据
-- 仓库、物料分类、盘点计划没有页面新增：各放一条，单位等参数值

INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (1060, N'计量单位', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (3050, N'成本核算方法', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30501501, N'物料类型', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30501510, N'物料属性', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (305017, N'甲供材类型', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (3050200501, N'采购类型', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30501530, N'发票抬头', 0)
GO
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (1060, 1, '1', N'个', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (1060, 2, '2', N'台', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (1060, 3, '3', N'件', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3050, 1, '1', N'移动加权平均', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3050, 2, '2', N'先进先出', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501501, 0, '0', N'合同内部物料', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501501, 1, '1', N'一般内部物料', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501501, 2, '2', N'地方物料', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501501, 3, '3', N'领用品', 4)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501510, 1, '1', N'资产', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501510, 2, '2', N'物料', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (305017, 1, '1', N'主材', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (305017, 2, '2', N'辅材', 2)
-- 采购类型（购置单的复选列表，单据存所选值的逗号列表）、发票抬头（购置单的发票下拉，值为发票类型：0 物业 / 1 地产）：没有页面维护这些参数值
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3050200501, 1, '1', N'集中采购', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3050200501, 2, '2', N'自行采购', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3050200501, 3, '3', N'常规采购', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501530, 1, '0', N'物业公司', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30501530, 2, '1', N'地产公司', 2)
-- 报废处置方式（报废单、报废处置单每行的下拉；1 变卖时填处置款）：没有页面维护这些参数值
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30502036, 1, '1', N'变卖', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30502036, 2, '2', N'捐赠', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30502036, 3, '3', N'销毁', 3)
-- 流程引擎 WebService 地址（StoreHouseBPMHandler 发起、撤回、作废审批）：引擎是外部系统，地址指向本机，调用被拒时页面收到错误信息、单据不变
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (305001, 1, 'http://127.0.0.1:6891/', N'流程引擎WebService地址', 1)
-- 蓝凌流程 WebService 地址（StoreHouseLanLingBPMHandler 发起、撤回、作废审批；1 与 11 按单据流程地址选用）：外部系统，地址指向本机
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (305020201016, 1, 'http://127.0.0.1:6892/', N'蓝凌流程WebService地址', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (305020201016, 11, 'http://127.0.0.1:6892/', N'蓝凌流程WebService地址(oa)', 11)
GO

-- 出库单号规则（StoreHouseBill.CreateStoreHouseBillNo 305020252，手工单号确认 30502025）
INSERT INTO System_CodeRole (CodeTypeID, CodeRole, Prefix, Postfix, Length, BeginNo) VALUES ('305020252', N'出库单号', 'CK{YYYY}{MM}{DD}', '', 4, 1)
INSERT INTO System_CodeRole (CodeTypeID, CodeRole, Prefix, Postfix, Length, BeginNo) VALUES ('30502025', N'出库单号（手工）', 'CK{YYYY}{MM}{DD}', '', 4, 1)
GO

INSERT INTO SH_MaterialClass (Code, ClassName, ParentID, AncestorID, AncestorName, OrderID, CreateUserID) VALUES ('01', N'资产', 0, '|0|', N'资产', 1, 1)
INSERT INTO SH_MaterialClass (Code, ClassName, ParentID, AncestorID, AncestorName, OrderID, CreateUserID) VALUES ('0101', N'办公设备', 1, '|0|1|', N'资产-办公设备', 1, 1)
INSERT INTO SH_MaterialClass (Code, ClassName, ParentID, AncestorID, AncestorName, OrderID, CreateUserID) VALUES ('0102', N'办公家具', 1, '|0|1|', N'资产-办公家具', 2, 1)
GO

INSERT INTO SH_StoreHouse (StoreHouseCode, StoreHouseName, HouseId, DepartmentID, SHManageUserID, ManagerUserID, StoreHouseTypeId, Status, CreateUserID, UpdateUserID)
VALUES ('CK001', N'总部资产仓库', 0, 1, 1, 1, 1, 1, 1, 1)
GO

INSERT INTO SH_AssetInventoryPlan (PlanName, PlanBeginDate, PlanEndDate, InventoryType, InventoryMold, InventoryMode, CreateUserID)
VALUES (N'年度资产盘点', GETDATE(), DATEADD(day, 30, GETDATE()), 0, 0, 0, 1)
INSERT INTO SH_AssetInventoryPlanDetail (PlanID, StoreHouseID, SchemeStatus, UpdateUserID) VALUES (1, 1, 0, 1)
GO
