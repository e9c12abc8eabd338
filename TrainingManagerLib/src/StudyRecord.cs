/*
 * Reads and writes study notes in TR_TrainingRecord, the table name handed to BusinessBase by the
 * constructor. Most methods take the signed-in user from BelleRia.Ado.SystemUsers.UserID. Each
 * method puts its values into a ParameterList or into the SQL text, runs the SQL through
 * DataSource, and returns a DataTable or a ReturnCode. The completion checks and TopRecord count
 * only Status 1 and 2 as submitted. Add and Edit with Status 1 also flag the matching
 * TR_LessonStudy row, and Add refuses a second note for the same study class or lesson before it
 * inserts.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;

namespace TrainingManagerLib
{
    /// <summary>
    ///  TR_TrainingRecord 表底层存储
    /// </summary>
    public class StudyRecord : BusinessBase
    {
        public StudyRecord() 
            : base("TR_TrainingRecord")
        {
        }


        /// <summary>
        /// 判断学习班是否已提交完成笔记
        /// </summary>
        /// <param name="StudyClassID">学习班ID</param>
        public bool IsStudyClassFinishRecord(long StudyClassID)
        {
            // TOP 1 keeps the result to at most one row, so the caller only learns whether the
            // current user has a note for this class with Status 1 or 2; any other status, such as
            // 0 or -1, does not count.
            string strSql = " Select top 1 A.ID From TR_TrainingRecord A WITH(NOLOCK) Where A.StudyClassID=@StudyClassID And A.UserID=@UserID And A.Status IN(1,2) \n";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            pList.addParameter("@StudyClassID", SqlDbType.BigInt, 0, StudyClassID);

            DataTable tempDT = new DataTable();
            DataSource.Query(strSql, pList, tempDT);
            pList.clareParameters();

            // One row means true; an empty table, which is also what an unknown class ID gives,
            // means false.
            return tempDT.Rows.Count > 0;

        }


        /// <summary>
        /// 判断学习班的所有课程是否已提交完成学习笔记
        /// </summary>
        /// <param name="StudyClassID">学习班ID</param>
        public bool IsStudyClassLessonFinishRecord(long StudyClassID)
        {
            // A row comes back only when two things hold: the class has at least one lesson linked
            // in Office_RelateUser (TableName 'TR_StudyClass_Lesson', lesson ID in CID), and none
            // of those lessons lacks a Status 1 or 2 note by the current user. Example: lessons 5
            // and 6 are linked but the user has a note only for 5; lesson 6 passes the inner Not
            // Exists, the outer Not Exists fails, no row comes back, and the result is false. A
            // class with no linked lessons also gives false.
            string strSql = @"Select 1 Where Exists(Select 1 From Office_RelateUser R WITH(NOLOCK) Where R.RelateID=@StudyClassID And R.TableName='TR_StudyClass_Lesson') 
And Not Exists(Select 1 From Office_RelateUser R WITH(NOLOCK) Where R.RelateID=@StudyClassID And R.TableName='TR_StudyClass_Lesson' 
And Not Exists(Select 1 From TR_TrainingRecord A WITH(NOLOCK) Where A.LessonID=R.CID And A.UserID=@UserID And A.Status IN(1,2))) 
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            pList.addParameter("@StudyClassID", SqlDbType.BigInt, 0, StudyClassID);

            DataTable tempDT = new DataTable();
            DataSource.Query(strSql, pList, tempDT);
            pList.clareParameters();

            return tempDT.Rows.Count > 0;

        }

        /// <summary>
        /// 前几条
        /// </summary>
        /// <param name="top">几条</param>
        public DataTable TopRecord(int top)
        {
            // A top of 0 or less leaves out the TOP clause and returns every matching note, while
            // top 5 yields "Select Top 5". Only notes tied to a lesson (LessonID > 0) with Status
            // 1 or 2 are listed, IsTop notes first, then newest TopTime.
            string sql = @" Select " + (top > 0 ? "Top " + top : "") + @" 
A.ID,A.Title,A.LessonID,A.TopTime,A.CreateTime,A.UserID,
D.AncestorName ,D.DepartmentName ,L.LessonName,U.UserName 
From TR_TrainingRecord A WITH(NOLOCK) 
Left Join HR_TrainingLesson L WITH(NOLOCK) On A.LessonID=L.ID 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Left Join System_Department D WITH(NOLOCK) On U.DepartmentID=D.DepartmentID 
Where A.LessonID>0 And A.Status IN(1,2) 
Order By A.IsTop Desc, A.TopTime Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;

        }



        public DataTable Query(long ID)
        {
            // Returns every column of the note with this ID, or an empty table if there is none;
            // no status or user filter applies.
            string strSql = @" Select A.*
From TR_TrainingRecord A WITH(NOLOCK) 
 Where A.ID=@ID	 
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;

        }

        public DataTable Query(string Conditon)
        {
            // The first CASE labels Status 0, 1, 2 and -1, and any other value gets the same label
            // as 0. The second CASE labels IsTop 1 one way and any other value another. The inner
            // join on System_UserDepartmentRight keeps only notes whose author's department is
            // granted to the current user, so notes by users with no department drop out.
            string strSql = @" Select A.*,
Case When A.Status=0 Then '暂存' 
When A.Status=1 Then '待审核' 
When A.Status=2 Then '已通过' 
When A.Status=-1 Then '已退回' 
Else '暂存' End StatusName, 
Case When A.IsTop=1 Then '优秀' 
Else '否' End TopName,
D.AncestorName ,D.DepartmentName ,L.LessonName,U.UserName ,U1.UserName ActionUserName, 
LC.StudyClassName 
From TR_TrainingRecord A WITH(NOLOCK) 
Left Join HR_TrainingLesson L WITH(NOLOCK) On A.LessonID=L.ID 
Left Join TR_StudyClass LC WITH(NOLOCK) On A.StudyClassID=LC.ID 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Left Join System_Department D WITH(NOLOCK)  On U.DepartmentID=D.DepartmentID 
Left Join System_Users U1 WITH(NOLOCK) On A.ActionUserID=U1.UserID 
 Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + BelleRia.Ado.SystemUsers.UserID + @" And DR.DepartmentID=D.DepartmentID  Where 1=1 
";
            // Conditon is appended after "Where 1=1" and before the ORDER BY, so it must begin
            // with a connector such as " And A.Status=1"; null adds no filter.
            if (Conditon != null)
                strSql = strSql + Conditon;
            strSql = strSql + "  Order by A.ID Desc ";


            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;

        }

        public DataTable Query(Hashtable ht)
        {
            // The Hashtable indexer returns null for a missing key, so the user ID is added only
            // when the caller gave none, and the caller's table is changed in place. The key here
            // is "@UserID", whereas Audit, Top and Add use "UserID".
            if (ht["@UserID"] == null)
                ht.Add("@UserID", BelleRia.Ado.SystemUsers.UserID);

            ParameterList pl = PublicFunction.Hashtable2Pl(ht);


            DataTable dt = new DataTable();
            // Filtering and the result columns come from the stored procedure
            // TR_StudyRecord_Search, which receives the parameters built from ht.
            DataSource.RunProc("TR_StudyRecord_Search", pl, dt);
            return dt;

        }


        /// <summary>
        /// 课程学习笔记查询
        /// </summary>
        public DataTable TopList(Hashtable ht, int Top)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            // Top is written into the text as a number, so 0 returns no rows. The list built from
            // ht must supply @LessonID. Only notes marked IsTop for that lesson come back, newest
            // TopTime first.
            string sql = @" Select Top " + Top + @"  ID,Title From TR_TrainingRecord WITH(NOLOCK) Where LessonID=@LessonID And IsTop=1 Order By TopTime Desc
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;

        }





        public DataTable GetRecord(long ID)
        {
            ParameterList pList = new ParameterList();
            // The batch first copies the ID into @Table only when the note has Status >= 1, then
            // raises Hits by one (NULL counts as 0), then selects through @Table. So each call on
            // a note with Status 1 or more counts one view, while a note with Status 0 or below
            // gives an empty table and is not counted. Example: Hits NULL and Status 2 makes Hits
            // 1, and the row is returned.
            string strSql = @"Declare @Table Table(
ID bigint 
)
Insert Into @Table(ID) Select ID From TR_TrainingRecord WITH(NOLOCK) Where Status>=1 And ID=@ID 
Update TR_TrainingRecord Set Hits=IsNull(Hits,0)+1 Where ID IN(Select ID From @Table) 
Select A.*,
L.LessonName,U.UserName From TR_TrainingRecord A WITH(NOLOCK) 
Left Join HR_TrainingLesson L WITH(NOLOCK) On A.LessonID=L.ID 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Where  Exists(Select 1 From @Table TT Where TT.ID=A.ID) ";


            pList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);


            return dt;

        }


        /// <summary>
        /// 读取心得 
        /// </summary>
        public DataTable Read(Hashtable ht)
        {
            ParameterList pList = PublicFunction.Hashtable2Pl(ht);


            pList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            // The class row is kept even when the current user is not enrolled; the study and note
            // columns are then NULL, because the note join goes through L.StudentID. Several notes
            // by the user for one class yield several rows. ht must supply @StudyClassID. The
            // class ID and name are aliased LessonID and LessonName, so the columns match
            // Read(long).
            string strSql = @"Select A.ID LessonID,A.StudyClassName LessonName,L.Status StudyStatus,L.ID StudyID,
R.ID RecordID,R.Title,R.Content,R.Status,R.CreateTime,U.UserName 
From TR_StudyClass A WITH(NOLOCK)
Left Join TR_StudyClassStudy L WITH(NOLOCK) On A.ID=L.StudyClassID And L.StudentID=@UserID
Left Join TR_TrainingRecord R WITH(NOLOCK) On A.ID=R.StudyClassID And L.StudentID=R.UserID 
Left Join System_Users U WITH(NOLOCK) On L.StudentID=U.UserID 
Where A.ID=@StudyClassID 
";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            return dt;
        }







        /// <summary>
        /// 读取心得 
        /// </summary>
        public DataTable Read(long LessonID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@LessonID", SqlDbType.BigInt, 0, LessonID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            // Same shape as the study-class overload, but the lesson comes from HR_TrainingLesson
            // and the enrollment from TR_LessonStudy; an unknown LessonID gives an empty table.
            string strSql = @"Select A.ID LessonID,A.LessonName,L.Status StudyStatus,L.ID StudyID,
R.ID RecordID,R.Title,R.Content,R.Status,R.CreateTime,U.UserName 
From HR_TrainingLesson A WITH(NOLOCK) 
Left Join TR_LessonStudy L WITH(NOLOCK) On A.ID=L.LessonID And L.StudentID=@UserID 
Left Join TR_TrainingRecord R WITH(NOLOCK) On A.ID=R.LessonID And L.StudentID=R.UserID 
Left Join System_Users U WITH(NOLOCK) On L.StudentID=U.UserID 
Where A.ID=@LessonID 
";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            return dt;

        }

        public ReturnCode Audit(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            // Hashtable.Add throws ArgumentException if the caller already put "UserID" in ht, so
            // callers must leave it out; the entry also stays in the caller's table afterwards.
            ht.Add("UserID", BelleRia.Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            // The audit itself runs in the stored procedure
            // HumanResource_Training_StudyRecord_Audit, and its ReturnCode is passed back
            // unchanged.
            rc = DataSource.RunProc("HumanResource_Training_StudyRecord_Audit", pl);
            pl.clare();
            return rc;
        }


        /// <summary>
        /// 优秀设置
        /// </summary>
        public ReturnCode Top(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            // As in Audit, a "UserID" key already in ht makes Add throw.
            ht.Add("UserID", BelleRia.Ado.SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            // f_splitstr splits @CID on commas and its F1 column holds each piece, so a CID of
            // "3,7" updates notes 3 and 7. TopTime is reset to the server time whatever IsTop is
            // set to, which moves the note in the TopTime orderings of TopRecord and TopList.
            string strSql = @"Update TR_TrainingRecord Set IsTop=@IsTop,TopTime=GetDate() Where ID IN(Select F1 From f_splitstr(@CID,',') ) 
";
            rc = DataSource.Execute(strSql, pl);
            pl.clare();

            return rc;
        }


        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();

            ht.Add("UserID", BelleRia.Ado.SystemUsers.UserID);

            // This duplicate check ignores status, so any existing note by this user for the
            // class, even one with Status 0, stops the insert and returns Code -100.
            if (ht["StudyClassID"] != null)
            {
                System.Data.DataTable tempDt = new System.Data.DataTable();
                ParameterList checkList = new ParameterList();
                checkList.addParameter("@StudyClassID", SqlDbType.BigInt, 0, ht["StudyClassID"]);
                checkList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                BelleRia.DataSource.Query("Select 1 From TR_TrainingRecord WITH(NOLOCK) Where StudyClassID=@StudyClassID"
                    + " And UserID=@UserID", checkList, tempDt);

                if (tempDt.Rows.Count > 0)
                {
                    rc.Code = -100;
                    rc.Summary = "已经存在当前学习班的学习笔记，不能重复提交！";
                    return rc;
                }

            }

            // The lesson check runs after the class check, so when both IDs are present a class
            // duplicate is reported first.
            if (ht["LessonID"] != null)
            {
                System.Data.DataTable tempDt = new System.Data.DataTable();
                ParameterList checkList = new ParameterList();
                checkList.addParameter("@LessonID", SqlDbType.BigInt, 0, ht["LessonID"]);
                checkList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                BelleRia.DataSource.Query("Select 1 From TR_TrainingRecord WITH(NOLOCK) Where LessonID=@LessonID"
                    + " And UserID=@UserID", checkList, tempDt);

                if (tempDt.Rows.Count > 0)
                {
                    rc.Code = -100;
                    rc.Summary = "已经存在当前课程的学习笔记，不能重复提交！";
                    return rc;
                }

            }

            string strSql = PublicFunction.GetInsertSql1(ht, "TR_TrainingRecord");

            ParameterList pl = null;
            // The TR_LessonStudy flag is set only when the new note is inserted with Status 1 and
            // has a LessonID. In every other case pl stays null and only the insert runs. Both
            // statements go through a single Execute call.
            if (PublicFuction.CNullToInt(ht["Status"]) == 1 && ht["LessonID"] != null)
            {
                strSql += "\nUpdate TR_LessonStudy Set RecordStatus=1 Where LessonID=@LessonID" +
   " And StudentID=@UserID \n";
                pl = new ParameterList();
                pl.addParameter("@LessonID", SqlDbType.BigInt, 0, ht["LessonID"]);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            }


            rc = DataSource.Execute(strSql, pl);

            return rc;
        }


        /// <summary>
        /// 实体内容修改
        /// </summary>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            ReturnCode rc = new ReturnCode();

            string strSql = PublicFunction.GetUpdateSql(ht, "TR_TrainingRecord", ID);

            // Saving with Status 1 also sets RecordStatus to 1 on the TR_LessonStudy row that
            // matches this note's lesson and author, but only when it is NULL or 0; a row already
            // at 2 keeps 2. The update text comes first in the batch, so the R lookup sees the
            // edited note, and ID is written into the text as a number.
            if (PublicFuction.CNullToInt(ht["Status"]) == 1)
                   strSql += @"
Update TR_LessonStudy Set RecordStatus=Case When IsNull(RecordStatus,0)=0 Then 1 Else RecordStatus End 
From TR_LessonStudy A Where Exists(Select 1 From TR_TrainingRecord R WITH(NOLOCK) Where R.ID=" + ID + @" And R.LessonID=A.LessonID And R.UserID=A.StudentID) 
";
      
            rc = DataSource.Execute(strSql, null);

            return rc;
        }




    }// end class

}
