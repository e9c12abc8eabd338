-- Sign-in schema (T-SQL): the tables the start reads and writes
-- (company, departments, users, user permission, user account, parameter values, online users, login log, operation log,
-- messages sent for password retrieval). Column names are spelled as the code names them.

CREATE TABLE System_Company (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyID int NOT NULL UNIQUE,
    CompanyName nvarchar(200),
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE System_Department (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint NOT NULL UNIQUE,
    DepartmentName nvarchar(200),
    ParentID bigint DEFAULT 0,
    AncestorName nvarchar(1000),
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE System_Users (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL UNIQUE,
    CompanyID int,
    AgentID nvarchar(50),
    Account nvarchar(100) NOT NULL,
    UserName nvarchar(100),
    Password nvarchar(200),
    ValidityDate datetime,
    DepartmentID bigint,
    CertificateName nvarchar(100),
    UserStatus int DEFAULT 1,
    ChargePwdDate datetime,
    UnderLings nvarchar(4000),
    SpecialFunction nvarchar(1000),
    AccountForThirdSystem nvarchar(100),
    MobilePhone nvarchar(50),
    Business nvarchar(50),
    Sex int DEFAULT 0,
    GradeLevel int DEFAULT 0,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE System_UserPermission (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL UNIQUE,
    ManageDepartmentsID nvarchar(4000),
    Skin nvarchar(50),
    LastSkin nvarchar(50),
    DBAccessID bigint DEFAULT 0,
    LoginError int DEFAULT 0,
    CheckCode nvarchar(20),
    CheckCodeTime datetime,
    CheckCodeRun int DEFAULT 0,
    UpdatePowerTime datetime,
    ExecPowerTime datetime
)
GO

-- account copy read first at sign-in (SystemOnline.LoginAccount); kept in step by the password and error updates
CREATE TABLE System_UserAccount (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL UNIQUE,
    AgentID nvarchar(50),
    Account nvarchar(100) NOT NULL,
    AccountForThirdSystem nvarchar(100),
    UserName nvarchar(100),
    Password nvarchar(200),
    ValidityDate datetime,
    DepartmentID bigint,
    CertificateName nvarchar(100),
    UserStatus int DEFAULT 1,
    ManageDepartmentType int,
    ChargePwdDate datetime,
    UnderLings nvarchar(4000),
    SpecialFunction nvarchar(1000),
    DBAccessID bigint DEFAULT 0,
    LoginError int DEFAULT 0,
    MobilePhone nvarchar(50),
    DepartmentName nvarchar(200),
    AncestorName nvarchar(1000)
)
GO

CREATE TABLE System_ParamType (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL UNIQUE,
    ParamTypeName nvarchar(200),
    ManageLevel int DEFAULT 0
)
GO

CREATE TABLE System_ParamValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID bigint NOT NULL,
    ParamValue nvarchar(4000),
    ParamValueName nvarchar(500),
    fatherParamValueID nvarchar(50),
    OrderID int DEFAULT 0,
    CompanyID nvarchar(50),
    GroupID nvarchar(50),
    PrecinctID nvarchar(50),
    Status int DEFAULT 1
)
GO

CREATE TABLE System_Online (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    LoginDate datetime DEFAULT getdate(),
    IP nvarchar(50),
    Status nvarchar(20),
    LogID bigint,
    URL nvarchar(4000)
)
GO

CREATE TABLE System_UserLoginSyslog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    LoginTime datetime DEFAULT getdate(),
    IP nvarchar(50),
    UserUA nvarchar(200),
    ClientMode nvarchar(20)
)
GO

-- short messages (verification codes of RetrievePassword/ModifyPassword)
CREATE TABLE CRM_MessageSend (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Destination nvarchar(50),
    MessageContent nvarchar(4000),
    MessageType int,
    ReadStatus int DEFAULT 0,
    CreateTime datetime DEFAULT getdate(),
    TemplateCode nvarchar(100),
    TemplateParamJson nvarchar(1000)
)
GO

-- operation log (SystemOperationLog.add; unlocking an account after a good sign-in writes it)
CREATE TABLE System_OperationLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    Summary nvarchar(4000),
    OperatorDate datetime DEFAULT getdate(),
    IP nvarchar(50),
    TypeID int
)
GO

-- roles, their users and their menu rights (BelleRia.Base.Authorization, SystemRoles / SystemRoleUser / SystemRoleRight);
-- MenuRight: one flag a position ('1' = right): browse, add, modify, delete, print
CREATE TABLE System_Roles (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL UNIQUE,
    RoleName nvarchar(100),
    DepartmentID bigint,
    Remark nvarchar(500),
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE System_RoleUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    UserID bigint NOT NULL
)
GO

CREATE TABLE System_RoleRight (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    MenuID nvarchar(50) NOT NULL,
    MenuRight nvarchar(50),
    ViewRight nvarchar(50)
)
GO
