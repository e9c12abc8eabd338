-- 培训报名：班别、期数、期数学员（载入、复制、调动、转班、删除、短信）、成绩、证书、分组、考勤、教学评价的存储过程。
-- 成功返回 100；检查不过时 RAISERROR 给出提示。

-- 期数学员的下一个学号：期数编号 + 3 位序号
CREATE PROCEDURE Register_TrainingTerm_NextStudentNo
    @TermID bigint,
    @StudentNo nvarchar(50) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @termNo nvarchar(50), @n int, @s nvarchar(50)
    SELECT @termNo = COALESCE(TermNo, '') FROM Register_TrainingTerm WHERE ID = @TermID
    SET @termNo = COALESCE(@termNo, '')
    SELECT @n = COUNT(1) FROM Register_TrainingTermStudent WHERE TermID = @TermID
    SET @n = COALESCE(@n, 0) + 1
    SET @s = @termNo + RIGHT('000' + CAST(@n AS varchar(10)), 3)
    WHILE EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @TermID AND StudentNo = @s)
    BEGIN
        SET @n = @n + 1
        SET @s = @termNo + RIGHT('000' + CAST(@n AS varchar(10)), 3)
    END
    SET @StudentNo = @s
END
GO

-- 期数学员的附属记录：每个班别考试科目一条成绩、一张证书
CREATE PROCEDURE Register_TrainingTermStudent_AddRecords
    @TermStudentID bigint
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO Register_TrainingExamScore (TermStudentID, ExamID)
    SELECT S.ID, E.ID FROM Register_TrainingTermStudent S
     INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
     INNER JOIN Register_TrainingCategoryExam E ON E.TrainingCategoryID = T.TrainingCategoryID
     WHERE S.ID = @TermStudentID
       AND NOT EXISTS (SELECT 1 FROM Register_TrainingExamScore X WHERE X.TermStudentID = S.ID AND X.ExamID = E.ID)
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingCertificate WHERE TermStudentID = @TermStudentID)
        INSERT INTO Register_TrainingCertificate (TermStudentID, IsCanPrint, IsWebShow, IsLocked) VALUES (@TermStudentID, 0, 0, 0)
END
GO

-- 班别保存：@ExamXml 为 <item ID="" ExamCode="" ExamName="" ExamKind="" StudyHours=""> 各考试科目
CREATE PROCEDURE Register_TrainingCategory_Save
    @ID bigint, @TrainingCode nvarchar(50), @TrainingName nvarchar(200), @TrainingFullName nvarchar(500) = '', @TrainingEnterprise nvarchar(200) = '',
    @CertificateName nvarchar(200) = '', @CertificateNameSecond nvarchar(200) = '', @CertificatePrefix nvarchar(50) = '', @Certificatelength int = 0,
    @FileCard nvarchar(200) = '', @UserID bigint = 0, @TeacherIDs nvarchar(1000) = '', @ExamXml nvarchar(max) = '',
    @AMSignInTime nvarchar(20) = NULL, @AMSignOffTime nvarchar(20) = NULL, @PMSignInTime nvarchar(20) = NULL, @PMSignOffTime nvarchar(20) = NULL,
    @NightSignInTime nvarchar(20) = NULL, @NightSignOffTime nvarchar(20) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @item nvarchar(max), @p int, @eid nvarchar(4000), @code nvarchar(4000), @name nvarchar(4000),
            @kind nvarchar(4000), @hours nvarchar(4000), @keep nvarchar(max), @newid bigint, @n int
    IF LTRIM(RTRIM(COALESCE(@TrainingCode, ''))) = '' OR LTRIM(RTRIM(COALESCE(@TrainingName, ''))) = ''
    BEGIN
        RAISERROR(N'班别编号和名称不能为空', 16, 1)
        RETURN -201
    END
    IF EXISTS (SELECT 1 FROM Register_TrainingCategory WHERE TrainingCode = @TrainingCode AND ID <> COALESCE(@ID, 0))
    BEGIN
        RAISERROR(N'班别编号已存在', 16, 1)
        RETURN -1004
    END
    BEGIN TRAN
    IF COALESCE(@ID, 0) > 0
        UPDATE Register_TrainingCategory
           SET TrainingCode = @TrainingCode, TrainingName = @TrainingName, TrainingFullName = @TrainingFullName, TrainingEnterprise = @TrainingEnterprise,
               CertificateName = @CertificateName, CertificateNameSecond = @CertificateNameSecond, CertificatePrefix = @CertificatePrefix,
               Certificatelength = @Certificatelength, FileCard = @FileCard, TeacherIDS = @TeacherIDs,
               AMSignInTime = @AMSignInTime, AMSignOffTime = @AMSignOffTime, PMSignInTime = @PMSignInTime, PMSignOffTime = @PMSignOffTime,
               NightSignInTime = @NightSignInTime, NightSignOffTime = @NightSignOffTime, UpdateUserID = @UserID, UpdateDate = GETDATE()
         WHERE ID = @ID
    ELSE
    BEGIN
        INSERT INTO Register_TrainingCategory (TrainingCode, TrainingName, TrainingFullName, TrainingEnterprise, CertificateName, CertificateNameSecond,
               CertificatePrefix, Certificatelength, FileCard, TeacherIDS, AMSignInTime, AMSignOffTime, PMSignInTime, PMSignOffTime, NightSignInTime,
               NightSignOffTime, IsShow, UserID, UpdateUserID, UpdateDate)
        VALUES (@TrainingCode, @TrainingName, @TrainingFullName, @TrainingEnterprise, @CertificateName, @CertificateNameSecond, @CertificatePrefix,
               @Certificatelength, @FileCard, @TeacherIDs, @AMSignInTime, @AMSignOffTime, @PMSignInTime, @PMSignOffTime, @NightSignInTime,
               @NightSignOffTime, 1, @UserID, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    SET @keep = ','
    SET @rest = COALESCE(@ExamXml, '')
    SET @p = CHARINDEX('<item', @rest)
    WHILE @p > 0
    BEGIN
        SET @rest = SUBSTRING(@rest, @p + 5, LEN(@rest) + 1)
        SET @p = CHARINDEX('>', @rest)
        SET @item = ' ' + LEFT(@rest, CASE WHEN @p > 0 THEN @p ELSE LEN(@rest) END)
        EXEC Register_XmlAttr @item, 'ID', @eid OUTPUT
        EXEC Register_XmlAttr @item, 'ExamCode', @code OUTPUT
        EXEC Register_XmlAttr @item, 'ExamName', @name OUTPUT
        EXEC Register_XmlAttr @item, 'ExamKind', @kind OUTPUT
        EXEC Register_XmlAttr @item, 'StudyHours', @hours OUTPUT
        IF LTRIM(RTRIM(@name)) <> ''
        BEGIN
            IF COALESCE(NULLIF(LTRIM(RTRIM(@eid)), ''), '0') <> '0'
            BEGIN
                SET @newid = CAST(@eid AS bigint)
                UPDATE Register_TrainingCategoryExam
                   SET ExamName = @name, ExamKind = CAST(COALESCE(NULLIF(@kind, ''), '1') AS int),
                       StudyHours = CAST(NULLIF(@hours, '') AS decimal(10, 2)), ExamCode = COALESCE(NULLIF(@code, ''), ExamCode)
                 WHERE ID = @newid AND TrainingCategoryID = @ID
            END
            ELSE
            BEGIN
                IF LTRIM(RTRIM(@code)) = ''
                BEGIN
                    SELECT @n = COUNT(1) + 1 FROM Register_TrainingCategoryExam WHERE TrainingCategoryID = @ID
                    SET @code = @TrainingCode + RIGHT('00' + CAST(@n AS varchar(10)), 2)
                END
                INSERT INTO Register_TrainingCategoryExam (TrainingCategoryID, ExamCode, ExamName, ExamKind, StudyHours)
                VALUES (@ID, @code, @name, CAST(COALESCE(NULLIF(@kind, ''), '1') AS int), CAST(NULLIF(@hours, '') AS decimal(10, 2)))
                SET @newid = SCOPE_IDENTITY()
            END
            SET @keep = @keep + CAST(@newid AS nvarchar(20)) + ','
        END
        SET @p = CHARINDEX('<item', @rest)
    END
    DELETE FROM Register_TrainingCategoryExam
     WHERE TrainingCategoryID = @ID AND CHARINDEX(',' + CAST(ID AS nvarchar(20)) + ',', @keep) = 0
       AND NOT EXISTS (SELECT 1 FROM Register_TrainingExamScore S WHERE S.ExamID = Register_TrainingCategoryExam.ID AND COALESCE(S.ScoreName, '') <> '')
    DELETE FROM Register_TrainingExamScore
     WHERE NOT EXISTS (SELECT 1 FROM Register_TrainingCategoryExam E WHERE E.ID = Register_TrainingExamScore.ExamID)
    -- 已有学员补上新科目的成绩记录
    INSERT INTO Register_TrainingExamScore (TermStudentID, ExamID)
    SELECT S.ID, E.ID FROM Register_TrainingTermStudent S
     INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
     INNER JOIN Register_TrainingCategoryExam E ON E.TrainingCategoryID = T.TrainingCategoryID
     WHERE T.TrainingCategoryID = @ID AND NOT EXISTS (SELECT 1 FROM Register_TrainingExamScore X WHERE X.TermStudentID = S.ID AND X.ExamID = E.ID)
    COMMIT TRAN
    RETURN 100
END
GO

CREATE PROCEDURE Register_TrainingCategory_Delete
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE TrainingCategoryID = @ID)
    BEGIN
        RAISERROR(N'该班别下已有期数，不能删除', 16, 1)
        RETURN -1
    END
    BEGIN TRAN
    DELETE FROM Register_TrainingCategoryExam WHERE TrainingCategoryID = @ID
    DELETE FROM Register_TrainingCategoryReport WHERE TrainingCategoryID = @ID
    DELETE FROM Register_TrainingCategory WHERE ID = @ID
    COMMIT TRAN
    RETURN 100
END
GO

-- 期数保存：期数编号在班别内不重复；@ReportXml 为 <item ID="期数报表ID" ReportID="报表ID"> 各报表
CREATE PROCEDURE Register_TrainingTerm_Save
    @ID bigint, @TrainingCode nvarchar(50), @TrainingCategoryID bigint, @TrainingClassID bigint = 0, @TestPaperID bigint = 0,
    @TermName nvarchar(200), @TermShortName nvarchar(100) = '', @ExamID bigint = 0, @TermNameFront nvarchar(100) = '', @TermYear nvarchar(20) = '',
    @TermBeginDate nvarchar(50) = NULL, @TermEndDate nvarchar(50) = NULL, @TermCloseDate nvarchar(50) = NULL, @ReportXml nvarchar(max) = '', @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @begin datetime, @end datetime, @close datetime, @rest nvarchar(max), @item nvarchar(max), @p int, @rid nvarchar(4000), @reportID nvarchar(4000),
            @keep nvarchar(max), @newid bigint
    IF LTRIM(RTRIM(COALESCE(@TermName, ''))) = '' OR COALESCE(@TrainingCategoryID, 0) <= 0
    BEGIN
        RAISERROR(N'请选择班别并填写期数名称', 16, 1)
        RETURN -201
    END
    IF COALESCE(@ID, 0) <= 0 AND LTRIM(RTRIM(COALESCE(@TrainingCode, ''))) = ''
    BEGIN
        RAISERROR(N'期数编号不能为空', 16, 1)
        RETURN -201
    END
    SET @begin = CASE WHEN COALESCE(@TermBeginDate, '') = '' THEN NULL ELSE CAST(@TermBeginDate AS datetime) END
    SET @end = CASE WHEN COALESCE(@TermEndDate, '') = '' THEN NULL ELSE CAST(@TermEndDate AS datetime) END
    SET @close = CASE WHEN COALESCE(@TermCloseDate, '') = '' THEN NULL ELSE CAST(@TermCloseDate AS datetime) END
    IF @begin IS NOT NULL AND @end IS NOT NULL AND @begin > @end
    BEGIN
        RAISERROR(N'开始日期不能大于结束日期!', 16, 1)
        RETURN -1105
    END
    IF COALESCE(@ID, 0) <= 0 AND EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE TrainingCategoryID = @TrainingCategoryID AND TermNo = @TrainingCode)
    BEGIN
        RAISERROR(N'期数编号已存在', 16, 1)
        RETURN -1004
    END
    BEGIN TRAN
    IF COALESCE(@ID, 0) > 0
        UPDATE Register_TrainingTerm
           SET TrainingCategoryID = @TrainingCategoryID, TrainingClassID = @TrainingClassID, TestPaperID = @TestPaperID, TermName = @TermName,
               TermShortName = @TermShortName, ExamID = @ExamID, TermNameFront = @TermNameFront, TermYear = @TermYear, TermBeginDate = @begin,
               TermEndDate = @end, TermCloseDate = @close, UpdateUserID = @UserID, UpdateDate = GETDATE()
         WHERE ID = @ID
    ELSE
    BEGIN
        INSERT INTO Register_TrainingTerm (TermNo, TrainingCategoryID, TrainingClassID, TestPaperID, TermName, TermShortName, ExamID, TermNameFront,
               TermYear, TermBeginDate, TermEndDate, TermCloseDate, IsShow, UserID, UpdateUserID, UpdateDate)
        VALUES (@TrainingCode, @TrainingCategoryID, @TrainingClassID, @TestPaperID, @TermName, @TermShortName, @ExamID, @TermNameFront,
               @TermYear, @begin, @end, @close, 1, @UserID, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    SET @keep = ','
    SET @rest = COALESCE(@ReportXml, '')
    SET @p = CHARINDEX('<item', @rest)
    WHILE @p > 0
    BEGIN
        SET @rest = SUBSTRING(@rest, @p + 5, LEN(@rest) + 1)
        SET @p = CHARINDEX('>', @rest)
        SET @item = ' ' + LEFT(@rest, CASE WHEN @p > 0 THEN @p ELSE LEN(@rest) END)
        EXEC Register_XmlAttr @item, 'ID', @rid OUTPUT
        EXEC Register_XmlAttr @item, 'ReportID', @reportID OUTPUT
        IF COALESCE(NULLIF(LTRIM(RTRIM(@rid)), ''), '0') <> '0'
        BEGIN
            SET @newid = CAST(@rid AS bigint)
            UPDATE Register_TrainingTermReport SET ReportID = CAST(NULLIF(@reportID, '') AS bigint) WHERE ID = @newid AND TermID = @ID
        END
        ELSE IF COALESCE(@reportID, '') <> ''
        BEGIN
            INSERT INTO Register_TrainingTermReport (TermID, TrainingReportKind, ReportID, ReportName)
            SELECT @ID, COALESCE(R.TrainingReportKind, 3), CAST(@reportID AS bigint), R.ReportName
              FROM (SELECT 1 AS X) Y
              LEFT JOIN Register_TrainingCategoryReport R ON R.TrainingCategoryID = @TrainingCategoryID AND R.ReportID = CAST(@reportID AS bigint)
            SET @newid = SCOPE_IDENTITY()
        END
        IF @newid IS NOT NULL SET @keep = @keep + CAST(@newid AS nvarchar(20)) + ','
        SET @newid = NULL
        SET @p = CHARINDEX('<item', @rest)
    END
    DELETE FROM Register_TrainingTermReport WHERE TermID = @ID AND CHARINDEX(',' + CAST(ID AS nvarchar(20)) + ',', @keep) = 0
    COMMIT TRAN
    RETURN 100
END
GO

CREATE PROCEDURE Register_TrainingTerm_Delete
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @ID)
    BEGIN
        RAISERROR(N'该期数已有学员，不能删除', 16, 1)
        RETURN -1
    END
    BEGIN TRAN
    DELETE FROM Register_TrainingTermReport WHERE TermID = @ID
    DELETE FROM Register_TrainingCourse WHERE TermID = @ID
    DELETE FROM Register_TrainingGroup WHERE TermID = @ID
    DELETE FROM Register_TrainingTerm WHERE ID = @ID
    COMMIT TRAN
    RETURN 100
END
GO

-- 载入期数学员：@IDs 为报名学员（Register_TrainingClassStudent）编号，已在本期的不重复载入
CREATE PROCEDURE Register_TrainingTermStudent_Load
    @IDs nvarchar(max),
    @TermID bigint,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @item nvarchar(max), @sid bigint, @mid bigint, @rid bigint, @status int, @no nvarchar(50), @tsid bigint, @count int
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @TermID)
    BEGIN
        RAISERROR(N'请选择期数', 16, 1)
        RETURN -201
    END
    SET @count = 0
    BEGIN TRAN
    SET @rest = COALESCE(@IDs, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, ',', @item OUTPUT
        SET @sid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@item)), ''), '0') AS bigint)
        SET @mid = NULL
        SELECT @mid = S.MemberID, @rid = C.MemberRegisterID, @status = R.Status
          FROM Register_TrainingClassStudent S
         INNER JOIN Register_MemberRegisterTrainingClass C ON C.ID = S.MemberRegisterTrainingClassID
         INNER JOIN Register_MemberRegister R ON R.ID = C.MemberRegisterID
         WHERE S.ID = @sid
        IF @mid IS NOT NULL AND NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @TermID AND MemberID = @mid)
        BEGIN
            EXEC Register_TrainingTerm_NextStudentNo @TermID, @no OUTPUT
            INSERT INTO Register_TrainingTermStudent (TermID, MemberID, TrainingClassStudentID, MemberRegisterID, StudentNo, Status, UserID)
            VALUES (@TermID, @mid, @sid, @rid, @no, @status, @UserID)
            SET @tsid = SCOPE_IDENTITY()
            EXEC Register_TrainingTermStudent_AddRecords @tsid
            SET @count = @count + 1
        END
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 复制期数学员到另一期数
CREATE PROCEDURE Register_TrainingTermStudent_Copy
    @ToTermID bigint,
    @IDs nvarchar(max),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @item nvarchar(max), @id bigint, @mid bigint, @from bigint, @no nvarchar(50), @tsid bigint
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @ToTermID)
    BEGIN
        RAISERROR(N'请选择目标期数', 16, 1)
        RETURN -201
    END
    BEGIN TRAN
    SET @rest = COALESCE(@IDs, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, ',', @item OUTPUT
        SET @id = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@item)), ''), '0') AS bigint)
        SET @mid = NULL
        SELECT @mid = MemberID, @from = TermID FROM Register_TrainingTermStudent WHERE ID = @id
        IF @mid IS NOT NULL AND NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @ToTermID AND MemberID = @mid)
        BEGIN
            EXEC Register_TrainingTerm_NextStudentNo @ToTermID, @no OUTPUT
            INSERT INTO Register_TrainingTermStudent (TermID, MemberID, TrainingClassStudentID, MemberRegisterID, StudentNo, Status, OrgTermID, UserID)
            SELECT @ToTermID, MemberID, TrainingClassStudentID, MemberRegisterID, @no, Status, @from, @UserID FROM Register_TrainingTermStudent WHERE ID = @id
            SET @tsid = SCOPE_IDENTITY()
            EXEC Register_TrainingTermStudent_AddRecords @tsid
        END
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 学员调动：一个学员（@StudentID）或转出期数内学号 @StuNoOut1..@StuNoOut2 的学员调入 @TermIn，学号自 @StuNoIn 起（空时按期数续编）
CREATE PROCEDURE Register_TrainingTermStudent_Move
    @StudentID bigint, @TermIn bigint, @TermOut bigint, @StuNoOut1 nvarchar(50) = '', @StuNoOut2 nvarchar(50) = '', @StuNoIn nvarchar(50) = '',
    @UserID bigint = 0, @MoveType nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @id bigint, @no nvarchar(50), @n int, @prefix nvarchar(50), @digits int
    IF COALESCE(@TermIn, 0) <= 0 OR NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @TermIn)
    BEGIN
        RAISERROR(N'请选择调入期数', 16, 1)
        RETURN -201
    END
    IF @TermIn = @TermOut
    BEGIN
        RAISERROR(N'调入期数不能与调出期数相同', 16, 1)
        RETURN -201
    END
    IF COALESCE(@StuNoIn, '') <> '' AND EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @TermIn AND StudentNo = @StuNoIn)
    BEGIN
        RAISERROR(N'调入学号已存在', 16, 1)
        RETURN -1004
    END
    CREATE TABLE #move (ID bigint, StudentNo nvarchar(50))
    IF COALESCE(@StudentID, 0) > 0
        INSERT INTO #move (ID, StudentNo) SELECT ID, StudentNo FROM Register_TrainingTermStudent WHERE ID = @StudentID
    ELSE
        INSERT INTO #move (ID, StudentNo) SELECT ID, StudentNo FROM Register_TrainingTermStudent
         WHERE TermID = @TermOut AND StudentNo >= COALESCE(NULLIF(@StuNoOut1, ''), StudentNo) AND StudentNo <= COALESCE(NULLIF(@StuNoOut2, ''), StudentNo)
    IF NOT EXISTS (SELECT 1 FROM #move)
    BEGIN
        RAISERROR(N'没有要调动的学员', 16, 1)
        RETURN -141
    END
    BEGIN TRAN
    WHILE EXISTS (SELECT 1 FROM #move)
    BEGIN
        SELECT TOP 1 @id = ID FROM #move ORDER BY StudentNo, ID
        IF COALESCE(@StuNoIn, '') <> '' AND NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @TermIn AND StudentNo = @StuNoIn)
            SET @no = @StuNoIn
        ELSE
            EXEC Register_TrainingTerm_NextStudentNo @TermIn, @no OUTPUT
        UPDATE Register_TrainingTermStudent SET OrgTermID = TermID, TermID = @TermIn, StudentNo = @no WHERE ID = @id
        DELETE FROM Register_TrainingExamScore WHERE TermStudentID = @id AND COALESCE(ScoreName, '') = ''
        EXEC Register_TrainingTermStudent_AddRecords @id
        DELETE FROM Register_TrainingGroupStudent WHERE TermStudentID = @id
        DELETE FROM #move WHERE ID = @id
        -- 下一个学号：数字结尾的学号加 1
        IF COALESCE(@StuNoIn, '') <> ''
        BEGIN
            SET @digits = 0
            WHILE @digits < LEN(@StuNoIn) AND CHARINDEX(SUBSTRING(@StuNoIn, LEN(@StuNoIn) - @digits, 1), '0123456789') > 0
                SET @digits = @digits + 1
            IF @digits > 0
            BEGIN
                SET @prefix = LEFT(@StuNoIn, LEN(@StuNoIn) - @digits)
                SET @n = CAST(RIGHT(@StuNoIn, @digits) AS int) + 1
                SET @StuNoIn = @prefix + RIGHT(REPLICATE('0', @digits) + CAST(@n AS varchar(20)), @digits)
            END
            ELSE
                SET @StuNoIn = ''
        END
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 删除期数学员（已分组的学员由外键 FK_Register_TrainingGroupStudent_TermStudentID 拒绝，页面据此提示）
CREATE PROCEDURE Register_TrainingTermStudent_Delete
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    -- 替身在过程内吞掉语句错误，外键冲突在此按 SQL Server 的提示报出
    IF EXISTS (SELECT 1 FROM Register_TrainingGroupStudent WHERE TermStudentID = @ID)
    BEGIN
        RAISERROR(N'DELETE 语句与 REFERENCE 约束"FK_Register_TrainingGroupStudent_TermStudentID"冲突。', 16, 1)
        RETURN -1
    END
    DELETE FROM Register_TrainingTermStudent WHERE ID = @ID
    DELETE FROM Register_TrainingExamScore WHERE TermStudentID = @ID
    DELETE FROM Register_TrainingCertificate WHERE TermStudentID = @ID
    DELETE FROM Register_TrainingStudentAttendance WHERE TermStudentID = @ID
    DELETE FROM Register_TrainingTermStudentMsg WHERE TermStudentID = @ID
    DELETE FROM Register_TrainingEval WHERE TermStudentID = @ID
    DELETE FROM Register_TrainingTermStudentAlter WHERE TermStudentID = @ID
    RETURN 100
END
GO

-- 期数学员短信：@Phones 不为空时发给这些号码，否则发给所选学员的手机
CREATE PROCEDURE Register_TrainingTermStudent_SendMsg
    @TermStudentIDs nvarchar(max),
    @Phones nvarchar(max) = '',
    @Msg nvarchar(max),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @list nvarchar(max), @rest nvarchar(max), @phone nvarchar(max)
    IF LTRIM(RTRIM(COALESCE(@Msg, ''))) = ''
    BEGIN
        RAISERROR(N'短信内容不能为空', 16, 1)
        RETURN -201
    END
    SET @list = ',' + COALESCE(@TermStudentIDs, '') + ','
    BEGIN TRAN
    IF LTRIM(RTRIM(COALESCE(@Phones, ''))) <> ''
    BEGIN
        SET @rest = REPLACE(@Phones, ';', ',')
        WHILE LEN(@rest) > 0
        BEGIN
            EXEC Register_NextItem @rest OUTPUT, ',', @phone OUTPUT
            SET @phone = LTRIM(RTRIM(@phone))
            IF LEN(@phone) > 5
            BEGIN
                INSERT INTO CRM_MessageSend (Destination, MessageContent, MessageType, ReadStatus) VALUES (@phone, @Msg, 1, 0)
                INSERT INTO Register_TrainingTermStudentMsg (TermStudentID, Mobile, MessageContent, UserID)
                SELECT TOP 1 S.ID, @phone, @Msg, @UserID FROM Register_TrainingTermStudent S INNER JOIN Register_Member M ON M.ID = S.MemberID
                 WHERE M.Mobile = @phone AND CHARINDEX(',' + CAST(S.ID AS nvarchar(20)) + ',', @list) > 0
            END
        END
    END
    ELSE
    BEGIN
        INSERT INTO CRM_MessageSend (Destination, MessageContent, MessageType, ReadStatus)
        SELECT DISTINCT M.Mobile, @Msg, 1, 0 FROM Register_TrainingTermStudent S INNER JOIN Register_Member M ON M.ID = S.MemberID
         WHERE CHARINDEX(',' + CAST(S.ID AS nvarchar(20)) + ',', @list) > 0 AND LEN(COALESCE(M.Mobile, '')) > 5
        INSERT INTO Register_TrainingTermStudentMsg (TermStudentID, Mobile, MessageContent, UserID)
        SELECT S.ID, M.Mobile, @Msg, @UserID FROM Register_TrainingTermStudent S INNER JOIN Register_Member M ON M.ID = S.MemberID
         WHERE CHARINDEX(',' + CAST(S.ID AS nvarchar(20)) + ',', @list) > 0 AND LEN(COALESCE(M.Mobile, '')) > 5
    END
    UPDATE Register_TrainingTermStudent
       SET MsgCount = (SELECT COUNT(1) FROM Register_TrainingTermStudentMsg G WHERE G.TermStudentID = Register_TrainingTermStudent.ID)
     WHERE CHARINDEX(',' + CAST(ID AS nvarchar(20)) + ',', @list) > 0
    COMMIT TRAN
    RETURN 100
END
GO

-- 转班：所选期数学员记为待转出
CREATE PROCEDURE Register_TrainingTermStudentAlter_Save
    @IDs nvarchar(max),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @list nvarchar(max)
    SET @list = ',' + COALESCE(@IDs, '') + ','
    INSERT INTO Register_TrainingTermStudentAlter (TermStudentID, MemberID, TrainingClassStudentID, OrgTermID, StudentNo, Status, UserID)
    SELECT S.ID, S.MemberID, S.TrainingClassStudentID, S.TermID, S.StudentNo, 0, @UserID FROM Register_TrainingTermStudent S
     WHERE CHARINDEX(',' + CAST(S.ID AS nvarchar(20)) + ',', @list) > 0
       AND NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudentAlter A WHERE A.TermStudentID = S.ID AND A.Status = 0)
    RETURN 100
END
GO

-- 转入：待转出的学员（转班记录编号）转入 @TermID
CREATE PROCEDURE Register_TrainingTermStudentAlter_MoveIn
    @TermID bigint,
    @IDs nvarchar(max),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @id bigint, @tsid bigint, @no nvarchar(50), @list nvarchar(max)
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @TermID)
    BEGIN
        RAISERROR(N'请选择转入期数', 16, 1)
        RETURN -201
    END
    SET @list = ',' + COALESCE(@IDs, '') + ','
    CREATE TABLE #alter (ID bigint, TermStudentID bigint)
    INSERT INTO #alter (ID, TermStudentID) SELECT ID, TermStudentID FROM Register_TrainingTermStudentAlter
     WHERE CHARINDEX(',' + CAST(ID AS nvarchar(20)) + ',', @list) > 0 AND Status = 0 AND OrgTermID <> @TermID
    BEGIN TRAN
    WHILE EXISTS (SELECT 1 FROM #alter)
    BEGIN
        SELECT TOP 1 @id = ID, @tsid = TermStudentID FROM #alter ORDER BY ID
        EXEC Register_TrainingTerm_NextStudentNo @TermID, @no OUTPUT
        UPDATE Register_TrainingTermStudent SET OrgTermID = TermID, TermID = @TermID, StudentNo = @no WHERE ID = @tsid
        DELETE FROM Register_TrainingExamScore WHERE TermStudentID = @tsid AND COALESCE(ScoreName, '') = ''
        DELETE FROM Register_TrainingGroupStudent WHERE TermStudentID = @tsid
        EXEC Register_TrainingTermStudent_AddRecords @tsid
        UPDATE Register_TrainingTermStudentAlter SET NewTermID = @TermID, Status = 1 WHERE ID = @id
        DELETE FROM #alter WHERE ID = @id
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 考试与评价汇总：@IsExam / @IsEval 为 1 已、0 未、空 全部
CREATE PROCEDURE Register_TrainingTermStudent_ExamEvalSum
    @TermID bigint,
    @IsExam nvarchar(10) = '',
    @IsEval nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM (
        SELECT S.ID, S.StudentNo, M.MemberName, T.TermName, S.MsgCount, S.IsEval, S.EvalDate,
               CASE WHEN EXISTS (SELECT 1 FROM Register_TrainingExamScore X WHERE X.TermStudentID = S.ID AND COALESCE(X.ScoreName, '') <> '') THEN 1 ELSE 0 END AS IsExam,
               (SELECT SUM(CASE WHEN ISNUMERIC(X.ScoreName) = 1 THEN CAST(X.ScoreName AS decimal(10, 2)) ELSE 0 END)
                  FROM Register_TrainingExamScore X WHERE X.TermStudentID = S.ID) AS TotalScore,
               (SELECT MIN(X.UpdateDate) FROM Register_TrainingExamScore X WHERE X.TermStudentID = S.ID) AS ExamBeginDate,
               (SELECT MAX(X.UpdateDate) FROM Register_TrainingExamScore X WHERE X.TermStudentID = S.ID) AS ExamEndDate
          FROM Register_TrainingTermStudent S
          LEFT JOIN Register_Member M ON M.ID = S.MemberID
          LEFT JOIN Register_TrainingTerm T ON T.ID = S.TermID
         WHERE S.TermID = @TermID) Q
     WHERE (COALESCE(@IsExam, '') = '' OR CAST(Q.IsExam AS nvarchar(10)) = @IsExam)
       AND (COALESCE(@IsEval, '') = '' OR CAST(COALESCE(Q.IsEval, 0) AS nvarchar(10)) = @IsEval)
     ORDER BY Q.StudentNo
END
GO

-- 成绩录入：@Xml 为 <item ID="成绩ID" ScoreName="成绩"> 各项；@ExamKind 1 考试（分数）、2 考核（合格/不合格）
CREATE PROCEDURE Register_TrainingExamScore_Save
    @Xml nvarchar(max),
    @ExamKind int,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @item nvarchar(max), @p int, @id nvarchar(4000), @score nvarchar(4000)
    SET @rest = COALESCE(@Xml, '')
    BEGIN TRAN
    SET @p = CHARINDEX('<item', @rest)
    WHILE @p > 0
    BEGIN
        SET @rest = SUBSTRING(@rest, @p + 5, LEN(@rest) + 1)
        SET @p = CHARINDEX('>', @rest)
        SET @item = ' ' + LEFT(@rest, CASE WHEN @p > 0 THEN @p ELSE LEN(@rest) END)
        EXEC Register_XmlAttr @item, 'ID', @id OUTPUT
        EXEC Register_XmlAttr @item, 'ScoreName', @score OUTPUT
        IF @ExamKind = 1 AND LTRIM(RTRIM(@score)) <> '' AND ISNUMERIC(@score) = 0
        BEGIN
            ROLLBACK TRAN
            RAISERROR(N'考试成绩须为数字', 16, 1)
            RETURN -201
        END
        IF COALESCE(NULLIF(LTRIM(RTRIM(@id)), ''), '0') <> '0'
            UPDATE Register_TrainingExamScore SET ScoreName = LTRIM(RTRIM(@score)), UserID = @UserID, UpdateDate = GETDATE()
             WHERE ID = CAST(@id AS bigint)
        SET @p = CHARINDEX('<item', @rest)
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 生成证书编号：所选证书（@IDs）自 @StartCerID 起编号（空时接班别最大编号，前缀与长度按班别设置）
CREATE PROCEDURE Register_TrainingCertificate_Number
    @CateID bigint,
    @StartCerID nvarchar(100),
    @CertificateID nvarchar(100) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @prefix nvarchar(50), @len int, @max nvarchar(100), @digits int, @n bigint
    SELECT @prefix = COALESCE(CertificatePrefix, ''), @len = COALESCE(Certificatelength, 0) FROM Register_TrainingCategory WHERE ID = @CateID
    SET @prefix = COALESCE(@prefix, '')
    IF COALESCE(@len, 0) <= 0 SET @len = 6
    IF COALESCE(@StartCerID, '') <> ''
    BEGIN
        SET @CertificateID = @StartCerID
        RETURN 0
    END
    SELECT TOP 1 @max = C.CertificateID FROM Register_TrainingCertificate C
     INNER JOIN Register_TrainingTermStudent S ON S.ID = C.TermStudentID INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
     WHERE T.TrainingCategoryID = @CateID AND COALESCE(C.CertificateID, '') <> '' ORDER BY LEN(C.CertificateID) DESC, C.CertificateID DESC
    IF COALESCE(@max, '') = ''
        SET @CertificateID = @prefix + RIGHT(REPLICATE('0', @len) + '1', @len)
    ELSE
    BEGIN
        SET @digits = 0
        WHILE @digits < LEN(@max) AND CHARINDEX(SUBSTRING(@max, LEN(@max) - @digits, 1), '0123456789') > 0
            SET @digits = @digits + 1
        SET @n = CASE WHEN @digits > 0 THEN CAST(RIGHT(@max, @digits) AS bigint) ELSE 0 END + 1
        SET @CertificateID = LEFT(@max, LEN(@max) - @digits) + RIGHT(REPLICATE('0', @digits) + CAST(@n AS varchar(20)), CASE WHEN @digits > 0 THEN @digits ELSE @len END)
    END
END
GO

CREATE PROCEDURE Register_TrainingCertificate_NextNo
    @No nvarchar(100) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @digits int, @n bigint
    SET @digits = 0
    WHILE @digits < LEN(@No) AND CHARINDEX(SUBSTRING(@No, LEN(@No) - @digits, 1), '0123456789') > 0
        SET @digits = @digits + 1
    IF @digits = 0
        SET @No = @No + '1'
    ELSE
    BEGIN
        SET @n = CAST(RIGHT(@No, @digits) AS bigint) + 1
        SET @No = LEFT(@No, LEN(@No) - @digits) + RIGHT(REPLICATE('0', @digits) + CAST(@n AS varchar(20)), @digits)
    END
END
GO

CREATE PROCEDURE Register_TrainingCertificate_Create
    @IDs nvarchar(max),
    @StartCerID nvarchar(100) = '',
    @CertificateDate nvarchar(50) = NULL,
    @CateID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @list nvarchar(max), @no nvarchar(100), @id bigint, @date datetime
    SET @list = ',' + COALESCE(@IDs, '') + ','
    SET @date = CASE WHEN COALESCE(@CertificateDate, '') = '' THEN NULL ELSE CAST(@CertificateDate AS datetime) END
    IF @StartCerID <> '' AND EXISTS (SELECT 1 FROM Register_TrainingCertificate WHERE CertificateID = @StartCerID)
    BEGIN
        RAISERROR(N'证书编号已存在', 16, 1)
        RETURN -1004
    END
    EXEC Register_TrainingCertificate_Number @CateID, @StartCerID, @no OUTPUT
    CREATE TABLE #cer (ID bigint, StudentNo nvarchar(50))
    INSERT INTO #cer (ID, StudentNo) SELECT C.ID, S.StudentNo FROM Register_TrainingCertificate C
     INNER JOIN Register_TrainingTermStudent S ON S.ID = C.TermStudentID
     WHERE CHARINDEX(',' + CAST(C.ID AS nvarchar(20)) + ',', @list) > 0 AND COALESCE(C.IsLocked, 0) = 0
    BEGIN TRAN
    WHILE EXISTS (SELECT 1 FROM #cer)
    BEGIN
        SELECT TOP 1 @id = ID FROM #cer ORDER BY StudentNo, ID
        WHILE EXISTS (SELECT 1 FROM Register_TrainingCertificate WHERE CertificateID = @no AND ID <> @id)
            EXEC Register_TrainingCertificate_NextNo @no OUTPUT
        UPDATE Register_TrainingCertificate SET CertificateID = @no, CertificateDate = COALESCE(@date, CertificateDate), IsLocked = 1 WHERE ID = @id
        EXEC Register_TrainingCertificate_NextNo @no OUTPUT
        DELETE FROM #cer WHERE ID = @id
    END
    COMMIT TRAN
    RETURN 1
END
GO

-- 按学号段生成一期的证书编号
CREATE PROCEDURE Register_TrainingCertificate_CreateAll
    @TermID bigint,
    @StudentNoBegin nvarchar(50) = '',
    @StudentNoEnd nvarchar(50) = '',
    @StartCerID nvarchar(100) = '',
    @CertificateDate nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ids nvarchar(max), @cate bigint, @rc int
    SELECT @cate = TrainingCategoryID FROM Register_TrainingTerm WHERE ID = @TermID
    SET @ids = (SELECT CAST(C.ID AS nvarchar(20)) + ',' FROM Register_TrainingCertificate C
     INNER JOIN Register_TrainingTermStudent S ON S.ID = C.TermStudentID
     WHERE S.TermID = @TermID AND S.StudentNo >= COALESCE(NULLIF(@StudentNoBegin, ''), S.StudentNo) AND S.StudentNo <= COALESCE(NULLIF(@StudentNoEnd, ''), S.StudentNo)
     FOR XML PATH(''))
    IF COALESCE(@ids, '') = ''
    BEGIN
        RAISERROR(N'没有符合条件的学员', 16, 1)
        RETURN -141
    END
    EXEC @rc = Register_TrainingCertificate_Create @ids, @StartCerID, @CertificateDate, @cate
    RETURN @rc
END
GO

-- 解锁证书（可重新编号）
CREATE PROCEDURE Register_TrainingCertificate_UnLock
    @ID bigint,
    @TermID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    UPDATE C SET IsLocked = 0 FROM Register_TrainingCertificate C INNER JOIN Register_TrainingTermStudent S ON S.ID = C.TermStudentID
     WHERE C.ID = @ID AND (COALESCE(@TermID, 0) = 0 OR S.TermID = @TermID)
    RETURN 1
END
GO

-- 按学号段改发证日期（空时取期数结束日期）
CREATE PROCEDURE Register_TrainingCertificate_UpdateDate
    @TermID bigint,
    @StudentNoBegin nvarchar(50) = '',
    @StudentNoEnd nvarchar(50) = '',
    @CertificateDate nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    UPDATE C SET CertificateDate = CASE WHEN COALESCE(@CertificateDate, '') = '' THEN T.TermEndDate ELSE CAST(@CertificateDate AS datetime) END
      FROM Register_TrainingCertificate C
     INNER JOIN Register_TrainingTermStudent S ON S.ID = C.TermStudentID
     INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
     WHERE S.TermID = @TermID AND S.StudentNo >= COALESCE(NULLIF(@StudentNoBegin, ''), S.StudentNo) AND S.StudentNo <= COALESCE(NULLIF(@StudentNoEnd, ''), S.StudentNo)
    RETURN 100
END
GO

-- 分组保存：@SaveStr 行以 | 分隔，每行 分组ID,分组名称,排序（分组ID 为 0 时新增）
CREATE PROCEDURE Register_TrainingGroup_Save
    @TermID bigint,
    @SaveStr nvarchar(max),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @f nvarchar(max), @gid bigint, @name nvarchar(200), @order int
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @TermID)
    BEGIN
        RAISERROR(N'请选择期数', 16, 1)
        RETURN -201
    END
    BEGIN TRAN
    SET @rest = COALESCE(@SaveStr, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, '|', @row OUTPUT
        IF LTRIM(RTRIM(@row)) <> ''
        BEGIN
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @gid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS bigint)
            EXEC Register_NextItem @row OUTPUT, ',', @name OUTPUT
            SET @name = LTRIM(RTRIM(@name))
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @order = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS int)
            IF @name = ''
            BEGIN
                ROLLBACK TRAN
                RAISERROR(N'分组名称不能为空', 16, 1)
                RETURN -201
            END
            IF EXISTS (SELECT 1 FROM Register_TrainingGroup WHERE TermID = @TermID AND GroupName = @name AND ID <> @gid)
            BEGIN
                ROLLBACK TRAN
                RAISERROR(N'分组名称已存在', 16, 1)
                RETURN -1004
            END
            IF @gid > 0
                UPDATE Register_TrainingGroup SET GroupName = @name, OrderID = @order WHERE ID = @gid AND TermID = @TermID
            ELSE
                INSERT INTO Register_TrainingGroup (TermID, GroupName, OrderID, UserID) VALUES (@TermID, @name, @order, @UserID)
        END
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 教学评价的题目结果：@SaveStr 行以 | 分隔，每行 题目ID,结果
CREATE PROCEDURE Register_TeachingEvaluation_SaveQuestion
    @TeachingEvaluationID bigint,
    @SaveStr nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @f nvarchar(max), @qid bigint
    BEGIN TRAN
    DELETE FROM Register_TeachingEvalQuestionResult WHERE TeachingEvaluationID = @TeachingEvaluationID
    SET @rest = COALESCE(@SaveStr, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, '|', @row OUTPUT
        IF LTRIM(RTRIM(@row)) <> ''
        BEGIN
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @qid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS bigint)
            IF @qid > 0
                INSERT INTO Register_TeachingEvalQuestionResult (TeachingEvaluationID, QuestionID, Result) VALUES (@TeachingEvaluationID, @qid, @row)
        END
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 期数考勤统计：每学员的正常、迟到、缺勤次数（@Condition 别名同 Register_TrainingStudentAttendance_GetByQuery）
CREATE PROCEDURE Register_TrainingStudentAttendance_Stat
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'Select B.StudentNo, D.MemberName, C.TermName, Count(1) As SignCount,
        Sum(Case When A.SignInStatus = 1 Then 1 Else 0 End) As NormalCount, Sum(Case When A.SignInStatus = 2 Then 1 Else 0 End) As LateCount,
        Sum(Case When A.SignInStatus = 3 Then 1 Else 0 End) As AbsentCount
        From Register_TrainingStudentAttendance A
        Inner Join Register_TrainingTermStudent B On B.ID = A.TermStudentID
        Left Join Register_TrainingTerm C On C.ID = B.TermID
        Left Join Register_Member D On D.ID = B.MemberID
        Left Join Register_TrainingCategory E On E.ID = C.TrainingCategoryID
        Where 1=1 ' + COALESCE(@Condition, '') + N' Group By B.StudentNo, D.MemberName, C.TermName Order By B.StudentNo'
    EXEC(@sql)
END
GO
