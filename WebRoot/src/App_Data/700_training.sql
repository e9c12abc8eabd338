-- 培训报名（OfficeManagement/RegisterManager）：表。T-SQL，经 SQL Server 替身按名称顺序载入。
-- 会员、报名单、资源、培训班及其报名班级与学员、发票、导入错误等共用表在 050_shared_tables.sql。

-- 培训机构
CREATE TABLE Register_Agency (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AgencyCode nvarchar(50),
    AgencyName nvarchar(200),
    AgencyAddress nvarchar(500),
    Introduction nvarchar(2000),
    LinkMan nvarchar(100),
    LinkPhone nvarchar(50),
    Status int DEFAULT 1,
    InsertUserID bigint,
    InsertDate datetime DEFAULT getdate()
)
GO

-- 专家的权限（专家本身为参数 10601202）
CREATE TABLE Register_ExpertRight (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ExpertID bigint,
    ParamValue nvarchar(100),
    ParamValueName nvarchar(200),
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO

-- 报名回执设置（每条培训通知一行）
CREATE TABLE Register_ReportPrint (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint,
    IsRadioTrainingClass int DEFAULT 0,
    CompanyReportName nvarchar(200),
    PersonalReportName nvarchar(200),
    PrintPaged int DEFAULT 0,
    IsShowHotel int DEFAULT 0,
    HotelDateModify int DEFAULT 0,
    IsHotelFeeUnion int DEFAULT 0,
    WarmTips nvarchar(max),
    PayModeShow nvarchar(200),
    StudentType int DEFAULT 0,
    AgencyIds nvarchar(4000),
    AgencyNames nvarchar(4000),
    MemberType int DEFAULT 0,
    ViewDept bigint DEFAULT 0,
    IsShowCerMailAddr int DEFAULT 0
)
GO

-- 缴款明细
CREATE TABLE Register_MemberRegisterPayment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterTrainingClassID bigint,
    MemberRegisterID bigint,
    OccurBalacne money DEFAULT 0,
    BookBalance money DEFAULT 0,
    SquareType nvarchar(50),
    BillNo nvarchar(100),
    OccurDate datetime,
    SubjectCode nvarchar(50),
    SubjectName nvarchar(200),
    Remark nvarchar(500),
    IsCancel int DEFAULT 0,
    UserID bigint,
    OperatorDate datetime DEFAULT getdate()
)
GO

-- 短信记录（报名审核、缴费通知）
CREATE TABLE Register_SendMsg (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint,
    Type int DEFAULT 0,
    Mobile nvarchar(50),
    MemberName nvarchar(200),
    MsgContent nvarchar(2000),
    UserID bigint,
    SendDate datetime DEFAULT getdate()
)
GO

-- 会员证书
CREATE TABLE Register_MemberCertificate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    CertificateName nvarchar(200),
    CertificateID nvarchar(100),
    CertificateType bigint,
    CertifyingAuthority nvarchar(200),
    EffectBeginDate datetime,
    EffectEndDate datetime,
    Remark nvarchar(500),
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 培训班教室
CREATE TABLE Register_TrainingClassRoom (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint,
    ClassRoomName nvarchar(200),
    ClassRoomPlace nvarchar(500),
    CooperatePartner nvarchar(200),
    AMSignInTime nvarchar(20),
    AMSignOffTime nvarchar(20),
    PMSignInTime nvarchar(20),
    PMSignOffTime nvarchar(20),
    NightSignInTime nvarchar(20),
    NightSignOffTime nvarchar(20),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 准考（上课）证
CREATE TABLE Register_MemberClassPermit (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    TrainingClassID bigint,
    TrainingClassRoomID bigint,
    StudentID int,
    QRCodeImageName nvarchar(100),
    Remark nvarchar(500),
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 考试成绩
CREATE TABLE Register_MemberExamScore (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint,
    MemberID bigint,
    ExamName nvarchar(200),
    ExamScore decimal(10,2),
    ExamDate datetime,
    UserID bigint,
    Remark nvarchar(500),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 学习评价
CREATE TABLE Register_MemberStudyEvaluation (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    TrainingClassID bigint,
    StudyEvaluation nvarchar(500),
    StudyTimes decimal(10,2),
    IsExam int DEFAULT 0,
    UserID bigint,
    Remark nvarchar(500),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 反馈
CREATE TABLE Register_Feedback (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint,
    FeedbackTitle nvarchar(500),
    FeedbackContent nvarchar(4000),
    FeedbackDateTime datetime DEFAULT getdate(),
    IsReply int DEFAULT 0,
    ReplyUserID bigint,
    ReplyTitle nvarchar(500),
    ReplyContent nvarchar(4000),
    ReplyDateTime datetime
)
GO

-- 教学评价
CREATE TABLE Register_TeachingEvaluation (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PermitID bigint,
    TheoryCourse nvarchar(200),
    TheoryTeacher nvarchar(200),
    PracticeCourse nvarchar(200),
    PracticeTeacher nvarchar(200),
    EvaluationContent nvarchar(4000),
    EvaluationDate datetime DEFAULT getdate(),
    UpdateDate datetime
)
GO

CREATE TABLE Register_TeachingEvalQuestion (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    QuestionName nvarchar(500),
    OrderID int DEFAULT 0
)
GO

CREATE TABLE Register_TeachingEvalQuestionResult (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TeachingEvaluationID bigint,
    QuestionID bigint,
    Result nvarchar(200)
)
GO

-- 培训通知（按教室）
CREATE TABLE Register_TrainingNotice (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassRoomId bigint,
    NoticeType int DEFAULT 0,
    NoticeTitle nvarchar(500),
    PubDate datetime,
    LimitDay int DEFAULT 0,
    NoticeContent nvarchar(max),
    InsertUserID bigint,
    InsertDate datetime DEFAULT getdate(),
    UpdateDate datetime
)
GO

-- 学员考勤（按准考证）
CREATE TABLE Register_StudentAttendance (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberClassPermitID bigint,
    SignDate datetime,
    SignInTime datetime,
    SignInStatus int DEFAULT 1,
    StudyDatePart int DEFAULT 1,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 课程库
CREATE TABLE Register_Course (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CourseName nvarchar(200),
    CourseTime nvarchar(50),
    TrainType nvarchar(50),
    CourseContent nvarchar(4000),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 讲师及其可授课程
CREATE TABLE Register_TrainingTeacher (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TeacherName nvarchar(100),
    Sex nvarchar(10),
    BirthDate datetime,
    WorkDept nvarchar(200),
    ShortWorkDept nvarchar(100),
    MobilePhone nvarchar(50),
    Phone nvarchar(50),
    Summary nvarchar(4000),
    Attachment nvarchar(500),
    CardNo nvarchar(50),
    BankCardNo nvarchar(100),
    JobTitle int DEFAULT 0,
    OtherJobTitle nvarchar(100),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_TrainingTeacherCourse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TeacherID bigint,
    CourseID bigint,
    TeachLevel nvarchar(50)
)
GO

-- 班别（培训类别）、其考试科目、默认报表
CREATE TABLE Register_TrainingCategory (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingCode nvarchar(50),
    TrainingName nvarchar(200),
    TrainingFullName nvarchar(500),
    TrainingEnterprise nvarchar(200),
    CertificateName nvarchar(200),
    CertificateNameSecond nvarchar(200),
    CertificatePrefix nvarchar(50),
    Certificatelength int DEFAULT 0,
    FileCard nvarchar(200),
    TeacherIDS nvarchar(1000),
    AMSignInTime nvarchar(20),
    AMSignOffTime nvarchar(20),
    PMSignInTime nvarchar(20),
    PMSignOffTime nvarchar(20),
    NightSignInTime nvarchar(20),
    NightSignOffTime nvarchar(20),
    IsShow int DEFAULT 1,
    UserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

CREATE TABLE Register_TrainingCategoryExam (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingCategoryID bigint,
    ExamCode nvarchar(50),
    ExamName nvarchar(200),
    ExamKind int DEFAULT 1,
    StudyHours decimal(10,2)
)
GO

CREATE TABLE Register_TrainingCategoryReport (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingCategoryID bigint,
    TrainingReportKind int,
    ReportID bigint,
    ReportName nvarchar(200)
)
GO

-- 期数
CREATE TABLE Register_TrainingTerm (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermNo nvarchar(50),
    TrainingCategoryID bigint,
    TrainingClassID bigint,
    TestPaperID bigint,
    TestPaperName nvarchar(200),
    TermName nvarchar(200),
    TermShortName nvarchar(100),
    TermNameFront nvarchar(100),
    TermYear nvarchar(20),
    ExamID bigint DEFAULT 0,
    TermBeginDate datetime,
    TermEndDate datetime,
    TermCloseDate datetime,
    CourseRemark nvarchar(max),
    IsShow int DEFAULT 1,
    OrderID int DEFAULT 0,
    EvalStatus int DEFAULT 0,
    EvalBeginDate datetime,
    EvalEndDate datetime,
    signDate1 nvarchar(20),
    signDate2 nvarchar(20),
    signDate3 nvarchar(20),
    signDate4 nvarchar(20),
    signDate5 nvarchar(20),
    signDate6 nvarchar(20),
    signDate7 nvarchar(20),
    UserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

CREATE TABLE Register_TrainingTermReport (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermID bigint,
    TrainingReportKind int,
    ReportID bigint,
    ReportName nvarchar(200)
)
GO

-- 期数学员
CREATE TABLE Register_TrainingTermStudent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermID bigint,
    MemberID bigint,
    TrainingClassStudentID bigint,
    MemberRegisterID bigint,
    StudentNo nvarchar(50),
    QRCodeImageName nvarchar(100),
    Status int DEFAULT 2,
    MsgCount int DEFAULT 0,
    OrgTermID bigint,
    IsEval int DEFAULT 0,
    EvalDate datetime,
    EvalRemark nvarchar(2000),
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 期数学员的短信
CREATE TABLE Register_TrainingTermStudentMsg (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermStudentID bigint,
    Mobile nvarchar(50),
    MessageContent nvarchar(2000),
    UserID bigint,
    sendtime datetime DEFAULT getdate()
)
GO

-- 转班（转出待转入的学员）
CREATE TABLE Register_TrainingTermStudentAlter (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermStudentID bigint,
    MemberID bigint,
    TrainingClassStudentID bigint,
    OrgTermID bigint,
    NewTermID bigint,
    StudentNo nvarchar(50),
    Status int DEFAULT 0,
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 成绩（按期数学员与班别考试科目）
CREATE TABLE Register_TrainingExamScore (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermStudentID bigint,
    ExamID bigint,
    ScoreName nvarchar(50),
    UserID bigint,
    UpdateDate datetime
)
GO

-- 证书
CREATE TABLE Register_TrainingCertificate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermStudentID bigint,
    CertificateID nvarchar(100),
    CertificateDate datetime,
    IsCanPrint int DEFAULT 0,
    IsWebShow int DEFAULT 0,
    IsLocked int DEFAULT 0,
    BillNo nvarchar(100),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 期数考勤
CREATE TABLE Register_TrainingStudentAttendance (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermStudentID bigint,
    SignDate datetime,
    SignInTime datetime,
    StudyDatePart int DEFAULT 1,
    SignInStatus int DEFAULT 1,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 分组
CREATE TABLE Register_TrainingGroup (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermID bigint,
    GroupName nvarchar(100),
    OrderID int DEFAULT 0,
    UserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE Register_TrainingGroupStudent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    GroupID bigint,
    TermStudentID bigint,
    GroupLeader int DEFAULT 0,
    TermLeader int DEFAULT 0,
    CONSTRAINT [FK_Register_TrainingGroupStudent_TermStudentID] FOREIGN KEY (TermStudentID) REFERENCES Register_TrainingTermStudent (ID)
)
GO

-- 培训评价（学员对期数）
CREATE TABLE Register_TrainingEval (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermID bigint,
    TermStudentID bigint,
    IsEval int DEFAULT 0,
    EvalDate datetime,
    EvalRemark nvarchar(4000),
    Content nvarchar(4000),
    CreateDate datetime DEFAULT getdate()
)
GO

-- 期数课程表
CREATE TABLE Register_TrainingCourse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TermID bigint,
    CourseID bigint,
    CourseName nvarchar(200),
    TeacherID bigint,
    TeacherName nvarchar(100),
    CourseDate datetime,
    TimeName nvarchar(50),
    OrderID int DEFAULT 0,
    TrainingCourseUnit nvarchar(200),
    MsgCount int DEFAULT 0
)
GO

-- 上传样表（Excel 的表头即列名）
CREATE TABLE [学员数据样表] (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    [登录名] nvarchar(100), [登录密码] nvarchar(200), [学号] nvarchar(50), [报名编号] nvarchar(100), [姓名] nvarchar(100),
    [身份证号码] nvarchar(50), [性别] nvarchar(10), [出生年月] nvarchar(50), [民族] nvarchar(50), [学历] nvarchar(50),
    [专业] nvarchar(100), [从业时间] nvarchar(50), [单位] nvarchar(200), [职务] nvarchar(100), [联系地址] nvarchar(500),
    [邮编] nvarchar(20), [电话] nvarchar(50), [传真] nvarchar(50), [手机] nvarchar(50), [E-MAIL] nvarchar(200),
    [企业全称] nvarchar(200), [资质] nvarchar(100), [单位联系地址] nvarchar(500), [单位邮编] nvarchar(20), [单位电话] nvarchar(50),
    [单位传真] nvarchar(50), [单位E-MAIL] nvarchar(200), [会员证书编号] nvarchar(100), [支付方式] nvarchar(50),
    [住宿入住日期] nvarchar(50), [住宿离开日期] nvarchar(50), [住宿标准] nvarchar(50), [用餐标准] nvarchar(50),
    [培训费] nvarchar(50), [住宿费] nvarchar(50), [餐费] nvarchar(50), [教材费] nvarchar(50), [发票号码] nvarchar(100),
    [发票抬头] nvarchar(200), [培训班名称] nvarchar(500)
)
GO

CREATE TABLE [学员考试成绩样表] (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    [学员名称] nvarchar(100), [身份证号码] nvarchar(50), [培训班名称] nvarchar(500), [考试名称] nvarchar(200),
    [考试得分] nvarchar(50), [考试日期] nvarchar(50), [备注] nvarchar(500)
)
GO

CREATE TABLE [学员考勤样表] (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    [学号] nvarchar(50), [学员姓名] nvarchar(100), [培训班名称] nvarchar(500), [班级名称] nvarchar(200), [签到时间] nvarchar(50),
    [班级编号] nvarchar(50), [期数学员编号] nvarchar(50), [期数编号] nvarchar(50)
)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_messagesend' AND LOWER(COLUMN_NAME) = 'memberregisterid')
    ALTER TABLE CRM_MessageSend ADD MemberRegisterID bigint
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'crm_messagesend' AND LOWER(COLUMN_NAME) = 'memberregisterid_pay')
    ALTER TABLE CRM_MessageSend ADD MemberRegisterID_Pay bigint
GO

-- 用户选择（SystemUsers.findDocCondition，班别的任课老师）读的列；另一文件已加时不再加（替身的 ALTER TABLE 不换 nvarchar、datetime，故用 varchar、date）
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'post')
    ALTER TABLE System_Users ADD Post varchar(50)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'salarylevel')
    ALTER TABLE System_Users ADD SalaryLevel varchar(50)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'orderid')
    ALTER TABLE System_Users ADD OrderID int
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_users' AND LOWER(COLUMN_NAME) = 'workdate')
    ALTER TABLE System_Users ADD workDate date
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE LOWER(TABLE_NAME) = 'system_department' AND LOWER(COLUMN_NAME) = 'orderstr')
    ALTER TABLE System_Department ADD OrderStr varchar(100)
GO
