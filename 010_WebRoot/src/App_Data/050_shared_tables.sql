-- issue 17
-- Tables the charge and financial-interface pages share with other modules. Where another issue already writes a
-- table here, its definition is copied exactly and only the columns the charge pages need are added at its end.

-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
-- (as issue 18 writes it; added: FirstNotice / SecordNotice / NoticeCount, the arrears-reminder dates and count of ChargeReminderAppDialog,
-- and PreSaleNo, the pre-sale licence number the bank remitting file heads with)

-- issue 17
-- Tables the charge and financial-interface pages share with other modules. Where another issue already writes a
-- table here, its definition is copied exactly and only the columns the charge pages need are added at its end.
-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
-- (as issue 18 writes it; added: FirstNotice / SecordNotice / NoticeCount, the arrears-reminder dates and count of ChargeReminderAppDialog,
-- and PreSaleNo, the pre-sale licence number the bank remitting file heads with)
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
    DepartmentID varchar(50),
    IsVirtual int DEFAULT 0,
    FirstNotice varchar(20),
    SecordNotice varchar(20),
    NoticeCount int DEFAULT 0,
    PreSaleNo varchar(100)
)
GO

-- 房间资料（所属项目）(as issue 18 writes it in 500_reports; added: RoomStatus 房间状态, ChargeArea 计费面积, read by
-- ShouldChargeRoomDiscountForBPM; here because the charge and report pages both read it)
CREATE TABLE CRM_RoomInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    PrecinctID bigint,
    RoomCode varchar(100),
    RoomStatus int DEFAULT 0,
    ChargeArea money DEFAULT 0
)
GO

-- 操作员可管的房产 (as issues 14 / 16 write it)
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
GO

-- 客户 (as issue 18 writes it; added: DepartmentID, the customer's department that ChargeTemplate matches with the project's)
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
    TransferDate datetime,
    DepartmentID varchar(50)
)
GO

-- 个人客户资料 (as issue 18 writes it; added: the bank-collection account of the customer that the bank remitting files read)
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
    Address nvarchar(500),
    BankCardName nvarchar(100),
    BankCode varchar(50),
    BankAddress nvarchar(200),
    AgreementNo varchar(100),
    BankAccountKind varchar(50),
    WithholdingUnitID bigint DEFAULT 0,
    CardTypeID bigint DEFAULT 0,
    CollectionNo varchar(100)
)
GO

-- 单位客户资料 (as issue 18 writes it; added: Licence, the licence number shown as the customer's ID number)
CREATE TABLE Wygl_Tenement_GroupInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID bigint,
    LinkMan nvarchar(100),
    LinkPhone varchar(200),
    LinkFax varchar(100),
    Licence varchar(100)
)
GO

-- 房屋业主 (as issue 18 writes it)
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

-- 房屋租户 (as issue 18 writes it)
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

-- 收费项目 (as issue 18 writes it)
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

-- 收费项目分类 (as issue 14 writes it)
CREATE TABLE Wygl_Charge_ChargeItem_Class (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ClassCode varchar(50),
    ClassName nvarchar(100),
    ParentClassID int DEFAULT 0,
    LayerID int DEFAULT 0,
    OrderID int DEFAULT 0,
    AncestorID varchar(500),
    Remark nvarchar(500),
    CreateUserID int,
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

-- 房间收费标准与其收费对象
CREATE TABLE Wygl_Charge_HouseChargeStandard (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    ChargeStandardID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_HouseChargeStandardCustomer (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseChargeID bigint,
    CustomerID bigint
)
GO

-- 角色可管的收费项目
CREATE TABLE System_RoleChargeItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint,
    ChargeItemID bigint
)
GO

-- 客户应收明细 (as issue 18 writes it)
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

-- 附件 (as issues 14 / 18 write it)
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

-- 工作流业务（BusinessCode 业务编号，Status 1 启用流程；DevelopImport 以 303518590 判断是否走审批）
CREATE TABLE WF_Business (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BusinessCode bigint,
    BusinessName nvarchar(200),
    Status int DEFAULT 0
)
GO

-- 分账套的数据库连接（ChargeItemInfoXml 按 DBID 取）
CREATE TABLE Wygl_System_SubConnConfig (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DBID varchar(50),
    ConnString varchar(1000)
)
GO

-- 导入错误提示（ChargeItemTypeID 为导入类型；地产支付导入为 '9999'）(as issues 16 / 20 write it)
CREATE TABLE Wygl_Charge_CalcError (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ChargeItemTypeID nvarchar(50),
    Content nvarchar(2000),
    OpDate datetime DEFAULT getdate()
)
GO

-- 角色的特殊权限（SystemRoles.SpecialRole：TypeID 权限类型，TypeValue 其值，如 80 业务减免查看）
CREATE TABLE System_RoleSpecialValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint,
    TypeID varchar(50),
    TypeValue varchar(200)
)
GO

-- 预交方案 (as issue 18 writes it in 500_reports, here because the K3 and developer-charge pages read it too; added the K3 columns.
-- ChargeItemID holds the setting's charge item IDs as a comma list (ChargeSettingAdd writes '1,2'), so it is varchar here)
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

-- 预收款 (as issue 18 writes it in 500_reports)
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
