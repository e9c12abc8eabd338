-- Charges: receivable adjustment / discount workflows (charge/ChargeCalc ShouldCharge*ForBPM*, GenerateFileForDiscount,
-- ChargePay/ChargeModifyFailList) and the UFIDA / NC voucher pages (FinancialInterface/UFIDA).
-- T-SQL, batches separated by GO.
--
-- 应收调整（Modify）与应收减免（Discount）：页面勾选应收明细后“合并”（SelectMerge / SelectAllMerge）成一批，批次号 DefGuid，
-- 明细写入 *InfoDetail；流程发起后 *Info 记流程 TaskID 与 DefGuid，流程主表（Wygl_BPM_ShouldChargeModify / Discount）记
-- TaskID、流程编号 Number、所在分区 DBID（System_ParamValue 90100585）、IsSubmitCheck（1 审批中，3 已批准）、IsCanceled。
-- @ItemInfo：选中项，每项 '应收明细ID∝调整(减免)金额'，项间以 '§' 分隔（与本模块条件串同样的分隔符）。

CREATE TABLE Wygl_BPM_ShouldChargeModifyInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    DefGuid varchar(50)
)
GO

CREATE TABLE Wygl_BPM_ShouldChargeDiscount (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    Number varchar(50),
    DBID bigint,
    IsCanceled int DEFAULT 0,
    IsSubmitCheck int DEFAULT 0,
    CheckDate datetime,
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_BPM_ShouldChargeDiscountInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    DefGuid varchar(50)
)
GO

-- 减免明细：DiscountType 减免类型（参数 30350016），Discount 减免金额，FrozenChargeSum 冻结金额
CREATE TABLE Wygl_BPM_ShouldChargeDiscountInfoDetail (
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
    DiscountType varchar(50),
    Discount money DEFAULT 0,
    FrozenChargeSum money DEFAULT 0,
    ModifyAmount money DEFAULT 0,
    AfterAmount money DEFAULT 0,
    RoundType int DEFAULT 0,
    IsEmpty int DEFAULT 0,
    ErrorMsg nvarchar(1000) DEFAULT '',
    UserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 可调整的应收（Charge_Calc_BindShouldForModify）：@HouseID 房产ID列表（含下级），@IsPaidArray '0' 未缴清 '1' 已缴清（逗号分隔，空为全部），
-- @IsExcludeDelay 1 不含滞纳金项目；第 @PageIndex 页（从 1 起）每页 @PageRows 行
CREATE PROCEDURE Charge_Calc_BindShouldForModify
    @HouseID varchar(8000) = '',
    @CustomerName varchar(80) = '',
    @ChargeItemID varchar(10) = '',
    @ChargeID varchar(10) = '',
    @BeginDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @IsPaidArray varchar(10) = '',
    @IsExcludeDelay int = 1,
    @PageIndex int = 1,
    @PageRows int = 2000,
    @UserID int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Houses varchar(8002), @Paid varchar(12)
    SET @Houses = ',' + REPLACE(COALESCE(@HouseID, ''), ' ', '') + ','
    SET @Paid = ',' + REPLACE(COALESCE(@IsPaidArray, ''), ' ', '') + ','
    SELECT d.ID, d.HouseID, d.CustomerID, d.ChargeItemID, d.ChargeID, h.HouseName, c.CustomerName, s.ChargeName,
        CONVERT(varchar(10), d.CalcStartDate, 120) + '~' + CONVERT(varchar(10), d.CalcEndDate, 120) AS CalcDate,
        d.Price, d.Amount, d.ShouldCharge AS ChargeSum, d.ActualChargeSum, d.LackChargeSum, d.DiscountSum AS Discount,
        '' AS DiscountType, CAST(0 AS money) AS FrozenChargeSum, CAST(0 AS money) AS ModifyAmount, d.ActualChargeSum AS AfterAmount,
        ISNULL(s.RoundType, 0) AS RoundType, '' AS ErrorMsg,
        ROW_NUMBER() OVER (ORDER BY h.HouseName, d.CalcStartDate, d.ID) AS RowID
    INTO #Should
    FROM Wygl_Charge_CustomerChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = d.CustomerID
    LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = d.ChargeID
    WHERE (@Houses = ',,' OR CHARINDEX(',' + CAST(h.ID AS varchar(20)) + ',', @Houses) > 0
           OR EXISTS (SELECT 1 FROM CRM_HouseInfo p WHERE CHARINDEX(',' + CAST(p.ID AS varchar(20)) + ',', @Houses) > 0
                      AND h.AncestorID LIKE '%|' + CAST(p.ID AS varchar(20)) + '|%'))
      AND (COALESCE(@CustomerName, '') = '' OR c.CustomerName LIKE '%' + @CustomerName + '%')
      AND (ISNUMERIC(@ChargeItemID) = 0 OR d.ChargeItemID = CAST(@ChargeItemID AS bigint))
      AND (ISNUMERIC(@ChargeID) = 0 OR d.ChargeID = CAST(@ChargeID AS bigint))
      AND (ISDATE(@BeginDate) = 0 OR d.CalcEndDate >= CAST(@BeginDate AS datetime))
      AND (ISDATE(@EndDate) = 0 OR d.CalcStartDate <= CAST(@EndDate AS datetime))
      AND (@Paid = ',,' OR (CHARINDEX(',0,', @Paid) > 0 AND d.LackChargeSum > 0) OR (CHARINDEX(',1,', @Paid) > 0 AND d.LackChargeSum <= 0))
      AND NOT (@IsExcludeDelay = 1 AND d.ChargeItemID IN (SELECT ID FROM Wygl_Charge_ChargeItem WHERE ChargeItemName LIKE '%滞纳金%'))
    SELECT ID, HouseID, CustomerID, ChargeItemID, ChargeID, HouseName, CustomerName, ChargeName, CalcDate, Price, Amount, ChargeSum,
        ActualChargeSum, LackChargeSum, Discount, DiscountType, FrozenChargeSum, ModifyAmount, AfterAmount, RoundType, ErrorMsg
    FROM #Should WHERE RowID BETWEEN (@PageIndex - 1) * @PageRows + 1 AND @PageIndex * @PageRows ORDER BY RowID
END
GO

-- 调整：把选中项合并成批次 @DefGuid（明细写入 Wygl_BPM_ShouldChargeModifyInfoDetail），返回该批次明细；
-- 调整后金额 = 调整前 - 调整金额，调整金额大于调整前的项不合并
CREATE PROCEDURE Charge_ShouldChargeModify_SelectMerge
    @ItemInfo varchar(8000),
    @DefGuid varchar(50),
    @UserID int = 0,
    @IsEmpty int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List varchar(8000), @Item varchar(200), @p int, @q int, @DetailID bigint, @Amount money
    SET @List = COALESCE(@ItemInfo, '') + '§'
    WHILE LEN(@List) > 0
    BEGIN
        SET @p = CHARINDEX('§', @List)
        SET @Item = LEFT(@List, @p - 1)
        SET @List = SUBSTRING(@List, @p + 1, 8000)
        SET @q = CHARINDEX('∝', @Item + '∝')
        IF ISNUMERIC(LEFT(@Item, @q - 1)) = 1
        BEGIN
            SET @DetailID = CAST(LEFT(@Item, @q - 1) AS bigint)
            SET @Amount = CASE WHEN ISNUMERIC(SUBSTRING(@Item, @q + 1, 50)) = 1 THEN CAST(SUBSTRING(@Item, @q + 1, 50) AS money) ELSE 0 END
            DELETE FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE DefGuid = @DefGuid AND ChargeDetailID = @DetailID
            INSERT INTO Wygl_BPM_ShouldChargeModifyInfoDetail (DefGuid, ChargeDetailID, HouseID, HouseName, CustomerID, ChargeItemID, ChargeID,
                CalcStartDate, CalcEndDate, Price, Amount, ChargeSum, BeforeAmount, LackChargeSum, ModifyAmount, AfterAmount, RoundType, IsEmpty,
                ErrorMsg, UserID, CreateTime)
            SELECT @DefGuid, d.ID, d.HouseID, h.HouseName, d.CustomerID, d.ChargeItemID, d.ChargeID, d.CalcStartDate, d.CalcEndDate, d.Price,
                d.Amount, d.ShouldCharge, d.ActualChargeSum, d.LackChargeSum, @Amount, d.ActualChargeSum - @Amount, ISNULL(s.RoundType, 0),
                @IsEmpty, '', @UserID, GETDATE()
            FROM Wygl_Charge_CustomerChargeDetail d
            INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
            LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = d.ChargeID
            WHERE d.ID = @DetailID AND @Amount <= d.ActualChargeSum
        END
    END
    SELECT a.ID, a.ChargeDetailID, a.HouseName, a.CustomerID, b.CustomerName, a.ChargeItemID, c.ChargeName,
        CONVERT(varchar(10), a.CalcStartDate, 120) + '~' + CONVERT(varchar(10), a.CalcEndDate, 120) AS CalcDate,
        a.Price, a.Amount, a.BeforeAmount AS ActualChargeSum, a.LackChargeSum, a.ModifyAmount, a.AfterAmount, a.RoundType
    FROM Wygl_BPM_ShouldChargeModifyInfoDetail a
    LEFT JOIN Wygl_Tenement_CustomerInfo b ON b.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_ChargeStandard c ON c.ID = a.ChargeID
    WHERE a.DefGuid = @DefGuid ORDER BY a.ID
END
GO

-- 调整（全部）：@ItemInfo 为应收明细ID（逗号分隔）；@DiscountCalcType '1' 每项调整固定金额 @NewSubCharge，'2' 调整为原额的 @NewSubCharge %
CREATE PROCEDURE Charge_ShouldChargeModify_SelectAllMerge
    @ItemInfo varchar(8000),
    @DiscountCalcType varchar(50) = '1',
    @NewSubCharge varchar(50) = '0',
    @DefGuid varchar(50),
    @UserID int = 0,
    @IsEmpty int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Value money, @List varchar(8002)
    SET @Value = CASE WHEN ISNUMERIC(@NewSubCharge) = 1 THEN CAST(@NewSubCharge AS money) ELSE 0 END
    SET @List = ',' + REPLACE(COALESCE(@ItemInfo, ''), ' ', '') + ','
    DELETE FROM Wygl_BPM_ShouldChargeModifyInfoDetail WHERE DefGuid = @DefGuid
    INSERT INTO Wygl_BPM_ShouldChargeModifyInfoDetail (DefGuid, ChargeDetailID, HouseID, HouseName, CustomerID, ChargeItemID, ChargeID,
        CalcStartDate, CalcEndDate, Price, Amount, ChargeSum, BeforeAmount, LackChargeSum, ModifyAmount, AfterAmount, RoundType, IsEmpty,
        ErrorMsg, UserID, CreateTime)
    SELECT @DefGuid, d.ID, d.HouseID, h.HouseName, d.CustomerID, d.ChargeItemID, d.ChargeID, d.CalcStartDate, d.CalcEndDate, d.Price,
        d.Amount, d.ShouldCharge, d.ActualChargeSum, d.LackChargeSum,
        CASE WHEN @DiscountCalcType = '2' THEN ROUND(d.ActualChargeSum * (100 - @Value) / 100, 2) ELSE @Value END,
        CASE WHEN @DiscountCalcType = '2' THEN ROUND(d.ActualChargeSum * @Value / 100, 2) ELSE d.ActualChargeSum - @Value END,
        ISNULL(s.RoundType, 0), @IsEmpty, '', @UserID, GETDATE()
    FROM Wygl_Charge_CustomerChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = d.ChargeID
    WHERE CHARINDEX(',' + CAST(d.ID AS varchar(20)) + ',', @List) > 0
      AND (@DiscountCalcType = '2' OR @Value <= d.ActualChargeSum)
    SELECT a.ID, a.ChargeDetailID, a.HouseName, a.CustomerID, b.CustomerName, a.ChargeItemID, c.ChargeName,
        CONVERT(varchar(10), a.CalcStartDate, 120) + '~' + CONVERT(varchar(10), a.CalcEndDate, 120) AS CalcDate,
        a.Price, a.Amount, a.BeforeAmount AS ActualChargeSum, a.LackChargeSum, a.ModifyAmount, a.AfterAmount, a.RoundType
    FROM Wygl_BPM_ShouldChargeModifyInfoDetail a
    LEFT JOIN Wygl_Tenement_CustomerInfo b ON b.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_ChargeStandard c ON c.ID = a.ChargeID
    WHERE a.DefGuid = @DefGuid ORDER BY a.ID
END
GO

-- 减免：把选中项合并成批次 @DefGuid（Wygl_BPM_ShouldChargeDiscountInfoDetail），减免金额不大于未缴金额，返回该批次明细
CREATE PROCEDURE Charge_ShouldChargeDiscount_SelectMerge
    @ItemInfo varchar(8000),
    @DefGuid varchar(50),
    @UserID int = 0,
    @IsEmpty int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List varchar(8000), @Item varchar(200), @p int, @q int, @DetailID bigint, @Amount money
    SET @List = COALESCE(@ItemInfo, '') + '§'
    WHILE LEN(@List) > 0
    BEGIN
        SET @p = CHARINDEX('§', @List)
        SET @Item = LEFT(@List, @p - 1)
        SET @List = SUBSTRING(@List, @p + 1, 8000)
        SET @q = CHARINDEX('∝', @Item + '∝')
        IF ISNUMERIC(LEFT(@Item, @q - 1)) = 1
        BEGIN
            SET @DetailID = CAST(LEFT(@Item, @q - 1) AS bigint)
            SET @Amount = CASE WHEN ISNUMERIC(SUBSTRING(@Item, @q + 1, 50)) = 1 THEN CAST(SUBSTRING(@Item, @q + 1, 50) AS money) ELSE 0 END
            DELETE FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE DefGuid = @DefGuid AND ChargeDetailID = @DetailID
            INSERT INTO Wygl_BPM_ShouldChargeDiscountInfoDetail (DefGuid, ChargeDetailID, HouseID, HouseName, CustomerID, ChargeItemID, ChargeID,
                CalcStartDate, CalcEndDate, Price, Amount, ChargeSum, BeforeAmount, LackChargeSum, Discount, ModifyAmount, AfterAmount, RoundType,
                IsEmpty, ErrorMsg, UserID, CreateTime)
            SELECT @DefGuid, d.ID, d.HouseID, h.HouseName, d.CustomerID, d.ChargeItemID, d.ChargeID, d.CalcStartDate, d.CalcEndDate, d.Price,
                d.Amount, d.ShouldCharge, d.ActualChargeSum, d.LackChargeSum, @Amount, @Amount, d.LackChargeSum - @Amount, ISNULL(s.RoundType, 0),
                @IsEmpty, '', @UserID, GETDATE()
            FROM Wygl_Charge_CustomerChargeDetail d
            INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
            LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = d.ChargeID
            WHERE d.ID = @DetailID AND @Amount <= d.LackChargeSum
        END
    END
    SELECT a.ID, a.ChargeDetailID, a.HouseName, a.CustomerID, b.CustomerName, a.ChargeItemID, c.ChargeName,
        CONVERT(varchar(10), a.CalcStartDate, 120) + '~' + CONVERT(varchar(10), a.CalcEndDate, 120) AS CalcDate,
        a.Price, a.Amount, a.ChargeSum, a.BeforeAmount AS ActualChargeSum, a.LackChargeSum, a.Discount, a.DiscountType, a.FrozenChargeSum,
        a.ModifyAmount, a.AfterAmount, a.RoundType
    FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a
    LEFT JOIN Wygl_Tenement_CustomerInfo b ON b.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_ChargeStandard c ON c.ID = a.ChargeID
    WHERE a.DefGuid = @DefGuid ORDER BY a.ID
END
GO

-- 减免（重新合并到已有批次）
CREATE PROCEDURE Charge_ShouldChargeDiscount_EditSelectMerge
    @ItemInfo varchar(8000),
    @DefGuid varchar(50),
    @UserID int = 0
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE DefGuid = @DefGuid
    EXEC Charge_ShouldChargeDiscount_SelectMerge @ItemInfo = @ItemInfo, @DefGuid = @DefGuid, @UserID = @UserID, @IsEmpty = 0
END
GO

-- 减免（全部）：@ItemInfo 应收明细ID（逗号分隔）；@DiscountCalcType '1' 每项减免固定金额，'2' 按未缴金额的 @NewSubCharge % 减免
CREATE PROCEDURE Charge_ShouldChargeDiscount_SelectAllMerge
    @ItemInfo varchar(8000),
    @DiscountType varchar(50) = '',
    @DiscountCalcType varchar(50) = '1',
    @NewSubCharge varchar(50) = '0',
    @DefGuid varchar(50),
    @UserID int = 0,
    @IsEmpty int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Value money, @List varchar(8002)
    SET @Value = CASE WHEN ISNUMERIC(@NewSubCharge) = 1 THEN CAST(@NewSubCharge AS money) ELSE 0 END
    SET @List = ',' + REPLACE(COALESCE(@ItemInfo, ''), ' ', '') + ','
    DELETE FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE DefGuid = @DefGuid
    INSERT INTO Wygl_BPM_ShouldChargeDiscountInfoDetail (DefGuid, ChargeDetailID, HouseID, HouseName, CustomerID, ChargeItemID, ChargeID,
        CalcStartDate, CalcEndDate, Price, Amount, ChargeSum, BeforeAmount, LackChargeSum, DiscountType, Discount, ModifyAmount, AfterAmount,
        RoundType, IsEmpty, ErrorMsg, UserID, CreateTime)
    SELECT @DefGuid, d.ID, d.HouseID, h.HouseName, d.CustomerID, d.ChargeItemID, d.ChargeID, d.CalcStartDate, d.CalcEndDate, d.Price,
        d.Amount, d.ShouldCharge, d.ActualChargeSum, d.LackChargeSum, @DiscountType,
        CASE WHEN @DiscountCalcType = '2' THEN ROUND(d.LackChargeSum * @Value / 100, 2) ELSE @Value END,
        CASE WHEN @DiscountCalcType = '2' THEN ROUND(d.LackChargeSum * @Value / 100, 2) ELSE @Value END,
        d.LackChargeSum - CASE WHEN @DiscountCalcType = '2' THEN ROUND(d.LackChargeSum * @Value / 100, 2) ELSE @Value END,
        ISNULL(s.RoundType, 0), @IsEmpty, '', @UserID, GETDATE()
    FROM Wygl_Charge_CustomerChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = d.ChargeID
    WHERE CHARINDEX(',' + CAST(d.ID AS varchar(20)) + ',', @List) > 0
      AND (@DiscountCalcType = '2' OR @Value <= d.LackChargeSum)
    SELECT a.ID, a.ChargeDetailID, a.HouseName, a.CustomerID, b.CustomerName, a.ChargeItemID, c.ChargeName,
        CONVERT(varchar(10), a.CalcStartDate, 120) + '~' + CONVERT(varchar(10), a.CalcEndDate, 120) AS CalcDate,
        a.Price, a.Amount, a.ChargeSum, a.BeforeAmount AS ActualChargeSum, a.LackChargeSum, a.Discount, a.DiscountType, a.FrozenChargeSum,
        a.ModifyAmount, a.AfterAmount, a.RoundType
    FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a
    LEFT JOIN Wygl_Tenement_CustomerInfo b ON b.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_ChargeStandard c ON c.ID = a.ChargeID
    WHERE a.DefGuid = @DefGuid ORDER BY a.ID
END
GO

-- 减免流程批准后入账一条减免明细（@InfoID 为 Wygl_BPM_ShouldChargeDiscountInfoDetail.ID）：应收明细的减免与欠费随之变动，
-- 明细 ErrorMsg 记 '成功'。返回 1 成功，-1 失败（ErrorMsg 记原因）
CREATE PROCEDURE Wygl_ShouldChargeModify_BPM_BatchDiscount_2
    @InfoID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @DetailID bigint, @Discount money, @Lack money
    SELECT @DetailID = ChargeDetailID, @Discount = Discount FROM Wygl_BPM_ShouldChargeDiscountInfoDetail WHERE ID = @InfoID
    SELECT @Lack = LackChargeSum FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @DetailID
    IF @Lack IS NULL OR @Discount > @Lack
    BEGIN
        UPDATE Wygl_BPM_ShouldChargeDiscountInfoDetail SET ErrorMsg = '减免金额大于欠费金额' WHERE ID = @InfoID
        RETURN -1
    END
    UPDATE Wygl_Charge_CustomerChargeDetail SET DiscountSum = DiscountSum + @Discount, ActualChargeSum = ActualChargeSum - @Discount,
        LackChargeSum = LackChargeSum - @Discount WHERE ID = @DetailID
    UPDATE Wygl_BPM_ShouldChargeDiscountInfoDetail SET ErrorMsg = '成功' WHERE ID = @InfoID
    RETURN 1
END
GO

-- 用友 / NC 凭证：批次（VoucherType 凭证类型，VoucherTitle 凭证字，IsExport 已导出）与明细（每条应收或实收一行）
CREATE TABLE Wygl_Charge_UFIDA_VoucherBatch (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    VoucherType varchar(100),
    VoucherTitle nvarchar(50),
    VoucherDate datetime,
    CompanyName nvarchar(200),
    Remark nvarchar(500),
    IsExport int DEFAULT 0,
    ExportUserID bigint,
    ExportDate datetime,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_UFIDA_VoucherDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    VoucherBatchID bigint,
    ChargeDetailID bigint,
    HouseID bigint,
    CustomerID bigint,
    ChargeItemID bigint,
    CalcStartDate datetime,
    CalcEndDate datetime,
    ShouldChargeDate datetime,
    PaidDate datetime,
    VoucherPaid money DEFAULT 0,
    DebitCredit int DEFAULT 0,
    SubjectCode varchar(50),
    SubjectName nvarchar(200),
    VoucherTitle nvarchar(50),
    VoucherClassification nvarchar(100),
    Summary nvarchar(500)
)
GO

-- 凭证明细列表（FinancialVoucherDetailList）：@VoucherBatchID 为 0 时不限批次；@IsHasVoucher 1 只列已生成凭证的，2 只列未生成的，
-- 0 全部；日期为空不限；第 @PageIndex 页（从 1 起）。结果一为当前页，结果二为总条数
CREATE PROCEDURE Charge_UFIDA_ViewDetail
    @VoucherBatchID int = 0,
    @HouseID varchar(8000) = '',
    @PaidBeginDate varchar(10) = '',
    @PaidEndDate varchar(10) = '',
    @CalcStartDate varchar(10) = '',
    @CalcEndDate varchar(10) = '',
    @txtShouldDate varchar(10) = '',
    @txtShouldEndDate varchar(10) = '',
    @VoucherType varchar(100) = '',
    @IsHasVoucher int = 0,
    @PageSize int = 20,
    @PageIndex int = 1
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Houses varchar(8002)
    SET @Houses = ',' + REPLACE(COALESCE(@HouseID, ''), ' ', '') + ','
    SELECT v.ID, h.HouseName, c.CustomerName, CONVERT(varchar(10), v.CalcStartDate, 120) AS CalcStartDate,
        CONVERT(varchar(10), v.CalcEndDate, 120) AS CalcEndDate, i.ChargeItemName, v.VoucherPaid, v.SubjectName,
        COALESCE(v.VoucherTitle, b.VoucherTitle) AS VoucherTitle, v.VoucherClassification,
        ROW_NUMBER() OVER (ORDER BY v.VoucherBatchID, v.ID) AS RowID
    INTO #Voucher
    FROM Wygl_Charge_UFIDA_VoucherDetail v
    LEFT JOIN Wygl_Charge_UFIDA_VoucherBatch b ON b.ID = v.VoucherBatchID
    LEFT JOIN CRM_HouseInfo h ON h.ID = v.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = v.CustomerID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = v.ChargeItemID
    WHERE (COALESCE(@VoucherBatchID, 0) = 0 OR v.VoucherBatchID = @VoucherBatchID)
      AND (@Houses = ',,' OR CHARINDEX(',' + CAST(v.HouseID AS varchar(20)) + ',', @Houses) > 0
           OR CHARINDEX(',' + CAST(h.PrecinctID AS varchar(20)) + ',', @Houses) > 0)
      AND (ISDATE(@PaidBeginDate) = 0 OR v.PaidDate >= CAST(@PaidBeginDate AS datetime))
      AND (ISDATE(@PaidEndDate) = 0 OR v.PaidDate < DATEADD(day, 1, CAST(@PaidEndDate AS datetime)))
      AND (ISDATE(@CalcStartDate) = 0 OR v.CalcEndDate >= CAST(@CalcStartDate AS datetime))
      AND (ISDATE(@CalcEndDate) = 0 OR v.CalcStartDate <= CAST(@CalcEndDate AS datetime))
      AND (ISDATE(@txtShouldDate) = 0 OR v.ShouldChargeDate >= CAST(@txtShouldDate AS datetime))
      AND (ISDATE(@txtShouldEndDate) = 0 OR v.ShouldChargeDate < DATEADD(day, 1, CAST(@txtShouldEndDate AS datetime)))
      AND (COALESCE(@VoucherType, '') = '' OR b.VoucherType = @VoucherType)
      AND (COALESCE(@IsHasVoucher, 0) = 0 OR (@IsHasVoucher = 1 AND b.ID IS NOT NULL) OR (@IsHasVoucher = 2 AND b.ID IS NULL))
    SELECT HouseName, CustomerName, CalcStartDate, CalcEndDate, ChargeItemName, VoucherPaid, SubjectName, VoucherTitle, VoucherClassification
    FROM #Voucher WHERE RowID BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize ORDER BY RowID
    SELECT COUNT(1) AS TotalCount FROM #Voucher
END
GO

-- 凭证导出（FinancialtoExcel）：结果一为凭证抬头，结果二为凭证日期与制单人，结果三为分录（科目合计），并记批次已导出
CREATE PROCEDURE Charge_UFIDA_VoucherExport
    @VouchBatchID bigint,
    @UserID varchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(b.CompanyName, p.HouseName, '') AS 公司, COALESCE(b.VoucherTitle, '') AS 凭证字, COALESCE(b.VoucherType, '') AS 凭证类型,
        CAST(b.ID AS varchar(20)) AS 批次号
    FROM Wygl_Charge_UFIDA_VoucherBatch b
    LEFT JOIN CRM_HouseInfo p ON p.ID = b.PrecinctID
    WHERE b.ID = @VouchBatchID
    SELECT CONVERT(varchar(10), COALESCE(b.VoucherDate, GETDATE()), 120) AS 凭证日期, u.UserName AS 制单人,
        CAST((SELECT COUNT(1) FROM Wygl_Charge_UFIDA_VoucherDetail v WHERE v.VoucherBatchID = b.ID) AS varchar(20)) AS 明细条数
    FROM Wygl_Charge_UFIDA_VoucherBatch b
    LEFT JOIN System_Users u ON CAST(u.UserID AS varchar(20)) = @UserID
    WHERE b.ID = @VouchBatchID
    SELECT v.SubjectCode AS 科目编码, MAX(v.SubjectName) AS 科目名称, MAX(COALESCE(v.Summary, i.ChargeItemName)) AS 摘要,
        SUM(CASE WHEN v.DebitCredit = 0 THEN v.VoucherPaid ELSE 0 END) AS 借方金额,
        SUM(CASE WHEN v.DebitCredit = 1 THEN v.VoucherPaid ELSE 0 END) AS 贷方金额
    FROM Wygl_Charge_UFIDA_VoucherDetail v
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = v.ChargeItemID
    WHERE v.VoucherBatchID = @VouchBatchID
    GROUP BY v.SubjectCode, v.DebitCredit
    ORDER BY v.DebitCredit, v.SubjectCode
    UPDATE Wygl_Charge_UFIDA_VoucherBatch SET IsExport = 1, ExportUserID = CASE WHEN ISNUMERIC(@UserID) = 1 THEN CAST(@UserID AS bigint) ELSE NULL END,
        ExportDate = GETDATE()
    WHERE ID = @VouchBatchID
END
GO

-- 房间状态名（ShouldChargeRoomDiscountForBPM 的列表）：房间状态参数 90100635 的名称
CREATE FUNCTION Get_RoomStatusName(@RoomStatus varchar(10))
RETURNS nvarchar(100)
AS
BEGIN
    DECLARE @Name nvarchar(100)
    SELECT TOP 1 @Name = ParamValueName FROM System_ParamValue WHERE ParamTypeID = 90100635 AND ParamValue = CAST(@RoomStatus AS nvarchar(50))
    RETURN ISNULL(@Name, '')
END
GO
