/*
 * Records members' exam scores per training class in Register_MemberExamScore. It covers queries,
 * batch entry for many members, edits, a check for duplicate exam names, the list of exams in a
 * class, and a per-exam pass summary. The summary compares each score with the PassScore constant.
 * Inserts and updates share the parameters built by Values, where the recording user comes from
 * the caller rather than from the logged-in user. Spreadsheet import is handed to RegisterImport.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员考试成绩（表 Register_MemberExamScore）
    /// </summary>
    public class MemberExamScore : RegisterBase
    {
        /// <summary>
        /// 及格线
        /// </summary>
        private const decimal PassScore = 60;

        public MemberExamScore()
            : base("Register_MemberExamScore")
        {
        }

        /// <summary>
        /// 查询考试成绩
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Defaults the order to newest score first.
            return Query(Condition, " A.ID Desc ");
        }

        /// <summary>
        /// 查询考试成绩（指定排序）
        /// </summary>
        public DataTable Query(string Condition, string OrderBy)
        {
            // OrderBy is placed after "Order By" as raw SQL. Left joins keep a score whose member,
            // class or user is missing.
            string sql = "Select A.*,B.MemberID As B_MemberID,B.MemberName,C.TrainingClassName,e.UserName \n"
                       + "From Register_MemberExamScore A WITH(NOLOCK) \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join Register_TrainingClass C WITH(NOLOCK) On C.ID=A.TrainingClassID \n"
                       + "Left Join System_Users e WITH(NOLOCK) On e.UserID=A.UserID \n"
                       + "Where 1=1 " + Condition + " \nOrder By " + OrderBy;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 给多个会员录入同一次考试的成绩
        /// </summary>
        public ReturnCode InsertMore(string TrainingClassID, long[] MemberIDs, string ExamName, string ExamScore, string ExamDate, string UserID, string Remark)
        {
            // One shared parameter set serves every row. Only the member ID is written into each
            // statement as a number.
            ParameterList p = Values(TrainingClassID, ExamName, ExamScore, ExamDate, UserID, Remark);
            StringBuilder sql = new StringBuilder("Begin Transaction\n");
            foreach (long memberID in MemberIDs)
            {
                // IDs of zero or below are skipped. With none left, the batch commits an empty
                // transaction.
                if (memberID <= 0) continue;
                sql.Append("Insert Into Register_MemberExamScore(TrainingClassID,MemberID,ExamName,ExamScore,ExamDate,UserID,Remark) \n");
                sql.Append("Values(@TrainingClassID," + memberID + ",@ExamName,@ExamScore,@ExamDate,@UserID,@Remark)\n");
            }
            sql.Append("Commit Transaction");
            return DataSource.Execute(sql.ToString(), p);
        }

        /// <summary>
        /// 修改考试成绩
        /// </summary>
        public ReturnCode Update(string ID, string TrainingClassID, string MemberID, string ExamName, string ExamScore, string ExamDate, string UserID, string Remark)
        {
            ParameterList p = Values(TrainingClassID, ExamName, ExamScore, ExamDate, UserID, Remark);
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberID));
            // Every column is rewritten, including UserID, which comes from the UserID argument.
            return DataSource.Execute("Update Register_MemberExamScore Set TrainingClassID=@TrainingClassID,MemberID=@MemberID,ExamName=@ExamName,ExamScore=@ExamScore,"
                + "ExamDate=@ExamDate,UserID=@UserID,Remark=@Remark Where ID=@ID", p);
        }

        /// <summary>
        /// 培训班中是否已有同名考试
        /// </summary>
        public bool ExamNameExist(string examName, string trainingClassID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ExamName", SqlDbType.NVarChar, 200, examName);
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(trainingClassID));
            DataTable dt = new DataTable();
            // Count(1) always returns exactly one row, so the result depends only on whether that
            // count is above zero. The name comparison follows the column's collation.
            DataSource.Query("Select Count(1) From Register_MemberExamScore WITH(NOLOCK) Where ExamName=@ExamName And TrainingClassID=@TrainingClassID", p, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 培训班的各次考试名称
        /// </summary>
        public DataTable GetExamName(long trainingClassID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, trainingClassID);
            DataTable dt = new DataTable();
            // Groups by exam name. The earliest ExamDate under each name dates that exam and
            // orders the list.
            DataSource.Query("Select ExamName,Min(ExamDate) As ExamDate From Register_MemberExamScore WITH(NOLOCK) Where TrainingClassID=@TrainingClassID Group By ExamName Order By Min(ExamDate)", p, dt);
            return dt;
        }

        /// <summary>
        /// 培训班各次考试的人数、及格人数和及格率、不及格人数和不及格率（及格线 PassScore 分）
        /// </summary>
        public DataTable GetSummary(long trainingClassID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, trainingClassID);
            // Filters on the class ID and shares the summary query with the name overload.
            return Summary("A.TrainingClassID=@TrainingClassID", p);
        }

        /// <summary>
        /// 按培训班名称汇总，名称为加引号的文本（如 'XX培训班'）
        /// </summary>
        public DataTable GetSummary(string trainingClassName)
        {
            string name = (trainingClassName ?? "").Trim();
            // Accepts the name as a quoted SQL literal. It strips the outer quotes and turns
            // doubled quotes back into single ones, so "'A''B班'" becomes A'B班. An unquoted name is
            // used as given.
            if (name.Length >= 2 && name.StartsWith("'") && name.EndsWith("'"))
            {
                name = name.Substring(1, name.Length - 2).Replace("''", "'");
            }
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingClassName", SqlDbType.NVarChar, 200, name);
            // The name is matched through the class join, so scores from every class with that
            // name are summed together.
            return Summary("C.TrainingClassName=@TrainingClassName", p);
        }

        private static DataTable Summary(string where, ParameterList p)
        {
            // Adds @PassScore to the caller's parameter list, so a list reused for a second
            // Summary call would already hold it.
            p.addParameter("@PassScore", SqlDbType.Decimal, 0, PassScore);
            // Each exam's group has at least one row, so [Count] is never zero. A null score
            // counts toward [Count] but not PassCount. For example, 7 passes out of 9 gives
            // PassRate 77.78 and NoPassRate 22.22.
            string sql = "Select T.ExamName,T.[Count],T.PassCount,Cast(Round(T.PassCount*100.0/T.[Count],2) As Decimal(10,2)) As PassRate, \n"
                       + " T.[Count]-T.PassCount As NoPassCount,Cast(Round((T.[Count]-T.PassCount)*100.0/T.[Count],2) As Decimal(10,2)) As NoPassRate \n"
                       + "From (Select A.ExamName,Count(1) As [Count],Sum(Case When A.ExamScore>=@PassScore Then 1 Else 0 End) As PassCount \n"
                       + " From Register_MemberExamScore A WITH(NOLOCK) \n"
                       + " Left Join Register_TrainingClass C WITH(NOLOCK) On C.ID=A.TrainingClassID \n"
                       + " Where " + where + " Group By A.ExamName) T Order By T.ExamName";
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt;
        }

        /// <summary>
        /// 删除考试成绩，编号用逗号分隔
        /// </summary>
        public ReturnCode DeleteMore(string IDCollection)
        {
            // Delegates to the inherited Delete with the comma-separated IDs.
            return Delete(IDCollection);
        }

        /// <summary>
        /// 导入上传的成绩样表（存储过程 Register_MemberExamScore_Import，错误类型 10604001）
        /// </summary>
        public ReturnCode Import(long ImportID)
        {
            // Runs the import procedure for the given ImportID through RegisterImport and returns
            // its ReturnCode.
            return RegisterImport.Run("Register_MemberExamScore_Import", ImportID);
        }

        /// <summary>
        /// Converts the score with RegisterValue.Number, the date with RegisterValue.Date, and the
        /// class and user IDs to Int64.
        /// </summary>
        private static ParameterList Values(string TrainingClassID, string ExamName, string ExamScore, string ExamDate, string UserID, string Remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(TrainingClassID));
            p.addParameter("@ExamName", SqlDbType.NVarChar, 200, ExamName);
            p.addParameter("@ExamScore", SqlDbType.Decimal, 0, RegisterValue.Number(ExamScore));
            p.addParameter("@ExamDate", SqlDbType.DateTime, 0, RegisterValue.Date(ExamDate));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            p.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            return p;
        }
    }
}
