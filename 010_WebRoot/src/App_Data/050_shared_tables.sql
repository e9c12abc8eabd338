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
