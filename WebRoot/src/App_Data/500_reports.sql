-- Property reports (PropertyManagement/Report): the procedures each report page runs and the tables they read
-- besides the shared ones (050). Every report sums the rows entered for it: houses (CRM_HouseInfo), customers, charge
-- details (Wygl_Charge_CustomerChargeDetail: ChargeSum 应收, DiscountSum 减免, ChargePaid 实收 on PaidDate), pre-payments.
-- Lists passed as text (houses, charge items, kinds) are comma separated; an empty list or date does not filter.

-- 部门的财务公司（CompanyName 页、凭证报表）
ALTER TABLE System_Department ADD CW_CompanyCode varchar(50)
GO
ALTER TABLE System_Department ADD CW_CompanyName varchar(200)
GO
ALTER TABLE System_Department ADD CW_CompanyCode2 varchar(50)
GO
ALTER TABLE System_Department ADD CW_CompanyName2 varchar(200)
GO

-- 应收变动记录（ModifyType 1 调整 2 减免；Source 应收来源）
CREATE TABLE Wygl_Charge_ChargeModifyLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeDetailID bigint,
    ModifyType int,
    OccurBalance money DEFAULT 0,
    Source nvarchar(50),
    Remark nvarchar(500),
    OperatorUserID bigint,
    OperatorDate datetime DEFAULT getdate(),
    OldCustomerName nvarchar(200),
    NewCustomerName nvarchar(200)
)
GO

-- 财务凭证接口（主表：凭证批次；NcState 0 待推送 1 待提取 2 审批通过 3 已退单）
CREATE TABLE Wygl_Charge_CW_Interface_Main (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    VoucherBatchGuid varchar(50),
    VoucherNo varchar(50),
    VoucherType varchar(20),
    PrecinctID bigint,
    CompanyCode varchar(50),
    SquareType varchar(20),
    VoucherDate datetime,
    NcState int DEFAULT 0,
    ReturnDate datetime,
    ReturnUserName nvarchar(100),
    ReturnReason nvarchar(500),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_CW_Interface_Detail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    VoucherBatchGuid varchar(50),
    ChargeItemID bigint,
    Amount money DEFAULT 0,
    Remark nvarchar(500)
)
GO

-- 收据（电子收据流程：SerialNum 收据号，IsShare 共享，State 状态）
CREATE TABLE Wygl_Charge_Receipt (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SerialNum varchar(100),
    PrecinctID bigint,
    HouseID bigint,
    CustomerID bigint,
    Amount money DEFAULT 0,
    ReceiptDate datetime DEFAULT getdate(),
    IsShare bigint DEFAULT 0,
    State varchar(20),
    ProcessName nvarchar(100)
)
GO

-- 户籍/常住人口（家庭成员，IsCz 1 常住）
CREATE TABLE Wygl_Tenement_ResidentMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CustomerID bigint,
    MemberName nvarchar(100),
    Relation nvarchar(50),
    MobilePhone varchar(200),
    IsCz int DEFAULT 1,
    CreateDate datetime DEFAULT getdate(),
    Remark nvarchar(500)
)
GO

-- 房屋过户记录
CREATE TABLE Wygl_Tenement_Transfor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    OldCustomerID bigint,
    NewCustomerID bigint,
    TransforDate datetime,
    Remark nvarchar(500)
)
GO

-- 欠费催缴台账：按房屋、客户、收费项目的应收、已收（截至 @PaidEndDate）与欠费
CREATE PROCEDURE Charge_Calc_ArrearageCallAccount
    @ChargeItemID varchar(8000) = '',
    @StartDate varchar(20) = '',
    @EndDate varchar(20) = '',
    @UserID int = 0,
    @BeginChargeDate varchar(20) = '',
    @EndChargeDate varchar(20) = '',
    @PaidEndDate varchar(20) = '',
    @HouseArray varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @StartDate), '') = '' SET @StartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @BeginChargeDate), '') = '' SET @BeginChargeDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndChargeDate), '') = '' SET @EndChargeDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @PaidEndDate), '') = '' SET @PaidEndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], h.HouseName AS [房产], cu.CustomerName AS [客户], i.ChargeItemName AS [收费项目],
           SUM(c.ChargeSum) AS [应收金额], SUM(c.DiscountSum) AS [减免金额],
           SUM(CASE WHEN ISNULL(c.PaidDate, c.CreateDate) < DATEADD(day, 1, CONVERT(datetime, @PaidEndDate)) THEN c.ChargePaid ELSE 0 END) AS [已收金额],
           SUM(c.ChargeSum - c.DiscountSum - CASE WHEN ISNULL(c.PaidDate, c.CreateDate) < DATEADD(day, 1, CONVERT(datetime, @PaidEndDate)) THEN c.ChargePaid ELSE 0 END) AS [欠费金额]
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
    WHERE c.ShouldChargeDate >= CONVERT(datetime, @StartDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND c.CalcStartDate >= CONVERT(datetime, @BeginChargeDate) AND c.CalcEndDate < DATEADD(day, 1, CONVERT(datetime, @EndChargeDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    GROUP BY p.HouseName, h.HouseName, cu.CustomerName, i.ChargeItemName
    HAVING SUM(c.ChargeSum - c.DiscountSum - CASE WHEN ISNULL(c.PaidDate, c.CreateDate) < DATEADD(day, 1, CONVERT(datetime, @PaidEndDate)) THEN c.ChargePaid ELSE 0 END) > 0
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 欠费户数统计：按项目（@GroupType 1 按收费项目再分）统计欠费户数与欠费金额；@HouseKind 房间用途
CREATE PROCEDURE Charge_Calc_ChargeArrearsHouseHoldsReport
    @UserID int = 0,
    @GroupType int = 0,
    @GroupRelation int = 0,
    @HouseKind varchar(8000) = '',
    @HouseID varchar(8000) = '',
    @ChargeItems varchar(8000) = '',
    @ShouldChargeStartDate varchar(20) = '',
    @ShouldChargeEndDate varchar(20) = '',
    @PaidEndDate varchar(20) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseKind), '') = '' SET @HouseKind = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @ChargeItems), '') = '' SET @ChargeItems = ''
    IF ISNULL(CONVERT(varchar(8000), @ShouldChargeStartDate), '') = '' SET @ShouldChargeStartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @ShouldChargeEndDate), '') = '' SET @ShouldChargeEndDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @PaidEndDate), '') = '' SET @PaidEndDate = '9999-12-31'
    SELECT p.HouseName AS [项目],
           CASE WHEN @GroupType = 1 THEN i.ChargeItemName ELSE '全部' END AS [收费项目],
           COUNT(DISTINCT c.HouseID) AS [欠费户数],
           SUM(c.ChargeSum - c.DiscountSum - CASE WHEN ISNULL(c.PaidDate, c.CreateDate) < DATEADD(day, 1, CONVERT(datetime, @PaidEndDate)) THEN c.ChargePaid ELSE 0 END) AS [欠费金额]
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
    WHERE c.ShouldChargeDate >= CONVERT(datetime, @ShouldChargeStartDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @ShouldChargeEndDate))
      AND c.ChargeSum - c.DiscountSum - CASE WHEN ISNULL(c.PaidDate, c.CreateDate) < DATEADD(day, 1, CONVERT(datetime, @PaidEndDate)) THEN c.ChargePaid ELSE 0 END > 0
      AND (@ChargeItems = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItems + ',') > 0)
      AND (@HouseKind = '' OR CHARINDEX(',' + ISNULL(h.HouseKind, '') + ',', ',' + @HouseKind + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY p.HouseName, CASE WHEN @GroupType = 1 THEN i.ChargeItemName ELSE '全部' END
    ORDER BY p.HouseName
    RETURN 100
END
GO

-- 开发商赠送情况统计（Wygl_Charge_DevelpChargeDetail，截至 @EndDate 的赠送应收、已付、未付、已冲抵）：
-- @Type 0 按项目、房屋、客户、预交方案、赠送类型（参数 30353600）；1 按地区（项目所属部门）、项目、预交方案、赠送类型；
-- @AreaIds 地区（部门）、@HouseID 项目或房屋，均为逗号分隔
CREATE PROCEDURE Charge_Develop_Report
    @EndDate varchar(20) = '',
    @PreSettingIDs varchar(500) = '',
    @GiveType varchar(500) = '',
    @CustomerName varchar(500) = '',
    @Type int = 0,
    @AreaIds varchar(500) = '',
    @UserID int = 0,
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-30'
    IF ISNULL(CONVERT(varchar(8000), @PreSettingIDs), '') = '' SET @PreSettingIDs = ''
    IF ISNULL(CONVERT(varchar(8000), @GiveType), '') = '' SET @GiveType = ''
    IF ISNULL(CONVERT(varchar(8000), @CustomerName), '') = '' SET @CustomerName = ''
    IF ISNULL(CONVERT(varchar(8000), @AreaIds), '') = '' SET @AreaIds = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    SELECT ISNULL(dp.DepartmentName, '') AS DepartmentName, ISNULL(p.HouseName, '') AS PrecinctName,
           CASE WHEN @Type = 0 THEN ISNULL(h.HouseName, '') ELSE '' END AS HouseName,
           CASE WHEN @Type = 0 THEN ISNULL(cu.CustomerName, '') ELSE '' END AS CustomerName,
           ISNULL(s.PreSettingName, '') AS PreSettingName, ISNULL(pv.ParamValueName, ISNULL(d.DevelopType, '')) AS GiveTypeName,
           d.ShouldCharge, d.ChargePaid, d.PreChargePaid
    INTO #d
    FROM Wygl_Charge_DevelpChargeDetail d
    INNER JOIN CRM_HouseInfo h ON h.ID = d.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = d.PrecinctID
    LEFT JOIN System_Department dp ON CONVERT(varchar(50), dp.ID) = p.DepartmentID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = d.CustomerID
    LEFT JOIN Wygl_Charge_PrePaymentSetting s ON s.ID = d.PreSettingID
    LEFT JOIN System_ParamValue pv ON pv.ParamTypeID = 30353600 AND pv.ParamValue = d.DevelopType
    WHERE ISNULL(d.IsCanceled, 0) = 0 AND d.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND (@PreSettingIDs = '' OR CHARINDEX(',' + CONVERT(varchar(20), d.PreSettingID) + ',', ',' + @PreSettingIDs + ',') > 0)
      AND (@GiveType = '' OR CHARINDEX(',' + ISNULL(d.DevelopType, '') + ',', ',' + @GiveType + ',') > 0)
      AND (@CustomerName = '' OR cu.CustomerName LIKE '%' + @CustomerName + '%')
      AND (@AreaIds = '' OR CHARINDEX(',' + ISNULL(p.DepartmentID, '') + ',', ',' + @AreaIds + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), d.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), d.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    SELECT DepartmentName, PrecinctName, HouseName, CustomerName, PreSettingName, GiveTypeName,
           SUM(ShouldCharge) AS TotalMoney, SUM(ChargePaid) AS TotalChargePaid, SUM(ShouldCharge - ChargePaid) AS RestChargePaid,
           SUM(PreChargePaid) AS TotalPreChargePaid
    FROM #d
    GROUP BY DepartmentName, PrecinctName, HouseName, CustomerName, PreSettingName, GiveTypeName
    ORDER BY DepartmentName, PrecinctName, HouseName
    RETURN 100
END
GO

-- NC/EBS 凭证汇总：期间内各公司、凭证类型的凭证数与金额
CREATE PROCEDURE Wygl_Charge_NcEBSReportView
    @BeginDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @BeginDate), '') = '' SET @BeginDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT m.CompanyCode AS [公司编码], p.HouseName AS [项目], m.VoucherType AS [凭证类型],
           COUNT(DISTINCT m.VoucherBatchGuid) AS [凭证数], ISNULL(SUM(d.Amount), 0) AS [金额]
    FROM Wygl_Charge_CW_Interface_Main m
    LEFT JOIN Wygl_Charge_CW_Interface_Detail d ON d.VoucherBatchGuid = m.VoucherBatchGuid
    LEFT JOIN CRM_HouseInfo p ON p.ID = m.PrecinctID
    WHERE m.VoucherDate >= CONVERT(datetime, @BeginDate) AND m.VoucherDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
    GROUP BY m.CompanyCode, p.HouseName, m.VoucherType
    ORDER BY m.CompanyCode
    RETURN 100
END
GO

-- 预收账龄：截至 @OperatorDate 各房屋、收费项目的预收余额按账龄分段
CREATE PROCEDURE Charge_Report_ChargePreAging
    @HouseList varchar(500) = '',
    @OperatorDate varchar(10) = '',
    @ChargeItemList varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseList), '') = '' SET @HouseList = ''
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemList), '') = '' SET @ChargeItemList = ''
    IF ISNULL(CONVERT(varchar(8000), @OperatorDate), '') = '' SET @OperatorDate = CONVERT(varchar(10), GETDATE(), 120)
    SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, i.ChargeItemName,
           SUM(CASE WHEN DATEDIFF(day, a.OperatorDate, CONVERT(datetime, @OperatorDate)) <= 30 THEN a.Amount ELSE 0 END) AS Within30,
           SUM(CASE WHEN DATEDIFF(day, a.OperatorDate, CONVERT(datetime, @OperatorDate)) BETWEEN 31 AND 90 THEN a.Amount ELSE 0 END) AS Within90,
           SUM(CASE WHEN DATEDIFF(day, a.OperatorDate, CONVERT(datetime, @OperatorDate)) BETWEEN 91 AND 365 THEN a.Amount ELSE 0 END) AS Within365,
           SUM(CASE WHEN DATEDIFF(day, a.OperatorDate, CONVERT(datetime, @OperatorDate)) > 365 THEN a.Amount ELSE 0 END) AS Over365,
           SUM(a.Amount) AS Balance
    FROM Wygl_Charge_PrePayment a
    INNER JOIN CRM_HouseInfo h ON h.ID = a.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = a.ChargeItemID
    WHERE a.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @OperatorDate))
      AND (@ChargeItemList = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.ChargeItemID) + ',', ',' + @ChargeItemList + ',') > 0)
      AND (@HouseList = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.HouseID) + ',', ',' + @HouseList + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseList + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseList + ',') > 0)
    GROUP BY p.HouseName, h.HouseName, cu.CustomerName, i.ChargeItemName
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 托收传财务（NC）：银行托收批次（Wygl_Charge_KftRemittingBank，明细 Wygl_Charge_KftRemittingBankDetail，ChargeTrustPayBankList）
-- 期间内各项目、银行、月份的托收笔数、托收金额与成功金额；月份取批次的创建日期（托收列表按它查询）。
-- 程序推送 NC 时对托收批次、明细不作任何记录，“已传财务”取最近的已记事实：批次已回盘（KStatus 2），
-- 其成功明细已由 Charge_TrustPayBack 入账（IsPaid 1），成功金额为已入账明细的金额
CREATE PROCEDURE Wygl_Charge_TrustPayToNcReport
    @BankType varchar(8000) = '',
    @EndMonth varchar(7) = '',
    @BeginMonth varchar(7) = '',
    @UserID bigint = 0,
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @BankType), '') = '' SET @BankType = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @BeginMonth), '') = '' SET @BeginMonth = '1900-01'
    IF ISNULL(CONVERT(varchar(8000), @EndMonth), '') = '' SET @EndMonth = '9999-12'
    SELECT p.HouseName AS [项目], CONVERT(varchar(20), b.BankType) AS [银行], CONVERT(varchar(7), b.CreateTime, 120) AS [月份],
           COUNT(1) AS [笔数], SUM(k.Money) AS [托收金额], SUM(CASE WHEN k.IsPaid = 1 THEN k.Money ELSE 0 END) AS [成功金额]
    FROM Wygl_Charge_KftRemittingBankDetail k
    INNER JOIN Wygl_Charge_KftRemittingBank b ON b.ID = k.KftID
    LEFT JOIN CRM_HouseInfo p ON p.ID = b.HouseID
    WHERE b.KStatus = 2
      AND CONVERT(varchar(7), b.CreateTime, 120) >= @BeginMonth AND CONVERT(varchar(7), b.CreateTime, 120) <= @EndMonth
      AND (@BankType = '' OR CHARINDEX(',' + CONVERT(varchar(20), b.BankType) + ',', ',' + @BankType + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), k.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), b.HouseID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY p.HouseName, b.BankType, CONVERT(varchar(7), b.CreateTime, 120)
    ORDER BY p.HouseName, CONVERT(varchar(7), b.CreateTime, 120)
    RETURN 100
END
GO

-- 托收报表：银行托收批次（未删除的，KStatus >= 0）期间内各部门、项目、银行、月份的托收笔数、金额，
-- 扣款成功（明细 KStatus 3）的笔数与金额；月份取批次的创建日期；@DeptName 部门名称（模糊）
CREATE PROCEDURE Wygl_Charge_TrustPayReport
    @BankType varchar(8000) = '',
    @EndMonth varchar(7) = '',
    @BeginMonth varchar(7) = '',
    @DeptName varchar(8000) = '',
    @UserID bigint = 0,
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @BankType), '') = '' SET @BankType = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @DeptName), '') = '' SET @DeptName = ''
    IF ISNULL(CONVERT(varchar(8000), @BeginMonth), '') = '' SET @BeginMonth = '1900-01'
    IF ISNULL(CONVERT(varchar(8000), @EndMonth), '') = '' SET @EndMonth = '9999-12'
    SELECT ISNULL(d.DepartmentName, '') AS DeptName, p.HouseName AS PrecinctName, CONVERT(varchar(20), b.BankType) AS BankType,
           CONVERT(varchar(7), b.CreateTime, 120) AS ChargeMonth,
           COUNT(1) AS TrustCount, SUM(k.Money) AS TrustAmount, SUM(CASE WHEN k.KStatus = 3 THEN k.Money ELSE 0 END) AS SuccessAmount,
           SUM(CASE WHEN k.KStatus = 3 THEN 1 ELSE 0 END) AS SuccessCount
    FROM Wygl_Charge_KftRemittingBankDetail k
    INNER JOIN Wygl_Charge_KftRemittingBank b ON b.ID = k.KftID
    LEFT JOIN CRM_HouseInfo p ON p.ID = b.HouseID
    LEFT JOIN System_Department d ON d.ID = p.DepartmentID
    WHERE b.KStatus >= 0
      AND CONVERT(varchar(7), b.CreateTime, 120) >= @BeginMonth AND CONVERT(varchar(7), b.CreateTime, 120) <= @EndMonth
      AND (@BankType = '' OR CHARINDEX(',' + CONVERT(varchar(20), b.BankType) + ',', ',' + @BankType + ',') > 0)
      AND (@DeptName = '' OR ISNULL(d.DepartmentName, '') LIKE '%' + @DeptName + '%')
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), k.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), b.HouseID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY ISNULL(d.DepartmentName, ''), p.HouseName, b.BankType, CONVERT(varchar(7), b.CreateTime, 120)
    ORDER BY p.HouseName, CONVERT(varchar(7), b.CreateTime, 120)
    RETURN 100
END
GO

-- 收费标准减免统计：期间内各项目、收费项目的应收、减免金额
CREATE PROCEDURE Charge_Calc_ChargeStandardDiscount
    @ChargeItemID varchar(8000) = '',
    @StartDate varchar(20) = '',
    @EndDate varchar(20) = '',
    @UserID int = 0,
    @HouseArray varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @StartDate), '') = '' SET @StartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], i.ChargeItemName AS [收费项目],
           COUNT(DISTINCT c.HouseID) AS [户数], SUM(c.ChargeSum) AS [应收金额], SUM(c.DiscountSum) AS [减免金额]
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
    WHERE c.DiscountSum <> 0
      AND c.ShouldChargeDate >= CONVERT(datetime, @StartDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    GROUP BY p.HouseName, i.ChargeItemName
    ORDER BY p.HouseName
    RETURN 100
END
GO

-- 临时收费统计：实收日期在期间内的各项目、收费项目的实收
CREATE PROCEDURE Charge_Calc_ChargeTempReport
    @PaidStartDate varchar(20) = '',
    @PaidEndDate varchar(20) = '',
    @ChargeArray varchar(8000) = '',
    @UserID bigint = 0,
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeArray), '') = '' SET @ChargeArray = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @PaidStartDate), '') = '' SET @PaidStartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @PaidEndDate), '') = '' SET @PaidEndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], i.ChargeItemName AS [收费项目], COUNT(1) AS [笔数], SUM(c.ChargePaid) AS [实收金额]
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
    WHERE c.ChargePaid <> 0
      AND ISNULL(c.PaidDate, c.CreateDate) >= CONVERT(datetime, @PaidStartDate) AND ISNULL(c.PaidDate, c.CreateDate) < DATEADD(day, 1, CONVERT(datetime, @PaidEndDate))
      AND (@ChargeArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeArray + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY p.HouseName, i.ChargeItemName
    ORDER BY p.HouseName
    RETURN 100
END
GO

-- 收房（产权）绑定情况：期间内收房的客户及其房屋、面积
CREATE PROCEDURE Charge_Calc_BindRealEstate
    @CustomerName varchar(8000) = '',
    @StartDate varchar(20) = '',
    @EndDate varchar(20) = '',
    @UserID int = 0,
    @PropertyRightAgreeTime varchar(20) = '',
    @HouseArray varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @CustomerName), '') = '' SET @CustomerName = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @StartDate), '') = '' SET @StartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], h.HouseName AS [房产], cu.CustomerName AS [客户], h.BuildArea AS [建筑面积],
           CONVERT(varchar(10), cu.ReceiveDate, 120) AS [收房日期]
    FROM Wygl_Tenement_Sales s
    INNER JOIN CRM_HouseInfo h ON h.ID = s.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    INNER JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = s.CustomerID
    WHERE s.TenementStatus = '1'
      AND ISNULL(cu.ReceiveDate, cu.CreateTime) >= CONVERT(datetime, @StartDate) AND ISNULL(cu.ReceiveDate, cu.CreateTime) < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND (@CustomerName = '' OR cu.CustomerName LIKE '%' + @CustomerName + '%')
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 未产生收费的房屋：在应收期间内没有所选收费项目应收的房屋
CREATE PROCEDURE Charge_Calc_BindNoChargeHouseList
    @ChargeItemID varchar(8000) = '',
    @StartDate varchar(20) = '',
    @EndDate varchar(20) = '',
    @UserID int = 0,
    @BeginChargeDate varchar(20) = '',
    @EndChargeDate varchar(20) = '',
    @HouseKind varchar(8000) = '',
    @HouseType varchar(8000) = '',
    @IsVirsual varchar(20) = '',
    @HouseArray varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseKind), '') = '' SET @HouseKind = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseType), '') = '' SET @HouseType = ''
    IF ISNULL(CONVERT(varchar(8000), @IsVirsual), '') = '' SET @IsVirsual = ''
    IF ISNULL(CONVERT(varchar(8000), @StartDate), '') = '' SET @StartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], h.HouseName AS [房产], h.BuildArea AS [建筑面积], h.HouseKind AS [房间用途], h.HouseType AS [户型]
    FROM CRM_HouseInfo h
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    WHERE h.ID <> h.PrecinctID AND h.PrecinctID > 0
      AND NOT EXISTS(SELECT 1 FROM CRM_HouseInfo x WHERE x.ParentID = h.ID)
      AND NOT EXISTS(SELECT 1 FROM Wygl_Charge_CustomerChargeDetail c WHERE c.HouseID = h.ID
                       AND c.ShouldChargeDate >= CONVERT(datetime, @StartDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
                       AND c.CalcStartDate >= CONVERT(datetime, COALESCE(NULLIF(CONVERT(varchar(20), @BeginChargeDate), ''), '1900-01-01'))
                       AND c.CalcEndDate < DATEADD(day, 1, CONVERT(datetime, COALESCE(NULLIF(CONVERT(varchar(20), @EndChargeDate), ''), '9999-12-30')))
                       AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0))
      AND (@HouseKind = '' OR CHARINDEX(',' + ISNULL(h.HouseKind, '') + ',', ',' + @HouseKind + ',') > 0)
      AND (@HouseType = '' OR CHARINDEX(',' + ISNULL(h.HouseType, '') + ',', ',' + @HouseType + ',') > 0)
      AND (@IsVirsual = '' OR CONVERT(varchar(20), h.IsVirtual) = @IsVirsual)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 应收财务对账：@ReportType 0 汇总（按项目、收费项目、应收日期），其它 明细（按应收）；操作日期（生成日期）在期间内
CREATE PROCEDURE Charge_Charge_ChargeCheckReport_HD
    @HouseArray varchar(8000) = '',
    @ChargeItemID varchar(8000) = '',
    @OperatorStartDate varchar(100) = '',
    @OperatorEndDate varchar(100) = '',
    @ReportType int = 0,
    @Type int = 0,
    @UserID int = 0
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @OperatorStartDate), '') = '' SET @OperatorStartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @OperatorEndDate), '') = '' SET @OperatorEndDate = '9999-12-31'
    SELECT c.ID, c.HouseID, c.PrecinctID INTO #ChargeCheck
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    WHERE c.CreateDate >= CONVERT(datetime, @OperatorStartDate) AND c.CreateDate < DATEADD(day, 1, CONVERT(datetime, @OperatorEndDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    IF @ReportType = 0
        SELECT ISNULL(d.DepartmentName, '') AS AreaPropertyCompany, p.HouseName AS PrecinctName, i.ChargeItemName,
               CASE cu.CustomerKind WHEN 1 THEN '个人' ELSE '单位' END AS CustomerType,
               CONVERT(varchar(7), c.ShouldChargeDate, 120) AS ShouldChargeDate,
               SUM(c.ChargeSum) AS NewCharge, SUM(c.DiscountSum) AS Discount,
               SUM(c.ShouldCharge - c.ChargeSum) AS ModifyMoney, SUM(c.ChargePaid) AS ChargePaid
        FROM #ChargeCheck t
        INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.ID = t.ID
        INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
        LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
        LEFT JOIN System_Department d ON d.ID = p.DepartmentID
        LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
        LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
        GROUP BY ISNULL(d.DepartmentName, ''), p.HouseName, i.ChargeItemName, CASE cu.CustomerKind WHEN 1 THEN '个人' ELSE '单位' END, CONVERT(varchar(7), c.ShouldChargeDate, 120)
        ORDER BY p.HouseName, i.ChargeItemName
    ELSE
        SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, i.ChargeItemName,
               CONVERT(varchar(10), c.CalcStartDate, 120) AS CalcStartDate, CONVERT(varchar(10), c.CalcEndDate, 120) AS CalcEndDate,
               CONVERT(varchar(10), c.ShouldChargeDate, 120) AS ShouldChargeDate,
               c.ChargeSum AS NewCharge, c.DiscountSum AS Discount, c.ShouldCharge - c.ChargeSum AS ModifyMoney,
               CONVERT(varchar(19), c.CreateDate, 120) AS OperatorDate
        FROM #ChargeCheck t
        INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.ID = t.ID
        INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
        LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
        LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
        LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
        ORDER BY p.HouseName, h.HouseName, c.ID
    RETURN 100
END
GO

-- 物业服务中心应收明细 / 变动明细：@ReportType 1 按应收（本金、调整、减免、实收、违约金），其它 按变动记录
CREATE PROCEDURE Charge_ShouldGet_HD
    @HouseArray varchar(8000) = '',
    @ChargeItemID varchar(8000) = '',
    @StartDate varchar(8000) = '',
    @EndDate varchar(100) = '',
    @BeginChargeDate varchar(100) = '',
    @EndChargeDate varchar(100) = '',
    @Source varchar(100) = '',
    @ReportType int = 0,
    @OperatorStartDate varchar(100) = '',
    @OperatorEndDate varchar(100) = '',
    @OperatorUsers varchar(100) = '',
    @ModifyType varchar(100) = '',
    @TransType int = 0
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @Source), '') = '' SET @Source = ''
    IF ISNULL(CONVERT(varchar(8000), @OperatorUsers), '') = '' SET @OperatorUsers = ''
    IF ISNULL(CONVERT(varchar(8000), @ModifyType), '') = '' SET @ModifyType = ''
    IF ISNULL(CONVERT(varchar(8000), @StartDate), '') = '' SET @StartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @BeginChargeDate), '') = '' SET @BeginChargeDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndChargeDate), '') = '' SET @EndChargeDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @OperatorStartDate), '') = '' SET @OperatorStartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @OperatorEndDate), '') = '' SET @OperatorEndDate = '9999-12-31'
    SELECT c.ID INTO #ShouldGet
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    WHERE c.ShouldChargeDate >= CONVERT(datetime, @StartDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND c.CalcStartDate >= CONVERT(datetime, @BeginChargeDate) AND c.CalcEndDate < DATEADD(day, 1, CONVERT(datetime, @EndChargeDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    IF @ReportType = 1
        SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, i.ChargeItemName, s.ChargeName, c.Price, c.Amount,
               CONVERT(varchar(10), c.CalcStartDate, 120) + '~' + CONVERT(varchar(10), c.CalcEndDate, 120) AS ChargeCycle,
               CONVERT(varchar(10), c.ShouldChargeDate, 120) AS ShouldChargeDate,
               c.ChargeSum AS ChargeSumTotal,
               ISNULL((SELECT SUM(m.OccurBalance) FROM Wygl_Charge_ChargeModifyLog m WHERE m.ChargeDetailID = c.ID AND m.ModifyType = 1), 0) AS BPMModify,
               ISNULL((SELECT SUM(m.OccurBalance) FROM Wygl_Charge_ChargeModifyLog m WHERE m.ChargeDetailID = c.ID AND m.ModifyType = 2), 0) AS BPMDiscount,
               c.DiscountSum AS DiscountTotal, 0 AS SquareChargePaid116,
               CASE WHEN c.IsDevelopCharge = 1 THEN 0 ELSE c.ChargePaid END AS NotDevelopPaid,
               CASE WHEN c.IsDevelopCharge = 1 THEN c.ChargePaid ELSE 0 END AS DevelopPaid,
               c.DelaySum, ISNULL((SELECT SUM(x.Discount) FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail x WHERE x.ChargeDetailID = c.ID AND x.ErrorMsg = '成功'), 0) AS DelayDiscountTotal, 0 AS DelayPaidSum,
               c.DelaySum - ISNULL((SELECT SUM(x.Discount) FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail x WHERE x.ChargeDetailID = c.ID AND x.ErrorMsg = '成功'), 0) AS DelayShouldPay,
               (SELECT TOP 1 m.Source FROM Wygl_Charge_ChargeModifyLog m WHERE m.ChargeDetailID = c.ID ORDER BY m.ID) AS Source
        FROM #ShouldGet t
        INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.ID = t.ID
        INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
        LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
        LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
        LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
        LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = c.ChargeID
        ORDER BY p.HouseName, h.HouseName, c.ID
    ELSE
        SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, i.ChargeItemName, s.ChargeName, c.Price, c.Amount,
               CONVERT(varchar(10), c.CalcStartDate, 120) + '~' + CONVERT(varchar(10), c.CalcEndDate, 120) AS ChargeCycle,
               CONVERT(varchar(10), c.ShouldChargeDate, 120) AS ShouldChargeDate,
               c.ChargeSum AS ChargeSumTotal, c.DiscountSum AS DiscountTotal,
               CASE WHEN m.ModifyType = 1 THEN m.OccurBalance ELSE 0 END AS OccurBalance,
               CASE WHEN m.ModifyType = 2 THEN m.OccurBalance ELSE 0 END AS OccurDiscount,
               c.ShouldCharge AS AfterBalance, 0 AS SquareChargePaid116, c.DelaySum, ISNULL((SELECT SUM(x.Discount) FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail x WHERE x.ChargeDetailID = c.ID AND x.ErrorMsg = '成功'), 0) AS DelayDiscountTotal,
               CONVERT(varchar(19), m.OperatorDate, 120) AS OperatorDate, u.UserName, m.Source,
               CASE m.ModifyType WHEN 1 THEN '调整' WHEN 2 THEN '减免' ELSE '' END AS TZInfo,
               m.Remark AS BPMRemark, m.OldCustomerName, m.NewCustomerName
        FROM #ShouldGet t
        INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.ID = t.ID
        INNER JOIN Wygl_Charge_ChargeModifyLog m ON m.ChargeDetailID = c.ID
        INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
        LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
        LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
        LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
        LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = c.ChargeID
        LEFT JOIN System_Users u ON u.UserID = m.OperatorUserID
        WHERE m.OperatorDate >= CONVERT(datetime, @OperatorStartDate) AND m.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @OperatorEndDate))
          AND (@Source = '' OR ISNULL(m.Source, '') = @Source)
          AND (@ModifyType = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.ModifyType) + ',', ',' + @ModifyType + ',') > 0)
          AND (@OperatorUsers = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.OperatorUserID) + ',', ',' + @OperatorUsers + ',') > 0)
        ORDER BY p.HouseName, h.HouseName, m.ID
    RETURN 100
END
GO

-- 预收款汇总：截至 @EndDate 各项目、预收款项目的预收、冲抵与余额
CREATE PROCEDURE Charge_PrePaymentReport
    @ChargeItemID varchar(8000) = '',
    @PreSettingID varchar(8000) = '',
    @EndDate varchar(20) = '',
    @UserID int = 0,
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @PreSettingID), '') = '' SET @PreSettingID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], ISNULL(s.PreSettingName, i.ChargeItemName) AS [预收款项目],
           COUNT(DISTINCT a.HouseID) AS [户数],
           SUM(CASE WHEN a.Amount > 0 THEN a.Amount ELSE 0 END) AS [预收金额],
           SUM(CASE WHEN a.Amount < 0 THEN -a.Amount ELSE 0 END) AS [冲抵金额],
           SUM(a.Amount) AS [预收余额]
    FROM Wygl_Charge_PrePayment a
    INNER JOIN CRM_HouseInfo h ON h.ID = a.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Charge_PrePaymentSetting s ON s.ID = a.PreSettingID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = a.ChargeItemID
    WHERE a.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@PreSettingID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.PreSettingID) + ',', ',' + @PreSettingID + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY p.HouseName, ISNULL(s.PreSettingName, i.ChargeItemName)
    ORDER BY p.HouseName
    RETURN 100
END
GO

-- 月度收费情况：各项目、收费项目按应收月份的应收、减免、实收与欠费
CREATE PROCEDURE Charge_Charge_MonthlyChargeInfoGet_HD
    @HouseArray varchar(8000) = '',
    @ChargeItemID varchar(8000) = '',
    @OperatorStartDate varchar(100) = '',
    @OperatorEndDate varchar(100) = '',
    @ShouldChargeStartDate varchar(100) = '',
    @ShouldChargeEndDate varchar(100) = '',
    @CustomerName varchar(100) = '',
    @IsVirtual varchar(50) = '',
    @IsDiscount varchar(50) = '',
    @IsOverZero varchar(50) = '',
    @IsParent varchar(50) = '',
    @IsFixed varchar(50) = '',
    @OrderNumber varchar(100) = '',
    @FixedHouse varchar(100) = '',
    @SquareType varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @CustomerName), '') = '' SET @CustomerName = ''
    IF ISNULL(CONVERT(varchar(8000), @IsVirtual), '') = '' SET @IsVirtual = ''
    IF ISNULL(CONVERT(varchar(8000), @IsDiscount), '') = '' SET @IsDiscount = ''
    IF ISNULL(CONVERT(varchar(8000), @IsOverZero), '') = '' SET @IsOverZero = ''
    IF ISNULL(CONVERT(varchar(8000), @OperatorStartDate), '') = '' SET @OperatorStartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @OperatorEndDate), '') = '' SET @OperatorEndDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @ShouldChargeStartDate), '') = '' SET @ShouldChargeStartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @ShouldChargeEndDate), '') = '' SET @ShouldChargeEndDate = '9999-12-31'
    SELECT p.HouseName AS PrecinctName, i.ChargeItemName, CONVERT(varchar(7), c.ShouldChargeDate, 120) AS ChargeMonth,
           COUNT(DISTINCT c.HouseID) AS HouseCount,
           SUM(c.ChargeSum) AS ChargeSum, SUM(c.DiscountSum) AS DiscountSum, SUM(c.ChargePaid) AS ChargePaid,
           SUM(c.ChargeSum - c.DiscountSum - c.ChargePaid) AS LackChargeSum
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
    WHERE c.CreateDate >= CONVERT(datetime, @OperatorStartDate) AND c.CreateDate < DATEADD(day, 1, CONVERT(datetime, @OperatorEndDate))
      AND c.ShouldChargeDate >= CONVERT(datetime, @ShouldChargeStartDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @ShouldChargeEndDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@CustomerName = '' OR cu.CustomerName LIKE '%' + @CustomerName + '%')
      AND (@IsVirtual = '' OR CONVERT(varchar(20), h.IsVirtual) = @IsVirtual)
      AND (@IsDiscount <> '1' OR c.DiscountSum <> 0)
      AND (@IsOverZero <> '1' OR c.ChargeSum - c.DiscountSum - c.ChargePaid > 0)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    GROUP BY p.HouseName, i.ChargeItemName, CONVERT(varchar(7), c.ShouldChargeDate, 120)
    ORDER BY p.HouseName, i.ChargeItemName, CONVERT(varchar(7), c.ShouldChargeDate, 120)
    RETURN 100
END
GO

-- 常住人口（业主 / 租户）：每户房屋的第一、第二业主、承租人及家庭成员；@DepartmentID 地区物业公司（逗号分隔）
CREATE PROCEDURE Charge_Permanent_Residence
    @HouseKind varchar(100) = '',
    @DepartmentID varchar(8000) = '',
    @HouseID varchar(8000) = '',
    @HouseType varchar(100) = '',
    @CustomerType varchar(100) = '',
    @RentCustomerType varchar(100) = '',
    @UserID int = 0
AS
BEGIN
    SET NOCOUNT ON
    EXEC Charge_Permanent_Residence_Detail @HouseKind = @HouseKind, @DepartmentID = @DepartmentID, @HouseID = @HouseID, @HouseType = @HouseType,
         @CustomerType = @CustomerType, @RentCustomerType = @RentCustomerType, @UserID = @UserID, @IsRent = '', @IsHideInfo = '0'
    RETURN 100
END
GO

CREATE PROCEDURE Charge_Permanent_Residence_Detail
    @HouseKind varchar(100) = '',
    @DepartmentID varchar(8000) = '',
    @HouseID varchar(8000) = '',
    @HouseType varchar(100) = '',
    @CustomerType varchar(100) = '',
    @RentCustomerType varchar(100) = '',
    @UserID int = 0,
    @IsRent varchar(20) = '',
    @IsHideInfo varchar(20) = '0'
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseKind), '') = '' SET @HouseKind = ''
    IF ISNULL(CONVERT(varchar(8000), @DepartmentID), '') = '' SET @DepartmentID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseType), '') = '' SET @HouseType = ''
    IF ISNULL(CONVERT(varchar(8000), @CustomerType), '') = '' SET @CustomerType = ''
    IF ISNULL(CONVERT(varchar(8000), @RentCustomerType), '') = '' SET @RentCustomerType = ''
    IF ISNULL(CONVERT(varchar(8000), @IsRent), '') = '' SET @IsRent = ''
    SELECT ISNULL(d.DepartmentName, '') AS DepartmentName, p.HouseName AS PrecinctName, h.HouseName, h.HouseKind, h.HouseType,
           CONVERT(varchar(10), h.ContractGetHouseDate, 120) AS ContractGetHouseDate,
           cu.ID AS FirstCustomerID, cu.CustomerName,
           CASE cu.CustomerKind WHEN 1 THEN '个人' ELSE '单位' END AS CustomerKind,
           CASE ind.Gender WHEN 1 THEN '男' WHEN 2 THEN '女' ELSE '' END AS Sex,
           ind.IDNumber AS IDCardNumber, ind.MobilePhone,
           cu2.ID AS SecondCustomerID, cu2.CustomerName AS CustomerName2, ind2.MobilePhone AS MobilePhone2,
           CASE WHEN cu2.ID IS NULL THEN '' WHEN cu2.CustomerKind = 1 THEN '个人' ELSE '单位' END AS SecondCustomerKind,
           CASE ind2.Gender WHEN 1 THEN '男' WHEN 2 THEN '女' ELSE '' END AS SecondSex, ind2.IDNumber AS SecondIDCardNumber,
           rc.ID AS RentCustomerID, rc.CustomerName AS RentCustomerName, rind.MobilePhone AS RentMobilePhone,
           CASE WHEN rc.ID IS NULL THEN '' WHEN rc.CustomerKind = 1 THEN '个人' ELSE '单位' END AS RentCustomerKind,
           CASE rind.Gender WHEN 1 THEN '男' WHEN 2 THEN '女' ELSE '' END AS RentSex, rind.IDNumber AS RentIDCardNumber,
           (SELECT TOP 1 m.MemberName FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID ORDER BY m.ID) AS FamilyCustomerName,
           (SELECT TOP 1 m.MobilePhone FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID ORDER BY m.ID) AS FamilyMobilePhone,
           (SELECT TOP 1 CASE m.IsCz WHEN 1 THEN '是' ELSE '否' END FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID ORDER BY m.ID) AS FamilyPermanentResidence,
           (SELECT TOP 1 m.Remark FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID ORDER BY m.ID) AS FamilyRemark,
           (SELECT TOP 1 CASE m.IsCz WHEN 1 THEN '是' ELSE '否' END FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.MemberName = cu.CustomerName ORDER BY m.ID) AS PermanentResidence,
           (SELECT TOP 1 m.Remark FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.MemberName = cu.CustomerName ORDER BY m.ID) AS Remark,
           (SELECT TOP 1 CASE m.IsCz WHEN 1 THEN '是' ELSE '否' END FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.MemberName = cu2.CustomerName ORDER BY m.ID) AS PermanentResidence2,
           (SELECT TOP 1 m.Remark FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.MemberName = cu2.CustomerName ORDER BY m.ID) AS Remark2,
           (SELECT TOP 1 CASE m.IsCz WHEN 1 THEN '是' ELSE '否' END FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.MemberName = rc.CustomerName ORDER BY m.ID) AS RentPermanentResidence,
           (SELECT TOP 1 m.Remark FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.MemberName = rc.CustomerName ORDER BY m.ID) AS RentRemark,
           (SELECT CONVERT(varchar(19), MAX(m.CreateDate), 120) FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID) AS LastUpdate,
           (SELECT COUNT(1) FROM Wygl_Tenement_ResidentMember m WHERE m.HouseID = h.ID AND m.IsCz = 1) AS FamilyCount,
           CONVERT(varchar(10), cu.ReceiveDate, 120) AS MoveInDate
    FROM CRM_HouseInfo h
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN System_Department d ON d.ID = p.DepartmentID
    LEFT JOIN Wygl_Tenement_Sales s ON s.ID = (SELECT MIN(x.ID) FROM Wygl_Tenement_Sales x WHERE x.HouseID = h.ID AND x.TenementStatus = '1')
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = s.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo ind ON ind.CustomerID = cu.ID
    LEFT JOIN Wygl_Tenement_Sales s2 ON s2.ID = (SELECT MIN(x.ID) FROM Wygl_Tenement_Sales x WHERE x.HouseID = h.ID AND x.TenementStatus = '1' AND x.ID > s.ID)
    LEFT JOIN Wygl_Tenement_CustomerInfo cu2 ON cu2.ID = s2.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo ind2 ON ind2.CustomerID = cu2.ID
    LEFT JOIN Wygl_Tenement_RentMaster r ON r.ID = (SELECT MAX(x.ID) FROM Wygl_Tenement_RentMaster x WHERE x.HouseID = h.ID AND x.IsCeased = 1)
    LEFT JOIN Wygl_Tenement_CustomerInfo rc ON rc.ID = r.RentCustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo rind ON rind.CustomerID = rc.ID
    WHERE h.ID <> h.PrecinctID AND h.PrecinctID > 0
      AND NOT EXISTS(SELECT 1 FROM CRM_HouseInfo x WHERE x.ParentID = h.ID)
      AND (@HouseKind = '' OR CHARINDEX(',' + ISNULL(h.HouseKind, '') + ',', ',' + @HouseKind + ',') > 0)
      AND (@HouseType = '' OR CHARINDEX(',' + ISNULL(h.HouseType, '') + ',', ',' + @HouseType + ',') > 0)
      AND (@CustomerType = '' OR CHARINDEX(',' + CONVERT(varchar(20), cu.CustomerKind) + ',', ',' + @CustomerType + ',') > 0)
      AND (@RentCustomerType = '' OR CHARINDEX(',' + CONVERT(varchar(20), rc.CustomerKind) + ',', ',' + @RentCustomerType + ',') > 0)
      AND (@IsRent = '' OR (@IsRent = '1' AND r.ID IS NOT NULL) OR (@IsRent = '0' AND r.ID IS NULL))
      AND (@DepartmentID = '' OR CHARINDEX(',' + ISNULL(CONVERT(varchar(20), p.DepartmentID), '') + ',', ',' + @DepartmentID + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 常住家庭成员：各房屋的家庭成员（@IsCz 1 常住 0 非常住，空为全部）
CREATE PROCEDURE Charge_Permanent_ResidenceFamilyMember
    @IsCz varchar(20) = '',
    @HouseType varchar(8000) = '',
    @IsHideInfo int = 0,
    @HouseKind varchar(8000) = '',
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @IsCz), '') = '' SET @IsCz = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseType), '') = '' SET @HouseType = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseKind), '') = '' SET @HouseKind = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    SELECT p.HouseName AS [项目], h.HouseName AS [房号], cu.CustomerName AS [业主], m.MemberName AS [家庭成员], m.Relation AS [关系],
           CASE WHEN @IsHideInfo = 1 THEN LEFT(ISNULL(m.MobilePhone, ''), 3) + '****' ELSE m.MobilePhone END AS [联系电话],
           CASE m.IsCz WHEN 1 THEN '是' ELSE '否' END AS [是否常住]
    FROM Wygl_Tenement_ResidentMember m
    INNER JOIN CRM_HouseInfo h ON h.ID = m.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = m.CustomerID
    WHERE (@IsCz = '' OR CONVERT(varchar(20), m.IsCz) = @IsCz)
      AND (@HouseKind = '' OR CHARINDEX(',' + ISNULL(h.HouseKind, '') + ',', ',' + @HouseKind + ',') > 0)
      AND (@HouseType = '' OR CHARINDEX(',' + ISNULL(h.HouseType, '') + ',', ',' + @HouseType + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    ORDER BY p.HouseName, h.HouseName, m.ID
    RETURN 100
END
GO

-- 财务凭证（ESB）回执：凭证批次及其金额、状态与退单信息
CREATE PROCEDURE Charge_API_GetESBReceiptList
    @PrecinctList varchar(8000) = '',
    @VoucherTypeList varchar(10) = '',
    @ChargeItemList varchar(8000) = '',
    @BeginDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @BatchGuid varchar(50) = '',
    @VoucherNo varchar(50) = '',
    @CompanyList varchar(8000) = '',
    @SquareTypeLsit varchar(100) = '',
    @ReturnBeginDate varchar(10) = '',
    @ReturnEndDate varchar(10) = '',
    @ReturnUserName varchar(100) = '',
    @ReturnReason varchar(500) = '',
    @State varchar(20) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @PrecinctList), '') = '' SET @PrecinctList = ''
    IF ISNULL(CONVERT(varchar(8000), @VoucherTypeList), '') = '' SET @VoucherTypeList = ''
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemList), '') = '' SET @ChargeItemList = ''
    IF ISNULL(CONVERT(varchar(8000), @BatchGuid), '') = '' SET @BatchGuid = ''
    IF ISNULL(CONVERT(varchar(8000), @VoucherNo), '') = '' SET @VoucherNo = ''
    IF ISNULL(CONVERT(varchar(8000), @CompanyList), '') = '' SET @CompanyList = ''
    -- 页面把公司列表写成 'C01','C02'（IN 列表的写法）：去掉引号再按逗号比较
    SET @CompanyList = REPLACE(@CompanyList, '''', '')
    IF ISNULL(CONVERT(varchar(8000), @SquareTypeLsit), '') = '' SET @SquareTypeLsit = ''
    IF ISNULL(CONVERT(varchar(8000), @ReturnUserName), '') = '' SET @ReturnUserName = ''
    IF ISNULL(CONVERT(varchar(8000), @ReturnReason), '') = '' SET @ReturnReason = ''
    IF ISNULL(CONVERT(varchar(8000), @State), '') = '' SET @State = ''
    IF CONVERT(varchar(8000), @ReturnBeginDate) IS NULL SET @ReturnBeginDate = ''
    IF CONVERT(varchar(8000), @ReturnEndDate) IS NULL SET @ReturnEndDate = ''
    IF ISNULL(CONVERT(varchar(8000), @BeginDate), '') = '' SET @BeginDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], m.CompanyCode AS [公司], m.VoucherType AS [凭证类型], m.VoucherNo AS [凭证号], m.VoucherBatchGuid AS [批次],
           CONVERT(varchar(10), m.VoucherDate, 120) AS [凭证日期],
           ISNULL((SELECT SUM(d.Amount) FROM Wygl_Charge_CW_Interface_Detail d WHERE d.VoucherBatchGuid = m.VoucherBatchGuid
                   AND (@ChargeItemList = '' OR CHARINDEX(',' + CONVERT(varchar(20), d.ChargeItemID) + ',', ',' + @ChargeItemList + ',') > 0)), 0) AS [金额],
           CASE m.NcState WHEN 0 THEN '待推送' WHEN 1 THEN '待提取' WHEN 2 THEN '审批通过' WHEN 3 THEN '已退单' END AS [状态],
           CONVERT(varchar(10), m.ReturnDate, 120) AS [退单日期], m.ReturnUserName AS [退单人], m.ReturnReason AS [退单原因]
    FROM Wygl_Charge_CW_Interface_Main m
    LEFT JOIN CRM_HouseInfo p ON p.ID = m.PrecinctID
    WHERE m.VoucherDate >= CONVERT(datetime, @BeginDate) AND m.VoucherDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND (@PrecinctList = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.PrecinctID) + ',', ',' + @PrecinctList + ',') > 0)
      AND (@VoucherTypeList = '' OR CHARINDEX(',' + ISNULL(m.VoucherType, '') + ',', ',' + @VoucherTypeList + ',') > 0)
      AND (@CompanyList = '' OR CHARINDEX(',' + ISNULL(m.CompanyCode, '') + ',', ',' + @CompanyList + ',') > 0)
      AND (@SquareTypeLsit = '' OR CHARINDEX(',' + ISNULL(m.SquareType, '') + ',', ',' + @SquareTypeLsit + ',') > 0)
      AND (@BatchGuid = '' OR m.VoucherBatchGuid = @BatchGuid)
      AND (@VoucherNo = '' OR m.VoucherNo = @VoucherNo)
      AND (@State = '' OR CHARINDEX(',' + CONVERT(varchar(20), m.NcState) + ',', ',' + @State + ',') > 0)
      AND (@ReturnUserName = '' OR ISNULL(m.ReturnUserName, '') LIKE '%' + @ReturnUserName + '%')
      AND (@ReturnReason = '' OR ISNULL(m.ReturnReason, '') LIKE '%' + @ReturnReason + '%')
      AND (@ReturnBeginDate = '' OR m.ReturnDate >= CONVERT(datetime, @ReturnBeginDate))
      AND (@ReturnEndDate = '' OR m.ReturnDate < DATEADD(day, 1, CONVERT(datetime, @ReturnEndDate)))
    ORDER BY m.VoucherDate, m.ID
    RETURN 100
END
GO

-- 预收明细：计费期间内用预收冲抵的应收（实收中开发商 / 预收冲抵部分）按收费项目
CREATE PROCEDURE Charge_Calc_PreChargeDetail
    @ChargeItemID varchar(8000) = '',
    @UserID int = 0,
    @BeginChargeDate varchar(20) = '',
    @EndChargeDate varchar(20) = '',
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeItemID), '') = '' SET @ChargeItemID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @BeginChargeDate), '') = '' SET @BeginChargeDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndChargeDate), '') = '' SET @EndChargeDate = '9999-12-31'
    SELECT p.HouseName AS [项目], h.HouseName AS [房产], cu.CustomerName AS [客户], i.ChargeItemName AS [收费项目],
           CONVERT(varchar(10), a.OperatorDate, 120) AS [日期],
           CASE WHEN a.Amount > 0 THEN a.Amount ELSE 0 END AS [预收金额],
           CASE WHEN a.Amount < 0 THEN -a.Amount ELSE 0 END AS [冲抵金额], a.Remark AS [备注]
    FROM Wygl_Charge_PrePayment a
    INNER JOIN CRM_HouseInfo h ON h.ID = a.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = a.ChargeItemID
    WHERE a.OperatorDate >= CONVERT(datetime, @BeginChargeDate) AND a.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @EndChargeDate))
      AND (@ChargeItemID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.ChargeItemID) + ',', ',' + @ChargeItemID + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    ORDER BY p.HouseName, h.HouseName, a.ID
    RETURN 100
END
GO

-- 预收款项目明细：同上，按预收款设置
CREATE PROCEDURE Charge_Calc_PrePreSettingDetail
    @PreSettingID varchar(8000) = '',
    @UserID int = 0,
    @BeginChargeDate varchar(20) = '',
    @EndChargeDate varchar(20) = '',
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @PreSettingID), '') = '' SET @PreSettingID = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @BeginChargeDate), '') = '' SET @BeginChargeDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndChargeDate), '') = '' SET @EndChargeDate = '9999-12-31'
    SELECT p.HouseName AS [项目], h.HouseName AS [房产], cu.CustomerName AS [客户], s.PreSettingName AS [预收款项目],
           CONVERT(varchar(10), a.OperatorDate, 120) AS [日期],
           CASE WHEN a.Amount > 0 THEN a.Amount ELSE 0 END AS [预收金额],
           CASE WHEN a.Amount < 0 THEN -a.Amount ELSE 0 END AS [冲抵金额], a.Remark AS [备注]
    FROM Wygl_Charge_PrePayment a
    INNER JOIN CRM_HouseInfo h ON h.ID = a.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = a.CustomerID
    LEFT JOIN Wygl_Charge_PrePaymentSetting s ON s.ID = a.PreSettingID
    WHERE a.OperatorDate >= CONVERT(datetime, @BeginChargeDate) AND a.OperatorDate < DATEADD(day, 1, CONVERT(datetime, @EndChargeDate))
      AND (@PreSettingID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.PreSettingID) + ',', ',' + @PreSettingID + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), a.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    ORDER BY p.HouseName, h.HouseName, a.ID
    RETURN 100
END
GO

-- 项目应收情况：@SumType 0 汇总（按项目、收费项目），1 明细（按房屋应收）；@PrecinctID / @ChargeStandardID / @ChargeMonth 为汇总行的下钻
CREATE PROCEDURE Charge_Calc_ShouldChargeDetailSum_elralor
    @SumType int = 0,
    @flag int = 0,
    @BeginDate varchar(100) = '',
    @EndDate varchar(100) = '',
    @BeginTime varchar(100) = '',
    @EndTime varchar(100) = '',
    @OperateBeginDate varchar(100) = '',
    @OperateEndDate varchar(100) = '',
    @UserID int = 0,
    @ChargeList varchar(2000) = '',
    @HouseID varchar(8000) = '',
    @PrecinctID bigint = 0,
    @ChargeStandardID int = 0,
    @ChargeMonth varchar(100) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @ChargeList), '') = '' SET @ChargeList = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @ChargeMonth), '') = '' SET @ChargeMonth = ''
    IF ISNULL(CONVERT(varchar(8000), @BeginDate), '') = '' SET @BeginDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @BeginTime), '') = '' SET @BeginTime = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndTime), '') = '' SET @EndTime = '9999-12-31'
    IF ISNULL(CONVERT(varchar(8000), @OperateBeginDate), '') = '' SET @OperateBeginDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @OperateEndDate), '') = '' SET @OperateEndDate = '9999-12-31'
    SELECT c.ID INTO #ShouldSum
    FROM Wygl_Charge_CustomerChargeDetail c
    INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    WHERE c.ShouldChargeDate >= CONVERT(datetime, @BeginDate) AND c.ShouldChargeDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND c.CalcStartDate >= CONVERT(datetime, @BeginTime) AND c.CalcEndDate < DATEADD(day, 1, CONVERT(datetime, @EndTime))
      AND c.CreateDate >= CONVERT(datetime, @OperateBeginDate) AND c.CreateDate < DATEADD(day, 1, CONVERT(datetime, @OperateEndDate))
      AND (@ChargeList = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.ChargeItemID) + ',', ',' + @ChargeList + ',') > 0)
      AND (@PrecinctID = 0 OR h.PrecinctID = @PrecinctID)
      AND (@ChargeStandardID = 0 OR c.ChargeID = @ChargeStandardID)
      AND (@ChargeMonth = '' OR CONVERT(varchar(7), c.ShouldChargeDate, 120) = @ChargeMonth)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), c.HouseID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    IF @SumType = 0
        SELECT h.PrecinctID, p.HouseName AS PrecinctName, c.ChargeID AS ChargeStandardID, ISNULL(s.ChargeName, i.ChargeItemName) AS ChargeName,
               i.ChargeItemName, CONVERT(varchar(7), c.ShouldChargeDate, 120) AS ChargeMonth,
               COUNT(DISTINCT c.HouseID) AS HouseCount, SUM(c.ChargeSum) AS ChargeSum, SUM(c.DiscountSum) AS DiscountSum,
               SUM(c.ChargePaid) AS ChargePaid, SUM(c.ChargeSum - c.DiscountSum - c.ChargePaid) AS LackChargeSum
        FROM #ShouldSum t
        INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.ID = t.ID
        INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
        LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
        LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
        LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = c.ChargeID
        GROUP BY h.PrecinctID, p.HouseName, c.ChargeID, ISNULL(s.ChargeName, i.ChargeItemName), i.ChargeItemName, CONVERT(varchar(7), c.ShouldChargeDate, 120)
        ORDER BY p.HouseName, i.ChargeItemName
    ELSE
        SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, i.ChargeItemName, ISNULL(s.ChargeName, '') AS ChargeName,
               CONVERT(varchar(10), c.CalcStartDate, 120) + '~' + CONVERT(varchar(10), c.CalcEndDate, 120) AS ChargeCycle,
               CONVERT(varchar(10), c.ShouldChargeDate, 120) AS ShouldChargeDate,
               c.ChargeSum, c.DiscountSum, c.ChargePaid, c.ChargeSum - c.DiscountSum - c.ChargePaid AS LackChargeSum
        FROM #ShouldSum t
        INNER JOIN Wygl_Charge_CustomerChargeDetail c ON c.ID = t.ID
        INNER JOIN CRM_HouseInfo h ON h.ID = c.HouseID
        LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
        LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = c.CustomerID
        LEFT JOIN Wygl_Charge_ChargeItem i ON i.ID = c.ChargeItemID
        LEFT JOIN Wygl_Charge_ChargeStandard s ON s.ID = c.ChargeID
        ORDER BY p.HouseName, h.HouseName, c.ID
    RETURN 100
END
GO

-- 收据流程：期间内的收据（@PrecinctName 项目名称模糊，@SerialNum 收据号，@IsShare 共享 -1 为全部）
CREATE PROCEDURE Charge_API_GetReceiptProcessList
    @PrecinctName varchar(8000) = '',
    @SerialNum varchar(100) = '',
    @StartDate varchar(10) = '',
    @EndDate varchar(10) = '',
    @IsShare bigint = -1
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @PrecinctName), '') = '' SET @PrecinctName = ''
    IF ISNULL(CONVERT(varchar(8000), @SerialNum), '') = '' SET @SerialNum = ''
    IF ISNULL(CONVERT(varchar(8000), @StartDate), '') = '' SET @StartDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @EndDate), '') = '' SET @EndDate = '9999-12-31'
    SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, r.SerialNum, r.Amount,
           CONVERT(varchar(10), r.ReceiptDate, 120) AS ReceiptDate, r.State, r.ProcessName, r.IsShare
    FROM Wygl_Charge_Receipt r
    LEFT JOIN CRM_HouseInfo p ON p.ID = r.PrecinctID
    LEFT JOIN CRM_HouseInfo h ON h.ID = r.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = r.CustomerID
    WHERE r.ReceiptDate >= CONVERT(datetime, @StartDate) AND r.ReceiptDate < DATEADD(day, 1, CONVERT(datetime, @EndDate))
      AND (@PrecinctName = '' OR ISNULL(p.HouseName, '') LIKE '%' + @PrecinctName + '%')
      AND (@SerialNum = '' OR r.SerialNum LIKE '%' + @SerialNum + '%')
      AND (@IsShare IS NULL OR @IsShare = -1 OR r.IsShare = @IsShare)
    ORDER BY r.ReceiptDate, r.ID
    RETURN 100
END
GO

-- 车位及车辆统计：截至 @HappenDate 各项目的车位数、在用车辆数、有效期内车辆数
CREATE PROCEDURE Wygl_Tenement_CountryCarSum
    @UserID varchar(50) = '',
    @HappenDate varchar(10) = '',
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @HappenDate), '') = '' SET @HappenDate = CONVERT(varchar(10), GETDATE(), 120)
    SELECT p.HouseName AS [项目],
           COUNT(DISTINCT h.ID) AS [车位数],
           COUNT(DISTINCT CASE WHEN a.ID IS NOT NULL THEN h.ID END) AS [已用车位数],
           COUNT(a.ID) AS [车辆数],
           SUM(CASE WHEN a.ParkingExpiryEndDate >= CONVERT(datetime, @HappenDate) THEN 1 ELSE 0 END) AS [有效期内车辆数]
    FROM CRM_HouseInfo h
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_AutoRecord a ON a.ParkingSpaceID = h.ID AND a.IsUsing = 1 AND a.CreateDate < DATEADD(day, 1, CONVERT(datetime, @HappenDate))
    WHERE h.ResKind = 9
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY p.HouseName
    ORDER BY p.HouseName
    RETURN 100
END
GO

-- 车辆明细：截至 @HappenDate 在用的车辆及其车位、车主、有效期
CREATE PROCEDURE Wygl_Tenement_CountryCarSumAuto
    @UserID varchar(50) = '',
    @HappenDate varchar(10) = '',
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    IF ISNULL(CONVERT(varchar(8000), @HappenDate), '') = '' SET @HappenDate = CONVERT(varchar(10), GETDATE(), 120)
    SELECT p.HouseName AS [项目], h.HouseName AS [车位], a.AutoID AS [车牌], a.CarOwnerCustomerName AS [车主],
           CONVERT(varchar(10), a.ParkingExpiryBeginDate, 120) AS [有效期开始], CONVERT(varchar(10), a.ParkingExpiryEndDate, 120) AS [有效期结束]
    FROM Wygl_Tenement_AutoRecord a
    INNER JOIN CRM_HouseInfo h ON h.ID = a.ParkingSpaceID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    WHERE a.IsUsing = 1 AND a.CreateDate < DATEADD(day, 1, CONVERT(datetime, @HappenDate))
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 资料导入情况：各项目房屋数、已有业主、租户、建筑面积的户数（@CalcType 1 按楼栋分）
CREATE PROCEDURE Wygl_Tenement_ImportInfo
    @HouseKind varchar(8000) = '',
    @HouseType varchar(8000) = '',
    @CalcType int = 0,
    @UserID bigint = 0,
    @HouseID varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseKind), '') = '' SET @HouseKind = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseType), '') = '' SET @HouseType = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseID), '') = '' SET @HouseID = ''
    SELECT p.HouseName AS [项目],
           CASE WHEN @CalcType = 1 THEN ISNULL(b.HouseName, '') ELSE '' END AS [楼栋],
           COUNT(h.ID) AS [房屋数],
           SUM(CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_Sales s WHERE s.HouseID = h.ID AND s.TenementStatus = '1') THEN 1 ELSE 0 END) AS [已录业主],
           SUM(CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_RentMaster r WHERE r.HouseID = h.ID AND r.IsCeased = 1) THEN 1 ELSE 0 END) AS [已录租户],
           SUM(CASE WHEN h.BuildArea > 0 THEN 1 ELSE 0 END) AS [已录面积],
           ISNULL(SUM(h.BuildArea), 0) AS [建筑面积]
    FROM CRM_HouseInfo h
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN CRM_HouseInfo b ON b.ID = h.ParentID
    WHERE h.ID <> h.PrecinctID AND h.PrecinctID > 0
      AND NOT EXISTS(SELECT 1 FROM CRM_HouseInfo x WHERE x.ParentID = h.ID)
      AND (@HouseKind = '' OR CHARINDEX(',' + ISNULL(h.HouseKind, '') + ',', ',' + @HouseKind + ',') > 0)
      AND (@HouseType = '' OR CHARINDEX(',' + ISNULL(h.HouseType, '') + ',', ',' + @HouseType + ',') > 0)
      AND (@HouseID = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseID + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseID + ',') > 0)
    GROUP BY p.HouseName, CASE WHEN @CalcType = 1 THEN ISNULL(b.HouseName, '') ELSE '' END
    ORDER BY p.HouseName
    RETURN 100
END
GO

-- 用户资料核对：所选房屋的业主、证件、电话及入住
CREATE PROCEDURE Tenement_UserCheckReport_HD
    @HouseArray varchar(2000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    SELECT p.HouseName AS PrecinctName, h.HouseName, cu.CustomerName, ind.IDNumber, ind.MobilePhone,
           CONVERT(varchar(10), cu.ReceiveDate, 120) AS ReceiveDate,
           CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_ResidentMaster m WHERE m.HouseID = h.ID AND m.IsMoveOut = 0) THEN '已入住' ELSE '未入住' END AS ResidentStatus
    FROM CRM_HouseInfo h
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    INNER JOIN Wygl_Tenement_Sales s ON s.HouseID = h.ID AND s.TenementStatus = '1'
    INNER JOIN Wygl_Tenement_CustomerInfo cu ON cu.ID = s.CustomerID
    LEFT JOIN Wygl_Tenement_IndividualInfo ind ON ind.CustomerID = cu.ID
    WHERE (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    ORDER BY p.HouseName, h.HouseName
    RETURN 100
END
GO

-- 过户记录：过户日期在期间内的房屋过户（原业主、新业主）
CREATE PROCEDURE Tenement_BindTransforList
    @TransforBeginDate varchar(20) = '',
    @TransforEndDate varchar(20) = '',
    @HouseKind varchar(8000) = '',
    @HouseArray varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(CONVERT(varchar(8000), @HouseKind), '') = '' SET @HouseKind = ''
    IF ISNULL(CONVERT(varchar(8000), @HouseArray), '') = '' SET @HouseArray = ''
    IF ISNULL(CONVERT(varchar(8000), @TransforBeginDate), '') = '' SET @TransforBeginDate = '1900-01-01'
    IF ISNULL(CONVERT(varchar(8000), @TransforEndDate), '') = '' SET @TransforEndDate = '9999-12-31'
    SELECT p.HouseName AS [项目], h.HouseName AS [房产], o.CustomerName AS [原业主], n.CustomerName AS [新业主],
           CONVERT(varchar(10), t.TransforDate, 120) AS [过户日期], t.Remark AS [备注]
    FROM Wygl_Tenement_Transfor t
    INNER JOIN CRM_HouseInfo h ON h.ID = t.HouseID
    LEFT JOIN CRM_HouseInfo p ON p.ID = h.PrecinctID
    LEFT JOIN Wygl_Tenement_CustomerInfo o ON o.ID = t.OldCustomerID
    LEFT JOIN Wygl_Tenement_CustomerInfo n ON n.ID = t.NewCustomerID
    WHERE t.TransforDate >= CONVERT(datetime, @TransforBeginDate) AND t.TransforDate < DATEADD(day, 1, CONVERT(datetime, @TransforEndDate))
      AND (@HouseKind = '' OR CHARINDEX(',' + ISNULL(h.HouseKind, '') + ',', ',' + @HouseKind + ',') > 0)
      AND (@HouseArray = '' OR CHARINDEX(',' + CONVERT(varchar(20), h.ID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.PrecinctID) + ',', ',' + @HouseArray + ',') > 0
           OR CHARINDEX(',' + CONVERT(varchar(20), h.ParentID) + ',', ',' + @HouseArray + ',') > 0)
    ORDER BY t.TransforDate, t.ID
    RETURN 100
END
GO

-- 产业集团租赁系统地址（DrumpNoLogin 跳转；外部系统，指向本机）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (30150778, 1, 'http://127.0.0.1:6889', '租赁系统地址')
GO

-- 指标填报（WyglClass.DashBorad.TargetDataFill）：ReportType 0 月报 1 年报 2 季报（FillQuarter 1-4，FillMonth 0）；
-- TargetLevel 0 部门 1 公司 2 集团 3 网点（PrecinctID）；IsSave 1 已保存，IsCurrent 1 当前的一份
CREATE TABLE Target_Data_List (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    DepartmentName nvarchar(200),
    CompanyID varchar(50),
    GroupID varchar(50),
    PrecinctID bigint,
    TargetLevel int DEFAULT 0,
    ReportType int DEFAULT 0,
    FillYear int,
    FillMonth int DEFAULT 0,
    FillQuarter int DEFAULT 0,
    IsSave int DEFAULT 0,
    IsCurrent int DEFAULT 1,
    IsSystem int DEFAULT 0,
    Remark nvarchar(500),
    UserName nvarchar(50),
    CreateTime datetime DEFAULT getdate()
)
GO

-- 指标明细：TargetType 指标项类型（参数 90001560 的 ParamValue）
CREATE TABLE Target_Data_Detail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TargetID bigint,
    TargetType nvarchar(50),
    TargetItem nvarchar(200),
    Unit nvarchar(50),
    ShouldTarget nvarchar(100),
    ActualTarget nvarchar(100)
)
GO
