-- Charges: developer charges (charge/Develop, charge/Ajax/DevelopAjax) and developer expense accounting
-- (charge/ChargeCalc/DevelopExpenseAccounting*). T-SQL, batches separated by GO.
--
-- 开发商赠送：导入批次（System_DataImportBatch，DataFlag 1000 地产支付/应付数据，1001 地产已付数据）写入
-- Wygl_Charge_DevelpCharge（一批次一项目一行）与 Wygl_Charge_DevelpChargeDetail：应付行（ShouldDevelopID 0，每房间客户一行，
-- ShouldCharge 开发商应付）与其已付行（ShouldDevelopID 为应付行ID，ChargePaid 已付，PreChargePaid 已冲抵业主应收）；
-- 退款与红冲记在 Wygl_Charge_DevelopReturnMoney（SubjectCode 30100302 应付退款，30100301 已付退款，300125 红冲），付款记在
-- Wygl_Charge_DevelopPayment。Wygl_Charge_OperatorLock 为退款时的操作锁（LockType 2）。

CREATE TABLE Wygl_Charge_OperatorLock (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LockType int,
    DataID bigint,
    OperateType int DEFAULT 0,
    UserID bigint,
    LockTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_DevelpCharge (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BatchID bigint,
    PrecinctID bigint,
    FileID bigint DEFAULT 0,
    IsClosing int DEFAULT 0,
    ClosingDate datetime,
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_DevelpChargeDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DevelpChargeID bigint,
    BatchID bigint,
    ChargeBatchID bigint,
    PrecinctID bigint,
    HouseID bigint,
    CustomerID bigint,
    PreSettingID int,
    DevelopType varchar(50),
    ShouldCharge money DEFAULT 0,
    ChargePaid money DEFAULT 0,
    PreChargePaid money DEFAULT 0,
    ShouldDevelopID bigint DEFAULT 0,
    IsCanceled int DEFAULT 0,
    IsFrozen int DEFAULT 0,
    IsDayClosing int DEFAULT 0,
    ClosingDate datetime,
    Remark nvarchar(500),
    UserID bigint,
    OperatorDate datetime DEFAULT getdate()
)
GO

-- 开发商付款（已付数据导入、批量付款）
CREATE TABLE Wygl_Charge_DevelopPayment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DevelopChargeDetailID bigint,
    BatchID bigint,
    Amount money DEFAULT 0,
    PaidDate datetime,
    SquareTypeID bigint,
    PayBankNo varchar(200),
    SubjectName nvarchar(200),
    IsDayClosing int DEFAULT 0,
    IsFrozen int DEFAULT 0,
    IsCanceled int DEFAULT 0,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 开发商退款（Type 0 应付退款：减应付；1 已付退款：减已付），Amount 记为负数（撤销时取反加回）；应付合计只计应付行（ShouldDevelopID 0）
CREATE TABLE Wygl_Charge_DevelopReturnMoney (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DevelopChargeDetailID bigint,
    RefDevelopPaymentID bigint DEFAULT 0,
    Type int DEFAULT 0,
    Amount money DEFAULT 0,
    SubjectCode varchar(50),
    SubjectName nvarchar(200),
    SquareTypeID varchar(20),
    PayBank varchar(200),
    IsDayClosing int DEFAULT 0,
    DayClosingUserID bigint DEFAULT 0,
    ClosingDate varchar(20),
    IsFrozen int DEFAULT 0,
    IsCanceled int DEFAULT 0,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 地产支付 / 已付数据导入的中间表（DevelopImport：列名即 Excel 表头；UserID 导入人，BatchType 0 应付 1 已付；FileID 导入的文件，UpdateFileID 写入）
CREATE TABLE 开发商赠送导入中间表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    项目名称 nvarchar(200),
    房产名称 nvarchar(200),
    客户姓名 nvarchar(200),
    证件号码 varchar(50),
    赠送类型 nvarchar(100),
    预交方案 nvarchar(200),
    开发商赠送应付金额 money DEFAULT 0,
    已付金额 money DEFAULT 0,
    DevelopID bigint DEFAULT 0,
    备注 nvarchar(500),
    本次导入批次号 varchar(50),
    BatchType int DEFAULT 0,
    UserID bigint,
    FileID bigint
)
GO

-- 中间表逐行导入的结果（MonthClosingBPMLog 列出失败行；FileID 为所导入的文件，GetNoBPM 以之判断文件是否已有导入任务）
CREATE TABLE 开发商赠送导入中间表_TaskDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    ImportID bigint,
    IsSuccess int DEFAULT 0,
    ErrorMsg nvarchar(1000),
    FileID bigint,
    OpDate datetime DEFAULT getdate()
)
GO

-- 开发商费用核算：一项目一核算期一行；明细为每房间客户
CREATE TABLE Wygl_Charge_DevelopExpenseAccounting (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    BeginDate datetime,
    EndDate datetime,
    CalcMonth varchar(30),
    DevelopShouldPay money DEFAULT 0,
    DevelopHasPay money DEFAULT 0,
    UserID bigint,
    OperateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_DevelopExpenseAccountingDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AccountingID bigint,
    PrecinctID bigint,
    HouseID bigint,
    CustomerID bigint,
    CalcMonth varchar(30),
    OldChargeSum money DEFAULT 0,
    Discount money DEFAULT 0,
    restCharge money DEFAULT 0
)
GO

-- 开发商赠送汇总（DevelopSummary）：@Condition 为以 and 开头的条件串（别名 a 为 Wygl_Charge_DevelpCharge，h 为项目），
-- 结果一为当前页（@PageSize 为 0 时不取行），结果二为总条数
CREATE PROCEDURE Charge_Develop_DevelopChargeList
    @PageSize int,
    @CurrentPage int,
    @Condition varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql varchar(8000), @Begin int, @End int
    SET @Begin = @PageSize * @CurrentPage + 1
    SET @End = @PageSize * (@CurrentPage + 1)
    SET @sql = 'SELECT a.ID, h.HouseName, b.BatchName AS DevelopBatchName, a.CreateDate, a.FileID,
        ISNULL((SELECT SUM(d.ShouldCharge) FROM Wygl_Charge_DevelpChargeDetail d WHERE d.DevelpChargeID = a.ID AND ISNULL(d.IsCanceled,0) = 0 AND ISNULL(d.ShouldDevelopID,0) = 0), 0) AS ActualShouldCharge,
        ISNULL((SELECT SUM(d.ChargePaid) FROM Wygl_Charge_DevelpChargeDetail d WHERE d.DevelpChargeID = a.ID AND ISNULL(d.IsCanceled,0) = 0), 0) AS ActualChargePaid,
        ISNULL((SELECT SUM(d.PreChargePaid) FROM Wygl_Charge_DevelpChargeDetail d WHERE d.DevelpChargeID = a.ID AND ISNULL(d.IsCanceled,0) = 0), 0) AS ActualPreChargePaid,
        ROW_NUMBER() OVER (ORDER BY a.ID DESC) AS RowID
        INTO #DevelopList
        FROM Wygl_Charge_DevelpCharge a
        LEFT JOIN CRM_HouseInfo h ON h.ID = a.PrecinctID
        LEFT JOIN System_DataImportBatch b ON b.ID = a.BatchID
        WHERE 1 = 1 ' + COALESCE(@Condition, '') + '
        SELECT ID, HouseName, DevelopBatchName, CreateDate, FileID, ActualShouldCharge, ActualChargePaid, ActualPreChargePaid
        FROM #DevelopList WHERE RowID BETWEEN ' + CAST(@Begin AS varchar(20)) + ' AND ' + CAST(@End AS varchar(20)) + ' ORDER BY RowID
        SELECT COUNT(1) AS TotalCount FROM #DevelopList'
    EXEC(@sql)
END
GO

-- 批次明细（BatchDetail）：@Condition 'DevelopChargeID|房产或客户名称|TotalWithFilter|FontCol'
CREATE PROCEDURE Charge_Develop_DevelopChargeDetail
    @PageSize int,
    @CurrentPage int,
    @Condition varchar(8000) = '',
    @UserID bigint = 0,
    @TotalWithFilter varchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @DevelopChargeID bigint, @Name nvarchar(200), @rest varchar(8000), @p int
    SET @rest = COALESCE(@Condition, '') + '||'
    SET @p = CHARINDEX('|', @rest)
    SET @DevelopChargeID = CASE WHEN ISNUMERIC(LEFT(@rest, @p - 1)) = 1 THEN CAST(LEFT(@rest, @p - 1) AS bigint) ELSE 0 END
    SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)
    SET @Name = LEFT(@rest, @p - 1)

    SELECT d.ID, p.HouseName AS PrecinctName, h.HouseName, c.CustomerName, ISNULL(g.Licence, i.IDNumber) AS IDNumber,
        pv.ParamValueName, s.PreSettingName, d.ShouldCharge, d.ChargePaid AS HasChargePaid, d.PreChargePaid AS HasPreChargePaid,
        d.IsFrozen, d.OperatorDate, ROW_NUMBER() OVER (ORDER BY d.ID) AS RowID
    INTO #BatchDetail
    FROM Wygl_Charge_DevelpChargeDetail d
    LEFT JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = d.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo i ON i.CustomerID = d.CustomerID
    LEFT JOIN Wygl_Tenement_GroupInfo g ON g.CustomerID = d.CustomerID
    LEFT JOIN Wygl_Charge_PrePaymentSetting s ON s.ID = d.PreSettingID
    LEFT JOIN System_ParamValue pv ON pv.ParamTypeID = 30353600 AND pv.ParamValue = d.DevelopType
    WHERE ISNULL(d.IsCanceled, 0) = 0 AND (@DevelopChargeID = 0 OR d.DevelpChargeID = @DevelopChargeID)
      AND (COALESCE(@Name, '') = '' OR h.HouseName LIKE '%' + @Name + '%' OR c.CustomerName LIKE '%' + @Name + '%')

    SELECT ID, PrecinctName, HouseName, CustomerName, IDNumber, ParamValueName, PreSettingName, ShouldCharge, HasChargePaid,
        HasPreChargePaid, IsFrozen, OperatorDate
    FROM #BatchDetail WHERE RowID BETWEEN @PageSize * @CurrentPage + 1 AND @PageSize * (@CurrentPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #BatchDetail
END
GO

-- 开发商赠送明细（DevelopDetail）：@Condition 'HouseID|CustomerID|PreSettingID|房产或客户名称|赠送类型列表|DevelopChargeID'
CREATE PROCEDURE Charge_Develop_PaidChargeDetail
    @PageSize int,
    @CurrentPage int,
    @Condition varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest varchar(8000), @p int, @HouseID varchar(50), @CustomerID varchar(50), @PreSettingID varchar(50),
        @Name nvarchar(200), @Types varchar(500), @DevelopChargeID varchar(50)
    SET @rest = COALESCE(@Condition, '') + '||||||'
    SET @p = CHARINDEX('|', @rest)  SET @HouseID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @CustomerID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @PreSettingID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @Name = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @Types = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @DevelopChargeID = LEFT(@rest, @p - 1)
    SET @Types = ',' + COALESCE(@Types, '') + ','

    SELECT d.ID, d.HouseID, d.CustomerID, d.PreSettingID, CASE WHEN ISNULL(d.ShouldDevelopID, 0) = 0 THEN d.ID ELSE d.ShouldDevelopID END AS ShouldDevelopID,
        p.HouseName AS PrecinctName, h.HouseName,
        c.CustomerName, ISNULL(g.Licence, i.IDNumber) AS IDNumber, pv.ParamValueName, s.PreSettingName, d.ShouldCharge,
        d.ChargePaid AS HasChargePaid, d.PreChargePaid AS HasPreChargePaid, d.IsDayClosing, d.IsFrozen, d.OperatorDate,
        ROW_NUMBER() OVER (ORDER BY d.ID) AS RowID
    INTO #PaidDetail
    FROM Wygl_Charge_DevelpChargeDetail d
    LEFT JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = d.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo i ON i.CustomerID = d.CustomerID
    LEFT JOIN Wygl_Tenement_GroupInfo g ON g.CustomerID = d.CustomerID
    LEFT JOIN Wygl_Charge_PrePaymentSetting s ON s.ID = d.PreSettingID
    LEFT JOIN System_ParamValue pv ON pv.ParamTypeID = 30353600 AND pv.ParamValue = d.DevelopType
    WHERE ISNULL(d.IsCanceled, 0) = 0
      AND (ISNUMERIC(@HouseID) = 0 OR h.ID = CAST(@HouseID AS bigint) OR h.AncestorID LIKE '%|' + @HouseID + '|%')
      AND (ISNUMERIC(@CustomerID) = 0 OR d.CustomerID = CAST(@CustomerID AS bigint))
      AND (ISNUMERIC(@PreSettingID) = 0 OR d.PreSettingID = CAST(@PreSettingID AS int))
      AND (COALESCE(@Name, '') = '' OR h.HouseName LIKE '%' + @Name + '%' OR c.CustomerName LIKE '%' + @Name + '%')
      AND (@Types = ',,' OR CHARINDEX(',' + d.DevelopType + ',', @Types) > 0)
      AND (ISNUMERIC(@DevelopChargeID) = 0 OR CAST(@DevelopChargeID AS bigint) = 0 OR d.DevelpChargeID = CAST(@DevelopChargeID AS bigint))

    SELECT ID, HouseID, CustomerID, PreSettingID, ShouldDevelopID, PrecinctName, HouseName, CustomerName, IDNumber, ParamValueName,
        PreSettingName, ShouldCharge, HasChargePaid, HasPreChargePaid, IsDayClosing, IsFrozen, OperatorDate
    FROM #PaidDetail WHERE RowID BETWEEN @PageSize * @CurrentPage + 1 AND @PageSize * (@CurrentPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #PaidDetail
END
GO

-- 开发商赠送明细汇总（DevelopDetailSum）：按房间、客户、预交方案、赠送类型合计；@Condition 同 Charge_Develop_PaidChargeDetail
CREATE PROCEDURE Charge_Develop_PaidChargeDetailSum
    @PageSize int,
    @CurrentPage int,
    @Condition varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest varchar(8000), @p int, @HouseID varchar(50), @CustomerID varchar(50), @PreSettingID varchar(50),
        @Name nvarchar(200), @Types varchar(500), @DevelopChargeID varchar(50)
    SET @rest = COALESCE(@Condition, '') + '||||||'
    SET @p = CHARINDEX('|', @rest)  SET @HouseID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @CustomerID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @PreSettingID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @Name = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @Types = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @DevelopChargeID = LEFT(@rest, @p - 1)
    SET @Types = ',' + COALESCE(@Types, '') + ','

    SELECT d.PrecinctID, d.HouseID, d.CustomerID, d.PreSettingID, d.DevelopType,
        SUM(CASE WHEN ISNULL(d.ShouldDevelopID, 0) = 0 THEN d.ShouldCharge ELSE 0 END) AS ShouldCharge, SUM(d.ChargePaid) AS HasChargePaid, SUM(d.PreChargePaid) AS HasPreChargePaid,
        MIN(d.ID) AS MinID, COUNT(1) AS Cnt
    INTO #SumDetail
    FROM Wygl_Charge_DevelpChargeDetail d
    LEFT JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
    WHERE ISNULL(d.IsCanceled, 0) = 0
      AND (ISNUMERIC(@HouseID) = 0 OR h.ID = CAST(@HouseID AS bigint) OR h.AncestorID LIKE '%|' + @HouseID + '|%')
      AND (ISNUMERIC(@CustomerID) = 0 OR d.CustomerID = CAST(@CustomerID AS bigint))
      AND (ISNUMERIC(@PreSettingID) = 0 OR d.PreSettingID = CAST(@PreSettingID AS int))
      AND (COALESCE(@Name, '') = '' OR h.HouseName LIKE '%' + @Name + '%' OR c.CustomerName LIKE '%' + @Name + '%')
      AND (@Types = ',,' OR CHARINDEX(',' + d.DevelopType + ',', @Types) > 0)
      AND (ISNUMERIC(@DevelopChargeID) = 0 OR CAST(@DevelopChargeID AS bigint) = 0 OR d.DevelpChargeID = CAST(@DevelopChargeID AS bigint))
    GROUP BY d.PrecinctID, d.HouseID, d.CustomerID, d.PreSettingID, d.DevelopType

    SELECT s.MinID, p.HouseName AS PrecinctName, h.HouseName, c.CustomerName, ISNULL(g.Licence, i.IDNumber) AS IDNumber,
        pv.ParamValueName, ps.PreSettingName, s.ShouldCharge, s.HasChargePaid, s.HasPreChargePaid,
        (SELECT CAST(x.ID AS varchar(20)) + ',' FROM Wygl_Charge_DevelpChargeDetail x
          WHERE ISNULL(x.IsCanceled, 0) = 0 AND x.HouseID = s.HouseID AND x.CustomerID = s.CustomerID AND x.PreSettingID = s.PreSettingID
            AND x.DevelopType = s.DevelopType FOR XML PATH('')) AS IDS,
        ROW_NUMBER() OVER (ORDER BY s.MinID) AS RowID
    INTO #SumList
    FROM #SumDetail s
    LEFT JOIN CRM_HouseInfo h ON h.ID = s.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = s.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = s.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo i ON i.CustomerID = s.CustomerID
    LEFT JOIN Wygl_Tenement_GroupInfo g ON g.CustomerID = s.CustomerID
    LEFT JOIN Wygl_Charge_PrePaymentSetting ps ON ps.ID = s.PreSettingID
    LEFT JOIN System_ParamValue pv ON pv.ParamTypeID = 30353600 AND pv.ParamValue = s.DevelopType

    SELECT PrecinctName, HouseName, CustomerName, IDNumber, ParamValueName, PreSettingName, ShouldCharge, HasChargePaid,
        HasPreChargePaid, IDS
    FROM #SumList WHERE RowID BETWEEN @PageSize * @CurrentPage + 1 AND @PageSize * (@CurrentPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #SumList
END
GO

-- 明细的操作记录（DevelopOperationDetail）：@Type 1 付款，其余为退款；行号 @BeginIndex..@EndIndex
CREATE PROCEDURE Charge_Develop_OperationDetail
    @DevelopDetailID varchar(50),
    @Type varchar(50) = '',
    @BeginIndex int = 1,
    @EndIndex int = 20
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint
    SET @ID = CASE WHEN ISNUMERIC(@DevelopDetailID) = 1 THEN CAST(@DevelopDetailID AS bigint) ELSE 0 END
    CREATE TABLE #Ops (ID bigint, DevelopDetailID bigint, Amount money, CreateTime datetime, IsDayClosing int, IsFrozen int,
        RefDevelopPaymentID bigint, SubjectName nvarchar(200), type int)
    IF @Type = '1'
        INSERT INTO #Ops SELECT ID, DevelopChargeDetailID, Amount, CreateTime, IsDayClosing, IsFrozen, 0, SubjectName, 1
        FROM Wygl_Charge_DevelopPayment WHERE DevelopChargeDetailID = @ID AND ISNULL(IsCanceled, 0) = 0
    ELSE
        INSERT INTO #Ops SELECT ID, DevelopChargeDetailID, Amount, CreateTime, IsDayClosing, IsFrozen, RefDevelopPaymentID, SubjectName, Type
        FROM Wygl_Charge_DevelopReturnMoney WHERE DevelopChargeDetailID = @ID AND ISNULL(IsCanceled, 0) = 0
    SELECT ID, DevelopDetailID, Amount, CreateTime, IsDayClosing, IsFrozen, RefDevelopPaymentID, SubjectName, type
    FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY ID) AS RowID FROM #Ops) t
    WHERE RowID > @BeginIndex AND RowID <= @EndIndex ORDER BY RowID   -- @BeginIndex = PageSize * CurrentPage (rows before the page)
    SELECT COUNT(1) AS TotalCount FROM #Ops
END
GO

-- 明细的付款记录ID
CREATE PROCEDURE Charge_Develop_GetPaymentIds
    @DevelopDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT ID FROM Wygl_Charge_DevelopPayment WHERE DevelopChargeDetailID = @DevelopDetailID AND ISNULL(IsCanceled, 0) = 0 ORDER BY ID
END
GO

-- 删除：已有付款或冲抵的明细不删（返回 -1）
CREATE PROCEDURE Charge_Develop_DelByBatchID
    @BatchID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Wygl_Charge_DevelpChargeDetail WHERE (BatchID = @BatchID OR ChargeBatchID = @BatchID)
               AND ISNULL(IsCanceled, 0) = 0 AND (ChargePaid <> 0 OR PreChargePaid <> 0))
    BEGIN
        RAISERROR('批次已有付款或冲抵，不能删除', 16, 1)
        RETURN -1
    END
    DELETE FROM Wygl_Charge_DevelpChargeDetail WHERE BatchID = @BatchID OR ChargeBatchID = @BatchID
    DELETE FROM Wygl_Charge_DevelpCharge WHERE BatchID = @BatchID
    RETURN 0
END
GO

CREATE PROCEDURE Charge_Develop_DelByID
    @ID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = @ID AND ISNULL(IsCanceled, 0) = 0
               AND (ChargePaid <> 0 OR PreChargePaid <> 0))
    BEGIN
        RAISERROR('已有付款或冲抵，不能删除', 16, 1)
        RETURN -1
    END
    DELETE FROM Wygl_Charge_DevelpChargeDetail WHERE DevelpChargeID = @ID
    DELETE FROM Wygl_Charge_DevelpCharge WHERE ID = @ID
    RETURN 0
END
GO

-- 按明细行ID（逗号分隔，列表勾选的行）删除；所选行已有付款或冲抵（含其已付行）则不删
CREATE PROCEDURE Charge_Develop_DelByIds
    @IDs varchar(8000),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List varchar(8000)
    SET @List = ',' + REPLACE(COALESCE(@IDs, ''), ' ', '') + ','
    IF EXISTS (SELECT 1 FROM Wygl_Charge_DevelpChargeDetail WHERE ISNULL(IsCanceled, 0) = 0 AND (ChargePaid <> 0 OR PreChargePaid <> 0)
               AND (CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0 OR CHARINDEX(',' + CAST(ShouldDevelopID AS varchar(20)) + ',', @List) > 0))
    BEGIN
        RAISERROR('所选数据已有付款或冲抵，不能删除', 16, 1)
        RETURN -1
    END
    DELETE FROM Wygl_Charge_DevelpChargeDetail WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0
    RETURN 0
END
GO

-- 按列表的条件（同 Charge_Develop_PaidChargeDetail：'HouseID|CustomerID|PreSettingID|房产或客户名称|赠送类型列表|DevelopChargeID'）
-- 删除列表中没有付款和冲抵（含其已付行）的明细行
CREATE PROCEDURE Charge_Develop_DelBatchAll
    @Condition varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest varchar(8000), @p int, @HouseID varchar(50), @CustomerID varchar(50), @PreSettingID varchar(50),
        @Name nvarchar(200), @Types varchar(500), @DevelopChargeID varchar(50)
    SET @rest = COALESCE(@Condition, '') + '||||||'
    SET @p = CHARINDEX('|', @rest)  SET @HouseID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @CustomerID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @PreSettingID = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @Name = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @Types = LEFT(@rest, @p - 1)  SET @rest = SUBSTRING(@rest, @p + 1, 8000)
    SET @p = CHARINDEX('|', @rest)  SET @DevelopChargeID = LEFT(@rest, @p - 1)
    SET @Types = ',' + COALESCE(@Types, '') + ','

    DELETE FROM Wygl_Charge_DevelpChargeDetail WHERE ID IN (
        SELECT d.ID
        FROM Wygl_Charge_DevelpChargeDetail d
        LEFT JOIN CRM_HouseInfo h ON h.ID = d.HouseID
        LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
        WHERE ISNULL(d.IsCanceled, 0) = 0 AND d.ChargePaid = 0 AND d.PreChargePaid = 0
          AND NOT EXISTS (SELECT 1 FROM Wygl_Charge_DevelpChargeDetail x WHERE x.ShouldDevelopID = d.ID AND ISNULL(x.IsCanceled, 0) = 0
                          AND (x.ChargePaid <> 0 OR x.PreChargePaid <> 0))
          AND (ISNUMERIC(@HouseID) = 0 OR h.ID = CAST(@HouseID AS bigint) OR h.AncestorID LIKE '%|' + @HouseID + '|%')
          AND (ISNUMERIC(@CustomerID) = 0 OR d.CustomerID = CAST(@CustomerID AS bigint))
          AND (ISNUMERIC(@PreSettingID) = 0 OR d.PreSettingID = CAST(@PreSettingID AS int))
          AND (COALESCE(@Name, '') = '' OR h.HouseName LIKE '%' + @Name + '%' OR c.CustomerName LIKE '%' + @Name + '%')
          AND (@Types = ',,' OR CHARINDEX(',' + d.DevelopType + ',', @Types) > 0)
          AND (ISNUMERIC(@DevelopChargeID) = 0 OR CAST(@DevelopChargeID AS bigint) = 0 OR d.DevelpChargeID = CAST(@DevelopChargeID AS bigint)))
    RETURN 0
END
GO

-- 日结 / 取消日结（按明细ID）
CREATE PROCEDURE Charge_Develop_ClosingByIds
    @IDs varchar(8000),
    @ClosingDate varchar(20) = '',
    @IsClosing int = 1,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List varchar(8000)
    SET @List = ',' + REPLACE(COALESCE(@IDs, ''), ' ', '') + ','
    UPDATE Wygl_Charge_DevelpChargeDetail
    SET IsDayClosing = @IsClosing, ClosingDate = CASE WHEN @IsClosing = 1 THEN CAST(CASE WHEN ISDATE(@ClosingDate) = 1 THEN @ClosingDate ELSE CONVERT(varchar(10), GETDATE(), 120) END AS datetime) ELSE NULL END
    WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @List) > 0
    UPDATE Wygl_Charge_DevelopPayment SET IsDayClosing = @IsClosing
    WHERE CHARINDEX(',' + CAST(DevelopChargeDetailID AS varchar(20)) + ',', @List) > 0 AND ISNULL(IsCanceled, 0) = 0
    RETURN 0
END
GO

-- 日结 / 取消日结（按条件：批次、房产名称、客户名称、房产）
CREATE PROCEDURE Charge_Develop_ClosingAll
    @ClosingDate varchar(20) = '',
    @BatchID varchar(50) = '',
    @HouseName varchar(200) = '',
    @Name varchar(200) = '',
    @HouseID varchar(8000) = '',
    @IsClosing int = 1,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Wygl_Charge_DevelpChargeDetail
    SET IsDayClosing = @IsClosing, ClosingDate = CASE WHEN @IsClosing = 1 THEN CAST(CASE WHEN ISDATE(@ClosingDate) = 1 THEN @ClosingDate ELSE CONVERT(varchar(10), GETDATE(), 120) END AS datetime) ELSE NULL END
    FROM Wygl_Charge_DevelpChargeDetail d
    LEFT JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
    WHERE ISNULL(d.IsCanceled, 0) = 0
      AND (ISNUMERIC(@BatchID) = 0 OR d.BatchID = CAST(@BatchID AS bigint) OR d.ChargeBatchID = CAST(@BatchID AS bigint))
      AND (COALESCE(@HouseName, '') = '' OR h.HouseName LIKE '%' + @HouseName + '%')
      AND (COALESCE(@Name, '') = '' OR c.CustomerName LIKE '%' + @Name + '%')
      AND (COALESCE(@HouseID, '') = '' OR CHARINDEX(',' + CAST(d.HouseID AS varchar(20)) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CAST(d.PrecinctID AS varchar(20)) + ',', ',' + @HouseID + ',') > 0)
    RETURN 0
END
GO

-- 冲销已冲抵的业主应收（未日结）：冲抵金额归零
CREATE PROCEDURE Charge_Develop_Cancel
    @ID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Wygl_Charge_DevelpChargeDetail WHERE ID = @ID AND ISNULL(IsDayClosing, 0) = 1)
    BEGIN
        RAISERROR('已日结，请红冲', 16, 1)
        RETURN -1
    END
    UPDATE Wygl_Charge_DevelpChargeDetail SET PreChargePaid = 0, OperatorDate = GETDATE(), UserID = @UserID WHERE ID = @ID
    RETURN 0
END
GO

-- 红冲已日结的冲抵：记一笔负数冲抵并归零
CREATE PROCEDURE Charge_Develop_RedPush
    @ID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Amount money
    SELECT @Amount = PreChargePaid FROM Wygl_Charge_DevelpChargeDetail WHERE ID = @ID
    IF COALESCE(@Amount, 0) = 0
        RETURN -1
    INSERT INTO Wygl_Charge_DevelopReturnMoney (DevelopChargeDetailID, Type, Amount, SubjectCode, SubjectName, UserID, CreateTime)
    VALUES (@ID, 2, -@Amount, '300125', '红冲', @UserID, GETDATE())
    UPDATE Wygl_Charge_DevelpChargeDetail SET PreChargePaid = 0, OperatorDate = GETDATE(), UserID = @UserID WHERE ID = @ID
    RETURN 0
END
GO

-- 退款页的金额：应付、已付、已付合计、已冲抵（DetailLinkMoney2：应付退款，按应付行；DetailLinkMoney：已付退款）
CREATE PROCEDURE Charge_Develop_DetailLinkMoney
    @DevelopDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT ISNULL(s.ShouldCharge, d.ShouldCharge) AS ActualShouldCharge, d.ChargePaid AS ActualChargePaid,
        ISNULL((SELECT SUM(x.ChargePaid) FROM Wygl_Charge_DevelpChargeDetail x WHERE (x.ID = ISNULL(s.ID, d.ID) OR x.ShouldDevelopID = ISNULL(s.ID, d.ID)) AND ISNULL(x.IsCanceled, 0) = 0), 0) AS ActualSumChargePaid,
        d.PreChargePaid AS ActualHasChargePaid
    FROM Wygl_Charge_DevelpChargeDetail d
    LEFT JOIN Wygl_Charge_DevelpChargeDetail s ON s.ID = d.ShouldDevelopID
    WHERE d.ID = @DevelopDetailID
END
GO

CREATE PROCEDURE Charge_Develop_DetailLinkMoney2
    @DevelopDetailID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.ShouldCharge AS ActualShouldCharge,
        ISNULL((SELECT SUM(x.ChargePaid) FROM Wygl_Charge_DevelpChargeDetail x WHERE (x.ID = d.ID OR x.ShouldDevelopID = d.ID) AND ISNULL(x.IsCanceled, 0) = 0), 0) AS ActualChargePaid,
        ISNULL((SELECT SUM(x.ChargePaid) FROM Wygl_Charge_DevelpChargeDetail x WHERE (x.ID = d.ID OR x.ShouldDevelopID = d.ID) AND ISNULL(x.IsCanceled, 0) = 0), 0) AS ActualSumChargePaid,
        ISNULL((SELECT SUM(x.PreChargePaid) FROM Wygl_Charge_DevelpChargeDetail x WHERE (x.ID = d.ID OR x.ShouldDevelopID = d.ID) AND ISNULL(x.IsCanceled, 0) = 0), 0) AS ActualHasChargePaid
    FROM Wygl_Charge_DevelpChargeDetail d WHERE d.ID = @DevelopDetailID
END
GO

-- 退款（@Type 0 应付退款：应付行与其已付行的应付同减，DevelopOperationDetail 冲销时同加回；1 已付退款：已付减少）。返回 100 成功；-1 金额无效；-2 超过可退金额
CREATE PROCEDURE Wygl_Charge_DevelopChargeBack
    @money varchar(50),
    @DevelopDetailID int,
    @UserID int,
    @Type int = 0,
    @SquareTypeID varchar(20) = '',
    @sPayBank varchar(200) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Amount money, @Should money, @Paid money, @Pre money
    IF ISNUMERIC(@money) = 0
        RETURN -1
    SET @Amount = CAST(@money AS money)
    IF @Amount <= 0
        RETURN -1
    SELECT @Should = ShouldCharge, @Paid = ChargePaid, @Pre = PreChargePaid FROM Wygl_Charge_DevelpChargeDetail WHERE ID = @DevelopDetailID
    IF @Should IS NULL
        RETURN -1
    IF @Type = 0
        SELECT @Paid = ISNULL(SUM(ChargePaid), 0) FROM Wygl_Charge_DevelpChargeDetail
        WHERE (ID = @DevelopDetailID OR ShouldDevelopID = @DevelopDetailID) AND ISNULL(IsCanceled, 0) = 0
    IF (@Type = 0 AND @Amount > @Should - @Paid) OR (@Type <> 0 AND @Amount > @Paid - @Pre)
        RETURN -2
    BEGIN TRAN
    INSERT INTO Wygl_Charge_DevelopReturnMoney (DevelopChargeDetailID, Type, Amount, SquareTypeID, PayBank, SubjectCode, SubjectName, UserID, CreateTime)
    VALUES (@DevelopDetailID, @Type, -@Amount, @SquareTypeID, @sPayBank, CASE WHEN @Type = 0 THEN '30100302' ELSE '30100301' END,
        CASE WHEN @Type = 0 THEN '应付退款' ELSE '已付退款' END, @UserID, GETDATE())
    IF @Type = 0
        UPDATE Wygl_Charge_DevelpChargeDetail SET ShouldCharge = ShouldCharge - @Amount, OperatorDate = GETDATE() WHERE ID = @DevelopDetailID OR ShouldDevelopID = @DevelopDetailID
    ELSE
        UPDATE Wygl_Charge_DevelpChargeDetail SET ChargePaid = ChargePaid - @Amount, OperatorDate = GETDATE() WHERE ID = @DevelopDetailID
    COMMIT
    RETURN 100
END
GO

-- 应付退款后要通知停车场的车位应收（车位房产的开发商赠送明细）
CREATE PROCEDURE Charge_DevelopCarCharge
    @UserID bigint,
    @nDevelopDetailID int
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.PrecinctID, d.HouseID, h.HouseName AS HouseShortName, (SELECT TOP 1 a.AutoID FROM Wygl_Tenement_AutoRecord a WHERE a.ParkingSpaceID = d.HouseID AND a.IsUsing = 1 ORDER BY a.ID DESC) AS CarNum,
        CONVERT(varchar(10), ISNULL(c.CalcStartDate, GETDATE()), 120) AS CalcStartDate,
        CONVERT(varchar(10), ISNULL(c.CalcEndDate, GETDATE()), 120) AS CalcEndDate, ISNULL(c.ActualChargeSum, 0) AS ActualChargeSum
    FROM Wygl_Charge_DevelpChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID AND h.ResKind = 9
    INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.HouseID = d.HouseID AND c.IsDevelopCharge = 1
    WHERE d.ID = @nDevelopDetailID
END
GO

-- 批量付款（BatchPaidMoney）：按明细顺序把 @PaidMoney 分摊到批次 @BatchName（原导入批次ID）未付足的应付行上，每笔记一条
-- 已付行（ShouldDevelopID 为应付行）与一条付款记录（已付批次 @ID）。返回 100 成功；-1 金额无效；-2 超过未付金额
CREATE PROCEDURE Wygl_System_TransDataForDevelopPaidCharge
    @ID bigint,
    @UserID int,
    @BatchName varchar(200),
    @PaidMoney decimal(18,2),
    @PaidDate varchar(200) = '',
    @PayBankNo varchar(200) = '',
    @SquareTypeID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @BatchID bigint, @Left money, @DetailID bigint, @Rest money, @Pay money, @PaidDetailID bigint
    SET @BatchID = CASE WHEN ISNUMERIC(@BatchName) = 1 THEN CAST(@BatchName AS bigint) ELSE 0 END
    IF COALESCE(@PaidMoney, 0) <= 0
        RETURN -1
    SELECT s.ID, s.ShouldCharge - ISNULL((SELECT SUM(x.ChargePaid) FROM Wygl_Charge_DevelpChargeDetail x
        WHERE (x.ID = s.ID OR x.ShouldDevelopID = s.ID) AND ISNULL(x.IsCanceled, 0) = 0), 0) AS Rest
    INTO #Rest
    FROM Wygl_Charge_DevelpChargeDetail s
    WHERE s.ChargeBatchID = @BatchID AND ISNULL(s.ShouldDevelopID, 0) = 0 AND ISNULL(s.IsCanceled, 0) = 0 AND ISNULL(s.IsFrozen, 0) = 0
    IF @PaidMoney > (SELECT ISNULL(SUM(Rest), 0) FROM #Rest WHERE Rest > 0)
        RETURN -2
    SET @Left = @PaidMoney
    BEGIN TRAN
    WHILE @Left > 0
    BEGIN
        SET @DetailID = NULL
        SELECT TOP 1 @DetailID = ID, @Rest = Rest FROM #Rest WHERE Rest > 0 ORDER BY ID
        IF @DetailID IS NULL
            BREAK
        SET @Pay = CASE WHEN @Rest < @Left THEN @Rest ELSE @Left END
        INSERT INTO Wygl_Charge_DevelpChargeDetail (DevelpChargeID, BatchID, ChargeBatchID, PrecinctID, HouseID, CustomerID, PreSettingID,
            DevelopType, ShouldCharge, ChargePaid, PreChargePaid, ShouldDevelopID, UserID, OperatorDate)
        SELECT DevelpChargeID, @BatchID, @BatchID, PrecinctID, HouseID, CustomerID, PreSettingID, DevelopType, 0, @Pay, 0, ID, @UserID, GETDATE()
        FROM Wygl_Charge_DevelpChargeDetail WHERE ID = @DetailID
        SET @PaidDetailID = SCOPE_IDENTITY()
        INSERT INTO Wygl_Charge_DevelopPayment (DevelopChargeDetailID, BatchID, Amount, PaidDate, SquareTypeID, PayBankNo, SubjectName, UserID, CreateTime)
        VALUES (@PaidDetailID, @ID, @Pay, CASE WHEN ISDATE(@PaidDate) = 1 THEN CAST(@PaidDate AS datetime) ELSE GETDATE() END, @SquareTypeID, @PayBankNo, '开发商付款', @UserID, GETDATE())
        UPDATE #Rest SET Rest = Rest - @Pay WHERE ID = @DetailID
        SET @Left = @Left - @Pay
    END
    COMMIT
    RETURN 100
END
GO

-- 中间表一行的检查或导入（DevelopImport：@IsCheck '检查' 只检查，'导入' 写入；@DataFlag 1000 应付，1001 已付；
-- @BatchName 为批次ID）。返回 1 成功，负数失败（错误记在 开发商赠送导入中间表_TaskDetail 与导入错误提示 Wygl_Charge_CalcError 类型 9999）
CREATE PROCEDURE Wygl_System_TransDataForDevelopCharge
    @ID bigint,
    @UserID int,
    @IsCheck varchar(50) = '检查',
    @DataFlag varchar(50) = '1000',
    @BatchName varchar(200) = '',
    @DoIndex int = 0,
    @PayBankNo varchar(200) = '',
    @fileID bigint = 0,
    @SquareTypeID int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @PrecinctName nvarchar(200), @HouseName nvarchar(200), @CustomerName nvarchar(200), @TypeName nvarchar(100),
        @SettingName nvarchar(200), @Should money, @Paid money, @DevelopID bigint, @Err nvarchar(500)
    DECLARE @PrecinctID bigint, @HouseID bigint, @CustomerID bigint, @DevelopType varchar(50), @PreSettingID int,
        @BatchID bigint, @DevelopChargeID bigint, @Remark nvarchar(500), @PaidDetailID bigint
    SELECT @PrecinctName = 项目名称, @HouseName = 房产名称, @CustomerName = 客户姓名, @TypeName = 赠送类型, @SettingName = 预交方案,
        @Should = 开发商赠送应付金额, @Paid = 已付金额, @DevelopID = DevelopID, @Remark = 备注
    FROM 开发商赠送导入中间表 WHERE ID = @ID
    SET @Err = ''
    SELECT TOP 1 @PrecinctID = ID FROM CRM_HouseInfo WHERE HouseName = @PrecinctName AND ISNULL(ParentID, 0) = 0
    SELECT TOP 1 @HouseID = ID FROM CRM_HouseInfo WHERE HouseName = @HouseName AND AncestorID LIKE '%|' + CAST(COALESCE(@PrecinctID, 0) AS varchar(20)) + '|%'
    SELECT TOP 1 @CustomerID = ID FROM Wygl_Tenement_CustomerInfo WHERE CustomerName = @CustomerName
    SELECT TOP 1 @DevelopType = ParamValue FROM System_ParamValue WHERE ParamTypeID = 30353600 AND ParamValueName = @TypeName
    SELECT TOP 1 @PreSettingID = ID FROM Wygl_Charge_PrePaymentSetting WHERE PreSettingName = @SettingName
    SET @BatchID = CASE WHEN ISNUMERIC(@BatchName) = 1 THEN CAST(@BatchName AS bigint) ELSE 0 END
    IF @PrecinctID IS NULL SET @Err = '项目[' + COALESCE(@PrecinctName, '') + ']不存在'
    ELSE IF @HouseID IS NULL SET @Err = '房产[' + COALESCE(@HouseName, '') + ']不存在'
    ELSE IF @CustomerID IS NULL SET @Err = '客户[' + COALESCE(@CustomerName, '') + ']不存在'
    ELSE IF @DataFlag = '1000' AND @DevelopType IS NULL SET @Err = '赠送类型[' + COALESCE(@TypeName, '') + ']不存在'
    ELSE IF @DataFlag = '1000' AND @PreSettingID IS NULL SET @Err = '预交方案[' + COALESCE(@SettingName, '') + ']不存在'
    ELSE IF @DataFlag = '1000' AND COALESCE(@Should, 0) <= 0 SET @Err = '开发商赠送应付金额须大于0'
    ELSE IF @DataFlag = '1001' AND COALESCE(@Paid, 0) <= 0 SET @Err = '已付金额须大于0'
    ELSE IF @DataFlag = '1001' AND NOT EXISTS (SELECT 1 FROM Wygl_Charge_DevelpChargeDetail WHERE ID = @DevelopID AND ISNULL(IsCanceled, 0) = 0)
        SET @Err = '应付数据不存在'
    IF @Err <> ''
    BEGIN
        INSERT INTO 开发商赠送导入中间表_TaskDetail (TaskID, ImportID, IsSuccess, ErrorMsg, FileID, OpDate)
        VALUES (@BatchName, @ID, 0, '行' + CAST(@DoIndex AS varchar(10)) + '：' + @Err, @fileID, GETDATE())
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, OpDate)
        VALUES (@UserID, '9999', '行' + CAST(@DoIndex AS varchar(10)) + '：' + @Err, GETDATE())
        RETURN -1
    END
    IF @IsCheck <> '导入'
        RETURN 1
    BEGIN TRAN
    IF @DataFlag = '1001'
    BEGIN
        INSERT INTO Wygl_Charge_DevelpChargeDetail (DevelpChargeID, BatchID, ChargeBatchID, PrecinctID, HouseID, CustomerID, PreSettingID,
            DevelopType, ShouldCharge, ChargePaid, PreChargePaid, ShouldDevelopID, UserID, OperatorDate)
        SELECT DevelpChargeID, BatchID, ChargeBatchID, PrecinctID, HouseID, CustomerID, PreSettingID, DevelopType, 0, @Paid, 0, ID, @UserID, GETDATE()
        FROM Wygl_Charge_DevelpChargeDetail WHERE ID = @DevelopID
        SET @PaidDetailID = SCOPE_IDENTITY()
        INSERT INTO Wygl_Charge_DevelopPayment (DevelopChargeDetailID, BatchID, Amount, PaidDate, SquareTypeID, PayBankNo, SubjectName, UserID, CreateTime)
        VALUES (@PaidDetailID, @BatchID, @Paid, GETDATE(), @SquareTypeID, @PayBankNo, '开发商已付导入', @UserID, GETDATE())
    END
    ELSE
    BEGIN
        SELECT @DevelopChargeID = ID FROM Wygl_Charge_DevelpCharge WHERE BatchID = @BatchID AND PrecinctID = @PrecinctID
        IF @DevelopChargeID IS NULL
        BEGIN
            INSERT INTO Wygl_Charge_DevelpCharge (BatchID, PrecinctID, FileID, UserID, CreateDate)
            VALUES (@BatchID, @PrecinctID, @fileID, @UserID, GETDATE())
            SET @DevelopChargeID = SCOPE_IDENTITY()
        END
        INSERT INTO Wygl_Charge_DevelpChargeDetail (DevelpChargeID, BatchID, ChargeBatchID, PrecinctID, HouseID, CustomerID, PreSettingID,
            DevelopType, ShouldCharge, ChargePaid, PreChargePaid, Remark, UserID, OperatorDate)
        VALUES (@DevelopChargeID, @BatchID, @BatchID, @PrecinctID, @HouseID, @CustomerID, @PreSettingID, @DevelopType, @Should,
            0, 0, @Remark, @UserID, GETDATE())
    END
    INSERT INTO 开发商赠送导入中间表_TaskDetail (TaskID, ImportID, IsSuccess, ErrorMsg, FileID, OpDate) VALUES (@BatchName, @ID, 1, '', @fileID, GETDATE())
    COMMIT
    RETURN 1
END
GO

-- 导入后项目下的业主应收（按开发商赠送冲抵）：Wygl_Charge_CustomerChargeDetail 未缴部分
CREATE PROCEDURE Charge_Calc_BindChargeDetailList_Develop
    @PrecinctID varchar(500)
AS
BEGIN
    SET NOCOUNT ON
    SELECT c.ID, h.PrecinctID, c.HouseID, c.CustomerID, c.ChargeItemID, c.LackChargeSum AS ShouldPay, ISNULL(c.DelaySum, 0) AS DelayShouldPay,
        CONVERT(varchar(10), c.CalcStartDate, 120) AS CalcStartDate, CONVERT(varchar(10), c.CalcEndDate, 120) AS CalcEndDate,
        CASE WHEN h.ResKind = 9 THEN 1 ELSE 0 END AS IsCarInterface, ISNULL(c.IsCarPush, 0) AS IsCarPush,
        (SELECT TOP 1 a.AutoID FROM Wygl_Tenement_AutoRecord a WHERE a.ParkingSpaceID = c.HouseID AND a.IsUsing = 1 ORDER BY a.ID DESC) AS CarNum, h.HouseName AS HouseShortName
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    WHERE c.LackChargeSum > 0 AND (CAST(h.PrecinctID AS varchar(20)) = @PrecinctID OR h.AncestorID LIKE '%|' + @PrecinctID + '|%')
END
GO

-- 房间客户的开发商赠送（应付、已冲抵、适用的收费项目：预交方案的项目）
CREATE PROCEDURE Charge_DevelopWeChat
    @HouseID varchar(20) = '',
    @CustomerID varchar(20) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.HouseID, d.CustomerID, d.ShouldCharge, d.PreChargePaid, ISNULL(s.ChargeItemID, '') AS ChargeItemID
    FROM Wygl_Charge_DevelpChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Charge_PrePaymentSetting s ON s.ID = d.PreSettingID
    WHERE ISNULL(d.IsCanceled, 0) = 0 AND ISNULL(d.IsFrozen, 0) = 0
      AND (COALESCE(@HouseID, '') = '' OR CAST(d.HouseID AS varchar(20)) = @HouseID OR CAST(d.PrecinctID AS varchar(20)) = @HouseID)
      AND (COALESCE(@CustomerID, '') = '' OR CAST(d.CustomerID AS varchar(20)) = @CustomerID)
END
GO

-- 开发商费用核算（DevelopExpenseAccounting.CalcDate）：按项目与核算期把开发商赠送明细汇总成一行核算与每房间的明细。
-- 返回 0 成功，-100 该项目该期间已核算。DevelopExpenseAccountingCheck 以 @IsCheck=1 只预览明细（结果一为当前页，结果二为总条数）。
CREATE PROCEDURE Charge_CalcDevelopExpenseAccounting
    @BeginDate varchar(10),
    @EndDate varchar(10),
    @QueryUser varchar(10),
    @HouseID varchar(2000) = '',
    @IsCheck int = 0,
    @PageSize int = 100,
    @CurPage int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @b datetime, @e datetime, @CalcMonth varchar(30), @AccID bigint, @Precinct bigint, @List varchar(2002)
    SET @b = CASE WHEN ISDATE(@BeginDate) = 1 THEN CAST(@BeginDate AS datetime) ELSE CAST('1900-01-01' AS datetime) END
    SET @e = CASE WHEN ISDATE(@EndDate) = 1 THEN CAST(@EndDate AS datetime) ELSE CAST('2099-12-31' AS datetime) END
    SET @CalcMonth = CONVERT(varchar(7), @b, 120) + '~' + CONVERT(varchar(7), @e, 120)
    SET @List = ',' + REPLACE(COALESCE(@HouseID, ''), ' ', '') + ','

    SELECT d.PrecinctID, d.HouseID, d.CustomerID, SUM(CASE WHEN ISNULL(d.ShouldDevelopID, 0) = 0 THEN d.ShouldCharge ELSE 0 END) AS OldChargeSum, SUM(d.PreChargePaid) AS Discount,
        SUM(CASE WHEN ISNULL(d.ShouldDevelopID, 0) = 0 THEN d.ShouldCharge ELSE 0 END - d.PreChargePaid) AS restCharge, SUM(d.ChargePaid) AS HasPay
    INTO #Acc
    FROM Wygl_Charge_DevelpChargeDetail d
    WHERE ISNULL(d.IsCanceled, 0) = 0 AND d.OperatorDate >= @b AND d.OperatorDate < DATEADD(day, 1, @e)
      AND (@List = ',,' OR CHARINDEX(',' + CAST(d.PrecinctID AS varchar(20)) + ',', @List) > 0 OR CHARINDEX(',' + CAST(d.HouseID AS varchar(20)) + ',', @List) > 0)
    GROUP BY d.PrecinctID, d.HouseID, d.CustomerID

    IF @IsCheck = 1
    BEGIN
        SELECT p.HouseName AS PrecinctName, h.HouseName, c.CustomerName, @CalcMonth AS CalcMonth, a.OldChargeSum, a.Discount, a.restCharge,
            ROW_NUMBER() OVER (ORDER BY a.PrecinctID, a.HouseID) AS RowID
        INTO #AccList
        FROM #Acc a
        LEFT JOIN CRM_HouseInfo p ON p.ID = a.PrecinctID
        LEFT JOIN CRM_HouseInfo h ON h.ID = a.HouseID
        LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = a.CustomerID
        SELECT PrecinctName, HouseName, CustomerName, CalcMonth, OldChargeSum, Discount, restCharge
        FROM #AccList WHERE RowID BETWEEN @PageSize * @CurPage + 1 AND @PageSize * (@CurPage + 1) ORDER BY RowID
        SELECT COUNT(1) AS TotalCount FROM #AccList
        RETURN 0
    END

    IF EXISTS (SELECT 1 FROM Wygl_Charge_DevelopExpenseAccounting x
               WHERE x.BeginDate <= @e AND x.EndDate >= @b AND x.PrecinctID IN (SELECT PrecinctID FROM #Acc))
        RETURN -100
    BEGIN TRAN
    WHILE EXISTS (SELECT 1 FROM #Acc)
    BEGIN
        SELECT TOP 1 @Precinct = PrecinctID FROM #Acc ORDER BY PrecinctID
        INSERT INTO Wygl_Charge_DevelopExpenseAccounting (PrecinctID, BeginDate, EndDate, CalcMonth, DevelopShouldPay, DevelopHasPay, UserID, OperateDate)
        SELECT @Precinct, @b, @e, @CalcMonth, SUM(OldChargeSum), SUM(HasPay), CAST(@QueryUser AS bigint), GETDATE() FROM #Acc WHERE PrecinctID = @Precinct
        SET @AccID = SCOPE_IDENTITY()
        INSERT INTO Wygl_Charge_DevelopExpenseAccountingDetail (AccountingID, PrecinctID, HouseID, CustomerID, CalcMonth, OldChargeSum, Discount, restCharge)
        SELECT @AccID, PrecinctID, HouseID, CustomerID, @CalcMonth, OldChargeSum, Discount, restCharge FROM #Acc WHERE PrecinctID = @Precinct
        DELETE FROM #Acc WHERE PrecinctID = @Precinct
    END
    COMMIT
    RETURN 0
END
GO

-- 核算列表（DevelopExpenseAccounting）：核算期与项目、操作人过滤；结果一为当前页，结果二为总条数。导出以 @HouseIDs 传项目
CREATE PROCEDURE Charge_GetDevelopExpenseAccounting
    @BeginDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @UserArray varchar(8000) = '',
    @QueryUser varchar(10) = '',
    @PageSize int = 100,
    @CurPage int = 0,
    @HouseID varchar(2000) = '',
    @HouseIDs varchar(2000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List varchar(2002), @Users varchar(8002)
    SET @List = ',' + REPLACE(COALESCE(NULLIF(@HouseID, ''), @HouseIDs, ''), ' ', '') + ','
    SET @Users = ',' + REPLACE(COALESCE(@UserArray, ''), ' ', '') + ','
    SELECT a.ID, p.HouseName AS PrecinctName, a.CalcMonth, a.DevelopShouldPay, a.DevelopHasPay, u.UserName,
        CONVERT(varchar(19), a.OperateDate, 120) AS OperateDate, ROW_NUMBER() OVER (ORDER BY a.ID DESC) AS RowID
    INTO #AccList
    FROM Wygl_Charge_DevelopExpenseAccounting a
    LEFT JOIN CRM_HouseInfo p ON p.ID = a.PrecinctID
    LEFT JOIN System_Users u ON u.UserID = a.UserID
    WHERE (ISDATE(@BeginDate) = 0 OR a.EndDate >= CAST(@BeginDate AS datetime))
      AND (ISDATE(@EndDate) = 0 OR a.BeginDate <= CAST(@EndDate AS datetime))
      AND (@List = ',,' OR CHARINDEX(',' + CAST(a.PrecinctID AS varchar(20)) + ',', @List) > 0)
      AND (@Users = ',,' OR CHARINDEX(',' + CAST(a.UserID AS varchar(20)) + ',', @Users) > 0)
    SELECT ID, PrecinctName, CalcMonth, DevelopShouldPay, DevelopHasPay, UserName, OperateDate
    FROM #AccList WHERE RowID BETWEEN @PageSize * @CurPage + 1 AND @PageSize * (@CurPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #AccList
END
GO

-- 核算明细（DevelopExpenseAccountingDetail）：@sID 为核算ID
CREATE PROCEDURE Charge_GetDevelopExpenseAccountingDetail
    @sID varchar(10),
    @PageSize int = 100,
    @CurPage int = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT p.HouseName AS PrecinctName, h.HouseName, c.CustomerName, d.CalcMonth, d.OldChargeSum, d.Discount, d.restCharge,
        ROW_NUMBER() OVER (ORDER BY d.ID) AS RowID
    INTO #DetailList
    FROM Wygl_Charge_DevelopExpenseAccountingDetail d
    LEFT JOIN CRM_HouseInfo p ON p.ID = d.PrecinctID
    LEFT JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
    WHERE CAST(d.AccountingID AS varchar(20)) = @sID
    SELECT PrecinctName, HouseName, CustomerName, CalcMonth, OldChargeSum, Discount, restCharge
    FROM #DetailList WHERE RowID BETWEEN @PageSize * @CurPage + 1 AND @PageSize * (@CurPage + 1) ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #DetailList
END
GO
