/*
 * Reads and writes study classes in TR_StudyClass by building T-SQL text and running it through
 * DataSource, either as ad hoc queries or as stored procedures. The listing methods append a
 * caller-supplied condition after "Where 1=1", so each condition must begin with And. Per-user
 * views take the current user from SystemUsers.UserID or from the session's UserID. MyQuery
 * narrows classes with the subquery text that GetRelateID builds from Office_RelateUser. Add and
 * Edit each send one transactional batch that writes the class row and its Office_RelateUser
 * links, and log the operation only when the returned Code is positive.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Text;
using System.Collections;
using System.Web;

namespace TrainingManagerLib
{
    /// <summary>
    /// Hands the table name TR_StudyClass to BusinessBase; every query in this class runs through
    /// DataSource.
    /// </summary>
    public class StudyClass : BusinessBase
    {
        public StudyClass()
            : base("TR_StudyClass")
        { 
        }

        /// <summary>
        /// Returns classes with the names of their test paper and retest paper, which come from
        /// joining Exam_TestPaper twice as T and R. Conditon is appended as raw text after Where
        /// 1=1, so it must start with And and may refer to A, T or R; null adds no filter. Classes
        /// with IsTop set come first, ordered by newest TopTime, then by descending ID.
        /// </summary>
        public DataTable Query(string Conditon)
        {
            string sql = @" Select A.*,T.TestPaperName,R.TestPaperName ReTestPaperName,
 Case 
When A.Status =1 then '启用' 
 When A.Status =0 then '停用' End As StatusName 
 From TR_StudyClass A WITH(NOLOCK) 
 Left Join Exam_TestPaper T WITH(NOLOCK) On A.TestID=T.ID 
 Left Join Exam_TestPaper R WITH(NOLOCK) On A.ReTestID=R.ID 
 Where 1=1 
";
            if (Conditon != null)
                sql = sql + Conditon;
            sql = sql + @"  Order by A.IsTop Desc,A.TopTime Desc, A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt;
        }

        /// <summary>
        /// Returns the same rows in the same order as Query, but selects only the class columns and
        /// the status label, without the paper names. The T and R joins remain, so a condition may
        /// still filter on them.
        /// </summary>
        public DataTable QuerySmart(string Conditon)
        {
            string sql = @" Select A.*,
 Case 
  When A.Status =1 then '启用' 
  When A.Status =0 then '停用' End As StatusName 
 From TR_StudyClass A WITH(NOLOCK) 
 Left Join Exam_TestPaper T WITH(NOLOCK) On A.TestID=T.ID 
 Left Join Exam_TestPaper R WITH(NOLOCK) On A.ReTestID=R.ID 
 Where 1=1 
";
            if (Conditon != null)
                sql = sql + Conditon;
            sql = sql + @"  Order by A.IsTop Desc,A.TopTime Desc,A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt;
        }


        public int GetStudyUserCount(string StudyClassID)
        {
            // Counts enrolment rows with Status 1 or higher for the class. The ID string passes
            // through CNullToInt64 before it is concatenated, so the SQL receives a number; for
            // example "15" yields StudyClassID=15.
            string sql = "Select Count(*) UserCount From TR_StudyClassStudy WITH(NOLOCK) Where Status>=1 And StudyClassID=" + PublicFuction.CNullToInt64(StudyClassID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            // Returns 0 when the query returns no row.
            if (dt.Rows.Count > 0) return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else return 0;
        }

        /// <summary>
        /// Runs TR_Main_Index for the current user and returns the table that the procedure fills.
        /// </summary>
        public DataTable GetMainIndex()
        {   
            DataTable dt=new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("TR_Main_Index", pl, dt);
            return dt;
        }

        public DataTable StudyIng(string Condition)
        {
            // Restricts the result to enabled classes the current user is studying. These are
            // classes where the user has an enrolment with Status 1, plus enabled classes with
            // AppType 0 and PowerType 0 for which the user has no enrolment row at all. The Union
            // merges both ID sets. The caller's Condition comes before this filter.
            Condition = Condition + @"  And A.Status=1 And Exists(
Select 1 From (
Select StudyClassID From TR_StudyClassStudy T WITH(NOLOCK) Where T.StudentID=" + SystemUsers.UserID + @" And T.Status=1 
Union
Select T.ID StudyClassID From TR_StudyClass T WITH(NOLOCK) Where T.AppType=0 And T.PowerType=0 And T.Status=1 And Not Exists(Select 1 From TR_StudyClassStudy TS WITH(NOLOCK) Where TS.StudentID=" + SystemUsers.UserID + @" And T.ID=TS.StudyClassID )  
) T Where T.StudyClassID=A.ID 
) 
";
            // MyQueryList runs the combined filter, so the rows carry the user's enrolment
            // columns.
            return MyQueryList(Condition);
        }

        public DataTable MyQueryList(string Conditon)
        {
            // Lists classes together with the session user's enrolment. The enrolment join matches
            // on both the class and the student, so classes the user never joined still appear,
            // with null B columns. StudyStatusName is looked up in System_ParamValue, and a null
            // StudyStatus is treated as 0. StudyDay counts whole days from BeginDate to now. The
            // query requires an HTTP session that holds UserID.
            string sql = @" Select A.*,
A.ID StudyClassID,A.TestID StudyTestID,T.MoveOutWeb,
B.UserTestPaperID,
B.StudyStatus,P2.ParamValueName As StudyStatusName,B.ActionDepict,
B.Score,DateDiff(Day,B.BeginDate,GetDate()) As StudyDay, B.BeginDate,B.EndDate,B.FinishDate,B.StudiesMinute,C.TestStatus,
 Case When A.Status =1 then '启用' 
 When A.Status =0 then '停用' End As StatusName 
 From TR_StudyClass A WITH(NOLOCK) 
 Left Join TR_StudyClassStudy B WITH(NOLOCK) On A.ID=B.StudyClassID And B.StudentID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
	Left Join System_ParamValue P2 WITH(NOLOCK) On P2.ParamTypeID='10403002' And IsNull(B.StudyStatus,0)=P2.ParamValue 
 Left Join Exam_UserTestPaper C WITH(NOLOCK) On B.UserTestPaperID=C.ID 
Left Join Exam_TestPaper T WITH(NOLOCK) On C.TestPaperID=T.ID 
 Where 1=1 
";
            if (Conditon != null)
                sql = sql + Conditon;
            sql = sql + @"  Order by A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt;
        }

        public DataTable StudyFinish(string Condition)
        {
            // Adds Status 2 and the current user's StudentID to Condition and lets
            // StudyClassStudy.Query run it, so the rows come back in that query's shape, not
            // MyQueryList's.
            Condition = Condition + @" And A.Status =2 And A.StudentID=" + SystemUsers.UserID + @" 
";
            return new StudyClassStudy().Query(Condition);
        }

        //审批流程所用到的方法
        public DataSet QueryAppList(Hashtable ht)
        {
            // Sets @UserID to the current user only when the caller has not supplied one, which
            // modifies the caller's hashtable in place. Every entry then becomes a parameter of
            // TR_StudyClass_AppList, and the DataSet receives the procedure's result sets.
            DataSet ds = new DataSet();
            if (ht["@UserID"] == null)
                ht.Add("@UserID", SystemUsers.UserID);

            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataSource.RunProc("TR_StudyClass_AppList", pl, ds);
            return ds;
        }


        public DataTable MyQuery(string Conditon)
        {
            // Has the same columns and joins as MyQueryList. A.ID must be in the set that
            // GetRelateID returns: classes open to everyone or linked to the session user, their
            // department, a role or their post.
            string sql = @" Select A.*,
A.ID StudyClassID,A.TestID StudyTestID,T.MoveOutWeb,
B.UserTestPaperID,
B.StudyStatus,P2.ParamValueName As StudyStatusName,B.ActionDepict,
B.Score,DateDiff(Day,B.BeginDate,GetDate()) As StudyDay, B.BeginDate,B.EndDate,B.FinishDate,B.StudiesMinute,C.TestStatus,
 Case When A.Status =1 then '启用' 
 When A.Status =0 then '停用' End As StatusName 
 From TR_StudyClass A WITH(NOLOCK) 
 Left Join TR_StudyClassStudy B WITH(NOLOCK) On A.ID=B.StudyClassID And B.StudentID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
	Left Join System_ParamValue P2 WITH(NOLOCK) On P2.ParamTypeID='10403002' And IsNull(B.StudyStatus,0)=P2.ParamValue 
 Left Join Exam_UserTestPaper C WITH(NOLOCK) On B.UserTestPaperID=C.ID 
Left Join Exam_TestPaper T WITH(NOLOCK) On C.TestPaperID=T.ID 
 Where 1=1 
 And A.ID IN(" + GetRelateID + @") 
";
            if (Conditon != null)
                sql = sql + Conditon;
            sql = sql + @"  Order by A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt;

        }
        public DataTable QueryClassLesson(string Conditon)
        {
            // Lists lessons with their class name, the session user's TR_LessonStudy record and
            // the paper's TestStatus. Lessons without a study record keep null study columns. Rows
            // are ordered by OrderID, then by ID, both descending.
            string sql = @" Select A.* ,C.UserTestPaperID,B.ClassName,C.BeginDate,C.EndDate,C.StudiesMinute,C.Score,T.TestStatus 
 From HR_TrainingLesson A WITH(NOLOCK)  Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID 
 Left Join TR_LessonStudy C WITH(NOLOCK) On A.ID=C.LessonID And C.StudentID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
 Left Join Exam_UserTestPaper T WITH(NOLOCK) On C.UserTestPaperID=T.ID 
 Where 1=1 
";
            if (Conditon != null)
                sql = sql + Conditon;
            sql = sql + @"  Order by A.OrderID Desc ,A.ID Desc ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt;
        }

        /// <summary>
        /// Parameterised wrapper over TR_StudyClass_Lesson for one class and the current user. A
        /// long argument selects this overload, not the string one.
        /// </summary>
        public DataTable GetClassLesson(long StudyClassID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@StudyClassID", SqlDbType.BigInt, 0, StudyClassID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("TR_StudyClass_Lesson", pl, dt);
            return dt;
        }

        public DataTable GetClassLessonSmart(long ID)
        {
            // Lists the lessons linked to one class. The links are Office_RelateUser rows with
            // TableName TR_StudyClass_Lesson, where RelateID is the class and CID is the lesson.
            // When the lesson has no TeacherName of its own, the name comes from
            // HR_TrainingTeacher. The class ID is bound as @StudyClassID.
            string sql = @" Select TC.ID StudyClassID,
A.ID,A.LessonName,A.TestID,A.PicFileID,
A.TeacherID,
Case When A.TeacherName Is Null Then TT.TeacherName Else A.TeacherName End TeacherName
From TR_StudyClass TC WITH(NOLOCK) 
Inner Join Office_RelateUser R WITH(NOLOCK) On R.TableName='TR_StudyClass_Lesson' And R.RelateID=TC.ID
Inner Join HR_TrainingLesson A WITH(NOLOCK) On R.CID=A.ID
Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID 
Left Join HR_TrainingTeacher TT WITH(NOLOCK) On A.TeacherID=TT.TeacherID
Where TC.ID=@StudyClassID 
Order by A.IsTop Desc,A.TopTime Desc ,A.ID Desc 
";
            ParameterList parM = new ParameterList();
            parM.addParameter("@StudyClassID", SqlDbType.BigInt, 0, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sql,parM,dt);
            parM.clareParameters();
            return dt;
        }

        public DataTable GetClassLesson(string CIDS)
        {
            // Works like GetClassLessonSmart but for several classes, and adds the current user's
            // lesson progress and test status. CIDS passes through FormatIN before it is placed
            // inside IN(...), while the user ID is bound as @UserID. Rows are ordered by OrderID,
            // then by ID, both descending.
            string sql = @" Select TC.ID StudyClassID,
A.ID,A.LessonName,A.TestID,A.PicFileID,
A.TeacherID,Case When A.TeacherName Is Null Then TT.TeacherName Else A.TeacherName End TeacherName,
C.UserTestPaperID,B.ClassID,B.ClassName,
C.BeginDate,C.EndDate,
C.Status,
C.StudiesMinute,C.Score,T.TestStatus 
From TR_StudyClass TC WITH(NOLOCK) 
Inner Join Office_RelateUser R WITH(NOLOCK) On R.TableName='TR_StudyClass_Lesson' And R.RelateID=TC.ID
Inner Join HR_TrainingLesson A WITH(NOLOCK) On R.CID=A.ID
Left Join HR_TrainingClass B WITH(NOLOCK) On A.ClassID=B.ClassID 
Left Join TR_LessonStudy C WITH(NOLOCK) On A.ID=C.LessonID And C.StudentID=@UserID
Left Join Exam_UserTestPaper T WITH(NOLOCK) On C.UserTestPaperID=T.ID 
Left Join HR_TrainingTeacher TT WITH(NOLOCK) On A.TeacherID=TT.TeacherID
Where TC.ID IN(" + PublicFuction.FormatIN(CIDS) + @") 
Order by A.OrderID Desc ,A.ID Desc 
";
            ParameterList parM = new ParameterList();
            parM.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, parM, dt);
            parM.clareParameters();
            return dt;
        }

        /// <summary>
        /// 是否已经存在结训的班了
        /// </summary>
        public bool IsExistFinish(long ID)
        {
            // Top 1 stops at the first enrolment with Status 2, so the method is true as soon as
            // one such row exists. ID is a long, so the concatenated SQL holds a number.
            string sql = "Select Top 1 1 From TR_StudyClassStudy WITH(NOLOCK) Where [Status]=2 And StudyClassID=" + ID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt.Rows.Count > 0;
        }

        public ReturnCode Add(Hashtable ht, DataTable TrainingUser, string LessonID)
        {
            // Builds a single batch under XACT_ABORT and a transaction, so an error in any
            // statement rolls back the class row and every link inserted with it.
            ReturnCode rc = new ReturnCode();

            StringBuilder F = new StringBuilder();
            StringBuilder V = new StringBuilder();

            StringBuilder sb = new StringBuilder();

            sb.Append(@"Set XACT_ABORT On 
Begin Transaction 
Declare @CreditScore Money,@LessonCount int 
Insert Into TR_StudyClass
(");
            // Adds the current user as the UserID column. Hashtable.Add throws ArgumentException
            // if the caller has already put UserID in ht.
            ht.Add("UserID", SystemUsers.UserID);
            string UserID = SystemUsers.UserID.ToString();
            IDictionaryEnumerator idict = ht.GetEnumerator();

            // Each key becomes a bracketed column name with ] doubled, and each value becomes a
            // quoted literal escaped by CStrToSqlStr; an empty value becomes NULL. F and V are
            // filled in the same pass, so columns and values stay aligned even though Hashtable
            // order is arbitrary.
            while (idict.MoveNext())
            {
                F.Append("[" + PublicFuction.CStrToSqlStr(idict.Key.ToString()).Replace("]", "]]") + "],");
                if (!idict.Value.ToString().Equals(""))
                {
                    V.Append("'" + PublicFuction.CStrToSqlStr(idict.Value.ToString()) + "',");
                }
                else
                {
                    V.Append("NULL,");
                }
            }
            if (!F.ToString().Equals(""))
            {
                // Drops the trailing comma from each list. For example, F "[A],[B]," and V
                // "'1',NULL," become ([A],[B]) Values('1',NULL).
                sb.Append(F.ToString().Substring(0, F.ToString().Length - 1) + "\n)Values(\n" + V.ToString().Substring(0, V.ToString().Length - 1) + ")\n");
            }

            // SCOPE_IDENTITY returns the ID of the class row just inserted in this batch, and the
            // statements below use it as @StudyClassID.
            sb.Append("Declare @StudyClassID bigint,@RID bigint \nSelect @StudyClassID=SCOPE_IDENTITY() \n");
            sb.Append("Select @RID=IsNull(Max(RID),0)+1 from Office_RelateUser WITH(NOLOCK) \n ");

            sb.Append("--允许选修人员\n");
            // A PowerType of 0 adds a TypeID 0, CID 0 link. GetRelateID treats such a link as open
            // to every user.
            if (PublicFuction.CNullToInt(ht["PowerType"]) == 0)
            {
                sb.Append("Insert Into  Office_RelateUser(RID,TableName,RelateID,TypeID,CID,CreateUserID)\n Values(@RID,'TR_StudyClass',@StudyClassID,0,0," + UserID + ")\n");
            }
            // Recomputed after the open link is inserted, so the lesson links get a new RID. Every
            // lesson row inserted by the Select below shares this one value. For example, with a
            // maximum RID of 40, the open link gets 41 and each lesson link gets 42.
            sb.Append("Select @RID=IsNull(Max(RID),0)+1 from Office_RelateUser WITH(NOLOCK) \n");

            // If no part of LessonID parses as a number, no lesson links are written and
            // CreditScore and LessonCount are not recalculated.
            LessonID = ToIdList(LessonID);
            if (!string.IsNullOrEmpty(LessonID))
            {
                sb.Append("Insert Into  Office_RelateUser(RID,TableName,RelateID,TypeID,CID,CreateUserID)\n" +
                    "Select @RID,'TR_StudyClass_Lesson',@StudyClassID,0,ID," + UserID + " From HR_TrainingLesson WITH(NOLOCK)  Where ID IN(" + LessonID + ") \n");
                // Sums LessonScore, with null as 0, and counts the chosen lessons, then stores
                // both totals on the new class.
                sb.Append(@"Select @CreditScore=Sum(IsNull(A.LessonScore,0)),@LessonCount=Count(*) From HR_TrainingLesson A WITH(NOLOCK) Where A.ID IN(" + LessonID + @") 
Update TR_StudyClass Set CreditScore=@CreditScore,LessonCount=@LessonCount Where ID=@StudyClassID 
"); 

            }


            sb.Append("Commit Transaction");
            // The log entry reads StudyClassName from ht, so a successful call expects that key to
            // be present.
            rc = DataSource.Execute(sb.ToString());
            if (rc.Code > 0)
                new SystemOperationLog().add("增加学习班：" + ht["StudyClassName"].ToString());
            return rc;
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes from each part, and keeps only the
        /// parts that parse as long, rejoined with commas. For example, "'3', 5,x,7" becomes
        /// "3,5,7". Null or empty input is returned unchanged.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids)) return ids;
            StringBuilder list = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim().Trim('\''), out id))
                {
                    if (list.Length > 0) list.Append(",");
                    list.Append(id);
                }
            }
            return list.ToString();
        }

        public ReturnCode UpdateStudyLessonCount(long StudyClassID)
        {
            StringBuilder sb = new StringBuilder();
            // Recomputes the class's credit total and lesson count from its linked lessons,
            // counting only lessons with Status 1. If no such lesson exists, Sum over no rows
            // gives a null CreditScore and Count gives 0. StudyClassID is a long, so the
            // concatenated text holds a number.
            sb.AppendLine(@"Declare 
@CreditScore Money,
@LessonCount int 
");
            sb.AppendLine(@"Select 
@CreditScore=Sum(IsNull(A.LessonScore,0)),
@LessonCount=Count(*) 
From HR_TrainingLesson A WITH(NOLOCK) 
Inner Join Office_RelateUser R WITH(NOLOCK) On R.TableName='TR_StudyClass_Lesson' And R.CID=A.ID 
Where A.Status=1 And R.RelateID="+StudyClassID+@" ");
            sb.AppendLine(@"Update TR_StudyClass Set CreditScore=@CreditScore,LessonCount=@LessonCount 
Where ID="+StudyClassID+" \n");
            ReturnCode rc1 = DataSource.Execute(sb.ToString());
            return rc1;
        }

        /// <summary>
        /// 取得可选修相关数据的关系ID的字符串
        /// </summary>
        public string GetRelateID
        {
            // Returns SQL text, not IDs: a union of class IDs from Office_RelateUser. TypeID 0 is
            // open to all, 1 matches the session user, 2 their department, 3 any of their roles
            // and 4 their post. MyQuery places this text inside IN(...).
            get
            {
                return @"   Select RelateID From Office_RelateUser WITH(NOLOCK) Where TypeID=0 And TableName='TR_StudyClass'
      UNION
       Select RelateID From Office_RelateUser WITH(NOLOCK)  Where TypeID=1 And TableName='TR_StudyClass' And CID IN(" + HttpContext.Current.Session["UserID"].ToString() + @") 
      UNION 
       Select RelateID From Office_RelateUser WITH(NOLOCK) Where TypeID=2 And TableName='TR_StudyClass' And CID IN(Select DepartmentID From System_Users WITH(NOLOCK) Where UserID='" + HttpContext.Current.Session["UserID"].ToString() + @"') 
      UNION 
       Select RelateID From Office_RelateUser WITH(NOLOCK) Where TypeID=3 And TableName='TR_StudyClass' And CID IN(Select RoleID From System_RoleUser WITH(NOLOCK) Where UserID='" + HttpContext.Current.Session["UserID"].ToString() + @"') 
      UNION 
       Select RelateID From Office_RelateUser WITH(NOLOCK) Where TypeID=4 And TableName='TR_StudyClass' And CID IN(Select Post From System_Users WITH(NOLOCK) Where UserID='" + HttpContext.Current.Session["UserID"].ToString() + @"') 
  
 ";
            }
        }
        /// <summary>
        /// 判断该学习班是否存在停用的课程
        /// </summary>
        /// <param name="StudyClassID">学习班ID</param>
        public ReturnCode ChkStopStatus(long StudyClassID)
        {
            // Finds lessons linked to the class that have Status 0.
            string sql = @"Select * From HR_TrainingLesson WITH(NOLOCK) Where ID IN( Select CID From Office_RelateUser WITH(NOLOCK) Where TableName='TR_StudyClass_Lesson' And RelateID=@StudyClassID ) And Status=0 ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StudyClassID", SqlDbType.BigInt, 0, StudyClassID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            ReturnCode rc = new ReturnCode();
            if (dt.Rows.Count > 0)
            {
                // Returns -100 with a summary built from those lessons' LessonName values; when
                // none are found the result is 100 with no summary.
                rc.Code = -100;
                rc.Summary = PublicFunction.Table2Str(dt, "LessonName") + "课程正在停用，不能启用！";
            }
            else
            {
                rc.Code = 100;

            }
            return rc;
        }

        public ReturnCode Edit(Hashtable ht, string ID)
        {
            // The ID is converted to a number first, so every statement below embeds a numeric ID.
            ID = PublicFuction.CNullToInt64(ID).ToString();
            StringBuilder F = new StringBuilder();
            string Sql = "Set XACT_ABORT On \nBegin Transaction \nUpdate TR_StudyClass Set ";

            IDictionaryEnumerator idict = ht.GetEnumerator();
            // Each key becomes a bracketed column with ] doubled. Each value is quoted with its
            // single quotes doubled, and a blank or whitespace-only value becomes NULL.
            while (idict.MoveNext())
            {
                F.Append("\n [" + idict.Key.ToString().Replace("]", "]]") + "]=");
                if (!idict.Value.ToString().Trim().Equals(""))
                {
                    F.Append("'" + idict.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    F.Append("Null,");
                }
            }
            // When IsTop is present, TopTime is set to now if IsTop is 1 and cleared otherwise.
            // Query and QuerySmart sort on these two columns.
            if (ht["IsTop"] != null)
            {
                F.Append("\n [TopTime]=");
                F.Append((PublicFuction.CNullToInt(ht["IsTop"]) ==1) ? "GetDate()," : "Null,");
            }
            if (!F.ToString().Equals(""))
            {
                Sql += F.ToString().Substring(0, F.ToString().Length - 1) + " \n Where ID=" + ID + " \n";
            }

            // A nonzero PowerType deletes the open TypeID 0 link. A zero or missing PowerType
            // inserts that link only if none exists, so repeated edits leave at most one such row.
            // RID is the current maximum plus one.
            if (PublicFuction.CNullToInt(ht["PowerType"]) != 0)
            { //如果是权限控制
                Sql += " DELETE FROM Office_RelateUser WHERE RelateID=" + ID + " AND TypeID=0 And TableName='TR_StudyClass' \n";
            }
            else
            {//如果是全体开放或是报名方式
                Sql += " IF NOT EXISTS(SELECT 1 FROM Office_RelateUser WITH(NOLOCK) WHERE RelateID=" + ID + " AND TypeID=0 And TableName='TR_StudyClass') \n";
                Sql += " BEGIN \n";
                Sql += "    Declare @RID bigint \n ";
                Sql += "    Select @RID=IsNull(Max(RID),0)+1 from Office_RelateUser WITH(NOLOCK) \n";
                Sql += "    Insert Into  Office_RelateUser(RID,TableName,RelateID,TypeID,CID,CreateUserID) \n";
                Sql += "    Values(@RID,'TR_StudyClass'," + ID + ",0,0," + SystemUsers.UserID + ")\n";
                Sql += " END \n";
            }


            Sql += "Commit Transaction";

            ReturnCode rc = DataSource.Execute(Sql);
            // Logs only on success and only when the caller supplied StudyClassName.
            if (rc.Code > 0  && ht["StudyClassName"] != null)
                new SystemOperationLog().add("修改学习班为:" + ht["StudyClassName"].ToString() + ",学习班编号:" + ID);
            return rc;
        }
    }
}
