-- Workflow hooks, charges group (PrideNex/src/Process: ShouldChargeModify, ShouldChargeDiscount, ShouldChargeDelayDiscount,
-- RoomDiscountProcess, FundPlan): the procedures the hooks call and the tables no App_Data file holds yet. The adjustment and
-- discount tables themselves are in 420_charge_pay.sql and 430_charge_calc.sql.
--
-- A process's form: the main row (Wygl_BPM_X: TaskID, Number, DBID, IsCanceled, IsSubmitCheck) and the batch it carries
-- (Wygl_BPM_XInfo: TaskID, DefGuid), saved by the engine's form; the batch's items (Wygl_BPM_XInfoDetail) were merged on the
-- charge pages under that DefGuid. IsSubmitCheck: 0 not submitted (or sent back to the drafter), 1 in approval, 2 rejected,
-- 3 approved and booked (the pages count 1 and 3 as a process holding its items); IsCanceled 1: the task was deleted.
-- Every hook procedure answers one row whose first cell is 'code|message' (100 success, anything else the reason), but
-- Sales_FundPlan_BPM_RecedeRestart, whose return value the hook reads.

-- the totals the hooks compare between the main server and a partition (CheckDataToSubServer)
ALTER TABLE Wygl_BPM_ShouldChargeModify ADD TotalBeforeAmount money
GO
ALTER TABLE Wygl_BPM_ShouldChargeModify ADD TotalModifyAmount money
GO
ALTER TABLE Wygl_BPM_ShouldChargeModify ADD TotalAfterAmount money
GO
ALTER TABLE Wygl_BPM_ShouldChargeDiscount ADD TotalBeforeAmount money
GO
ALTER TABLE Wygl_BPM_ShouldChargeDiscount ADD TotalModifyAmount money
GO
ALTER TABLE Wygl_BPM_ShouldChargeDiscount ADD TotalAfterAmount money
GO

-- late-fee (违约金) discount: the process form and the items merged from the late-fee receivables, as the Discount tables
CREATE TABLE Wygl_BPM_ShouldChargeDelayDiscount (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    Number varchar(50),
    DBID bigint,
    IsCanceled int DEFAULT 0,
    IsSubmitCheck int DEFAULT 0,
    CheckDate datetime,
    TotalBeforeAmount money,
    TotalModifyAmount money,
    TotalAfterAmount money,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_BPM_ShouldChargeDelayDiscountInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    DefGuid varchar(50)
)
GO

CREATE TABLE Wygl_BPM_ShouldChargeDelayDiscountInfoDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DefGuid varchar(50),
    TaskID varchar(50),
    ChargeDetailID bigint,
    HouseID bigint,
    HouseName nvarchar(200),
    CustomerID bigint,
    ChargeItemID bigint,
    ChargeID bigint,
    CalcStartDate datetime,
    CalcEndDate datetime,
    Price money DEFAULT 0,
    Amount money DEFAULT 0,
    ChargeSum money DEFAULT 0,
    BeforeAmount money DEFAULT 0,
    LackChargeSum money DEFAULT 0,
    Discount money DEFAULT 0,
    ModifyAmount money DEFAULT 0,
    AfterAmount money DEFAULT 0,
    RoundType int DEFAULT 0,
    IsEmpty int DEFAULT 0,
    ErrorMsg nvarchar(1000) DEFAULT '',
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- room rent-free (免租) process (RoomDiscountProcess.IsInRentBPM, page charge/ChargeCalc/ShouldChargeRoomDiscountForBPM):
-- the process form and its rooms
CREATE TABLE Wygl_BPM_RoomDiscount (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    Number varchar(50),
    IsCanceled int DEFAULT 0,
    IsSubmitCheck int DEFAULT 0,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_BPM_RoomDiscountDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    HouseID bigint,
    DiscountStartDate datetime,
    DiscountEndDate datetime
)
GO

-- fund plan declaration (FundPlan, 资金计划申报流程): one plan per task. States: 0 draft (or sent back), 1 in approval,
-- 2 approved, 3 rejected; IsDeleted 1: the task was deleted or aborted
CREATE TABLE Sales_FundPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    PlanMonth varchar(20),
    Title nvarchar(200),
    PlanAmount money DEFAULT 0,
    States int DEFAULT 0,
    IsDeleted int DEFAULT 0,
    UserID bigint,
    CreateTime datetime DEFAULT getdate(),
    CheckUserID bigint,
    CheckDate datetime
)
GO

-- ==== ShouldChargeModify (应收款调整流程) ====
-- approval books each item of the task's batch: the receivable's due and arrears go down by the adjustment
-- (AfterAmount = BeforeAmount - ModifyAmount); an item whose receivable changed since the merge, or whose adjustment is
-- more than its arrears, is not booked and keeps the reason in ErrorMsg (the adjustment failure list shows it)
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_Book
    @TaskID varchar(50),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @Next bigint, @DetailID bigint, @Before money, @Modify money, @Actual money, @Lack money
    SET @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @Next = NULL
        SELECT TOP 1 @Next = ID FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE TaskID = @TaskID AND ID > @ID ORDER BY ID
        IF @Next IS NULL BREAK
        SET @ID = @Next
        SET @Actual = NULL
        SET @Lack = NULL
        SELECT @DetailID = ChargeDetailID, @Before = BeforeAmount, @Modify = ModifyAmount FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE ID = @ID
        SELECT @Actual = ActualChargeSum, @Lack = LackChargeSum FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @DetailID
        IF @Actual IS NULL
            UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail SET ErrorMsg = '应收记录不存在' WHERE ID = @ID
        ELSE IF @Actual <> @Before
            UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail SET ErrorMsg = '应收金额已变动' WHERE ID = @ID
        ELSE IF @Modify > @Lack
            UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail SET ErrorMsg = '调整金额大于欠费金额' WHERE ID = @ID
        ELSE
        BEGIN
            UPDATE Wygl_Charge_CustomerChargeDetail SET ActualChargeSum = ActualChargeSum - @Modify, LackChargeSum = LackChargeSum - @Modify
            WHERE ID = @DetailID
            UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail SET ErrorMsg = '成功' WHERE ID = @ID
        END
    END
    UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 3 WHERE TaskID = @TaskID
END
GO

-- submission and each approval step (DoCustomBusiness): the task's batch items take the task; the form's totals and serial
-- number are written and the form is in approval (@DBID: the partition the branch copy went to, the hook writes it itself);
-- the last step (@IsFinished '1') books the batch once
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_CustomBusiness
    @TaskID varchar(50),
    @StepID varchar(50) = '',
    @IsSaved varchar(50) = '1',
    @IsFinished varchar(50) = '0',
    @UserID bigint = 0,
    @DBID int = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @TaskID)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeModifyInfoDetail SET TaskID = @TaskID
    WHERE DefGuid IN (SELECT DefGuid FROM Wygl_BPM_ShouldChargeModifyInfo WHERE TaskID = @TaskID)
    UPDATE Wygl_BPM_ShouldChargeModify SET
        Number = ISNULL((SELECT TOP 1 SerialNum FROM BPMInstTasks WHERE CAST(TaskID AS varchar(50)) = @TaskID), Number),
        TotalBeforeAmount = (SELECT ISNULL(SUM(BeforeAmount), 0) FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE TaskID = @TaskID),
        TotalModifyAmount = (SELECT ISNULL(SUM(ModifyAmount), 0) FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE TaskID = @TaskID),
        TotalAfterAmount = (SELECT ISNULL(SUM(AfterAmount), 0) FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE TaskID = @TaskID)
    WHERE TaskID = @TaskID
    IF @IsFinished = '1'
    BEGIN
        IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @TaskID AND IsSubmitCheck <> 3)
            EXEC Wygl_ShouldChargeModify_BPM_Book @TaskID = @TaskID, @UserID = @UserID
    END
    ELSE
        UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1 WHERE TaskID = @TaskID
    SELECT '100|' AS Result
END
GO

-- batch approval (StepBtachApproved): the step's state as in DoCustomBusiness; the last step books the batch once
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_StepBtachApproved
    @TaskID int,
    @StepID int = 0,
    @IsFinished bit = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    IF @IsFinished = 1
    BEGIN
        IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task AND IsSubmitCheck <> 3)
            EXEC Wygl_ShouldChargeModify_BPM_Book @TaskID = @Task, @UserID = @UserID
    END
    ELSE
        UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- rejected: the form stays, in state 2, and its items are free for a new process
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_Reject
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 2 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- sent back to the drafter: not submitted again until it is
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_RecedeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 0 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- before a delete / a send-back to the drafter / a jump: the form must be there and not yet booked
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_BeforeDelete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|应收款调整流程已审批通过，不能删除' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_BeforeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|应收款调整流程已审批通过，不能退回重填' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_BeforeJump
    @TaskID int,
    @StepID int = 0,
    @ToStepName nvarchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|应收款调整流程已审批通过，不能跳转' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

-- deleted: the form is cancelled (kept for the record) and its items are free for a new process
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_Delete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeModify SET IsCanceled = 1 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- a jump or a step back inside the approval: the form stays in approval
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_Jump
    @TaskID int,
    @StepID int = 0,
    @ToStepName nvarchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1 WHERE TaskID = @Task AND IsSubmitCheck <> 3
    SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_RecedeBack
    @TaskID int,
    @StepID int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1 WHERE TaskID = @Task AND IsSubmitCheck <> 3
    SELECT '100|' AS Result
END
GO

-- ==== ShouldChargeDiscount (应收数减免申请) ====
-- approval books each item of the task's batch through 430_charge_calc.sql's Wygl_ShouldChargeModify_BPM_BatchDiscount_2 (the
-- receivable's discount goes up, its due and arrears down; ErrorMsg '成功' or the reason)
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_Book
    @TaskID varchar(50),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @Next bigint
    SET @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @Next = NULL
        SELECT TOP 1 @Next = ID FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE TaskID = @TaskID AND ID > @ID ORDER BY ID
        IF @Next IS NULL BREAK
        SET @ID = @Next
        EXEC Wygl_ShouldChargeModify_BPM_BatchDiscount_2 @InfoID = @ID, @UserID = @UserID
    END
    UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 3, CheckDate = GETDATE() WHERE TaskID = @TaskID
END
GO

-- submission and each approval step (DoCustomBusiness): the task's batch items take the task; the form's totals and serial
-- number are written and the form is in approval (@DBID: the partition the branch copy went to, the hook writes it itself);
-- the last step (@IsFinished '1') books the batch once
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_CustomBusiness
    @TaskID varchar(50),
    @StepID varchar(50) = '',
    @IsSaved varchar(50) = '1',
    @IsFinished varchar(50) = '0',
    @UserID bigint = 0,
    @DBID int = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @TaskID)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDiscountInfoDetail SET TaskID = @TaskID
    WHERE DefGuid IN (SELECT DefGuid FROM Wygl_BPM_ShouldChargeDiscountInfo WHERE TaskID = @TaskID)
    UPDATE Wygl_BPM_ShouldChargeDiscount SET
        Number = ISNULL((SELECT TOP 1 SerialNum FROM BPMInstTasks WHERE CAST(TaskID AS varchar(50)) = @TaskID), Number),
        TotalBeforeAmount = (SELECT ISNULL(SUM(BeforeAmount), 0) FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE TaskID = @TaskID),
        TotalModifyAmount = (SELECT ISNULL(SUM(Discount), 0) FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE TaskID = @TaskID),
        TotalAfterAmount = (SELECT ISNULL(SUM(AfterAmount), 0) FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE TaskID = @TaskID)
    WHERE TaskID = @TaskID
    IF @IsFinished = '1'
    BEGIN
        IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @TaskID AND IsSubmitCheck <> 3)
            EXEC Wygl_ShouldChargeDiscount_BPM_Book @TaskID = @TaskID, @UserID = @UserID
    END
    ELSE
        UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1 WHERE TaskID = @TaskID
    SELECT '100|' AS Result
END
GO

-- batch approval (StepBtachApproved): the step's state as in DoCustomBusiness; the last step books the batch once
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_StepBtachApproved
    @TaskID int,
    @StepID int = 0,
    @IsFinished bit = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    IF @IsFinished = 1
    BEGIN
        IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task AND IsSubmitCheck <> 3)
            EXEC Wygl_ShouldChargeDiscount_BPM_Book @TaskID = @Task, @UserID = @UserID
    END
    ELSE
        UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- rejected: the form stays, in state 2, and its items are free for a new process
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_Reject
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 2 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- sent back to the drafter: not submitted again until it is
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_RecedeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 0 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- before a delete / a send-back to the drafter / a jump: the form must be there and not yet booked
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_BeforeDelete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|应收数减免申请已审批通过，不能删除' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_BeforeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|应收数减免申请已审批通过，不能退回重填' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_BeforeJump
    @TaskID int,
    @StepID int = 0,
    @ToStepName nvarchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|应收数减免申请已审批通过，不能跳转' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

-- deleted: the form is cancelled (kept for the record) and its items are free for a new process
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_Delete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDiscount SET IsCanceled = 1 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- a jump or a step back inside the approval: the form stays in approval
CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_Jump
    @TaskID int,
    @StepID int = 0,
    @ToStepName nvarchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1 WHERE TaskID = @Task AND IsSubmitCheck <> 3
    SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeDiscount_BPM_RecedeBack
    @TaskID int,
    @StepID int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1 WHERE TaskID = @Task AND IsSubmitCheck <> 3
    SELECT '100|' AS Result
END
GO

-- ==== ShouldChargeDelayDiscount (违约金减免流程) ====
-- approval books each late-fee item of the task's batch: the late-fee receivable's discount goes up by the item's
-- Discount, its due and arrears down; a discount more than the arrears is not booked (ErrorMsg keeps the reason)
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_Book
    @TaskID varchar(50),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @Next bigint, @DetailID bigint, @Discount money, @Lack money
    SET @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @Next = NULL
        SELECT TOP 1 @Next = ID FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail WHERE TaskID = @TaskID AND ID > @ID ORDER BY ID
        IF @Next IS NULL BREAK
        SET @ID = @Next
        SET @Lack = NULL
        SELECT @DetailID = ChargeDetailID, @Discount = Discount FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail WHERE ID = @ID
        SELECT @Lack = LackChargeSum FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @DetailID
        IF @Lack IS NULL OR @Discount > @Lack
            UPDATE Wygl_BPM_ShouldChargeDelayDiscountInfoDetail SET ErrorMsg = '减免金额大于欠费金额' WHERE ID = @ID
        ELSE
        BEGIN
            UPDATE Wygl_Charge_CustomerChargeDetail SET DiscountSum = DiscountSum + @Discount, ActualChargeSum = ActualChargeSum - @Discount,
                LackChargeSum = LackChargeSum - @Discount WHERE ID = @DetailID
            UPDATE Wygl_BPM_ShouldChargeDelayDiscountInfoDetail SET ErrorMsg = '成功' WHERE ID = @ID
        END
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 3, CheckDate = GETDATE() WHERE TaskID = @TaskID
END
GO

-- submission and each approval step (DoCustomBusiness): the task's batch items take the task; the form's totals and serial
-- number are written and the form is in approval (@DBID: the partition the branch copy went to, the hook writes it itself);
-- the last step (@IsFinished '1') books the batch once
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_CustomBusiness
    @TaskID varchar(50),
    @StepID varchar(50) = '',
    @IsSaved varchar(50) = '1',
    @IsFinished varchar(50) = '0',
    @UserID bigint = 0,
    @DBID int = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @TaskID)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscountInfoDetail SET TaskID = @TaskID
    WHERE DefGuid IN (SELECT DefGuid FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID = @TaskID)
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET
        Number = ISNULL((SELECT TOP 1 SerialNum FROM BPMInstTasks WHERE CAST(TaskID AS varchar(50)) = @TaskID), Number),
        TotalBeforeAmount = (SELECT ISNULL(SUM(BeforeAmount), 0) FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail WHERE TaskID = @TaskID),
        TotalModifyAmount = (SELECT ISNULL(SUM(Discount), 0) FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail WHERE TaskID = @TaskID),
        TotalAfterAmount = (SELECT ISNULL(SUM(AfterAmount), 0) FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail WHERE TaskID = @TaskID)
    WHERE TaskID = @TaskID
    IF @IsFinished = '1'
    BEGIN
        IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @TaskID AND IsSubmitCheck <> 3)
            EXEC Wygl_ShouldChargeDelayDiscount_BPM_Book @TaskID = @TaskID, @UserID = @UserID
    END
    ELSE
        UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = @TaskID
    SELECT '100|' AS Result
END
GO

-- batch approval (StepBtachApproved): the step's state as in DoCustomBusiness; the last step books the batch once
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_StepBtachApproved
    @TaskID int,
    @StepID int = 0,
    @IsFinished bit = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    IF @IsFinished = 1
    BEGIN
        IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task AND IsSubmitCheck <> 3)
            EXEC Wygl_ShouldChargeDelayDiscount_BPM_Book @TaskID = @Task, @UserID = @UserID
    END
    ELSE
        UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- rejected: the form stays, in state 2, and its items are free for a new process
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_Reject
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 2 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- sent back to the drafter: not submitted again until it is
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_RecedeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 0 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- before a delete / a send-back to the drafter / a jump: the form must be there and not yet booked
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_BeforeDelete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|违约金减免流程已审批通过，不能删除' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_BeforeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|违约金减免流程已审批通过，不能退回重填' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_BeforeJump
    @TaskID int,
    @StepID int = 0,
    @ToStepName nvarchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
        SELECT '-1|找不到对应的流程信息' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task AND IsSubmitCheck = 3)
        SELECT '-1|违约金减免流程已审批通过，不能跳转' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

-- deleted: the form is cancelled (kept for the record) and its items are free for a new process
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_Delete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsCanceled = 1 WHERE TaskID = @Task
    SELECT '100|' AS Result
END
GO

-- a jump or a step back inside the approval: the form stays in approval
CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_Jump
    @TaskID int,
    @StepID int = 0,
    @ToStepName nvarchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = @Task AND IsSubmitCheck <> 3
    SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Wygl_ShouldChargeDelayDiscount_BPM_RecedeBack
    @TaskID int,
    @StepID int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Task varchar(50)
    SET @Task = CAST(@TaskID AS varchar(50))
    IF NOT EXISTS (SELECT 1 FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = @Task)
    BEGIN
        SELECT '-1|找不到对应的流程信息' AS Result
        RETURN
    END
    UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = @Task AND IsSubmitCheck <> 3
    SELECT '100|' AS Result
END
GO

-- ==== FundPlan (资金计划申报流程) ====
-- submission and each step: the plan is in approval; the last step's exit approves it through Sales_FundPlan_BPM_Approved
CREATE PROCEDURE Sales_FundPlan_BPM_CustomBusiness
    @TaskID varchar(50),
    @StepID varchar(50) = '',
    @IsSaved varchar(50) = '1',
    @IsFinished varchar(50) = '0',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Sales_FundPlan WHERE CAST(TaskID AS varchar(50)) = @TaskID AND IsDeleted = 0)
    BEGIN
        SELECT '-1|找不到对应的资金计划' AS Result
        RETURN
    END
    UPDATE Sales_FundPlan SET States = 1 WHERE CAST(TaskID AS varchar(50)) = @TaskID AND IsDeleted = 0 AND States <> 2
    SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Sales_FundPlan_BPM_Approved
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Sales_FundPlan WHERE TaskID = @TaskID AND IsDeleted = 0)
    BEGIN
        SELECT '-1|找不到对应的资金计划' AS Result
        RETURN
    END
    UPDATE Sales_FundPlan SET States = 2, CheckUserID = @UserID, CheckDate = GETDATE() WHERE TaskID = @TaskID AND IsDeleted = 0
    SELECT '100|' AS Result
END
GO

CREATE PROCEDURE Sales_FundPlan_BPM_Reject
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Sales_FundPlan WHERE TaskID = @TaskID AND IsDeleted = 0)
    BEGIN
        SELECT '-1|找不到对应的资金计划' AS Result
        RETURN
    END
    UPDATE Sales_FundPlan SET States = 3, CheckUserID = @UserID, CheckDate = GETDATE() WHERE TaskID = @TaskID AND IsDeleted = 0
    SELECT '100|' AS Result
END
GO

-- sent back to the drafter: the plan is a draft again; the return value is the task (the hook hands it to the OA middle
-- database when that link is on)
CREATE PROCEDURE Sales_FundPlan_BPM_RecedeRestart
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Sales_FundPlan WHERE TaskID = @TaskID AND IsDeleted = 0)
        RETURN 0
    UPDATE Sales_FundPlan SET States = 0 WHERE TaskID = @TaskID AND IsDeleted = 0
    RETURN @TaskID
END
GO

CREATE PROCEDURE Sales_FundPlan_BPM_BeforeDelete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Sales_FundPlan WHERE TaskID = @TaskID AND IsDeleted = 0)
        SELECT '-1|找不到对应的资金计划' AS Result
    ELSE IF EXISTS (SELECT 1 FROM Sales_FundPlan WHERE TaskID = @TaskID AND IsDeleted = 0 AND States = 2)
        SELECT '-1|资金计划已审批通过，不能删除' AS Result
    ELSE
        SELECT '100|' AS Result
END
GO

-- deleted or aborted: the plan is marked deleted
CREATE PROCEDURE Sales_FundPlan_BPM_Delete
    @TaskID int,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Sales_FundPlan WHERE TaskID = @TaskID AND IsDeleted = 0)
    BEGIN
        SELECT '-1|找不到对应的资金计划' AS Result
        RETURN
    END
    UPDATE Sales_FundPlan SET IsDeleted = 1 WHERE TaskID = @TaskID
    SELECT '100|' AS Result
END
GO
