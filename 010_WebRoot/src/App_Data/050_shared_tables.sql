-- Tables several modules share (T-SQL, batches separated by GO). Each issue writes its own section.

-- issue 14

-- uploaded files (BelleRia.Ado.SystemFile): one row per file; FileID groups the files of one record (as issue 18 writes it)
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

-- houses and projects (ResKind 1 = project); as issue 16 writes it, with IsDelete, pinyin, py, DepartmentID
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
    DepartmentID bigint
)
GO

-- houses each user may work on (as issue 16 writes it)
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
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

-- charge item classes (WyglClass.Charge.ChargeItemClassDB; tree pickers OfficeManagement/Tree/ChargeItemClassTree*)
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

-- certificates (RegisterManager.CompanyMember.CompanyCertificate; shown by HumanResource/HumanInfo/CertificateShow);
-- as tests/WebRoot.Tests/MemberCertificateTests.cs writes it, with CertTemplateURL (the certificate's template page)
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

-- the training classes a news item may be opened to (Office_RelateUser TypeID 51); as issue 20 writes it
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
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- charge items, charge standards and the roles' charge items the charge-object picker (ShowSelect/ChargeObject) reads;
-- as issue 17 writes them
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

CREATE TABLE System_RoleChargeItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint,
    ChargeItemID bigint
)
GO

-- the workflow engine's tasks and their steps (the engine is a stand-in; the project's code reads and writes these:
-- BPMUtility.GetTodo, form processes, stamp and storehouse workflows). HumanStep 1 = a step a person handles;
-- FinishAt empty = still to do
CREATE TABLE BPMInstTasks (
    TaskID int IDENTITY(1,1) PRIMARY KEY,
    ProcessName nvarchar(200),
    SerialNum varchar(100),
    OwnerAccount varchar(100),
    Description nvarchar(1000),
    State varchar(50),
    CreateAt datetime DEFAULT getdate(),
    FinishAt datetime
)
GO

CREATE TABLE BPMInstProcSteps (
    StepID int IDENTITY(1,1) PRIMARY KEY,
    TaskID int NOT NULL,
    NodeName nvarchar(200),
    OwnerAccount varchar(100),
    HumanStep int DEFAULT 1,
    SelAction nvarchar(100),
    Comments nvarchar(2000),
    RisedConsignID int DEFAULT -1,
    ReceiveAt datetime DEFAULT getdate(),
    FinishAt datetime
)
GO

-- storehouses (the NC picker ShowSelect/NCProjectMono reads a storehouse's NC company, FinanceCompany); as issue 19 writes it,
-- with FinanceCompany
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
    IsAutoSyncNc int DEFAULT 0,
    Status int DEFAULT 1,
    IsDel int DEFAULT 0,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate(),
    FinanceCompany nvarchar(200)
)
GO

-- news columns (栏目) and published items (HumanResourceLib.Recruitting Kind / Resource; news PublishAdd / PublishEdit, training
-- classes): Parent holds the parent column's KindId; Status 1 = in use; PowerUsersID: users (comma list) who may publish in the
-- column, empty = everyone. As issue 20 / 21 write them, with the news page's columns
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
    TopDays int DEFAULT 0,
    ContentJson nvarchar(max),
    ImgFileID bigint DEFAULT 0,
    MobileImgFileID bigint DEFAULT 0,
    IsScroll int DEFAULT 0,
    IsNew int DEFAULT 0,
    IsBoldRed int DEFAULT 0,
    NewLastDays int,
    TopPoint int DEFAULT 0,
    IsHomePic int DEFAULT 0,
    IsBar int DEFAULT 0,
    IsHomeText int DEFAULT 0,
    IsMobileHomePic int DEFAULT 0,
    IsUseURL int DEFAULT 0,
    URL nvarchar(1000),
    IsComment int DEFAULT 1,
    ScrollDays int,
    IsRelease int DEFAULT 1,
    IsDownFile int DEFAULT 0,
    PrecinctID varchar(4000),
    IsPush int DEFAULT 0,
    ColorSize varchar(100)
)
GO

-- areas: provinces (2-digit codes), cities (4) and counties (6); a user's area rights (as issue 21 writes them)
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
