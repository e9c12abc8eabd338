-- Sign-in schema (PostgreSQL, for the SQL Server stand-in in stubs/SqlServer): the tables the start reads and writes
-- (company, departments, users, user permission, user account, parameter values, online users, login log, operation log,
-- messages sent for password retrieval). Column names are spelled as the code names them.

CREATE TABLE IF NOT EXISTS System_Company (
    ID bigserial PRIMARY KEY,
    CompanyID int NOT NULL UNIQUE,
    CompanyName varchar(200),
    CreateTime timestamp DEFAULT now()
);

CREATE TABLE IF NOT EXISTS System_Department (
    ID bigserial PRIMARY KEY,
    DepartmentID bigint NOT NULL UNIQUE,
    DepartmentName varchar(200),
    ParentID bigint DEFAULT 0,
    AncestorName varchar(1000),
    CreateTime timestamp DEFAULT now()
);

CREATE TABLE IF NOT EXISTS System_Users (
    ID bigserial PRIMARY KEY,
    UserID bigint NOT NULL UNIQUE,
    CompanyID int,
    AgentID varchar(50),
    Account varchar(100) NOT NULL,
    UserName varchar(100),
    Password varchar(200),
    ValidityDate timestamp,
    DepartmentID bigint,
    CertificateName varchar(100),
    UserStatus int DEFAULT 1,
    ChargePwdDate timestamp,
    UnderLings varchar(4000),
    SpecialFunction varchar(1000),
    AccountForThirdSystem varchar(100),
    MobilePhone varchar(50),
    Business varchar(50),
    Sex int DEFAULT 0,
    GradeLevel int DEFAULT 0,
    CreateTime timestamp DEFAULT now()
);

CREATE TABLE IF NOT EXISTS System_UserPermission (
    ID bigserial PRIMARY KEY,
    UserID bigint NOT NULL UNIQUE,
    ManageDepartmentsID varchar(4000),
    Skin varchar(50),
    LastSkin varchar(50),
    DBAccessID bigint DEFAULT 0,
    LoginError int DEFAULT 0,
    CheckCode varchar(20),
    CheckCodeTime timestamp,
    UpdatePowerTime timestamp,
    ExecPowerTime timestamp
);

-- account copy read first at sign-in (SystemOnline.LoginAccount); kept in step by the password and error updates
CREATE TABLE IF NOT EXISTS System_UserAccount (
    ID bigserial PRIMARY KEY,
    UserID bigint NOT NULL UNIQUE,
    AgentID varchar(50),
    Account varchar(100) NOT NULL,
    AccountForThirdSystem varchar(100),
    UserName varchar(100),
    Password varchar(200),
    ValidityDate timestamp,
    DepartmentID bigint,
    CertificateName varchar(100),
    UserStatus int DEFAULT 1,
    ManageDepartmentType int,
    ChargePwdDate timestamp,
    UnderLings varchar(4000),
    SpecialFunction varchar(1000),
    DBAccessID bigint DEFAULT 0,
    LoginError int DEFAULT 0,
    MobilePhone varchar(50),
    DepartmentName varchar(200),
    AncestorName varchar(1000)
);

CREATE TABLE IF NOT EXISTS System_ParamType (
    ID bigserial PRIMARY KEY,
    ParamTypeID bigint NOT NULL UNIQUE,
    ParamTypeName varchar(200),
    ManageLevel int DEFAULT 0
);

CREATE TABLE IF NOT EXISTS System_ParamValue (
    ID bigserial PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID bigint NOT NULL,
    ParamValue varchar(4000),
    ParamValueName varchar(500),
    fatherParamValueID varchar(50),
    OrderID int DEFAULT 0,
    CompanyID varchar(50),
    GroupID varchar(50),
    PrecinctID varchar(50),
    Status int DEFAULT 1
);

CREATE TABLE IF NOT EXISTS System_Online (
    ID bigserial PRIMARY KEY,
    UserID bigint NOT NULL,
    LoginDate timestamp DEFAULT now(),
    IP varchar(50),
    Status varchar(20),
    LogID bigint,
    URL varchar(4000)
);

CREATE TABLE IF NOT EXISTS System_UserLoginSyslog (
    ID bigserial PRIMARY KEY,
    UserID bigint NOT NULL,
    LoginTime timestamp DEFAULT now(),
    IP varchar(50),
    UserUA varchar(200),
    ClientMode varchar(20)
);

-- short messages (verification codes of RetrievePassword/ModifyPassword)
CREATE TABLE IF NOT EXISTS CRM_MessageSend (
    ID bigserial PRIMARY KEY,
    Destination varchar(50),
    MessageContent varchar(4000),
    MessageType int,
    ReadStatus int DEFAULT 0,
    CreateTime timestamp DEFAULT now(),
    TemplateCode varchar(100),
    TemplateParamJson varchar(1000)
);

-- operation log (SystemOperationLog.add; unlocking an account after a good sign-in writes it)
CREATE TABLE IF NOT EXISTS System_OperationLog (
    ID bigserial PRIMARY KEY,
    UserID bigint,
    Summary varchar(4000),
    OperatorDate timestamp DEFAULT now(),
    IP varchar(50),
    TypeID int
);
