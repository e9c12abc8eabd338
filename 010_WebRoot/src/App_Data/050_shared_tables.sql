-- issue 17
-- Tables that the charge pages share with other modules (houses, customers, charge items, charge standards, the
-- operator's houses, role charge items, charge details). Column names are spelled as the code names them.

-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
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
    FirstNotice varchar(20),
    SecordNotice varchar(20),
    NoticeCount int DEFAULT 0,
    CreateTime datetime DEFAULT getdate()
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

-- 客户
CREATE TABLE Wygl_Tenement_CustomerInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerName nvarchar(200),
    CustomerCode nvarchar(100),
    CustomerType int DEFAULT 0,
    Mobile varchar(50),
    CreateTime datetime DEFAULT getdate()
)
GO

-- 个人客户（证件号码）与单位客户（营业执照号）
CREATE TABLE Wygl_Tenement_IndividualInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID bigint,
    IDNumber varchar(50),
    MobilePhone varchar(50)
)
GO

CREATE TABLE Wygl_Tenement_GroupInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID bigint,
    Licence varchar(100)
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

-- 客户应收明细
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
    CreateDate datetime DEFAULT getdate()
)
GO

-- 附件（SystemFile；FileID 为一组附件的编号）
CREATE TABLE System_File (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint DEFAULT 0,
    FileName nvarchar(500),
    URL varchar(2000),
    DateTime datetime DEFAULT getdate(),
    CreateUserID bigint,
    FileSize varchar(50),
    Hits int DEFAULT 0,
    SavePath varchar(2000),
    FilePoint varchar(200),
    OrderNO int DEFAULT 0,
    OSS int DEFAULT 0,
    Endpoint varchar(200),
    BucketName varchar(200)
)
GO

-- 数据导入批次（SystemDataImport）与批次的检查 / 导入状态
CREATE TABLE System_DataImportBatch (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BatchName varchar(200),
    FileName nvarchar(500),
    FileID bigint DEFAULT 0,
    Remark nvarchar(500),
    DataFlag int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE System_DataImportCheck (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BatchID bigint,
    IsCheck int DEFAULT 0,
    IsSuccess int DEFAULT 0,
    IsImport int DEFAULT 0,
    CreateDate datetime DEFAULT getdate()
)
GO

-- NC 退单日志（StoreHouseNCSync；退单原因 参数 1020200011）
CREATE TABLE SH_NCReturnLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillID bigint,
    BillType varchar(50),
    RePerson nvarchar(100),
    Phone varchar(50),
    Email varchar(100),
    ReTime datetime DEFAULT getdate(),
    ReNature nvarchar(100),
    StepReason varchar(50),
    ReDetails nvarchar(2000)
)
GO
