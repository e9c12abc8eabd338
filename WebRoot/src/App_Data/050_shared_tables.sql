-- Tables that several modules share, written once.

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
-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
-- (as the charges use it; added for repair: Level 1 = 管理处/项目, and the house's hand-over dates)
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
    ResIcon varchar(200),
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

-- 操作员可管的房产 (as the charges use it)
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
GO

-- 客户 (as the charges use it; added: HouseID, LinkPhone)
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

-- 房间资料（所属项目）(as the property reports use it; added: RoomStatus 房间状态 (ten status flags, as RoomInfo
-- writes it and the house pickers read it), ChargeArea 计费面积, read by ShouldChargeRoomDiscountForBPM; here because the charge and report pages both read it)
CREATE TABLE CRM_RoomInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    PrecinctID bigint,
    RoomCode varchar(100),
    RoomStatus char(10) DEFAULT '0000000000',
    ChargeArea money DEFAULT 0
)
GO

-- 个人客户资料 (as the property reports use it; added: the bank-collection account of the customer that the bank remitting files read)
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

-- 单位客户资料 (as the property reports use it; added: Licence, the licence number shown as the customer's ID number)
CREATE TABLE Wygl_Tenement_GroupInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerID bigint,
    LinkMan nvarchar(100),
    LinkPhone varchar(200),
    LinkFax varchar(100),
    Licence varchar(100)
)
GO

-- 房屋业主 (as the property reports use it)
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

-- 房屋租户 (as the property reports use it)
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

-- 收费项目 (as the property reports use it)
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

-- 收费项目分类 (as the system pages use it)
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

-- 客户应收明细 (as the property reports use it)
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

-- 附件 (as the system pages and the property reports use it)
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
    IsCanceled int DEFAULT 0,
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

-- 导入错误提示（ChargeItemTypeID 为导入类型；地产支付导入为 '9999'）(as customer service and the training registration use it)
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

-- 预交方案 (the property reports' table, here because the K3 and developer-charge pages read it too; added the K3 columns.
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

-- 预收款 (as the property reports use it)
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

-- Shared tables the tenement pages and property reports read that the sections above do not hold.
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

-- Tables of the member, activity and meeting pages (800-890).
-- Definitions another part of the program uses too are written as that part has them, with the columns these pages need added at the end;
-- System_File and Wygl_Charge_CalcError, which these pages use too, stand above.
-- members (individuals and member companies' accounts); as the training registration uses it (RegisterID the account, MemberName the name)
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(100),
    Password nvarchar(200),
    MemberName nvarchar(200),
    MemberType int DEFAULT 2,
    MemberID nvarchar(100),
    IsMember int DEFAULT 0,
    LinkMan nvarchar(100),
    CardID nvarchar(50),
    Sex nvarchar(10),
    Ethnic nvarchar(50),
    BirthDay datetime,
    Education nvarchar(50),
    Major nvarchar(50),
    OtherMajor nvarchar(100),
    BeginWorkDate datetime,
    JobTitleYears nvarchar(50),
    WorkCompany nvarchar(200),
    WorkCompanyID bigint,
    WorkDept nvarchar(200),
    JobTitle nvarchar(50),
    OtherJobTitle nvarchar(100),
    PostName nvarchar(100),
    QualificationLevel nvarchar(50),
    Mobile nvarchar(50),
    Phone nvarchar(50),
    Fax nvarchar(50),
    Address nvarchar(500),
    PostCode nvarchar(20),
    Email nvarchar(200),
    EntName nvarchar(200),
    EntAddress nvarchar(500),
    EntPhone nvarchar(50),
    Corporation nvarchar(100),
    GeneralManager nvarchar(100),
    HomeAddress nvarchar(500),
    CompanyName nvarchar(200),
    TaxRegistNo nvarchar(100),
    TaxRegistBank nvarchar(200),
    TaxRegistBankAccount nvarchar(100),
    PersonMemberClass nvarchar(100),
    ProjectName nvarchar(200),
    KnowPath int,
    CompanyRegion nvarchar(50),
    PaymentType int,
    Province nvarchar(50),
    IsExpert int DEFAULT 0,
    ExpertList nvarchar(1000),
    MemberServices nvarchar(50),
    IP nvarchar(50),
    LoginError int DEFAULT 0,
    Status int DEFAULT 1,
    RegisterDate datetime DEFAULT getdate()
)
GO

-- published resources: news, notices, activities (HumanResourceLib.Recruitting.Resource; KindId the kind, TypeId the
-- activity type; LimitDay 0 = open without limit, -999 = closed, n = open n days from StartDate); as the training registration uses it,
-- with the activities' member types, register type, year, certificate validity and days on top
CREATE TABLE WEB_Resource (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    TypeId smallint DEFAULT 1,
    FileId bigint DEFAULT 0,
    KindId nvarchar(50),
    Keywords nvarchar(500),
    Title nvarchar(500),
    LinkURL nvarchar(500),
    Summary nvarchar(2000),
    Content nvarchar(max),
    CreateBy nvarchar(50),
    TasterBy nvarchar(50),
    CreateDate datetime DEFAULT getdate(),
    PublicDate datetime,
    TasterDate datetime,
    StartDate datetime,
    LimitDay int DEFAULT 0,
    State int DEFAULT 1,
    FromBy nvarchar(200),
    DepartmentID bigint,
    Hits int DEFAULT 0,
    ViewState int DEFAULT 0,
    CourseStartDate datetime,
    IsRadioTrainingClass int DEFAULT 0,
    MemberType nvarchar(100),
    RegisterType nvarchar(100),
    [Year] int,
    CertificateValidityDate datetime,
    TopDays int DEFAULT 0
)
GO

-- member companies' applications and their state (status 6 = member); as the training registration uses it, with the member
-- representatives' application and audit (IsRepresent 1 waiting, 2 passed, -1 refused, 0 none) and the fill type
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberKind int,
    MemberType int,
    MemberID bigint,
    status int,
    CreateDate datetime DEFAULT getdate(),
    MemberDate datetime,
    CheckerUserID bigint,
    CheckerDate datetime,
    Checker2UserID bigint,
    Checker2Date datetime,
    AuditRemark nvarchar(500),
    GeneralStatus int,
    FeeID bigint,
    FillType int DEFAULT 0,
    SubmitDate datetime DEFAULT getdate(),
    IsRepresent int DEFAULT 0,
    RepresentDate datetime,
    RepresentAuditor bigint,
    RepresentAuditDate datetime,
    RepresentRemark nvarchar(4000)
)
GO

-- member companies' fees (one row a year: FeeYear, FeePrice due, Cost paid, status 1 = paid); as the training registration uses it,
-- with InvoiceStatus (1 = the invoice is sent)
CREATE TABLE Register_CompanyMemberFee (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    FeeYear int,
    Cost money DEFAULT 0,
    status int DEFAULT 0,
    UpdateUserID bigint,
    UpdateUserDate datetime,
    FeePrice money DEFAULT 0,
    FeeType int,
    InvoiceStatus int DEFAULT 0
)
GO

-- formal member companies (StatusID = Register_CompanyMember_Status.ID); as the training registration uses it, with the member number
-- and the company's province and city
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StatusID bigint,
    MemberID bigint,
    CompanyName nvarchar(200),
    RegisterType nvarchar(50),
    MemberNo nvarchar(50),
    CompanyProvince nvarchar(50),
    CompanyCity nvarchar(50)
)
GO

-- meeting registrations, their classes, students, hotels and invoices; as the training registration uses them, with the hotel chosen,
-- the students' sign-in and QR code, and the invoice's image
CREATE TABLE Register_Meeting_MemberRegister (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    RegisterID nvarchar(100),
    Status int DEFAULT 1,
    RegisterDate datetime DEFAULT getdate(),
    HotelName nvarchar(200),
    HotelDation nvarchar(100)
)
GO

CREATE TABLE Register_Meeting_MemberRegisterTrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint,
    TrainingClassID bigint
)
GO

CREATE TABLE Register_Meeting_TrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    TrainingClassName nvarchar(200),
    StudyPlace nvarchar(500),
    StudyLink nvarchar(500),
    TrainingEndDateContent nvarchar(500)
)
GO

CREATE TABLE Register_Meeting_TrainingClassStudent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterTrainingClassID bigint,
    MemberID bigint,
    IsSign int DEFAULT 0,
    SignDate datetime,
    QRCodeImageName nvarchar(200)
)
GO

CREATE TABLE Register_Meeting_HotelList (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint,
    TrainingClassID bigint,
    HotelID bigint,
    HotelDate bigint,          -- the night as a number yyyyMMdd, as the audit page writes and reads it
    type int DEFAULT 0,
    SingRoom int DEFAULT 0,
    StandRoom int DEFAULT 0
)
GO

CREATE TABLE Register_Resource_MeetDatePlaces (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint,
    HotelID bigint,
    HotelName nvarchar(200),
    location nvarchar(500),
    HotelDate bigint,          -- the night as a number yyyyMMdd, as the audit page writes and reads it
    type int DEFAULT 0,
    SingRoomSum int DEFAULT 0,
    StandRoomSum int DEFAULT 0,
    StateID int DEFAULT 1
)
GO

CREATE TABLE Register_Invoice (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID bigint,
    Type int DEFAULT 1,
    kind int DEFAULT 0,
    MemberRegisterTrainingClassID bigint,
    BillType nvarchar(50),
    BillCompanyName nvarchar(200),
    BillTaxpayer nvarchar(100),
    BillPeopleNum int,
    BillMoney money,
    BillMail nvarchar(200),
    BillState int DEFAULT 0,
    TaxRegistName nvarchar(200),
    TaxRegistNo nvarchar(100),
    TaxRegistBank nvarchar(200),
    TaxRegistBankAccount nvarchar(100),
    CreateDate datetime DEFAULT getdate(),
    ImageFileID bigint DEFAULT 0
)
GO

-- certificates (RegisterManager.CompanyMember.CompanyCertificate); as the office jobs of 100_system.sql use it, with the importing user
CREATE TABLE Register_Certificate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindId varchar(50),
    OwnerName nvarchar(50),
    CompanyName nvarchar(100),
    CertificateName nvarchar(100),
    CertificateNumber varchar(50),
    PostTitle nvarchar(50),
    MobilePhone varchar(50),
    TrainName nvarchar(100),
    CertificateLevel nvarchar(50),
    CertificateValidBeginDate datetime,
    CertificateValidEndDate datetime,
    OwnerCertificateNO varchar(50),
    HeadFileID bigint,
    CertFileID bigint,
    CertStatus int,
    CertTemplateURL nvarchar(500),
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- provinces, cities and districts (BelleRia.Ado.SystemArea; a child's ParentAreaCode is its parent's AreaCode; Status 1 in
-- use) and the areas a user looks after; as the office jobs of 100_system.sql use them
CREATE TABLE System_Area (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AreaCode varchar(20) NOT NULL,
    AreaName nvarchar(100),
    ParentAreaCode varchar(20),
    Status int DEFAULT 1
)
GO

CREATE TABLE System_UserAreaRelation (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserId bigint NOT NULL,
    AreaCode varchar(20) NOT NULL
)
GO

-- training registrations, their classes and students (the hotel report of the training meetings reads them);
-- as the training registration uses them, with the student's hotel choice (IsHotel 1 single, 2 shared double, 3 double alone, 5 assigned)
CREATE TABLE Register_MemberRegister (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    RegisterID nvarchar(100),
    Content nvarchar(2000),
    TrainingClassType nvarchar(50),
    RegisterDate datetime DEFAULT getdate(),
    Status int DEFAULT 1,
    RegisterFee money DEFAULT 0,
    HotelFee money DEFAULT 0,
    HotelMealsFee money DEFAULT 0,
    LunchFee money DEFAULT 0,
    ShouldBalance money DEFAULT 0,
    ActuralBalance money DEFAULT 0,
    BookBalance money DEFAULT 0,
    Remark nvarchar(2000),
    RemarkForAdmin nvarchar(2000),
    BuyBook nvarchar(50),
    ReceiveBookWay nvarchar(50),
    ReceiveReceiptWay nvarchar(50),
    IsHotel nvarchar(50),
    IsMeal int DEFAULT 0,
    InDate datetime,
    OutDate datetime,
    PayMode int DEFAULT 0,
    AgencyID bigint DEFAULT 0,
    StudentType int DEFAULT 0,
    BillHead nvarchar(200),
    BillType nvarchar(50),
    BillBank nvarchar(200),
    BillCredit nvarchar(100),
    BillTaxpayer nvarchar(100),
    BillPhone nvarchar(50),
    BillAddress nvarchar(500),
    BankFile nvarchar(500),
    CerMailAddr nvarchar(500),
    ContactName nvarchar(100),
    ContactMobile nvarchar(50),
    AuditMsgCount int DEFAULT 0,
    PayMsgCount int DEFAULT 0,
    AuditUserID bigint,
    AuditDate datetime
)
GO

CREATE TABLE Register_TrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    TrainingClassName nvarchar(500),
    TrainingClassType nvarchar(50),
    OrderID int DEFAULT 0,
    ClassHour nvarchar(50),
    Price money DEFAULT 0,
    DiscountPrice money DEFAULT 0,
    HotelPrice money DEFAULT 0,
    HotelPrice2 money DEFAULT 0,
    HotelMealsPrice money DEFAULT 0,
    lunchPrice money DEFAULT 0,
    MealsCount int DEFAULT 0,
    HotelCount int DEFAULT 0,
    StudentCount int DEFAULT 0,
    Status int DEFAULT 0,
    StudyDate nvarchar(200),
    StudyPlace nvarchar(500),
    StudyLink nvarchar(500),
    RegisterBeginDate datetime,
    RegisterEndDate datetime,
    OutsideRegisterBeginDate datetime,
    OutsideRegisterEndDate datetime,
    RegisterEndDateContent nvarchar(500),
    TrainingBeginDate datetime,
    TrainingEndDate datetime,
    TrainingEndDateContent nvarchar(500),
    Remark nvarchar(2000),
    ThirdGroupID nvarchar(100),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_MemberRegisterTrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint,
    TrainingClassID bigint,
    Amount int DEFAULT 0,
    RegisterFee money DEFAULT 0,
    HotelFee money DEFAULT 0,
    HotelMealsFee money DEFAULT 0,
    LunchFee money DEFAULT 0,
    ShouldBalance money DEFAULT 0,
    ActuralBalance money DEFAULT 0,
    BookBalance money DEFAULT 0,
    Remark nvarchar(2000),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_TrainingClassStudent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterTrainingClassID bigint,
    MemberID bigint,
    StudentNo nvarchar(50),
    QRCodeImageName nvarchar(100),
    Is_Hotel int DEFAULT 0,
    Is_Meal int DEFAULT 0,
    Meals_Str nvarchar(50),
    InDate datetime,
    OutDate datetime,
    BankFile nvarchar(500),
    BillCompanyName nvarchar(200),
    BillTaxpayer nvarchar(100),
    CreateDate datetime DEFAULT getdate(),
    IsHotel int DEFAULT 0
)
GO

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
    MaterialCategory int,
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

-- 项目城市（房产树的复选框、供应商所在城市、合同服务城市）：CityKind 2 城市，3 其下区县（ParentID 为所属城市）
CREATE TABLE Sales_ProjectCity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CityKind int DEFAULT 0,
    ParentID bigint DEFAULT 0,
    AncestorName nvarchar(500)
)
GO

-- 项目所在城市（QueryChildren 的复选框树、客服中心按城市筛选）：ProjectHouseID 项目（CRM_HouseInfo.ID），CityID 城市
CREATE TABLE Knowledge_ProjectProduct (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ProjectHouseID bigint,
    CityID bigint
)
GO

-- Tables that customer service, messages and the call centre share with other modules: the workflow style catalogue,
-- the service type tree, the menus.
-- 流程风格目录：业务表（DBTableName）下的风格类型
CREATE TABLE WF_CatalogURL (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DBTableName varchar(100),
    StyleCatalog varchar(20),
    TableName nvarchar(100),
    URL nvarchar(500)
)
GO

-- 服务类别树（报事分类）：FatherID 上级，AncestorID '|祖先ID|...|'
CREATE TABLE SR_ServiceType (
    ServiceTypeID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceTypeName nvarchar(200),
    FatherID varchar(50) DEFAULT '',
    AncestorID varchar(1000) DEFAULT '|',
    AncestorName nvarchar(1000),
    LayerID int DEFAULT 1,
    OrderID int DEFAULT 0,
    Flag varchar(20),
    Remark nvarchar(500),
    StyleID varchar(20)
)
GO

-- 菜单：MenuID 菜单号，ParentID 上级菜单号
CREATE TABLE System_Menu (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MenuID nvarchar(50) NOT NULL,
    MenuName nvarchar(200),
    ParentID nvarchar(50),
    URL nvarchar(500),
    OrderID int DEFAULT 0
)
GO

-- projects as the pickers read them (HouseInfo.GetPrecinctByUserID: IsDelete, pinyin, py)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_houseinfo' AND LOWER(COLUMN_NAME) = 'isdelete')
    ALTER TABLE CRM_HouseInfo ADD IsDelete int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_houseinfo' AND LOWER(COLUMN_NAME) = 'pinyin')
    ALTER TABLE CRM_HouseInfo ADD pinyin nvarchar(500)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_houseinfo' AND LOWER(COLUMN_NAME) = 'py')
    ALTER TABLE CRM_HouseInfo ADD py nvarchar(200)
GO

-- who may see a record (AdministrationLib.Document.RelateUser): TypeID 0 everyone, 1 users, 2 departments,
-- 3 roles, 8 posts, 51 training classes; CID the user / department / role / ... id
CREATE TABLE Office_RelateUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RID bigint,
    TableName nvarchar(100),
    RelateID bigint,
    TypeID nvarchar(50),
    CID nvarchar(50)
)
GO

-- news columns (栏目; HumanResourceLib.Recruitting.Kind; news PublishAdd / PublishEdit, training classes): Parent holds the
-- parent column's KindId; Status 1 = in use; PowerUsersID: users (comma list) who may publish in the column, empty = everyone.
-- As the training registration uses it, with the news page's columns
CREATE TABLE WEB_ResourceKind (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID nvarchar(50),
    KindName nvarchar(200),
    Parent nvarchar(50),
    Layer int DEFAULT 0,
    Flag smallint DEFAULT 0,
    PageUrl nvarchar(500),
    Status int DEFAULT 1,
    PowerUsersID varchar(4000)
)
GO

-- published items as the news pages write them (PublishAdd / PublishEdit: display options, pictures, precincts)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'contentjson')
    ALTER TABLE WEB_Resource ADD ContentJson nvarchar(max)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'imgfileid')
    ALTER TABLE WEB_Resource ADD ImgFileID bigint DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'mobileimgfileid')
    ALTER TABLE WEB_Resource ADD MobileImgFileID bigint DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isscroll')
    ALTER TABLE WEB_Resource ADD IsScroll int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isnew')
    ALTER TABLE WEB_Resource ADD IsNew int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isboldred')
    ALTER TABLE WEB_Resource ADD IsBoldRed int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'newlastdays')
    ALTER TABLE WEB_Resource ADD NewLastDays int
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'toppoint')
    ALTER TABLE WEB_Resource ADD TopPoint int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'ishomepic')
    ALTER TABLE WEB_Resource ADD IsHomePic int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isbar')
    ALTER TABLE WEB_Resource ADD IsBar int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'ishometext')
    ALTER TABLE WEB_Resource ADD IsHomeText int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'ismobilehomepic')
    ALTER TABLE WEB_Resource ADD IsMobileHomePic int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isuseurl')
    ALTER TABLE WEB_Resource ADD IsUseURL int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'url')
    ALTER TABLE WEB_Resource ADD URL nvarchar(1000)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'iscomment')
    ALTER TABLE WEB_Resource ADD IsComment int DEFAULT 1
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'scrolldays')
    ALTER TABLE WEB_Resource ADD ScrollDays int
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isrelease')
    ALTER TABLE WEB_Resource ADD IsRelease int DEFAULT 1
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'isdownfile')
    ALTER TABLE WEB_Resource ADD IsDownFile int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'precinctid')
    ALTER TABLE WEB_Resource ADD PrecinctID varchar(4000)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'ispush')
    ALTER TABLE WEB_Resource ADD IsPush int DEFAULT 0
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'web_resource' AND LOWER(COLUMN_NAME) = 'colorsize')
    ALTER TABLE WEB_Resource ADD ColorSize varchar(100)
GO

-- (the tables the training registration shares — members, registrations, resources, training classes and their
-- students, invoices, meeting tables, import errors — stand above, in the sections of the tables several modules share and of the member pages)

-- the charge objects as the charge-object picker (publicInfo/OfficeManagement/ShowSelect/ChargeObject) and
-- WyglClass.Charge.ChargeCustomer / HouseMeter read and write them: the house's charge standard (ChargeID) and meter
-- (MeterID), the object's rate and remark, and the house meters (RefMeterID: the main meter of a sub-meter)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'wygl_charge_housechargestandard' AND LOWER(COLUMN_NAME) = 'chargeid')
    ALTER TABLE Wygl_Charge_HouseChargeStandard ADD ChargeID bigint
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'wygl_charge_housechargestandard' AND LOWER(COLUMN_NAME) = 'meterid')
    ALTER TABLE Wygl_Charge_HouseChargeStandard ADD MeterID bigint DEFAULT 0
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'wygl_charge_housechargestandard' AND LOWER(COLUMN_NAME) = 'begindate')
    ALTER TABLE Wygl_Charge_HouseChargeStandard ADD BeginDate datetime
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'wygl_charge_housechargestandardcustomer' AND LOWER(COLUMN_NAME) = 'rate')
    ALTER TABLE Wygl_Charge_HouseChargeStandardCustomer ADD Rate decimal(9,2) DEFAULT 1
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'wygl_charge_housechargestandardcustomer' AND LOWER(COLUMN_NAME) = 'remark')
    ALTER TABLE Wygl_Charge_HouseChargeStandardCustomer ADD Remark varchar(250)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'wygl_charge_housechargestandardcustomer' AND LOWER(COLUMN_NAME) = 'paidcustomertype')
    ALTER TABLE Wygl_Charge_HouseChargeStandardCustomer ADD PaidCustomerType varchar(10)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE LOWER(TABLE_NAME) = 'wygl_charge_housemeter')
CREATE TABLE Wygl_Charge_HouseMeter (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MeterID varchar(100),
    HouseID bigint,
    MeterTypeID varchar(50),
    ChargeID bigint,
    InstallDate datetime,
    Specification nvarchar(100),
    Position nvarchar(200),
    Dynameter decimal(18,4) DEFAULT 1,
    BaseDegree decimal(18,4) DEFAULT 0,
    MaxDegree decimal(18,4) DEFAULT 0,
    MeterKindID int DEFAULT 1,
    IsUsing int DEFAULT 1,
    Remark nvarchar(500),
    OrderID int DEFAULT 0,
    MenuType int DEFAULT 0,
    RefMeterID bigint DEFAULT 0
)
GO

-- the project's sub-database (StoreHouseBPMHandler / StoreHouseLanLingBPMHandler .WyglConn): the sub-connection
-- (Wygl_System_SubPrecinctConfig.SubConnConfigID) and the precinct in that sub-database; empty in this one-database program
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_houseinfo' AND LOWER(COLUMN_NAME) = 'dbid')
    ALTER TABLE CRM_HouseInfo ADD DBID bigint
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_houseinfo' AND LOWER(COLUMN_NAME) = 'subhouseid')
    ALTER TABLE CRM_HouseInfo ADD SubHouseID bigint
GO

-- equipment categories (WyglClass.Equip.EquipClass, ServiceLib.EquipTypeSet): ParentID 0 at layer 1, AncestorID '|0|' at
-- layer 1, else the ancestors' IDs '|5|9|'; AncestorName the names from layer 2 down joined by '->'
CREATE TABLE Wygl_Equip_EquipClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Code varchar(50),
    Name nvarchar(100),
    ParentID varchar(50) DEFAULT '0',
    LayerID int DEFAULT 1,
    OrderID int DEFAULT 0,
    AncestorID varchar(1000),
    AncestorName nvarchar(1000),
    Remark nvarchar(500)
)
GO
