-- 培训报名：分页查询存储过程（表名_GetByQuery）。调用者传 @PageIndex（从 0 开始）、@PageSize、
-- @Condition（以 " and ..." 开头的条件，按各过程的表别名书写）、@OrderBy；第一结果集为当前页数据，第二结果集为记录总数。

-- 公共分页：@Fields 为选择列，@From 为 From ... Where 1=1 ... 部分
CREATE PROCEDURE Register_PageQuery
    @Fields nvarchar(4000),
    @From nvarchar(4000),
    @OrderBy nvarchar(500),
    @DefaultOrderBy nvarchar(500),
    @PageIndex int,
    @PageSize int
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    IF @PageIndex IS NULL OR @PageIndex < 0 SET @PageIndex = 0
    IF @PageSize IS NULL OR @PageSize <= 0 SET @PageSize = 20
    IF LTRIM(RTRIM(COALESCE(@OrderBy, ''))) = '' SET @OrderBy = @DefaultOrderBy
    SET @sql = N'Select * From (Select ' + @Fields + N', Row_Number() Over(Order By ' + @OrderBy + N') As RowNum ' + @From
        + N') T Where T.RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20))
        + N' And T.RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' Order By T.RowNum'
    EXEC(@sql)
    SET @sql = N'Select Count(1) As RecordCount ' + @From
    EXEC(@sql)
END
GO

-- 会员：A 会员
CREATE PROCEDURE Register_Member_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_Member A Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, Case When A.MemberType = 1 Then N''单位会员'' Else N''个人会员'' End As MemberTypeName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

CREATE PROCEDURE Register_Member_GetByQueryCount
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'Select Count(1) From Register_Member A Where 1=1 ' + COALESCE(@Condition, '')
    EXEC(@sql)
END
GO

-- 专家：A 专家参数（类别 10601202），专家编号即参数值编号
CREATE PROCEDURE Register_Expert_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From System_ParamValue A
           Left Join (Select ExpertID, Min(CreateTime) As CreateTime, Min(CreateUserID) As CreateUserID From Register_ExpertRight Group By ExpertID) R On R.ExpertID = A.ParamValueID
           Left Join System_Users U On U.UserID = R.CreateUserID
           Where A.ParamTypeID = 10601202 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.ID, A.ParamValueID As ExpertID, A.ParamValueName As ExpertName, R.CreateTime, U.UserName As CreateUserName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 培训机构：A 机构；状态 1 启用、0 停用
CREATE PROCEDURE Register_Agency_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_Agency A Left Join System_Users U On U.UserID = A.InsertUserID Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, Case When A.Status = 1 Then N''启用'' Else N''停用'' End As StatusName, U.UserName As InsertUserName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 报名单：A 报名单、B 会员、m 报名回执设置（ViewDept）；状态 1 待审核、2 审核通过、3 已缴费、4 审核不通过（参数 10400569）
CREATE PROCEDURE Register_MemberRegister_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    EXEC Register_MemberRegister_RefreshBalance
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_MemberRegister A
           Left Join Register_Member B On B.ID = A.MemberID
           Left Join Register_ReportPrint m On m.ResourceID = A.ResourceID
           Left Join System_ParamValue P On P.ParamTypeID = 10400569 And P.ParamValueID = A.Status
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.MemberName, B.WorkCompany, B.Mobile, B.Email, IsNull(P.ParamValueName, Cast(A.Status As nvarchar(20))) As StatusName,
          Case A.BuyBook When ''1'' Then N''购买'' When ''2'' Then N''不购买'' Else N'''' End As BuyBookName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 报名明细（按报名班级、缴款）：a 报名单、b 学员会员、x 报名人会员、c 报名班级、f 培训班、i 缴款（未冲销）、m 报名回执设置
CREATE PROCEDURE Register_MemberRegister_GetByQuery_TrainingClass
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    EXEC Register_MemberRegister_RefreshBalance
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_MemberRegister a
           Inner Join Register_MemberRegisterTrainingClass c On c.MemberRegisterID = a.ID
           Left Join Register_TrainingClassStudent s On s.MemberRegisterTrainingClassID = c.ID
           Left Join Register_Member b On b.ID = COALESCE(s.MemberID, a.MemberID)
           Left Join Register_Member x On x.ID = a.MemberID
           Left Join Register_TrainingClass f On f.ID = c.TrainingClassID
           Left Join Register_MemberRegisterPayment i On i.MemberRegisterTrainingClassID = c.ID And COALESCE(i.IsCancel, 0) = 0
           Left Join Register_ReportPrint m On m.ResourceID = a.ResourceID
           Left Join System_ParamValue P On P.ParamTypeID = 10400569 And P.ParamValueID = a.Status
           Left Join System_ParamValue Q On Q.ParamTypeID = 30350002 And Q.ParamValue = i.SquareType
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'a.*, b.MemberName, b.WorkCompany, b.Mobile, b.CardID, x.MemberName As RegisterMemberName, c.ID As MemberRegisterTrainingClassID, c.TrainingClassID,
          f.TrainingClassName, c.Amount, c.RegisterFee As ClassRegisterFee, c.HotelFee As ClassHotelFee, c.LunchFee As ClassLunchFee,
          c.ShouldBalance As ClassShouldBalance, c.ActuralBalance As ClassActuralBalance, i.OccurBalacne, i.OccurDate, i.BillNo, Q.ParamValueName As SquareTypeName,
          COALESCE(P.ParamValueName, Cast(a.Status As nvarchar(20))) As StatusName',
        @From,
        @OrderBy, N'a.ID Desc', @PageIndex, @PageSize
END
GO

-- 课程库：A 课程；培训类型为参数 10604534
CREATE PROCEDURE Register_Course_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_Course A Left Join System_ParamValue P On P.ParamTypeID = 10604534 And Cast(P.ParamValueID As nvarchar(50)) = A.TrainType
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, P.ParamValueName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 反馈：A 反馈、B 会员、U 回复人
CREATE PROCEDURE Register_Feedback_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_Feedback A Left Join Register_Member B On B.ID = A.MemberID Left Join System_Users U On U.UserID = A.ReplyUserID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.MemberName, Case When A.IsReply = 1 Then N''已回复'' Else N''未回复'' End As IsReplyName, U.UserName As ReplyUserName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 教室：A 教室、B 培训班
CREATE PROCEDURE Register_TrainingClassRoom_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingClassRoom A Left Join Register_TrainingClass B On B.ID = A.TrainingClassID Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.TrainingClassName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 培训通知：A 通知、R 教室
CREATE PROCEDURE Register_TrainingNotice_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingNotice A Left Join Register_TrainingClassRoom R On R.ID = A.TrainingClassRoomId Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, R.ClassRoomName As TrainingClassRoomName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

CREATE PROCEDURE Register_TrainingNotice_GetByQueryCount
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'Select Count(1) From Register_TrainingNotice A Where 1=1 ' + COALESCE(@Condition, '')
    EXEC(@sql)
END
GO

-- 教学评价：V 评价、P 准考证、B 会员、C 培训班、R 教室
CREATE PROCEDURE Register_TeachingEvaluation_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TeachingEvaluation V
           Left Join Register_MemberClassPermit P On P.ID = V.PermitID
           Left Join Register_Member B On B.ID = P.MemberID
           Left Join Register_TrainingClass C On C.ID = P.TrainingClassID
           Left Join Register_TrainingClassRoom R On R.ID = P.TrainingClassRoomID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'V.*, P.MemberID, P.TrainingClassID, P.TrainingClassRoomID, B.MemberName, C.TrainingClassName, R.ClassRoomName As TrainingClassRoomName',
        @From,
        @OrderBy, N'V.ID Desc', @PageIndex, @PageSize
END
GO

-- 考勤：A 考勤、P 准考证、B 会员、C 培训班、R 教室；签到状态 1 正常、2 迟到、3 缺勤；时段 1 上午、2 下午、3 晚上
CREATE PROCEDURE Register_StudentAttendance_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_StudentAttendance A
           Left Join Register_MemberClassPermit P On P.ID = A.MemberClassPermitID
           Left Join Register_Member B On B.ID = P.MemberID
           Left Join Register_TrainingClass C On C.ID = P.TrainingClassID
           Left Join Register_TrainingClassRoom R On R.ID = P.TrainingClassRoomID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, P.MemberID, P.StudentID, P.TrainingClassID, P.TrainingClassRoomID, B.MemberName, C.TrainingClassName, R.ClassRoomName,
          Case A.SignInStatus When 1 Then N''正常'' When 2 Then N''迟到'' When 3 Then N''缺勤'' Else N'''' End As SignInStatusName,
          Case A.StudyDatePart When 2 Then N''下午'' When 3 Then N''晚上'' Else N''上午'' End As StudyDatePartName,
          Case A.StudyDatePart When 2 Then R.PMSignInTime When 3 Then R.NightSignInTime Else R.AMSignInTime End As NormalSignInTime',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 期数课程表：A 课程表、T 期数
CREATE PROCEDURE Register_TrainingCourse_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingCourse A Left Join Register_TrainingTerm T On T.ID = A.TermID Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, T.TermName, T.CourseRemark,
          Case DatePart(dw, A.CourseDate) When 1 Then N''星期日'' When 2 Then N''星期一'' When 3 Then N''星期二'' When 4 Then N''星期三''
               When 5 Then N''星期四'' When 6 Then N''星期五'' When 7 Then N''星期六'' Else N'''' End As DayOfWeek',
        @From,
        @OrderBy, N'A.CourseDate, A.TimeName, A.OrderID', @PageIndex, @PageSize
END
GO

-- 讲师：A 讲师
CREATE PROCEDURE Register_TrainingTeacher_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingTeacher A Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 班别：A 班别、U 修改人
CREATE PROCEDURE Register_TrainingCategory_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingCategory A Left Join System_Users U On U.UserID = IsNull(A.UpdateUserID, A.UserID) Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, U.UserName',
        @From,
        @OrderBy, N'A.ID', @PageIndex, @PageSize
END
GO

-- 期数：A 期数、B 班别
CREATE PROCEDURE Register_TrainingTerm_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingTerm A Left Join Register_TrainingCategory B On B.ID = A.TrainingCategoryID
           Left Join Register_TrainingClass C On C.ID = A.TrainingClassID Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.TrainingCode, B.TrainingName, C.TrainingClassName',
        @From,
        @OrderBy, N'A.TermBeginDate Desc, A.ID Desc', @PageIndex, @PageSize
END
GO

-- 期数报表：A 期数报表、B 报表种类（同一行）、T 期数
CREATE PROCEDURE Register_TrainingTermReport_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingTermReport A Inner Join Register_TrainingTermReport B On B.ID = A.ID
           Left Join Register_TrainingTerm T On T.ID = A.TermID Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, T.TermName',
        @From,
        @OrderBy, N'A.TrainingReportKind, A.ID', @PageIndex, @PageSize
END
GO

-- 期数学员：A 期数学员、B 期数、C 班别、D 会员、A1 证书、F 报名（RegID 报名编号）、O 原期数、J 职务
CREATE PROCEDURE Register_TrainingTermStudent_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingTermStudent A
           Left Join Register_TrainingTerm B On B.ID = A.TermID
           Left Join Register_TrainingCategory C On C.ID = B.TrainingCategoryID
           Left Join Register_Member D On D.ID = A.MemberID
           Left Join Register_TrainingCertificate A1 On A1.TermStudentID = A.ID
           Left Join (Select S.ID As TrainingClassStudentID, R.RegisterID As RegID From Register_TrainingClassStudent S
                      Inner Join Register_MemberRegisterTrainingClass RC On RC.ID = S.MemberRegisterTrainingClassID
                      Inner Join Register_MemberRegister R On R.ID = RC.MemberRegisterID) F On F.TrainingClassStudentID = A.TrainingClassStudentID
           Left Join Register_TrainingTerm O On O.ID = A.OrgTermID
           Left Join System_ParamValue J On J.ParamTypeID = 10400501 And Cast(J.ParamValueID As nvarchar(50)) = D.JobTitle
           Left Join System_ParamValue E On E.ParamTypeID = 5 And Cast(E.ParamValueID As nvarchar(50)) = D.Education
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'D.*, A.ID As A_ID, A.TermID, A.StudentNo, A.QRCodeImageName, A.Status, A.MsgCount, A.IsEval, A.EvalDate, A.TrainingClassStudentID,
          B.TermNo, B.TermName, B.TermNameFront, B.TermShortName, B.TermBeginDate, B.TermEndDate, B.TrainingClassID, B.TrainingCategoryID,
          B.TermBeginDate As TrainingBeginDate, B.TermEndDate As TrainingEndDate,
          C.TrainingCode, C.TrainingName, F.RegID, O.TermName As OrgTermName, J.ParamValueName As JobTitleName, E.ParamValueName As EducationName,
          N'''' As ShengFen, A1.CertificateID, A1.CertificateDate',
        @From,
        @OrderBy, N'A.StudentNo', @PageIndex, @PageSize
END
GO

-- 期数学员（选入分组用，同上）
CREATE PROCEDURE Register_TrainingTermStudent_GetByQuery_Proc
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    EXEC Register_TrainingTermStudent_GetByQuery @PageIndex, @PageSize, @Condition, @OrderBy
END
GO

-- 可载入期数的报名学员：D 报名学员、B 报名班级、C 报名单、E 会员、F 培训班
CREATE PROCEDURE Register_TrainingTermStudent_GetClassStudent
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingClassStudent D
           Inner Join Register_MemberRegisterTrainingClass B On B.ID = D.MemberRegisterTrainingClassID
           Inner Join Register_MemberRegister C On C.ID = B.MemberRegisterID
           Inner Join Register_Member E On E.ID = D.MemberID
           Left Join Register_TrainingClass F On F.ID = B.TrainingClassID
           Where C.Status In (2, 3) ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'E.*, D.ID As TrainingClassStudentID, C.RegisterID As RegID, C.Status, B.TrainingClassID, F.ID As TermNo, F.TrainingClassName As TermName',
        @From,
        @OrderBy, N'C.RegisterID', @PageIndex, @PageSize
END
GO

-- 转班学员：A 转班记录、S 期数学员、F 报名（RegID 报名编号）、D 会员、T 转出期数
CREATE PROCEDURE Register_TrainingTermStudentAlter_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingTermStudentAlter A
           Left Join Register_TrainingTermStudent S On S.ID = A.TermStudentID
           Left Join (Select S1.ID As TrainingClassStudentID, R.RegisterID As RegID From Register_TrainingClassStudent S1
                      Inner Join Register_MemberRegisterTrainingClass RC On RC.ID = S1.MemberRegisterTrainingClassID
                      Inner Join Register_MemberRegister R On R.ID = RC.MemberRegisterID) F On F.TrainingClassStudentID = S.TrainingClassStudentID
           Left Join Register_Member D On D.ID = A.MemberID
           Left Join Register_TrainingTerm T On T.ID = A.OrgTermID
           Left Join System_ParamValue J On J.ParamTypeID = 10400501 And Cast(J.ParamValueID As nvarchar(50)) = D.JobTitle
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'D.*, A.ID, A.TermStudentID, A.OrgTermID, A.NewTermID, A.Status, A.OrgTermID As TermID, T.TermName, T.TermName As OrgTermName,
          T.TrainingCategoryID, A.StudentNo, F.RegID, J.ParamValueName As JobTitleName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO

-- 期数学员短信：a 短信、S 期数学员、D 会员
CREATE PROCEDURE Register_TrainingTermStudentMsg_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingTermStudentMsg a
           Left Join Register_TrainingTermStudent S On S.ID = a.TermStudentID
           Left Join Register_Member D On D.ID = S.MemberID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'a.*, D.MemberName, S.TermID',
        @From,
        @OrderBy, N'a.sendtime Desc', @PageIndex, @PageSize
END
GO

-- 成绩：A 成绩、B 班别考试科目（ExamKind 1 考试、2 考核）、C 期数学员、D 会员、A1 证书、T 期数
CREATE PROCEDURE Register_TrainingExamScore_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingExamScore A
           Inner Join Register_TrainingCategoryExam B On B.ID = A.ExamID
           Inner Join Register_TrainingTermStudent C On C.ID = A.TermStudentID
           Left Join Register_Member D On D.ID = C.MemberID
           Left Join Register_TrainingCertificate A1 On A1.TermStudentID = C.ID
           Left Join Register_TrainingTerm T On T.ID = C.TermID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.ExamCode, B.ExamName, B.ExamKind, B.StudyHours, C.StudentNo, C.TermID, D.MemberName, D.WorkCompany, T.TermName',
        @From,
        @OrderBy, N'C.StudentNo, B.ExamCode', @PageIndex, @PageSize
END
GO

-- 证书：A 证书、B 期数学员、C 期数、D 会员
CREATE PROCEDURE Register_TrainingCertificate_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingCertificate A
           Inner Join Register_TrainingTermStudent B On B.ID = A.TermStudentID
           Left Join Register_TrainingTerm C On C.ID = B.TermID
           Left Join Register_Member D On D.ID = B.MemberID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.StudentNo, B.TermID, B.Status, C.TermName, C.TermNo, C.TermBeginDate, C.TermEndDate, C.TrainingCategoryID, D.MemberName, D.WorkCompany, D.CardID',
        @From,
        @OrderBy, N'B.StudentNo', @PageIndex, @PageSize
END
GO

CREATE PROCEDURE Register_TrainingCertificate_GetByQuery_Proc
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    EXEC Register_TrainingCertificate_GetByQuery @PageIndex, @PageSize, @Condition, @OrderBy
END
GO

-- 期数考勤：A 考勤、B 期数学员、C 期数、D 会员、E 班别
CREATE PROCEDURE Register_TrainingStudentAttendance_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingStudentAttendance A
           Inner Join Register_TrainingTermStudent B On B.ID = A.TermStudentID
           Left Join Register_TrainingTerm C On C.ID = B.TermID
           Left Join Register_Member D On D.ID = B.MemberID
           Left Join Register_TrainingCategory E On E.ID = C.TrainingCategoryID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.StudentNo, B.TermID, C.TermName, C.TermShortName, D.MemberName, E.TrainingName, E.TrainingCode,
          Case A.SignInStatus When 1 Then N''正常'' When 2 Then N''迟到'' When 3 Then N''缺勤'' Else N'''' End As SignInStatusName,
          Case A.StudyDatePart When 2 Then N''下午'' When 3 Then N''晚上'' Else N''上午'' End As StudyDatePartName',
        @From,
        @OrderBy, N'A.SignDate Desc, A.ID Desc', @PageIndex, @PageSize
END
GO

-- 期数考勤汇总（每学员每天一行）
CREATE PROCEDURE Register_TrainingStudentAttendance_GetByQuery2
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingStudentAttendance A
           Inner Join Register_TrainingTermStudent B On B.ID = A.TermStudentID
           Left Join Register_TrainingTerm C On C.ID = B.TermID
           Left Join Register_Member D On D.ID = B.MemberID
           Where 1=1 ' + COALESCE(@Condition, '') + N' Group By B.ID, B.StudentNo, D.MemberName, C.TermName, A.SignDate'
    EXEC Register_PageQuery
        N'B.ID As TermStudentID, B.StudentNo, D.MemberName, C.TermName, A.SignDate,
          Sum(Case When A.SignInStatus = 1 Then 1 Else 0 End) As NormalCount, Sum(Case When A.SignInStatus = 2 Then 1 Else 0 End) As LateCount,
          Sum(Case When A.SignInStatus = 3 Then 1 Else 0 End) As AbsentCount',
        @From,
        @OrderBy, N'B.StudentNo, A.SignDate', @PageIndex, @PageSize
END
GO

-- 分组：A 分组、T 期数、C 班别；人数及男女人数
CREATE PROCEDURE Register_TrainingGroup_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingGroup A Left Join Register_TrainingTerm T On T.ID = A.TermID
           Left Join Register_TrainingCategory C On C.ID = T.TrainingCategoryID Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, T.TermName, C.TrainingCode,
          (Select Count(1) From Register_TrainingGroupStudent G Where G.GroupID = A.ID) As StudentCount,
          (Select Count(1) From Register_TrainingGroupStudent G Inner Join Register_TrainingTermStudent S On S.ID = G.TermStudentID
             Inner Join Register_Member M On M.ID = S.MemberID Where G.GroupID = A.ID And M.Sex = N''男'') As MaleCount,
          (Select Count(1) From Register_TrainingGroupStudent G Inner Join Register_TrainingTermStudent S On S.ID = G.TermStudentID
             Inner Join Register_Member M On M.ID = S.MemberID Where G.GroupID = A.ID And M.Sex = N''女'') As FemaleCount',
        @From,
        @OrderBy, N'A.OrderID, A.GroupName', @PageIndex, @PageSize
END
GO

-- 分组学员：A 分组学员、A1 分组、B 期数学员、D 会员、J 职务
CREATE PROCEDURE Register_TrainingGroupStudent_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingGroupStudent A
           Inner Join Register_TrainingGroup A1 On A1.ID = A.GroupID
           Inner Join Register_TrainingTermStudent B On B.ID = A.TermStudentID
           Left Join Register_Member D On D.ID = B.MemberID
           Left Join System_ParamValue J On J.ParamTypeID = 10400501 And Cast(J.ParamValueID As nvarchar(50)) = D.JobTitle
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'D.*, A.ID As A_ID, A.GroupID, A.TermStudentID, A.GroupLeader, A.TermLeader, A1.GroupName, A1.TermID, A1.OrderID, B.StudentNo,
          J.ParamValueName As JobTitleName',
        @From,
        @OrderBy, N'A1.OrderID, A.GroupID, B.StudentNo', @PageIndex, @PageSize
END
GO

-- 培训评价：A 评价、B 期数学员、T 期数、C 班别、D 会员
CREATE PROCEDURE Register_TrainingEval_GetByQuery
    @PageIndex int = 0, @PageSize int = 20, @Condition nvarchar(4000) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max)
    SET @From = N' From Register_TrainingEval A
           Left Join Register_TrainingTermStudent B On B.ID = A.TermStudentID
           Left Join Register_TrainingTerm T On T.ID = IsNull(A.TermID, B.TermID)
           Left Join Register_TrainingCategory C On C.ID = T.TrainingCategoryID
           Left Join Register_Member D On D.ID = B.MemberID
           Where 1=1 ' + COALESCE(@Condition, '')
    EXEC Register_PageQuery
        N'A.*, B.StudentNo, T.TermName, C.TrainingCode, D.MemberName',
        @From,
        @OrderBy, N'A.ID Desc', @PageIndex, @PageSize
END
GO
