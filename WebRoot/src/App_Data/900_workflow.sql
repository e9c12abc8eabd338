-- Workflow hooks (PrideNex/src/Process): the workflow engine's task tables as the hooks and pages read and write
-- them (the engine is an outside server; stubs/BPMEngineExample plays its part in calling the hooks), and the
-- business tables of the processes that no module's pages hold.

-- the workflow database is this database: parameter 100801 item 2 names it (BPMDBSetting.DBName, "wygl..BPMInstTasks")
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (100801, N'流程设置', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (100801, 2, 'wygl', N'流程数据库名称')
GO

-- HR: salary payment confirmation (SalaryGrantConfirm): a batch, its details (one per employee) and the process form
-- TaskStatus of a detail: 0 not submitted, 1 in approval, 2 approved, 3 rejected, 4 aborted
CREATE TABLE HR_Salary_GrantConfirm (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    GrantMonth nvarchar(20),
    Title nvarchar(200),
    UnConfirmCount int DEFAULT 0,
    ConfirmCount int DEFAULT 0,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE HR_Salary_GrantConfirm_Detail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    GrantConfirmID bigint NOT NULL,
    UserID bigint,
    Amount money,
    TaskID int,
    TaskStatus int DEFAULT 0
)
GO

CREATE TABLE HR_Salary_GrantConfirm_Process (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    GrantConfirmDetailID bigint,
    StepFlag int DEFAULT 1
)
GO

-- OA: meeting request (OA/Meeting): the process form the hooks read by task
CREATE TABLE BPM_会议申请填报表单 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    MeetingId int,
    MeetingRoomId int,
    Topic nvarchar(200),
    Content nvarchar(2000),
    MeetingTime datetime,
    StartTime datetime,
    EndTime datetime,
    ChargeUserAccount varchar(100),
    RecordUserAccount varchar(100),
    Participants nvarchar(2000),
    ParticipantsNames nvarchar(2000),
    OtherParticipants nvarchar(2000),
    MeetingResources nvarchar(500),
    ContactPhone varchar(50),
    NeedRemind int DEFAULT 0,
    RemindTime datetime,
    StepFlag int DEFAULT 1
)
GO
