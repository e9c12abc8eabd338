-- Tables several modules share (houses, precincts, customers, charge items, materials, members, files ...), written once.

-- issue 21
-- Definitions another issue writes too are copied from it as it stands, with the columns this issue needs added at the end.

-- attachments (BelleRia.Ado.SystemFile: FileID groups the files of one upload box); as issue 14 writes it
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

-- members (individuals and member companies' accounts); as issue 20 writes it (RegisterID the account, MemberName the name)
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
-- activity type; LimitDay 0 = open without limit, -999 = closed, n = open n days from StartDate); as issue 20 writes it,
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

-- errors an import or a calculation leaves for its user (ChargeItemTypeID names the import); as issues 17 and 20 write it
CREATE TABLE Wygl_Charge_CalcError (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ChargeItemTypeID nvarchar(50),
    Content nvarchar(2000),
    OpDate datetime DEFAULT getdate()
)
GO

-- member companies' applications and their state (status 6 = member); as issue 20 writes it, with the member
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

-- member companies' fees (one row a year: FeeYear, FeePrice due, Cost paid, status 1 = paid); as issue 20 writes it,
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

-- formal member companies (StatusID = Register_CompanyMember_Status.ID); as issue 20 writes it, with the member number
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

-- meeting registrations, their classes, students, hotels and invoices; as issue 20 writes them, with the hotel chosen,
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

-- certificates (RegisterManager.CompanyMember.CompanyCertificate); as issue 14 writes it, with the importing user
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
-- use) and the areas a user looks after; as issue 14 writes them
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
-- as issue 20 writes them, with the student's hotel choice (IsHotel 1 single, 2 shared double, 3 double alone, 5 assigned)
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
