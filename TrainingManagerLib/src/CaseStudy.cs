/*
 * Handles study records for courses and lessons. The query methods return listings joined with
 * user, department, parameter-value and lesson or course names; the other methods pass the current
 * user to stored procedures that log study time, finish courses and lessons, and enrol in or
 * withdraw from elective lessons and training plans. The current user comes from
 * SystemUsers.UserID in most methods, but from the session's UserID in both StudyCourse overloads,
 * the long-ID LessonAccompLish overload and StudyClassApp. Rows returned by procedures are folded
 * into a ReturnCode through PublicFunction.Data2Code. Every condition string is appended to a
 * fixed Where 1=1 clause, ahead of the descending ID order.
 */
using System;
using System.Data;
using System.Web;
using System.Collections;
using BelleRia.Ado;
using BelleRia.Base;

namespace TrainingManagerLib
{
    /// <summary>
    /// 课程学习记录
    /// 课程学习，以课程为核心，章节和课件需要将顺序作出重要说明
    /// </summary>
    public class CaseStudy : BelleRia.BusinessBase
    {
        public CaseStudy()
            : base("TR_CaseStudy")
        {
        }
        public DataTable Query(string Conditon)
        {
            // Every join is a left join, so study rows without a matching user, department, lesson
            // or class still appear with null names. IsNull(A.Status,0) makes a missing status
            // match parameter value 0 in the status-name lookup.
            string sql = @" Select A.* ,
U.UserName,D.DepartmentName,B.LessonName,B.TeacherName,C.ClassName,B.AttendScore,B.LessonScore,
P.ParamValueName As PostName,S.ParamValueName As StatusName 
 From TR_CaseStudy A WITH(NOLOCK)  Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30 And U.Post =P.ParamValueID 
 Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID=104030 And IsNull(A.Status,0) =S.ParamValueID 
 Left Join HR_TrainingLesson B WITH(NOLOCK) On A.LessonID=B.ID 
 Left Join HR_TrainingClass C WITH(NOLOCK) On B.ClassID=C.ClassID 
 Where 1=1 
";
            // Conditon must start with And or Or and must contain no ordering, because Order by is
            // appended right after it.
            if (Conditon != null) sql += Conditon;
            sql += "  Order by A.ID Desc ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Reads TR_LessonStudy, not TR_CaseStudy. Besides the lesson fields, it adds the linked
        /// test paper's TestStatus and the lesson's picture file ID, and exposes the lesson's
        /// AttendScore under the name LessonAttendScore.
        /// </summary>
        public DataTable LessonQuery(string Conditon)
        {
            //LessonPicID 课程对应的图片
            string sql = @" Select A.* ,
U.UserName,D.AncestorName,D.DepartmentName,B.LessonName,B.TeacherName,T.TestStatus,
C.ClassName,B.LessonScore,B.AttendScore As LessonAttendScore,B.LessonDepict,
P.ParamValueName As PostName,S.ParamValueName As StatusName,B.PicFileID LessonPicID 
 From TR_LessonStudy A WITH(NOLOCK)  Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30 And U.Post =P.ParamValueID 
 Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID=104030 And IsNull(A.Status,0) =S.ParamValueID 
 Left Join HR_TrainingLesson B WITH(NOLOCK)  On A.LessonID=B.ID 
 Left Join HR_TrainingClass C WITH(NOLOCK) On B.ClassID=C.ClassID 
 Left Join Exam_UserTestPaper T WITH(NOLOCK) On A.UserTestPaperID=T.ID 
 Where 1=1 
";
            if (Conditon != null) sql += Conditon;
            sql += "  Order by A.ID Desc ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Reads course-level rows from TR_CourseStudy with the course name and MinTime. The
        /// business name is matched on the parameter's ParamValue text rather than on ParamValueID,
        /// unlike the post and status lookups.
        /// </summary>
        public DataTable ReportQuery(string Conditon)
        {
            string sql = @" Select A.* ,
U.UserName,D.AncestorName,D.DepartmentName,B.CourseName,
B.MinTime,P1.ParamValueName BusinessName,P.ParamValueName As PostName,S.ParamValueName As StatusName 
 From TR_CourseStudy A WITH(NOLOCK)  Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30 And U.Post =P.ParamValueID 
 Left Join System_ParamValue P1 WITH(NOLOCK) On P1.ParamTypeID='10400501' And U.Business =P1.ParamValue 
 Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID=104030 And IsNull(A.Status,0) =S.ParamValueID 
 Left Join TR_Course B WITH(NOLOCK) On A.CourseID=B.ID 
 Where 1=1 
";
            if (Conditon != null) sql += Conditon;
            sql += "  Order by A.ID Desc ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Lists TR_CourseStudyLog entries joined on the log's UserID, not on StudentID. No status
        /// lookup is made, so StatusName is absent from the result.
        /// </summary>
        public DataTable CourseLog(string Conditon)
        {
            string sql = @" Select A.* ,
U.UserName,D.AncestorName,D.DepartmentName,B.CourseName,
P1.ParamValueName As BusinessName,
P.ParamValueName As PostName
 From TR_CourseStudyLog A WITH(NOLOCK)  Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=30 And U.Post =P.ParamValueID 
 Left Join System_ParamValue P1 WITH(NOLOCK) On P1.ParamTypeID='10400501' And U.Business =P1.ParamValue 
 Left Join TR_Course B WITH(NOLOCK) On A.CourseID=B.ID 
 Where 1=1 
";
            if (Conditon != null) sql += Conditon;
            sql += "  Order by A.ID Desc ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }

        //判断课程是否已学
        public long GetStudyCourse(long LessonID)
        {
            // Scans the lesson's courses in the order QueryCourseCase returns them. The first row
            // with Status "2" and a non-empty HtmlURL is returned at once; otherwise the ID of the
            // first row that has an HtmlURL is kept. Example: rows (5, status 0, URL) and (7,
            // status 2, URL) return 7. Rows (5, status 0, URL) and (6, status 0, no URL) return 5.
            // A result of 0 means no course has an HtmlURL.
            DataTable dt = new Course().QueryCourseCase("And A.LessonID =" + LessonID + " \n");
            long CourseID = 0;
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                DataRow r = dt.Rows[i];
                if (r["Status"].ToString().Equals("2") && !string.IsNullOrEmpty(r["HtmlURL"].ToString()))//学过了当前学的课
                    return PublicFuction.CNullToInt64(r["ID"]);
                else if (CourseID <= 0 && !string.IsNullOrEmpty(r["HtmlURL"].ToString()))
                    CourseID = PublicFuction.CNullToInt64(r["ID"]);//记下第一个未读也有HTMLURL的课程
            }
            return CourseID;
        }
        /// <summary>
        /// 最近学过的课程
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataSet RecentStudy(Hashtable ht)
        {
            // @UserID is filled only when absent, so a caller may ask for another user's recent
            // lessons. The key must carry the @ prefix for this check to find it.
            if (ht["@UserID"] == null) ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataSet ds = new DataSet();
            // Every result set the procedure returns is loaded into the DataSet.
            BelleRia.DataSource.RunProc("TR_Lesson_Recent", pl, ds);
            pl.clare();
            return ds;
        }

        /// <summary>
        /// 学习课程（封装数据，获取课件）
        /// </summary>
        /// <param name="CourseID"></param>
        /// <returns></returns>
        public DataTable StudyCourse(long CourseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CourseID", System.Data.SqlDbType.BigInt, 0, CourseID);
            // This overload reads the user from the session, not from SystemUsers. If the session
            // holds no UserID, the ToString call throws.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            BelleRia.DataSource.RunProc("HumanResource_Training_Course_Study", pl, dt);
            pl.clare();
            return dt;
        }

        public DataTable StudyCourse(Hashtable ht)
        {
            // The caller's table supplies the procedure's other parameters, and the session user
            // is appended as @UserID.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            BelleRia.DataSource.RunProc("HumanResource_Training_Course_Study", pl, dt);
            pl.clare();
            return dt;
        }


        /// <summary>
        /// 获取打包课程所用
        /// </summary>
        /// <param name="CourseID"></param>
        /// <returns></returns>
        public DataTable DowloadCourse(long CourseID)
        {
            // Calls the same procedure as StudyCourse, but takes the user from SystemUsers.UserID
            // instead of reading the session directly.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CourseID", System.Data.SqlDbType.BigInt, 0, CourseID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.RunProc("HumanResource_Training_Course_Study", pl, dt);
            pl.clare();
            return dt;
        }

        /// <summary>
        /// 学习记录时间
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Study(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                // Data2Code may replace rc with a code and summary carried in the procedure's
                // result rows.
                rc = BelleRia.DataSource.RunProc("HumanResource_Training_Course_Time", pl, dt);
                rc = PublicFunction.Data2Code(dt, ref rc);
                // A code above 100 is returned unchanged. Otherwise, any returned row turns the
                // result into -99, with the first cell formatted as a yyyy-MM-dd HH:mm:ss time in
                // Summary.
                if (rc.Code > 100) return rc;//如果大于100返回
                if (dt.Rows.Count > 0)
                {
                    rc.Code = -99;
                    rc.Summary = PublicFuction.CNullToDate(dt.Rows[0][0], "yyyy-MM-dd HH:mm:ss");
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the procedure call, is reported as code -100
                // with its message.
                rc.Summary = e.Message;
                rc.Code = -100;
            }
            return rc;
        }

        public ReturnCode CourseAccompLish(long CourseID)
        {
            ParameterList pl = new ParameterList();
            // Finishes one course for the current user by ID. The procedure is the same one
            // CourseFinish uses, which takes its other parameters from a hashtable instead.
            pl.addParameter("@CourseID", System.Data.SqlDbType.BigInt, 0, CourseID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            return BelleRia.DataSource.RunProc("HumanResource_Training_Course_Finish", pl);
        }

        /// <summary>
        /// 课程完成
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode CourseFinish(Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            return BelleRia.DataSource.RunProc("HumanResource_Training_Course_Finish", pl);
        }

        /// <summary>
        /// 课程完成，如果没完成全部课程，自动学下一课
        /// </summary>
        /// <param name="LessonID"></param>
        /// <returns></returns>
        public ReturnCode LessonAccompLish(long LessonID, out string TestStatus, out long UserTestPaperID, out DataTable dt)
        {
            // The out values are set first, so they keep empty and 0 when the procedure fails or
            // returns no rows.
            TestStatus = string.Empty;
            UserTestPaperID = 0L;
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", System.Data.SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            dt = new DataTable();
            ReturnCode mc = BelleRia.DataSource.RunProc("HumanResource_Training_Lesson_Finish", pl, dt);
            // Data2Code can overwrite mc from the result rows. TestStatus and UserTestPaperID are
            // read only when the final code is zero or more and at least one row exists. The paper
            // ID goes through CNullToInt before widening to long.
            PublicFunction.Data2Code(dt,ref mc);
            if (mc.Code >= 0 && dt.Rows.Count > 0)
            {
                TestStatus = dt.Rows[0]["TestStatus"].ToString();
                UserTestPaperID = PublicFuction.CNullToInt(dt.Rows[0]["UserTestPaperID"]);
            }
            pl.clare();
            return mc;
        }

        /// <summary>
        /// 课程完成，如果没完成全部课程，自动学下一课
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode LessonAccompLish(Hashtable ht, out string TestStatus, out long UserTestPaperID, out DataTable dt)
        {
            TestStatus = string.Empty;
            UserTestPaperID = 0L;
            // @UserID defaults to SystemUsers.UserID only when the caller did not pass one. The
            // other overload always uses the session user instead.
            if (ht["@UserID"] == null)
                ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            dt = new DataTable();
            ReturnCode mc = BelleRia.DataSource.RunProc("HumanResource_Training_Lesson_Finish", pl, dt);
            PublicFunction.Data2Code(dt, ref mc);
            if (mc.Code >= 0 && dt.Rows.Count > 0)
            {
                TestStatus = dt.Rows[0]["TestStatus"].ToString();
                UserTestPaperID = PublicFuction.CNullToInt(dt.Rows[0]["UserTestPaperID"]);
            }
            pl.clare();
            return mc;
        }

        #region 选修课程相关
        //选课
        public ReturnCode Choice(long LessonID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", System.Data.SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // Enrols the current user in an elective lesson. The code returned is whatever
            // Data2Code derives from the procedure's reply.
            ReturnCode rc = BelleRia.DataSource.RunProc("TR_Lesson_Choice", pl, dt);
            PublicFunction.Data2Code(dt,ref rc);
            pl.clareParameters();
            return rc;
        }

        //撤消选课
        public ReturnCode BackChoice(long LessonID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", System.Data.SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.RunProc("TR_Lesson_Cancel", pl, dt);
            PublicFunction.Data2Code(dt, ref rc);
            pl.clareParameters();
            // The operation log gets an entry only for a positive code, recording the withdrawn
            // lesson's ID.
            if (rc.Code > 0)//增加日志记录
                new SystemOperationLog().add("撤消选修课程" + LessonID);
            return rc;
        }

        public ReturnCode DelUserLessonChoice(long ID)
        {
            ParameterList pl = new ParameterList();
            // The ID here is a study-record ID sent as @StudyID, not a lesson ID. A log entry is
            // written only when the code is positive.
            pl.addParameter("@StudyID", System.Data.SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode mc = BelleRia.DataSource.RunProc("HumanResource_Training_Lesson_DelStudy", pl);
            if (mc.Code > 0)//增加日志记录
                new SystemOperationLog().add("删除选修课程" + ID);
            return mc;
        }
        #endregion

        #region 培养方案相关
        //检索方案
        public DataTable LoadStudyClass(Hashtable ht)
        {
            // @UserID defaults to the current user. The procedure's ReturnCode is kept in rc but
            // not returned, so callers only see the filled table.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.RunProc("TR_StudyClass_LoadStudyClass", pl, dt);
            return dt;
        }

        //报名培养方案
        public ReturnCode StudyClassApp(long StudyClassID)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@StudyClassID", StudyClassID);

            // One batch inside one transaction. If the user has no TR_StudyClassStudy row for this
            // plan, it inserts one with status 0, but only when the plan ID is within the list
            // GetRelateID splices into the IN clause. It then sends an approval message to every
            // active user with an account who holds a role listed in System_WakeSetup for WakeType
            // 11. The message links to the plan's edit page on tab 4. The message insert runs even
            // when the plan filter added no study row. Both inserts are skipped when a record
            // already exists.
            string sql = @"Begin Transaction
Declare @UserID bigint ,@StudyClassID bigint 
 Select @UserID=" + HttpContext.Current.Session["UserID"].ToString() + ",@StudyClassID=" + StudyClassID + @" 
IF Not Exists(Select top 1 ID From TR_StudyClassStudy WITH(NOLOCK) Where StudyClassID=@StudyClassID  And StudentID=@UserID)
Begin 
     Insert Into TR_StudyClassStudy (StudentID,StudyClassID,AppTime,Status,CreateUserID)
     Select @UserID,@StudyClassID,GetDate(),0,@UserID From TR_StudyClass 
          Where ID=@StudyClassID And ID IN(
" + (new StudyClass().GetRelateID) + @"
) 
 Insert Into System_TimeMessage(ToUserID,SendUserID,Content,Location,TypeID,WorkID,SendDateTime,WakeDateTime,BusinessDateTime,Remark)
Select A.UserID,@UserID,A.UserName+'申请参加('+B.StudyClassName+')培训需要您进行审批',
'javascript:window.open(IPATH+''/OfficeManagement/TrainingManager/StudyClassEdit.aspx?ID=" + StudyClassID + @"&TabIndex=4'');',
'104030',@StudyClassID,GetDate(),GetDate(),GetDate(),'' From System_Users A WITH(NOLOCK) Left Join TR_StudyClass B WITH(NOLOCK) On B.ID=" + StudyClassID + @" Where A.UserID IN( 
 Select UserID From System_RoleUser WITH(NOLOCK) Where RoleID IN( 
 Select Roles From System_WakeSetup WITH(NOLOCK) Where WakeType=11 
 ) 
)
 And A.UserStatus=1 And A.Account Is Not Null 
End 
Commit Transaction";
            return BelleRia.DataSource.Execute(sql, null);
        }
        #endregion
    }
}
