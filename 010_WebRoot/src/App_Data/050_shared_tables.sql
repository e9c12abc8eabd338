-- Tables several modules share (houses, precincts, customers, charge items, materials, members, files ...), written once.

-- issue 21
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

-- members (individuals and member companies' accounts; RegisterManagerLib.Member)
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Account nvarchar(100),
    UserName nvarchar(100),
    [Password] nvarchar(200),
    Name nvarchar(100),
    Sex nvarchar(10),
    BirthDay datetime,
    Education int,
    JobTitle int,
    IDCard nvarchar(50),
    MobilePhone nvarchar(50),
    Email nvarchar(100),
    CompanyName nvarchar(200),
    PostTitle nvarchar(100),
    MemberType int DEFAULT 0,
    MemberServices nvarchar(50),
    HeadFileID bigint DEFAULT 0,
    Status int DEFAULT 1,
    RegisterDate datetime DEFAULT getdate(),
    CreateUserID bigint DEFAULT 0
)
GO

-- member companies' fees (one row a year: FeeYear, FeePrice due, Cost paid, status 1 = paid)
CREATE TABLE Register_CompanyMemberFee (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    FeeYear int,
    FeePrice decimal(10,2) DEFAULT 0,
    Cost decimal(10,2) DEFAULT 0,
    [status] int DEFAULT 0,
    FeeType int DEFAULT 0,
    InvoiceStatus int DEFAULT 0,
    UpdateUserID bigint,
    UpdateUserDate datetime DEFAULT getdate()
)
GO

-- member companies' applications and their state (status 6 = member; IsRepresent: 1 waiting, 2 passed, -1 refused)
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberKind int DEFAULT 1,
    MemberType int,
    MemberID bigint,
    [status] int DEFAULT 0,
    FillType int DEFAULT 0,
    CreateDate datetime DEFAULT getdate(),
    SubmitDate datetime DEFAULT getdate(),
    MemberDate datetime,
    CheckerUserID bigint,
    CheckerDate datetime,
    Checker2UserID bigint,
    Checker2Date datetime,
    AuditRemark nvarchar(2000),
    GeneralStatus int DEFAULT 0,
    FeeID bigint,
    IsRepresent int DEFAULT 0,
    RepresentDate datetime,
    RepresentAuditor bigint,
    RepresentAuditDate datetime,
    RepresentRemark nvarchar(4000)
)
GO

-- member companies (formal members: StatusID = Register_CompanyMember_Status.ID)
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StatusID bigint,
    MemberID bigint,
    MemberNo nvarchar(50),
    CompanyName nvarchar(200),
    RegisterType nvarchar(100),
    CompanyProvince nvarchar(50),
    CompanyCity nvarchar(50),
    CompanyArea nvarchar(50),
    CompanyAddress nvarchar(500),
    LegalPerson nvarchar(50),
    Contact nvarchar(50),
    ContactPhone nvarchar(50),
    CreateDate datetime DEFAULT getdate()
)
GO

-- published resources: news, notices, activities of the member site (HumanResourceLib.Recruitting.Resource;
-- KindId names the kind, TypeId the activity type; LimitDay 0 = open without limit, -999 = closed, n = open n days from StartDate)
CREATE TABLE WEB_Resource (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    KindId nvarchar(50),
    TypeId int DEFAULT 0,
    Title nvarchar(500),
    Summary nvarchar(max),
    Content nvarchar(max),
    Keywords nvarchar(500),
    Author nvarchar(100),
    LinkURL nvarchar(500),
    CreateBy bigint,
    CreateDate datetime DEFAULT getdate(),
    PublicDate datetime,
    StartDate datetime,
    LimitDay int DEFAULT 0,
    TopDays int DEFAULT 0,
    FileId bigint DEFAULT 0,
    MemberType nvarchar(100),
    RegisterType nvarchar(100),
    [Year] int,
    CertificateValidityDate datetime,
    Hits int DEFAULT 0,
    State int DEFAULT 1
)
GO

-- provinces, cities and districts (BelleRia.Ado.SystemArea; a child's ParentAreaCode is its parent's AreaCode; status 1 in use)
CREATE TABLE System_Area (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AreaCode nvarchar(20),
    AreaName nvarchar(50),
    ParentAreaCode nvarchar(20),
    status int DEFAULT 1
)
GO

-- errors an import or a calculation leaves for its user (ChargeItemTypeID names the import)
CREATE TABLE Wygl_Charge_CalcError (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ChargeItemTypeID nvarchar(50),
    Content nvarchar(4000),
    OpDate datetime DEFAULT getdate(),
    TypeID int DEFAULT 0
)
GO
