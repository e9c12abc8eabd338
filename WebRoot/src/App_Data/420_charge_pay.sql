-- Charges: payment (charge/ChargePay), arrears reminders (charge/ChargeReminder) and bank remitting
-- (charge/ChargeRemittingBank). T-SQL, batches separated by GO.

-- POS 机刷卡记录（PaymentInfo.Pos）：PosType 00 刷卡，01 刷卡撤消，10 扫码支付（BankNo WXZF 微信），11 扫码支付撤销
CREATE TABLE Wygl_Charge_PosInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    Balance money DEFAULT 0,
    PosType varchar(10),
    RequestStr varchar(4000),
    OldPosID bigint DEFAULT 0,
    CardNo varchar(50),
    TraceNo varchar(50),
    TradeRef varchar(50),
    BankNo varchar(50),
    IsCanceled int DEFAULT 0,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 实收（缴款）记录
CREATE TABLE Wygl_Charge_ChargePayment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeDetailID bigint,
    HouseID bigint,
    CustomerID bigint,
    ChargeItemID bigint,
    ChargePaid money DEFAULT 0,
    SubjectCode varchar(50),
    SubjectName nvarchar(200),
    PaidDate datetime DEFAULT getdate(),
    IsCanceled int DEFAULT 0,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 已缴款红冲审核（ChargePaidCorrectCheckList）：States 0 待审核，1 审核通过，2 审核不通过
CREATE TABLE Charge_Calc_ChargePaymentCheckInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargePaymentID bigint DEFAULT 0,
    ChargeDepositID bigint DEFAULT 0,
    ChargePrePaymentID bigint DEFAULT 0,
    BillNum varchar(50),
    BillCode varchar(50),
    BillType varchar(50),
    States int DEFAULT 0,
    AddUserID bigint,
    AddTime datetime DEFAULT getdate(),
    CheckUserID bigint,
    CheckTime datetime,
    Remark nvarchar(4000)
)
GO

-- 票据领用、领用明细（每张票号）与票据开出的业务
CREATE TABLE Bill_BillUsed (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillType varchar(50),
    BillCode varchar(50),
    IsUsed int DEFAULT 1,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Bill_BillUsedDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillUsedID bigint,
    BillNum varchar(50),
    UsedDate datetime
)
GO

CREATE TABLE Bill_BillDetailBusiness (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillDetailID bigint,
    BusinessID bigint,
    TableName varchar(100),
    IsCanceled int DEFAULT 0
)
GO

-- 红冲审核列表：@States 为空则全部，否则为状态（逗号分隔）；结果一为当前页（States 为状态名，页面按“待审核”放开勾选），结果二为总条数
CREATE PROCEDURE Charge_Calc_BindChargePaidCorrectCheckList
    @CustomerID varchar(20) = '',
    @HouseID varchar(20) = '',
    @PageSize int = 20,
    @States varchar(10) = '',
    @CurrentPage int = 0,
    @UserID int = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.ID, h.HouseName, c.CustomerName, i.ChargeItemName, p.ChargePaid, p.SubjectCode, p.SubjectName, a.BillNum,
        CONVERT(varchar(10), d.CalcStartDate, 120) + '~' + CONVERT(varchar(10), d.CalcEndDate, 120) AS CalcDate,
        CASE a.States WHEN 0 THEN '待审核' WHEN 1 THEN '审核通过' ELSE '审核不通过' END AS States, a.Remark, u.UserName, CONVERT(varchar(19), a.AddTime, 120) AS AddTime, cu.UserName AS CheckUserName,
        CONVERT(varchar(19), a.CheckTime, 120) AS CheckTime, ROW_NUMBER() OVER (ORDER BY a.ID DESC) AS RowID
    INTO #CheckList
    FROM Charge_Calc_ChargePaymentCheckInfo a
    INNER JOIN Wygl_Charge_ChargePayment p ON p.ID = a.ChargePaymentID
    LEFT JOIN Wygl_Charge_CustomerChargeDetail d ON d.ID = p.ChargeDetailID
    LEFT JOIN CRM_HouseInfo h ON h.ID = p.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = p.CustomerID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = p.ChargeItemID
    LEFT JOIN System_Users u ON u.UserID = a.AddUserID
    LEFT JOIN System_Users cu ON cu.UserID = a.CheckUserID
    WHERE (COALESCE(@CustomerID, '') IN ('', '0') OR CAST(p.CustomerID AS varchar(20)) = @CustomerID)
      AND (COALESCE(@HouseID, '') IN ('', '0') OR CAST(p.HouseID AS varchar(20)) = @HouseID OR h.AncestorID LIKE '%|' + @HouseID + '|%')
      AND (COALESCE(@States, '') = '' OR CHARINDEX(',' + CAST(a.States AS varchar(10)) + ',', ',' + @States + ',') > 0)
    SELECT ID, HouseName, CustomerName, ChargeItemName, ChargePaid, SubjectCode, SubjectName, BillNum, CalcDate, States, Remark,
        UserName, AddTime, CheckUserName, CheckTime
    FROM #CheckList WHERE RowID BETWEEN @PageSize * @CurrentPage + 1 AND @PageSize * (@CurrentPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #CheckList
END
GO

-- 应收调整 / 减免流程（BPM）：流程主表与明细（ErrorMsg '成功' 为调整成功，其余为失败原因）
CREATE TABLE Wygl_BPM_ShouldChargeModify (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    Number varchar(50),
    DBID bigint,
    DefGuid varchar(50),
    IsCanceled int DEFAULT 0,
    IsSubmitCheck int DEFAULT 0,
    IsEmpty int DEFAULT 0,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_BPM_ShouldChargeModifyInfoDetail (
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
    ModifyAmount money DEFAULT 0,
    AfterAmount money DEFAULT 0,
    RoundType int DEFAULT 0,
    IsEmpty int DEFAULT 0,
    ErrorMsg nvarchar(1000) DEFAULT '',
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 银行流水（ChargeBankWaterBill2 认领）：IsClaim 0 未认领 1 已认领；ClaimGuid 认领批次；WaterType 1 收款流水
CREATE TABLE Wygl_Charge_BankWaterBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo varchar(50),
    AccountNo varchar(50),
    AccountBank nvarchar(200),
    Name nvarchar(200),
    PartyAccountNo varchar(50),
    PartyName nvarchar(200),
    TradeDate datetime,
    DfAmount money DEFAULT 0,
    Purpose nvarchar(500),
    Remark nvarchar(500),
    HouseID bigint DEFAULT 0,
    IsClaim int DEFAULT 0,
    ClaimGuid varchar(50),
    ClaimUserID bigint,
    ClaimDate datetime,
    WaterType int DEFAULT 1,
    IsDelete int DEFAULT 0,
    Guid varchar(50),
    CreateTime datetime DEFAULT getdate()
)
GO

-- 票据（收据）：待认领的收款票据；认领后 IsBillClaim 1，BankWaterID 为所认领的流水
CREATE TABLE Wygl_Charge_BankWaterClaimBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNum varchar(50),
    BillTitle nvarchar(200),
    BillType bigint DEFAULT 0,
    HouseID bigint,
    CustomerID bigint,
    HouseList nvarchar(1000),
    ChargeItemName nvarchar(500),
    CalcDate varchar(50),
    BillFund money DEFAULT 0,
    Amount money DEFAULT 0,
    SquareTypeName nvarchar(100),
    UsedDate datetime,
    UserID bigint,
    IsBillClaim int DEFAULT 0,
    BankWaterID bigint DEFAULT 0,
    ClaimGuid varchar(50),
    ClaimStatus nvarchar(50) DEFAULT '',
    BillGuid varchar(50),
    CreateTime datetime DEFAULT getdate()
)
GO

-- 银行流水列表：条件为各参数（空为不限）；结果一为当前页（Guid 为认领批次 ClaimGuid），结果二为总条数
CREATE PROCEDURE Wygl_Charge_ChargeBankWaterBillList
    @BeginDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @BeginAmount decimal(18,2) = NULL,
    @EndAmount decimal(18,2) = NULL,
    @AccountNo varchar(1000) = '',
    @Name varchar(1000) = '',
    @PartyAccountNo varchar(1000) = '',
    @Guid varchar(1000) = '',
    @IsClaim varchar(100) = '',
    @IsDelete varchar(100) = '',
    @Remark varchar(1000) = '',
    @PayBankNo varchar(8000) = '',
    @HouseID bigint = 0,
    @PageSize int = 20,
    @CurPage int = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.ID, a.BillNo, a.AccountNo, a.AccountBank, a.Name, a.PartyAccountNo, a.PartyName, a.TradeDate, a.DfAmount, a.DfAmount AS Amount,
        a.Purpose, a.Remark, a.IsClaim, CASE WHEN a.IsClaim = 1 THEN '已认领' ELSE '未认领' END AS ClaimStatus, a.ClaimGuid AS Guid,
        u.UserName AS ClaimUserName, ROW_NUMBER() OVER (ORDER BY a.TradeDate DESC, a.ID DESC) AS RowID
    INTO #Water
    FROM Wygl_Charge_BankWaterBill a
    LEFT JOIN System_Users u ON u.UserID = a.ClaimUserID
    WHERE (ISDATE(@BeginDate) = 0 OR a.TradeDate >= CAST(@BeginDate AS datetime))
      AND (ISDATE(@EndDate) = 0 OR a.TradeDate < DATEADD(day, 1, CAST(@EndDate AS datetime)))
      AND (@BeginAmount IS NULL OR @BeginAmount = 0 OR a.DfAmount >= @BeginAmount)
      AND (@EndAmount IS NULL OR @EndAmount = 0 OR a.DfAmount <= @EndAmount)
      AND (COALESCE(@AccountNo, '') = '' OR a.AccountNo LIKE '%' + @AccountNo + '%')
      AND (COALESCE(@Name, '') = '' OR a.PartyName LIKE '%' + @Name + '%' OR a.Name LIKE '%' + @Name + '%')
      AND (COALESCE(@PartyAccountNo, '') = '' OR a.PartyAccountNo LIKE '%' + @PartyAccountNo + '%')
      AND (COALESCE(@Guid, '') = '' OR a.ClaimGuid = @Guid)
      AND (COALESCE(@IsClaim, '') = '' OR CAST(a.IsClaim AS varchar(10)) = @IsClaim)
      AND (CAST(a.IsDelete AS varchar(10)) = CASE WHEN COALESCE(@IsDelete, '') = '' THEN '0' ELSE @IsDelete END)
      AND (COALESCE(@Remark, '') = '' OR a.Remark LIKE '%' + @Remark + '%' OR a.Purpose LIKE '%' + @Remark + '%')
      AND (COALESCE(@PayBankNo, '') = '' OR CHARINDEX(',' + a.AccountNo + ',', ',' + @PayBankNo + ',') > 0)
    SELECT ID, BillNo, AccountNo, AccountBank, Name, PartyAccountNo, PartyName, TradeDate, DfAmount, Amount, Purpose, Remark, IsClaim,
        ClaimStatus, Guid, ClaimUserName
    FROM #Water WHERE RowID BETWEEN @PageSize * @CurPage + 1 AND @PageSize * (@CurPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #Water
END
GO

-- 待认领票据列表
CREATE PROCEDURE Wygl_Charge_ChargeBankWaterClaimBillList
    @CustomerName varchar(100) = '',
    @BeginDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @BeginBillNum varchar(100) = '',
    @EndBillNum varchar(100) = '',
    @BillGuid varchar(100) = '',
    @IsBillClaim varchar(10) = '',
    @HouseID bigint = 0,
    @BeginAmount decimal(18,2) = NULL,
    @EndAmount decimal(18,2) = NULL,
    @BillType bigint = 0,
    @PageSize int = 100,
    @CurPage int = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT b.ID, b.BillNum, b.BillTitle, b.HouseList, b.ChargeItemName, b.CalcDate, b.BillFund, b.Amount, b.SquareTypeName, b.UsedDate,
        u.UserName, b.ClaimGuid, b.ClaimStatus, b.IsBillClaim AS IsClaim, c.CustomerName, ROW_NUMBER() OVER (ORDER BY b.ID DESC) AS RowID
    INTO #Bills
    FROM Wygl_Charge_BankWaterClaimBill b
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = b.CustomerID
    LEFT JOIN CRM_HouseInfo h ON h.ID = b.HouseID
    LEFT JOIN System_Users u ON u.UserID = b.UserID
    WHERE (COALESCE(@CustomerName, '') = '' OR c.CustomerName LIKE '%' + @CustomerName + '%')
      AND (ISDATE(@BeginDate) = 0 OR b.UsedDate >= CAST(@BeginDate AS datetime))
      AND (ISDATE(@EndDate) = 0 OR b.UsedDate < DATEADD(day, 1, CAST(@EndDate AS datetime)))
      AND (COALESCE(@BeginBillNum, '') = '' OR b.BillNum >= @BeginBillNum)
      AND (COALESCE(@EndBillNum, '') = '' OR b.BillNum <= @EndBillNum)
      AND (COALESCE(@BillGuid, '') = '' OR b.ClaimGuid = @BillGuid)
      AND (COALESCE(@IsBillClaim, '') = '' OR CAST(b.IsBillClaim AS varchar(10)) = @IsBillClaim)
      AND (COALESCE(@HouseID, 0) = 0 OR b.HouseID = @HouseID OR h.AncestorID LIKE '%|' + CAST(@HouseID AS varchar(20)) + '|%')
      AND (@BeginAmount IS NULL OR @BeginAmount = 0 OR b.Amount >= @BeginAmount)
      AND (@EndAmount IS NULL OR @EndAmount = 0 OR b.Amount <= @EndAmount)
      AND (COALESCE(@BillType, 0) = 0 OR b.BillType = @BillType)
    SELECT ID, BillNum, BillTitle, HouseList, ChargeItemName, CalcDate, BillFund, Amount, SquareTypeName, UsedDate, UserName, ClaimGuid,
        ClaimStatus, IsClaim, CustomerName
    FROM #Bills WHERE RowID BETWEEN @PageSize * @CurPage + 1 AND @PageSize * (@CurPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #Bills
END
GO

-- 认领（@CID 流水ID，@BID 票据ID，逗号分隔）：流水金额须等于票据金额合计；@flag 1 为取消认领（按流水）。
-- 返回 1 成功；失败以 RAISERROR 说明
CREATE PROCEDURE Wygl_Charge_ChargeBankWaterClaim
    @Guid varchar(50) = '',
    @CID varchar(8000),
    @BID varchar(8000) = '',
    @UserID bigint = 0,
    @WaterType int = 1,
    @flag int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Water money, @Bill money, @CList varchar(8000), @BList varchar(8000)
    SET @CList = ',' + REPLACE(COALESCE(@CID, ''), ' ', '') + ','
    SET @BList = ',' + REPLACE(COALESCE(@BID, ''), ' ', '') + ','
    IF @flag = 1
    BEGIN
        UPDATE Wygl_Charge_BankWaterClaimBill SET IsBillClaim = 0, BankWaterID = 0, ClaimGuid = NULL, ClaimStatus = ''
        WHERE ClaimGuid IN (SELECT ClaimGuid FROM Wygl_Charge_BankWaterBill WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @CList) > 0 AND IsClaim = 1)
        UPDATE Wygl_Charge_BankWaterBill SET IsClaim = 0, ClaimGuid = NULL, ClaimUserID = NULL, ClaimDate = NULL
        WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @CList) > 0
        RETURN 1
    END
    IF EXISTS (SELECT 1 FROM Wygl_Charge_BankWaterBill WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @CList) > 0 AND IsClaim = 1)
    BEGIN
        RAISERROR('所选流水已认领', 16, 1)
        RETURN -1
    END
    SELECT @Water = SUM(DfAmount) FROM Wygl_Charge_BankWaterBill WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @CList) > 0
    SELECT @Bill = SUM(Amount) FROM Wygl_Charge_BankWaterClaimBill WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @BList) > 0 AND IsBillClaim = 0
    IF @Water IS NULL OR @Bill IS NULL
    BEGIN
        RAISERROR('请选择流水和票据', 16, 1)
        RETURN -1
    END
    IF @Water <> @Bill
    BEGIN
        RAISERROR('流水金额与票据金额不一致', 16, 1)
        RETURN -2
    END
    BEGIN TRAN
    UPDATE Wygl_Charge_BankWaterBill SET IsClaim = 1, ClaimGuid = @Guid, ClaimUserID = @UserID, ClaimDate = GETDATE(), WaterType = @WaterType
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @CList) > 0
    UPDATE Wygl_Charge_BankWaterClaimBill SET IsBillClaim = 1, ClaimGuid = @Guid, ClaimStatus = '已认领',
        BankWaterID = (SELECT MIN(ID) FROM Wygl_Charge_BankWaterBill WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @CList) > 0)
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @BList) > 0
    COMMIT
    RETURN 1
END
GO

-- 欠费催缴 APP 推送记录（Charge_ChargeReminderApp_Push 写入）：State 推送类型
CREATE TABLE Wygl_Charge_ReminderAppPush (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ReminderID bigint,
    HouseID bigint,
    CustomerID bigint,
    LackSum money DEFAULT 0,
    State varchar(50),
    UserID bigint,
    PushTime datetime DEFAULT getdate()
)
GO

-- 欠费催缴数据：每房间客户一行（ID 为该房间客户最早一条欠费明细），ShouldPay 应收，DelaySum 滞纳金，LackSum 欠费；
-- @AppPushStatus '0' 未推送，'1' 已推送；结果一为 @BeginIndex..@EndIndex 行，结果二为总条数
CREATE PROCEDURE Charge_ChargeReminderApp_Query
    @BeginIndex bigint = 1,
    @EndIndex bigint = 20,
    @HouseID varchar(8000) = '',
    @CustomerType varchar(50) = '',
    @ChargeSumStart varchar(50) = '',
    @ChargeSumEnd varchar(50) = '',
    @AppPushStatus varchar(50) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT MIN(d.ID) AS ID, d.HouseID, d.CustomerID, SUM(d.ShouldCharge) AS ShouldPay, SUM(d.DelaySum) AS DelaySum, SUM(d.LackChargeSum) AS LackSum
    INTO #Arrears
    FROM Wygl_Charge_CustomerChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    WHERE d.LackChargeSum > 0
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CAST(d.HouseID AS varchar(20)) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CAST(h.PrecinctID AS varchar(20)) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY d.HouseID, d.CustomerID

    SELECT a.ID, h.HouseName, c.CustomerName, COALESCE(p.ParamValueName, CAST(c.CustomerType AS varchar(20))) AS CustomerType,
        a.ShouldPay, a.DelaySum, a.LackSum,
        (SELECT COUNT(1) FROM Wygl_Charge_ReminderAppPush r WHERE r.ReminderID = a.ID) AS SendCount,
        ISNULL(h.NoticeCount, 0) AS NoticeCount,
        CASE WHEN EXISTS (SELECT 1 FROM Wygl_Charge_ReminderAppPush r WHERE r.ReminderID = a.ID) THEN '已推送' ELSE '未推送' END AS AppStatus,
        ROW_NUMBER() OVER (ORDER BY h.HouseName, a.ID) AS RowID
    INTO #Reminder
    FROM #Arrears a
    INNER JOIN CRM_HouseInfo h ON h.ID = a.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = a.CustomerID
    LEFT JOIN System_ParamValue p ON p.ParamTypeID = 1020 AND p.ParamValue = CAST(c.CustomerType AS varchar(20))
    WHERE (COALESCE(@CustomerType, '') = '' OR CAST(c.CustomerType AS varchar(20)) = @CustomerType)
      AND (ISNUMERIC(@ChargeSumStart) = 0 OR a.LackSum >= CAST(@ChargeSumStart AS money))
      AND (ISNUMERIC(@ChargeSumEnd) = 0 OR a.LackSum <= CAST(@ChargeSumEnd AS money))
      AND (COALESCE(@AppPushStatus, '') = ''
           OR (@AppPushStatus = '1' AND EXISTS (SELECT 1 FROM Wygl_Charge_ReminderAppPush r WHERE r.ReminderID = a.ID))
           OR (@AppPushStatus = '0' AND NOT EXISTS (SELECT 1 FROM Wygl_Charge_ReminderAppPush r WHERE r.ReminderID = a.ID)))

    SELECT ID, HouseName, CustomerName, CustomerType, ShouldPay, DelaySum, LackSum, AppStatus, SendCount, NoticeCount
    FROM #Reminder WHERE RowID BETWEEN @BeginIndex AND @EndIndex ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #Reminder
END
GO

-- 推送催缴：@IDs 为催缴数据ID；房间设了催缴次数（NoticeCount）的，推满即不再推。返回推送条数（0 时以 RAISERROR 说明）
CREATE PROCEDURE Charge_ChargeReminderApp_Push
    @IDs varchar(8000),
    @State varchar(50) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Count int
    INSERT INTO Wygl_Charge_ReminderAppPush (ReminderID, HouseID, CustomerID, LackSum, State, UserID, PushTime)
    SELECT d.ID, d.HouseID, d.CustomerID,
        (SELECT SUM(x.LackChargeSum) FROM Wygl_Charge_CustomerChargeDetail x WHERE x.HouseID = d.HouseID AND x.CustomerID = d.CustomerID AND x.LackChargeSum > 0),
        @State, @UserID, GETDATE()
    FROM Wygl_Charge_CustomerChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    WHERE CHARINDEX(',' + CAST(d.ID AS varchar(20)) + ',', ',' + REPLACE(COALESCE(@IDs, ''), ' ', '') + ',') > 0
      AND (ISNULL(h.NoticeCount, 0) = 0 OR (SELECT COUNT(1) FROM Wygl_Charge_ReminderAppPush r WHERE r.ReminderID = d.ID) < h.NoticeCount)
    SET @Count = @@ROWCOUNT
    IF @Count = 0
    BEGIN
        RAISERROR('没有可推送的催缴数据（已达催缴次数）', 16, 1)
        RETURN 0
    END
    RETURN @Count
END
GO

-- 催缴页的“勾选推送”（菜单 3035230602）与“催缴设置”（3035230603）：系统管理员角色有其全部权限，同 030 的其余菜单
INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (1, '3035230602', '1111111111', '1111111111')
INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight) VALUES (1, '3035230603', '1111111111', '1111111111')
GO

-- 托收批次（银行代扣，ChargeTrustPayBankList）：KStatus 0 待发送，1 已发送，2 已回盘，3 业务存疑，4 失败，-1 已删除
CREATE TABLE Wygl_Charge_KftRemittingBank (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    BankType int DEFAULT 1,
    BatNo varchar(50),
    TotalNum int DEFAULT 0,
    TotalMoney money DEFAULT 0,
    KStatus int DEFAULT 0,
    SubDate datetime,
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateTime datetime
)
GO

-- 托收明细：KStatus 3 成功，4 处理中，5 失败
CREATE TABLE Wygl_Charge_KftRemittingBankDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KftID bigint,
    HouseID bigint,
    CustomerID bigint,
    ChargeDetailID bigint,
    BankCardID varchar(50),
    BankCardName nvarchar(100),
    Money money DEFAULT 0,
    KStatus int DEFAULT 0,
    Remark nvarchar(500),
    IsPaid int DEFAULT 0
)
GO

-- 回盘入账：成功的托收明细对应的应收记实收
CREATE PROCEDURE Charge_TrustPayBack
    @KftID bigint,
    @BankType int = 1,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    BEGIN TRAN
    INSERT INTO Wygl_Charge_ChargePayment (ChargeDetailID, HouseID, CustomerID, ChargeItemID, ChargePaid, SubjectName, PaidDate, UserID, CreateTime)
    SELECT k.ChargeDetailID, d.HouseID, d.CustomerID, d.ChargeItemID, k.Money, '银行托收', GETDATE(), @UserID, GETDATE()
    FROM Wygl_Charge_KftRemittingBankDetail k
    INNER JOIN Wygl_Charge_CustomerChargeDetail d ON d.ID = k.ChargeDetailID
    WHERE k.KftID = @KftID AND k.KStatus = 3 AND k.IsPaid = 0
    UPDATE Wygl_Charge_CustomerChargeDetail SET ChargePaid = d.ChargePaid + k.Money, LackChargeSum = d.LackChargeSum - k.Money, PaidDate = GETDATE()
    FROM Wygl_Charge_CustomerChargeDetail d
    INNER JOIN Wygl_Charge_KftRemittingBankDetail k ON k.ChargeDetailID = d.ID
    WHERE k.KftID = @KftID AND k.KStatus = 3 AND k.IsPaid = 0
    UPDATE Wygl_Charge_KftRemittingBankDetail SET IsPaid = 1 WHERE KftID = @KftID AND KStatus = 3
    COMMIT
    RETURN 0
END
GO

-- 支付入账（按清算日期）：当日回盘的批次中成功且未入账的明细入账
CREATE PROCEDURE Charge_TrustPaySettle
    @SettleDate varchar(10),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint
    CREATE TABLE #Kft (ID bigint)
    INSERT INTO #Kft (ID) SELECT ID FROM Wygl_Charge_KftRemittingBank
    WHERE KStatus = 2 AND CONVERT(varchar(10), UpdateTime, 120) = @SettleDate
    WHILE EXISTS (SELECT 1 FROM #Kft)
    BEGIN
        SELECT TOP 1 @ID = ID FROM #Kft ORDER BY ID
        EXEC Charge_TrustPayBack @KftID = @ID, @BankType = 1, @UserID = @UserID
        DELETE FROM #Kft WHERE ID = @ID
    END
    RETURN 0
END
GO

-- 银行托收单（每客户每托收日一张）与其应收明细；IsPaid 1 已托收（回盘入账），IsManualPaid 1 已手动缴款
CREATE TABLE Wygl_Charge_ChargeRemittingBank (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CustomerID bigint,
    ChargeItemID bigint,
    BankID bigint,
    BankCardID varchar(50),
    ShouldPaidBalance money DEFAULT 0,
    PaidBalance money DEFAULT 0,
    RemittingBankDate datetime,
    CalcStartDate datetime,
    CalcEndDate datetime,
    IsPaid int DEFAULT 0,
    IsManualPaid int DEFAULT 0,
    RemittingRemark nvarchar(500),
    CreateUserID bigint,
    RemittingUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_ChargeRemittingBankDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RemittingID bigint,
    ChargeDetailId bigint
)
GO

-- 托收单视图：托收单加房产、客户、收费项目名称与托收状态名（IsPaidName 未托收 / 已托收）
CREATE VIEW Wygl_Charge_ChargeRemittingBank_View AS
SELECT a.ID, a.HouseID, h.HouseName, a.CustomerID, c.CustomerName, a.ChargeItemID, i.ChargeItemName, a.BankID, a.BankCardID,
    a.ShouldPaidBalance, a.PaidBalance, a.RemittingBankDate, a.CalcStartDate, a.CalcEndDate, a.IsPaid,
    CASE WHEN a.IsPaid = 1 THEN '已托收' ELSE '未托收' END AS IsPaidName, a.IsManualPaid, a.RemittingRemark, a.CreateUserID,
    a.RemittingUserID, a.CreateTime
FROM Wygl_Charge_ChargeRemittingBank a
LEFT JOIN CRM_HouseInfo h ON h.ID = a.HouseID
LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = a.CustomerID
LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = a.ChargeItemID
GO
