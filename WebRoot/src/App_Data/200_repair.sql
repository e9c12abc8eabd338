-- 维保修模块（CrmManagement/RepairManagement，ServiceLib.RepairManagement）：表与存储过程
-- Base data (persons, questions, construction units, visas, regions, coefficients, tax rates, check dates,
-- exemptions, examine settings), repair orders with their details, assign jobs and their check / review,
-- and the repair reports. Paged lists (…_GetByQuery) run the caller's @Condition / @OrderBy as dynamic SQL and
-- give two result sets: the page, then the total count.

-- ============================================================ tables

-- 部门排序串（SystemDepartment 的部门列表按 A.OrderStr 排序；打印页取用户部门时读它；另一文件已加时不再加）。varchar：the stand-in maps no types in ALTER TABLE ADD
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'orderstr')
    ALTER TABLE System_Department ADD OrderStr varchar(200)
GO

-- 维修人员：PrecinctID 为所属管理处ID串（逗号分隔）；RepairJob 1 维修技工、2 维修技师、3 维修监理
CREATE TABLE SR_RepairPerson (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID nvarchar(max),
    Name nvarchar(50),
    IDCardNum nvarchar(50),
    EMSAccount nvarchar(50),
    RepairJob int DEFAULT 1,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 标准化问题（三级树：LayerID 1、2 分类，3 问题）；AncestorName 为上级名称-本级名称
CREATE TABLE SR_RepairQuestion (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParentID bigint DEFAULT 0,
    LayerID int DEFAULT 1,
    OrderID int DEFAULT 0,
    QuestionName nvarchar(200),
    AncestorName nvarchar(1000),
    QuestionTab nvarchar(200),
    QuestionType nvarchar(200),
    MaterialType nvarchar(200),
    QuestionReason nvarchar(500),
    QuestionExtent nvarchar(200),
    ResponsibleUnit nvarchar(200),
    ApplicationScope nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 施工单位（LayerID 1 施工单位，2 施工班组）
CREATE TABLE SR_RepairConstruction (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint DEFAULT 0,
    ParentID bigint DEFAULT 0,
    LayerID int DEFAULT 1,
    Code nvarchar(50),
    ConstructionName nvarchar(200),
    AncestorName nvarchar(1000),
    OrderID int DEFAULT 0,
    Remark nvarchar(500),
    IsClose int DEFAULT 0,
    PhoneNum nvarchar(50),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 签证项目（LayerID 1、2 分类（2 带编码），3 签证项目）；VisaNo 为管理处内的总序号
CREATE TABLE SR_RepairVisa (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint DEFAULT 0,
    ParentID bigint DEFAULT 0,
    LayerID int DEFAULT 1,
    Code nvarchar(50),
    VisaName nvarchar(200),
    AncestorName nvarchar(1000),
    OrderID int DEFAULT 0,
    Remark nvarchar(500),
    Brand nvarchar(100),
    Unit nvarchar(50),
    IsJY nvarchar(50),
    MaterialPrice float DEFAULT 0,
    MaterialLoss float DEFAULT 0,
    OtherFee float DEFAULT 0,
    DismantlePrice float DEFAULT 0,
    IsClose int DEFAULT 0,
    CalTaxRate int DEFAULT 0,
    VisaNo nvarchar(50),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 项目归属地区（每个管理处一行，由同步生成）
CREATE TABLE SR_RepairRegion (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    RegionName nvarchar(100),
    WYName nvarchar(100),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 维保修系数
CREATE TABLE SR_RepairCoefficient (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DaysFromContract int DEFAULT 0,
    Coefficient decimal(18,4) DEFAULT 0,
    HouseCountRate decimal(18,4) DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 维保修税率（按管理处；SumRate 综合费率，百分数）
CREATE TABLE SR_RepairTaxRate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    SumRate decimal(18,4) DEFAULT 0,
    ProfitRate decimal(18,4) DEFAULT 0,
    TaxRate decimal(18,4) DEFAULT 0,
    IsClose int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 房屋延时起算（检查）日期：每个房屋一行；CheckDate 以 yyyy-MM-dd 文本存放（列表按 ISNULL(a.CheckDate,'') 判断是否设置）
CREATE TABLE SR_RepairCheckDate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint,
    CheckDate nvarchar(30),
    IsChecked int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 免考核设置：HouseType 1 项目（HouseID = PrecinctID）、2 房号
CREATE TABLE SR_RepairExempt (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint,
    HouseID bigint,
    HouseType int DEFAULT 1,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 考核设置（按报表菜单一行）
CREATE TABLE SR_RepairExamine (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MenuID nvarchar(50),
    ReportMenu int DEFAULT 0,
    HistoryRepairDay int DEFAULT 0,
    DayCoefficient decimal(18,4) DEFAULT 0,
    MaxDay int DEFAULT 0,
    OneMonthCoefficient decimal(18,4) DEFAULT 0,
    TwoMonthCoefficient decimal(18,4) DEFAULT 0,
    ThreeMonthCoefficient decimal(18,4) DEFAULT 0,
    FourMonthCoefficient decimal(18,4) DEFAULT 0,
    FiveMonthCoefficient decimal(18,4) DEFAULT 0,
    SixMonthCoefficient decimal(18,4) DEFAULT 0,
    SevenMonthCoefficient decimal(18,4) DEFAULT 0,
    EightMonthCoefficient decimal(18,4) DEFAULT 0,
    NineMonthCoefficient decimal(18,4) DEFAULT 0,
    TenMonthCoefficient decimal(18,4) DEFAULT 0,
    ElevenMonthCoefficient decimal(18,4) DEFAULT 0,
    TwelveMonthCoefficient decimal(18,4) DEFAULT 0,
    ThirteenUpMonthCoefficient decimal(18,4) DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 维保修单：ServiceKind 1 地产（需审核）、0 物业；State 0 处理中、1 完成、2 关闭；IsDiscard 1 作废；IsAudit 1 已审核
CREATE TABLE SR_Repair (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServicesID nvarchar(50),
    ServiceID bigint DEFAULT 0,
    PrecinctID bigint DEFAULT 0,
    CustomerRoomID bigint DEFAULT 0,
    CustomerID bigint DEFAULT 0,
    ContactName nvarchar(50),
    ContactPhone nvarchar(100),
    ContractMoveInDate datetime,
    NoticeMoveInDate datetime,
    DeliverDate datetime,
    Remark nvarchar(max),
    ServiceKind int DEFAULT 0,
    IsBreak int DEFAULT 0,
    MakeUpStatus int DEFAULT 0,
    MakeUpDate datetime,
    ReceptionUserID bigint DEFAULT 0,
    ReceptionDate datetime,
    ArriveDate datetime,
    AccomplishTime datetime,
    BackDate datetime,
    State int DEFAULT 0,
    IsAudit int DEFAULT 0,
    AuditUserID bigint,
    AuditDate datetime,
    AuditRemark nvarchar(500),
    IsDiscard int DEFAULT 0,
    DiscardUserID bigint,
    DiscardDate datetime,
    IsToService int DEFAULT 0,
    ToServiceDate datetime,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 维保修明细（一条报修内容：标准化问题、施工班组）
CREATE TABLE SR_RepairDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RepairID bigint,
    OrderID int DEFAULT 0,
    Content nvarchar(1000),
    QuestionID bigint DEFAULT 0,
    ConstructionID bigint DEFAULT 0,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 明细的签证项目：CalcPrice 单价（材料价×(1+损耗%)+其它费+拆除价，计税的再×(1+管理处综合费率%)），Subtotal = CalcPrice × ProjectCount
CREATE TABLE SR_RepairDetailVisa (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RepairID bigint,
    RepairDetailID bigint,
    VisaID bigint,
    ProjectCount decimal(18,4) DEFAULT 0,
    CalcPrice decimal(18,2) DEFAULT 0,
    Subtotal decimal(18,2) DEFAULT 0
)
GO

-- 派工：AssignJobType 1..9（见派工记录页）；Status 1 待审核、2 审核逾期、3 待审阅（已检查）、4 审阅逾期、5 已审阅（已复核）
CREATE TABLE SR_RepairAssignJob (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RepairID bigint DEFAULT 0,
    RepairDetailID bigint DEFAULT 0,
    PrecinctID bigint DEFAULT 0,
    AssignJobType int DEFAULT 9,
    PersonID bigint DEFAULT 0,
    StandardWorkHours decimal(18,2) DEFAULT 0,
    RepairTimeCost decimal(18,2) DEFAULT 0,
    AssignDate datetime,
    Remark nvarchar(500),
    Status int DEFAULT 1,
    CheckUserID bigint,
    CheckDate datetime,
    ReviewUserID bigint,
    ReviewDate datetime,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- ============================================================ 维修人员

CREATE PROCEDURE SR_RepairPerson_Get @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Names nvarchar(max)
    SELECT @Names = ISNULL((SELECT ',' + h.HouseName FROM SR_RepairPerson p, House h
        WHERE p.ID = @ID AND CHARINDEX(',' + CAST(h.ID AS varchar(20)) + ',', ',' + ISNULL(p.PrecinctID, '') + ',') > 0
        ORDER BY h.ID FOR XML PATH('')), '')
    IF LEN(@Names) > 0 SET @Names = SUBSTRING(@Names, 2, LEN(@Names))
    SELECT a.ID, a.PrecinctID, @Names AS HouseName, a.Name, a.IDCardNum, a.EMSAccount, a.RepairJob
    FROM SR_RepairPerson a WHERE a.ID = @ID
END
GO

CREATE PROCEDURE SR_RepairPerson_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID DESC'
    SET @From = N' FROM (SELECT p.*, cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName,'
        + N' ISNULL(SUBSTRING((SELECT '','' + h.HouseName FROM House h WHERE CHARINDEX('','' + CAST(h.ID AS varchar(20)) + '','', '','' + ISNULL(p.PrecinctID, '''') + '','') > 0 ORDER BY h.ID FOR XML PATH('''')), 2, 4000), '''') AS PrecinctName'
        + N' FROM SR_RepairPerson p LEFT JOIN System_Users cu ON cu.UserID = p.CreateUserID LEFT JOIN System_Users uu ON uu.UserID = p.UpdateUserID) a WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*' + @From + N') t WHERE t.IndexID > '
        + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 人员树：根下为有维修人员的管理处，管理处下为其人员
CREATE PROCEDURE SR_RepairPerson_GetTreeNode @ParentID bigint, @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF @ParentID = 0
        SELECT h.ID, h.HouseName AS Name, 1 AS HasChildren FROM House h
        WHERE h.Level = 1 AND EXISTS (SELECT 1 FROM SR_RepairPerson p WHERE CHARINDEX(',' + CAST(h.ID AS varchar(20)) + ',', ',' + ISNULL(p.PrecinctID, '') + ',') > 0)
        ORDER BY h.ID
    ELSE
        SELECT p.ID, p.Name, 0 AS HasChildren FROM SR_RepairPerson p
        WHERE CHARINDEX(',' + CAST(@ParentID AS varchar(20)) + ',', ',' + ISNULL(p.PrecinctID, '') + ',') > 0
        ORDER BY p.ID
END
GO

-- ============================================================ 标准化问题

CREATE PROCEDURE SR_RepairQuestion_Get @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, ISNULL(p.AncestorName, '') AS ParentAncestorName,
        (SELECT ISNULL(MAX(c.OrderID), 0) FROM SR_RepairQuestion c WHERE c.ParentID = a.ID) AS ChildMaxOrderID
    FROM SR_RepairQuestion a LEFT JOIN SR_RepairQuestion p ON p.ID = a.ParentID
    WHERE a.ID = @ID
END
GO

-- 保存（ID 为 0 时新增）：同一上级下名称重复返回 -100；成功返回ID
CREATE PROCEDURE SR_RepairQuestion_TreeInsertUpdate @ID bigint, @ParentID bigint, @OrderID int, @QuestionName nvarchar(200),
    @QuestionTab nvarchar(200) = '', @QuestionType nvarchar(200) = '', @MaterialType nvarchar(200) = '', @QuestionReason nvarchar(500) = '',
    @QuestionExtent nvarchar(200) = '', @ResponsibleUnit nvarchar(200) = '', @ApplicationScope nvarchar(500) = '', @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LayerID int, @ParentName nvarchar(1000), @OldName nvarchar(1000), @NewName nvarchar(1000)
    IF EXISTS (SELECT 1 FROM SR_RepairQuestion WHERE ParentID = @ParentID AND QuestionName = @QuestionName AND ID <> @ID)
        RETURN -100
    SET @LayerID = 1
    SET @ParentName = ''
    SELECT @LayerID = LayerID + 1, @ParentName = ISNULL(AncestorName, '') + '-' FROM SR_RepairQuestion WHERE ID = @ParentID
    SET @NewName = @ParentName + @QuestionName
    IF @ID = 0
    BEGIN
        INSERT INTO SR_RepairQuestion (ParentID, LayerID, OrderID, QuestionName, AncestorName, QuestionTab, QuestionType, MaterialType,
            QuestionReason, QuestionExtent, ResponsibleUnit, ApplicationScope, CreateUserID, CreateDate)
        VALUES (@ParentID, @LayerID, @OrderID, @QuestionName, @NewName, @QuestionTab, @QuestionType, @MaterialType,
            @QuestionReason, @QuestionExtent, @ResponsibleUnit, @ApplicationScope, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
    BEGIN
        SELECT @OldName = AncestorName FROM SR_RepairQuestion WHERE ID = @ID
        UPDATE SR_RepairQuestion SET ParentID = @ParentID, LayerID = @LayerID, OrderID = @OrderID, QuestionName = @QuestionName, AncestorName = @NewName,
            QuestionTab = @QuestionTab, QuestionType = @QuestionType, MaterialType = @MaterialType, QuestionReason = @QuestionReason,
            QuestionExtent = @QuestionExtent, ResponsibleUnit = @ResponsibleUnit, ApplicationScope = @ApplicationScope,
            UpdateUserID = @UserID, UpdateDate = GETDATE()
        WHERE ID = @ID
        -- 下级的全称随之改变
        UPDATE SR_RepairQuestion SET AncestorName = @NewName + SUBSTRING(AncestorName, LEN(@OldName) + 1, 1000)
        WHERE LEFT(AncestorName, LEN(@OldName) + 1) = @OldName + '-' AND ID <> @ID
    END
    RETURN @ID
END
GO

-- 删除：有下级或已被维保修单选择时返回 -1
CREATE PROCEDURE SR_RepairQuestion_Delete @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM SR_RepairQuestion WHERE ParentID = @ID) OR EXISTS (SELECT 1 FROM SR_RepairDetail WHERE QuestionID = @ID)
        RETURN -1
    DELETE FROM SR_RepairQuestion WHERE ID = @ID
    RETURN 1
END
GO

CREATE PROCEDURE SR_RepairQuestion_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.OrderID, a.ID'
    SET @From = N' FROM SR_RepairQuestion a LEFT JOIN SR_RepairQuestion parent ON parent.ID = a.ParentID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*, parent.QuestionName AS ParentName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 维保修单所选的问题（a 明细，b 问题）
CREATE PROCEDURE SR_RepairQuestion_GetByQueryByRepairID @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID'
    SET @From = N' FROM SR_RepairDetail a JOIN SR_RepairQuestion b ON b.ID = a.QuestionID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, b.*, a.ID AS RepairDetailID, a.RepairID, a.Content' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 问题树的一层；@RepairID 大于 0 时第三级只列该单所选的问题
CREATE PROCEDURE SR_RepairQuestion_GetTreeNode @ParentID bigint, @RepairID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.ID, a.QuestionName, a.LayerID,
        CASE WHEN EXISTS (SELECT 1 FROM SR_RepairQuestion c WHERE c.ParentID = a.ID) THEN 1 ELSE 0 END AS HasChildren
    FROM SR_RepairQuestion a
    WHERE a.ParentID = @ParentID
      AND (@RepairID = 0 OR a.LayerID < 3 OR EXISTS (SELECT 1 FROM SR_RepairDetail d WHERE d.RepairID = @RepairID AND d.QuestionID = a.ID))
    ORDER BY a.OrderID, a.ID
END
GO

-- ============================================================ 施工单位

CREATE PROCEDURE SR_RepairConstruction_GetCode
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n bigint
    SELECT @n = ISNULL(MAX(ID), 0) + 1 FROM SR_RepairConstruction
    WHILE EXISTS (SELECT 1 FROM SR_RepairConstruction WHERE Code = RIGHT('000000' + CAST(@n AS varchar(20)), 6))
        SET @n = @n + 1
    SELECT RIGHT('000000' + CAST(@n AS varchar(20)), 6) AS Code
END
GO

CREATE PROCEDURE SR_RepairConstruction_Get @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, ISNULL(p.AncestorName, '') AS ParentAncestorName, ISNULL(h.HouseName, '') AS PrecinctName,
        (SELECT ISNULL(MAX(c.OrderID), 0) FROM SR_RepairConstruction c WHERE c.ParentID = a.ID) AS ChildMaxOrderID
    FROM SR_RepairConstruction a
    LEFT JOIN SR_RepairConstruction p ON p.ID = a.ParentID
    LEFT JOIN House h ON h.ID = a.PrecinctID
    WHERE a.ID = @ID
END
GO

-- 保存：编码重复 -100，一级施工单位名称重复 -200；成功返回ID
CREATE PROCEDURE SR_RepairConstruction_TreeInsertUpdate @ID bigint, @PrecinctID bigint = 0, @Code nvarchar(50), @ParentID bigint = 0,
    @ConstructionName nvarchar(200), @OrderID int = 0, @Remark nvarchar(500) = '', @UserID bigint = 0, @IsClose int = 0, @PhoneNum nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LayerID int, @ParentName nvarchar(1000), @OldName nvarchar(1000), @NewName nvarchar(1000)
    IF EXISTS (SELECT 1 FROM SR_RepairConstruction WHERE Code = @Code AND ID <> @ID)
        RETURN -100
    IF @ParentID = 0 AND EXISTS (SELECT 1 FROM SR_RepairConstruction WHERE ParentID = 0 AND ConstructionName = @ConstructionName AND ID <> @ID)
        RETURN -200
    SET @LayerID = 1
    SET @ParentName = ''
    SELECT @LayerID = LayerID + 1, @ParentName = ISNULL(AncestorName, '') + '-' FROM SR_RepairConstruction WHERE ID = @ParentID
    SET @NewName = @ParentName + @ConstructionName
    IF @ID = 0
    BEGIN
        INSERT INTO SR_RepairConstruction (PrecinctID, ParentID, LayerID, Code, ConstructionName, AncestorName, OrderID, Remark, IsClose, PhoneNum, CreateUserID, CreateDate)
        VALUES (@PrecinctID, @ParentID, @LayerID, @Code, @ConstructionName, @NewName, @OrderID, @Remark, @IsClose, @PhoneNum, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
    BEGIN
        SELECT @OldName = AncestorName FROM SR_RepairConstruction WHERE ID = @ID
        UPDATE SR_RepairConstruction SET PrecinctID = @PrecinctID, ParentID = @ParentID, LayerID = @LayerID, Code = @Code, ConstructionName = @ConstructionName,
            AncestorName = @NewName, OrderID = @OrderID, Remark = @Remark, IsClose = @IsClose, PhoneNum = @PhoneNum, UpdateUserID = @UserID, UpdateDate = GETDATE()
        WHERE ID = @ID
        UPDATE SR_RepairConstruction SET AncestorName = @NewName + SUBSTRING(AncestorName, LEN(@OldName) + 1, 1000)
        WHERE ParentID = @ID
    END
    RETURN @ID
END
GO

-- 删除一个施工单位 / 班组：有下级或已被维保修单选择时返回 -1
CREATE PROCEDURE SR_RepairConstruction_Delete @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM SR_RepairConstruction WHERE ParentID = @ID) OR EXISTS (SELECT 1 FROM SR_RepairDetail WHERE ConstructionID = @ID)
        RETURN -1
    DELETE FROM SR_RepairConstruction WHERE ID = @ID
    RETURN 1
END
GO

-- 所列一级施工单位（名称逗号分隔）的班组是否已被维保修单选择：是则 -1
CREATE PROCEDURE SR_RepairConstruction_Judge @AncestorName nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF COALESCE(@AncestorName, '') = '' RETURN 1
    IF EXISTS (SELECT 1 FROM SR_RepairConstruction t JOIN SR_RepairConstruction c ON c.ParentID = t.ID JOIN SR_RepairDetail d ON d.ConstructionID = c.ID
               WHERE t.ParentID = 0 AND CHARINDEX(',' + t.ConstructionName + ',', ',' + @AncestorName + ',') > 0)
        RETURN -1
    RETURN 1
END
GO

-- 删除所选（逗号分隔的ID）；其中有已被维保修单选择的班组时不删并返回 -1
CREATE PROCEDURE SR_RepairConstruction_DeleteByIDs @IDs nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM SR_RepairDetail d WHERE CHARINDEX(',' + CAST(d.ConstructionID AS varchar(20)) + ',', ',' + @IDs + ',') > 0)
        RETURN -1
    DELETE FROM SR_RepairConstruction WHERE CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + @IDs + ',') > 0
    RETURN @@ROWCOUNT + 1
END
GO

-- 按名称删除一级施工单位及其班组；班组按其 AncestorName（上级名称-班组名称）找，列表页先已删去所选的一级施工单位
CREATE PROCEDURE SR_RepairConstruction_DeleteByName @AncestorName nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF COALESCE(@AncestorName, '') = '' RETURN 1
    DELETE FROM SR_RepairConstruction WHERE ParentID <> 0 AND CHARINDEX(',' + LEFT(AncestorName, LEN(AncestorName) - LEN(ConstructionName) - 1) + ',', ',' + @AncestorName + ',') > 0
    DELETE FROM SR_RepairConstruction WHERE ParentID = 0 AND CHARINDEX(',' + ConstructionName + ',', ',' + @AncestorName + ',') > 0
    RETURN 1
END
GO

CREATE PROCEDURE SR_RepairConstruction_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.AncestorName, a.ID'
    SET @From = N' FROM SR_RepairConstruction a LEFT JOIN SR_RepairConstruction parent ON parent.ID = a.ParentID LEFT JOIN House h ON h.ID = a.PrecinctID'
        + N' LEFT JOIN System_Users cu ON cu.UserID = a.CreateUserID LEFT JOIN System_Users uu ON uu.UserID = a.UpdateUserID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*, parent.ConstructionName AS ParentName, h.HouseName AS PrecinctName,'
        + N' cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 施工单位树的一层：@ShowOpen 1 只列未关闭的；@ShowAll 0 且给了管理处时，班组只列该管理处的（及不分管理处的）；@KeyMessage 按名称、编码过滤班组
CREATE PROCEDURE SR_RepairConstruction_GetTreeNode @ParentID bigint, @PrecinctID bigint = 0, @ShowAll int = 0, @ShowOpen int = 0,
    @KeyMessage nvarchar(200) = '', @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.ID, a.LayerID, a.Code, a.ConstructionName,
        CASE WHEN EXISTS (SELECT 1 FROM SR_RepairConstruction c WHERE c.ParentID = a.ID) THEN 1 ELSE 0 END AS HasChildren
    FROM SR_RepairConstruction a
    WHERE a.ParentID = @ParentID
      AND (@ShowOpen <> 1 OR ISNULL(a.IsClose, 0) = 0)
      AND (a.LayerID = 1 OR @ShowAll = 1 OR @PrecinctID = 0 OR ISNULL(a.PrecinctID, 0) IN (0, @PrecinctID))
      AND (a.LayerID = 1 OR COALESCE(@KeyMessage, '') = '' OR a.ConstructionName LIKE '%' + @KeyMessage + '%' OR a.Code LIKE '%' + @KeyMessage + '%')
    ORDER BY a.OrderID, a.ID
END
GO

-- ============================================================ 签证项目

CREATE PROCEDURE SR_RepairVisa_Get @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, ISNULL(p.AncestorName, '') AS ParentAncestorName, ISNULL(h.HouseName, '') AS HouseName,
        (SELECT ISNULL(MAX(c.OrderID), 0) FROM SR_RepairVisa c WHERE c.ParentID = a.ID) AS ChildMaxOrderID
    FROM SR_RepairVisa a
    LEFT JOIN SR_RepairVisa p ON p.ID = a.ParentID
    LEFT JOIN House h ON h.ID = a.PrecinctID
    WHERE a.ID = @ID
END
GO

-- 下一个总序号（管理处内签证项目的序号）
CREATE PROCEDURE SR_RepairVisa_GetVisaNo @ParentID bigint = 0, @PrecinctID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    SELECT @n = COUNT(1) + 1 FROM SR_RepairVisa WHERE ISNULL(PrecinctID, 0) = @PrecinctID AND ISNULL(VisaNo, '') <> ''
    WHILE EXISTS (SELECT 1 FROM SR_RepairVisa WHERE ISNULL(PrecinctID, 0) = @PrecinctID AND VisaNo = CAST(@n AS nvarchar(50)))
        SET @n = @n + 1
    SELECT CAST(@n AS nvarchar(50)) AS VisaNo
END
GO

-- 保存：总序号在管理处内重复 -1，同一上级下签证名称重复 -2；成功返回ID
CREATE PROCEDURE SR_RepairVisa_TreeInsertUpdate @ID bigint, @ParentID bigint = 0, @VisaName nvarchar(200), @OrderID int = 0, @Remark nvarchar(500) = '',
    @UserID bigint = 0, @Brand nvarchar(100) = '', @Unit nvarchar(50) = '', @IsJY nvarchar(50) = '', @MaterialPrice float = 0, @MaterialLoss float = 0,
    @OtherFee float = 0, @DismantlePrice float = 0, @Code nvarchar(50) = '', @IsClose int = 0, @PrecinctID bigint = 0, @CalTaxRate int = 0, @VisaNo nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LayerID int, @ParentName nvarchar(1000), @OldName nvarchar(1000), @NewName nvarchar(1000)
    IF COALESCE(@VisaNo, '') <> '' AND EXISTS (SELECT 1 FROM SR_RepairVisa WHERE ISNULL(PrecinctID, 0) = ISNULL(@PrecinctID, 0) AND VisaNo = @VisaNo AND ID <> @ID)
        RETURN -1
    IF EXISTS (SELECT 1 FROM SR_RepairVisa WHERE ParentID = @ParentID AND VisaName = @VisaName AND ISNULL(PrecinctID, 0) = ISNULL(@PrecinctID, 0) AND ID <> @ID)
        RETURN -2
    SET @LayerID = 1
    SET @ParentName = ''
    SELECT @LayerID = LayerID + 1, @ParentName = ISNULL(AncestorName, '') + '-' FROM SR_RepairVisa WHERE ID = @ParentID
    SET @NewName = @ParentName + @VisaName
    IF @ID = 0
    BEGIN
        INSERT INTO SR_RepairVisa (PrecinctID, ParentID, LayerID, Code, VisaName, AncestorName, OrderID, Remark, Brand, Unit, IsJY, MaterialPrice, MaterialLoss,
            OtherFee, DismantlePrice, IsClose, CalTaxRate, VisaNo, CreateUserID, CreateDate)
        VALUES (@PrecinctID, @ParentID, @LayerID, @Code, @VisaName, @NewName, @OrderID, @Remark, @Brand, @Unit, @IsJY, @MaterialPrice, @MaterialLoss,
            @OtherFee, @DismantlePrice, @IsClose, @CalTaxRate, @VisaNo, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
    BEGIN
        SELECT @OldName = AncestorName FROM SR_RepairVisa WHERE ID = @ID
        UPDATE SR_RepairVisa SET PrecinctID = @PrecinctID, ParentID = @ParentID, LayerID = @LayerID, Code = @Code, VisaName = @VisaName, AncestorName = @NewName,
            OrderID = @OrderID, Remark = @Remark, Brand = @Brand, Unit = @Unit, IsJY = @IsJY, MaterialPrice = @MaterialPrice, MaterialLoss = @MaterialLoss,
            OtherFee = @OtherFee, DismantlePrice = @DismantlePrice, IsClose = @IsClose, CalTaxRate = @CalTaxRate, VisaNo = @VisaNo,
            UpdateUserID = @UserID, UpdateDate = GETDATE()
        WHERE ID = @ID
        UPDATE SR_RepairVisa SET AncestorName = @NewName + SUBSTRING(AncestorName, LEN(@OldName) + 1, 1000)
        WHERE LEFT(AncestorName, LEN(@OldName) + 1) = @OldName + '-' AND ID <> @ID
    END
    RETURN @ID
END
GO

-- 删除：有下级或已被维保修单选择时返回 -1
CREATE PROCEDURE SR_RepairVisa_Delete @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM SR_RepairVisa WHERE ParentID = @ID) OR EXISTS (SELECT 1 FROM SR_RepairDetailVisa WHERE VisaID = @ID)
        RETURN -1
    DELETE FROM SR_RepairVisa WHERE ID = @ID
    RETURN 1
END
GO

CREATE PROCEDURE SR_RepairVisa_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.OrderID, a.ID'
    SET @From = N' FROM SR_RepairVisa a LEFT JOIN SR_RepairVisa parent ON parent.ID = a.ParentID LEFT JOIN House h ON h.ID = a.PrecinctID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*, parent.Code AS ParentCode, parent.VisaName AS ParentName,'
        + N' h.HouseName AS PrecinctName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 签证树的一层：给了管理处时只列该管理处的（及不分管理处的）；@ShowOpen 1 只列未关闭的
CREATE PROCEDURE SR_RepairVisa_GetTreeNode @ParentID bigint, @PrecinctID bigint = 0, @ShowOpen int = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.ID, a.LayerID, a.Code, a.VisaName,
        CASE WHEN EXISTS (SELECT 1 FROM SR_RepairVisa c WHERE c.ParentID = a.ID) THEN 1 ELSE 0 END AS HasChildren
    FROM SR_RepairVisa a
    WHERE a.ParentID = @ParentID
      AND (@PrecinctID = 0 OR ISNULL(a.PrecinctID, 0) IN (0, @PrecinctID))
      AND (@ShowOpen <> 1 OR ISNULL(a.IsClose, 0) = 0)
    ORDER BY a.OrderID, a.ID
END
GO

-- ============================================================ 项目归属地区

-- 列表：b 地区设置，a 项目（管理处）
CREATE PROCEDURE SR_RepairRegion_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID DESC'
    SET @From = N' FROM SR_RepairRegion b JOIN House a ON a.ID = b.PrecinctID LEFT JOIN System_Users cu ON cu.UserID = b.CreateUserID'
        + N' LEFT JOIN System_Users uu ON uu.UserID = b.UpdateUserID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, b.ID, b.PrecinctID, a.HouseName, b.RegionName, b.WYName,'
        + N' b.CreateDate, b.UpdateDate, cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 地区下的项目
CREATE PROCEDURE SR_RepairRegion_GetByQueryPrecinct @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID'
    SET @From = N' FROM SR_RepairRegion b JOIN House a ON a.ID = b.PrecinctID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, b.ID, b.PrecinctID, a.HouseName AS PrecinctName, b.RegionName, b.WYName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 同步：为还没有地区设置的项目（管理处）各加一行；返回新加的行数 + 1
CREATE PROCEDURE SR_RepairRegion_Sync @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO SR_RepairRegion (PrecinctID, RegionName, WYName, CreateUserID, CreateDate)
    SELECT h.ID, '', '', @UserID, GETDATE() FROM House h
    WHERE h.Level = 1 AND NOT EXISTS (SELECT 1 FROM SR_RepairRegion r WHERE r.PrecinctID = h.ID)
    RETURN @@ROWCOUNT + 1
END
GO

-- ============================================================ 维保修系数、税率

CREATE PROCEDURE SR_RepairCoefficient_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.DaysFromContract, a.ID'
    SET @From = N' FROM SR_RepairCoefficient a LEFT JOIN System_Users cu ON cu.UserID = a.CreateUserID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*, cu.UserName AS CreateUserName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

CREATE PROCEDURE SR_RepairTaxRate_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID DESC'
    SET @From = N' FROM SR_RepairTaxRate a LEFT JOIN House b ON b.ID = a.PrecinctID LEFT JOIN System_Users cu ON cu.UserID = a.CreateUserID'
        + N' LEFT JOIN System_Users uu ON uu.UserID = a.UpdateUserID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*, b.HouseName AS PrecinctName,'
        + N' cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- ============================================================ 延时起算（检查）日期

-- 设置所列房屋（逗号分隔的ID）的日期：已有行改，没有的加；返回处理的房屋数
CREATE PROCEDURE SR_RepairCheckDate_Save @HouseIDs nvarchar(max), @CheckDate varchar(30), @UserID bigint, @IsChecked int = 1
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @d nvarchar(30), @n int
    SET @d = CONVERT(varchar(10), CAST(@CheckDate AS datetime), 120)
    UPDATE SR_RepairCheckDate SET CheckDate = @d, IsChecked = @IsChecked, UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CHARINDEX(',' + CAST(HouseID AS varchar(20)) + ',', ',' + @HouseIDs + ',') > 0
    SET @n = @@ROWCOUNT
    INSERT INTO SR_RepairCheckDate (HouseID, CheckDate, IsChecked, CreateUserID, CreateDate)
    SELECT h.ID, @d, @IsChecked, @UserID, GETDATE() FROM House h
    WHERE CHARINDEX(',' + CAST(h.ID AS varchar(20)) + ',', ',' + @HouseIDs + ',') > 0
      AND NOT EXISTS (SELECT 1 FROM SR_RepairCheckDate c WHERE c.HouseID = h.ID)
    SET @n = @n + @@ROWCOUNT
    IF @n = 0 RETURN -1
    RETURN @n
END
GO

-- 列表：a 日期设置，b 房屋；ID 为房屋ID
CREATE PROCEDURE SR_RepairCheckDate_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'b.AncestorID, b.ID'
    SET @From = N' FROM SR_RepairCheckDate a JOIN House b ON b.ID = a.HouseID LEFT JOIN System_Users cu ON cu.UserID = a.CreateUserID'
        + N' LEFT JOIN System_Users uu ON uu.UserID = a.UpdateUserID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, b.ID, a.HouseID, b.HouseName, a.CheckDate, b.ContractGetHouseDate,'
        + N' a.IsChecked, CASE WHEN ISNULL(a.CheckDate, '''') <> '''' THEN ''是'' ELSE ''否'' END AS IsCheck, a.CreateDate, a.UpdateDate,'
        + N' cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 同步房屋：为还没有行的房屋（管理处以下）各加一行；返回新加的行数 + 1
CREATE PROCEDURE SR_RepairCheckDate_SyncPrecinct @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO SR_RepairCheckDate (HouseID, IsChecked, CreateUserID, CreateDate)
    SELECT h.ID, 0, @UserID, GETDATE() FROM House h
    WHERE ISNULL(h.Level, 0) <> 1 AND NOT EXISTS (SELECT 1 FROM SR_RepairCheckDate c WHERE c.HouseID = h.ID)
    RETURN @@ROWCOUNT + 1
END
GO

-- ============================================================ 免考核设置

-- 保存所列项目 / 房号（逗号分隔的ID）：已设置的只记更新人，没有的加；@ID 为最后一行的ID
CREATE PROCEDURE SR_RepairExempt_Save @HouseIDs nvarchar(max), @HouseType int, @UserID bigint, @ID bigint OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    UPDATE SR_RepairExempt SET UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE CHARINDEX(',' + CAST(HouseID AS varchar(20)) + ',', ',' + @HouseIDs + ',') > 0
    SET @n = @@ROWCOUNT
    INSERT INTO SR_RepairExempt (PrecinctID, HouseID, HouseType, CreateUserID, CreateDate)
    SELECT CASE WHEN @HouseType = 1 THEN h.ID ELSE ISNULL(NULLIF(h.PrecinctID, 0), h.ID) END, h.ID, @HouseType, @UserID, GETDATE()
    FROM House h
    WHERE CHARINDEX(',' + CAST(h.ID AS varchar(20)) + ',', ',' + @HouseIDs + ',') > 0
      AND NOT EXISTS (SELECT 1 FROM SR_RepairExempt e WHERE e.HouseID = h.ID)
    SET @n = @n + @@ROWCOUNT
    SELECT @ID = ISNULL(MAX(ID), 0) FROM SR_RepairExempt WHERE CHARINDEX(',' + CAST(HouseID AS varchar(20)) + ',', ',' + @HouseIDs + ',') > 0
    IF @n = 0 RETURN -1
    RETURN @n
END
GO

CREATE PROCEDURE SR_RepairExempt_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID DESC'
    SET @From = N' FROM SR_RepairExempt a LEFT JOIN House p ON p.ID = a.PrecinctID LEFT JOIN House b ON b.ID = a.HouseID'
        + N' LEFT JOIN System_Users cu ON cu.UserID = a.CreateUserID LEFT JOIN System_Users uu ON uu.UserID = a.UpdateUserID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*, p.HouseName AS PrecinctName,'
        + N' CASE WHEN a.HouseID = a.PrecinctID THEN '''' ELSE b.HouseName END AS HouseRoomName, CASE WHEN a.HouseID = a.PrecinctID THEN '''' ELSE b.HouseName END AS HouseName,'
        + N' cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO
