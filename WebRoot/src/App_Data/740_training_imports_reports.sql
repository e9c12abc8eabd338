-- 培训报名：上传样表的导入（每次导入样表一行，错误写入 Wygl_Charge_CalcError）与报表的存储过程、视图。

CREATE PROCEDURE Register_Import_Error
    @UserID bigint,
    @TypeID nvarchar(50),
    @Content nvarchar(2000)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content) VALUES (@UserID, @TypeID, @Content)
END
GO

-- 报名导入（类型 9999）：按登录名/身份证号码找会员（没有时新建），按培训班名称找培训班，建报名单、报名班级与学员
CREATE PROCEDURE Register_MemberRegister_Import
    @ImportID bigint,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @account nvarchar(100), @pwd nvarchar(200), @no nvarchar(50), @regNo nvarchar(100), @name nvarchar(100), @card nvarchar(50),
            @sex nvarchar(10), @company nvarchar(200), @mobile nvarchar(50), @phone nvarchar(50), @email nvarchar(200), @address nvarchar(500),
            @className nvarchar(500), @fee nvarchar(50), @hotel nvarchar(50), @meal nvarchar(50), @book nvarchar(50), @billHead nvarchar(200),
            @memberID bigint, @classID bigint, @resourceID bigint, @rid bigint, @cid bigint, @title nvarchar(2000)
    SELECT @account = [登录名], @pwd = [登录密码], @no = [学号], @regNo = [报名编号], @name = [姓名], @card = [身份证号码], @sex = [性别],
           @company = COALESCE(NULLIF([企业全称], ''), [单位]), @mobile = [手机], @phone = [电话], @email = [E-MAIL], @address = [联系地址],
           @className = [培训班名称], @fee = [培训费], @hotel = [住宿费], @meal = [餐费], @book = [教材费], @billHead = [发票抬头]
      FROM [学员数据样表] WHERE ID = @ImportID
    IF @name IS NULL
    BEGIN
        EXEC Register_Import_Error @UserID, '9999', N'导入数据不存在'
        RETURN -141
    END
    SET @title = N'第' + CAST(@ImportID AS nvarchar(20)) + N'行（' + @name + N'）：'
    SELECT TOP 1 @classID = ID, @resourceID = ResourceID FROM Register_TrainingClass WHERE TrainingClassName = LTRIM(RTRIM(@className)) ORDER BY ID DESC
    IF @classID IS NULL
    BEGIN
        SET @title = @title + N'培训班不存在'
        EXEC Register_Import_Error @UserID, '9999', @title
        RETURN -1
    END
    IF COALESCE(@regNo, '') <> '' AND EXISTS (SELECT 1 FROM Register_MemberRegister WHERE RegisterID = @regNo)
    BEGIN
        SET @title = @title + N'报名编号' + @regNo + N'已存在'
        EXEC Register_Import_Error @UserID, '9999', @title
        RETURN -1004
    END
    BEGIN TRAN
    SELECT TOP 1 @memberID = ID FROM Register_Member
     WHERE (COALESCE(@account, '') <> '' AND RegisterID = @account) OR (COALESCE(@card, '') <> '' AND CardID = @card) ORDER BY ID
    IF @memberID IS NULL
    BEGIN
        INSERT INTO Register_Member (RegisterID, Password, MemberName, MemberType, CardID, Sex, WorkCompany, Mobile, Phone, Email, Address)
        VALUES (COALESCE(NULLIF(@account, ''), @card), @pwd, @name, 2, @card, @sex, @company, @mobile, @phone, @email, @address)
        SET @memberID = SCOPE_IDENTITY()
    END
    INSERT INTO Register_MemberRegister (ResourceID, MemberID, RegisterID, Content, Status, BillHead, RemarkForAdmin)
    VALUES (@resourceID, @memberID, NULLIF(@regNo, ''), @className, 1, @billHead, N'导入')
    SET @rid = SCOPE_IDENTITY()
    IF COALESCE(@regNo, '') = ''
        UPDATE Register_MemberRegister SET RegisterID = 'BM' + RIGHT('000000' + CAST(@rid AS varchar(20)), 6) WHERE ID = @rid
    INSERT INTO Register_MemberRegisterTrainingClass (MemberRegisterID, TrainingClassID, Amount, RegisterFee, HotelFee, LunchFee)
    VALUES (@rid, @classID, 1, CASE WHEN ISNUMERIC(@fee) = 1 THEN CAST(@fee AS money) ELSE 0 END,
            CASE WHEN ISNUMERIC(@hotel) = 1 THEN CAST(@hotel AS money) ELSE 0 END, CASE WHEN ISNUMERIC(@meal) = 1 THEN CAST(@meal AS money) ELSE 0 END)
    SET @cid = SCOPE_IDENTITY()
    INSERT INTO Register_TrainingClassStudent (MemberRegisterTrainingClassID, MemberID, StudentNo) VALUES (@cid, @memberID, NULLIF(@no, ''))
    EXEC Register_MemberRegister_SumBalance @rid
    DELETE FROM [学员数据样表] WHERE ID = @ImportID
    COMMIT TRAN
    RETURN 100
END
GO

-- 考试成绩导入（类型 10604001）：按身份证号码（或学员名称）找会员，按培训班名称找培训班
CREATE PROCEDURE Register_MemberExamScore_Import
    @ImportID bigint,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @name nvarchar(100), @card nvarchar(50), @className nvarchar(500), @exam nvarchar(200), @score nvarchar(50), @date nvarchar(50),
            @remark nvarchar(500), @memberID bigint, @classID bigint, @title nvarchar(2000)
    SELECT @name = [学员名称], @card = [身份证号码], @className = [培训班名称], @exam = [考试名称], @score = [考试得分], @date = [考试日期], @remark = [备注]
      FROM [学员考试成绩样表] WHERE ID = @ImportID
    IF @name IS NULL
    BEGIN
        EXEC Register_Import_Error @UserID, '10604001', N'导入数据不存在'
        RETURN -141
    END
    SET @title = @name + N'：'
    SELECT TOP 1 @memberID = ID FROM Register_Member
     WHERE (COALESCE(@card, '') <> '' AND CardID = @card) OR (COALESCE(@card, '') = '' AND MemberName = @name) ORDER BY ID
    SELECT TOP 1 @classID = ID FROM Register_TrainingClass WHERE TrainingClassName = LTRIM(RTRIM(@className)) ORDER BY ID DESC
    IF @memberID IS NULL OR @classID IS NULL
    BEGIN
        SET @title = @title + CASE WHEN @memberID IS NULL THEN N'学员不存在' ELSE N'培训班不存在' END
        EXEC Register_Import_Error @UserID, '10604001', @title
        RETURN -1
    END
    IF ISNUMERIC(@score) = 0
    BEGIN
        SET @title = @title + N'考试得分须为数字'
        EXEC Register_Import_Error @UserID, '10604001', @title
        RETURN -201
    END
    INSERT INTO Register_MemberExamScore (TrainingClassID, MemberID, ExamName, ExamScore, ExamDate, UserID, Remark)
    VALUES (@classID, @memberID, @exam, CAST(@score AS decimal(10, 2)), CASE WHEN ISDATE(@date) = 1 THEN CAST(@date AS datetime) ELSE NULL END, @UserID, @remark)
    DELETE FROM [学员考试成绩样表] WHERE ID = @ImportID
    RETURN 100
END
GO

-- 考勤导入（类型 10602601）：按培训班与准考证学号找准考证；签到晚于教室签到时间为迟到
CREATE PROCEDURE Register_StudentAttendance_Import
    @ImportID bigint,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @no nvarchar(50), @name nvarchar(100), @className nvarchar(500), @roomName nvarchar(200), @time nvarchar(50), @classNo nvarchar(50),
            @permitID bigint, @signIn datetime, @part int, @normal nvarchar(20), @title nvarchar(2000)
    SELECT @no = [学号], @name = [学员姓名], @className = [培训班名称], @roomName = [班级名称], @time = [签到时间], @classNo = [班级编号]
      FROM [学员考勤样表] WHERE ID = @ImportID
    IF @no IS NULL
    BEGIN
        EXEC Register_Import_Error @UserID, '10602601', N'导入数据不存在'
        RETURN -141
    END
    SET @title = COALESCE(@name, '') + N'（' + @no + N'）：'
    SELECT TOP 1 @permitID = P.ID FROM Register_MemberClassPermit P
      LEFT JOIN Register_TrainingClass C ON C.ID = P.TrainingClassID
     WHERE CAST(P.StudentID AS nvarchar(50)) = @no
       AND (C.TrainingClassName = @className OR CAST(P.TrainingClassID AS nvarchar(50)) = COALESCE(@classNo, ''))
     ORDER BY P.ID DESC
    IF @permitID IS NULL OR ISDATE(@time) = 0
    BEGIN
        SET @title = @title + CASE WHEN @permitID IS NULL THEN N'准考证不存在' ELSE N'签到时间不正确' END
        EXEC Register_Import_Error @UserID, '10602601', @title
        RETURN -1
    END
    SET @signIn = CAST(@time AS datetime)
    SET @part = CASE WHEN DATEPART(hh, @signIn) < 12 THEN 1 WHEN DATEPART(hh, @signIn) < 18 THEN 2 ELSE 3 END
    SELECT @normal = CASE @part WHEN 1 THEN R.AMSignInTime WHEN 2 THEN R.PMSignInTime ELSE R.NightSignInTime END
      FROM Register_MemberClassPermit P LEFT JOIN Register_TrainingClassRoom R ON R.ID = P.TrainingClassRoomID WHERE P.ID = @permitID
    INSERT INTO Register_StudentAttendance (MemberClassPermitID, SignDate, SignInTime, SignInStatus, StudyDatePart)
    VALUES (@permitID, CAST(CONVERT(varchar(10), @signIn, 120) AS datetime), @signIn,
            CASE WHEN COALESCE(@normal, '') <> '' AND CONVERT(varchar(5), @signIn, 108) > @normal THEN 2 ELSE 1 END, @part)
    DELETE FROM [学员考勤样表] WHERE ID = @ImportID
    RETURN 100
END
GO

-- 期数考勤导入：按期数学员编号（或期数编号与学号）找期数学员；签到晚于班别签到时间为迟到
CREATE PROCEDURE Register_TrainingStudentAttendance_Import
    @ImportID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @tsNo nvarchar(50), @no nvarchar(50), @termNo nvarchar(50), @time nvarchar(50), @tsid bigint, @signIn datetime, @part int, @normal nvarchar(20)
    SELECT @tsNo = [期数学员编号], @no = [学号], @termNo = [期数编号], @time = [签到时间] FROM [学员考勤样表] WHERE ID = @ImportID
    IF @time IS NULL
    BEGIN
        RAISERROR(N'导入数据不存在', 16, 1)
        RETURN -141
    END
    IF ISNUMERIC(@tsNo) = 1
        SELECT @tsid = ID FROM Register_TrainingTermStudent WHERE ID = CAST(@tsNo AS bigint)
    IF @tsid IS NULL
        SELECT TOP 1 @tsid = S.ID FROM Register_TrainingTermStudent S INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
         WHERE S.StudentNo = @no AND (COALESCE(@termNo, '') = '' OR T.TermNo = @termNo OR CAST(T.ID AS nvarchar(50)) = @termNo)
    IF @tsid IS NULL OR ISDATE(@time) = 0
    BEGIN
        IF @tsid IS NULL
            RAISERROR(N'期数学员不存在', 16, 1)
        ELSE
            RAISERROR(N'签到时间不正确', 16, 1)
        RETURN -1
    END
    SET @signIn = CAST(@time AS datetime)
    SET @part = CASE WHEN DATEPART(hh, @signIn) < 12 THEN 1 WHEN DATEPART(hh, @signIn) < 18 THEN 2 ELSE 3 END
    SELECT @normal = CASE @part WHEN 1 THEN C.AMSignInTime WHEN 2 THEN C.PMSignInTime ELSE C.NightSignInTime END
      FROM Register_TrainingTermStudent S INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
      LEFT JOIN Register_TrainingCategory C ON C.ID = T.TrainingCategoryID WHERE S.ID = @tsid
    INSERT INTO Register_TrainingStudentAttendance (TermStudentID, SignDate, SignInTime, StudyDatePart, SignInStatus)
    VALUES (@tsid, CAST(CONVERT(varchar(10), @signIn, 120) AS datetime), @signIn, @part,
            CASE WHEN COALESCE(@normal, '') <> '' AND CONVERT(varchar(5), @signIn, 108) > @normal THEN 2 ELSE 1 END)
    DELETE FROM [学员考勤样表] WHERE ID = @ImportID
    RETURN 100
END
GO

-- 报名情况统计：按报名单、学员列出（@Sort 为排序表达式，b 会员、e 报名单）
CREATE PROCEDURE Register_Member_GetRegisterMember
    @Content nvarchar(200) = '', @EntAddress nvarchar(200) = '', @BeginDate varchar(20) = '', @EndDate varchar(20) = '', @TrainingClassIDs varchar(4000) = '',
    @Status varchar(50) = '', @MemberType varchar(50) = '', @IsHotel varchar(50) = '', @Sort varchar(200) = '', @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'Select e.ID As MemberRegisterID, e.RegisterID, e.Content, e.RegisterDate, e.Status, e.ShouldBalance, e.ActuralBalance, e.BillHead,
        b.MemberName, b.WorkCompany, b.Mobile, b.Phone, b.CardID, b.Sex, b.EntAddress, f.TrainingClassName, c.RegisterFee, c.HotelFee, c.HotelMealsFee,
        c.LunchFee, c.ShouldBalance As ClassShouldBalance, c.ActuralBalance As ClassActuralBalance, s.Is_Hotel, s.Is_Meal, s.StudentNo
        From Register_MemberRegister e
        Inner Join Register_MemberRegisterTrainingClass c On c.MemberRegisterID = e.ID
        Inner Join Register_TrainingClassStudent s On s.MemberRegisterTrainingClassID = c.ID
        Left Join Register_Member b On b.ID = s.MemberID
        Left Join Register_Member x On x.ID = e.MemberID
        Left Join Register_TrainingClass f On f.ID = c.TrainingClassID
        Left Join Register_ReportPrint m On m.ResourceID = e.ResourceID
        Where 1=1'
    IF COALESCE(@Content, '') <> '' SET @sql = @sql + N' And e.Content Like ''%' + REPLACE(@Content, '''', '''''') + N'%'''
    IF COALESCE(@EntAddress, '') <> '' SET @sql = @sql + N' And b.EntAddress Like ''%' + REPLACE(@EntAddress, '''', '''''') + N'%'''
    IF ISDATE(@BeginDate) = 1 SET @sql = @sql + N' And e.RegisterDate >= ''' + @BeginDate + N''''
    IF ISDATE(@EndDate) = 1 SET @sql = @sql + N' And e.RegisterDate <= ''' + @EndDate + N' 23:59:59'''
    IF COALESCE(@TrainingClassIDs, '') <> '' SET @sql = @sql + N' And CharIndex('','' + Cast(f.ID As varchar(20)) + '','', '',' + REPLACE(@TrainingClassIDs, '''', '') + N','') > 0'
    IF COALESCE(@Status, '') <> '' SET @sql = @sql + N' And CharIndex('','' + Cast(e.Status As varchar(20)) + '','', '',' + REPLACE(@Status, '''', '') + N','') > 0'
    IF COALESCE(@MemberType, '') <> '' SET @sql = @sql + N' And CharIndex('','' + Cast(x.MemberType As varchar(20)) + '','', '',' + REPLACE(@MemberType, '''', '') + N','') > 0'
    IF COALESCE(@IsHotel, '') <> '' SET @sql = @sql + N' And CharIndex('','' + Cast(IsNull(s.Is_Hotel, 0) As varchar(20)) + '','', '',' + REPLACE(@IsHotel, '''', '') + N','') > 0'
    IF ISNUMERIC(COALESCE(@Condition, '')) = 1 SET @sql = @sql + N' And m.ViewDept = ' + @Condition
    SET @sql = @sql + N' Order By ' + CASE WHEN COALESCE(@Sort, '') = '' THEN N'e.RegisterID' ELSE @Sort END
    EXEC(@sql)
END
GO

-- 市场分析（班别/期数）：资质、单位数、职务、获知途径、单位区域、付费方式、期数概况、人数、省份、评价
CREATE PROCEDURE Register_Training_MarketAnalysis
    @CategoryID nvarchar(50) = '',
    @TermID nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @cate bigint, @term bigint
    SET @cate = CASE WHEN ISNUMERIC(@CategoryID) = 1 THEN CAST(@CategoryID AS bigint) ELSE 0 END
    SET @term = CASE WHEN ISNUMERIC(@TermID) = 1 THEN CAST(@TermID AS bigint) ELSE 0 END
    CREATE TABLE #stu (TermStudentID bigint, MemberID bigint)
    INSERT INTO #stu (TermStudentID, MemberID)
    SELECT S.ID, S.MemberID FROM Register_TrainingTermStudent S INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
     WHERE (@term = 0 OR T.ID = @term) AND (@cate = 0 OR T.TrainingCategoryID = @cate)
    SELECT M.QualificationLevel, COUNT(1) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID GROUP BY M.QualificationLevel
    SELECT COUNT(DISTINCT M.WorkCompany) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID
    SELECT M.JobTitle, COUNT(1) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID GROUP BY M.JobTitle
    SELECT M.KnowPath, COUNT(1) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID GROUP BY M.KnowPath
    SELECT M.CompanyRegion, COUNT(1) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID GROUP BY M.CompanyRegion
    SELECT M.PaymentType, COUNT(1) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID GROUP BY M.PaymentType
    SELECT C.TrainingName, T.TermShortName, TC.StudyPlace, T.TermBeginDate AS TrainingBeginDate,
           COALESCE((SELECT TOP 1 R.TeacherName FROM Register_TrainingCourse R WHERE R.TermID = T.ID ORDER BY R.CourseDate), '') AS TeacherNames,
           COALESCE((SELECT TOP 1 TT.MobilePhone FROM Register_TrainingCourse R INNER JOIN Register_TrainingTeacher TT ON TT.ID = R.TeacherID
                    WHERE R.TermID = T.ID ORDER BY R.CourseDate), '') AS TeacherLinks,
           '' AS GoodCourse, '' AS BadCourse,
           (SELECT COUNT(1) FROM Register_TrainingTermStudent S WHERE S.TermID = T.ID AND COALESCE(S.IsEval, 0) = 1) AS EvalCount
      FROM Register_TrainingTerm T
      LEFT JOIN Register_TrainingCategory C ON C.ID = T.TrainingCategoryID
      LEFT JOIN Register_TrainingClass TC ON TC.ID = T.TrainingClassID
     WHERE (@term = 0 OR T.ID = @term) AND (@cate = 0 OR T.TrainingCategoryID = @cate)
    SELECT COUNT(1) AS num FROM #stu
    SELECT M.Province AS address1, COUNT(1) AS num FROM #stu S INNER JOIN Register_Member M ON M.ID = S.MemberID
     WHERE COALESCE(M.Province, '') <> '' GROUP BY M.Province
    SELECT CAST(ROW_NUMBER() OVER (ORDER BY E.ID) AS int) AS GroupIndex, E.EvalRemark AS QA
      FROM Register_TrainingEval E INNER JOIN #stu S ON S.TermStudentID = E.TermStudentID
     WHERE COALESCE(E.EvalRemark, '') <> ''
END
GO

-- 证书打印：@BB 班别、@QS 期数、@XHC..@XHZ 学号段
CREATE PROCEDURE sp_Certificate_Print
    @BB nvarchar(50) = '', @QS nvarchar(50) = '', @XHC nvarchar(50) = '', @XHZ nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT S.StudentNo AS [学号], M.MemberName AS [姓名], M.Sex AS [性别], M.CardID AS [身份证号码], M.WorkCompany AS [单位],
           C.CertificateID AS [证书编号], C.CertificateDate AS [发证日期], K.CertificateName AS [证书名称], K.TrainingFullName AS [班别全称],
           T.TermName AS [期数名称], T.TermBeginDate AS [开始日期], T.TermEndDate AS [结束日期]
      FROM Register_TrainingTermStudent S
     INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
      LEFT JOIN Register_TrainingCategory K ON K.ID = T.TrainingCategoryID
      LEFT JOIN Register_Member M ON M.ID = S.MemberID
      LEFT JOIN Register_TrainingCertificate C ON C.TermStudentID = S.ID
     WHERE CAST(T.ID AS nvarchar(50)) = @QS AND (COALESCE(@BB, '') = '' OR CAST(T.TrainingCategoryID AS nvarchar(50)) = @BB)
       AND (COALESCE(@XHC, '') = '' OR S.StudentNo >= @XHC) AND (COALESCE(@XHZ, '') = '' OR S.StudentNo <= @XHZ)
     ORDER BY S.StudentNo
END
GO

CREATE PROCEDURE sp_Certificate_Results_Print
    @BB nvarchar(50) = '', @QS nvarchar(50) = '', @XHC nvarchar(50) = '', @XHZ nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT S.StudentNo, E.ExamCode, E.ExamName, E.ExamKind, E.StudyHours, X.ScoreName
      FROM Register_TrainingTermStudent S
     INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
     INNER JOIN Register_TrainingExamScore X ON X.TermStudentID = S.ID
     INNER JOIN Register_TrainingCategoryExam E ON E.ID = X.ExamID
     WHERE CAST(T.ID AS nvarchar(50)) = @QS AND (COALESCE(@BB, '') = '' OR CAST(T.TrainingCategoryID AS nvarchar(50)) = @BB)
       AND (COALESCE(@XHC, '') = '' OR S.StudentNo >= @XHC) AND (COALESCE(@XHZ, '') = '' OR S.StudentNo <= @XHZ)
     ORDER BY S.StudentNo, E.ExamCode
END
GO

-- 学员自定义查询的视图（RegisterMemberQuery 选列与条件）
-- (the stand-in takes a SELECT as the start of a new statement, so the view's query is in parentheses)
CREATE VIEW Register_Member_Self_Query AS (
SELECT M.ID AS MemberID, M.RegisterID, M.MemberName, M.Sex, M.CardID, M.BirthDay, M.Education, M.Major, M.WorkCompany, M.WorkDept, M.JobTitle,
       M.OtherJobTitle, M.PostName, M.Mobile, M.Phone, M.Fax, M.Email, M.Address, M.PostCode, M.EntAddress,
       S.ID AS TermStudentID, S.StudentNo, S.Status, T.ID AS TermID, T.TermNo, T.TermName, T.TermBeginDate, T.TermEndDate,
       C.ID AS TrainingCategoryID, C.TrainingCode, C.TrainingName, X.CertificateID, X.CertificateDate
  FROM Register_TrainingTermStudent S
 INNER JOIN Register_Member M ON M.ID = S.MemberID
  LEFT JOIN Register_TrainingTerm T ON T.ID = S.TermID
  LEFT JOIN Register_TrainingCategory C ON C.ID = T.TrainingCategoryID
  LEFT JOIN Register_TrainingCertificate X ON X.TermStudentID = S.ID
)
GO

-- 班别公共报表（Report/Training/RegisterReport，BB.rdlc）：@BB 班别、@QS 期数；第一结果集为标题，第二结果集为学员
CREATE PROCEDURE sp_BB_Public
    @BB nvarchar(50) = '', @QS nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE((SELECT TOP 1 C.TrainingName + ' ' + T.TermName FROM Register_TrainingTerm T LEFT JOIN Register_TrainingCategory C ON C.ID = T.TrainingCategoryID
                      WHERE CAST(T.ID AS nvarchar(50)) = @QS), (SELECT TOP 1 C.TrainingName FROM Register_TrainingCategory C WHERE CAST(C.ID AS nvarchar(50)) = @BB), N'学员名册') AS Title
    SELECT S.StudentNo, M.MemberName, M.Sex, M.CardID, M.WorkCompany, M.Mobile, M.Phone, M.Address, T.TermName, C.TrainingName
      FROM Register_TrainingTermStudent S
     INNER JOIN Register_TrainingTerm T ON T.ID = S.TermID
      LEFT JOIN Register_TrainingCategory C ON C.ID = T.TrainingCategoryID
      LEFT JOIN Register_Member M ON M.ID = S.MemberID
     WHERE (COALESCE(@QS, '') = '' OR CAST(T.ID AS nvarchar(50)) = @QS) AND (COALESCE(@BB, '') = '' OR CAST(T.TrainingCategoryID AS nvarchar(50)) = @BB)
     ORDER BY S.StudentNo
END
GO
