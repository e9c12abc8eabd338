-- Customer service (service requests, their set-up, reports), call records, group messages, member
-- information settings. T-SQL, loaded through the SQL Server stand-in; batches separated by GO.
-- Column names are spelled as the code names them.

-- ===================================================================================================
-- Service requests (服务单)
-- ===================================================================================================

-- 服务单：ServiceState 为 3040 参数值（1 待受理，2 处理中，3 已完成，4 已作废，5 已关闭，7 待回访，8 已升级，11 待验收）
CREATE TABLE SR_Services (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServicesID varchar(50),
    PrecinctID bigint DEFAULT 0,
    CustomerID bigint DEFAULT 0,
    CustomerTypeID varchar(50),
    HouseType varchar(50),
    CustomerName nvarchar(200),
    CustomerRoomID bigint DEFAULT 0,
    CustomerRoomName nvarchar(500),
    ContactName nvarchar(200),
    ContactPhone varchar(200),
    ContactAddress nvarchar(500),
    BuildServicesType varchar(50),
    ServiceKind varchar(50),
    ServiceTypeID int DEFAULT 0,
    MultiServiceTypeID varchar(500),
    ServiceLevel varchar(50),
    Sources varchar(50),
    Title nvarchar(4000),
    Content nvarchar(4000),
    AppointDate datetime,
    ExpectedDate datetime,
    ReceptionDate datetime,
    ReceptionUserID bigint DEFAULT 0,
    ReportPhoto bigint DEFAULT 0,
    ReportPhotoID varchar(500),
    PrecinctRoom nvarchar(500),
    IntegralNum decimal(18,2) DEFAULT 0,
    IsRepeat varchar(10) DEFAULT '0',
    Priority varchar(10) DEFAULT '0',
    CreateDate datetime DEFAULT getdate(),
    CreateUserID bigint DEFAULT 0,
    Remark nvarchar(4000),
    ServiceState varchar(10) DEFAULT '1',
    FlowID bigint DEFAULT 0,
    IsWarranty int DEFAULT 0,
    IsTitle int DEFAULT 0,
    LastTime datetime,
    AccomplishTime datetime,
    IsCancel int DEFAULT 0,
    IsChargePay int DEFAULT 0,
    Site varchar(50),
    WyglEquipID bigint DEFAULT 0,
    LastDispatchingPrintCount int DEFAULT 0,
    CurrentStep int DEFAULT 0,
    ProgressStatus int DEFAULT 0,
    OrderUserName nvarchar(100),
    OrderDepartmentName nvarchar(200),
    BackOrderUserName nvarchar(100),
    BackOrderDate datetime,
    BackReason nvarchar(1000),
    IsBackOrder int DEFAULT 0,
    IsToUpgrade int DEFAULT 0,
    Satisfaction varchar(50),
    BackDate datetime,
    LastFollowProcessInfo nvarchar(4000),
    LastFeedBackContent nvarchar(4000),
    IsAcceptance int DEFAULT 0,
    MaterialsAmount money DEFAULT 0
)
GO

-- 紧急程度（按风格类型）
CREATE TABLE SR_ServiceLevel (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LevelID int,
    LevelName nvarchar(100),
    StyleID varchar(20),
    OrderID int DEFAULT 0
)
GO

-- FN_SR_ServiceType_Father(service type): the type and every type above it
CREATE FUNCTION FN_SR_ServiceType_Father(@ServiceTypeID bigint)
RETURNS @Fathers TABLE (ServiceTypeID bigint, ServiceTypeName nvarchar(200), FatherID varchar(50), AncestorID varchar(1000), AncestorName nvarchar(1000),
    LayerID int, OrderID int, Flag varchar(20), Remark nvarchar(500), StyleID varchar(20))
AS
BEGIN
    DECLARE @id bigint, @father varchar(50)
    SET @id = @ServiceTypeID
    WHILE @id IS NOT NULL
    BEGIN
        INSERT INTO @Fathers (ServiceTypeID, ServiceTypeName, FatherID, AncestorID, AncestorName, LayerID, OrderID, Flag, Remark, StyleID)
        SELECT ServiceTypeID, ServiceTypeName, FatherID, AncestorID, AncestorName, LayerID, OrderID, Flag, Remark, StyleID FROM SR_ServiceType WHERE ServiceTypeID = @id
        SET @father = NULL
        SELECT @father = FatherID FROM SR_ServiceType WHERE ServiceTypeID = @id
        IF COALESCE(@father, '') = '' OR EXISTS (SELECT 1 FROM @Fathers WHERE CONVERT(varchar(50), ServiceTypeID) = @father)
            SET @id = NULL
        ELSE
            SET @id = CONVERT(bigint, @father)
    END
    RETURN
END
GO

-- 管理处可用的服务类别
CREATE TABLE SR_ServiceType_Precinct (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceTypeID bigint,
    PrecinctID bigint
)
GO

-- 服务收费明细
CREATE TABLE SR_Services_ChargeDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceID bigint,
    PrecinctID bigint,
    ChargeID bigint DEFAULT 0,
    ChargeName nvarchar(200),
    LaborCosts money DEFAULT 0,
    MaterielCost money DEFAULT 0,
    OtherCost money DEFAULT 0,
    ActualChargeSum money DEFAULT 0,
    IsBill int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 服务单的列表读法：服务单连同项目、紧急度、类别、来源、状态、受理人、登记人的名称（服务种类、紧急度为数字，空为 0）
CREATE VIEW SR_Services_View AS
SELECT a.ID, a.ServicesID, a.PrecinctID, a.CustomerID, a.CustomerTypeID, a.HouseType, a.CustomerName,
    a.CustomerRoomID, a.CustomerRoomName, a.ContactName, a.ContactPhone, a.ContactAddress, a.BuildServicesType,
    CASE WHEN COALESCE(a.ServiceKind, '') = '' THEN 0 ELSE CAST(a.ServiceKind AS int) END AS ServiceKind,
    a.ServiceTypeID, a.MultiServiceTypeID,
    CASE WHEN COALESCE(a.ServiceLevel, '') = '' THEN 0 ELSE CAST(a.ServiceLevel AS int) END AS ServiceLevel,
    a.Sources, a.Title, a.Content, a.AppointDate, a.ExpectedDate, a.ReceptionDate, a.ReceptionUserID,
    a.ReportPhoto, a.ReportPhotoID, a.PrecinctRoom, a.IntegralNum, a.IsRepeat, a.Priority, a.CreateDate,
    a.CreateUserID, a.Remark, a.ServiceState, a.FlowID, a.IsWarranty, a.IsTitle, a.LastTime, a.AccomplishTime,
    a.IsCancel, a.IsChargePay, a.Site, a.WyglEquipID, a.LastDispatchingPrintCount, a.CurrentStep,
    a.ProgressStatus, a.OrderUserName, a.OrderDepartmentName, a.BackOrderUserName, a.BackOrderDate,
    a.BackReason, a.IsBackOrder, a.IsToUpgrade, a.Satisfaction, a.BackDate, a.LastFollowProcessInfo,
    a.LastFeedBackContent, a.IsAcceptance, a.MaterialsAmount,
    H.HouseName AS PrecinctName,
    L.LevelName,
    T.ServiceTypeName,
    T.ServiceTypeName AS TypeName,
    T.AncestorName AS ServiceAncestorName,
    P1.ParamValueName AS SourcesName,
    P2.ParamValueName AS ServiceStateName,
    P3.ParamValueName AS SiteName,
    RU.UserName AS ReceptionUserName,
    CU.UserName AS CreateUserName,
    CU.UserName AS CreateDateName,
    CONVERT(varchar(19), a.CreateDate, 120) AS CreateDateStr,
    CONVERT(varchar(19), a.ReceptionDate, 120) AS ReceptionDateStr
FROM SR_Services a
LEFT JOIN CRM_HouseInfo H ON H.ID = a.PrecinctID
LEFT JOIN SR_ServiceType T ON T.ServiceTypeID = a.ServiceTypeID
LEFT JOIN SR_ServiceLevel L ON CONVERT(varchar(50), L.LevelID) = a.ServiceLevel AND L.StyleID = T.StyleID
LEFT JOIN System_ParamValue P1 ON P1.ParamTypeID = 3015 AND CONVERT(varchar(50), P1.ParamValueID) = a.Sources
LEFT JOIN System_ParamValue P2 ON P2.ParamTypeID = 3040 AND P2.ParamValue = a.ServiceState
LEFT JOIN System_ParamValue P3 ON P3.ParamTypeID = 60200006 AND CONVERT(varchar(50), P3.ParamValueID) = a.Site
LEFT JOIN System_Users RU ON RU.UserID = a.ReceptionUserID
LEFT JOIN System_Users CU ON CU.UserID = a.CreateUserID
GO

-- 服务单号：前缀 FW + 年月日，@id 为当日已有单数 + 1，流水号 @ServiceIDLen 位（调用方遇重号顺延）
CREATE PROCEDURE Services_GetServiceID
    @PrecinctID bigint = 0,
    @FlowID bigint = 0,
    @id int OUTPUT,
    @ServiceID varchar(50) OUTPUT,
    @ServiceIDLen int OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ServiceID = 'FW' + CONVERT(varchar(8), GETDATE(), 112)
    SET @ServiceIDLen = 4
    SELECT @id = COUNT(1) + 1 FROM SR_Services WHERE LEFT(ServicesID, 10) = @ServiceID
END
GO

-- 服务中心（简版）列表：页面的查询条件，@OrderBy 为页面给出的 a.列 排序；第一张表为 @BeginIndex..@EndIndex 行，第二张为总数
CREATE PROCEDURE Services_GetServiceListPaging
    @UserID bigint = 0,
    @CreateDateBegin varchar(200) = '',
    @CreateDateEnd varchar(200) = '',
    @ReceptionDateBegin varchar(200) = '',
    @ReceptionDateEnd varchar(200) = '',
    @AccomplishTimeBegin varchar(200) = '',
    @AccomplishTimeEnd varchar(200) = '',
    @IsFinishDelay int = 0,
    @IsBackDelay int = 0,
    @IsFollowDelay int = 0,
    @IsFeedBackDelay int = 0,
    @ServicesID varchar(200) = '',
    @CustomerName varchar(200) = '',
    @CustomerRoomName varchar(200) = '',
    @ServiceTypeName varchar(200) = '',
    @Title varchar(200) = '',
    @SourcesName varchar(200) = '',
    @DiffTime int = 0,
    @LastDispatchingPrintCount int = 0,
    @ServiceLevel varchar(200) = '',
    @OrderDepartment varchar(200) = '',
    @OrderUserID bigint = 0,
    @LastFollowProcessInfo varchar(200) = '',
    @LastFeedBackContent varchar(200) = '',
    @CreateUserName varchar(200) = '',
    @CreateDateTimeBegin varchar(200) = '',
    @OrderDepartmentName varchar(200) = '',
    @OrderUserName varchar(200) = '',
    @DispatchingType int = 0,
    @CustomerRoomIDs varchar(8000) = '',
    @Content varchar(8000) = '',
    @IsIncludeCancel int = 0,
    @IsIncludeComplete int = 0,
    @IsSubmitSatisfaction int = 0,
    @ServiceTypeIDs varchar(8000) = '',
    @Satisfaction varchar(200) = '',
    @ServiceState varchar(200) = '',
    @CompanyID bigint = 0,
    @StyleCatalog varchar(200) = '',
    @ReceptionUserID varchar(200) = '',
    @IsDispatchingDelay int = 0,
    @IsContactDelay int = 0,
    @IsSiteSurveyDelay int = 0,
    @ContactPhone varchar(200) = '',
    @ReceptionUserName varchar(200) = '',
    @OrderBy varchar(200) = '',
    @PrecinctIDs varchar(8000) = '',
    @Site varchar(200) = '',
    @SubUserName varchar(200) = '',
    @ServiceKind varchar(200) = '',
    @ContactName varchar(200) = '',
    @IsChargePay varchar(200) = '',
    @BeginIndex int = 1,
    @EndIndex int = 20
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Total int, @ord nvarchar(400), @sql nvarchar(4000)
    CREATE TABLE #ids (ID bigint)
    INSERT INTO #ids (ID)
    SELECT a.ID FROM SR_Services_View a
    WHERE (@CreateDateBegin = '' OR a.CreateDate >= CAST(@CreateDateBegin AS datetime))
      AND (@CreateDateEnd = '' OR a.CreateDate < DATEADD(day, 1, CAST(@CreateDateEnd AS datetime)))
      AND (@ReceptionDateBegin = '' OR a.ReceptionDate >= CAST(@ReceptionDateBegin AS datetime))
      AND (@ReceptionDateEnd = '' OR a.ReceptionDate < DATEADD(day, 1, CAST(@ReceptionDateEnd AS datetime)))
      AND (@AccomplishTimeBegin = '' OR a.AccomplishTime >= CAST(@AccomplishTimeBegin AS datetime))
      AND (@AccomplishTimeEnd = '' OR a.AccomplishTime < DATEADD(day, 1, CAST(@AccomplishTimeEnd AS datetime)))
      AND (@ServicesID = '' OR a.ServicesID LIKE '%' + @ServicesID + '%')
      AND (@CustomerName = '' OR a.CustomerName LIKE '%' + @CustomerName + '%')
      AND (@CustomerRoomName = '' OR a.CustomerRoomName LIKE '%' + @CustomerRoomName + '%')
      AND (@ServiceTypeName = '' OR a.ServiceTypeName LIKE '%' + @ServiceTypeName + '%')
      AND (@Title = '' OR a.Title LIKE '%' + @Title + '%')
      AND (@SourcesName = '' OR a.SourcesName LIKE '%' + @SourcesName + '%')
      AND (@ServiceLevel = '' OR a.LevelName LIKE '%' + @ServiceLevel + '%')
      AND (@Content = '' OR a.Content LIKE '%' + @Content + '%')
      AND (@CreateUserName = '' OR a.CreateUserName LIKE '%' + @CreateUserName + '%')
      AND (@ReceptionUserName = '' OR a.ReceptionUserName LIKE '%' + @ReceptionUserName + '%')
      AND (@ReceptionUserID = '' OR ',' + @ReceptionUserID + ',' LIKE '%,' + CONVERT(varchar(20), a.ReceptionUserID) + ',%')
      AND (@ContactPhone = '' OR a.ContactPhone LIKE '%' + @ContactPhone + '%')
      AND (@ContactName = '' OR a.ContactName LIKE '%' + @ContactName + '%')
      AND (@CustomerRoomIDs = '' OR ',' + @CustomerRoomIDs + ',' LIKE '%,' + CONVERT(varchar(20), a.CustomerRoomID) + ',%')
      AND (@PrecinctIDs = '' OR ',' + @PrecinctIDs + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@ServiceTypeIDs = '' OR ',' + REPLACE(@ServiceTypeIDs, '''', '') + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@ServiceState = '' OR ',' + @ServiceState + ',' LIKE '%,' + a.ServiceState + ',%')
      AND (@Site = '' OR ',' + @Site + ',' LIKE '%,' + ISNULL(a.Site, '') + ',%')
      AND (@ServiceKind = '' OR CONVERT(varchar(20), a.ServiceKind) = @ServiceKind)
      AND (@IsChargePay = '' OR CONVERT(varchar(10), a.IsChargePay) = @IsChargePay)
      AND (@LastDispatchingPrintCount <= 0 OR a.LastDispatchingPrintCount >= @LastDispatchingPrintCount)
      AND (@IsIncludeCancel = 1 OR a.ServiceState <> '4')
      AND (@IsIncludeComplete = 1 OR a.ServiceState NOT IN ('3', '5'))
    SELECT @Total = COUNT(1) FROM #ids
    SET @ord = LTRIM(RTRIM(COALESCE(@OrderBy, '')))
    IF @ord = '' SET @ord = N'a.ID DESC'
    SET @sql = N'SELECT * FROM (SELECT a.*, ROW_NUMBER() OVER (ORDER BY ' + @ord + N') AS RowNumber FROM SR_Services_View a INNER JOIN #ids i ON i.ID = a.ID) t WHERE t.RowNumber BETWEEN '
        + CONVERT(nvarchar(20), @BeginIndex) + N' AND ' + CONVERT(nvarchar(20), @EndIndex) + N' ORDER BY t.RowNumber'
    EXEC (@sql)
    SELECT @Total AS Total
END
GO

-- 服务单查询（服务中心导出、按状态页签 602035..602038）：@ServiceState 为逗号分隔的状态，@HouseID 为项目，
-- 其余为页面的查询条件（@CurrentStep -1、@ProgressStatus 0 为不限，页面默认即此）；第一张表为 @BeginIndex..@EndIndex 行，第二张为总数
CREATE PROCEDURE Services_SearchServicePaging
    @AccomplishTimeBegin varchar(8000) = '',
    @AccomplishTimeEnd varchar(8000) = '',
    @BeginDate varchar(8000) = '',
    @BeginIndex int = 1,
    @ContactName varchar(8000) = '',
    @ContactPhone varchar(8000) = '',
    @Content varchar(8000) = '',
    @CreateDateBegin varchar(8000) = '',
    @CreateDateEnd varchar(8000) = '',
    @CreateDateTimeBegin varchar(8000) = '',
    @CreateUserName varchar(8000) = '',
    @CurrHandleUserID varchar(8000) = '',
    @CurrentStep int = -1,
    @CustomerName varchar(8000) = '',
    @CustomerRoomID varchar(8000) = '',
    @CustomerRoomName varchar(8000) = '',
    @DispatchingType int = 0,
    @DoupCompanyName varchar(8000) = '',
    @EndDate varchar(8000) = '',
    @EndIndex int = 20,
    @EquipName varchar(8000) = '',
    @EquipNo varchar(8000) = '',
    @FlowID int = 0,
    @HouseID varchar(8000) = '',
    @InspectNumber int = 0,
    @IsAcceptance varchar(8000) = '',
    @IsBackDelay int = 0,
    @IsChargePay varchar(8000) = '',
    @IsContactDelay int = 0,
    @IsDispatchingDelay int = 0,
    @IsEquip int = 0,
    @IsFeedBackDelay int = 0,
    @IsFinishDelay int = 0,
    @IsFollowDelay int = 0,
    @IsIncludeCancel int = 0,
    @IsIncludeComplete int = 0,
    @IsIncludeHandling int = 0,
    @IsNeedFeedback int = 0,
    @IsNeedFollow int = 0,
    @IsSiteSurveyDelay int = 0,
    @LastDispatchingPrintCount int = 0,
    @LastFeedBackContent varchar(8000) = '',
    @LastFollowProcessInfo varchar(8000) = '',
    @OrderBy varchar(8000) = '',
    @OrderDepartment varchar(8000) = '',
    @OrderDepartmentName varchar(8000) = '',
    @OrderUserID bigint = 0,
    @OrderUserName varchar(8000) = '',
    @PrecinctID bigint = 0,
    @ProgressStatus int = 0,
    @QueryType bigint = 0,
    @ReceptionUserID varchar(8000) = '',
    @ReceptionUserName varchar(8000) = '',
    @ReceptionUserName2 varchar(8000) = '',
    @Satisfaction varchar(8000) = '',
    @ServiceKind varchar(8000) = '',
    @ServiceKindType int = 0,
    @ServiceLevel varchar(8000) = '',
    @ServiceState varchar(8000) = '',
    @ServiceTypeID int = 0,
    @ServiceTypeIDs varchar(8000) = '',
    @ServiceTypeName varchar(8000) = '',
    @ServicesID varchar(8000) = '',
    @Site varchar(8000) = '',
    @SourcesName varchar(8000) = '',
    @SourcesNameType varchar(8000) = '',
    @StyleCatalog varchar(8000) = '',
    @SubID bigint = 0,
    @SubUserName varchar(8000) = '',
    @Title varchar(8000) = '',
    @UserID bigint = 0,
    @WyglEquipID varchar(8000) = '',
    @TableName varchar(8000) = '',
    @handleUserID varchar(8000) = '',
    @handledepartmentId varchar(8000) = '',
    @DistributeDateBegin varchar(8000) = '',
    @DistributeDateEnd varchar(8000) = '',
    @bUrgencyTimes varchar(8000) = '',
    @eUrgencyTimes varchar(8000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(4000)
    CREATE TABLE #ids (ID bigint, RowNum int)
    INSERT INTO #ids (ID, RowNum)
    SELECT a.ID, ROW_NUMBER() OVER (ORDER BY a.ID DESC) FROM SR_Services_View a
    WHERE (@ServiceState = '' OR ',' + @ServiceState + ',' LIKE '%,' + a.ServiceState + ',%')
      AND (@HouseID = '' OR ',' + @HouseID + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@PrecinctID = 0 OR a.PrecinctID = @PrecinctID)
      AND (@BeginDate = '' OR a.ReceptionDate >= CAST(@BeginDate AS datetime))
      AND (@EndDate = '' OR a.ReceptionDate < DATEADD(day, 1, CAST(@EndDate AS datetime)))
      AND (@CreateDateBegin = '' OR a.CreateDate >= CAST(@CreateDateBegin AS datetime))
      AND (@CreateDateEnd = '' OR a.CreateDate < DATEADD(day, 1, CAST(@CreateDateEnd AS datetime)))
      AND (@AccomplishTimeBegin = '' OR a.AccomplishTime >= CAST(@AccomplishTimeBegin AS datetime))
      AND (@AccomplishTimeEnd = '' OR a.AccomplishTime < DATEADD(day, 1, CAST(@AccomplishTimeEnd AS datetime)))
      AND (@ServicesID = '' OR a.ServicesID LIKE '%' + @ServicesID + '%')
      AND (@CustomerName = '' OR a.CustomerName LIKE '%' + @CustomerName + '%')
      AND (@CustomerRoomName = '' OR a.CustomerRoomName LIKE '%' + @CustomerRoomName + '%')
      AND (@ServiceTypeName = '' OR a.ServiceTypeName LIKE '%' + @ServiceTypeName + '%')
      AND (@Title = '' OR a.Title LIKE '%' + @Title + '%')
      AND (@SourcesName = '' OR a.SourcesName LIKE '%' + @SourcesName + '%')
      AND (@ServiceLevel = '' OR a.LevelName LIKE '%' + @ServiceLevel + '%')
      AND (@Content = '' OR a.Content LIKE '%' + @Content + '%')
      AND (@CreateUserName = '' OR a.CreateUserName LIKE '%' + @CreateUserName + '%')
      AND (@ReceptionUserName = '' OR a.ReceptionUserName LIKE '%' + @ReceptionUserName + '%')
      AND (@ContactPhone = '' OR a.ContactPhone LIKE '%' + @ContactPhone + '%')
      AND (@ContactName = '' OR a.ContactName LIKE '%' + @ContactName + '%')
      AND (@ServiceTypeIDs = '' OR ',' + REPLACE(@ServiceTypeIDs, '''', '') + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@ServiceTypeID = 0 OR a.ServiceTypeID = @ServiceTypeID)
      AND (@Site = '' OR ',' + @Site + ',' LIKE '%,' + COALESCE(a.Site, '') + ',%')
      AND (@IsChargePay = '' OR CONVERT(varchar(10), a.IsChargePay) = @IsChargePay)
      AND (@IsIncludeCancel = 1 OR a.ServiceState <> '4')
      AND (@IsIncludeComplete = 1 OR a.ServiceState NOT IN ('3', '5'))
      AND (@CustomerRoomID = '' OR ',' + @CustomerRoomID + ',' LIKE '%,' + CONVERT(varchar(20), a.CustomerRoomID) + ',%')
      AND (@ReceptionUserID = '' OR ',' + @ReceptionUserID + ',' LIKE '%,' + CONVERT(varchar(20), a.ReceptionUserID) + ',%')
      AND (@ServiceKind = '' OR CONVERT(varchar(20), a.ServiceKind) = @ServiceKind)
      AND (@Satisfaction = '' OR ',' + @Satisfaction + ',' LIKE '%,' + CONVERT(varchar(20), a.Satisfaction) + ',%')
      AND (@IsAcceptance = '' OR CONVERT(varchar(20), a.IsAcceptance) = @IsAcceptance)
      AND (@WyglEquipID = '' OR CONVERT(varchar(20), a.WyglEquipID) = @WyglEquipID)
      AND (@CurrentStep = -1 OR a.CurrentStep = @CurrentStep)
      AND (@ProgressStatus = 0 OR a.ProgressStatus = @ProgressStatus)
      AND (@OrderUserName = '' OR a.OrderUserName LIKE '%' + @OrderUserName + '%')
      AND (@OrderDepartmentName = '' OR a.OrderDepartmentName LIKE '%' + @OrderDepartmentName + '%')
      AND (@LastFollowProcessInfo = '' OR a.LastFollowProcessInfo LIKE '%' + @LastFollowProcessInfo + '%')
      AND (@LastFeedBackContent = '' OR a.LastFeedBackContent LIKE '%' + @LastFeedBackContent + '%')
    -- the caller's order (its text, on the view as a)
    IF LTRIM(RTRIM(COALESCE(@OrderBy, ''))) <> ''
    BEGIN
        SET @sql = N'UPDATE #ids SET RowNum = o.n FROM (SELECT a.ID, ROW_NUMBER() OVER (ORDER BY ' + @OrderBy
            + N') AS n FROM SR_Services_View a INNER JOIN #ids i2 ON i2.ID = a.ID) o WHERE #ids.ID = o.ID'
        EXEC (@sql)
    END
    SELECT a.*, i.RowNum AS RowNumber FROM SR_Services_View a INNER JOIN #ids i ON i.ID = a.ID
    WHERE i.RowNum BETWEEN @BeginIndex AND @EndIndex ORDER BY i.RowNum
    SELECT COUNT(1) AS Total FROM #ids
END
GO

-- 升级服务单（IsToUpgrade = 1）分页：第一张表为当页，第二张的 num 为总数
CREATE PROCEDURE SR_Services_GetUpgradeList
    @PrecinctID bigint = 0,
    @CustomerRoomName nvarchar(200) = '',
    @ContactNameOrTypeName nvarchar(200) = '',
    @UserID bigint = 0,
    @BeginTime varchar(30) = '',
    @ServiceTypeName nvarchar(200) = '',
    @EndTime varchar(30) = '',
    @TypeID int = 0,
    @LevelID int = -1,
    @ServiceState bigint = 0,
    @PageIndex int = 0,
    @PageSize int = 20,
    @OperatorID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #up (ID bigint, RowNum int)
    INSERT INTO #up (ID, RowNum)
    SELECT a.ID, ROW_NUMBER() OVER (ORDER BY a.ID DESC) FROM SR_Services_View a
    WHERE a.IsToUpgrade = 1
      AND (@PrecinctID = 0 OR a.PrecinctID = @PrecinctID)
      AND (@CustomerRoomName = '' OR a.CustomerRoomName LIKE '%' + @CustomerRoomName + '%')
      AND (@ContactNameOrTypeName = '' OR a.ContactName LIKE '%' + @ContactNameOrTypeName + '%' OR a.TypeName LIKE '%' + @ContactNameOrTypeName + '%')
      AND (@UserID = 0 OR a.ReceptionUserID = @UserID)
      AND (@BeginTime = '' OR a.CreateDate >= CAST(@BeginTime AS datetime))
      AND (@EndTime = '' OR a.CreateDate <= CAST(@EndTime AS datetime))
      AND (@ServiceTypeName = '' OR a.ServiceTypeName LIKE '%' + @ServiceTypeName + '%')
      AND (@TypeID = 0 OR a.ServiceTypeID = @TypeID)
      AND (@LevelID = -1 OR a.ServiceLevel = @LevelID)
      AND (@ServiceState = 0 OR a.ServiceState = CONVERT(varchar(20), @ServiceState))
    SELECT a.* FROM SR_Services_View a INNER JOIN #up u ON u.ID = a.ID
    WHERE u.RowNum > @PageIndex * @PageSize AND u.RowNum <= (@PageIndex + 1) * @PageSize ORDER BY u.RowNum
    SELECT COUNT(1) AS num FROM #up
END
GO

-- 退单工单（IsBackOrder = 1）：行号 @PStart..@PEnd 为第一张表，第二张为总数
CREATE PROCEDURE SR_Services_GetMyBackList
    @PrecinctID nvarchar(4000) = '',
    @CustomerRoomID bigint = 0,
    @IsChargePay int = 0,
    @ServiceID nvarchar(100) = '',
    @Phone nvarchar(100) = '',
    @ContactName nvarchar(100) = '',
    @ServiceTypeID bigint = 0,
    @CreateDateBegin varchar(30) = '',
    @CreateDateEnd varchar(30) = '',
    @Sources int = 0,
    @PStart int = 1,
    @PEnd int = 20,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #bk (ID bigint, RowNum int)
    INSERT INTO #bk (ID, RowNum)
    SELECT a.ID, ROW_NUMBER() OVER (ORDER BY a.BackOrderDate DESC, a.ID DESC) FROM SR_Services a
    WHERE a.IsBackOrder = 1
      AND (@PrecinctID = '' OR ',' + @PrecinctID + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@CustomerRoomID = 0 OR a.CustomerRoomID = @CustomerRoomID)
      AND (@IsChargePay = 0 OR a.IsChargePay = @IsChargePay)
      AND (@ServiceID = '' OR a.ServicesID LIKE '%' + @ServiceID + '%')
      AND (@Phone = '' OR a.ContactPhone LIKE '%' + @Phone + '%')
      AND (@ContactName = '' OR a.ContactName LIKE '%' + @ContactName + '%')
      AND (@ServiceTypeID = 0 OR a.ServiceTypeID = @ServiceTypeID)
      AND (@CreateDateBegin = '' OR a.CreateDate >= CAST(@CreateDateBegin AS datetime))
      AND (@CreateDateEnd = '' OR a.CreateDate < DATEADD(day, 1, CAST(@CreateDateEnd AS datetime)))
      AND (@Sources = 0 OR a.Sources = CONVERT(varchar(20), @Sources))
    SELECT a.ServicesID AS ServiceID, a.PrecinctID, a.PrecinctName, a.CustomerRoomID, a.CustomerRoomName, a.ContactName,
        a.ContactPhone AS Phone, a.ServiceTypeID, a.ServiceTypeName, a.Sources, a.SourcesName, a.IsChargePay, a.CreateDate,
        a.BackOrderUserName AS BackUserName, a.BackOrderDate AS BackDate, a.BackReason
    FROM SR_Services_View a INNER JOIN #bk b ON b.ID = a.ID
    WHERE b.RowNum BETWEEN @PStart AND @PEnd ORDER BY b.RowNum
    SELECT COUNT(1) AS Total FROM #bk
END
GO

-- 收费明细能否修改（@Type 1）或删除（@Type 0）：已生成收费单据（IsBill = 1）的不能动，返回 1 允许、-1 不允许
CREATE PROCEDURE SR_Services_ChargeDelorEdit
    @ChargeDetailID bigint = 0,
    @PrecinctID bigint = 0,
    @ServiceID bigint = 0,
    @Type int = 0,
    @ChargeID bigint = 0,
    @Money decimal(18,2) = 0
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM SR_Services_ChargeDetail WHERE ID = @ChargeDetailID AND IsBill = 1)
    BEGIN
        RAISERROR (N'该收费明细已生成收费单据，不能修改或删除！', 16, 1)
        RETURN -1
    END
    RETURN 1
END
GO

-- ===================================================================================================
-- Service set-up: 话述 (service content), 定责 (responsibility tree), 负责人 (service relation)
-- ===================================================================================================

-- 客服话述：按房产、风格类型
CREATE TABLE SR_ServiceContent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseID bigint DEFAULT 0,
    StyleID varchar(20),
    Content nvarchar(max),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- 事务定责树：FatherID 上级 ServiceRspnID（根为空串），LayerID 层次，Isdel 1 停用
CREATE TABLE SR_ServiceRspn (
    ServiceRspnID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceRspnName nvarchar(200),
    ServiceRspnNo nvarchar(100),
    Remark nvarchar(1000),
    FatherID varchar(50) DEFAULT '',
    LayerID int DEFAULT 1,
    OrderID int DEFAULT 0,
    StyleID varchar(20),
    FlowID varchar(50),
    Isdel int DEFAULT 0,
    AncestorID varchar(1000) DEFAULT '|'
)
GO

-- 定责（导入合并时按名称查重读的名称）
CREATE VIEW Sr_ServiceResponsibility AS
SELECT ServiceRspnID, ServiceRspnName, FatherID, LayerID, OrderID, Remark, Isdel FROM SR_ServiceRspn
GO

-- 管理处设置过的定责
CREATE TABLE SR_ServiceRspn_Precinct (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceRspnID bigint,
    PrecinctID bigint
)
GO

-- 事务定责 Excel 导入的暂存表（每次导入先清空）：名称、上级名称、备注
CREATE TABLE 事务定责数据样表 (
    ServiceRspnID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceRspnName nvarchar(200),
    FatherName nvarchar(200),
    Remark nvarchar(1000)
)
GO

-- 导入合并：暂存表中尚无同名定责的行，按行序挂到同名上级下（无上级为根），层次为上级层次 + 1
CREATE PROCEDURE PROC_Sr_ServiceResponsibility
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @Name nvarchar(200), @FatherName nvarchar(200), @Remark nvarchar(1000), @FatherID bigint, @Layer int, @Ancestor varchar(1000)
    SELECT @ID = MIN(ServiceRspnID) FROM 事务定责数据样表
    WHILE @ID IS NOT NULL
    BEGIN
        SELECT @Name = ServiceRspnName, @FatherName = ISNULL(FatherName, ''), @Remark = ISNULL(Remark, '') FROM 事务定责数据样表 WHERE ServiceRspnID = @ID
        IF COALESCE(@Name, '') <> '' AND NOT EXISTS (SELECT 1 FROM SR_ServiceRspn WHERE ServiceRspnName = @Name)
        BEGIN
            SET @FatherID = NULL
            SET @Layer = 0
            SET @Ancestor = '|'
            IF @FatherName <> ''
                SELECT TOP 1 @FatherID = ServiceRspnID, @Layer = ISNULL(LayerID, 0), @Ancestor = ISNULL(AncestorID, '|') + CONVERT(varchar(20), ServiceRspnID) + '|'
                FROM SR_ServiceRspn WHERE ServiceRspnName = @FatherName ORDER BY ServiceRspnID
            INSERT INTO SR_ServiceRspn (ServiceRspnName, Remark, FatherID, LayerID, OrderID, Isdel, AncestorID)
            VALUES (@Name, @Remark, ISNULL(CONVERT(varchar(50), @FatherID), ''), @Layer + 1, 0, 0, @Ancestor)
        END
        SELECT @ID = MIN(ServiceRspnID) FROM 事务定责数据样表 WHERE ServiceRspnID > @ID
    END
    RETURN 1
END
GO

-- 定责改流程后，其下全部子孙节点用同一流程
CREATE PROCEDURE ServicesType_EditSonFlowID
    @ServiceRspnID bigint,
    @FlowID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #son (ID bigint)
    INSERT INTO #son (ID) SELECT ServiceRspnID FROM SR_ServiceRspn WHERE FatherID = CONVERT(varchar(50), @ServiceRspnID)
    WHILE @@ROWCOUNT > 0
        INSERT INTO #son (ID) SELECT r.ServiceRspnID FROM SR_ServiceRspn r
        WHERE r.FatherID IN (SELECT CONVERT(varchar(50), ID) FROM #son) AND r.ServiceRspnID NOT IN (SELECT ID FROM #son)
    UPDATE SR_ServiceRspn SET FlowID = CONVERT(varchar(50), @FlowID) WHERE ServiceRspnID IN (SELECT ID FROM #son)
    SELECT COUNT(1) AS Num FROM #son
END
GO

-- 定责启用后，其全部上级节点也置为非删除
CREATE PROCEDURE ServicesType_EditFatherIsdel
    @ServiceRspnID int
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Isdel int, @Father varchar(50)
    SELECT @Isdel = ISNULL(Isdel, 0), @Father = ISNULL(FatherID, '') FROM SR_ServiceRspn WHERE ServiceRspnID = @ServiceRspnID
    IF @Isdel = 0
    BEGIN
        WHILE @Father <> ''
        BEGIN
            UPDATE SR_ServiceRspn SET Isdel = 0 WHERE ServiceRspnID = CONVERT(bigint, @Father)
            SELECT @Father = ISNULL(FatherID, '') FROM SR_ServiceRspn WHERE ServiceRspnID = CONVERT(bigint, @Father)
            IF @@ROWCOUNT = 0 SET @Father = ''
        END
    END
    SELECT @ServiceRspnID AS ServiceRspnID
END
GO

-- F_House_GetChildrenID(house): the house and every house under it (ID, ParentID)
CREATE FUNCTION F_House_GetChildrenID(@HouseID bigint)
RETURNS @Children TABLE (ID bigint, ParentID bigint)
AS
BEGIN
    WITH Tree AS (
        SELECT ID, ParentID FROM CRM_HouseInfo WHERE ID = @HouseID
        UNION ALL
        SELECT h.ID, h.ParentID FROM CRM_HouseInfo h INNER JOIN Tree ON h.ParentID = Tree.ID
    )
    INSERT INTO @Children (ID, ParentID) SELECT ID, ParentID FROM Tree
    RETURN
END
GO

-- F_House_GetFatherID(house): the house and every house above it (ID, ParentID; the top one has ParentID 0)
CREATE FUNCTION F_House_GetFatherID(@HouseID bigint)
RETURNS @Fathers TABLE (ID bigint, ParentID bigint)
AS
BEGIN
    WITH Tree AS (
        SELECT ID, ParentID FROM CRM_HouseInfo WHERE ID = @HouseID
        UNION ALL
        SELECT h.ID, h.ParentID FROM CRM_HouseInfo h INNER JOIN Tree ON h.ID = Tree.ParentID
    )
    INSERT INTO @Fathers (ID, ParentID) SELECT ID, ParentID FROM Tree
    RETURN
END
GO

-- 服务负责人：负责人对房产（及其下属房产）的服务关系；IsHistory 1 为历史
CREATE TABLE SR_ServiceRelation (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RelationUserID bigint,
    HouseID bigint,
    HouseName nvarchar(500),
    Relation nvarchar(500),
    ParamValue int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime,
    IsHistory int DEFAULT 0,
    BeginDate datetime,
    EndDate datetime
)
GO

-- 负责人分页：@Condition 为页面条件（And 开头，a 为 SR_ServiceRelation），@HouseID 限定房产；第一张表当页，第二张总数
CREATE PROCEDURE SR_ServiceRelation_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @HouseID nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @where nvarchar(2000), @ord nvarchar(300), @sql nvarchar(4000)
    SET @where = N' WHERE 1=1 ' + COALESCE(@Condition, '')
    IF COALESCE(@HouseID, '') <> ''
        SET @where = @where + N' AND '','' + @HouseID + '','' LIKE ''%,'' + CONVERT(varchar(20), a.HouseID) + '',%'''
    SET @ord = LTRIM(RTRIM(COALESCE(@OrderBy, '')))
    IF @ord = '' SET @ord = N'a.ID DESC'
    SET @sql = N'SELECT * FROM (SELECT a.*, a1.UserName AS RelationUserName, a7.UserName AS CreateUserName, a9.UserName AS UpdateUserName, ROW_NUMBER() OVER (ORDER BY ' + @ord + N') AS RowNum'
        + N' FROM SR_ServiceRelation a LEFT JOIN System_Users a1 ON a.RelationUserID = a1.UserID LEFT JOIN System_Users a7 ON a.CreateUserID = a7.UserID LEFT JOIN System_Users a9 ON a.UpdateUserID = a9.UserID'
        + @where + N') t WHERE t.RowNum > @Start AND t.RowNum <= @End ORDER BY t.RowNum'
    EXEC sp_executesql @sql, N'@HouseID nvarchar(4000), @Start int, @End int', @HouseID, @PageIndex * @PageSize, (@PageIndex + 1) * @PageSize
    SET @sql = N'SELECT COUNT(1) AS Total FROM SR_ServiceRelation a LEFT JOIN System_Users a1 ON a.RelationUserID = a1.UserID' + @where
    EXEC sp_executesql @sql, N'@HouseID nvarchar(4000)', @HouseID
END
GO

CREATE PROCEDURE SR_ServiceRelation_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(4000)
    SET @sql = N'SELECT COUNT(1) AS Total FROM SR_ServiceRelation a LEFT JOIN System_Users a1 ON a.RelationUserID = a1.UserID WHERE 1=1 ' + COALESCE(@Condition, '')
    EXEC (@sql)
END
GO

-- ===================================================================================================
-- Member information settings
-- ===================================================================================================

-- 敏感关键词：ISDel 0 启用，1 停用
CREATE TABLE Msg_SensitiveKeyWords (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KeyWord nvarchar(200),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate(),
    ISDel int DEFAULT 0
)
GO

-- ERP（明源）项目是否已同步为本系统房产：同步过的房产数
CREATE PROCEDURE CRM_MYHouse_Check
    @ERPProjectID nvarchar(100)
AS
BEGIN
    SET NOCOUNT ON
    SELECT COUNT(1) AS Num FROM CRM_HouseInfo WHERE ERPProjectID = @ERPProjectID
END
GO

-- ===================================================================================================
-- Call records (来去电) and the phone bar
-- ===================================================================================================

-- 来去电：CallerType 0 呼入、1 呼出、2 APP；CallsheetId 为话务系统的呼叫单号；LogID 为坐席记事号
CREATE TABLE CRM_CallInOut (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LogID bigint,
    UserID bigint,
    AgentID varchar(200),
    CallerNum varchar(200),
    PhoneNum varchar(200),
    StartTime datetime,
    PickUpTime datetime,
    EndTime datetime,
    CallsheetId varchar(200),
    CallerType int DEFAULT 0,
    CallerTypeLable nvarchar(200),
    RecordFileName varchar(500),
    RecordFileID bigint DEFAULT 0,
    Guid varchar(200),
    Flag int DEFAULT 1,
    PrecinctID bigint DEFAULT 0,
    ServiceID bigint DEFAULT 0,
    CustomerID bigint DEFAULT 0,
    ContactName nvarchar(200),
    CreateTime datetime DEFAULT getdate()
)
GO

-- 解除录音关系记录：来去电与服务单的关联被解除时记下
CREATE TABLE CRM_CallInOutLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CallInOutID bigint,
    ServiceID bigint,
    OperatType varchar(50),
    OperatorID bigint,
    RemarkLog nvarchar(1000),
    UpdateTime datetime DEFAULT getdate()
)
GO

-- 号段归属地
CREATE TABLE CRM_Phone2City (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PhoneNum varchar(20),
    AreaCode varchar(10),
    CityName nvarchar(100)
)
GO

-- 坐席记事（热线、物业转来的工单）
CREATE TABLE CRM_Record (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LogID bigint,
    CustomerID bigint,
    TaskID bigint,
    Title nvarchar(1000),
    PrecinctID bigint DEFAULT 0,
    HouseID varchar(50),
    HouseName nvarchar(500),
    ContactName nvarchar(200),
    CallInPhone varchar(200),
    CallerNum varchar(200),
    Content nvarchar(4000),
    CreateTime datetime DEFAULT getdate(),
    SoundURL nvarchar(1000),
    Kind varchar(50),
    KindID varchar(50),
    Status int DEFAULT 1,
    CreateUserID bigint,
    DealUserID bigint,
    IsFromWuye int DEFAULT 0,
    IsToCheck int DEFAULT 0,
    ToCheckDate datetime
)
GO

-- 来去电分页：@Condition 为页面条件（A 为 CRM_CallInOut）；第一张表当页，第二张总数
CREATE PROCEDURE CRM_CallInOut_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @ord nvarchar(300), @sql nvarchar(4000)
    SET @from = N' FROM CRM_CallInOut A LEFT JOIN System_Users U ON U.UserID = A.UserID LEFT JOIN CRM_HouseInfo H ON H.ID = A.PrecinctID'
        + N' LEFT JOIN SR_Services S ON S.ID = A.ServiceID WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @ord = LTRIM(RTRIM(COALESCE(@OrderBy, '')))
    IF @ord = '' SET @ord = N'A.ID DESC'
    SET @sql = N'SELECT * FROM (SELECT A.*, U.UserName AS AgentName, H.HouseName AS PrecinctName, S.ServicesID, S.CustomerRoomName,'
        + N' CASE WHEN A.CallerType = 1 THEN ''呼出'' WHEN A.CallerType = 0 THEN ''呼入'' WHEN A.CallerType = 2 THEN ''APP'' ELSE ''无'' END AS CallerTypeName,'
        + N' CASE WHEN A.EndTime IS NOT NULL AND A.PickUpTime IS NOT NULL THEN DATEDIFF(second, A.PickUpTime, A.EndTime) ELSE 0 END AS PhoneTime,'
        + N' ROW_NUMBER() OVER (ORDER BY ' + @ord + N') AS RowNum' + @from + N') t WHERE t.RowNum > '
        + CONVERT(nvarchar(20), @PageIndex * @PageSize) + N' AND t.RowNum <= ' + CONVERT(nvarchar(20), (@PageIndex + 1) * @PageSize) + N' ORDER BY t.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1) AS Total' + @from
    EXEC (@sql)
END
GO

-- 呼入的新增（话务条）：写一条来去电，坐席记事号取当前最大 + 1
CREATE PROCEDURE CallCenter_Add
    @UserID bigint = 0,
    @LogID varchar(500) = '',
    @Flag bigint = 1,
    @AgentID varchar(200) = '',
    @CallerNum varchar(200) = '',
    @StartTime varchar(200) = '',
    @CallsheetId varchar(200) = '',
    @CallerType int = 0,
    @RecordFileName varchar(500) = '',
    @CallerTypeLable varchar(500) = '',
    @Guid varchar(200) = '',
    @PhoneNum varchar(200) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MaxID bigint
    IF EXISTS (SELECT 1 FROM CRM_CallInOut WHERE CallsheetId = @CallsheetId AND @CallsheetId <> '')
        RETURN 0
    BEGIN TRAN
    SELECT @MaxID = ISNULL(MAX(LogID), 0) + 1 FROM CRM_CallInOut WITH (UPDLOCK, HOLDLOCK)
    INSERT INTO CRM_CallInOut (LogID, UserID, AgentID, CallerNum, PhoneNum, StartTime, CallsheetId, CallerType, CallerTypeLable, RecordFileName, Guid, Flag)
    VALUES (@MaxID, @UserID, @AgentID, @CallerNum, @PhoneNum, CASE WHEN @StartTime = '' THEN GETDATE() ELSE CAST(@StartTime AS datetime) END,
        @CallsheetId, @CallerType, @CallerTypeLable, @RecordFileName, @Guid, @Flag)
    COMMIT TRAN
    RETURN 1
END
GO

-- 来去电的开始（@Flag 1，返回坐席记事号）、接起（2）、结束（3）；以坐席记事号或呼叫单号找记录
CREATE PROCEDURE CallCenter_Call
    @UserID bigint = 0,
    @LogID varchar(500) = '',
    @Flag bigint = 1,
    @AgentID varchar(200) = '',
    @CallerNum varchar(200) = '',
    @StartTime varchar(200) = '',
    @CallsheetId varchar(500) = '',
    @CallerType int = 0,
    @RecordFileName varchar(500) = '',
    @EndTime varchar(500) = '',
    @PickUpTime varchar(500) = '',
    @FileID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ID bigint, @NewLogID bigint
    SELECT TOP 1 @ID = ID FROM CRM_CallInOut
    WHERE (@CallsheetId <> '' AND CallsheetId = @CallsheetId) OR (@CallsheetId = '' AND @LogID <> '' AND CONVERT(varchar(50), LogID) = @LogID)
    ORDER BY ID DESC
    IF @Flag = 1
    BEGIN
        IF @ID IS NULL
        BEGIN
            BEGIN TRAN
            SELECT @NewLogID = ISNULL(MAX(LogID), 0) + 1 FROM CRM_CallInOut WITH (UPDLOCK, HOLDLOCK) WHERE LogID > 0   -- records written without a call log carry negative LogIDs
            INSERT INTO CRM_CallInOut (LogID, UserID, AgentID, CallerNum, StartTime, CallsheetId, CallerType, RecordFileName, Flag)
            VALUES (@NewLogID, @UserID, @AgentID, @CallerNum, CASE WHEN @StartTime = '' THEN GETDATE() ELSE CAST(@StartTime AS datetime) END,
                @CallsheetId, @CallerType, @RecordFileName, 1)
            COMMIT TRAN
        END
        ELSE
            SELECT @NewLogID = LogID FROM CRM_CallInOut WHERE ID = @ID
        SELECT @NewLogID AS LogID
        RETURN 1
    END
    IF @ID IS NULL RETURN -1
    IF @Flag = 2
        UPDATE CRM_CallInOut SET PickUpTime = GETDATE(), Flag = 2,
            RecordFileName = CASE WHEN @RecordFileName = '' THEN RecordFileName ELSE @RecordFileName END WHERE ID = @ID
    IF @Flag = 3
        UPDATE CRM_CallInOut SET EndTime = CASE WHEN @EndTime = '' THEN GETDATE() ELSE CAST(@EndTime AS datetime) END,
            PickUpTime = CASE WHEN @PickUpTime = '' THEN PickUpTime ELSE CAST(@PickUpTime AS datetime) END,
            RecordFileName = CASE WHEN @RecordFileName = '' THEN RecordFileName ELSE @RecordFileName END,
            RecordFileID = CASE WHEN @FileID > 0 THEN @FileID ELSE RecordFileID END, Flag = 3
        WHERE ID = @ID
    RETURN 1
END
GO

-- 按呼叫单号改被叫号码
CREATE PROCEDURE SR_EditPhoneNumByCallId
    @CallsheetId varchar(200),
    @PhoneNum varchar(200)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE CRM_CallInOut SET PhoneNum = @PhoneNum WHERE CallsheetId = @CallsheetId
    SELECT @@ROWCOUNT AS RowNum
END
GO

-- 按呼叫单号（'a','b' 形式的列表）取来去电
CREATE PROCEDURE GetCallOutBySid_list
    @CallsheetId varchar(5000)
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.CallsheetId AS callSid, A.Guid AS gid,
        CASE WHEN A.CallerType = 1 THEN '呼出' WHEN A.CallerType = 0 THEN '呼入' ELSE '无' END AS typename, A.*
    FROM CRM_CallInOut A
    WHERE ',' + REPLACE(REPLACE(@CallsheetId, '''', ''), ' ', '') + ',' LIKE '%,' + A.CallsheetId + ',%'
END
GO

-- 漏记的呼出：话务系统有而本系统没有的呼叫单补记一条呼出，返回其呼叫单号、Guid、类型
CREATE PROCEDURE GetCallOutRecordMiss
    @CallsheetId varchar(200),
    @StartTime varchar(200) = '',
    @CallerNum varchar(200) = '',
    @PhoneNum varchar(200) = '',
    @UserId varchar(200) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MaxID bigint
    IF NOT EXISTS (SELECT 1 FROM CRM_CallInOut WHERE CallsheetId = @CallsheetId)
    BEGIN
        BEGIN TRAN
        SELECT @MaxID = ISNULL(MAX(LogID), 0) + 1 FROM CRM_CallInOut WITH (UPDLOCK, HOLDLOCK)
        INSERT INTO CRM_CallInOut (LogID, UserID, CallerNum, PhoneNum, StartTime, CallsheetId, CallerType, Flag)
        VALUES (@MaxID, CONVERT(bigint, CASE WHEN @UserId = '' THEN '0' ELSE @UserId END), @CallerNum, @PhoneNum,
            CASE WHEN @StartTime = '' THEN GETDATE() ELSE CAST(@StartTime AS datetime) END, @CallsheetId, 1, 1)
        COMMIT TRAN
    END
    SELECT TOP 1 CallsheetId AS callSid, Guid AS gid,
        CASE WHEN CallerType = 1 THEN '呼出' WHEN CallerType = 0 THEN '呼入' ELSE '无' END AS typename
    FROM CRM_CallInOut WHERE CallsheetId = @CallsheetId ORDER BY ID DESC
END
GO

-- 用户可管的机构（话务条的机构下拉）
CREATE PROCEDURE Services_GetDepartment
    @UserID nvarchar(200)
AS
BEGIN
    SET NOCOUNT ON
    SELECT D.DepartmentID, D.DepartmentName, D.ParentID FROM System_Department D
    WHERE EXISTS (SELECT 1 FROM System_UserPermission P WHERE CONVERT(varchar(50), P.UserID) = @UserID
        AND ',' + ISNULL(P.ManageDepartmentsID, '') + ',' LIKE '%,' + CONVERT(varchar(50), D.DepartmentID) + ',%')
    ORDER BY D.DepartmentID
END
GO

-- 按录音编号（呼叫单号）改来电类型与标签；编号为空返回 -100
CREATE PROCEDURE SR_EditCallInOut
    @CallId varchar(100),
    @CallerType varchar(50),
    @CallerTypeLable nvarchar(200)
AS
BEGIN
    SET NOCOUNT ON
    IF COALESCE(@CallId, '') = '' RETURN -100
    UPDATE CRM_CallInOut SET CallerType = CONVERT(int, @CallerType), CallerTypeLable = @CallerTypeLable WHERE CallsheetId = @CallId
    IF @@ROWCOUNT = 0 RETURN -1
    RETURN 1
END
GO

-- 按录音编号（呼叫单号）改通话开始、结束时间；编号为空返回 -100
CREATE PROCEDURE SR_EditCallInOutRecordTime
    @CallId varchar(100),
    @BeginTime varchar(100) = '',
    @EndTime varchar(100) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF COALESCE(@CallId, '') = '' RETURN -100
    UPDATE CRM_CallInOut SET PickUpTime = CASE WHEN @BeginTime = '' THEN PickUpTime ELSE CAST(@BeginTime AS datetime) END,
        EndTime = CASE WHEN @EndTime = '' THEN EndTime ELSE CAST(@EndTime AS datetime) END
    WHERE CallsheetId = @CallId
    IF @@ROWCOUNT = 0 RETURN -1
    RETURN 1
END
GO

-- 解除录音关系记录分页：项目、工单号、操作类型、操作人、日期、来电标签；第一张表当页，第二张 num 为总数
CREATE PROCEDURE CRM_CallInOutLog_GetList
    @PageSize int = 20,
    @PageIndex int = 0,
    @PrecinctID varchar(4000) = '',
    @ProjectNo nvarchar(100) = '',
    @OperatType varchar(50) = '',
    @OperatorID bigint = 0,
    @BeginTime varchar(50) = '',
    @CallerTypeLableID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #lg (ID bigint, RowNum int)
    INSERT INTO #lg (ID, RowNum)
    SELECT L.ID, ROW_NUMBER() OVER (ORDER BY L.UpdateTime DESC, L.ID DESC)
    FROM CRM_CallInOutLog L
    LEFT JOIN CRM_CallInOut C ON C.ID = L.CallInOutID
    LEFT JOIN SR_Services S ON S.ID = L.ServiceID
    WHERE (@PrecinctID = '' OR ',' + @PrecinctID + ',' LIKE '%,' + CONVERT(varchar(20), S.PrecinctID) + ',%')
      AND (@ProjectNo = '' OR S.ServicesID LIKE '%' + @ProjectNo + '%')
      AND (@OperatType = '' OR L.OperatType = @OperatType)
      AND (@OperatorID = 0 OR L.OperatorID = @OperatorID)
      AND (@BeginTime = '' OR L.UpdateTime >= CAST(@BeginTime AS datetime))
      AND (@CallerTypeLableID = 0 OR C.CallerTypeLable = CONVERT(varchar(20), @CallerTypeLableID))
    SELECT D.DepartmentName, H.HouseName, C.CallerTypeLable AS CallerTypeLableName, C.CreateTime, C.CallerNum,
        CASE WHEN C.CallerType = 1 THEN '呼出' WHEN C.CallerType = 0 THEN '呼入' WHEN C.CallerType = 2 THEN 'APP' ELSE '无' END AS CallerTypeName,
        S.ContactName, T.ServiceTypeName, S.ServicesID, S.CustomerRoomName, L.RemarkLog, L.UpdateTime, U.UserName
    FROM #lg g
    INNER JOIN CRM_CallInOutLog L ON L.ID = g.ID
    LEFT JOIN CRM_CallInOut C ON C.ID = L.CallInOutID
    LEFT JOIN SR_Services S ON S.ID = L.ServiceID
    LEFT JOIN SR_ServiceType T ON T.ServiceTypeID = S.ServiceTypeID
    LEFT JOIN CRM_HouseInfo H ON H.ID = S.PrecinctID
    LEFT JOIN System_Department D ON CONVERT(varchar(50), D.DepartmentID) = H.DepartmentID
    LEFT JOIN System_Users U ON U.UserID = L.OperatorID
    WHERE g.RowNum > @PageIndex * @PageSize AND g.RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY g.RowNum
    SELECT COUNT(1) AS num FROM #lg
END
GO

-- ===================================================================================================
-- Parameter values the service pages read, and the base rows no page of the build creates
-- ===================================================================================================

-- 3015 报事来源，3025 满意度，3040 工单状态，60200006 报事区域，60203006/4 服务中心按公司查看（1 否）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3015, 1, '1', N'电话', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3015, 2, '2', N'上门', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3015, 5, '5', N'APP', 5)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3025, 1, '1', N'满意', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3025, 2, '2', N'基本满意', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3025, 3, '3', N'不满意', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 1, '1', N'待受理', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 2, '2', N'处理中', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 3, '3', N'已完成', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 4, '4', N'已作废', 4)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 5, '5', N'已关闭', 5)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 7, '7', N'待回访', 7)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 8, '8', N'已升级', 8)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3040, 11, '11', N'待验收', 11)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60200006, 1, '1', N'户内', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60200006, 2, '2', N'公共区域', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60203006, 4, '1', N'服务中心按用户查看', 4)
-- 回访（ServiceFeedback）：3030 回访时效，3038 联络方式，620048 服务品质，60204001 回访后处理方式
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3030, 1, '1', N'及时', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3030, 2, '2', N'不及时', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3038, 1, '1', N'电话', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (3038, 2, '2', N'上门', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (620048, 1, '1', N'好', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (620048, 2, '2', N'一般', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (620048, 3, '3', N'差', 3)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60204001, 1, '1', N'结案', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60204001, 2, '2', N'重新处理', 2)
GO

-- 服务单的风格类型（W 维修、J 服务、K 咨询、8 投诉），紧急程度与服务类别：无页面建立
INSERT INTO WF_CatalogURL (DBTableName, StyleCatalog, TableName) VALUES ('SR_Services', 'W', N'维修')
INSERT INTO WF_CatalogURL (DBTableName, StyleCatalog, TableName) VALUES ('SR_Services', 'J', N'服务')
INSERT INTO WF_CatalogURL (DBTableName, StyleCatalog, TableName) VALUES ('SR_Services', 'K', N'咨询')
INSERT INTO WF_CatalogURL (DBTableName, StyleCatalog, TableName) VALUES ('SR_Services', '8', N'投诉')
INSERT INTO SR_ServiceLevel (LevelID, LevelName, StyleID, OrderID) VALUES (1, N'一般', 'W', 1)
INSERT INTO SR_ServiceLevel (LevelID, LevelName, StyleID, OrderID) VALUES (2, N'紧急', 'W', 2)
INSERT INTO SR_ServiceLevel (LevelID, LevelName, StyleID, OrderID) VALUES (1, N'一般', '8', 1)
INSERT INTO SR_ServiceLevel (LevelID, LevelName, StyleID, OrderID) VALUES (2, N'紧急', '8', 2)
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, AncestorID, AncestorName, LayerID, OrderID, StyleID) VALUES (N'维修', '', '|', N'维修', 1, 1, 'W')
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, AncestorID, AncestorName, LayerID, OrderID, StyleID) VALUES (N'水电维修', '1', '|1|', N'维修/水电维修', 2, 1, 'W')
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, AncestorID, AncestorName, LayerID, OrderID, StyleID) VALUES (N'投诉', '', '|', N'投诉', 1, 2, '8')
INSERT INTO SR_ServiceType (ServiceTypeName, FatherID, AncestorID, AncestorName, LayerID, OrderID, StyleID) VALUES (N'服务态度', '3', '|3|', N'投诉/服务态度', 2, 1, '8')
GO

-- ===================================================================================================
-- Callers registered with requests; follow-up questionnaires of a request
-- ===================================================================================================

-- 服务单登记的来电客户：CallerType 来电类型（0 业主本人、1 其他），CustomerSex 0 男、1 女，Relation 与业主关系（60200020）
CREATE TABLE SR_ServiceCustomer (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceID bigint DEFAULT 0,
    PrecinctID bigint DEFAULT 0,
    HouseID bigint DEFAULT 0,
    CustomerOwnerName nvarchar(100),
    CustomerName nvarchar(100),
    CustomerPhone varchar(50),
    CustomerSex int DEFAULT 0,
    Relation varchar(20),
    CallerType int DEFAULT 0,
    Condition nvarchar(500),
    Remark nvarchar(1000),
    Createtime datetime DEFAULT getdate(),
    CreateUserID bigint
)
GO

-- 来电客户分页：@BeginEndDate 为“起~止”或“起,止”的登记日期；第一张表当页，第二张总数
CREATE PROCEDURE SR_ServiceCustomer_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @PrecinctID bigint = 0,
    @HouseID bigint = 0,
    @CustomerOwnerName nvarchar(100) = '',
    @CustomerName nvarchar(100) = '',
    @BeginEndDate varchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @b varchar(30), @e varchar(30), @p int
    SET @b = ''
    SET @e = ''
    SET @p = CHARINDEX('~', REPLACE(@BeginEndDate, ',', '~'))
    IF @p > 0
    BEGIN
        SET @b = LTRIM(RTRIM(LEFT(@BeginEndDate, @p - 1)))
        SET @e = LTRIM(RTRIM(SUBSTRING(@BeginEndDate, @p + 1, 30)))
    END
    ELSE SET @b = LTRIM(RTRIM(COALESCE(@BeginEndDate, '')))
    CREATE TABLE #sc (ID bigint, RowNum int)
    INSERT INTO #sc (ID, RowNum)
    SELECT c.ID, ROW_NUMBER() OVER (ORDER BY c.ID DESC) FROM SR_ServiceCustomer c
    WHERE (@PrecinctID = 0 OR c.PrecinctID = @PrecinctID)
      AND (@HouseID = 0 OR c.HouseID = @HouseID)
      AND (@CustomerOwnerName = '' OR c.CustomerOwnerName LIKE '%' + @CustomerOwnerName + '%')
      AND (@CustomerName = '' OR c.CustomerName LIKE '%' + @CustomerName + '%')
      AND (@b = '' OR c.Createtime >= CAST(@b AS datetime))
      AND (@e = '' OR c.Createtime < DATEADD(day, 1, CAST(@e AS datetime)))
    SELECT c.*, p.HouseName AS PrecinctName, h.HouseName, r.ParamValueName AS RelationName,
        CASE WHEN c.CustomerSex = 1 THEN N'女' ELSE N'男' END AS CustomerSexName,
        CASE WHEN c.CallerType = 0 THEN N'业主本人' ELSE N'其他' END AS CallerTypeName
    FROM #sc x
    INNER JOIN SR_ServiceCustomer c ON c.ID = x.ID
    LEFT JOIN CRM_HouseInfo p ON p.ID = c.PrecinctID
    LEFT JOIN CRM_HouseInfo h ON h.ID = c.HouseID
    LEFT JOIN System_ParamValue r ON r.ParamTypeID = 60200020 AND r.ParamValue = c.Relation
    WHERE x.RowNum > @PageIndex * @PageSize AND x.RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY x.RowNum
    SELECT COUNT(1) AS Total FROM #sc
END
GO

-- 问卷方案（Status 1 进行中）与其适用的管理处
CREATE TABLE Quality_SurveyPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanName nvarchar(200),
    Status int DEFAULT 1,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Quality_SurveyPlan_Target (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SurveyPlanID bigint,
    TargetID bigint
)
GO

-- 服务单的回访问卷
CREATE TABLE SR_ServiceSurveyPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BusinessID bigint,
    SurveyPlanID bigint,
    PrecinctID bigint,
    CustomerRoomID bigint,
    CustomerRoomName nvarchar(200),
    CustomerName nvarchar(100),
    LinkPhone nvarchar(100),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 登记回访问卷：没有服务单或问卷方案时不登记（返回 -1），否则 @NewID 为新记录
CREATE PROCEDURE SR_ServiceSurveyPlan_Insert
    @BusinessID bigint,
    @SurveyPlanID bigint,
    @PrecinctID bigint = 0,
    @CustomerRoomID bigint = 0,
    @CustomerRoomName nvarchar(200) = '',
    @CustomerName nvarchar(100) = '',
    @LinkPhone nvarchar(100) = '',
    @UserID bigint = 0,
    @NewID bigint OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @NewID = 0
    IF NOT EXISTS (SELECT 1 FROM SR_Services WHERE ID = @BusinessID) RETURN -1
    IF NOT EXISTS (SELECT 1 FROM Quality_SurveyPlan WHERE ID = @SurveyPlanID) RETURN -1
    INSERT INTO SR_ServiceSurveyPlan (BusinessID, SurveyPlanID, PrecinctID, CustomerRoomID, CustomerRoomName, CustomerName, LinkPhone, CreateUserID)
    VALUES (@BusinessID, @SurveyPlanID, @PrecinctID, @CustomerRoomID, @CustomerRoomName, @CustomerName, @LinkPhone, @UserID)
    SET @NewID = SCOPE_IDENTITY()
    RETURN 1
END
GO

-- 工作联系单（对服务单、客户的联系记录）：LinkType 联系方式（3015），LogID 关联的坐席记事号（来去电）
CREATE TABLE SR_RelationList (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceID varchar(50),
    CustomerID varchar(50),
    UserID int,
    WorkTime datetime,
    LinkType varchar(50),
    CustomerIdea nvarchar(2000),
    LinkContent nvarchar(4000),
    InsertUser bigint,
    InsertDate datetime DEFAULT getdate(),
    IsContact int DEFAULT 0,
    FileID bigint DEFAULT 0,
    RecordID bigint DEFAULT 0,
    RelationType int DEFAULT 0,
    PhoneNumber varchar(100),
    LogID int DEFAULT 0
)
GO
