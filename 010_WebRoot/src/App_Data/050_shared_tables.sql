-- Tables that several modules share, written once.

-- issue 22
-- the workflow engine's task tables (BPMInst*): tasks, their steps, the routing between steps, drafts
CREATE TABLE BPMInstTasks (
    TaskID int IDENTITY(1,1) PRIMARY KEY,
    ProcessName nvarchar(200),
    SerialNum varchar(100),
    OwnerAccount varchar(100),
    AgentAccount varchar(100),
    Description nvarchar(1000),
    State varchar(50),
    UrgentLevel int DEFAULT 0,
    CreateAt datetime DEFAULT getdate(),
    FinishAt datetime,
    UpdateDateTime datetime
)
GO

CREATE TABLE BPMInstProcSteps (
    StepID int IDENTITY(1,1) PRIMARY KEY,
    TaskID int NOT NULL,
    ProcessName nvarchar(200),
    NodeName nvarchar(200),
    OwnerPositionID nvarchar(100),
    OwnerAccount varchar(100),
    AgentAccount varchar(100),
    HandlerAccount varchar(100),
    HumanStep int DEFAULT 1,
    SelAction nvarchar(100),
    Comments nvarchar(2000),
    Memo nvarchar(2000),
    Share int DEFAULT 0,
    RisedConsignID int DEFAULT -1,
    AgreeActionType int DEFAULT 0,
    ReceiveAt datetime DEFAULT getdate(),
    FinishAt datetime
)
GO

CREATE TABLE BPMInstRouting (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    FromStepID int,
    ToStepID int
)
GO

CREATE TABLE BPMInstDrafts (
    DraftID nvarchar(50) PRIMARY KEY,
    ProcessName nvarchar(200),
    Account varchar(100),
    CreateDate datetime DEFAULT getdate(),
    ModifyDate datetime
)
GO

-- issue 19
-- Tables the storehouse shares with other modules (houses, suppliers, files, materials and their classes, storehouses,
-- stock balances, storehouse bills). CRM_HouseInfo as issues 14 / 16 hold it, CRM_OperatorHouse as issue 17 holds it, System_File as issue 21
-- holds it; added columns are marked.

-- houses and projects (ResKind 1 = project); as issues 14 / 16 write it
CREATE TABLE CRM_HouseInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseName nvarchar(200),
    HouseCode nvarchar(100),
    ParentID bigint DEFAULT 0,
    AncestorID varchar(1000) DEFAULT '|0|',
    LayerID int DEFAULT 0,
    ResKind int DEFAULT 1,
    OrderStr varchar(200),
    PrecinctID bigint DEFAULT 0,
    CustomerID bigint DEFAULT 0,
    RoomStatus int DEFAULT 0,
    BuildArea money DEFAULT 0,
    CreateTime datetime DEFAULT getdate(),
    ResName nvarchar(200),
    OrderID int DEFAULT 0,
    RelationHouseID bigint DEFAULT 0,
    ERPProjectID nvarchar(100),
    Telephone nvarchar(100),
    IsDelete int DEFAULT 0,
    pinyin nvarchar(500),
    py nvarchar(200),
    DepartmentID bigint,
    -- issue 19: short name the project pickers search
    HouseShortName nvarchar(200)
)
GO

-- 操作员可管的房产
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
GO

-- attachments (BelleRia.Ado.SystemFile: FileID groups the files of one upload box)
CREATE TABLE System_File (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint DEFAULT 0,
    OrderNO int DEFAULT 0,
    [FileName] nvarchar(500),
    URL nvarchar(1000),
    PreviewURL nvarchar(1000),
    [DateTime] datetime DEFAULT getdate(),
    CreateUserID bigint DEFAULT 0,
    FileSize bigint DEFAULT 0,
    Hits int DEFAULT 0,
    SavePath nvarchar(500),
    FilePoint bigint DEFAULT -2,
    OSS int DEFAULT 0,
    Endpoint nvarchar(200),
    BucketName nvarchar(200)
)
GO

-- 供应商
CREATE TABLE CRM_PurveyCompany (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Code nvarchar(100),
    CompanyName nvarchar(200),
    CompanyPhone nvarchar(100),
    GroupID bigint DEFAULT 0,
    ParentAreaCode nvarchar(100),
    IsDel int DEFAULT 0,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 物料分类：ParentID 上级，AncestorID '|祖先ID|...|'，AncestorName 全称
CREATE TABLE SH_MaterialClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Code nvarchar(100),
    ClassName nvarchar(200),
    ParentID bigint DEFAULT 0,
    AncestorID varchar(1000),
    AncestorName nvarchar(1000),
    OrderID int DEFAULT 0,
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 物料档案（Unit：参数 1060 的值，CostArithmetic：参数 3050 的值，MaterialAttributeId：参数 30501510 的值）
CREATE TABLE SH_Material (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialCode nvarchar(100),
    MaterialName nvarchar(200),
    MaterialClassID bigint,
    Spec nvarchar(200),
    Model nvarchar(200),
    Brand nvarchar(200),
    Unit nvarchar(50),
    CostArithmetic nvarchar(50),
    RefPrice decimal(18,4) DEFAULT 0,
    MaterialType nvarchar(50),
    MaterialBarCode nvarchar(100),
    MaterialAttributeId nvarchar(50),
    NCCode nvarchar(100),
    SAPCode nvarchar(100),
    AssistUnit nvarchar(50),
    AssistToMain decimal(18,4),
    Package nvarchar(100),
    MinOrder decimal(18,4) DEFAULT 0,
    AmountLow decimal(18,4) DEFAULT 0,
    AmountHigh decimal(18,4) DEFAULT 0,
    IsDisable int DEFAULT 0,
    IsCheck int DEFAULT 0,
    BusinessFlag int DEFAULT 0,
    FileID bigint DEFAULT 0,
    Remark nvarchar(1000),
    IsDel int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 物料的供应商及价格
CREATE TABLE SH_MaterialPurveyCompany (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialID bigint,
    PurveyID bigint,
    Price decimal(18,4) DEFAULT 0,
    ExpiryDate datetime,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 仓库（HouseId 所属项目 / 城市，SHManageUserID 仓管员，StoreHouseTypeId 仓库类型）
CREATE TABLE SH_StoreHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StoreHouseCode nvarchar(100),
    StoreHouseName nvarchar(200),
    HouseId bigint DEFAULT 0,
    DepartmentID bigint DEFAULT 0,
    ProjectID bigint DEFAULT 0,
    CompanyId nvarchar(50),
    CompanyName nvarchar(200),
    ManagerUserID bigint DEFAULT 0,
    SHManageUserID bigint DEFAULT 0,
    StoreHouseTypeId int DEFAULT 1,
    HouseType int DEFAULT 0,
    FinanceCompany nvarchar(200),
    IsAutoSyncNc int DEFAULT 0,
    Status int DEFAULT 1,
    IsDel int DEFAULT 0,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 库存结存：每仓库、物料、批次（资产为入库明细 RKDetailId、资产编码 AssetCode）一行；
-- Amount 结存数量，FreezeAmount 冻结（在途出库）数量，Balance 结存金额
CREATE TABLE SH_MaterialBalance (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StoreHouseID bigint,
    MaterialID bigint,
    BatchNo nvarchar(100),
    RKDetailId bigint DEFAULT 0,
    InStoreHouseBillDetailID bigint DEFAULT 0,
    AssetCode nvarchar(100),
    AssetStatus int DEFAULT 1,
    MaterialType nvarchar(50),
    MaterialCategory nvarchar(50),
    Amount decimal(18,4) DEFAULT 0,
    FreezeAmount decimal(18,4) DEFAULT 0,
    Price decimal(18,4) DEFAULT 0,
    Balance decimal(18,4) DEFAULT 0,
    NoTaxPrice decimal(18,4) DEFAULT 0,
    NoTaxBalance decimal(18,4) DEFAULT 0,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 出入库单（旧仓储）：BillType 单据类型，IsCheck 审核
CREATE TABLE SH_StoreHouseBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    ManuBillNo nvarchar(100),
    BillType int DEFAULT 0,
    BillSource int DEFAULT 0,
    BusinessFlag int DEFAULT 0,
    StoreHouseID bigint,
    InStoreHouseID bigint,
    DepartmentID bigint,
    CostDeparmetID varchar(50),
    ShareDeptID varchar(50),
    DrawDepartmentID bigint,
    DrawUserID bigint,
    DrawUName nvarchar(100),
    PurveyID bigint,
    PurveyCompanyName nvarchar(200),
    ApplyBillID bigint,
    ArrivalBillID bigint,
    BuyBillID bigint,
    MaterialBuyBillID bigint,
    MaterialApplyClassify nvarchar(50),
    MaterialUsage nvarchar(500),
    RepairOrderNo nvarchar(100),
    RefID bigint,
    InvoiceNo nvarchar(100),
    InvoiceDate datetime,
    BalanceDate datetime,
    InOutOpdate datetime,
    InOutUserID bigint,
    IsCheck int DEFAULT 0,
    CheckUserID bigint,
    CheckDate datetime,
    LossCheckUserID bigint,
    IsChange int DEFAULT 0,
    IsEstimated int DEFAULT 0,
    IsRed int DEFAULT 0,
    TaskID nvarchar(100),
    TaskCheckStatus int DEFAULT 0,
    NCSyncStatus int DEFAULT 0,
    NeedReGenerate int DEFAULT 0,
    FileID bigint DEFAULT 0,
    FileUploadTime datetime,
    ReturnBillNo nvarchar(100),
    ReturnDate datetime,
    NCBusinessClassCode nvarchar(100),
    NCBusinessDetailCode nvarchar(100),
    NCServiceClassCode nvarchar(100),
    NCService nvarchar(200),
    NCServiceCode nvarchar(100),
    NCUsageCode nvarchar(100),
    CostDeparmetName nvarchar(200),
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 出入库单明细（旧仓储）
CREATE TABLE SH_StoreHouseBillDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StoreHouseBillID bigint,
    StoreHouseID bigint,
    MaterialID bigint,
    MaterialClassID bigint,
    MaterialCode nvarchar(100),
    MaterialCategory nvarchar(50),
    BatchNo nvarchar(100),
    FromDetialID bigint DEFAULT 0,
    ApplyBillDetailID bigint DEFAULT 0,
    BackflushDetailId bigint DEFAULT 0,
    Amount decimal(18,4) DEFAULT 0,
    ActualAmount decimal(18,4) DEFAULT 0,
    ActualUnit nvarchar(50),
    UnitExchangeRatio decimal(18,4) DEFAULT 1,
    Price decimal(18,4) DEFAULT 0,
    ActualPrice decimal(18,4) DEFAULT 0,
    NoTaxPrice decimal(18,4) DEFAULT 0,
    ActualNoTaxPrice decimal(18,4) DEFAULT 0,
    NoTaxAmount decimal(18,4) DEFAULT 0,
    Balance decimal(18,4) DEFAULT 0,
    TaxRate decimal(18,4) DEFAULT 0,
    PurveyID bigint,
    Purvey nvarchar(200),
    PurveyPhone nvarchar(100),
    DrawDepartmentID bigint,
    DrawUserID bigint,
    DrawUserName nvarchar(100),
    CostCheckItemID bigint,
    Application nvarchar(500),
    MaterialRemark nvarchar(500),
    LossCheckResult nvarchar(500),
    LossMaterialBuyDate datetime,
    LossMaterialOutDate datetime,
    ProductDate datetime,
    ValidDate datetime,
    NCUniqueIdentifier nvarchar(100),
    NCUniqueIdentifier2 nvarchar(100),
    IsCheck int DEFAULT 0,
    BusinessFlag int DEFAULT 0,
    OrderID int DEFAULT 0,
    Remark nvarchar(1000),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 业务编码规则（PublicFuction.GetRoleCode、物料编码）：CodeTypeID 业务类型，Prefix / Postfix 前后缀（可含 {YYYY}{MM}{DD}），
-- Length 流水号位数，BeginNo 当前流水号，LastGetCodeDate 上次取号时间
CREATE TABLE System_CodeRole (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CodeTypeID varchar(50),
    CodeRole nvarchar(200),
    Prefix nvarchar(50) DEFAULT '',
    Postfix nvarchar(50) DEFAULT '',
    Length int DEFAULT 4,
    BeginNo int DEFAULT 1,
    LastGetCodeDate datetime
)
GO

-- 推送 NC 的单据附件（收费、仓储）：BatchNo 单据号，BussinessType 业务类型，FileID 附件组
CREATE TABLE System_NcFile (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint DEFAULT 0,
    FileName nvarchar(500),
    AbsUrl nvarchar(1000),
    FileType nvarchar(50),
    BatchNo nvarchar(100),
    BussinessType nvarchar(50),
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 分库：DBType 2 为分区库，DBConn 加密的连接串；项目（PrecinctID）所在的分库（SubConnConfigID = DBAccessID）
CREATE TABLE System_DBModule (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DBAccessID bigint,
    DBType int DEFAULT 2,
    DBConn nvarchar(2000)
)
GO

CREATE TABLE Wygl_System_SubPrecinctConfig (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    PrecinctShortName nvarchar(100),
    SubConnConfigID bigint,
    AllInPay int DEFAULT 0
)
GO
