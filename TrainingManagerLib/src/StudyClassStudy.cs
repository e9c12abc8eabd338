/*
 * Reads and writes study-class enrolment records (TR_StudyClassStudy) for the logged-in user. The
 * query methods build SQL that joins each record to its user, department, lookup parameter values,
 * class and exam papers, and return a DataTable. Any caller condition string is appended verbatim
 * after the fixed WHERE filters. Most write methods pass a Hashtable to a stored procedure, first
 * adding @UserID from SystemUsers.UserID when it is absent, then let the procedure's result rows
 * update the ReturnCode. Edit instead builds a single transaction that updates records, creates
 * reminder messages and writes their IDs back.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using BelleRia.Ado;
using BelleRia;
using BelleRia.Base;

namespace TrainingManagerLib
{
    public class StudyClassStudy : BusinessBase
    {
        /// <summary>
        /// The table name passed to BusinessBase is read back by Edit through this.TableName, so
        /// changing it changes the table Edit updates.
        /// </summary>
        public StudyClassStudy()
            : base("TR_StudyClassStudy")
        {

        }

        /// <summary>
        /// 用户参加学习培训班
        /// </summary>
        /// <param name="StudyClassID">培训班ID</param>
        /// <returns>班级表</returns>
        public DataTable GetUserStudyClass(Int64 StudyClassID)
        {
            // Returns the current user's enrolment rows for one class, plus the class's record
            // flag and test IDs. The left join keeps an enrolment even if its class row is gone,
            // leaving those columns null. The table is empty when the user is not enrolled.
            string strSql = @"
Select A.* ,B.IsRecord,B.TestID StudyTestID,B.ReTestID
From TR_StudyClassStudy A WITH(NOLOCK) 
Left Join TR_StudyClass B WITH(NOLOCK) On A.StudyClassID=B.ID 
Where A.StudyClassID=@StudyClassID
And A.StudentID=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StudyClassID", System.Data.SqlDbType.BigInt, 0, StudyClassID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }


        /// <summary>
        /// 用户培训记录
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable Query(string Conditon)
        {
            // Default sort is department order string, then start date, then record ID, so rows
            // stay grouped by department.
            return Query(Conditon, "D.OrderStr,A.BeginDate,A.ID");
        }


        /// <summary>
        /// 用户培训记录
        /// </summary>
        /// <param name="Conditon"></param>
        /// <param name="orderStr"></param>
        /// <returns></returns>
        public DataTable Query(string Conditon, string orderStr)
        {
            // Because the WHERE clause tests U.IsDifficulty, a record whose user is missing, or
            // whose IsDifficulty is null or 3, is dropped despite the left join. The trailing
            // newline keeps an appended condition from running into the "3". The status label S
            // matches on ParamValueID, while the study-status label P2 matches on ParamValue.
            string strSql = @" Select A.* ,B.IsRecord,B.TestID StudyTestID,B.ReTestID,
U.UserName,D.DepartmentName,D.AncestorName,
B.StudyClassName,B.CreditScore,B.PeriodScore,B.Depict,
P.ParamValueName As PostName,S.ParamValueName As StatusName ,
E.TotalScore,T.PassScore,E.TestStatus, 
T.MoveOutWeb,RT.MoveOutWeb ReMoveOutWeb, P2.ParamValueName As StudyStatusName, 
RE.TotalScore ReTotalScore,RT.PassScore RePassScore,RE.TestStatus ReTestStatus 
 From TR_StudyClassStudy A WITH(NOLOCK) 
 Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='30' And U.Post =P.ParamValue 
 Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID='104031' And IsNull(A.Status,0) =S.ParamValueID 
 Left Join System_ParamValue P2 WITH(NOLOCK) On P2.ParamTypeID='10403002' And IsNull(A.StudyStatus,0)=P2.ParamValue 
 Left Join TR_StudyClass B WITH(NOLOCK) On A.StudyClassID=B.ID 
 Left Join Exam_UserTestPaper E WITH(NOLOCK) On A.UserTestPaperID=E.ID 
 Left Join Exam_TestPaper T WITH(NOLOCK) ON E.TestPaperID=T.ID 
 Left Join Exam_UserTestPaper RE WITH(NOLOCK) On A.ReUserTestPaperID=RE.ID 
 Left Join Exam_TestPaper RT WITH(NOLOCK) ON RE.TestPaperID=RT.ID 
 Where 1=1  And U.IsDifficulty !=3  " + "\n";
            // The condition must start with a connector such as " And ..."; a null or empty
            // condition leaves only the fixed filters.
            if (Conditon != null) strSql += Conditon;
            // A null or empty orderStr adds no ORDER BY, so rows come back in whatever order the
            // server yields.
            if (!string.IsNullOrEmpty(orderStr))
            {
                strSql += "  Order by " + orderStr;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }



        /// <summary>
        /// 个人的学习记录
        /// </summary>
        /// <param name="UserID">用户标识</param>
        /// <returns></returns>
        public DataTable UserStudy(Int64 UserID)
        {
            // Unlike Query, the class join here is inner with B.Status=1, so records whose class
            // is missing or not at status 1 are left out, and there is no IsDifficulty filter.
            // UserID is written into the text as a number.
            string strSql = @" Select A.* ,B.IsRecord,B.TestID StudyTestID,B.ReTestID,
U.UserName,D.DepartmentName,D.AncestorName,
B.StudyClassName,B.CreditScore,B.PeriodScore,B.Depict,
P.ParamValueName As PostName,S.ParamValueName As StatusName ,
E.TotalScore,T.PassScore,E.TestStatus, 
T.MoveOutWeb,RT.MoveOutWeb ReMoveOutWeb, P2.ParamValueName As StudyStatusName, 
RE.TotalScore ReTotalScore,RT.PassScore RePassScore,RE.TestStatus ReTestStatus 
 From TR_StudyClassStudy A WITH(NOLOCK) 
 Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='30' And U.Post =P.ParamValue 
 Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID='104031' And IsNull(A.Status,0) =S.ParamValueID 
 Left Join System_ParamValue P2 WITH(NOLOCK) On P2.ParamTypeID='10403002' And IsNull(A.StudyStatus,0)=P2.ParamValue 
 Inner Join TR_StudyClass B WITH(NOLOCK)  On A.StudyClassID=B.ID And B.Status=1 
 Left Join Exam_UserTestPaper E WITH(NOLOCK) On A.UserTestPaperID=E.ID 
 Left Join Exam_TestPaper T WITH(NOLOCK) ON E.TestPaperID=T.ID 
 Left Join Exam_UserTestPaper RE WITH(NOLOCK) On A.ReUserTestPaperID=RE.ID 
 Left Join Exam_TestPaper RT WITH(NOLOCK) ON RE.TestPaperID=RT.ID 
 Where 1=1  And A.StudentID=" + UserID + " \n";
            // D is the System_Department alias, so the sort key comes from the joined department
            // row.
            strSql += "  Order by D.AppTime Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 申报记录查询
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable QueryApp(string Conditon)
        {
            // The inner join on System_UserDepartmentRight limits rows to departments the current
            // user holds rights to. StatusName maps StudyStatus -3, -2 and -1 to "returned", "not
            // registered" and "pending review". Every other value, including null, falls to
            // "reviewed".
            string strSql = @" Select A.* ,B.IsRecord,B.TestID StudyTestID,B.ReTestID,
U.UserName,D.DepartmentName,D.AncestorName,
U1.UserName As ActionUserName,
B.StudyClassName,
P.ParamValueName As PostName,
P1.ParamValueName As BusinessName,
 P2.ParamValueName As StudyStatusName, 
 Case When A.StudyStatus=-3 Then '已退回' When A.StudyStatus=-2 Then '未报名' When A.StudyStatus=-1 Then '待审核' Else '已审核' End As StatusName 
 From TR_StudyClassStudy A WITH(NOLOCK) 
 Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Users U1 WITH(NOLOCK) On A.ActionUserID=U1.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P On P.ParamTypeID='30' And U.Post =P.ParamValue 
 Left Join System_ParamValue P1 On P1.ParamTypeID='10400501' And U.Business =P1.ParamValue 
 Left Join System_ParamValue P2 WITH(NOLOCK) On P2.ParamTypeID='10403002' And IsNull(A.StudyStatus,0)=P2.ParamValue 
 Left Join TR_StudyClass B WITH(NOLOCK) On A.StudyClassID=B.ID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + " And D.DepartmentID=DR.DepartmentID \n Where 1=1 \n";
            // The condition follows "Where 1=1" and its newline, so it must begin with And or Or.
            if (Conditon != null) strSql += Conditon;
            strSql += "  Order by D.OrderStr,A.BeginDate,A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 报表查询
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable ReportQuery(string Conditon)
        {
            // Combines the department-rights scoping of QueryApp with the IsDifficulty filter of
            // Query. StudyStatusName is looked up here by matching StudyStatus against
            // ParamValueID.
            string strSql = @" Select A.* ,B.TestID StudyTestID,B.ReTestID,
U.UserName,D.DepartmentName,D.AncestorName,
B.StudyClassName,B.CreditScore,B.PeriodScore,B.Depict,
P.ParamValueName As PostName,P1.ParamValueName As BusinessName, S.ParamValueName As StudyStatusName ,
E.TotalScore,T.PassScore,E.TestStatus, 
T.MoveOutWeb,RT.MoveOutWeb ReMoveOutWeb,RE.TotalScore ReTotalScore,RT.PassScore RePassScore,RE.TestStatus ReTestStatus 
 From TR_StudyClassStudy A WITH(NOLOCK) 
 Left Join System_Users U WITH(NOLOCK) On A.StudentID=U.UserID 
 Left Join System_Department D WITH(NOLOCK) On U.DepartmentID =D.DepartmentID 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='30' And U.Post =P.ParamValue 
 Left Join System_ParamValue P1 WITH(NOLOCK) On P1.ParamTypeID='10400501' And U.Business =P1.ParamValue 
 Left Join System_ParamValue S WITH(NOLOCK) On S.ParamTypeID='10403002' And IsNull(A.StudyStatus,0) =S.ParamValueID 
 Left Join TR_StudyClass B WITH(NOLOCK) On A.StudyClassID=B.ID 
 Left Join Exam_UserTestPaper E WITH(NOLOCK) On A.UserTestPaperID=E.ID 
 Left Join Exam_TestPaper T WITH(NOLOCK) ON E.TestPaperID=T.ID 
 Left Join Exam_UserTestPaper RE WITH(NOLOCK) On A.ReUserTestPaperID=RE.ID 
 Left Join Exam_TestPaper RT WITH(NOLOCK) ON RE.TestPaperID=RT.ID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + SystemUsers.UserID + " And D.DepartmentID=DR.DepartmentID  Where 1=1 And U.IsDifficulty !=3 \n";
            if (Conditon != null) strSql += Conditon;
            strSql += "  Order by D.OrderStr,U.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 报名列表
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable AppList(Hashtable ht)
        {
            // Adds the current user only when the caller supplied no @UserID, so a caller can act
            // for another user by passing one. The caller's hashtable is changed in place, so the
            // added key stays after the call.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }

            // The hashtable, now including @UserID, becomes the procedure's parameter list.
            ParameterList p = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("TR_StudyClass_UserAppList", p, dt);
            return dt;
        }


        /// <summary>
        /// 申请学习
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode AppUser(Hashtable ht)
        {
            // Same @UserID default as AppList; the procedure's parameters come only from the
            // hashtable.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList p = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("TR_StudyClass_AppUser", p, dt);
            // The rows returned by the procedure update rc, which is passed by ref, before it is
            // returned; CopyUser, AppCheck, UserApp and Del follow the same pattern.
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        /// <summary>
        /// 复制人员
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode CopyUser(Hashtable ht)
        {
            // Same flow as AppUser, but the work is done by TR_StudyClass_CopyUser.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList p = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("TR_StudyClass_CopyUser", p, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        /// <summary>
        /// 报名审核
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode AppCheck(Hashtable ht)
        {
            // Same flow as AppUser, but the work is done by TR_StudyClass_UserAppCheck.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList p = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("TR_StudyClass_UserAppCheck", p, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }
        /// <summary>
        /// 个人报名
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode UserApp(Hashtable ht)
        {
            // Same flow as AppUser, but the work is done by TR_StudyClass_UserApp.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList p = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("TR_StudyClass_UserApp", p, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool IsFinish(long ID)
        {
            // Counts the active lessons linked to the class through Office_RelateUser that have no
            // status-2 TR_LessonStudy row for the current user. The left join plus "LS.ID Is Null"
            // keeps only those lessons. For example, 3 linked active lessons with 2 finished gives
            // a count of 1, so the method returns false. A class with no linked lessons counts 0
            // and returns true.
            string strSql = @"Select Count(*) Count From Office_RelateUser R WITH(NOLOCK) 
Inner Join HR_TrainingLesson A WITH(NOLOCK) On R.CID=A.ID And A.Status=1 
Left Join TR_LessonStudy Ls WITH(NOLOCK) On Ls.StudentID=@UserID And LS.Status=2 And Ls.LessonID=A.ID 
Where R.TableName='TR_StudyClass_Lesson' And R.RelateID=@StudyClassID 
 And LS.ID Is Null ";
            ParameterList p = new ParameterList();
            p.addParameter("@StudyClassID", System.Data.SqlDbType.BigInt, 0, ID);
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, p, dt);
            // Count(*) yields one row, so the false branch is reached only if the table comes back
            // empty.
            if (dt.Rows.Count > 0)
            {
                //未学习数为0
                return PublicFuction.CNullToInt(dt.Rows[0][0]) == 0;
            }
            return false;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht, string ID)
        {
            // Removes every character except digits and commas, so "12, 15" becomes "12,15" and a
            // null ID becomes empty. The result is placed directly inside each IN (...) below.
            ID = Regex.Replace(ID ?? "", "[^0-9,]", "");
            StringBuilder strA = new StringBuilder();
            // Everything is sent as one batch between Begin and Commit Transaction: the update,
            // the reminder insert and the WakeID write-back.
            string strSql = "Begin Transaction \nUpdate " + this.TableName + " Set ";

            IDictionaryEnumerator re = ht.GetEnumerator();
            // Each key becomes a bracketed column name with "]" doubled. Each value is quoted with
            // "'" doubled, and blank or whitespace-only values become NULL. For example,
            // {Status:"1", Remark:" "} produces [Status]='1' and [Remark]=Null.
            while (re.MoveNext())
            {
                //值为空时置为Null
                strA.Append("\n [" + re.Key.ToString().Replace("]", "]]") + "]=");
                if (!re.Value.ToString().Trim().Equals(""))
                    strA.Append("'" + re.Value.ToString().Replace("'", "''") + "',");
                else
                    strA.Append("Null,");
            }

            //字符串不为空时
            if (!strA.ToString().Equals(""))
                strSql = strSql + strA.ToString().Substring(0, strA.ToString().Length - 1)
                    + " \n Where ID IN (" + ID + ") \n";
            //生成学习提醒消息,回写提醒编号
            strSql += @" Insert Into System_TimeMessage(ToUserID,SendUserID,Content,Location,TypeID,WorkID,SendDateTime,WakeDateTime,BusinessDateTime,Remark,IsFinish) 
 Select A.StudentID,A.ActionUserID,'培训班('+B.StudyClassName+')学习中', 
 'javascript:window.open(IPATH+''/OfficeManagement/TrainingManager/StudyClassLesson.aspx?ID='+Convert(varchar(20),B.ID)+''');', 
 10053505,A.ID,GetDate(),GetDate(),GetDate(),'' ,0 
 From TR_StudyClassStudy A WITH(NOLOCK) 
 Left Join TR_StudyClass B WITH(NOLOCK) On A.StudyClassID=B.ID 
 Where A.Status IN(1) And A.ID IN (" + ID + @") 
 Update TR_StudyClassStudy Set WakeID=B.ID 
 From TR_StudyClassStudy A Left Join System_TimeMessage B WITH(NOLOCK) On B.TypeID='10053505' And B.WorkID=A.ID 
Where A.ID IN (" + ID + @") 
";
            strSql += "Commit Transaction";
            ReturnCode rc = DataSource.Execute(strSql);
            // The operation log is written only when Execute reports a positive code.
            if (rc.Code > 0)
            {
                SystemOperationLog Log = new SystemOperationLog();
                Log.add("修改学习班报名记录,记录编号:" + ID);
            }
            return rc;
        }

        /// <summary>
        /// 完成学习
        /// </summary>
        /// <param name="StudyClassID"></param>
        public ReturnCode Finish(long StudyClassID, out string TestStatus, out long UserTestPaperID, out int ExamTime)
        {
            // Outputs are preset to empty or zero so they stay defined when the procedure returns
            // no rows.
            TestStatus = string.Empty;
            UserTestPaperID = 0;
            ExamTime = 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@StudyClassID", System.Data.SqlDbType.BigInt, 0,
                StudyClassID);
            // Unlike the other methods, the user ID here is read from the web session, so the call
            // needs a current HttpContext whose session holds UserID.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0,
                System.Web.HttpContext.Current.Session["UserID"].ToString());
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("HumanResource_Training_StudyClass_Finish", pl, dt);
            if (dt.Rows.Count > 0)
            {
                TestStatus = dt.Rows[0]["TestStatus"].ToString();
                // Read through an int conversion, then widened to the long output.
                UserTestPaperID = PublicFuction.CNullToInt(dt.Rows[0]["UserTestPaperID"]);
                ExamTime = PublicFuction.CNullToInt(dt.Rows[0]["ExamTime"]);
            }
            pl.clare();
            return rc;
        }

        /// <summary>
        /// 报名删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Del(string ID)
        {
            // Unlike the Hashtable methods, @UserID here is always the current user, and ID is
            // passed to the procedure unchanged as text.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.VarChar, 0,
                ID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0,
                SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("TR_StudyClass_UserDel", pl, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }
    }
}
