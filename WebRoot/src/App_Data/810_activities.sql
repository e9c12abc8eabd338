-- Activities of the member site (OfficeManagement: ActivityRegister, ActivityManagement, CreditManager / NorsalixCreditPlatform /
-- StarRating / PractitionersInfo activity lists, ThirdParty): the declarations members send for an activity and their audits.
-- Declarations, third parties' records and star-rating reports are written by the members' own site; these pages list, audit,
-- publish and delete them. T-SQL, batches separated by GO.

-- delete published activities (WEB_Resource by ResourceID list); refused (-9011, @ErrMsg) while members' declarations exist
CREATE PROCEDURE Register_WebResource_Delete
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @IDs nvarchar(2000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(4000), @n int
    SET @ErrMsg = ''
    SET @IDs = REPLACE(REPLACE(COALESCE(@IDs, ''), '''', ''), ' ', '')
    IF LEN(@IDs) = 0
    BEGIN
        SET @ErrMsg = N'请选择要删除的活动'
        RETURN -9011
    END
    CREATE TABLE #ids (ResourceID bigint)
    SET @sql = N'INSERT INTO #ids (ResourceID) SELECT ResourceID FROM WEB_Resource WHERE ResourceID IN (' + @IDs + ')'
    EXEC (@sql)
    SELECT @n = COUNT(1) FROM Register_WebResourceActivity A INNER JOIN #ids I ON I.ResourceID = A.ResourceID
    IF @n > 0
    BEGIN
        SET @ErrMsg = N'已有会员申报，不能删除'
        DROP TABLE #ids
        RETURN -9011
    END
    DELETE FROM WEB_Resource WHERE ResourceID IN (SELECT ResourceID FROM #ids)
    SET @n = @@ROWCOUNT
    DROP TABLE #ids
    IF @n = 0
        RETURN -141
    RETURN 100
END
GO

-- companies' basic-information columns and their scoring rules (CompanyBasicSet; Status 1 in use; IsEdit 3 = built in, not deletable)
CREATE TABLE Register_CompanyBasicSet (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BasicInfoColumn nvarchar(100),
    BasicInfoColumnName nvarchar(200),
    ScoreRule nvarchar(4000),
    Score decimal(18,2) DEFAULT 0,
    Status int DEFAULT 1,
    IsEdit int DEFAULT 0,
    CreatDate datetime DEFAULT getdate(),
    CreateUserID bigint,
    UpdateDate datetime,
    UpdateUserID bigint
)
GO

CREATE PROCEDURE Register_CompanyBasicSet_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = ' A.ID'
    SET @from = N' FROM Register_CompanyBasicSet A
 LEFT JOIN System_Users CU ON CU.UserID = A.CreateUserID
 LEFT JOIN System_Users UU ON UU.UserID = A.UpdateUserID
 WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, CASE WHEN A.Status = 1 THEN N''启用'' ELSE N''停用'' END AS StatusName,
 CU.UserName AS CreateUserName, UU.UserName AS UpdateUserName, ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + ') AS RowNum' + @from
        + ') T WHERE T.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND T.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY T.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- third parties (companies serving property firms) and the business they report (Status 0 draft, 1 waiting, 2 passed, 3 refused;
-- ShowStatus 1 on shelf)
CREATE TABLE Register_CompanyThirdParty (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    CompanyName nvarchar(200),
    EntrustType int,
    Contact nvarchar(50),
    ContactPhone nvarchar(50),
    Status int DEFAULT 0,
    AuditRemark nvarchar(1000),
    AuditUserID bigint,
    AuditDate datetime,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_CompanyThirdPartyBusiness (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ThirdPartyID bigint,
    MemberID bigint,
    ProjectName nvarchar(200),
    EntrustType int,
    FillingPerson nvarchar(50),
    FillingMobilePhone nvarchar(50),
    ReportingDate datetime DEFAULT getdate(),
    ReportingFileID bigint,
    Status int DEFAULT 1,
    ShowStatus int DEFAULT 0,
    AuditRemark nvarchar(1000),
    AuditUserID bigint,
    AuditDate datetime,
    CreateDate datetime DEFAULT getdate()
)
GO

-- third parties' business for audit (A = business); the entrust type's name from parameter 10551601
CREATE PROCEDURE Register_CompanyThirdPartyBusiness_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    SET @from = N' FROM Register_CompanyThirdPartyBusiness A
 LEFT JOIN Register_CompanyThirdParty T ON T.ID = A.ThirdPartyID
 LEFT JOIN System_Users U ON U.UserID = A.AuditUserID
 LEFT JOIN System_ParamValue P ON P.ParamTypeID = 10551601 AND P.ParamValueID = A.EntrustType
 WHERE ISNULL(A.Status, 0) <> 0 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, T.CompanyName, P.ParamValueName AS sEntrustType, U.UserName AS AuditUserName,
 ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum' + @from + ') X WHERE X.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20))
        + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- members' declarations for an activity (WEB_Resource.ResourceID); status 1 filled in (not reported), 2 reported,
-- 3 passed (credit: by the district), 4 refused (by the district), 5 final passed (credit: by the city), 6 refused by the city,
-- 7 refused by the province; InfoStatus / ProjectStatus: the first audits of the basic information (1 passed, -1 refused)
-- and of the projects (1 all audited); PublishState 1 published
CREATE TABLE Register_WebResourceActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    TypeID int DEFAULT 0,
    status int DEFAULT 1,
    BeforeStatus int,
    InfoStatus int DEFAULT 0,
    ProjectStatus int DEFAULT 0,
    FillType int DEFAULT 0,
    CreateDate datetime DEFAULT getdate(),
    ReportDate datetime,
    CheckerUserID bigint,
    CheckerDate datetime,
    AuditRemark nvarchar(2000),
    CheckRemark nvarchar(2000),
    SecCheckerUserID bigint,
    SecCheckerDate datetime,
    SecCheckRemark nvarchar(2000),
    EndCheckerUserID bigint,
    EndCheckerDate datetime,
    EndAuditRemark nvarchar(2000),
    FinalRemark nvarchar(2000),
    FirstTotal decimal(18,2) DEFAULT 0,
    BasicInfoFirstScore decimal(18,2) DEFAULT 0,
    GoodNegativeFirstScore decimal(18,2) DEFAULT 0,
    BadNegativeFirstScore decimal(18,2) DEFAULT 0,
    FinalTotal decimal(18,2) DEFAULT 0,
    BasicInfoAuditScore decimal(18,2) DEFAULT 0,
    BasicInfoFinalScore decimal(18,2) DEFAULT 0,
    FinalCheckExcellentScore decimal(18,2) DEFAULT 0,
    FinalCheckNegativeScore decimal(18,2) DEFAULT 0,
    GoodNegativeFinalScore decimal(18,2) DEFAULT 0,
    BadNegativeFinalScore decimal(18,2) DEFAULT 0,
    AuditTotalScore decimal(18,2) DEFAULT 0,
    CreRank nvarchar(10),
    PublishState int DEFAULT 0,
    PublishUserID bigint,
    PublishDate datetime
)
GO

-- declarations with their activity and member (A = declaration, R = activity, M = member company); the checkers' names
-- are '' where nobody has audited yet (the audit page reads them as text)
CREATE PROCEDURE Register_WebResourceActivity_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = ' A.ID DESC'
    SET @from = N' FROM Register_WebResourceActivity A
 LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
 LEFT JOIN Register_Member M ON M.ID = A.MemberID
 LEFT JOIN System_Users CU ON CU.UserID = A.CheckerUserID
 LEFT JOIN System_Users EU ON EU.UserID = A.EndCheckerUserID
 WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, R.Title AS ResourceTitle, R.KindId, ISNULL(M.CompanyName, M.MemberName) AS MemberName,
 ISNULL(CU.UserName, '''') AS CheckerUserName, ISNULL(EU.UserName, '''') AS EndCheckerUserName, ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + ') AS RowNum' + @from
        + ') X WHERE X.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- practitioners' information reported for an activity (status 0 input, 1 reported, 2 sent back, 5 agreed)
CREATE TABLE Register_WebResourcePractitionersInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    TypeId int DEFAULT 1,
    status int DEFAULT 0,
    PractitionersNum int DEFAULT 0,
    ManagerNum int DEFAULT 0,
    CreateDate datetime DEFAULT getdate(),
    CheckerUserID bigint,
    CheckerDate datetime,
    AuditRemark nvarchar(2000)
)
GO

CREATE PROCEDURE Register_WebResourcePractitionersInfo_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = ' A.ID DESC'
    SET @from = N' FROM Register_WebResourcePractitionersInfo A
 LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
 LEFT JOIN Register_Member M ON M.ID = A.MemberID
 WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, R.Title AS ResourceTitle, ISNULL(M.CompanyName, M.MemberName) AS MemberName,
 ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + ') AS RowNum' + @from + ') X WHERE X.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20))
        + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- the newest report of each member (export)
CREATE PROCEDURE Register_WebResourcePractitionersInfo_GetNewList
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.*, R.Title AS ResourceTitle, ISNULL(M.CompanyName, M.MemberName) AS MemberName
    FROM Register_WebResourcePractitionersInfo A
    LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
    LEFT JOIN Register_Member M ON M.ID = A.MemberID
    WHERE A.ID = (SELECT MAX(X.ID) FROM Register_WebResourcePractitionersInfo X WHERE X.MemberID = A.MemberID)
    ORDER BY A.ID DESC
END
GO

-- reports per quarter (count and totals of the reported numbers)
CREATE PROCEDURE Register_WebResourcePractitionersInfo_GetQuarterData
AS
BEGIN
    SET NOCOUNT ON
    SELECT DATEPART(year, A.CreateDate) AS [Year], DATEPART(quarter, A.CreateDate) AS Quarter, COUNT(1) AS ReportNum,
           SUM(ISNULL(A.PractitionersNum, 0)) AS PractitionersNum, SUM(ISNULL(A.ManagerNum, 0)) AS ManagerNum
    FROM Register_WebResourcePractitionersInfo A
    WHERE A.status >= 1
    GROUP BY DATEPART(year, A.CreateDate), DATEPART(quarter, A.CreateDate)
    ORDER BY DATEPART(year, A.CreateDate), DATEPART(quarter, A.CreateDate)
END
GO

-- star rating: comprehensive reports (Status 0 draft, 1 done, 2 reported, 3 first audit passed, 4 refused, 5 final passed,
-- 6 final refused; IsPublish 1 published; the total score is the comprehensive and the business scores), level assessments, residential / non-residential projects, their honours,
-- and the city's audit list of projects
CREATE TABLE Register_WebResourceActivity_StarRating_Comprehensive (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    TypeID int DEFAULT 1,
    Status int DEFAULT 0,
    CreditRating nvarchar(20),
    Score_Comprehensive decimal(18,2) DEFAULT 0,
    Score_Business decimal(18,2) DEFAULT 0,
    ReportingDate datetime DEFAULT getdate(),
    ReportingFileID bigint,
    FirstAuditUserID bigint,
    FinalAuditUserID bigint,
    CheckerUserID bigint,
    CheckerDate datetime,
    AuditRemark nvarchar(2000),
    IsPublish int DEFAULT 0,
    PublishUserID bigint,
    PublishDate datetime,
    CertificateValidityDate datetime
)
GO

CREATE PROCEDURE Register_StarRating_LevelAssessment_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    SET @from = N' FROM Register_WebResourceActivity_StarRating_Comprehensive A
 LEFT JOIN WEB_Resource R ON R.ResourceID = A.ResourceID
 LEFT JOIN Register_Member M ON M.ID = A.MemberID
 LEFT JOIN System_ParamValue P ON P.ParamTypeID = 105513 AND P.ParamValueID = M.MemberType
 LEFT JOIN System_Users FU ON FU.UserID = A.FirstAuditUserID
 LEFT JOIN System_Users LU ON LU.UserID = A.FinalAuditUserID
 WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT A.*, R.Title, ISNULL(M.CompanyName, M.MemberName) AS MemberName, P.ParamValueName AS MemberTypeName,
 A.IsPublish AS PublishStatus, ISNULL(A.Score_Comprehensive, 0) + ISNULL(A.Score_Business, 0) AS Score_Total,
 FU.UserName AS FirstAuditUserName, LU.UserName AS FinalAuditUserName, ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum' + @from
        + ') X WHERE X.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

CREATE TABLE Register_WebResourceActivity_LevelAssessment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    TypeID int DEFAULT 1,
    Status int DEFAULT 0,
    CheckerUserID bigint,
    CheckerDate datetime,
    AuditRemark nvarchar(2000),
    IsPublish int DEFAULT 0,
    PublishUserID bigint,
    PublishDate datetime,
    File_FoundDate bigint, File_HasBuiltParty bigint, File_BuiltPartyProjectLeaderRate bigint, File_IsDualEntryAndCrossAppointment bigint,
    File_IsSoundCorporateSystem bigint, File_IsEqIntermediateProfessional bigint, File_IntermediateProfessionalNum bigint,
    File_CollegeDegreeOrAboveProjectLeaderRate bigint, File_IsJoiningTheAssociationOver2Year bigint, File_IsSignSelfDisciplineAgreement bigint,
    File_ParticipateInIndustryActivitiesNum bigint, File_CityProjectHonorNum bigint, File_IsParticipateInAssociationBrandBuilding bigint,
    File_ParticipateInResearchAndStudyActivitiesNum bigint, File_ParticipateInVocationalEducationAndTrainingRate bigint,
    File_PropertyProjectManagementProjectLeaderRate bigint, File_NationalIndustryCompetitionNum bigint, File_ProvinceIndustryCompetitionNum bigint,
    File_CityIndustryCompetitionNum bigint, File_ExcellentProjectNum bigint, File_IsProvideExpertsAndHireThem bigint, File_YearCapital bigint,
    File_TotalProfit bigint, File_ManageTotalArea bigint, File_ManageProjectNum bigint, File_ContractRenewalRate bigint,
    File_IsOwnerSatisfactionRateAbove85 bigint, File_Is24HourHotline bigint, File_IsEnergySavingAndLowCarbon bigint,
    File_AdministrativeSanctionNum bigint, File_ViolationOfBiddingRegulationsNum bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_WebResourceActivity_StarRating_NonResidential (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    MemberID bigint,
    TypeID nvarchar(20),
    Status int DEFAULT 0,
    ProjectName nvarchar(200),
    CheckerUserID bigint,
    CheckerDate datetime,
    AuditRemark nvarchar(2000),
    IsPublish int DEFAULT 0,
    PublishUserID bigint,
    PublishDate datetime,
    File_R_YearCapital bigint, File_R_TotalProfit bigint, File_R_ManageTotalArea bigint, File_R_ManageProjectNum bigint,
    File_R_ExcellentProjectNum bigint, File_R_ContractRenewalRate bigint, File_R_CityProjectHonorNum bigint,
    File_R_ScoreReductionProjectAudit bigint, File_R_ScoreReductionFalsification bigint, File_R_ScoreReductionUnprocessed bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_StarRating_Honor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LevelAssessmentID bigint,
    Kind int,
    HonorName nvarchar(200),
    HonorLevel nvarchar(50),
    HonorDate nvarchar(20),
    HonorFileID bigint
)
GO

CREATE TABLE Register_StarRating_ResidentialHonor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResidentialID bigint,
    Kind int,
    HonorName nvarchar(200),
    HonorLevel nvarchar(50),
    HonorDate nvarchar(20),
    HonorFileID bigint
)
GO

CREATE TABLE Register_StarRating_NonResidentialHonor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResidentialID bigint,
    Kind int,
    HonorName nvarchar(200),
    HonorLevel nvarchar(50),
    HonorDate nvarchar(20),
    HonorFileID bigint
)
GO

-- projects the city audits (Status 1 on shelf, 0 off; ProjectType 1 residential)
CREATE TABLE Register_StarRating_CityAudit (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CityYear int,
    ProjectName nvarchar(200),
    CompanyName nvarchar(200),
    CompanyCity nvarchar(50),
    ProjectType int,
    ProjectManger nvarchar(50),
    Phone nvarchar(50),
    StartDate datetime,
    EndDate datetime,
    Status int DEFAULT 1,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- @OrderBy is a whole "order by ..." clause
CREATE PROCEDURE Register_StarRating_CityAudit_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    SET @OrderBy = LTRIM(COALESCE(@OrderBy, ''))
    IF LEFT(@OrderBy, 8) = 'order by' SET @OrderBy = SUBSTRING(@OrderBy, 9, 250)
    IF LTRIM(@OrderBy) = '' SET @OrderBy = ' a.ID'
    SET @from = N' FROM Register_StarRating_CityAudit a WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT a.*, ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + ') AS RowNum' + @from + ') X WHERE X.RowNum > '
        + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND X.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY X.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- the declarations' forms of the other activity types (deleted with their declarations from the declaration list)
CREATE TABLE Register_AdvancedCommunity (ID bigint IDENTITY(1,1) PRIMARY KEY, WebResourceActivityID bigint, ProjectName nvarchar(200), CreateDate datetime DEFAULT getdate())
GO
CREATE TABLE Register_AdvancedGarden (ID bigint IDENTITY(1,1) PRIMARY KEY, WebResourceActivityID bigint, ProjectName nvarchar(200), CreateDate datetime DEFAULT getdate())
GO
CREATE TABLE Register_AdvancedManager (ID bigint IDENTITY(1,1) PRIMARY KEY, WebResourceActivityID bigint, ManagerName nvarchar(100), CreateDate datetime DEFAULT getdate())
GO
CREATE TABLE Register_AdvancedServicer (ID bigint IDENTITY(1,1) PRIMARY KEY, WebResourceActivityID bigint, ServicerName nvarchar(100), CreateDate datetime DEFAULT getdate())
GO
CREATE TABLE Register_IntegrityActivity (ID bigint IDENTITY(1,1) PRIMARY KEY, WebResourceActivityID bigint, Promise nvarchar(4000), CreateDate datetime DEFAULT getdate())
GO
CREATE TABLE Register_ThemeActivity (ID bigint IDENTITY(1,1) PRIMARY KEY, WebResourceActivityID bigint, Content nvarchar(4000), CreateDate datetime DEFAULT getdate())
GO

-- check a declaration's member information / its other information after the final audit (status 5): the member's
-- account stays in use (Register_Member.Status 1)
CREATE PROCEDURE Register_WebResourceActivity_AuditMemberInfo
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Register_Member SET Status = 1 WHERE ID = (SELECT MemberID FROM Register_WebResourceActivity WHERE ID = @ID AND status = 5)
    RETURN 100
END
GO

CREATE PROCEDURE Register_WebResourceActivity_AuditRalvarioInfo
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Register_WebResourceActivity SET PublishState = 1, PublishDate = getdate() WHERE ID = @ID AND status = 5
    RETURN 100
END
GO
