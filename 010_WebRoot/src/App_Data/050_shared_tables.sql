-- Tables several modules share (T-SQL, loaded through the SQL Server stand-in). Each issue writes its own section.

-- issue 20
-- 会员（个人/单位）：培训报名、会员管理、会议报名共用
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

-- 报名单（一个会员对一条培训通知的报名）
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

-- 发布的资源（培训通知、活动、资讯）：WEB_Resource，浏览权限在 Office_RelateUser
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
    fStartData datetime,
    IsRadioTrainingClass int DEFAULT 0
)
GO

CREATE TABLE WEB_ResourceKind (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID nvarchar(50),
    KindName nvarchar(200),
    Parent nvarchar(50),
    Layer int DEFAULT 0
)
GO

CREATE TABLE Office_RelateUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RID bigint,
    TableName nvarchar(100),
    RelateID bigint,
    TypeID nvarchar(50),
    CID nvarchar(50)
)
GO

-- 导入错误提示（ChargeItemTypeID 为导入类型）
CREATE TABLE Wygl_Charge_CalcError (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ChargeItemTypeID nvarchar(50),
    Content nvarchar(2000),
    OpDate datetime DEFAULT getdate()
)
GO

-- 单位会员（入会状态、会费、正式会员）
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
    FeeID bigint
)
GO

CREATE TABLE Register_CompanyMemberFee (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    FeeYear int,
    Cost money DEFAULT 0,
    status int DEFAULT 0,
    UpdateUserID bigint,
    UpdateUserDate datetime,
    FeePrice money DEFAULT 0,
    FeeType int
)
GO

CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StatusID bigint,
    MemberID bigint,
    CompanyName nvarchar(200),
    RegisterType nvarchar(50)
)
GO

-- 会议报名（培训报名审核页 _norsalix 也读写）
CREATE TABLE Register_Meeting_MemberRegister (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    RegisterID nvarchar(100),
    Status int DEFAULT 1,
    RegisterDate datetime DEFAULT getdate()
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
    MemberID bigint
)
GO

CREATE TABLE Register_Meeting_HotelList (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint,
    TrainingClassID bigint,
    HotelID bigint,
    HotelDate datetime,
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
    HotelDate datetime,
    type int DEFAULT 0,
    SingRoomSum int DEFAULT 0,
    StandRoomSum int DEFAULT 0
)
GO

-- 发票（报名单的开票信息；Type 1 学员发票）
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
    CreateDate datetime DEFAULT getdate()
)
GO
