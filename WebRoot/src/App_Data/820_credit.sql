-- Credit checks (OfficeManagement/CreditManager) and the credit platform (NorsalixCreditPlatform): companies' credit
-- declarations (Register_CompanyDeveloperInfo under a Register_WebResourceActivity), their projects, the checkers' roles and
-- areas, the audits and their logs, the statistics of a year. T-SQL, batches separated by GO.

-- checkers of the credit lists (CheckRoleID 1 province, 2 city, 3 district) and the audit choices each role has
CREATE TABLE Register_CreditChecker (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    CheckRoleID nvarchar(20),
    AreaCode nvarchar(20),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_CreditCheckOperate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperateType int,
    RoleID bigint,
    OperateName nvarchar(50),
    OperateValue nvarchar(50)
)
GO

-- a company's credit declaration (WebResourceActivityID = Register_WebResourceActivity.ID); Area = the district it belongs to
CREATE TABLE Register_CompanyDeveloperInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint,
    CompanyName nvarchar(200),
    CorporationCode nvarchar(50),
    CompanyAddress nvarchar(500),
    ProjectAddress nvarchar(500),
    Province nvarchar(20),
    City nvarchar(20),
    Area nvarchar(20),
    LegalPerson nvarchar(50),
    Contact nvarchar(50),
    ContactPhone nvarchar(50),
    EmployeeNum int DEFAULT 0,
    YearCapital decimal(18,2) DEFAULT 0,
    TotalProfit decimal(18,2) DEFAULT 0,
    YearTaxation decimal(18,2) DEFAULT 0,
    YProfitTaxation decimal(18,2) DEFAULT 0,
    IsApplyGood int DEFAULT 0,
    FirstCompanyInfoScore decimal(18,2) DEFAULT 0,
    FirstEmployeeInfoScore decimal(18,2) DEFAULT 0,
    FirstProfitInfoScore decimal(18,2) DEFAULT 0,
    FinalCompanyInfoScore decimal(18,2) DEFAULT 0,
    FinalEmployeeInfoScore decimal(18,2) DEFAULT 0,
    FinalProfitInfoScore decimal(18,2) DEFAULT 0,
    MutipleFloorNum decimal(18,4) DEFAULT 0, MutipleFloorArea decimal(18,4) DEFAULT 0,
    HignFloorNum decimal(18,4) DEFAULT 0, HighFloorArea decimal(18,4) DEFAULT 0,
    SingleFloorNum decimal(18,4) DEFAULT 0, OneFloorArea decimal(18,4) DEFAULT 0,
    OfficeNum decimal(18,4) DEFAULT 0, OfficeArea decimal(18,4) DEFAULT 0,
    IndustryNum decimal(18,4) DEFAULT 0, IndustryArea decimal(18,4) DEFAULT 0,
    SchoolNum decimal(18,4) DEFAULT 0, SchoolArea decimal(18,4) DEFAULT 0,
    HospitalNum decimal(18,4) DEFAULT 0, HospitalArea decimal(18,4) DEFAULT 0,
    BusinessNum decimal(18,4) DEFAULT 0, BusinessArea decimal(18,4) DEFAULT 0,
    ArenaNum decimal(18,4) DEFAULT 0, ArenaArea decimal(18,4) DEFAULT 0,
    OtherNum decimal(18,4) DEFAULT 0, OtherArea decimal(18,4) DEFAULT 0,
    HouseProjectNum decimal(18,4) DEFAULT 0, HouseProjectArea decimal(18,4) DEFAULT 0,
    OtherProjectNum decimal(18,4) DEFAULT 0, OtherProjectArea decimal(18,4) DEFAULT 0,
    ManagerProjectNum decimal(18,4) DEFAULT 0, ManagerProjectArea decimal(18,4) DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- the projects of a declaration (developId); SonProperty: <Items><Item PropertyType buildArea CostStandard/></Items>;
-- status 0 not audited, 1 passed, 2 refused
CREATE TABLE Register_CompanyProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    developId bigint,
    CompanyMemberID bigint,
    ProjectName nvarchar(200),
    FirmName nvarchar(200),
    CompanyName nvarchar(200),
    ProjectCode nvarchar(50),
    RewardInfoYear nvarchar(20),
    CensusNum nvarchar(50),
    ContractFile nvarchar(500),
    ContractBeginDate nvarchar(20),
    ContractCloseDate nvarchar(20),
    Province nvarchar(20),
    City nvarchar(20),
    Area nvarchar(20),
    Street nvarchar(100),
    Address nvarchar(500),
    DevelopName nvarchar(200),
    ProjectPerson nvarchar(50),
    ProjectManagePhone nvarchar(50),
    CostPercent nvarchar(20),
    YearCapital decimal(18,2) DEFAULT 0,
    CostType int DEFAULT 0,
    IsOld int DEFAULT 0,
    IsSecurity int DEFAULT 0,
    QwnersCommittee int DEFAULT 0,
    SonProperty nvarchar(4000),
    status int DEFAULT 0,
    Remark nvarchar(2000),
    CheckerUserID bigint,
    CheckerDate datetime,
    CreateUserID bigint,
    CreateDate nvarchar(20)
)
GO

-- good and bad records of a declaration and their audits
CREATE TABLE Register_NegativeInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    developId bigint,
    NegativeType int DEFAULT 0,
    Content nvarchar(2000),
    NegativeScore decimal(18,2) DEFAULT 0,
    FirstAudit int DEFAULT 0,
    FirstAuditScore decimal(18,2) DEFAULT 0,
    SecondAudit int DEFAULT 0,
    SecondAuditScore decimal(18,2) DEFAULT 0
)
GO

-- what checkers did to declarations and projects
CREATE TABLE Register_DevelopOperateLogs (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ProjectID bigint,
    OperateType nvarchar(50),
    LogType int,
    Remark nvarchar(4000),
    CreateDate datetime DEFAULT getdate()
)
GO

-- the declarations a checker sees, with their states in words; @pageSize 0 = all rows (Check), else one page and the count
-- (CreditCheck); @areaString a quoted list of district codes ('' = all)
CREATE PROCEDURE Credit_GetCheckList
    @pageIndex int = 0,
    @pageSize int = 0,
    @areaString nvarchar(2000) = '',
    @userId nvarchar(20) = '',
    @declareTitle nvarchar(50) = NULL,
    @companyName nvarchar(50) = NULL,
    @totalStatus nvarchar(50) = NULL,
    @projectFirstStatus nvarchar(50) = NULL,
    @declareYear nvarchar(50) = NULL,
    @declareBeginTime nvarchar(50) = NULL,
    @declareEndTime nvarchar(50) = NULL,
    @publishState nvarchar(50) = NULL,
    @projectName nvarchar(50) = NULL,
    @developId nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000), @first int, @last int
    SET @from = N' FROM Register_CompanyDeveloperInfo D
 INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
 LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
 WHERE 1=1'
    IF COALESCE(@areaString, '') <> '' SET @from = @from + N' AND D.Area IN (' + @areaString + ')'
    IF COALESCE(@declareTitle, '') <> '' SET @from = @from + N' AND R.Title LIKE ''%' + REPLACE(@declareTitle, '''', '''''') + '%'''
    IF COALESCE(@companyName, '') <> '' SET @from = @from + N' AND D.CompanyName LIKE ''%' + REPLACE(@companyName, '''', '''''') + '%'''
    IF COALESCE(@totalStatus, '') <> '' SET @from = @from + N' AND CAST(A.status AS nvarchar(10)) = ''' + REPLACE(@totalStatus, '''', '''''') + ''''
    IF COALESCE(@projectFirstStatus, '') <> '' SET @from = @from + N' AND CAST(A.ProjectStatus AS nvarchar(10)) = ''' + REPLACE(@projectFirstStatus, '''', '''''') + ''''
    IF COALESCE(@declareYear, '') <> '' SET @from = @from + N' AND CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = ''' + REPLACE(@declareYear, '''', '''''') + ''''
    IF COALESCE(@declareBeginTime, '') <> '' SET @from = @from + N' AND A.ReportDate >= ''' + REPLACE(@declareBeginTime, '''', '''''') + ''''
    IF COALESCE(@declareEndTime, '') <> '' SET @from = @from + N' AND A.ReportDate < DATEADD(day, 1, ''' + REPLACE(@declareEndTime, '''', '''''') + ''')'
    IF COALESCE(@publishState, '') <> '' SET @from = @from + N' AND CAST(A.PublishState AS nvarchar(10)) = ''' + REPLACE(@publishState, '''', '''''') + ''''
    IF COALESCE(@projectName, '') <> '' SET @from = @from + N' AND EXISTS (SELECT 1 FROM Register_CompanyProject P WHERE P.developId = D.ID AND P.ProjectName LIKE ''%' + REPLACE(@projectName, '''', '''''') + '%'')'
    IF COALESCE(@developId, '') <> '' SET @from = @from + N' AND CAST(D.ID AS nvarchar(20)) = ''' + REPLACE(@developId, '''', '''''') + ''''
    SET @first = CASE WHEN @pageSize > 0 THEN @pageIndex * @pageSize ELSE 0 END
    SET @last = CASE WHEN @pageSize > 0 THEN (@pageIndex + 1) * @pageSize ELSE 2000000000 END
    SET @sql = N'SELECT * FROM (SELECT D.ID, D.CompanyName, D.CompanyAddress, D.ProjectAddress, D.Area, D.CreateDate, R.Title,
 A.FillType AS developInfoOrigin, A.CheckRemark, A.SecCheckRemark, A.FinalRemark, A.ReportDate, A.status,
 CASE A.status WHEN 1 THEN N''未上报'' WHEN 2 THEN N''已上报待审'' WHEN 3 THEN N''区县级通过'' WHEN 4 THEN N''区县级未通过''
  WHEN 5 THEN N''市级通过'' WHEN 6 THEN N''市级未通过'' WHEN 7 THEN N''省级未通过'' ELSE N''未上报'' END AS TotalStatus,
 CASE A.InfoStatus WHEN 1 THEN N''审核通过'' WHEN -1 THEN N''不通过'' ELSE N''未审核'' END AS InfoStatus,
 CASE A.ProjectStatus WHEN 1 THEN N''已审核'' ELSE N''未审核'' END AS ProjectStatus,
 CASE A.PublishState WHEN 1 THEN N''已发布'' ELSE N''未发布'' END AS publishState,
 ROW_NUMBER() OVER (ORDER BY D.ID DESC) AS RowNum' + @from + ') T WHERE T.RowNum > ' + CAST(@first AS nvarchar(20))
        + ' AND T.RowNum <= ' + CAST(@last AS nvarchar(20)) + ' ORDER BY T.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- one declaration with its states as numbers (CheckOperate)
CREATE PROCEDURE Credit_GetCreditInfo
    @developId varchar(20),
    @type varchar(20) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT D.*, R.Title, A.MemberID, A.InfoStatus, A.ProjectStatus, A.status, A.CheckRemark, A.SecCheckRemark, A.FinalRemark
    FROM Register_CompanyDeveloperInfo D
    INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
    WHERE CAST(D.ID AS varchar(20)) = @developId
END
GO

-- an audit of a declaration: @type basicFirstCheck (basic information), projectFirstCheck (its projects),
-- totalFirstCheck (the district), finalCheck (the city); @checkType 1 passes, anything else refuses;
-- @errorCount 1 when the declaration is missing or not at that step, and the log records the audit
CREATE PROCEDURE Credit_UpdateState
    @userId int,
    @developId varchar(20),
    @type varchar(20),
    @checkType int,
    @remark nvarchar(4000) = '',
    @errorCount int = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ActivityID bigint, @status int, @pass int
    SET @errorCount = 0
    SET @pass = CASE WHEN @checkType = 1 THEN 1 ELSE 0 END
    SELECT @ActivityID = D.WebResourceActivityID, @status = A.status
    FROM Register_CompanyDeveloperInfo D INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    WHERE CAST(D.ID AS varchar(20)) = @developId
    IF @ActivityID IS NULL
    BEGIN
        SET @errorCount = 1
        RETURN -142
    END
    IF @type = 'basicFirstCheck'
        UPDATE Register_WebResourceActivity SET InfoStatus = CASE WHEN @pass = 1 THEN 1 ELSE -1 END, CheckerUserID = @userId, CheckerDate = getdate(), CheckRemark = @remark WHERE ID = @ActivityID
    ELSE IF @type = 'projectFirstCheck'
    BEGIN
        UPDATE Register_CompanyProject SET status = CASE WHEN @pass = 1 THEN 1 ELSE 2 END, Remark = @remark, CheckerUserID = @userId, CheckerDate = getdate()
        WHERE CAST(developId AS varchar(20)) = @developId AND status = 0
        UPDATE Register_WebResourceActivity SET ProjectStatus = 1 WHERE ID = @ActivityID
    END
    ELSE IF @type = 'totalFirstCheck'
    BEGIN
        IF @status NOT IN (2, 6)
        BEGIN
            SET @errorCount = 1
            RETURN -201
        END
        UPDATE Register_WebResourceActivity SET status = CASE WHEN @pass = 1 THEN 3 ELSE 4 END, CheckerUserID = @userId, CheckerDate = getdate(), CheckRemark = @remark WHERE ID = @ActivityID
    END
    ELSE IF @type = 'finalCheck'
    BEGIN
        IF @status NOT IN (3, 7)
        BEGIN
            SET @errorCount = 1
            RETURN -201
        END
        UPDATE Register_WebResourceActivity SET status = CASE WHEN @pass = 1 THEN 5 ELSE 6 END, SecCheckerUserID = @userId, SecCheckerDate = getdate(), FinalRemark = @remark WHERE ID = @ActivityID
    END
    ELSE
    BEGIN
        SET @errorCount = 1
        RETURN -201
    END
    INSERT INTO Register_DevelopOperateLogs (UserID, ProjectID, OperateType, Remark, CreateDate)
    VALUES (@userId, CAST(@developId AS bigint), @type, CASE WHEN @pass = 1 THEN N'通过：' ELSE N'不通过：' END + COALESCE(@remark, ''), getdate())
    RETURN 100
END
GO

-- the declarations of the checker's filter, for export
CREATE PROCEDURE Credit_ExportMainInfo
    @userId varchar(20) = '',
    @declareTitle nvarchar(50) = NULL,
    @companyName nvarchar(50) = NULL,
    @totalStatus nvarchar(50) = NULL,
    @projectFirstStatus nvarchar(50) = NULL,
    @declareYear nvarchar(50) = NULL,
    @declareBeginTime nvarchar(50) = NULL,
    @declareEndTime nvarchar(50) = NULL,
    @publishState nvarchar(50) = NULL,
    @projectName nvarchar(50) = NULL,
    @developId nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT D.*, R.Title, A.status, A.ReportDate, A.CreRank
    FROM Register_CompanyDeveloperInfo D
    INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
    WHERE (COALESCE(@declareTitle, '') = '' OR R.Title LIKE '%' + @declareTitle + '%')
      AND (COALESCE(@companyName, '') = '' OR D.CompanyName LIKE '%' + @companyName + '%')
      AND (COALESCE(@totalStatus, '') = '' OR CAST(A.status AS nvarchar(10)) = @totalStatus)
      AND (COALESCE(@projectFirstStatus, '') = '' OR CAST(A.ProjectStatus AS nvarchar(10)) = @projectFirstStatus)
      AND (COALESCE(@declareYear, '') = '' OR CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = @declareYear)
      AND (COALESCE(@declareBeginTime, '') = '' OR CONVERT(varchar(10), A.ReportDate, 120) >= @declareBeginTime)
      AND (COALESCE(@declareEndTime, '') = '' OR CONVERT(varchar(10), A.ReportDate, 120) <= @declareEndTime)
      AND (COALESCE(@publishState, '') = '' OR CAST(A.PublishState AS nvarchar(10)) = @publishState)
      AND (COALESCE(@developId, '') = '' OR CAST(D.ID AS nvarchar(20)) = @developId)
      AND (COALESCE(@projectName, '') = '' OR EXISTS (SELECT 1 FROM Register_CompanyProject P WHERE P.developId = D.ID AND P.ProjectName LIKE '%' + @projectName + '%'))
    ORDER BY D.ID DESC
END
GO

-- the projects of those declarations, for export
CREATE PROCEDURE Credit_ExportProjectInfo
    @userId varchar(20) = '',
    @declareTitle nvarchar(50) = NULL,
    @companyName nvarchar(50) = NULL,
    @totalStatus nvarchar(50) = NULL,
    @projectFirstStatus nvarchar(50) = NULL,
    @declareYear nvarchar(50) = NULL,
    @declareBeginTime nvarchar(50) = NULL,
    @declareEndTime nvarchar(50) = NULL,
    @publishState nvarchar(50) = NULL,
    @projectName nvarchar(50) = NULL,
    @developId nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT P.*, D.CompanyName
    FROM Register_CompanyProject P
    INNER JOIN Register_CompanyDeveloperInfo D ON D.ID = P.developId
    INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
    WHERE (COALESCE(@declareTitle, '') = '' OR R.Title LIKE '%' + @declareTitle + '%')
      AND (COALESCE(@companyName, '') = '' OR D.CompanyName LIKE '%' + @companyName + '%')
      AND (COALESCE(@totalStatus, '') = '' OR CAST(A.status AS nvarchar(10)) = @totalStatus)
      AND (COALESCE(@projectFirstStatus, '') = '' OR CAST(A.ProjectStatus AS nvarchar(10)) = @projectFirstStatus)
      AND (COALESCE(@declareYear, '') = '' OR CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = @declareYear)
      AND (COALESCE(@declareBeginTime, '') = '' OR CONVERT(varchar(10), A.ReportDate, 120) >= @declareBeginTime)
      AND (COALESCE(@declareEndTime, '') = '' OR CONVERT(varchar(10), A.ReportDate, 120) <= @declareEndTime)
      AND (COALESCE(@publishState, '') = '' OR CAST(A.PublishState AS nvarchar(10)) = @publishState)
      AND (COALESCE(@developId, '') = '' OR CAST(D.ID AS nvarchar(20)) = @developId)
      AND (COALESCE(@projectName, '') = '' OR P.ProjectName LIKE '%' + @projectName + '%')
    ORDER BY D.ID DESC, P.ID
END
GO

-- declarations, projects and trial list by declaration IDs (the activity's export; '' = all)
CREATE PROCEDURE Register_CompanyDeveloperInfo_GetAll
    @IDs nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(4000)
    SET @sql = N'SELECT D.*, A.MemberID, A.status AS Status, A.CheckerDate, A.EndCheckerDate, R.Title
 FROM Register_CompanyDeveloperInfo D INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
 LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID'
        + CASE WHEN COALESCE(@IDs, '') = '' THEN N'' ELSE N' WHERE A.ID IN (' + @IDs + N')' END + N' ORDER BY D.ID'
    EXEC (@sql)
END
GO

CREATE PROCEDURE Register_CompanyDeveloperInfo_GetAllProjects
    @IDs nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(4000)
    SET @sql = N'SELECT P.*, D.CompanyName FROM Register_CompanyProject P
 INNER JOIN Register_CompanyDeveloperInfo D ON D.ID = P.developId'
        + CASE WHEN COALESCE(@IDs, '') = '' THEN N'' ELSE N' WHERE D.WebResourceActivityID IN (' + @IDs + N')' END + N' ORDER BY D.ID, P.ID'
    EXEC (@sql)
END
GO

CREATE PROCEDURE Register_CompanyDeveloperInfo_GetTrialList
    @IDs nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(4000)
    SET @sql = N'SELECT D.*, A.status AS Status, A.FirstTotal, A.FinalTotal, A.AuditTotalScore, A.CreRank, R.Title
 FROM Register_CompanyDeveloperInfo D INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
 LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID WHERE A.status >= 2'
        + CASE WHEN COALESCE(@IDs, '') = '' THEN N'' ELSE N' AND A.ID IN (' + @IDs + N')' END + N' ORDER BY A.AuditTotalScore DESC, D.ID'
    EXEC (@sql)
END
GO

-- a year's totals: declarations, audited (city passed), not yet audited, projects, managed area, revenue, profit, taxes
CREATE PROCEDURE Register_CompanyDeveloperInfo_GetTotalData
    @UserID bigint = 0,
    @Year nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #d (ID bigint, status int, ManagerProjectArea decimal(18,4), YearCapital decimal(18,2), TotalProfit decimal(18,2), YearTaxation decimal(18,2))
    INSERT INTO #d (ID, status, ManagerProjectArea, YearCapital, TotalProfit, YearTaxation)
    SELECT D.ID, A.status, D.ManagerProjectArea, D.YearCapital, D.TotalProfit, D.YearTaxation
    FROM Register_CompanyDeveloperInfo D INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    WHERE A.status >= 2 AND (COALESCE(@Year, '') = '' OR CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = @Year)
    SELECT COUNT(1) FROM #d
    SELECT COUNT(1) FROM #d WHERE status = 5
    SELECT COUNT(1) FROM #d WHERE status <> 5
    SELECT COUNT(1) FROM Register_CompanyProject P INNER JOIN #d ON #d.ID = P.developId
    SELECT ISNULL(SUM(ManagerProjectArea), 0) FROM #d
    SELECT ISNULL(SUM(YearCapital), 0) FROM #d
    SELECT ISNULL(SUM(TotalProfit), 0) FROM #d
    SELECT ISNULL(SUM(YearTaxation), 0) FROM #d
    DROP TABLE #d
END
GO

-- a year's declarations inside / outside the checker's areas, and per district
CREATE PROCEDURE Register_CompanyDeveloperInfo_GetWriteData
    @UserID bigint = 0,
    @Year nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #d (ID bigint, Area nvarchar(20), Inside int)
    INSERT INTO #d (ID, Area, Inside)
    SELECT D.ID, D.Area, CASE WHEN EXISTS (SELECT 1 FROM System_UserAreaRelation U WHERE U.UserId = @UserID AND U.AreaCode = D.Area) THEN 1 ELSE 0 END
    FROM Register_CompanyDeveloperInfo D INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    WHERE A.status >= 2 AND (COALESCE(@Year, '') = '' OR CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = @Year)
    SELECT COUNT(1) FROM #d WHERE Inside = 1
    SELECT COUNT(1) FROM #d WHERE Inside = 0
    SELECT ISNULL(S.AreaName, #d.Area) AS AreaName, COUNT(1) AS areaWriteNum
    FROM #d LEFT JOIN System_Area S ON S.AreaCode = #d.Area
    GROUP BY ISNULL(S.AreaName, #d.Area) ORDER BY ISNULL(S.AreaName, #d.Area)
    DROP TABLE #d
END
GO

-- a year's projects inside / outside the checker's areas, and per district
CREATE PROCEDURE Register_CompanyDeveloperInfo_GetProjectsData
    @UserID bigint = 0,
    @Year nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #p (ID bigint, Area nvarchar(20), Inside int)
    INSERT INTO #p (ID, Area, Inside)
    SELECT P.ID, P.Area, CASE WHEN EXISTS (SELECT 1 FROM System_UserAreaRelation U WHERE U.UserId = @UserID AND U.AreaCode = P.Area) THEN 1 ELSE 0 END
    FROM Register_CompanyProject P
    INNER JOIN Register_CompanyDeveloperInfo D ON D.ID = P.developId
    INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    WHERE A.status >= 2 AND (COALESCE(@Year, '') = '' OR CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = @Year)
    SELECT COUNT(1) FROM #p WHERE Inside = 1
    SELECT COUNT(1) FROM #p WHERE Inside = 0
    SELECT ISNULL(S.AreaName, #p.Area) AS AreaName, COUNT(1) AS areaProjectNum
    FROM #p LEFT JOIN System_Area S ON S.AreaCode = #p.Area
    GROUP BY ISNULL(S.AreaName, #p.Area) ORDER BY ISNULL(S.AreaName, #p.Area)
    DROP TABLE #p
END
GO

-- a year's credit ranks (AAA / AA / A / B) and how many companies hold each
CREATE PROCEDURE Register_CompanyDeveloperInfo_GetCreditRankData
    @UserID bigint = 0,
    @Year nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.CreRank, COUNT(1) AS rankNum
    FROM Register_CompanyDeveloperInfo D INNER JOIN Register_WebResourceActivity A ON A.ID = D.WebResourceActivityID
    WHERE A.status = 5 AND A.CreRank IS NOT NULL
      AND (COALESCE(@Year, '') = '' OR CAST(DATEPART(year, D.CreateDate) AS nvarchar(10)) = @Year)
    GROUP BY A.CreRank ORDER BY A.CreRank DESC
END
GO

-- the errors the user's last project import left (Wygl_Charge_CalcError, ChargeItemTypeID 'CompanyProject')
CREATE PROCEDURE Register_CompanyProject_GetError
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT ID, Content, OpDate FROM Wygl_Charge_CalcError WHERE UserID = @UserID AND ChargeItemTypeID = 'CompanyProject' ORDER BY ID
END
GO

-- the credit platform: who audits what (Kind '0' the platform; AuthCode 1 the association's final audit, 2 the province's)
CREATE TABLE Register_CreditUserAuth (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Kind nvarchar(20),
    UserID bigint,
    AuthCode nvarchar(20)
)
GO

-- a company's pre-filled credit information (ReportingStatus 1 reported, 2 passed, 3 not passed;
-- AuditStatus 1 waiting, 2 passed, 3 returned)
CREATE TABLE Register_CreditInfoPre (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    CompanyName nvarchar(200),
    CorporationCode nvarchar(50),
    FirstAssessmentProvincial nvarchar(20),
    FirstAssessmentProvincialName nvarchar(50),
    BusinessLicense bigint DEFAULT 0,
    ReportingStatus int DEFAULT 1,
    AuditStatus int DEFAULT 1,
    AuditRemark nvarchar(2000),
    AuditUserID bigint,
    AuditDate datetime,
    ReportingDate datetime DEFAULT getdate()
)
GO

-- a company's credit report (ReportingStatus 0 reported, 1 waiting for the final audit, 2 passed, 3 returned, 4 not passed;
-- ProvinceAuditStatus / NorsalixAuditStatus 0 none, 1 waiting, 2 passed, 3 returned, 4 not passed; PublishStatus 1 published)
CREATE TABLE Register_CreditInfoProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    CompanyName nvarchar(200),
    CorporationCode nvarchar(50),
    AreaCodes nvarchar(200),
    AreaCodeNames nvarchar(500),
    ReportingStatus int DEFAULT 0,
    ProvinceAuditStatus int DEFAULT 1,
    ProvinceAuditReamrk nvarchar(2000),
    ProvinceScore decimal(18,2),
    NorsalixAuditStatus int DEFAULT 1,
    NorsalixAuditReamrk nvarchar(2000),
    NorsalixScore decimal(18,2),
    SystemScore decimal(18,2) DEFAULT 0,
    CreditRating nvarchar(20),
    PublishStatus int DEFAULT 0,
    PublishDate datetime,
    ReportingDate datetime DEFAULT getdate(),
    CompanyOperatingYearFile bigint DEFAULT 0,
    CommunityGovernanceFile bigint DEFAULT 0,
    PartyOrganizationFile bigint DEFAULT 0,
    PublicityFile bigint DEFAULT 0,
    FormData nvarchar(4000),
    EvaluationApplyForJob nvarchar(50),
    AuditUserID bigint,
    AuditDate datetime
)
GO

-- the reports as the score release (ScoreReleaseList) names them (the stand-in takes a view's SELECT in parentheses)
CREATE VIEW CreditReportingMain AS (SELECT * FROM Register_CreditInfoProject)
GO

-- a report's work results, awards and bad records (MainID = Register_CreditInfoProject.ID), each line with its scores
-- by the system (Score1_), the province (Score2_) and the association (Score3_), and the part's score (Score*_Credit*)
CREATE TABLE Register_CreditInfoWork (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint,
    WorkType int,
    WorkName nvarchar(200),
    WorkLevel int,
    WorkAchievement nvarchar(500),
    WorkObtainDate nvarchar(20),
    WorkFile bigint DEFAULT 0,
    Score1_WorkLevel decimal(18,2),
    Score2_WorkLevel decimal(18,2),
    Score3_WorkLevel decimal(18,2),
    Score1_CreditWork decimal(18,2),
    Score2_CreditWork decimal(18,2),
    Score3_CreditWork decimal(18,2)
)
GO

CREATE TABLE Register_CreditInfoAward (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint,
    AwardType nvarchar(50),
    AwardName nvarchar(200),
    AwardLevel int,
    AwardParty nvarchar(200),
    AwardDate nvarchar(20),
    AwardFile bigint DEFAULT 0,
    Score1_AwardLevel decimal(18,2),
    Score2_AwardLevel decimal(18,2),
    Score3_AwardLevel decimal(18,2),
    Score1_CreditAward decimal(18,2),
    Score2_CreditAward decimal(18,2),
    Score3_CreditAward decimal(18,2)
)
GO

CREATE TABLE Register_CreditInfoBad (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint,
    BadBehaviorType nvarchar(50),
    BadName nvarchar(200),
    BadBehavior nvarchar(500),
    BadHandlingAuthority nvarchar(200),
    BadProcessingDate nvarchar(20),
    BadProcessingValidityPeriod nvarchar(50),
    BadDeduction decimal(18,2) DEFAULT 0,
    BadFile bigint DEFAULT 0,
    Score1_Bad decimal(18,2),
    Score2_Bad decimal(18,2),
    Score3_Bad decimal(18,2),
    Score2_CreditBadCredit decimal(18,2),
    Score3_CreditBadCredit decimal(18,2)
)
GO

-- pre-filled information for audit (A = pre-fill)
CREATE PROCEDURE Register_CreditInfoPre_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    SET @from = N' FROM Register_CreditInfoPre A WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum' + @from + ') X WHERE X.RowNum > '
        + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- pass / refuse a pre-fill that waits for audit
CREATE PROCEDURE Register_CreditInfoPre_Pass
    @ID bigint,
    @UserID bigint = 0,
    @Remark nvarchar(2000) = ''
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Register_CreditInfoPre SET ReportingStatus = 2, AuditStatus = 2, AuditUserID = @UserID, AuditDate = getdate()
    WHERE ID = @ID AND ReportingStatus = 1 AND AuditStatus = 1
    IF @@ROWCOUNT = 0 RETURN -142
    RETURN 100
END
GO

CREATE PROCEDURE Register_CreditInfoPre_NoPass
    @ID bigint,
    @UserID bigint = 0,
    @Remark nvarchar(2000) = ''
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Register_CreditInfoPre SET ReportingStatus = 3, AuditStatus = 3, AuditRemark = @Remark, AuditUserID = @UserID, AuditDate = getdate()
    WHERE ID = @ID AND ReportingStatus = 1 AND AuditStatus = 1
    IF @@ROWCOUNT = 0 RETURN -142
    RETURN 100
END
GO

-- reports for the user's audit (A = report, R = activity); @AuditAuthCode 2 sees what the province audits
CREATE PROCEDURE Register_CreditInfoProject_GetReportingByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @AuditAuthCode nvarchar(20) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    SET @from = N' FROM Register_CreditInfoProject A LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID WHERE 1=1 ' + COALESCE(@Condition, '')
        -- the reports the authority audits (as Register_CreditInfoProject_Pass takes them): the province status 0, the association 0 and 1
        + CASE COALESCE(@AuditAuthCode, '') WHEN '2' THEN N' AND A.ReportingStatus = 0' WHEN '1' THEN N' AND A.ReportingStatus IN (0, 1)' ELSE N' AND 1 = 0' END
    SET @sql = N'SELECT * FROM (SELECT A.*, R.Title, ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum' + @from + ') X WHERE X.RowNum > '
        + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- passed reports, for release of their scores
CREATE PROCEDURE Register_CreditInfoProject_GetScoreReleaseByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    SET @from = N' FROM Register_CreditInfoProject A LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID WHERE A.ReportingStatus = 2 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, R.Title, ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum' + @from + ') X WHERE X.RowNum > '
        + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- an audit of a report by the user's authority (Register_CreditUserAuth Kind '0': AuthCode 2 the province, first;
-- 1 the association, final). With the audit form (@FormData "key=value&...", its Score and CreditRating) it passes;
-- from the refusal page (no form, a reason) it does not pass
CREATE PROCEDURE Register_CreditInfoProject_Pass
    @ID bigint,
    @UserID bigint = 0,
    @Remark nvarchar(2000) = '',
    @FormData nvarchar(4000) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @auth nvarchar(20), @status int, @score nvarchar(50), @rating nvarchar(50), @p int, @q int, @pass int
    SELECT TOP 1 @auth = AuthCode FROM Register_CreditUserAuth WHERE Kind = '0' AND UserID = @UserID
    SELECT @status = ReportingStatus FROM Register_CreditInfoProject WHERE ID = @ID
    IF @status IS NULL RETURN -142
    IF COALESCE(@auth, '') = '' OR @status NOT IN (0, 1) OR (@auth = '2' AND @status <> 0) RETURN -201
    SET @pass = CASE WHEN COALESCE(@FormData, '') = '' THEN 0 ELSE 1 END
    SET @FormData = '&' + COALESCE(@FormData, '') + '&'
    SET @p = CHARINDEX('&Score=', @FormData)
    IF @p > 0
    BEGIN
        SET @q = CHARINDEX('&', @FormData, @p + 7)
        SET @score = SUBSTRING(@FormData, @p + 7, @q - @p - 7)
    END
    SET @p = CHARINDEX('&CreditRating=', @FormData)
    IF @p > 0
    BEGIN
        SET @q = CHARINDEX('&', @FormData, @p + 14)
        SET @rating = SUBSTRING(@FormData, @p + 14, @q - @p - 14)
    END
    IF @auth = '2'
        UPDATE Register_CreditInfoProject SET ProvinceAuditStatus = CASE WHEN @pass = 1 THEN 2 ELSE 4 END, ProvinceAuditReamrk = @Remark,
            ProvinceScore = CASE WHEN COALESCE(@score, '') = '' THEN ProvinceScore ELSE CAST(@score AS decimal(18,2)) END,
            ReportingStatus = CASE WHEN @pass = 1 THEN 1 ELSE 4 END, AuditUserID = @UserID, AuditDate = getdate()
        WHERE ID = @ID
    ELSE
        UPDATE Register_CreditInfoProject SET NorsalixAuditStatus = CASE WHEN @pass = 1 THEN 2 ELSE 4 END, NorsalixAuditReamrk = @Remark,
            NorsalixScore = CASE WHEN COALESCE(@score, '') = '' THEN NorsalixScore ELSE CAST(@score AS decimal(18,2)) END,
            CreditRating = CASE WHEN COALESCE(@rating, '') = '' THEN CreditRating ELSE @rating END,
            ReportingStatus = CASE WHEN @pass = 1 THEN 2 ELSE 4 END, AuditUserID = @UserID, AuditDate = getdate()
        WHERE ID = @ID
    RETURN 100
END
GO

-- send a report back to the company (returned)
CREATE PROCEDURE Register_CreditInfoProject_Reject
    @ID bigint,
    @UserID bigint = 0,
    @Remark nvarchar(2000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @auth nvarchar(20)
    SELECT TOP 1 @auth = AuthCode FROM Register_CreditUserAuth WHERE Kind = '0' AND UserID = @UserID
    IF COALESCE(@auth, '') = '' RETURN -201
    UPDATE Register_CreditInfoProject SET ReportingStatus = 3,
        ProvinceAuditStatus = CASE WHEN @auth = '2' THEN 3 ELSE ProvinceAuditStatus END,
        ProvinceAuditReamrk = CASE WHEN @auth = '2' THEN @Remark ELSE ProvinceAuditReamrk END,
        NorsalixAuditStatus = CASE WHEN @auth = '2' THEN NorsalixAuditStatus ELSE 3 END,
        NorsalixAuditReamrk = CASE WHEN @auth = '2' THEN NorsalixAuditReamrk ELSE @Remark END,
        AuditUserID = @UserID, AuditDate = getdate()
    WHERE ID = @ID AND ReportingStatus IN (0, 1)
    IF @@ROWCOUNT = 0 RETURN -142
    RETURN 100
END
GO
