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

-- issue 18
-- Houses, customers, charge items, charge details and attachments as issues 16 / 17 / 21 write them, with the columns
-- the property reports, tenement pages, check-house and sales-plan pages add.

-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
-- 报表所加：HouseKind 房间用途，HouseType 户型，DepartmentID 所属部门（System_Department.ID），IsVirtual 虚拟房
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
    HouseKind varchar(50),
    HouseType varchar(50),
    DepartmentID bigint,
    IsVirtual int DEFAULT 0
)
GO

-- 客户（CustomerID 为客户编码，家庭成员关系以它关联；CustomerKind 1 个人 2 单位；ReceiveDate 收房，TransferDate 转出）
CREATE TABLE Wygl_Tenement_CustomerInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerName nvarchar(200),
    CustomerCode nvarchar(100),
    CustomerType int DEFAULT 0,
    Mobile varchar(50),
    CreateTime datetime DEFAULT getdate(),
    CustomerID varchar(50),
    CustomerKind int DEFAULT 1,
    CustomerFamilyID bigint,
    ReceiveDate datetime,
    TransferDate datetime
)
GO

-- 个人客户资料
CREATE TABLE Wygl_Tenement_IndividualInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID bigint,
    Gender int,
    IDNumber varchar(50),
    Birthday datetime,
    MobilePhone varchar(200),
    WorkPhone varchar(200),
    HomePhone varchar(200),
    WorkUnit nvarchar(200),
    LivingCity nvarchar(100),
    Address nvarchar(500)
)
GO

-- 单位客户资料
CREATE TABLE Wygl_Tenement_GroupInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID bigint,
    LinkMan nvarchar(100),
    LinkPhone varchar(200),
    LinkFax varchar(100)
)
GO

-- 房屋业主（TenementStatus '1' 为当前业主，IsMainHouse 主房）
CREATE TABLE Wygl_Tenement_Sales (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CustomerID bigint,
    TenementStatus varchar(10) DEFAULT '1',
    IsMainHouse int DEFAULT 1,
    SalesDate datetime,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 房屋租户（IsCeased 1 为当前租约）
CREATE TABLE Wygl_Tenement_RentMaster (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    RentCustomerID bigint,
    BeginDate datetime,
    EndDate datetime,
    IsCeased int DEFAULT 1,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 入住 / 退房（IsMoveOut 1 已退房）
CREATE TABLE Wygl_Tenement_ResidentMaster (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CustomerID bigint,
    MoveInDate datetime,
    MoveOutDate datetime,
    IsMoveOut int DEFAULT 0,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 收费项目（类型 参数 30350000，收入类型 30350020，仪表类型 30350001，项目类别 30350019）
CREATE TABLE Wygl_Charge_ChargeItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeItem varchar(50),
    ChargeItemName nvarchar(200),
    ChargeItemTypeID int DEFAULT 1,
    ChargeItemInTypeID int DEFAULT 0,
    MeterTypeID int DEFAULT 0,
    ChargeItemClassID int DEFAULT 0,
    ParentClassID int DEFAULT 0,
    IsWork int DEFAULT 1,
    TaxRate decimal(18,4) DEFAULT 0,
    GoodsTaxNo varchar(50),
    OperatorUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 客户应收明细（报表所加：PrecinctID 项目，ChargeSum 应收金额，不含税金额 / 税额，IsCheck 已审核，VoucherBatchGuid 凭证批次，
-- IsCarPush 已下发停车场，DelaySum 滞纳金，PaidDate 实收日期）
CREATE TABLE Wygl_Charge_CustomerChargeDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CustomerID bigint,
    ChargeItemID bigint,
    ChargeID bigint,
    CalcStartDate datetime,
    CalcEndDate datetime,
    ShouldChargeDate datetime,
    Price money DEFAULT 0,
    Amount money DEFAULT 0,
    ShouldCharge money DEFAULT 0,
    ActualChargeSum money DEFAULT 0,
    ChargePaid money DEFAULT 0,
    LackChargeSum money DEFAULT 0,
    DiscountSum money DEFAULT 0,
    IsDevelopCharge int DEFAULT 0,
    CreateDate datetime DEFAULT getdate(),
    PrecinctID bigint DEFAULT 0,
    ChargeSum money DEFAULT 0,
    NotTaxAmount money DEFAULT 0,
    TaxAmount money DEFAULT 0,
    IsCheck int DEFAULT 0,
    VoucherBatchGuid varchar(50),
    IsCarPush int DEFAULT 0,
    DelaySum money DEFAULT 0,
    PaidDate datetime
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

-- 收费标准（HouseID 为所在项目）
CREATE TABLE Wygl_Charge_ChargeStandard (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeID varchar(50),
    ChargeName nvarchar(200),
    HouseID bigint,
    ChargeItemID bigint,
    Price money DEFAULT 0,
    ExecuteDate datetime,
    IsExecuting int DEFAULT 1,
    IsFixInterval int DEFAULT 0,
    IsDelay int DEFAULT 0,
    RoundType int DEFAULT 0,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 角色可管的收费项目
CREATE TABLE System_RoleChargeItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint,
    ChargeItemID bigint
)
GO

-- 房间资料（按房间取的补充信息）
CREATE TABLE CRM_RoomInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    PrecinctID bigint,
    RoomCode varchar(100),
    RoomStatus int DEFAULT 0,
    ChargeArea money DEFAULT 0
)
GO

-- 预收款设置（预收款项目）
CREATE TABLE Wygl_Charge_PrePaymentSetting (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PreSettingName nvarchar(200),
    ChargeItemID varchar(2000),
    IsUse int DEFAULT 1,
    CreateDate datetime DEFAULT getdate(),
    PreSettingCode varchar(50),
    TaxRate decimal(18,4) DEFAULT 0,
    GoodsTaxNo varchar(50),
    IsDevelopCharge int DEFAULT 0,
    DevelopDebitCode varchar(50),
    YSSubjectCode varchar(50),
    YSSubjectName nvarchar(200),
    DevelopDebitName nvarchar(200),
    YSSZSubjectCode varchar(50),
    YSSZSubjectName nvarchar(200)
)
GO

-- 预收款（Amount 收入为正、冲抵为负；GiveType 赠送类型 参数 30353600；IsDevelop 1 开发商）
CREATE TABLE Wygl_Charge_PrePayment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CustomerID bigint,
    ChargeItemID bigint,
    PreSettingID bigint,
    Amount money DEFAULT 0,
    GiveType varchar(20),
    IsDevelop int DEFAULT 0,
    OperatorDate datetime DEFAULT getdate(),
    OperatorUserID bigint,
    Remark nvarchar(500)
)
GO
