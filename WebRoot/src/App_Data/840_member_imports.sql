-- Imports of the member pages (MemberManager CertificateImport, ProjectManagerArchiveImport): the import settings
-- (System_SystemDataUpload: the table the uploaded sheet is written to, its column headers, the procedure that imports it,
-- the log's type), the tables the sheets are written to (one row per sheet row and the importing user) and the procedures
-- that move the good rows on and log the others (Wygl_Charge_CalcError). T-SQL, batches separated by GO.

CREATE TABLE System_SystemDataUpload (
    ID bigint PRIMARY KEY,
    PageTitle nvarchar(200),
    DBTableName nvarchar(200),
    ColumsNames nvarchar(2000),
    ProcName nvarchar(200),
    LogMenuID nvarchar(50)
)
GO

CREATE PROCEDURE System_SystemDataUpload_GetByID
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM System_SystemDataUpload WHERE ID = @ID
END
GO

-- certificates as uploaded (import 10: the short form; 11: the full form)
CREATE TABLE Register_Certificate_Temp (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    证书类别 nvarchar(100),
    持证人 nvarchar(100),
    单位名称 nvarchar(200),
    证书编号 nvarchar(100),
    证书名称 nvarchar(200),
    职务 nvarchar(100),
    手机号码 nvarchar(50),
    培训名称 nvarchar(200),
    证书等级 nvarchar(50),
    有效期开始 nvarchar(50),
    有效期结束 nvarchar(50),
    身份证号 nvarchar(50),
    UserID bigint
)
GO

-- project managers' archives as uploaded
CREATE TABLE Register_ProjectManagerArchive_Temp (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    物业企业 nvarchar(200),
    [县（市）区开发区] nvarchar(200),
    项目名称 nvarchar(200),
    所在区域 nvarchar(200),
    建筑面积 nvarchar(50),
    小区类型 nvarchar(50),
    项目经理姓名 nvarchar(100),
    性别 nvarchar(10),
    出生年月 nvarchar(50),
    学历 nvarchar(50),
    政治面貌 nvarchar(50),
    职称或技能等级 nvarchar(100),
    持有证书 nvarchar(200),
    身份证号 nvarchar(50),
    手机号码 nvarchar(50),
    UserID bigint
)
GO

INSERT INTO System_SystemDataUpload (ID, PageTitle, DBTableName, ColumsNames, ProcName, LogMenuID)
VALUES (10, N'证书导入', 'Register_Certificate_Temp', N'证书类别,持证人,单位名称,证书编号', 'Register_Certificate_Import', 'CertificateImport')
INSERT INTO System_SystemDataUpload (ID, PageTitle, DBTableName, ColumsNames, ProcName, LogMenuID)
VALUES (11, N'证书导入', 'Register_Certificate_Temp', N'证书类别,持证人,单位名称,证书编号,证书名称,职务,手机号码,培训名称,证书等级,有效期开始,有效期结束,身份证号', 'Register_Certificate_Import', 'CertificateImport')
INSERT INTO System_SystemDataUpload (ID, PageTitle, DBTableName, ColumsNames, ProcName, LogMenuID)
VALUES (12, N'项目经理档案导入', 'Register_ProjectManagerArchive_Temp', N'物业企业,县（市）区开发区,项目名称,所在区域,建筑面积,小区类型,项目经理姓名,性别,出生年月,学历,政治面貌,职称或技能等级,持有证书,身份证号,手机号码', 'Register_ProjectManagerArchive_Import', 'ProjectManagerArchiveImport')
GO

-- import the user's uploaded certificates: a row without holder or number, or of a type that is not a certificate type
-- (parameter 1055400511, by name or value), is logged and left out; @WarningCount gives how many were left out
CREATE PROCEDURE Register_Certificate_Import
    @WarningCount int = 0 OUTPUT,
    @ID bigint = 10,
    @HouseID bigint = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM Wygl_Charge_CalcError WHERE UserID = @UserID AND ChargeItemTypeID = 'CertificateImport'
    INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, OpDate)
    SELECT @UserID, 'CertificateImport',
        N'第' + CAST(ROW_NUMBER() OVER (ORDER BY T.ID) AS nvarchar(10)) + N'条（' + ISNULL(T.持证人, '') + N'）：'
        + CASE WHEN ISNULL(T.持证人, '') = '' THEN N'持证人不能为空' WHEN ISNULL(T.证书编号, '') = '' THEN N'证书编号不能为空' ELSE N'证书类别不存在' END, getdate()
    FROM Register_Certificate_Temp T
    WHERE T.UserID = @UserID AND (ISNULL(T.持证人, '') = '' OR ISNULL(T.证书编号, '') = ''
        OR NOT EXISTS (SELECT 1 FROM System_ParamValue P WHERE P.ParamTypeID = 1055400511 AND (P.ParamValueName = T.证书类别 OR P.ParamValue = T.证书类别)))
    SET @WarningCount = @@ROWCOUNT
    INSERT INTO Register_Certificate (KindId, OwnerName, CompanyName, CertificateNumber, CertificateName, PostTitle, MobilePhone, TrainName,
        CertificateLevel, CertificateValidBeginDate, CertificateValidEndDate, OwnerCertificateNO, CertStatus, UserID)
    SELECT (SELECT TOP 1 P.ParamValue FROM System_ParamValue P WHERE P.ParamTypeID = 1055400511 AND (P.ParamValueName = T.证书类别 OR P.ParamValue = T.证书类别)),
        T.持证人, T.单位名称, T.证书编号, T.证书名称, T.职务, T.手机号码, T.培训名称, T.证书等级,
        CASE WHEN ISNULL(T.有效期开始, '') = '' THEN NULL ELSE CAST(T.有效期开始 AS datetime) END,
        CASE WHEN ISNULL(T.有效期结束, '') = '' THEN NULL ELSE CAST(T.有效期结束 AS datetime) END,
        T.身份证号, 1, @UserID
    FROM Register_Certificate_Temp T
    WHERE T.UserID = @UserID AND ISNULL(T.持证人, '') <> '' AND ISNULL(T.证书编号, '') <> ''
        AND EXISTS (SELECT 1 FROM System_ParamValue P WHERE P.ParamTypeID = 1055400511 AND (P.ParamValueName = T.证书类别 OR P.ParamValue = T.证书类别))
    DELETE FROM Register_Certificate_Temp WHERE UserID = @UserID
    RETURN 100
END
GO

-- import the user's uploaded archives: a row without project name, or whose project is archived already, is logged and
-- left out; community type, education and political status are taken by name or value of their parameters
CREATE PROCEDURE Register_ProjectManagerArchive_Import
    @WarningCount int = 0 OUTPUT,
    @ID bigint = 12,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM Wygl_Charge_CalcError WHERE UserID = @UserID AND ChargeItemTypeID = 'ProjectManagerArchiveImport'
    INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, OpDate)
    SELECT @UserID, 'ProjectManagerArchiveImport',
        N'第' + CAST(ROW_NUMBER() OVER (ORDER BY T.ID) AS nvarchar(10)) + N'条（' + ISNULL(T.项目名称, '') + N'）：'
        + CASE WHEN ISNULL(T.项目名称, '') = '' THEN N'项目名称不能为空' ELSE N'已存在项目名称' END, getdate()
    FROM Register_ProjectManagerArchive_Temp T
    WHERE T.UserID = @UserID AND (ISNULL(T.项目名称, '') = '' OR EXISTS (SELECT 1 FROM Register_ProjectManagerArchive A WHERE A.ProjectName = T.项目名称))
    SET @WarningCount = @@ROWCOUNT
    INSERT INTO Register_ProjectManagerArchive (PropertyManagementCompany, AreaForDevelopment, ProjectName, LocationArea, BuiltArea, CommunityType,
        ProjectManagerName, Gender, BirthDate, Education, Political, TitleOrSkillLevel, HoldCertificate, CardId, PhoneNumber, UserID)
    SELECT T.物业企业, T.[县（市）区开发区], T.项目名称, T.所在区域, T.建筑面积,
        (SELECT TOP 1 P.ParamValue FROM System_ParamValue P WHERE P.ParamTypeID = 1055400514 AND (P.ParamValueName = T.小区类型 OR P.ParamValue = T.小区类型)),
        T.项目经理姓名, CASE T.性别 WHEN N'男' THEN '1' WHEN N'女' THEN '2' ELSE T.性别 END,
        CASE WHEN ISNULL(T.出生年月, '') = '' THEN NULL ELSE CAST(T.出生年月 AS datetime) END,
        (SELECT TOP 1 P.ParamValue FROM System_ParamValue P WHERE P.ParamTypeID = 1055400513 AND (P.ParamValueName = T.学历 OR P.ParamValue = T.学历)),
        (SELECT TOP 1 P.ParamValue FROM System_ParamValue P WHERE P.ParamTypeID = 1055400515 AND (P.ParamValueName = T.政治面貌 OR P.ParamValue = T.政治面貌)),
        T.职称或技能等级, T.持有证书, T.身份证号, T.手机号码, @UserID
    FROM Register_ProjectManagerArchive_Temp T
    WHERE T.UserID = @UserID AND ISNULL(T.项目名称, '') <> '' AND NOT EXISTS (SELECT 1 FROM Register_ProjectManagerArchive A WHERE A.ProjectName = T.项目名称)
    DELETE FROM Register_ProjectManagerArchive_Temp WHERE UserID = @UserID
    RETURN 100
END
GO
