/*
 * Builds and runs the SQL for training lessons, on the base class bound to table
 * "HR_TrainingLesson": admin and report lists, the lists a student may see, study and read logs,
 * completion checks, and the batches that add or edit a lesson. Most list queries start from
 * "Where 1=1" and append a caller-supplied condition fragment verbatim, so that fragment must
 * begin with "And" and must not contain its own "Order by". The current user comes either from
 * SystemUsers.UserID or from Session["UserID"]. The SQL is handed to DataSource.Query, RunProc or
 * Execute, and the tables, sets or return codes they fill are passed back. Add and Edit each send
 * a single transaction batch built as one string.
 */
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia;
namespace TrainingManagerLib {
	/// <summary>
	/// The constructor passes "HR_TrainingLesson" to BusinessBase, and every method then reaches
	/// the database through the inherited DataSource.
	/// </summary>
	public class Lesson:BusinessBase {
		/// <summary>
		/// 初始化模块
		/// </summary>
		public Lesson(): base("HR_TrainingLesson") {
		}
		#region 自定义模块函数
        /// <summary>
        /// 查询课程
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
		public DataTable Query(string Conditon) {
            // Left joins keep lessons that lack a class, test paper or creator, with nulls in
            // those columns. The CASE expressions turn Status and IsTop values of 1/0 into display
            // text, and any other value gives a null StatusName or IsTopStr.
            string SQL = " Select A.* ,B.ClassName,T.TestPaperName,\n U.UserName CreateUserName, \n Case \n When A.Status =1 then '启用' \n When A.Status =0 then '停用' End As StatusName, \n Case \n When A.IsTop =1 then '推荐' \n When A.IsTop =0 then '未推荐' End As IsTopStr \n From HR_TrainingLesson A WITH(NOLOCK)  Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID \n Left Join Exam_TestPaper T WITH(NOLOCK) On A.TestID=T.ID \n Left Join System_Users U WITH(NOLOCK) On A.CreateUserID=U.UserID \n Where 1=1 \n";
            // A null condition returns every lesson. Otherwise the fragment goes in right after
            // "Where 1=1", for example " And A.ClassID=3".
            if (Conditon != null)
                SQL += Conditon;
            // Recommended lessons (IsTop=1) come first, then the latest TopTime, then the newest
            // ID. SQL Server sorts NULL lowest, so with Desc a null TopTime goes last.
            SQL += "  Order by  A.IsTop Desc,A.TopTime Desc,A.ID Desc ";
            DataTable Rel = new DataTable();
            // No parameter list is passed, so the condition must hold literal values rather than @
            // placeholders.
            DataSource.Query(SQL, null, Rel);
            return Rel;
        }
        /// <summary>
				/// 查询课程
				/// </summary>
				/// <param name="Conditon">查询条件</param>
				/// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
        public DataTable QueryByCreateTime(string Conditon, int Top, ParameterList pl)
        {
            // Top > 0 adds a "Top N" clause, and zero or a negative value returns all rows. For
            // example, Top=5 yields " Select  Top 5 A.* ...". TeacherName falls back to the
            // teacher table's name when the lesson's own TeacherName is null.
            string SQL = " Select " + (Top > 0 ? " Top " + Top : "") + " A.* ,B.ClassName,T.TestPaperName,\n U.UserName CreateUserName, \nA.TeacherID,\nCase When A.TeacherName Is Null Then TT.TeacherName Else A.TeacherName End TeacherName,\nCase \n When A.Status =1 then '启用' \n When A.Status =0 then '停用' End As StatusName \n From HR_TrainingLesson A WITH(NOLOCK)  Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID \n Left Join Exam_TestPaper T WITH(NOLOCK) On A.TestID=T.ID \n Left Join System_Users U WITH(NOLOCK) On A.CreateUserID=U.UserID \nLeft Join HR_TrainingTeacher TT WITH(NOLOCK) On A.TeacherID=TT.TeacherID\n Where 1=1 \n";
            // Unlike Query, the fragment may use @ placeholders, because the caller's parameter
            // list is sent along with it.
            if (Conditon != null)
                SQL += Conditon;
            // Lessons come in manual order (OrderID descending), with the newest created first
            // when OrderID ties.
            SQL += "  Order by A.OrderID Desc, A.CreateTime Desc";
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            return Rel;
        }

        /// <summary>
        /// 查询课程
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
        public DataTable QueryByCreateTime(string Conditon, int Top, ParameterList pl,string OrderBy)
        {
            // The same SELECT as the overload above, but the caller supplies the whole ordering
            // clause.
            string SQL = " Select " + (Top > 0 ? " Top " + Top : "") + " A.* ,B.ClassName,T.TestPaperName,\n U.UserName CreateUserName, \nA.TeacherID,\nCase When A.TeacherName Is Null Then TT.TeacherName Else A.TeacherName End TeacherName,\nCase \n When A.Status =1 then '启用' \n When A.Status =0 then '停用' End As StatusName \n From HR_TrainingLesson A WITH(NOLOCK)  Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID \n Left Join Exam_TestPaper T WITH(NOLOCK) On A.TestID=T.ID \n Left Join System_Users U WITH(NOLOCK) On A.CreateUserID=U.UserID \nLeft Join HR_TrainingTeacher TT WITH(NOLOCK) On A.TeacherID=TT.TeacherID\n Where 1=1 \n";
            if (Conditon != null)
                SQL += Conditon;
            // OrderBy is appended verbatim, so it must include the "Order by" keyword itself. A
            // null appends nothing in C#, which leaves the rows in no guaranteed order.
            SQL += OrderBy;
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            return Rel;
        }
        /// <summary>
				/// 查询课程
				/// </summary>
				/// <param name="Conditon">查询条件</param>
				/// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
        public DataTable QueryByTopTime(string Conditon, int Top)
        {
            // Only enabled lessons (Status=1) are ever returned, whatever condition is appended.
            // No parameter list is passed, so the condition needs literal values.
            string SQL = " Select " + (Top > 0 ? " Top " + Top : "") + " A.* ,B.ClassName,T.TestPaperName,\n U.UserName CreateUserName, \nA.TeacherID,Case When A.TeacherName Is Null Then TT.TeacherName Else A.TeacherName End TeacherName,\n Case \nWhen A.Status =1 then '启用' \n When A.Status =0 then '停用' End As StatusName \n From HR_TrainingLesson A WITH(NOLOCK)  Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID \n Left Join System_Users U WITH(NOLOCK) On A.CreateUserID=U.UserID \n Left Join Exam_TestPaper T WITH(NOLOCK) On A.TestID=T.ID \nLeft Join HR_TrainingTeacher TT WITH(NOLOCK) On A.TeacherID=TT.TeacherID\n Where 1=1 And  A.Status =1  \n";
            if (Conditon != null)
                SQL += Conditon;
            // This ordering puts TopTime ahead of IsTop, unlike Query, so the most recently
            // recommended lessons lead.
            SQL += "  Order by A.TopTime Desc,A.IsTop Desc,A.ID Desc";
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, null, Rel);
            return Rel;
        }
        /// <summary>
        /// 当月点击
        /// </summary>
        /// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
                public DataTable MonthTop()
                {
            // Returns enabled lessons that appear in any HR_TrainingLayout row whose LayoutYear
            // and LayoutMonth equal the database server's current year and month. The match goes
            // through dbo.f_splitstr over L.LessonID with a ',' delimiter, comparing its F1 column
            // to A.ID.
            string SQL = " Select * From HR_TrainingLesson A WITH(NOLOCK) Where  \n A.Status=1  And Exists( \nSelect 1 From HR_TrainingLayout L WITH(NOLOCK) Where Year(GETDATE())=L.LayoutYear And Month(GETDATE())=L.LayoutMonth \n And Exists(Select 1 From dbo.f_splitstr(L.LessonID,',') F Where F.F1=A.ID) \n) \nOrder By A.TopTime Desc,A.OrderID Desc \n";
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, null, Rel);
            return Rel;
        }
        /// <summary>
				/// 查询学习日志
				/// </summary>
				/// <param name="Top">取前几条</param>
				/// <returns>学习日志</returns>
        public DataTable StudyLog(int Top)
        {
            // The study log is always for the current user, bound as @UserID.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The Where test on L.Status=1 drops study rows whose lesson is missing or not
            // enabled, so the left join behaves like an inner join here.
            string SQL = " Select " + (Top > 0 ? "Top " + Top : string.Empty) + " A.* ,\nL.LessonName \n From TR_LessonStudy A WITH(NOLOCK)  Left Join HR_TrainingLesson L WITH(NOLOCK) On A.LessonID=L.ID Where L.Status=1 And A.StudentID=@UserID \n";
            // The most recently ended study sessions come first, and Top keeps only that many.
            SQL += "  Order by A.EndDate Desc ";
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            return Rel;
        }
        /// <summary>
				/// 查询阅读记录
				/// </summary>
				/// <param name="ht">查询参数</param>
				/// <param name="Top">取前几条</param>
				/// <returns>阅读记录(UserName,DepartmentName,AncestorName,ReadDate)</returns>
        public DataTable UpLog(Hashtable ht, int Top)
        {
            // The SQL references @LessonID, which only the hashtable turned into parameters can
            // supply, so the caller must put the lesson ID there.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
			// Reads Office_ReadLog rows tagged DataTable='HR_TrainingLesson_UP' for the lesson.
			// The user and department come from left joins, so a deleted user leaves null names
			// but keeps the row.
			string SQL = " Select  " + (Top > 0 ? "Top " + Top : string.Empty) + " \nU.UserName,D.DepartmentName,D.AncestorName,A.ReadDate From Office_ReadLog A WITH(NOLOCK) \nLeft Join System_Users U WITH(NOLOCK) On A.ReadUserID=U.UserID \nLeft Join System_Department D WITH(NOLOCK) On U.DepartmentID=D.DepartmentID \nWhere A.DataTable='HR_TrainingLesson_UP' And A.CID=@LessonID \n";
			SQL += "  Order by A.ID Desc ";
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            return Rel;
        }
        /// <summary>
        /// 阅读(计数+增加阅读记录)
        /// </summary>
        /// <param name="ID">主键</param>
        public DataTable Read(long ID)
        {
            // One batch: it first raises Hits by one (a null Hits is treated as 0 and becomes 1),
            // but only for an enabled lesson. It then selects that lesson with the current user's
            // TR_LessonStudy row and test status. Because the update runs first, the returned row
            // already shows the new hit count. A disabled or unknown ID changes nothing and
            // returns an empty table. If the user has never studied the lesson, the S.* and UT
            // columns are null.
            string SQL = "Update HR_TrainingLesson Set Hits=IsNull(Hits,0)+1 Where ID=@ID And [Status]=1 \n" +
                        "Select A.*,\n" +
                        "C.ClassName,T.ID TestPaperID,T.TestPaperName,\n" +
                        "S.ID UserLessonID,S.BeginDate,S.StudiesMinute,S.EndDate,S.FinishDate,\n" +
                        "S.Status SutdyStatus,S.RecordStatus,S.SurveyStatus,S.Remark RecordText,S.UserTestPaperID,UT.TestStatus \n" +
                        "From HR_TrainingLesson A WITH(NOLOCK) \n" +
                        "Left Join HR_TrainingClass C WITH(NOLOCK) On A.ClassID=C.ClassID \n" +
                        "Left Join Exam_TestPaper T WITH(NOLOCK)  On A.TestID=T.ID \n" +
                        "Left Join TR_LessonStudy S WITH(NOLOCK) On A.ID=S.LessonID And S.StudentID=@UserID \n" +
                        "Left Join Exam_UserTestPaper UT WITH(NOLOCK) On S.UserTestPaperID=UT.ID   \n" +
						"Left Join HR_TrainingTeacher TC WITH(NOLOCK) On A.TeacherID=TC.TeacherID \n" +
                        "Where A.Status=1 And A.ID=@ID \n";
            // @ID appears in both the update and the select, and one named parameter serves both.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            ReturnCode rc = new ReturnCode();
            return Rel;

        }
        /// <summary>
        /// 检查是否有班级在使用此课程,停用课程
        /// </summary>
        /// <param name="LessonID">课程ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode ChkStopStatus(long LessonID)
        {
            // Finds enabled (Status=1) study classes linked to the lesson through
            // Office_RelateUser rows with TableName 'TR_StudyClass_Lesson' and CID equal to the
            // lesson ID.
            string SQL = "Select * From TR_StudyClass WITH(NOLOCK) Where ID IN( Select RelateID From Office_RelateUser WITH(NOLOCK) Where TableName='TR_StudyClass_Lesson' And CID=@LessonID ) And Status=1 ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", SqlDbType.BigInt, 0, LessonID);
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            ReturnCode rc = new ReturnCode();
            // Any linked class makes the result refuse: Code -100, with a Summary naming the
            // classes' StudyClassName values followed by the message text. This method only
            // checks; the lesson's status is not changed here, so the caller must stop the lesson
            // itself on Code 100.
            if (Rel.Rows.Count > 0)
            {
                rc.Code = -100;
                rc.Summary = PublicFunction.Table2Str(Rel, "StudyClassName") + "使用了本课程，不能停用！";
            }
            else
                rc.Code = 100;
            return rc;
        } 
        /// <summary>
				/// 查询(报表)
				/// </summary>
				/// <param name="Conditon">查询条件</param>
				/// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
        public DataTable ReportQuery(string Conditon)
        {
            // One row per TR_LessonStudy record. The inner join on System_UserDepartmentRight
            // keeps only students in departments the current user has rights to, with the user ID
            // put into the text as a number. "U.IsDifficulty !=3" also drops rows whose
            // IsDifficulty is null or whose user is missing, because comparisons with NULL are not
            // true. FinishScore is shown only when the study Status is 2, and TestStatusName
            // covers test statuses 2 to 5, with null for any other.
            string SQL = " Select A.* ,\nCase When A.IsTop=1 Then '推荐' Else Null End As TopName,Case When A.Status=2 Then A.Score Else Null End As FinishScore,\nU.UserName,D.AncestorName,D.DepartmentName,B.LessonName,B.TeacherName,\nE.TotalScore,T.PassScore,E.TestStatus,Case When E.TestStatus=4 Then '阅卷中' When E.TestStatus=5 Then '已完成' When E.TestStatus=3 Then '考试中' When E.TestStatus=2 Then '未开始' Else Null End TestStatusName,P1.ParamValueName BusinessName,\nC.ClassName,B.LessonScore,B.AttendScore As LessonAttendScore,B.LessonDepict,\nP.ParamValueName As PostName,S.ParamValueName As StatusName \n From TR_LessonStudy A WITH(NOLOCK)  Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID \n Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID \n Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30 And U.Post =P.ParamValueID \n Left Join System_ParamValue P1 WITH(NOLOCK) On P1.ParamTypeID='10400501' And U.Business =P1.ParamValue \n Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID=104030 And IsNull(A.Status,0) =S.ParamValueID \n Left Join HR_TrainingLesson B WITH(NOLOCK) On A.LessonID=B.ID \n Left Join HR_TrainingClass C WITH(NOLOCK) On B.ClassID=C.ClassID \n Left Join Exam_UserTestPaper E WITH(NOLOCK) On A.UserTestPaperID=E.ID \n Left Join Exam_TestPaper T WITH(NOLOCK) ON E.TestPaperID=T.ID \n Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + " And D.DepartmentID=DR.DepartmentID  Where 1=1  And U.IsDifficulty !=3 \n";
            if (Conditon != null)
                SQL += Conditon;
            SQL += "  Order by A.IsTop Desc,A.TopTime Desc, A.FinishDate Desc, D.OrderStr,U.WorkDate ";
            DataTable Rel = new DataTable();
            // The appended condition can't use @ placeholders, since no parameter list is passed.
            DataSource.Query(SQL, null, Rel);
            return Rel;
        }
        /// <summary>
        /// 查询(报表)
        /// </summary>
        /// <param name="StudyClassID">培训班级ID</param>
        /// <returns>课程(ID,ClassID,LessonName,Status,CreateUserID,CreateTime,StatusName)</returns>
        public DataTable ReportQuery(long StudyClassID)
        {
            string SQL = " Select A.* ,A.Score FinishScore,\nU.UserName,D.AncestorName,D.DepartmentName,B.LessonName,B.TeacherName,\nE.TotalScore,T.PassScore,E.TestStatus,C.ClassName,B.LessonScore,B.AttendScore As LessonAttendScore,B.LessonDepict,\nP.ParamValueName As PostName,S.ParamValueName As StatusName \n From TR_LessonStudy A WITH(NOLOCK)  Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID \n Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID \n Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30 And U.Post =P.ParamValueID \n Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID=104030 And IsNull(A.Status,0) =S.ParamValueID \n Left Join HR_TrainingLesson B WITH(NOLOCK) On A.LessonID=B.ID \n Left Join HR_TrainingClass C WITH(NOLOCK) On B.ClassID=C.ClassID \n Left Join Exam_UserTestPaper E WITH(NOLOCK) On A.UserTestPaperID=E.ID \n Left Join Exam_TestPaper T WITH(NOLOCK) ON E.TestPaperID=T.ID \n Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + " And D.DepartmentID=DR.DepartmentID  Where 1=1  And U.IsDifficulty !=3 \n";
            // Restricts the rows to lessons linked to the study class and to students enrolled in
            // it. The one @StudyClassID parameter serves both subqueries.
            SQL += " And A.LessonID IN(Select CID From Office_RelateUser WITH(NOLOCK) Where TableName='TR_StudyClass_Lesson' And RelateID=@StudyClassID) And A.StudentID IN(Select StudentID From TR_StudyClassStudy WITH(NOLOCK) Where StudyClassID=@StudyClassID) \n";
            // Rows are grouped by department order string, then ordered by the student's WorkDate.
            SQL += "  Order by D.OrderStr,U.WorkDate ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StudyClassID", SqlDbType.BigInt, 0, StudyClassID);
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, pl, Rel);
            return Rel;
        }
        #region 学员主页课程列表
        /// <summary>
        /// Returns an "And Exists" fragment for a query whose lesson alias is A. A lesson passes if
        /// any Office_RelateUser row grants it to everyone (TypeID 0), or to the session user by ID
        /// (1), department (2), role (3), post (4) or business (5). For example, a lesson with a
        /// TypeID=2 row whose CID equals the user's DepartmentID is visible. A missing
        /// Session["UserID"] makes ToString throw a NullReferenceException.
        /// </summary>
        public string GetRelate
		{
			get
			{
				return " And Exists( Select 1 From ( \n  Select RelateID From Office_RelateUser WITH(NOLOCK) Where TypeID=0 And TableName='HR_TrainingLesson'\n" +
			"      UNION \n" +
			"       Select R.RelateID From Office_RelateUser R WITH(NOLOCK) Where R.TypeID=1 And R.TableName='HR_TrainingLesson' And R.CID="+HttpContext.Current.Session["UserID"].ToString()+" \n" +
			"      UNION \n" +
			"       Select R.RelateID From Office_RelateUser R WITH(NOLOCK) Where R.TypeID=2 And R.TableName='HR_TrainingLesson' And Exists(Select 1 From System_Users U WITH(NOLOCK) Where U.UserID="+HttpContext.Current.Session["UserID"].ToString()+" And R.CID=U.DepartmentID) \n" +
			"      UNION \n" +
			"       Select R.RelateID From Office_RelateUser R WITH(NOLOCK) Where R.TypeID=3 And R.TableName='HR_TrainingLesson' And Exists(Select 1 From System_RoleUser U WITH(NOLOCK) Where U.UserID="+HttpContext.Current.Session["UserID"].ToString()+" And R.CID=U.RoleID) \n" +
			"      UNION \n" +
			"       Select R.RelateID From Office_RelateUser R WITH(NOLOCK) Where R.TypeID=4 And R.TableName='HR_TrainingLesson' And Exists(Select 1 From System_Users U WITH(NOLOCK) Where U.UserID="+HttpContext.Current.Session["UserID"].ToString()+" And R.CID=U.Post) \n" +
			"     UNION \n" +
			"       Select R.RelateID From Office_RelateUser R WITH(NOLOCK) Where R.TypeID=5 And R.TableName='HR_TrainingLesson' And Exists(Select 1 From System_Users U WITH(NOLOCK) Where U.UserID='"+HttpContext.Current.Session["UserID"].ToString()+"' And  R.CID=U.Business ) \n " +
			") R Where R.RelateID=A.ID )\n ";
			}
		}

		/// <summary>
		/// Lists the lessons the current user may take: the visibility fragment comes first, then
		/// the caller's condition, both appended after "Where 1=1".
		/// </summary>
		public DataTable MyQuery(string Conditon)
		{
            string SQL = " Select A.* ,B.ClassName\n From HR_TrainingLesson A Left Join HR_TrainingClass B On A.ClassID=B.ClassID \n Where 1=1 \n" + this.GetRelate;
            if (Conditon != null)
                SQL += Conditon;
            // Lessons come in manual order (OrderID), then the newest ID.
            SQL += "  Order by A.OrderID Desc ,A.ID Desc ";
            DataTable Rel = new DataTable();
            DataSource.Query(SQL, null, Rel);
            return Rel;
        }
        /// <summary>
        /// 我要学的课程
        /// </summary>
        /// <param name="ht">ht["UserID"]用户到主表[学员主页课程列表]WHERE语句</param>
        /// <returns>课程</returns>
                public DataSet MyMust(Hashtable ht)
                {
                    // The "@UserID" key is added only when it is absent, so a caller may pass
                    // another user. Hashtable keys are expected to carry the @ prefix of the
                    // procedure parameters.
                    if (ht["@UserID"] == null)
                        ht.Add("@UserID", SystemUsers.UserID);
                    ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                    DataSet rel = new DataSet();
            // The procedure fills a DataSet, so it may return several result tables.
            DataSource.RunProc("TR_Lesson_MyMust", pl, rel);
            return rel;
        }
        /// <summary>
				/// 指定课程是否是我要学的课程
				/// </summary>
				/// <param name="LessonID">课程ID</param>	
				/// <returns>指定课程是否是我要学的课程</returns>
        public bool IsMyChoice(long LessonID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The result table and the procedure's return code both go to Data2Code, and the
            // answer is whether rc.Code ends up zero or greater.
            ReturnCode rc = DataSource.RunProc("TR_Lesson_IsStudyChoice", pl, dt);
            pl.clare();
            PublicFunction.Data2Code(dt, ref rc);
            return rc.Code >= 0;
        }
		/// <summary>
        /// 计划课程
        /// </summary>
        /// <param name="ht">ht</param>
        /// <returns>ReturnCode</returns>
                public ReturnCode PlanStudy(Hashtable ht)
                {
                    // Same pattern as MyMust: the current user is the default, and any other keys
                    // go to TR_Lesson_PlanStudy as parameters.
                    if (ht["@UserID"] == null)
                        ht.Add("@UserID", SystemUsers.UserID);
                    ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                    DataTable Rel = new DataTable();
                    ReturnCode rc = DataSource.RunProc("TR_Lesson_PlanStudy",pl, Rel);

                    // Data2Code gets rc by ref and also returns it, and the assignment keeps the
                    // returned value.
                    rc = PublicFunction.Data2Code(Rel, ref rc);

                    pl.clare();
                    return rc;
                }
                /// <summary>
                /// Runs the study procedure for one lesson, with the user taken straight from
                /// Session["UserID"] as a string and bound as BigInt. It throws if the session
                /// holds no UserID.
                /// </summary>
                public DataTable LessonStudy(long LessonID) {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable Rel = new DataTable();
            ReturnCode rc = DataSource.RunProc("HumanResource_Training_Lesson_Study", pl, Rel);
            pl.clare();
            return Rel;
        }
        /// <summary>
        /// 课程主页
        /// </summary>
        /// <param name="ht">ht</param>
        /// <returns>课程主页</returns>
                public DataSet LessonIndex(Hashtable ht)
                {
                    // Same default-user pattern, with the procedure filling a DataSet for the
                    // lesson home page.
                    if (ht["@UserID"] == null)
                        ht.Add("@UserID", SystemUsers.UserID);
                    ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                    DataSet Rel = new DataSet();
                    ReturnCode rc = DataSource.RunProc("TR_Lesson_Index", pl, Rel);
                    pl.clare();
                    return Rel;
                }

        /// <summary>
        /// 课程辅助材料下载
        /// </summary>
        /// <param name="ht">ht</param>
        /// <returns>课程辅助材料下载</returns>
                public DataTable Download(Hashtable ht)
                {
                   
                    // Here @UserID is always added from SystemUsers.UserID, so the hashtable
                    // should not also hold it.
                    ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                    pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                    DataTable Rel = new DataTable();
                    ReturnCode rc = DataSource.RunProc("HumanResource_Training_Course_Download", pl, Rel);
                    pl.clare();
                    return Rel;
                }
        public bool IsGoFinish(long LessonID)
        {
            // The batch returns one row (value 1) only when both checks pass. First, no course of
            // the lesson is unfinished for the user; ISNULL(S.Status,1) counts a course with no
            // study row as unfinished. Second, the user's StudiesMinute is at least the lesson's
            // AttendScore. For example, with courses 1 and 2, course 1 at Status 2 and no row for
            // course 2, course 2 counts as 1, so the result is false. A lesson with no courses
            // passes the first check.
            string SQL = "IF Not Exists(Select 1 From TR_Course A \n" +
                "\tLeft Join TR_CourseStudy S On A.ID=S.CourseID And S.StudentID=@UserID \n" +
                "\tWhere A.LessonID=@LessonID And ISNULL(S.Status,1) !=2 \n" +
                "\t) \n" +
                "\tBegin \n" +
                "\t--课件都已经完成,直接完成课程 \n" +
                "\tIF Exists( \n" +
                "\t\t\tSelect * From TR_LessonStudy A \n" +
                "\t\t\tLeft Join HR_TrainingLesson B On A.LessonID=B.ID \n" +
                "\t\t\tWhere A.LessonID=@LessonID And A.StudentID=@UserID And A.StudiesMinute>=B.AttendScore \n" +
                "\t\t) \n" +
                "\t\tBegin--课程学时达到学时要求 \n" +
                "\t\t\tSelect 1 \n" +
                "\t\tEnd\n" +
                "\tEnd \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(SQL, pl, dt);
            pl.clare();
            // The outcome is read only from whether any row came back.
            return dt.Rows.Count > 0;
        }


		public bool IsExistFinish(long ID)
		{
			// True when any student has a study record with Status 2 for the lesson. The long ID
			// is put into the SQL text as a number.
			string SQL = "Select Top 1 1 From TR_LessonStudy Where [Status]=2 And LessonID=" + ID;
			DataTable dt = new DataTable();
			DataSource.Query(SQL, null, dt);
			return dt.Rows.Count > 0;
		}

		#endregion

        /// <summary>
        /// 转换为SQL中的整数,无效时为NULL
        /// </summary>
        /// <param name="Value">值</param>
        /// <returns>整数字符串或NULL</returns>
        private static string ToSqlLong(object Value)
        {
            // Convert.ToString(null) gives "", which fails to parse and yields "NULL". "42" gives
            // "42", "4a" gives "NULL", and " 7 " gives "7", since the default number style allows
            // surrounding whitespace.
            long Number;
            return long.TryParse(Convert.ToString(Value), out Number) ? Number.ToString() : "NULL";
        }

        /// <summary>
        /// 增加课程
        /// </summary>
        /// <param name="ht">ht</param>
        /// <param name="TrainingUser">允许选修人员(TypeID,ListID)</param>
        /// <param name="CourseID">课件ID,逗号分隔</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Add(Hashtable ht, DataTable TrainingUser,string CourseID)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder Fields = new StringBuilder();
            StringBuilder Vals = new StringBuilder();
            int IsTop = 0;
            int iFileID = 0;//图片文件ID
            // Every statement below runs in one transaction, sent as a single Execute.
            string SQL = "Begin Transaction \n";
            // @LessonID carries the new row's identity to the statements after the insert, @RID is
            // the shared relate-group number, and @AttendScore holds the summed course minutes.
            SQL += "Declare @LessonID bigint,@RID bigint,@AttendScore int \n";
            SQL += "Insert Into HR_TrainingLesson\n(";
            // Hashtable.Add throws if the key already exists, so callers must not supply
            // CreateUserID themselves.
            ht.Add("CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            if (ht["AttendScore"] == null)
            {
                ht.Add("AttendScore", 0);
            }
            // Each key becomes a bracketed column name, with "]" doubled, and each value a quoted,
            // escaped literal; an empty string becomes NULL. Columns and values are appended in
            // the same pass, so they stay aligned whatever order the hashtable enumerates in.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                Fields.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace("]", "]]") + "],");
                    if (!myEnumerator.Value.ToString().Equals(""))
                    {
                        Vals.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                    }
                    else
                    {
                        Vals.Append("NULL,");
                    }
                // IsTop and PicFileID are picked up during the same pass to drive the TopTime
                // column and the file update.
                if(myEnumerator.Key.ToString()=="IsTop")
                {
                    IsTop=PublicFuction.CNullToInt(myEnumerator.Value.ToString());
                }
                if (myEnumerator.Key.ToString() == "PicFileID")
                    iFileID = PublicFuction.CNullToInt(myEnumerator.Value.ToString());
            }
            // One branch or the other always appends TopTime (now when IsTop is 1, otherwise
            // NULL), so the hashtable must not also contain TopTime or the insert would name it
            // twice.
            if (IsTop==1)
            {
                Fields.Append("[TopTime],");
                Vals.Append("'" + DateTime.Now.ToString()+ "',");
            }
            else
            {
                Fields.Append("[TopTime],");
                Vals.Append("NULL,");
            }
                if (!Fields.ToString().Equals(""))
                {
                    // Substring removes the trailing comma from both the column list and the value
                    // list.
                    SQL += Fields.ToString().Substring(0, Fields.ToString().Length - 1) + "\n)Values(\n" + Vals.ToString().Substring(0, Vals.ToString().Length - 1) + ")\n";
                }
            
            // Uploaded files of the current user that still have FileID<=0 get the picture's file
            // ID, or 0 when none was given. Because this is an update, SCOPE_IDENTITY on the next
            // line still returns the lesson's new identity.
            SQL += "Update System_File Set FileID=" + iFileID + " Where CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " And FileID<=0 \n ";
            SQL += "Select @LessonID=SCOPE_IDENTITY()  \n";
            // @RID is one past the current maximum (for example 40 becomes 41), and every relate
            // row this batch inserts shares it.
            SQL += "Select @RID=IsNull(Max(RID),0)+1 from Office_RelateUser \n --允许选修人员\n";
            // PowerType 0 adds the TypeID 0 / CID 0 row that the GetRelate fragment treats as
            // visible to everyone.
            if (ht["PowerType"] != null && PublicFuction.CNullToInt(ht["PowerType"]) == 0)
            {
                SQL += "Insert Into  Office_RelateUser(RID,TableName,RelateID,TypeID,CID)\n Values(@RID,'HR_TrainingLesson',@LessonID,0,0)\n";
            }
            // Each TrainingUser row becomes one relate row. Non-numeric TypeID or ListID values
            // are written as NULL by ToSqlLong.
            for (int i = 0; TrainingUser != null && TrainingUser.Rows != null && i < TrainingUser.Rows.Count; i++)
            {
                SQL += "Insert Into  Office_RelateUser(RID,TableName,RelateID,TypeID,CID)\n Values(@RID,'HR_TrainingLesson',@LessonID," + ToSqlLong(TrainingUser.Rows[i]["TypeID"]) + "," + ToSqlLong(TrainingUser.Rows[i]["ListID"]) + ")\n";
            }
            if (CourseID != null&& CourseID!="")
            {
                // Each comma-separated item is converted on its own, so "5,8,x" becomes
                // "5,8,NULL". A NULL inside IN matches nothing, so such items are simply ignored.
                string SafeCourseID = string.Join(",", Array.ConvertAll(CourseID.Split(','), s => ToSqlLong(s)));
                //计算培训课程的学时
                SQL += "Select @AttendScore=Sum(IsNull(A.MinTime,0)) From TR_Course A  Where A.ID IN(" + SafeCourseID + ") \n";
                // The chosen courses are moved to the new lesson, and the lesson's AttendScore
                // becomes the sum of their MinTime. If no listed ID matches, Sum gives NULL.
                SQL += "Update TR_Course Set LessonID=@LessonID Where ID IN(" + SafeCourseID + ") \n";
                SQL += "Update HR_TrainingLesson Set AttendScore=@AttendScore Where ID=@LessonID \n";

            } else
            {
                //需要补充的课程
                SQL += "Update HR_TrainingLesson Set Status=0 Where ID=@LessonID \n";
            }
            SQL += "Commit Transaction";
            // The operation log is written only on success, and it needs a LessonName key, because
            // a missing one makes ToString throw.
            rc = DataSource.Execute(SQL, null);
            if (rc.Code > 0)
                new SystemOperationLog().add("增加课程：" + ht["LessonName"].ToString());
            return rc;

        }

        /// <summary>
        /// 修改课程
        /// </summary>
        /// <param name="ht">ht</param>
        /// <param name="ID">主键</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Edit(Hashtable ht, string ID)
        {
            // UpdateUserID and UpdateTime go through the same loop as caller columns. As with Add,
            // the hashtable must not already contain these keys.
            ht.Add("UpdateUserID", HttpContext.Current.Session["UserID"].ToString());
            ht.Add("UpdateTime", DateTime.Now.ToString());
            StringBuilder 
            Vals = new StringBuilder();
            int IsTop = 0;
            int iFileID = 0;//图片文件ID
            // A non-numeric ID becomes "NULL", so every "Where ID=NULL" below matches no row.
            string LessonID = ToSqlLong(ID);
            string SQL = "Begin Transaction \n";
            SQL += " Declare @OldPowerType  int \n";
            SQL += "Select @OldPowerType=PowerType From HR_TrainingLesson Where ID=" + LessonID + " \n";
            if (ht["LessonScore"] != null)
            {
                // When a new LessonScore is supplied, the edit procedure runs with the old row
                // still in place, before the update below.
                SQL += "Exec HumanResource_Training_Lesson_Edit @UserID=" + SystemUsers.UserID + ",@NewScore='" + ht["LessonScore"].ToString().Replace("'", "''") + "',@LessonID=" + LessonID + " \n";
            }
            SQL += "Update HR_TrainingLesson Set ";
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            // Builds the SET list from the hashtable. Unlike Add, a whitespace-only value also
            // becomes Null, because of the Trim.
            while (myEnumerator.MoveNext())
            {
                Vals.Append("\n [" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    Vals.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                    Vals.Append("Null,");
                if (myEnumerator.Key.ToString() == "IsTop")
                {
                    IsTop = PublicFuction.CNullToInt(myEnumerator.Value.ToString());
                }
                if (myEnumerator.Key.ToString() == "PicFileID")
                    iFileID = PublicFuction.CNullToInt(myEnumerator.Value.ToString());
            }
            // Every edit rewrites TopTime: now if IsTop is 1, otherwise null. So an edit that
            // leaves out IsTop clears TopTime.
            if (IsTop == 1)
            {
                Vals.Append("\n [TopTime]=");
                Vals.Append("'" + DateTime.Now.ToString() + "',");
            }
            else
            {
                Vals.Append("\n [TopTime]=");
                Vals.Append("null,");
            }
            if (!Vals.ToString().Equals(""))
            {
                // The trailing comma is cut off, and the update is limited to the sanitized lesson
                // ID.
                SQL += Vals.ToString().Substring(0, Vals.ToString().Length - 1) + " \n Where ID=" + LessonID + " \n";
            }
            //修改允许选修 注意 不能讲学员也一起修改成员工
            if (ht["PowerType"] != null && PublicFuction.CNullToInt(ht["PowerType"]) == 1)
            {
                SQL += "Delete Office_RelateUser Where TableName='HR_TrainingLesson' And  RelateID=" + LessonID + " And TypeID=0 And CID=0 \n";
            } 
            // Same pending-file update as in Add, so the current user's files with FileID<=0 get
            // the new picture's ID, or 0.
            SQL += "Update System_File Set FileID=" + iFileID + " Where CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " And FileID<=0 \n ";
            SQL += "Commit Transaction";
            //报存日志
            new SystemOperationLog().add(SQL);
            // The full batch was logged before this call, whether or not it succeeds. The second
            // log entry is written only on success with a LessonName present.
            ReturnCode rc = DataSource.Execute(SQL, null);
            if (rc.Code > 0&& ht["LessonName"]!=null)
                new SystemOperationLog().add("修改课程为:"+ht["LessonName"].ToString() +",课程编号:"+ID);
            return rc;

        }
		#endregion
	}
}
