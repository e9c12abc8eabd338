-- Tables that several modules share, written once.

-- issue 22
-- the workflow engine's task tables (BPMInst*): tasks, their steps, the routing between steps, drafts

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

-- Tables several modules share (houses, precincts, customers, charge items, materials, members, files ...), written once.
-- issue 15
-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
-- (as issue 17 writes it; added for repair: Level 1 = 管理处/项目, and the house's hand-over dates)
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
    Level int DEFAULT 0,
    ContractMoveInDate datetime,
    NoticeMoveInDate datetime,
    DeliverDate datetime,
    ContractGetHouseDate datetime,
    RefuseGetHouseDate datetime,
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

-- House: the house tree under the name the service libraries read it by (ID, HouseName, Level, PrecinctID ...)
CREATE VIEW House AS
SELECT ID, HouseName, HouseCode, ParentID, AncestorID, LayerID, Level, ResKind, PrecinctID, CustomerID,
       ContractMoveInDate, NoticeMoveInDate, DeliverDate, ContractGetHouseDate, RefuseGetHouseDate
FROM CRM_HouseInfo
GO

-- 操作员可管的房产 (as issue 17 writes it)
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
GO

-- 客户 (as issue 17 writes it; added: HouseID, LinkPhone)
CREATE TABLE Wygl_Tenement_CustomerInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerName nvarchar(200),
    CustomerCode nvarchar(100),
    CustomerType int DEFAULT 0,
    Mobile varchar(50),
    CreateTime datetime DEFAULT getdate(),
    HouseID bigint DEFAULT 0,
    LinkPhone varchar(50),
    CustomerID varchar(50),
    CustomerKind int DEFAULT 1,
    CustomerFamilyID bigint,
    ReceiveDate datetime,
    TransferDate datetime,
    DepartmentID varchar(50)
)
GO

-- 报表模板（ReportManagerLib.Report.findReport：按 ID 或 菜单+名称取；IsSql 1 SQL、2 存储过程）
CREATE TABLE System_ReportDefinition (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MenuID nvarchar(50),
    ReportName nvarchar(200),
    DepartmentID nvarchar(50),
    IsSql int DEFAULT 0,
    SqlText nvarchar(max),
    ReportContent nvarchar(max),
    PageSize int DEFAULT 0,
    CompanyID int DEFAULT 0,
    IsDefault int DEFAULT 0,
    IsSys int DEFAULT 0,
    ReportServerUrl nvarchar(500),
    FineReportURL nvarchar(500),
    CreateDateTime datetime DEFAULT getdate()
)
GO

-- 页面控件（功能）权限：System_PageControlItems 的 PageID 为菜单编号、ControlName 为功能名称；
-- System_PageControlRoleRights 为角色对各项的权限（SystemRoleRight.VerifyFunctionIDRight 读 ReadRight = '1'）
CREATE TABLE System_PageControlItems (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PageID nvarchar(50),
    PageName nvarchar(200),
    ControlName nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE System_PageControlRoleRights (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint,
    PageControlItemsID bigint,
    ReadRight nvarchar(10) DEFAULT '0'
)
GO

-- 用户可管的部门（SystemDepartment / SystemUsers 的部门权限）
CREATE TABLE System_UserDepartmentRight (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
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

-- issue 19
-- Tables the storehouse shares with other modules (suppliers, materials and their classes, storehouses, stock balances,
-- storehouse bills, code rules, NC files, partitions); columns it needs on the houses table above.

-- the project pickers (House_House_DepartmentTree, HouseForSelect) leave deleted houses out and search short names
ALTER TABLE CRM_HouseInfo ADD IsDelete int DEFAULT 0
GO
ALTER TABLE CRM_HouseInfo ADD HouseShortName nvarchar(200)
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
