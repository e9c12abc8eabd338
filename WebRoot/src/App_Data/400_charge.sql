-- Charges: set-up tables and procedures. T-SQL, batches separated by GO.
-- Charge item classes, parking discount programmes, bank quotas, per-house charge item pre-settings,
-- the house charge-standard change log, and the K3 prepayment settings / monthly charge rules.

-- 车位优惠方案（ChargeDiscountProgram / Add / Edit）：IsWork 1 有效 0 无效；UseTimes 已用次数
CREATE TABLE ChargeDiscountProgram (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(200),
    HouseID bigint,
    UserID bigint,
    CreateTime datetime DEFAULT getdate(),
    UpdateTime datetime DEFAULT getdate(),
    IsWork int DEFAULT 1,
    ActivityTimes int DEFAULT 0,
    UseTimes int DEFAULT 0,
    ActivityStartDate datetime,
    ActivityEndDate datetime,
    ChargeID bigint,
    ChargeObj nvarchar(500),
    ActivityRemark nvarchar(4000),
    ChargeIDLists varchar(500)
)
GO

-- 优惠方案的优惠政策：ActivityType '月数|折扣' 或 '月数|赠送月数'
CREATE TABLE ActivityTypes (
    ID int IDENTITY(1,1) PRIMARY KEY,
    DiscountProgramID int,
    ActivityType varchar(50),
    ActivityRemark nvarchar(1000),
    UserID bigint,
    CreateTime datetime DEFAULT getdate(),
    UpdateTime datetime DEFAULT getdate()
)
GO

-- 银行卡单笔限额（ChargeAllinpayBank）：银行 参数 30250025，卡类型 参数 30250020
CREATE TABLE Wygl_Charge_BankQuota (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BankID varchar(50),
    BankCode varchar(50),
    BankCardType int DEFAULT 0,
    Quota money DEFAULT 0,
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 房间个性收费项目预设置（GoodsTax.Pre）：IsWork 1 启用；PreMonth 预设月份 yyyy-MM
CREATE TABLE Wygl_ChargeItem_Pre_House (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    ChargeItemID bigint,
    IsWork int DEFAULT 0,
    PreMonth varchar(7),
    UserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 房间收费对象设置变动日志（ChargeStandardCustomerLog 列表；HouseKind 参数 1035）
CREATE TABLE Wygl_Charge_HouseChargeStandardLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AreaLandCompany nvarchar(200),
    PrecinctID bigint,
    HouseID bigint,
    HouseKind varchar(50),
    CustomerID bigint,
    ChargeStandardID bigint,
    OldCustomerName nvarchar(200),
    NewCustomerName nvarchar(200),
    AddDate datetime DEFAULT getdate(),
    ContractGetHouseDate datetime,
    MoveInDate datetime,
    UserID bigint
)
GO

-- 批量保存房间个性收费项目预设置。@SaveList：每行 'HouseID,ChargeItemID,IsWork,PreMonth'，行间以 '|' 分隔
-- （表格每行的 HouseID / ChargeItemID 与其“启用”勾选、预设月份）；已有 (HouseID, ChargeItemID) 的行更新，否则新增。
-- 返回保存的行数（>0 成功），-1 列表为空，-2 某行格式有误。
CREATE PROCEDURE Charge_ChargeItemPreHouse_Save
    @SaveList varchar(8000),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @List varchar(8000), @Row varchar(500), @Pos int, @Count int
    DECLARE @HouseID varchar(50), @ChargeItemID varchar(50), @IsWork varchar(10), @PreMonth varchar(20), @p int
    SET @List = COALESCE(@SaveList, '')
    SET @Count = 0
    IF LEN(@List) = 0
        RETURN -1
    SET @List = @List + '|'
    BEGIN TRAN
    WHILE LEN(@List) > 0
    BEGIN
        SET @Pos = CHARINDEX('|', @List)
        SET @Row = LEFT(@List, @Pos - 1)
        SET @List = SUBSTRING(@List, @Pos + 1, 8000)
        IF LEN(@Row) > 0
        BEGIN
            SET @Row = @Row + ',,,,'
            SET @p = CHARINDEX(',', @Row)
            SET @HouseID = LEFT(@Row, @p - 1)
            SET @Row = SUBSTRING(@Row, @p + 1, 500)
            SET @p = CHARINDEX(',', @Row)
            SET @ChargeItemID = LEFT(@Row, @p - 1)
            SET @Row = SUBSTRING(@Row, @p + 1, 500)
            SET @p = CHARINDEX(',', @Row)
            SET @IsWork = LEFT(@Row, @p - 1)
            SET @Row = SUBSTRING(@Row, @p + 1, 500)
            SET @p = CHARINDEX(',', @Row)
            SET @PreMonth = LEFT(@Row, @p - 1)
            IF ISNUMERIC(@HouseID) = 0 OR ISNUMERIC(@ChargeItemID) = 0
            BEGIN
                ROLLBACK
                RETURN -2
            END
            IF EXISTS (SELECT 1 FROM Wygl_ChargeItem_Pre_House WHERE HouseID = CAST(@HouseID AS bigint) AND ChargeItemID = CAST(@ChargeItemID AS bigint))
                UPDATE Wygl_ChargeItem_Pre_House
                SET IsWork = CASE WHEN @IsWork IN ('1', 'true') THEN 1 ELSE 0 END, PreMonth = @PreMonth, UserID = @UserID, UpdateDate = GETDATE()
                WHERE HouseID = CAST(@HouseID AS bigint) AND ChargeItemID = CAST(@ChargeItemID AS bigint)
            ELSE
                INSERT INTO Wygl_ChargeItem_Pre_House (HouseID, ChargeItemID, IsWork, PreMonth, UserID, UpdateDate)
                VALUES (CAST(@HouseID AS bigint), CAST(@ChargeItemID AS bigint), CASE WHEN @IsWork IN ('1', 'true') THEN 1 ELSE 0 END, @PreMonth, @UserID, GETDATE())
            SET @Count = @Count + 1
        END
    END
    COMMIT
    RETURN @Count
END
GO

-- 月度账单规则（MonthlyChargeRule，一房间一行；其余列为页面提交的规则项）：IsNatural 1 按自然月出账单，ChargeItemIDs 规则的收费项目（逗号分隔）
CREATE TABLE Wygl_Charge_MonthlyChargeRule (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    IsNatural int DEFAULT 0,
    BillDay int DEFAULT 1,
    ChargeItemIDs varchar(2000),
    MaxBillFines money DEFAULT 0,
    BillFinesFreeMode int DEFAULT 0,
    IsWaterFee int DEFAULT 0,
    BindChargeID varchar(2000),
    Remark nvarchar(500),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 月度账单规则的按月配置（MonthNum 1..12）
CREATE TABLE Wygl_Charge_MonthlyChargeRuleMonthConfig (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    MonthNum int,
    BillDay int
)
GO

-- POS 银行对账单（K3 PosBankStatement：已入账的与导入失败的日志）
CREATE TABLE Wygl_Charge_PosBankStatement (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MerchantNo varchar(50),
    MerchantName nvarchar(200),
    TradeDate varchar(10),
    TradeTime varchar(8),
    TerminalNo varchar(50),
    PosType varchar(20),
    ChargePaid money DEFAULT 0,
    SetBalance money DEFAULT 0,
    ServiceCharge money DEFAULT 0,
    PayType nvarchar(50),
    ExcelFileName nvarchar(200),
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE Wygl_Charge_PosBankStatement_Log (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MerchantNo varchar(50),
    MerchantName nvarchar(200),
    TradeDate varchar(10),
    TradeTime varchar(8),
    TerminalNo varchar(50),
    PosType varchar(20),
    ChargePaid money DEFAULT 0,
    SetBalance money DEFAULT 0,
    ServiceCharge money DEFAULT 0,
    PayType nvarchar(50),
    ExcelFileName nvarchar(200),
    FailReason nvarchar(500),
    CreateTime datetime DEFAULT getdate()
)
GO

-- 参数值的文本与上级参数类型（收款银行账号 参数 25051530：ParamText 账号，fatherParamTypeID 所属付款方式）
ALTER TABLE System_ParamValue ADD ParamText varchar(4000)
GO

ALTER TABLE System_ParamValue ADD fatherParamTypeID varchar(50)
GO

-- 参数值：收费各页下拉框所列的选项（付款方式 30350002，赠送类型 30353600，减免类型 30350016，银行 30250025，银行卡类型 30250020）
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30350002, N'付款方式', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30353600, N'开发商赠送类型', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30350016, N'减免类型', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30250025, N'代扣银行', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (30250020, N'银行卡类型', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30350002, 1, '1', N'现金', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30350002, 2, '2', N'银行转账', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30353600, 1, '1', N'物业费赠送', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30353600, 2, '2', N'车位费赠送', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30350016, 1, '1', N'政策减免', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30350016, 2, '2', N'特殊减免', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30250025, 1, '102', N'工商银行', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30250025, 2, '105', N'建设银行', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30250020, 1, '1', N'借记卡', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (30250020, 2, '2', N'信用卡', 2)
GO

-- 分账套连接（ChargeItemInfoXml 按 DbID 取）：分区 1、2 都是本库（同 030 的数据库分区）
INSERT INTO Wygl_System_SubConnConfig (DBID, ConnString) VALUES ('1', 'Data Source=127.0.0.1,14330;Initial Catalog=wygl;User ID=wygl;Password=wygl')
INSERT INTO Wygl_System_SubConnConfig (DBID, ConnString) VALUES ('2', 'Data Source=127.0.0.1,14330;Initial Catalog=wygl;User ID=wygl;Password=wygl')
GO
