-- System pages, pickers, workflow handlers and small office jobs (T-SQL, batches separated by GO).

-- ===================================================================================================
-- IDM organization (OfficeManagement/SystemManager/system/IDM*): departments, positions and people
-- kept by the IDM (unified identity) system, each tied to the ERP department / position it stands for.
-- The rows come from the IDM sync service (Obtelix.Interface.HDOrganizationSync posts to appSettings
-- IDMSyncUrl); the pages here set the ERP counterpart and list them.
-- ===================================================================================================

CREATE TABLE IDM_Dept (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DeptNum varchar(50) NOT NULL,
    DeptName nvarchar(200),
    ParentDeptNum varchar(50),
    AncestorName nvarchar(1000),
    ERPDeptID varchar(50),
    UpdateTime datetime,
    UpdateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

CREATE TABLE IDM_Position (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PositionNum varchar(50),
    PositionName nvarchar(200),
    DeptNum varchar(50),
    ERPPositionId varchar(50),
    ERPPositionName nvarchar(200),
    UpdateTime datetime,
    UpdateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- IDM people: Alias = account, CN = name
CREATE TABLE IDM_User (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Alias varchar(100),
    CN nvarchar(100),
    EmployeeNumber varchar(50),
    Mobile varchar(50),
    TelephoneNumber varchar(50),
    DeptNum varchar(50),
    DepartmentName nvarchar(200),
    PositionNum varchar(50),
    Positionname nvarchar(200),
    StaffStatus varchar(50),
    Reserve5 nvarchar(200),
    UpdateDate datetime,
    CreateTime datetime DEFAULT getdate()
)
GO

-- ERP side of a person's last change (IDMUserLogList: ERP更新时间)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'lastupdatedatetime')
    ALTER TABLE System_Users ADD LastUpdateDatetime datetime
GO

-- IDM people pushed on to the cloud platform (IDMUserLogList: 推送云平台日志), one row per push
CREATE TABLE IDM_UserSmart (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Alias varchar(100),
    SyncDateTime datetime DEFAULT getdate(),
    SyncStatus nvarchar(50),
    SyncMessage nvarchar(max)
)
GO

-- IDM departments, paged (@PageNum from 0): first result set the count, second the page.
-- ParamValueName tells whether the department is tied to an ERP department.
CREATE PROCEDURE Proc_IDMDept_Query
    @PageNum varchar(20) = '0',
    @PageSize varchar(20) = '20',
    @DeptName nvarchar(200) = NULL,
    @ERPDeptName nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Begin int, @End int
    SET @Begin = CAST(@PageNum AS int) * CAST(@PageSize AS int)
    SET @End = @Begin + CAST(@PageSize AS int)

    SELECT A.ID, A.DeptNum, A.DeptName, A.AncestorName, A.ERPDeptID, D.DepartmentName AS ERPDeptName,
        CASE WHEN ISNULL(A.ERPDeptID, '') = '' THEN N'未对应' ELSE N'已对应' END AS ParamValueName,
        U.UserName, A.UpdateTime,
        ROW_NUMBER() OVER (ORDER BY A.DeptNum, A.ID) AS RowNumber
    INTO #IDMDept
    FROM IDM_Dept A
    LEFT JOIN System_Department D ON CAST(D.DepartmentID AS varchar(50)) = A.ERPDeptID
    LEFT JOIN System_Users U ON U.UserID = A.UpdateUserID
    WHERE (ISNULL(CAST(@DeptName AS nvarchar(4000)), '') = '' OR A.DeptName LIKE '%' + CAST(@DeptName AS nvarchar(4000)) + '%' OR A.AncestorName LIKE '%' + CAST(@DeptName AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@ERPDeptName AS nvarchar(4000)), '') = '' OR D.DepartmentName LIKE '%' + CAST(@ERPDeptName AS nvarchar(4000)) + '%')

    SELECT COUNT(1) AS TotalCount FROM #IDMDept
    SELECT * FROM #IDMDept WHERE RowNumber > @Begin AND RowNumber <= @End ORDER BY RowNumber
    DROP TABLE #IDMDept
END
GO

-- IDM positions, paged; ERPDeptName is the ERP department of the position's IDM department
CREATE PROCEDURE Proc_IDMPosition_Query
    @PageNum varchar(20) = '0',
    @PageSize varchar(20) = '20',
    @PositionName nvarchar(200) = NULL,
    @DeptName nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Begin int, @End int
    SET @Begin = CAST(@PageNum AS int) * CAST(@PageSize AS int)
    SET @End = @Begin + CAST(@PageSize AS int)

    SELECT P.ID, P.PositionNum, P.PositionName, P.DeptNum, G.DeptName, D.DepartmentName AS ERPDeptName,
        CASE WHEN ISNULL(P.ERPPositionId, '') = '' THEN N'未对应' ELSE N'已对应' END AS ParamValueName,
        P.ERPPositionId, P.ERPPositionName, U.UserName, P.UpdateTime,
        ROW_NUMBER() OVER (ORDER BY P.PositionNum, P.ID) AS RowNumber
    INTO #IDMPosition
    FROM IDM_Position P
    LEFT JOIN IDM_Dept G ON G.DeptNum = P.DeptNum
    LEFT JOIN System_Department D ON CAST(D.DepartmentID AS varchar(50)) = G.ERPDeptID
    LEFT JOIN System_Users U ON U.UserID = P.UpdateUserID
    WHERE (ISNULL(CAST(@PositionName AS nvarchar(4000)), '') = '' OR P.PositionName LIKE '%' + CAST(@PositionName AS nvarchar(4000)) + '%' OR P.ERPPositionName LIKE '%' + CAST(@PositionName AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@DeptName AS nvarchar(4000)), '') = '' OR G.DeptName LIKE '%' + CAST(@DeptName AS nvarchar(4000)) + '%')

    SELECT COUNT(1) AS TotalCount FROM #IDMPosition
    SELECT * FROM #IDMPosition WHERE RowNumber > @Begin AND RowNumber <= @End ORDER BY RowNumber
    DROP TABLE #IDMPosition
END
GO

-- IDM people, paged; ERP department and position through the IDM department / position they belong to
CREATE PROCEDURE Proc_IDMUser_Query
    @PageNum varchar(20) = '0',
    @PageSize varchar(20) = '20',
    @Account varchar(100) = NULL,
    @UserName nvarchar(100) = NULL,
    @DeptName nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Begin int, @End int
    SET @Begin = CAST(@PageNum AS int) * CAST(@PageSize AS int)
    SET @End = @Begin + CAST(@PageSize AS int)

    SELECT A.ID, A.Alias, A.CN, A.EmployeeNumber, A.Mobile, A.TelephoneNumber, A.DepartmentName,
        D.DepartmentName AS ERPDeptName,
        CASE WHEN ISNULL(G.ERPDeptID, '') = '' THEN N'未对应' ELSE N'已对应' END AS ParamValueName,
        A.Positionname, P.ERPPositionName, A.StaffStatus, A.UpdateDate,
        ROW_NUMBER() OVER (ORDER BY A.Alias, A.ID) AS RowNumber
    INTO #IDMUser
    FROM IDM_User A
    LEFT JOIN IDM_Dept G ON G.DeptNum = A.DeptNum
    LEFT JOIN System_Department D ON CAST(D.DepartmentID AS varchar(50)) = G.ERPDeptID
    LEFT JOIN IDM_Position P ON P.PositionNum = A.PositionNum
    WHERE (ISNULL(CAST(@Account AS nvarchar(4000)), '') = '' OR A.Alias LIKE '%' + CAST(@Account AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@UserName AS nvarchar(4000)), '') = '' OR A.CN LIKE '%' + CAST(@UserName AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@DeptName AS nvarchar(4000)), '') = '' OR A.DepartmentName LIKE '%' + CAST(@DeptName AS nvarchar(4000)) + '%')

    SELECT COUNT(1) AS TotalCount FROM #IDMUser
    SELECT * FROM #IDMUser WHERE RowNumber > @Begin AND RowNumber <= @End ORDER BY RowNumber
    DROP TABLE #IDMUser
END
GO

-- pushes of IDM people to the cloud platform, newest first, with the IDM and the ERP side of the person
-- (ERP account = IDM Alias); rows = the row number (the Excel export's 序号)
CREATE PROCEDURE Proc_IDMUserSmart_Query
    @PageNum varchar(20) = '0',
    @PageSize varchar(20) = '20',
    @Account varchar(100) = NULL,
    @UserName nvarchar(100) = NULL,
    @SyncStatus nvarchar(50) = NULL,
    @BeginDate varchar(20) = NULL,
    @EndDate varchar(20) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Begin int, @End int
    SET @Begin = CAST(@PageNum AS int) * CAST(@PageSize AS int)
    SET @End = @Begin + CAST(@PageSize AS int)

    SELECT ROW_NUMBER() OVER (ORDER BY S.SyncDateTime DESC, S.ID DESC) AS rows,
        I.CN, S.Alias, I.Mobile, E.MobilePhone, I.DepartmentName, D.DepartmentName AS ERPDeptName,
        I.UpdateDate, E.LastUpdateDatetime, S.SyncDateTime, S.SyncStatus, S.SyncMessage,
        I.StaffStatus, I.Reserve5, E.UserStatus
    INTO #IDMUserSmart
    FROM IDM_UserSmart S
    LEFT JOIN IDM_User I ON I.Alias = S.Alias
    LEFT JOIN System_Users E ON E.Account = S.Alias
    LEFT JOIN System_Department D ON D.DepartmentID = E.DepartmentID
    WHERE (ISNULL(CAST(@Account AS nvarchar(4000)), '') = '' OR S.Alias LIKE '%' + CAST(@Account AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@UserName AS nvarchar(4000)), '') = '' OR I.CN LIKE '%' + CAST(@UserName AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@SyncStatus AS nvarchar(4000)), '') = '' OR S.SyncStatus = CAST(@SyncStatus AS nvarchar(4000)))
      AND (ISNULL(CAST(@BeginDate AS nvarchar(4000)), '') = '' OR S.SyncDateTime >= CAST(@BeginDate AS datetime))
      AND (ISNULL(CAST(@EndDate AS nvarchar(4000)), '') = '' OR S.SyncDateTime < DATEADD(day, 1, CAST(@EndDate AS datetime)))

    SELECT COUNT(1) AS TotalCount FROM #IDMUserSmart
    SELECT * FROM #IDMUserSmart WHERE rows > @Begin AND rows <= @End ORDER BY rows
    DROP TABLE #IDMUserSmart
END
GO

-- ===================================================================================================
-- Member welfare (OfficeManagement/WelfareManager/WelfareList; RegisterManager.Welfare.WelfareManage)
-- ===================================================================================================

CREATE TABLE Register_Welfare (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WelfareTitle nvarchar(200),
    WelfareContent nvarchar(max),
    BeginTime datetime,
    EndTime datetime,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- welfare list (the page pages it itself): title like @WelfareTitle; @BeginTime / @EndTime bound the
-- welfare's creation day; empty values leave the condition out
CREATE PROCEDURE Welfare_GetWelfareList
    @WelfareTitle nvarchar(50) = NULL,
    @BeginTime nvarchar(50) = NULL,
    @EndTime nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT W.ID, W.WelfareTitle, W.WelfareContent, W.BeginTime, W.EndTime, W.CreateUserID,
        CONVERT(varchar(10), W.CreateTime, 120) AS CreateTime
    FROM Register_Welfare W
    WHERE (ISNULL(CAST(@WelfareTitle AS nvarchar(4000)), '') = '' OR W.WelfareTitle LIKE '%' + CAST(@WelfareTitle AS nvarchar(4000)) + '%')
      AND (ISNULL(CAST(@BeginTime AS nvarchar(4000)), '') = '' OR W.CreateTime >= CAST(@BeginTime AS datetime))
      AND (ISNULL(CAST(@EndTime AS nvarchar(4000)), '') = '' OR W.CreateTime < DATEADD(day, 1, CAST(@EndTime AS datetime)))
    ORDER BY W.CreateTime DESC, W.ID DESC
END
GO

-- ===================================================================================================
-- Areas (publicInfo/OfficeManagement/ShowSelect/AreaModel/AreaTreeMany, Ajax.aspx; tables System_Area and
-- System_UserAreaRelation in 050_shared_tables.sql)
-- ===================================================================================================

-- the areas are base data no page of the build creates: a few provinces, cities and counties
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '11')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('11', N'北京市', '0', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '1101')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('1101', N'市辖区', '11', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '110101')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('110101', N'东城区', '1101', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '110102')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('110102', N'西城区', '1101', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '44')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('44', N'广东省', '0', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '4401')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('4401', N'广州市', '44', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '440103')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('440103', N'荔湾区', '4401', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '440104')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('440104', N'越秀区', '4401', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '4403')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('4403', N'深圳市', '44', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '440303')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('440303', N'罗湖区', '4403', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '440304')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('440304', N'福田区', '4403', 1)
IF NOT EXISTS (SELECT 1 FROM System_Area WHERE AreaCode = '440305')
    INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Status) VALUES ('440305', N'南山区', '4403', 1)
GO

-- the cities (City) of a province named @ProvinceName (Ajax.aspx Code=2004)
CREATE PROCEDURE Register_CompanyMember_GetProvinceCitys
    @ProvinceName nvarchar(100)
AS
BEGIN
    SET NOCOUNT ON
    SELECT C.AreaName AS City, C.AreaCode
    FROM System_Area P
    INNER JOIN System_Area C ON C.ParentAreaCode = P.AreaCode AND C.Status = 1
    WHERE LEN(P.AreaCode) = 2 AND P.AreaName = CAST(@ProvinceName AS nvarchar(4000))
    ORDER BY C.AreaCode
END
GO

-- a member company's newly taken-over projects (Ajax.aspx Code=2002 saves, 2003 deletes; RegisterManager.CompanyMember
-- SaveNewProjectItems writes the posted fields under these names)
CREATE TABLE Register_CompanyMemberProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    companyMemberId bigint,
    Province nvarchar(50),
    City nvarchar(50),
    ProjectName nvarchar(200),
    PropertyType nvarchar(50),
    buildArea decimal(18,2),
    CostStandard decimal(18,2),
    CostPercent decimal(18,2),
    CostType nvarchar(50),
    QwnersCommittee nvarchar(50)
)
GO

-- applications to be a council / standing council member (Ajax.aspx Code=3001 saves, 3002 submits: Status 1,
-- 3003 attaches the recommendation file)
CREATE TABLE Register_CompanyMemberRecommen (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberId bigint,
    MemberType nvarchar(50),
    CompanyName nvarchar(200),
    ContactAddress nvarchar(500),
    PostCode nvarchar(20),
    RecommendRemark nvarchar(2000),
    ContactName nvarchar(50),
    ContactMail nvarchar(100),
    ContactTelePhone nvarchar(50),
    ContactMobile nvarchar(50),
    DutyName nvarchar(50),
    DutyMail nvarchar(100),
    DutyEducation nvarchar(50),
    DutyResume nvarchar(2000),
    Technical nvarchar(100),
    Phone nvarchar(50),
    Mobile nvarchar(50),
    JobTitle nvarchar(50),
    OtherJobTitle nvarchar(100),
    Fax nvarchar(50),
    RecommenFile nvarchar(1000),
    Status int DEFAULT 0,
    SubmitDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- a developer's tax bills, one per company (Ajax.aspx Code=4001 saves, 4002 deletes)
CREATE TABLE Register_CompanyDeveloperBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID bigint,
    CompanyName nvarchar(200),
    TaxID nvarchar(200),
    VAT decimal(18,2), BIT decimal(18,2), BT decimal(18,2), UMCT decimal(18,2), AEF decimal(18,2), LES decimal(18,2),
    PT decimal(18,2), ULUT decimal(18,2), LVAT decimal(18,2), VVF decimal(18,2), SD decimal(18,2), DT decimal(18,2),
    CUCF decimal(18,2),
    TotalTax decimal(18,2),
    Creator bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- saves a tax bill (@id 0: new) and answers the developer's total tax of all its bills (Ajax.aspx reads it as totalfee)
CREATE PROCEDURE Register_CompanyDeveloperInfo_SaveBill
    @id bigint, @Creator bigint, @CompanyName varchar(200), @RegisterID bigint, @TaxID varchar(200),
    @VAT decimal(18,2), @BIT decimal(18,2), @BT decimal(18,2), @UMCT decimal(18,2), @AEF decimal(18,2), @LES decimal(18,2),
    @PT decimal(18,2), @ULUT decimal(18,2), @LVAT decimal(18,2), @VVF decimal(18,2), @SD decimal(18,2), @DT decimal(18,2),
    @CUCF decimal(18,2), @TotalTax decimal(18,2)
AS
BEGIN
    SET NOCOUNT ON
    IF ISNULL(@id, 0) > 0
        UPDATE Register_CompanyDeveloperBill SET CompanyName = @CompanyName, TaxID = @TaxID, VAT = @VAT, BIT = @BIT, BT = @BT,
            UMCT = @UMCT, AEF = @AEF, LES = @LES, PT = @PT, ULUT = @ULUT, LVAT = @LVAT, VVF = @VVF, SD = @SD, DT = @DT,
            CUCF = @CUCF, TotalTax = @TotalTax
        WHERE ID = @id
    ELSE
        INSERT INTO Register_CompanyDeveloperBill (RegisterID, CompanyName, TaxID, VAT, BIT, BT, UMCT, AEF, LES, PT, ULUT, LVAT,
            VVF, SD, DT, CUCF, TotalTax, Creator)
        VALUES (@RegisterID, @CompanyName, @TaxID, @VAT, @BIT, @BT, @UMCT, @AEF, @LES, @PT, @ULUT, @LVAT,
            @VVF, @SD, @DT, @CUCF, @TotalTax, @Creator)
    SELECT ISNULL(SUM(TotalTax), 0) AS totalfee FROM Register_CompanyDeveloperBill WHERE RegisterID = @RegisterID
END
GO

-- Ajax.aspx answers the ReturnCode the procedure's return value gives (100: done)
CREATE PROCEDURE Register_CompanyDeveloperInfo_DelBill
    @ID bigint
AS
BEGIN
    DELETE FROM Register_CompanyDeveloperBill WHERE ID = @ID
    RETURN 100
END
GO

-- ===================================================================================================
-- News publishing (OfficeManagement/RoutinelyManager/News/PublishAdd, PublishEdit; HumanResourceLib.Recruitting
-- Resource and Kind; tables WEB_ResourceKind, WEB_Resource in 050_shared_tables.sql): who may read an item is in
-- Office_RelateUser (TableName 'WEB_Resource', RelateID = the item's ResourceID)
-- ===================================================================================================

-- the news columns: no page of the build creates them
IF NOT EXISTS (SELECT 1 FROM WEB_ResourceKind WHERE KindId = '1010')
    INSERT INTO WEB_ResourceKind (KindId, KindName, Parent, Layer, Status) VALUES ('1010', N'信息发布', '0', 1, 1)
IF NOT EXISTS (SELECT 1 FROM WEB_ResourceKind WHERE KindId = '101001')
    INSERT INTO WEB_ResourceKind (KindId, KindName, Parent, Layer, Status) VALUES ('101001', N'公司新闻', '1010', 2, 1)
IF NOT EXISTS (SELECT 1 FROM WEB_ResourceKind WHERE KindId = '101002')
    INSERT INTO WEB_ResourceKind (KindId, KindName, Parent, Layer, Status) VALUES ('101002', N'通知公告', '1010', 2, 1)
GO

-- 10403015/0: the company's province (read on opening PublishAdd / PublishEdit and by the area picker; 13 = no
-- city level); 20: the last file number handed out (SystemFile.getFileId)
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 10403015 AND ParamValueID = 0)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10403015, 0, '0', N'所在省份')
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 20 AND ParamValueID = 1)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (20, 1, '0', N'文件编号')
GO

-- ===================================================================================================
-- Study centre (OfficeManagement/StudyCenter; RegisterManager.Study_Centre): videos (FileID) and annexes
-- (AnnexFileID) for members; MemberType 0 any, 1 non-members, 2 members; IsDownload 0/1
-- ===================================================================================================

CREATE TABLE Register_Study_Centre (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    [type] varchar(50),
    Title nvarchar(200),
    Introduction nvarchar(max),
    StartDate datetime,
    ValidDays int DEFAULT 0,
    IsDownload int DEFAULT 0,
    MemberType int DEFAULT 0,
    FileID bigint DEFAULT 0,
    AnnexFileID bigint DEFAULT 0,
    UpdateUserID bigint,
    UpdateUserDate datetime,
    CreateTime datetime DEFAULT getdate()
)
GO

-- paged (@PageIndex from 0) under the caller's @Condition (" And A.x ..."), in @OrderBy order (newest first when
-- empty): first result set the page, second the count
CREATE PROCEDURE Register_Study_Centre_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max), @order nvarchar(300)
    SET @order = CASE WHEN ISNULL(CAST(@OrderBy AS nvarchar(4000)), '') = '' THEN 'A.StartDate DESC, A.ID DESC' ELSE CAST(@OrderBy AS nvarchar(4000)) END
    SET @sql = 'SELECT * FROM (SELECT A.ID, A.[type], A.Title, A.Introduction, CONVERT(varchar(10), A.StartDate, 120) AS StartDate, '
        + 'A.ValidDays, A.IsDownload, A.MemberType, A.FileID, A.AnnexFileID, A.UpdateUserID, A.UpdateUserDate, '
        + 'ROW_NUMBER() OVER (ORDER BY ' + @order + ') AS RowNumber FROM Register_Study_Centre A WHERE 1=1 ' + ISNULL(CAST(@Condition AS nvarchar(4000)), '')
        + ') T WHERE T.RowNumber > ' + CAST(@PageIndex * @PageSize AS varchar(20))
        + ' AND T.RowNumber <= ' + CAST((@PageIndex + 1) * @PageSize AS varchar(20)) + ' ORDER BY T.RowNumber'
    EXEC (@sql)
    SET @sql = 'SELECT COUNT(1) AS TotalCount FROM Register_Study_Centre A WHERE 1=1 ' + ISNULL(CAST(@Condition AS nvarchar(4000)), '')
    EXEC (@sql)
END
GO

-- 2010, the folder StudyAdd saves its videos and annexes under (upload/file/public/ in it), is seeded in 890_members_seed.sql

-- ===================================================================================================
-- Exam paper export (OfficeManagement/ExamManager/ExamTestPaperExport; ExamManagerLib): papers, questions, the
-- candidates' papers (TestStatus 2 not started, 3 in progress, 4 marking, 5 done) and their answers
-- ===================================================================================================

CREATE TABLE Exam_TestPaper (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TestPaperName nvarchar(200),
    TotalScore decimal(10,2) DEFAULT 100,
    PassScore decimal(10,2) DEFAULT 60,
    TestMinutes int DEFAULT 60,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- TypeID: 1 single choice, 2 multiple choice, 3 true/false, 4 short answer
CREATE TABLE Exam_Question (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TypeID int DEFAULT 1,
    QuestionContent nvarchar(max),
    Options nvarchar(max),
    Answer nvarchar(max),
    Score decimal(10,2) DEFAULT 0,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- the questions of a paper, in OrderID order, with the score each is worth on that paper
CREATE TABLE Exam_TestPaperQuestion (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TestPaperID bigint NOT NULL,
    QuestionID bigint NOT NULL,
    Score decimal(10,2) DEFAULT 0,
    OrderID int DEFAULT 0
)
GO

CREATE TABLE Exam_UserTestPaper (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TestPaperID bigint NOT NULL,
    UserID bigint,
    TestStatus varchar(10) DEFAULT '2',
    BeginTime datetime,
    EndTime datetime,
    Score decimal(10,2) DEFAULT 0,
    CreateTime datetime DEFAULT getdate()
)
GO

-- one candidate's answer to one question and the score it got
CREATE TABLE Exam_UserTestPaperDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserTestPaperID bigint NOT NULL,
    QuestionID bigint NOT NULL,
    UserAnswer nvarchar(max),
    Score decimal(10,2) DEFAULT 0
)
GO

-- one candidate's paper for export: first result set the paper (one row: name, candidate, times, the sum of the
-- scores of its answers, the paper's full and pass marks, passed or not), second one row per question in paper order
CREATE PROCEDURE Exam_UserTestPaper_Export
    @UserTestPaperID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Score decimal(10,2)
    SELECT @Score = ISNULL(SUM(D.Score), 0) FROM Exam_UserTestPaperDetail D WHERE D.UserTestPaperID = @UserTestPaperID

    SELECT T.TestPaperName, U.UserName AS 考生, U.Account AS 账号,
        CONVERT(varchar(16), A.BeginTime, 120) AS 开始时间, CONVERT(varchar(16), A.EndTime, 120) AS 交卷时间,
        T.TotalScore AS 满分, T.PassScore AS 及格分, @Score AS 得分,
        CASE WHEN @Score >= T.PassScore THEN N'合格' ELSE N'不合格' END AS 结果
    FROM Exam_UserTestPaper A
    INNER JOIN Exam_TestPaper T ON T.ID = A.TestPaperID
    LEFT JOIN System_Users U ON U.UserID = A.UserID
    WHERE A.ID = @UserTestPaperID

    SELECT Q.QuestionContent AS 题目,
        CASE Q.TypeID WHEN 1 THEN N'单选' WHEN 2 THEN N'多选' WHEN 3 THEN N'判断' ELSE N'简答' END AS 题型,
        ISNULL(Q.Options, '') AS 选项, ISNULL(Q.Answer, '') AS 标准答案, ISNULL(D.UserAnswer, '') AS 作答,
        P.Score AS 分值, ISNULL(D.Score, 0) AS 得分
    FROM Exam_UserTestPaper A
    INNER JOIN Exam_TestPaperQuestion P ON P.TestPaperID = A.TestPaperID
    INNER JOIN Exam_Question Q ON Q.ID = P.QuestionID
    LEFT JOIN Exam_UserTestPaperDetail D ON D.UserTestPaperID = A.ID AND D.QuestionID = P.QuestionID
    WHERE A.ID = @UserTestPaperID
    ORDER BY P.OrderID, P.ID
END
GO

-- ===================================================================================================
-- Stamps (OfficeManagement/Stamp/FileUpLoad, StampImport; AdministrationLib.Stamp.StampManage): stamps imported
-- from a workbook; a stamp already on file is imported as a new row whose SourceID names the earlier one.
-- State 0 in use, 1 deleted; Status 0 free, 1 in a workflow, 2 lent; stamp kinds are parameter 10088005
-- ===================================================================================================

CREATE TABLE WF_StampManage (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StampName nvarchar(200),
    StampNameAbbr nvarchar(100),
    StampTypeID varchar(50),
    ManageDeptId bigint,
    DeptManagerUserId bigint,
    ManagerUserId bigint,
    Remark nvarchar(1000),
    State int DEFAULT 0,
    Status int DEFAULT 0,
    SourceID bigint,
    TaskID varchar(50),
    SerialNum varchar(100),
    SealCount int DEFAULT 0,
    LendCount int DEFAULT 0,
    CreateUserId bigint,
    CreateTime datetime DEFAULT getdate(),
    UpdateUserId bigint,
    UpdateTime datetime,
    UpdateReason nvarchar(500)
)
GO

CREATE TABLE Stamp_LendHistory (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID varchar(50),
    UserID bigint,
    StampID bigint,
    Status int DEFAULT 0,
    adddate datetime DEFAULT getdate()
)
GO

-- departments as SystemDepartment.Query reads them (stamp import finds the managing department by AncestorName)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'belongscityid')
    ALTER TABLE System_Department ADD BelongsCityID varchar(20)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'belongtodepid')
    ALTER TABLE System_Department ADD BelongToDepId bigint
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'companyid')
    ALTER TABLE System_Department ADD CompanyID bigint
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'orderstr')
    ALTER TABLE System_Department ADD OrderStr varchar(200)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'managestyle')
    ALTER TABLE System_Department ADD ManageStyle int
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'outsourcestyle')
    ALTER TABLE System_Department ADD OutSourceStyle int
GO
-- people as SystemUsers.Query reads them (stamp import finds a person by name and staff number, CertificateName)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'post')
    ALTER TABLE System_Users ADD Post varchar(50)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'salarylevel')
    ALTER TABLE System_Users ADD SalaryLevel varchar(50)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'edulevel')
    ALTER TABLE System_Users ADD EduLevel varchar(50)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'iswaitingjoin')
    ALTER TABLE System_Users ADD IsWaitingJoin int
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'orderid')
    ALTER TABLE System_Users ADD OrderID int
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'workdate')
    ALTER TABLE System_Users ADD workDate datetime
GO

-- parameter types read with their ModifyFlag (SystemParamValue.find: 1 = the values may be changed)
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_paramtype' AND LOWER(COLUMN_NAME) = 'modifyflag')
    ALTER TABLE System_ParamType ADD ModifyFlag int DEFAULT 1
GO

IF NOT EXISTS (SELECT 1 FROM System_ParamType WHERE ParamTypeID = 10088005)
    INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (10088005, N'印章类别', 0)
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 10088005 AND ParamValueID = 1)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (10088005, 1, '1', N'公章', 1)
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 10088005 AND ParamValueID = 2)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (10088005, 2, '2', N'合同专用章', 2)
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 10088005 AND ParamValueID = 3)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (10088005, 3, '3', N'财务专用章', 3)
GO

-- ===================================================================================================
-- Pickers (Mobile/publicInfo/OfficeManagement/ShowSelect/PrecinctSelect and the house pickers of the storehouse)
-- ===================================================================================================

-- the projects (ResKind 1, not deleted) the user works on (CRM_OperatorHouse); @PrecinctIDs (comma list), when
-- given, keeps only those projects
CREATE PROCEDURE CRM_HouseInfo_GetProjByUserID
    @UserID bigint,
    @PrecinctIDs varchar(8000) = '',
    @DepartmentID varchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    -- @DepartmentID (the storehouse picker's chosen department): only the projects of that department and those under it
    DECLARE @Dept bigint
    SET @Dept = 0
    IF ISNULL(@DepartmentID, '') <> ''
        SET @Dept = CAST(@DepartmentID AS bigint)
    SELECT H.ID, H.HouseName, ISNULL(H.ResName, H.HouseName) AS ResName, H.HouseCode, H.ParentID, H.AncestorID,
        H.PrecinctID, H.DepartmentID, H.pinyin, H.py, H.OrderID
    FROM CRM_HouseInfo H
    WHERE H.ResKind = 1 AND ISNULL(H.IsDelete, 0) = 0
      AND EXISTS (SELECT 1 FROM CRM_OperatorHouse O WHERE O.OperatorCode = @UserID AND O.HouseID = H.ID)
      AND (ISNULL(CAST(@PrecinctIDs AS nvarchar(4000)), '') = '' OR CHARINDEX(',' + CAST(H.ID AS varchar(20)) + ',', ',' + CAST(@PrecinctIDs AS nvarchar(4000)) + ',') > 0)
      AND (@Dept = 0 OR H.DepartmentID IN (SELECT CAST(C.DepartmentID AS varchar(50)) FROM dbo.FN_System_Department_Children(@Dept) C))
    ORDER BY H.OrderID, H.ID
END
GO

-- ===================================================================================================
-- Roles as the role picker (Mobile/publicInfo/OfficeManagement/ShowSelect/RolesSelect; SystemRoles.query2) and
-- the news page (InfoReleasePermission: the display options 1-6 a role may set) read them
-- ===================================================================================================

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_roles' AND LOWER(COLUMN_NAME) = 'isdisable')
    ALTER TABLE System_Roles ADD IsDisable int NOT NULL DEFAULT 0
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_roles' AND LOWER(COLUMN_NAME) = 'homepage')
    ALTER TABLE System_Roles ADD HomePage varchar(50)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_roles' AND LOWER(COLUMN_NAME) = 'houseright')
    ALTER TABLE System_Roles ADD HouseRight varchar(10)
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_roles' AND LOWER(COLUMN_NAME) = 'createuserid')
    ALTER TABLE System_Roles ADD CreateUserID bigint
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_roles' AND LOWER(COLUMN_NAME) = 'orderid')
    ALTER TABLE System_Roles ADD OrderID int
GO
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_roles' AND LOWER(COLUMN_NAME) = 'inforeleasepermission')
    ALTER TABLE System_Roles ADD InfoReleasePermission varchar(100)
GO

-- the posts (parameter 30) a role stands for
CREATE TABLE System_RolesPost (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    PostID varchar(50) NOT NULL
)
GO

-- the roles a user may hand on to others (RolesSelect with Power=1 lists only these)
CREATE TABLE System_UserRoleRight (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    RoleID bigint NOT NULL
)
GO

-- ===================================================================================================
-- Data panel (OfficeManagement/DataPanel/AjaxData.aspx?method=GetItemData): Norsalix_GetTotalData, twenty result
-- sets read by place. Projects are the top nodes of the house tree (CRM_HouseInfo ParentID 0, not deleted), houses
-- the nodes with a build area (their project = PrecinctID), a purchase a row of Wygl_Tenement_Sales (SalesDate), a
-- house completed (竣工) the month of its DeliverDate; amounts by assessment method are the member companies'
-- projects (Register_CompanyProject: CostType 1 包干制, 2 酬金制, YearCapital, by CreateDate). Investment and budget
-- of the projects have no table in the schema: Norsalix_ProjectInvest below holds them.
-- ===================================================================================================

-- 项目投资与预算（数据面板：已投资额、总预算额、超额百分比，各项目预算差额）
CREATE TABLE Norsalix_ProjectInvest (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PrecinctID bigint DEFAULT 0,
    ProjectName nvarchar(200),
    BudgetAmount money DEFAULT 0,
    InvestAmount money DEFAULT 0,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE PROCEDURE Norsalix_GetTotalData
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Year int, @Month int, @m int
    SET @Year = YEAR(getdate())
    SET @Month = MONTH(getdate())
    CREATE TABLE #M (MonthNo int)
    SET @m = 1
    WHILE @m <= 12
    BEGIN
        INSERT INTO #M (MonthNo) VALUES (@m)
        SET @m = @m + 1
    END
    SELECT ID, HouseName INTO #P FROM CRM_HouseInfo WHERE ParentID = 0 AND ISNULL(IsDelete, 0) = 0
    SELECT ID, PrecinctID, BuildArea, DeliverDate INTO #H FROM CRM_HouseInfo
        WHERE ParentID <> 0 AND ISNULL(BuildArea, 0) > 0 AND ISNULL(IsDelete, 0) = 0
    SELECT s.HouseID, s.SalesDate, h.PrecinctID, h.BuildArea INTO #S
        FROM Wygl_Tenement_Sales s INNER JOIN #H h ON h.ID = s.HouseID
        WHERE s.TenementStatus = '1'

    -- 0-4: 项目数、房屋数、已售房屋数、客户数、已交付房屋数
    SELECT COUNT(*) AS ProjectCount FROM #P
    SELECT COUNT(*) AS HouseCount FROM #H
    SELECT COUNT(DISTINCT HouseID) AS SaledCount FROM #S
    SELECT COUNT(*) AS CustomerCount FROM Wygl_Tenement_CustomerInfo
    SELECT COUNT(*) AS DeliverCount FROM #H WHERE DeliverDate IS NOT NULL
    -- 5: 建筑面积前五的项目；6: 项目按已售面积排名
    SELECT TOP 5 p.HouseName AS ProjectName,
        (SELECT COUNT(*) FROM #H h WHERE h.PrecinctID = p.ID) AS HouseCount,
        CAST((SELECT ISNULL(SUM(h.BuildArea), 0) FROM #H h WHERE h.PrecinctID = p.ID) AS int) AS BuildArea,
        (SELECT COUNT(DISTINCT s.HouseID) FROM #S s WHERE s.PrecinctID = p.ID) AS SaledCount
    FROM #P p
    ORDER BY 3 DESC, p.ID
    SELECT ROW_NUMBER() OVER (ORDER BY ISNULL(SUM(s.BuildArea), 0) DESC, p.ID) AS Ranking, p.HouseName AS ProjectName,
        CAST(ISNULL(SUM(s.BuildArea), 0) AS int) AS SaledArea
    FROM #P p LEFT JOIN #S s ON s.PrecinctID = p.ID
    GROUP BY p.ID, p.HouseName
    ORDER BY 1
    -- 7: 购买量前十的项目
    SELECT TOP 10 p.HouseName AS ProjectName, COUNT(*) AS BuyCount
    FROM #S s INNER JOIN #P p ON p.ID = s.PrecinctID
    GROUP BY p.ID, p.HouseName
    ORDER BY 2 DESC, p.ID
    -- 8: 本月购买量较上月（环比）、较去年同月（同比）的增减
    SELECT
        (SELECT COUNT(*) FROM #S WHERE YEAR(SalesDate) = @Year AND MONTH(SalesDate) = @Month)
        - (SELECT COUNT(*) FROM #S WHERE YEAR(SalesDate) = YEAR(DATEADD(month, -1, getdate())) AND MONTH(SalesDate) = MONTH(DATEADD(month, -1, getdate()))) AS CountVar,
        (SELECT COUNT(*) FROM #S WHERE YEAR(SalesDate) = @Year AND MONTH(SalesDate) = @Month)
        - (SELECT COUNT(*) FROM #S WHERE YEAR(SalesDate) = @Year - 1 AND MONTH(SalesDate) = @Month) AS CountYOY
    -- 9: 本年各月销售面积；10: 本年各月竣工面积
    SELECT CAST((SELECT ISNULL(SUM(s.BuildArea), 0) FROM #S s WHERE YEAR(s.SalesDate) = @Year AND MONTH(s.SalesDate) = m.MonthNo) AS int) AS SaledArea
    FROM #M m ORDER BY m.MonthNo
    SELECT CAST((SELECT ISNULL(SUM(h.BuildArea), 0) FROM #H h WHERE YEAR(h.DeliverDate) = @Year AND MONTH(h.DeliverDate) = m.MonthNo) AS int) AS CompletedArea
    FROM #M m ORDER BY m.MonthNo
    -- 11: 总建筑面积；12: 已售建筑面积
    SELECT CAST(ISNULL(SUM(BuildArea), 0) AS int) AS BuildArea FROM #H
    SELECT CAST(ISNULL(SUM(h.BuildArea), 0) AS int) AS SaledBuildArea FROM #H h WHERE h.ID IN (SELECT HouseID FROM #S)
    -- 13: 本年各月包干制项目金额；14: 本年各月酬金制项目金额
    SELECT (SELECT ISNULL(SUM(c.YearCapital), 0) FROM Register_CompanyProject c
            WHERE c.CostType = 1 AND ISDATE(c.CreateDate) = 1 AND YEAR(CASE WHEN ISDATE(c.CreateDate) = 1 THEN CONVERT(datetime, c.CreateDate) END) = @Year
              AND MONTH(CASE WHEN ISDATE(c.CreateDate) = 1 THEN CONVERT(datetime, c.CreateDate) END) = m.MonthNo) AS Amount
    FROM #M m ORDER BY m.MonthNo
    SELECT (SELECT ISNULL(SUM(c.YearCapital), 0) FROM Register_CompanyProject c
            WHERE c.CostType = 2 AND ISDATE(c.CreateDate) = 1 AND YEAR(CASE WHEN ISDATE(c.CreateDate) = 1 THEN CONVERT(datetime, c.CreateDate) END) = @Year
              AND MONTH(CASE WHEN ISDATE(c.CreateDate) = 1 THEN CONVERT(datetime, c.CreateDate) END) = m.MonthNo) AS Amount
    FROM #M m ORDER BY m.MonthNo
    -- 15: 本年首次售出的建筑面积；16: 会员企业项目数；17: 本年执行的收费标准均价较此前的变动
    SELECT CAST(ISNULL(SUM(h.BuildArea), 0) AS int) AS FirstArea FROM #H h
    WHERE (SELECT MIN(s.SalesDate) FROM #S s WHERE s.HouseID = h.ID) >= CONVERT(datetime, CAST(@Year AS varchar(4)) + '-01-01')
    SELECT COUNT(*) AS CompanyProjectCount FROM Register_CompanyProject
    SELECT ISNULL((SELECT AVG(Price) FROM Wygl_Charge_ChargeStandard WHERE YEAR(ExecuteDate) = @Year)
                - (SELECT AVG(Price) FROM Wygl_Charge_ChargeStandard WHERE YEAR(ExecuteDate) < @Year), 0) AS PriceChange
    -- 18: 已投资额、总预算额、超额百分比；19: 各项目预算余额（预算 - 已投资）
    DECLARE @Invest money, @Budget money
    SELECT @Invest = ISNULL(SUM(InvestAmount), 0), @Budget = ISNULL(SUM(BudgetAmount), 0) FROM Norsalix_ProjectInvest
    SELECT '已投资额' AS Name, CAST(@Invest AS int) AS Amount
    UNION ALL SELECT '总预算额', CAST(@Budget AS int)
    UNION ALL SELECT '超额百分比', CASE WHEN @Budget > 0 THEN CAST((@Invest - @Budget) * 100 / @Budget AS int) ELSE 0 END
    SELECT ProjectName AS Name, CAST(BudgetAmount - InvestAmount AS int) AS GapAmount FROM Norsalix_ProjectInvest ORDER BY ID
END
GO

-- ===================================================================================================
-- Charge-object picker (publicInfo/OfficeManagement/ShowSelect/ChargeObject, AjaxMethod ChargeStandChange): the chosen
-- charge objects (@CID: Wygl_Charge_HouseChargeStandardCustomer IDs, comma list) of the charge standard @oChargeID (the
-- page's ChargeStandardID; 0 = every standard) are handed to the customer @hCustomerID at the rate @Rate; each change
-- is logged in Wygl_Charge_HouseChargeStandardLog (old and new customer, ChargeStandardCustomerLog lists it).
-- No such charge object: an error (the page answers 没有房间收费对象).
-- ===================================================================================================
CREATE PROCEDURE Charge_StandCustomer
    @CID varchar(max),
    @Rate decimal(9,2),
    @hCustomerID bigint,
    @oChargeID bigint,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT E.ID AS EID, E.CustomerID AS OldCustomerID, A.HouseID, A.ChargeID
    INTO #C
    FROM Wygl_Charge_HouseChargeStandardCustomer E
    INNER JOIN Wygl_Charge_HouseChargeStandard A ON A.ID = E.HouseChargeID
    WHERE CHARINDEX(',' + CAST(E.ID AS varchar(20)) + ',', ',' + ISNULL(@CID, '') + ',') > 0
      AND (ISNULL(@oChargeID, 0) = 0 OR A.ChargeID = @oChargeID)
    IF NOT EXISTS (SELECT 1 FROM #C)
    BEGIN
        RAISERROR('没有房间收费对象', 16, 1)
        RETURN
    END
    BEGIN TRAN
    INSERT INTO Wygl_Charge_HouseChargeStandardLog (PrecinctID, HouseID, HouseKind, CustomerID, ChargeStandardID,
        OldCustomerName, NewCustomerName, AddDate, ContractGetHouseDate, MoveInDate, UserID)
    SELECT H.PrecinctID, C.HouseID, H.HouseKind, @hCustomerID, C.ChargeID, O.CustomerName, N.CustomerName, getdate(),
        H.ContractGetHouseDate, H.ContractMoveInDate, @UserID
    FROM #C C
    LEFT JOIN CRM_HouseInfo H ON H.ID = C.HouseID
    LEFT JOIN Wygl_Tenement_CustomerInfo O ON O.ID = C.OldCustomerID
    LEFT JOIN Wygl_Tenement_CustomerInfo N ON N.ID = @hCustomerID
    UPDATE Wygl_Charge_HouseChargeStandardCustomer SET CustomerID = @hCustomerID, Rate = @Rate
    WHERE ID IN (SELECT EID FROM #C)
    COMMIT
END
GO

-- 30502007: the NC interface addresses the NC picker (publicInfo/OfficeManagement/ShowSelect/NCProjectMono) posts its
-- SOAP queries to (2 projects with their keys, 3 suppliers / customers); NC is an outside host and no page of the build
-- sets them: addresses on this machine
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 30502007 AND ParamValueID = 2)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (30502007, 2, 'http://127.0.0.1:6888/uapws/service/project', N'NC项目接口')
IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 30502007 AND ParamValueID = 3)
    INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (30502007, 3, 'http://127.0.0.1:6888/uapws/service/customer', N'NC客商接口')
GO

-- System_Configs: the database's own settings, one row per database (BelleRia.Ado.SystemConfigs, DBDataSync, HouseInfo):
-- IsMainDB 1 the main database (data sync skips it), DBPartitionID its partition (System_ParamValue 90100585), the sync
-- state (DataSyncState Stoped / Running, DataSyncBeginTime) and the last sync times. This single database is the main one,
-- partition 1.
CREATE TABLE System_Configs (
    ID int IDENTITY(1,1) PRIMARY KEY,
    IsMainDB int DEFAULT 0,
    DBPartitionID int DEFAULT 0,
    DataSyncState varchar(20) DEFAULT 'Stoped',
    DataSyncBeginTime datetime,
    PrecinctLastSyncDateTime datetime,
    CustomerLastSyncDateTime datetime,
    SystemDataLastSyncDateTime datetime
)
GO
INSERT INTO System_Configs (IsMainDB, DBPartitionID, DataSyncState) VALUES (1, 1, 'Stoped')
GO
