/*
 * Reads and writes a user's training points and their lesson study records for the current user,
 * identified by SystemUsers.UserID. Each method builds one SQL batch or picks one stored
 * procedure, passes values through a ParameterList, and runs it through DataSource. Read methods
 * fill a new DataTable; write methods return the ReturnCode from the call. Several writers add a
 * "UserID" key to the caller's Hashtable before converting it to parameters, so that table must
 * not already hold that key.
 */
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using System.Collections;
using BelleRia.Base;
using System.Web;
namespace TrainingManagerLib
{
    /// <summary>
    /// Score 
    /// 用户积分
    /// </summary>
    public class Score : BusinessBase
    {
        /// <summary> 
        /// 构造函数 
        /// </summary> 
        public Score()
             : base("TR_UserScore") { }

        /// <summary>
        /// 用户积分汇总
        /// </summary>
        public DataTable UserTotal()
        {
            // Only the current user's ID is passed, so the procedure always totals for the
            // signed-in user.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable table = new DataTable();
            DataSource.RunProc("TR_UserInfo_Count", pl, table);

            return table;
        }

        /// <summary>
        /// 用户积分汇总
        /// </summary>
        public DataTable UserTotal(Hashtable ht)
        {
            // The Hashtable indexer gives null both for a missing key and for a key stored with a
            // null value. In the second case, Add throws because the key already exists.
            if (ht["@UserID"] == null) ht.Add("@UserID", SystemUsers.UserID);

            // Caller-supplied keys are used as parameter names, so they must carry the "@" prefix
            // the procedure expects.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            DataTable table = new DataTable();
            DataSource.RunProc("TR_UserInfo_Count", pl, table);

            return table;
        }

        /// <summary>
        /// SavePhoto
        /// </summary>
        public DataTable SavePhoto(long PhotoID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@PhotoID", SqlDbType.BigInt, 0, PhotoID);

            DataTable table = new DataTable();
            DataSource.RunProc("TR_UserInfo_SavePhoto", pl, table);

            return table;
        }

        /// <summary>
        /// 我的积分
        /// </summary>
        public DataTable MyScore()
        {
            // There is one row per year for the user, oldest first. The left join keeps a year
            // whose Level has no matching value, with LevelName null.
            string sql = @"Select A.*,P.ParamValueName LevelName 
From TR_UserScore A WITH(NOLOCK) 
Left Join System_ParamValue P WITH(NOLOCK) On A.Level=P.ParamValueID And P.ParamTypeID='10403003' 
Where A.UserID=@UserID Order By A.Year";

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);

            return table;
        }

        /// <summary>
        /// 我的积分记录
        /// </summary>
        public DataTable MyScoreList(string Condition)
        {
            // TypeName is the lesson name for lesson rows, '论坛' for 'BBS' rows and '其他' for
            // anything else. The lesson join only applies to lesson rows.
            string sql = @"Select A.*,
Case When A.TableName='HR_TrainingLesson' Then L.LessonName When A.TableName='BBS' Then '论坛' Else '其他' End TypeName 
From TR_UserScoreList A WITH(NOLOCK) 
Left Join HR_TrainingLesson L WITH(NOLOCK) On A.TableName='HR_TrainingLesson' And A.CID=L.ID 
Where A.UserID=@UserID ";

            // Condition is inserted straight after the user filter, so it must begin with a
            // connector such as " And ..." and end with whitespace, because "Order By" follows
            // with no leading space.
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }

            // Newest entries come first, by descending ID.
            sql += "Order By A.ID Desc";

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID); 

            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);

            return table;
        }

        #region 课程学习记录

        /// <summary>
        /// 置顶列表
        /// </summary>
        public DataTable TopList(Hashtable ht, int Top)
        {
            // The query uses @LessonID, so ht must supply it. Only pinned records are returned,
            // newest pinned first.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            string sql = " Select Top " + Top + "  ID,Title From TR_TrainingRecord WITH(NOLOCK) Where LessonID=@LessonID And IsTop=1 Order By TopTime Desc\n";

            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);

            return table;
        }

        /// <summary> 
        /// 获取记录
        /// </summary> 
        public DataTable GetRecord(long ID)
        {
            // The table variable receives the ID only when that record is pinned. Only then is
            // Hits increased, starting from 0 if it is null, and only then does the final select
            // return a row. An unpinned or missing ID gives an empty table and no hit count.
            string Sql = @"Declare @Table Table(
ID bigint 
)
Insert Into @Table(ID) Select ID From TR_TrainingRecord Where IsTop=1 And ID=@ID 
Update TR_TrainingRecord Set Hits=IsNull(Hits,0)+1 Where ID IN(Select ID From @Table) 
Select A.*,
L.LessonName,U.UserName From TR_TrainingRecord A WITH(NOLOCK) 
Left Join HR_TrainingLesson L WITH(NOLOCK) On A.LessonID=L.ID 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Where  Exists(Select 1 From @Table TT Where TT.ID=A.ID) ";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable table = new DataTable();
            DataSource.Query(Sql, pl, table);

            return table;
        }

        /// <summary>
        /// 我读过吧
        /// </summary>
        public DataTable Read(long LessonID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@LessonID", SqlDbType.BigInt, 0, LessonID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            // Every row starts from the lesson, so a user who has no study row still gets one row,
            // with the study and record columns null. Several records by the user give one row
            // each.
            string Sql = @"Select A.ID LessonID,A.LessonName,L.Status StudyStatus,L.ID StudyID,
R.ID RecordID,R.Title,R.Content,R.Status,R.CreateTime,U.UserName 
From HR_TrainingLesson A WITH(NOLOCK) 
Left Join TR_LessonStudy L WITH(NOLOCK) On A.ID=L.LessonID And L.StudentID=@UserID 
Left Join TR_TrainingRecord R WITH(NOLOCK) On A.ID=R.LessonID And L.StudentID=R.UserID 
Left Join System_Users U WITH(NOLOCK) On L.StudentID=U.UserID 
Where A.ID=@LessonID 
";

            DataTable table = new DataTable();

            DataSource.Query(Sql, pl, table);

            return table;

        }

        /// <summary>
        /// 审核日志
        /// </summary>
        public ReturnCode Audit(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();

            // Hashtable.Add throws if ht already contains "UserID".
            ht.Add("UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            rc = DataSource.RunProc("HumanResource_Training_StudyRecord_Audit", pl);
            // The parameter list is cleared only after the procedure has returned its ReturnCode.
            pl.clare();

            return rc;
        }

        /// <summary>
        /// 置顶、取消置顶
        /// </summary>
        public ReturnCode Top(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();

            ht.Add("UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            // @CID is a comma-separated ID list; for example "5,7" updates records 5 and 7.
            // Pinning stamps TopTime with the current time, and unpinning sets it to NULL, which
            // drops the record from TopList.
            string sql = "Update TR_TrainingRecord Set IsTop=@IsTop,TopTime=Case When @IsTop=1 Then GetDate() Else Null End Where ID IN(Select F1 From f_splitstr(@CID,',') ) \n";

            rc = DataSource.Execute(sql, pl);
            pl.clare();

            return rc;
        }

        /// <summary>
        /// 新增记录
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();

            ht.Add("UserID", SystemUsers.UserID);

            // The insert statement is built from every key in ht, including the "UserID" key added
            // just before.
            string sql = PublicFunction.GetInsertSql1(ht, "TR_TrainingRecord");

            ParameterList pl = null;

            //如果是保存正式的操作，则更新记录状态
            if (PublicFuction.CNullToInt(ht["Status"]) == 1)
            {
                sql += @"
Update TR_LessonStudy Set RecordStatus=1 Where LessonID=@RecordLessonID And StudentID=" + SystemUsers.UserID + @" 
";
                pl = new ParameterList();
                // ht must contain "LessonID" whenever Status is 1; otherwise ToString fails on
                // null.
                pl.addParameter("@RecordLessonID", SqlDbType.BigInt, 0, ht["LessonID"].ToString());
            }

            rc = DataSource.Execute(sql, pl);

            return rc;
        }

        /// <summary>
        /// 修改课程学习记录数据
        /// </summary>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            ReturnCode rc = new ReturnCode();

            string sql = PublicFunction.GetUpdateSql(ht, "TR_TrainingRecord", ID);

            if (PublicFuction.CNullToInt(ht["Status"]) == 1)
            {
                // RecordStatus is only raised from null or 0 to 1; any other existing value, such
                // as 2, is kept. The study row is found through the record's own LessonID and
                // UserID.
                sql += @"
Update TR_LessonStudy Set RecordStatus=Case When IsNull(RecordStatus,0)=0 Then 1 Else RecordStatus End 
From TR_LessonStudy A Where Exists(Select 1 From TR_TrainingRecord R Where R.ID=" + ID + @" And R.LessonID=A.LessonID And R.UserID=A.StudentID) 
";
            }

            // The batch is run with no parameter list, so every value has to be part of the
            // generated SQL.
            rc = DataSource.Execute(sql, (ParameterList)null);

            return rc;
        }

        #endregion

        #region 积分管理
        /// <summary>
        /// 获取年度积分Top列表
        /// </summary>
        public DataTable ScoreSumTop(int Top) 
        {
            // A Top of 0 or below drops the TOP clause and returns all rows. Rows are sorted by
            // Num ascending, then Score descending. Where 1=1 adds no filter; only the current
            // year's rows are kept.
            string Sql = "Select " + (Top > 0 ? "Top " + Top : "") + @" A.*,
U.UserName,D.DepartmentName,D.AncestorName,P.ParamValueName LevelName 
From TR_UserScore A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Left Join System_Department D WITH(NOLOCK) On U.DepartmentID=D.DepartmentID 
Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='10403003' And P.ParamValueID=A.Level 
 Where 1=1
 And A.[Year]=Year(GetDate()) 
Order By A.Num,A.Score Desc  
";
            DataTable table = new DataTable();
            DataSource.Query(Sql, null, table);

            return table;
        }

        /// <summary>
        /// 获取本年度积分Top列表
        /// </summary>
        public DataTable ScoreTop(int Top)
        {
            // Same columns, joins, year filter and ordering as ScoreSumTop. For example, Top 10
            // returns the first ten rows of the current year.
            string Sql = "Select " + (Top > 0 ? "Top " + Top : "") + @" A.*,
U.UserName,D.DepartmentName,D.AncestorName,P.ParamValueName LevelName 
From TR_UserScore A WITH(NOLOCK) 
Left Join System_Users U WITH(NOLOCK) On A.UserID=U.UserID 
Left Join System_Department D WITH(NOLOCK) On U.DepartmentID=D.DepartmentID 
Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID='10403003' And P.ParamValueID=A.Level 
 Where A.[Year]=Year(GetDate()) 
Order By A.Num,A.Score Desc 
";
            DataTable table = new DataTable();
            DataSource.Query(Sql, null, table);

            return table;
        }
        #endregion
    }
}
