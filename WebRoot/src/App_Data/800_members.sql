-- Members (OfficeManagement/MemberManager): certificates, practitioners and their audits, member representatives,
-- the member directory, fee invoices sent, project managers' archives. T-SQL, batches separated by GO.
-- Procedures return 100 on success (ReturnCode: 处理成功!), -1004 on a duplicate, -141/-142 on a missing row.

-- parameter column read by the member-type pickers (ParamFlag 0/1: which member types an association sees)
ALTER TABLE System_ParamValue ADD ParamFlag int DEFAULT 0
GO

-- project managers' archives (KindId = parameter 1055400512, CommunityType 1055400514, Education 1055400513, Political 1055400515)
CREATE TABLE Register_ProjectManagerArchive (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindId nvarchar(50),
    PropertyManagementCompany nvarchar(200),
    AreaForDevelopment nvarchar(200),
    ProjectName nvarchar(200),
    LocationArea nvarchar(200),
    BuiltArea nvarchar(50),
    CommunityType nvarchar(50),
    ProjectManagerName nvarchar(100),
    Gender nvarchar(10),
    BirthDate datetime,
    Education nvarchar(50),
    Political nvarchar(50),
    TitleOrSkillLevel nvarchar(100),
    HoldCertificate nvarchar(200),
    CardId nvarchar(50),
    PhoneNumber nvarchar(50),
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- practitioners (MemberPracticing; MemberID = their Register_Member account, RegisterID the account; Status 1 in use, 0 stopped)
CREATE TABLE Register_Practicing (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    PracticingType nvarchar(50),
    UserIdent nvarchar(200),
    Name nvarchar(100),
    CompanyName nvarchar(200),
    Sex nvarchar(10),
    PostTitle nvarchar(100),
    MobilePhone nvarchar(50),
    EmployeeID nvarchar(100),
    HeadFileID bigint DEFAULT 0,
    Status int DEFAULT 1,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- a practitioner's trainings, contests, honours and bad records (Register_Practicing_SaveAll)
CREATE TABLE Register_Practicing_Train (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint,
    TrainDate nvarchar(20),
    TrainName nvarchar(200),
    TrainCompany nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_Practicing_Contest (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint,
    ContestDate nvarchar(20),
    ContestName nvarchar(200),
    ContestCompany nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_Practicing_Honor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint,
    HonorDate nvarchar(20),
    HonorName nvarchar(200),
    HonorCompany nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_Practicing_BadNews (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint,
    BadNewsDate nvarchar(20),
    BadNewsName nvarchar(200),
    BadNewsCompany nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

-- information a practitioner reports for audit (Status 0 waiting, 1 passed, 2 refused);
-- InfoType 1 training, 2 contest, 3 honour, 4 bad record
CREATE TABLE Register_Practicing_Audit (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint,
    InfoType nvarchar(50),
    InfoDate datetime,
    InfoName nvarchar(200),
    InfoCompanyName nvarchar(200),
    InfoRemark nvarchar(2000),
    InfoMobile nvarchar(50),
    InfoFileID bigint DEFAULT 0,
    Status int DEFAULT 0,
    Remark nvarchar(500),
    CreateTime datetime DEFAULT getdate()
)
GO

-- the member directory (MemberNo, CompanyName, DirectoryNum order, DirectoryStatus 1 on shelf / 0 off; MemberType a
-- tinyint, parameter 105513, which MemberDirectoryList looks up by byte)
CREATE TABLE Register_CompanyMemberDirectory (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    MemberNo nvarchar(50),
    CompanyName nvarchar(200),
    RegisterType nvarchar(100),
    MemberType tinyint,
    DirectoryNum int DEFAULT 0,
    DirectoryStatus int DEFAULT 1,
    DirectoryUpDate datetime,
    DirectoryDownDate datetime,
    UpdateDate datetime DEFAULT getdate(),
    UpdateUserID bigint
)
GO

-- invoices sent to members for their fees (CompanyMemberFee.SendInvoiceExp)
CREATE TABLE Register_ExpressRecord (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FeeID bigint,
    MemberID bigint,
    Remark nvarchar(2000),
    ExpressDate datetime,
    FileID bigint DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- certificates: one by its ID (@CetID, HumanResource CertificateShow: its picture CertURL and the holder's photo HeadURL, as
-- that page reads them) or the list of a filter (MemberManager CertificateList, which pages it itself): type, owner, company
CREATE PROCEDURE Certificate_GetList
    @CetID bigint = 0,
    @certificateType nvarchar(50) = NULL,
    @ownerName nvarchar(50) = NULL,
    @companyName nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT C.ID, C.KindId, K.ParamValueName AS KindName, C.OwnerName, C.CompanyName, C.CertificateName,
        C.CertificateNumber, C.PostTitle, C.MobilePhone, C.TrainName, C.CertificateLevel,
        CONVERT(varchar(10), C.CertificateValidBeginDate, 120) AS CertificateValidBeginDate,
        CONVERT(varchar(10), C.CertificateValidEndDate, 120) AS CertificateValidEndDate,
        C.OwnerCertificateNO, ISNULL(F.URL, '') AS CertURL, ISNULL(H.URL, '') AS HeadURL,
        ISNULL(C.CertTemplateURL, '') AS CertTemplateURL, C.CertStatus, C.HeadFileID, C.CertFileID
    FROM Register_Certificate C
    LEFT JOIN System_ParamValue K ON K.ParamTypeID = 1055400511 AND K.ParamValue = C.KindId
    OUTER APPLY (SELECT TOP 1 URL FROM System_File WHERE FileID = C.CertFileID AND ISNULL(C.CertFileID, 0) > 0 ORDER BY ID DESC) F
    OUTER APPLY (SELECT TOP 1 URL FROM System_File WHERE FileID = C.HeadFileID AND ISNULL(C.HeadFileID, 0) > 0 ORDER BY ID DESC) H
    WHERE (@CetID = 0 OR C.ID = @CetID)
      AND (COALESCE(@certificateType, '') = '' OR C.KindId = @certificateType)
      AND (COALESCE(@ownerName, '') = '' OR C.OwnerName LIKE '%' + @ownerName + '%')
      AND (COALESCE(@companyName, '') = '' OR C.CompanyName LIKE '%' + @companyName + '%')
    ORDER BY C.ID DESC
END
GO

-- project managers' archive list: archive type, manager's name, project name
CREATE PROCEDURE ProjectManagerArchive_GetList
    @certificateType nvarchar(50) = NULL,
    @ProjectManagerName nvarchar(50) = NULL,
    @ProjectName nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.*, P.ParamValueName AS KindName
    FROM Register_ProjectManagerArchive A
    LEFT JOIN System_ParamValue P ON P.ParamTypeID = 1055400512 AND CAST(P.ParamValueID AS nvarchar(50)) = A.KindId
    WHERE (COALESCE(@certificateType, '') = '' OR A.KindId = @certificateType)
      AND (COALESCE(@ProjectManagerName, '') = '' OR A.ProjectManagerName LIKE '%' + @ProjectManagerName + '%')
      AND (COALESCE(@ProjectName, '') = '' OR A.ProjectName LIKE '%' + @ProjectName + '%')
    ORDER BY A.ID DESC
END
GO

-- new practitioner: the member account (refused when the account is taken) and the practitioner row
CREATE PROCEDURE Register_Practicing_Add
    @PracticingType varchar(50) = NULL,
    @UserIdent varchar(200) = NULL,
    @Account varchar(100) = NULL,
    @UserName nvarchar(100) = NULL,
    @PassWord varchar(200) = NULL,
    @Name nvarchar(100) = NULL,
    @PostTitle nvarchar(100) = NULL,
    @MobilePhone varchar(50) = NULL,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MemberID bigint
    IF COALESCE(@Account, '') = '' OR COALESCE(@Name, '') = ''
        RETURN -201
    IF EXISTS (SELECT 1 FROM Register_Member WHERE RegisterID = @Account)
        RETURN -1004
    BEGIN TRAN
    INSERT INTO Register_Member (RegisterID, LinkMan, [Password], MemberName, PostName, Mobile, MemberType)
    VALUES (@Account, @UserName, @PassWord, @Name, @PostTitle, @MobilePhone, 2)
    SET @MemberID = SCOPE_IDENTITY()
    INSERT INTO Register_Practicing (MemberID, PracticingType, UserIdent, Name, PostTitle, MobilePhone, Status, CreateUserID)
    VALUES (@MemberID, @PracticingType, @UserIdent, @Name, @PostTitle, @MobilePhone, 1, @UserID)
    COMMIT
    RETURN 100
END
GO

-- a practitioner: his row, the passed audit infos, trainings, contests, honours, bad records
CREATE PROCEDURE Register_Practicing_GetByID
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.*, M.RegisterID AS Account, M.LinkMan AS UserName
    FROM Register_Practicing A LEFT JOIN Register_Member M ON M.ID = A.MemberID
    WHERE A.ID = @ID
    SELECT A.*, CASE A.InfoType WHEN '1' THEN '培训' WHEN '2' THEN '比赛' WHEN '3' THEN '荣誉' WHEN '4' THEN '不良信息' ELSE A.InfoType END AS InfoTypeName
    FROM Register_Practicing_Audit A WHERE A.PractID = @ID AND A.Status = 1 ORDER BY A.InfoDate
    SELECT * FROM Register_Practicing_Train WHERE PractID = @ID ORDER BY ID
    SELECT * FROM Register_Practicing_Contest WHERE PractID = @ID ORDER BY ID
    SELECT * FROM Register_Practicing_Honor WHERE PractID = @ID ORDER BY ID
    SELECT * FROM Register_Practicing_BadNews WHERE PractID = @ID ORDER BY ID
END
GO

-- save a practitioner's page: his row and the new rows of each list; a list is given as rows separated by '|',
-- each row "date,name,company"
CREATE PROCEDURE Register_Practicing_SaveAll
    @ID bigint,
    @HeadFileID bigint = 0,
    @UserIdent varchar(200) = NULL,
    @Name nvarchar(100) = NULL,
    @CompanyName nvarchar(200) = NULL,
    @Sex nvarchar(10) = NULL,
    @PostTitle nvarchar(100) = NULL,
    @EmployeeID varchar(100) = NULL,
    @Train nvarchar(4000) = '',
    @Contest nvarchar(4000) = '',
    @Honor nvarchar(4000) = '',
    @BadNews nvarchar(4000) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Kind int, @List nvarchar(4000), @Row nvarchar(4000), @p int, @c1 int, @c2 int
    DECLARE @D nvarchar(20), @N nvarchar(200), @C nvarchar(200)
    IF NOT EXISTS (SELECT 1 FROM Register_Practicing WHERE ID = @ID)
        RETURN -142
    IF COALESCE(@Name, '') = ''
        RETURN -201
    UPDATE Register_Practicing SET HeadFileID = @HeadFileID, UserIdent = @UserIdent, Name = @Name, CompanyName = @CompanyName,
        Sex = @Sex, PostTitle = @PostTitle, EmployeeID = @EmployeeID, UpdateUserID = @UserID, UpdateDate = getdate()
    WHERE ID = @ID
    UPDATE Register_Member SET MemberName = @Name, CompanyName = @CompanyName, Sex = @Sex, PostName = @PostTitle
    WHERE ID = (SELECT MemberID FROM Register_Practicing WHERE ID = @ID)
    SET @Kind = 1
    WHILE @Kind <= 4
    BEGIN
        SET @List = CASE @Kind WHEN 1 THEN COALESCE(@Train, '') WHEN 2 THEN COALESCE(@Contest, '') WHEN 3 THEN COALESCE(@Honor, '') ELSE COALESCE(@BadNews, '') END
        WHILE LEN(@List) > 0
        BEGIN
            SET @p = CHARINDEX('|', @List)
            IF @p = 0
            BEGIN
                SET @Row = @List
                SET @List = ''
            END
            ELSE
            BEGIN
                SET @Row = LEFT(@List, @p - 1)
                SET @List = SUBSTRING(@List, @p + 1, 4000)
            END
            SET @c1 = CHARINDEX(',', @Row)
            SET @c2 = CASE WHEN @c1 > 0 THEN CHARINDEX(',', @Row, @c1 + 1) ELSE 0 END
            SET @D = CASE WHEN @c1 > 0 THEN LEFT(@Row, @c1 - 1) ELSE '' END
            SET @N = CASE WHEN @c1 = 0 THEN @Row WHEN @c2 = 0 THEN SUBSTRING(@Row, @c1 + 1, 200) ELSE SUBSTRING(@Row, @c1 + 1, @c2 - @c1 - 1) END
            SET @C = CASE WHEN @c2 > 0 THEN SUBSTRING(@Row, @c2 + 1, 200) ELSE '' END
            IF LEN(@N) > 0
            BEGIN
                IF @Kind = 1 INSERT INTO Register_Practicing_Train (PractID, TrainDate, TrainName, TrainCompany) VALUES (@ID, @D, @N, @C)
                IF @Kind = 2 INSERT INTO Register_Practicing_Contest (PractID, ContestDate, ContestName, ContestCompany) VALUES (@ID, @D, @N, @C)
                IF @Kind = 3 INSERT INTO Register_Practicing_Honor (PractID, HonorDate, HonorName, HonorCompany) VALUES (@ID, @D, @N, @C)
                IF @Kind = 4 INSERT INTO Register_Practicing_BadNews (PractID, BadNewsDate, BadNewsName, BadNewsCompany) VALUES (@ID, @D, @N, @C)
            END
        END
        SET @Kind = @Kind + 1
    END
    RETURN 100
END
GO

-- delete one row of a practitioner's lists (PractType Train / Contest / Honor / BadNews)
CREATE PROCEDURE Register_Practicing_DeleteItem
    @ID bigint,
    @PractType varchar(50)
AS
BEGIN
    SET NOCOUNT ON
    IF @PractType = 'Train' DELETE FROM Register_Practicing_Train WHERE ID = @ID
    ELSE IF @PractType = 'Contest' DELETE FROM Register_Practicing_Contest WHERE ID = @ID
    ELSE IF @PractType = 'Honor' DELETE FROM Register_Practicing_Honor WHERE ID = @ID
    ELSE IF @PractType = 'BadNews' DELETE FROM Register_Practicing_BadNews WHERE ID = @ID
    ELSE RETURN -201
    IF @@ROWCOUNT = 0
        RETURN -141
    RETURN 100
END
GO

-- practitioners, a page of them and their count
CREATE PROCEDURE Practicing_GetList
    @PageSize int = 20,
    @PageIndex int = 0,
    @Name nvarchar(50) = NULL,
    @Account nvarchar(50) = NULL,
    @PostTitle nvarchar(50) = NULL,
    @UserIdent nvarchar(50) = NULL,
    @Status nvarchar(50) = NULL,
    @CompanyName nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM (
        SELECT A.*, M.RegisterID AS Account, M.LinkMan AS UserName, A.UserIdent AS UserIdentName,
               CASE WHEN A.Status = 1 THEN '启用' ELSE '停用' END AS StatusName,
               ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum
        FROM Register_Practicing A LEFT JOIN Register_Member M ON M.ID = A.MemberID
        WHERE (COALESCE(@Name, '') = '' OR A.Name LIKE '%' + @Name + '%')
          AND (COALESCE(@Account, '') = '' OR M.RegisterID LIKE '%' + @Account + '%')
          AND (COALESCE(@PostTitle, '') = '' OR A.PostTitle LIKE '%' + @PostTitle + '%')
          AND (COALESCE(@UserIdent, '') = '' OR A.UserIdent LIKE '%' + @UserIdent + '%')
          AND (COALESCE(@Status, '') = '' OR CAST(A.Status AS nvarchar(10)) = @Status)
          AND (COALESCE(@CompanyName, '') = '' OR A.CompanyName LIKE '%' + @CompanyName + '%')
    ) T
    WHERE T.RowNum > @PageIndex * @PageSize AND T.RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY T.RowNum
    SELECT COUNT(1)
    FROM Register_Practicing A LEFT JOIN Register_Member M ON M.ID = A.MemberID
    WHERE (COALESCE(@Name, '') = '' OR A.Name LIKE '%' + @Name + '%')
      AND (COALESCE(@Account, '') = '' OR M.RegisterID LIKE '%' + @Account + '%')
      AND (COALESCE(@PostTitle, '') = '' OR A.PostTitle LIKE '%' + @PostTitle + '%')
      AND (COALESCE(@UserIdent, '') = '' OR A.UserIdent LIKE '%' + @UserIdent + '%')
      AND (COALESCE(@Status, '') = '' OR CAST(A.Status AS nvarchar(10)) = @Status)
      AND (COALESCE(@CompanyName, '') = '' OR A.CompanyName LIKE '%' + @CompanyName + '%')
END
GO

-- practitioners' reported infos for audit, a page of them and their count
CREATE PROCEDURE PracticingAudit_GetList
    @PageSize int = 20,
    @PageIndex int = 0,
    @Name nvarchar(50) = NULL,
    @InfoType nvarchar(50) = NULL,
    @InfoName nvarchar(50) = NULL,
    @Status nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM (
        SELECT A.*, P.Name, P.PostTitle,
               CASE A.InfoType WHEN '1' THEN '培训' WHEN '2' THEN '比赛' WHEN '3' THEN '荣誉' WHEN '4' THEN '不良信息' ELSE A.InfoType END AS InfoTypeName,
               CASE A.Status WHEN 1 THEN '审核通过' WHEN 2 THEN '审核不通过' ELSE '待审核' END AS StatusName,
               ROW_NUMBER() OVER (ORDER BY A.ID DESC) AS RowNum
        FROM Register_Practicing_Audit A LEFT JOIN Register_Practicing P ON P.ID = A.PractID
        WHERE (COALESCE(@Name, '') = '' OR P.Name LIKE '%' + @Name + '%')
          AND (COALESCE(@InfoType, '') = '' OR A.InfoType = @InfoType)
          AND (COALESCE(@InfoName, '') = '' OR A.InfoName LIKE '%' + @InfoName + '%')
          AND (COALESCE(@Status, '') = '' OR CAST(A.Status AS nvarchar(10)) = @Status)
    ) T
    WHERE T.RowNum > @PageIndex * @PageSize AND T.RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY T.RowNum
    SELECT COUNT(1)
    FROM Register_Practicing_Audit A LEFT JOIN Register_Practicing P ON P.ID = A.PractID
    WHERE (COALESCE(@Name, '') = '' OR P.Name LIKE '%' + @Name + '%')
      AND (COALESCE(@InfoType, '') = '' OR A.InfoType = @InfoType)
      AND (COALESCE(@InfoName, '') = '' OR A.InfoName LIKE '%' + @InfoName + '%')
      AND (COALESCE(@Status, '') = '' OR CAST(A.Status AS nvarchar(10)) = @Status)
END
GO

-- member companies' states with member and company (a = state, a1 = member company, b = member account);
-- @Condition starts with " and", @OrderBy is the order list
CREATE PROCEDURE Register_CompanyMember_Status_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @sql nvarchar(4000)
    IF COALESCE(@OrderBy, '') = '' SET @OrderBy = ' a.ID DESC'
    SET @from = N' FROM Register_CompanyMember_Status a
 LEFT JOIN Register_CompanyMember a1 ON a1.StatusID = a.ID
 LEFT JOIN Register_Member b ON b.ID = a.MemberID
 LEFT JOIN System_Users u ON u.UserID = a.RepresentAuditor
 WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT a.*, a1.ID AS CompanyMemberID, a1.MemberNo, ISNULL(a1.CompanyName, b.CompanyName) AS CompanyName,
 a1.RegisterType, a1.CompanyCity, b.MemberName, u.UserName AS RepresentAuditorName,
 ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + ') AS RowNum' + @from + ') T WHERE T.RowNum > '
        + CAST(@PageIndex * @PageSize AS nvarchar(20)) + ' AND T.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY T.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- the member directory (a = directory row); @OrderBy is a whole "order by ..." clause
CREATE PROCEDURE Register_CompanyMemberDirectory_GetByQuery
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
    IF LTRIM(@OrderBy) = '' SET @OrderBy = ' a.ID DESC'
    SET @from = N' FROM Register_CompanyMemberDirectory a
 LEFT JOIN System_Users u ON u.UserID = a.UpdateUserID
 WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT a.*, u.UserName AS UpdateUserName, ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + ') AS RowNum'
        + @from + ') T WHERE T.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20))
        + ' AND T.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + ' ORDER BY T.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1)' + @from
    EXEC (@sql)
END
GO

-- a member company's certificate: company, member type (parameter 105513), member since, the last fee year
CREATE PROCEDURE Register_CompanyMember_CertificateInfo
    @MemberNo nvarchar(50) = '',
    @MemberID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 C.CompanyName, C.MemberNo, P.ParamValueName, CONVERT(varchar(10), S.MemberDate, 120) AS MemberDate,
           CONVERT(varchar(20), ISNULL(F.FeePrice, 0)) AS FeePrice, F.FeeYear, ISNULL(F.[status], 0) AS [status]
    FROM Register_CompanyMember C
    INNER JOIN Register_CompanyMember_Status S ON S.ID = C.StatusID
    LEFT JOIN System_ParamValue P ON P.ParamTypeID = 105513 AND P.ParamValueID = S.MemberType
    LEFT JOIN Register_CompanyMemberFee F ON F.ID = (SELECT TOP 1 X.ID FROM Register_CompanyMemberFee X WHERE X.MemberID = C.MemberID ORDER BY X.FeeYear DESC, X.ID DESC)
    WHERE (C.MemberID = @MemberID OR (@MemberID = 0 AND C.MemberNo = @MemberNo))
    ORDER BY C.ID DESC
END
GO

-- the same, with the fee counted only when paid
CREATE PROCEDURE Register_CompanyMember_CertificateInfoHz
    @MemberNo nvarchar(50) = '',
    @MemberID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 C.CompanyName, C.MemberNo, P.ParamValueName, CONVERT(varchar(10), S.MemberDate, 120) AS MemberDate,
           CONVERT(varchar(20), CASE WHEN ISNULL(F.[status], 0) = 1 THEN F.FeePrice ELSE 0 END) AS FeePrice, F.FeeYear, ISNULL(F.[status], 0) AS [status]
    FROM Register_CompanyMember C
    INNER JOIN Register_CompanyMember_Status S ON S.ID = C.StatusID
    LEFT JOIN System_ParamValue P ON P.ParamTypeID = 105513 AND P.ParamValueID = S.MemberType
    LEFT JOIN Register_CompanyMemberFee F ON F.ID = (SELECT TOP 1 X.ID FROM Register_CompanyMemberFee X WHERE X.MemberID = C.MemberID ORDER BY X.FeeYear DESC, X.ID DESC)
    WHERE (C.MemberID = @MemberID OR (@MemberID = 0 AND C.MemberNo = @MemberNo))
    ORDER BY C.ID DESC
END
GO

-- record the invoice sent for a fee (new or changed express record) and mark the fee invoiced
CREATE PROCEDURE Register_CompanyMemberFee_SendInvoiceExp
    @FeeID bigint,
    @ExpressID bigint = 0,
    @Remark nvarchar(2000) = '',
    @MemberID bigint = 0,
    @ExpDate datetime = NULL,
    @FileID bigint = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Register_CompanyMemberFee WHERE ID = @FeeID)
        RETURN -142
    IF @MemberID = 0
        SELECT @MemberID = MemberID FROM Register_CompanyMemberFee WHERE ID = @FeeID
    IF @ExpressID > 0 AND EXISTS (SELECT 1 FROM Register_ExpressRecord WHERE ID = @ExpressID)
        UPDATE Register_ExpressRecord SET Remark = @Remark, ExpressDate = @ExpDate, FileID = @FileID, MemberID = @MemberID WHERE ID = @ExpressID
    ELSE
        INSERT INTO Register_ExpressRecord (FeeID, MemberID, Remark, ExpressDate, FileID, CreateUserID)
        VALUES (@FeeID, @MemberID, @Remark, @ExpDate, @FileID, @UserID)
    UPDATE Register_CompanyMemberFee SET InvoiceStatus = 1, UpdateUserID = @UserID, UpdateUserDate = getdate() WHERE ID = @FeeID
    RETURN 100
END
GO

-- the districts of a city, by the city's name (System_Area)
CREATE PROCEDURE Register_CompanyMember_GetCitys
    @CityName nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.AreaCode, A.AreaName
    FROM System_Area A INNER JOIN System_Area C ON C.AreaCode = A.ParentAreaCode
    WHERE (C.AreaName = @CityName OR C.AreaName = @CityName + N'市') AND A.status = 1
    ORDER BY A.AreaCode
END
GO
