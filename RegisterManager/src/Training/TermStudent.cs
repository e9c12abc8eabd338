/*
 * Manages students enrolled in a training term. The read methods list student numbers, page
 * through term, class, class-change and message records, or run caller-built SQL. The write
 * methods pass ID lists and term IDs to stored procedures that load class students into a term,
 * copy or move them between terms, send messages, delete, and record and apply class changes. A
 * class change takes three calls in order: StudentAlter_Save records it, StudentAlter_GetByQruey
 * lists it, and StudentAlter_MoveIn moves the chosen students into a term.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 期次学员（表 Register_TrainingTermStudent，调班记录 Register_TrainingTermStudentAlter，短信 Register_TrainingTermStudentMsg）
    /// </summary>
    public class TermStudent : RegisterBase
    {
        public TermStudent()
            : base("Register_TrainingTermStudent")
        {
        }

        /// <summary>
        /// 期次的学号（按学号排序）
        /// </summary>
        public DataTable GetStusNoByTermId(string termID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(termID));
            DataTable dt = new DataTable();
            // Sorting by length and then by text puts numeric-looking numbers in numeric order,
            // for example "9", "10", "100". The left join keeps students without a member row,
            // with a null MemberName.
            DataSource.Query("Select A.ID,A.StudentNo,M.MemberName From Register_TrainingTermStudent A WITH(NOLOCK) Left Join Register_Member M WITH(NOLOCK) On M.ID=A.MemberID Where A.TermID=@TermID Order By Len(A.StudentNo),A.StudentNo", p, dt);
            return dt;
        }

        /// <summary>
        /// 期次的最大学号
        /// </summary>
        public string GetMaxStudentNoByTermId(string termID)
        {
            // Depends on the sort in GetStusNoByTermId: the last row holds the largest number, so
            // "100" beats "99". Any change to that ORDER BY changes this result.
            DataTable dt = GetStusNoByTermId(termID);
            // A term with no students gives an empty string.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[dt.Rows.Count - 1]["StudentNo"]) : "";
        }

        /// <summary>
        /// 期次学员分页查询（存储过程 Register_TrainingTermStudent_GetByQuery_Proc）
        /// </summary>
        public DataTable GetByQuery_Proc(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return PageProc("Register_TrainingTermStudent_GetByQuery_Proc", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 培训班学员分页查询（加载到期次时选择）
        /// </summary>
        public DataTable GetClassStudent(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same paging contract as GetByQuery_Proc; only the procedure differs, and it lists
            // class students who can be loaded into a term.
            return PageProc("Register_TrainingTermStudent_GetClassStudent", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 调班学员分页查询
        /// </summary>
        public DataTable StudentAlter_GetByQruey(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return PageProc("Register_TrainingTermStudentAlter_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 学员短信记录分页查询
        /// </summary>
        public DataTable GetMsg(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            return PageProc("Register_TrainingTermStudentMsg_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 学员信息查询：页面拼好的查询语句及其参数
        /// </summary>
        public DataTable GetStudentByQuery(string sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            // The SQL text and parameters run exactly as the caller supplies them, with no changes
            // here.
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 期次考试、评价汇总
        /// </summary>
        public DataTable ExamEvalSum(long termID, string isExam, string isEval)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            // Both flags are sent as text, a null flag becomes an empty string, and the procedure
            // interprets them.
            p.addParameter("@IsExam", SqlDbType.NVarChar, 0, isExam ?? "");
            p.addParameter("@IsEval", SqlDbType.NVarChar, 0, isEval ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("Register_TrainingTermStudent_ExamEvalSum", p, dt);
            return dt;
        }

        /// <summary>
        /// 把培训班学员加载到期次，ids 为培训班学员ID（逗号分隔）
        /// </summary>
        public ReturnCode LoadTermStudent(string ids, long termID, long userID)
        {
            ParameterList p = new ParameterList();
            // These IDs are class student IDs, not term student IDs, and the procedure does the
            // loading.
            p.addParameter("@IDs", SqlDbType.NVarChar, 0, IdList(ids));
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingTermStudent_Load", p);
        }

        /// <summary>
        /// 把期次学员复制到另一期次
        /// </summary>
        public ReturnCode StudentCopy(long toTermID, string ids, long userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ToTermID", SqlDbType.BigInt, 0, toTermID);
            // Only the destination term is passed; the listed term students identify what to copy.
            p.addParameter("@IDs", SqlDbType.NVarChar, 0, IdList(ids));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingTermStudent_Copy", p);
        }

        /// <summary>
        /// 学员转期次（moveType 为页面给的转移方式：单个学员或一段学号）
        /// </summary>
        public ReturnCode MoveStudent(string stuID, string termIn, string termOut, string stuNoOut1, string stuNoOut2, string stuNoIn, string userID, string moveType)
        {
            // Every ID argument arrives as a string and is converted with CNullToInt64. The
            // procedure uses moveType and the student-number fields to decide whether one student
            // or a range moves.
            ParameterList p = new ParameterList();
            p.addParameter("@StudentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(stuID));
            p.addParameter("@TermIn", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(termIn));
            p.addParameter("@TermOut", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(termOut));
            p.addParameter("@StuNoOut1", SqlDbType.NVarChar, 0, stuNoOut1 ?? "");
            p.addParameter("@StuNoOut2", SqlDbType.NVarChar, 0, stuNoOut2 ?? "");
            p.addParameter("@StuNoIn", SqlDbType.NVarChar, 0, stuNoIn ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            p.addParameter("@MoveType", SqlDbType.NVarChar, 0, moveType ?? "");
            return DataSource.RunProc("Register_TrainingTermStudent_Move", p);
        }

        /// <summary>
        /// 调班学员转入本期次
        /// </summary>
        public ReturnCode StudentAlter_MoveIn(long termID, string ids, long userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TermID", SqlDbType.BigInt, 0, termID);
            // This is the last step of a class change, after StudentAlter_Save; the procedure
            // moves the listed students into termID.
            p.addParameter("@IDs", SqlDbType.NVarChar, 0, IdList(ids));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingTermStudentAlter_MoveIn", p);
        }

        /// <summary>
        /// 给期次学员发短信并记录（表 Register_TrainingTermStudentMsg，发送交给短信队列 System_SMS）
        /// </summary>
        public ReturnCode SendMsg(string termStudentIDs, string phones, string msg, long userID)
        {
            ParameterList p = new ParameterList();
            // The student ID list and the phone text go to a single procedure call, which records
            // the messages and queues them for sending.
            p.addParameter("@TermStudentIDs", SqlDbType.NVarChar, 0, IdList(termStudentIDs));
            p.addParameter("@Phones", SqlDbType.NVarChar, 0, phones ?? "");
            p.addParameter("@Msg", SqlDbType.NVarChar, 0, msg ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingTermStudent_SendMsg", p);
        }

        /// <summary>
        /// 删除期次学员（已有成绩、证书的由存储过程拒绝）
        /// </summary>
        public ReturnCode TermStudentDelete(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // The refusal for students who already have scores or certificates comes from the
            // procedure, so read the ReturnCode.
            return DataSource.RunProc("Register_TrainingTermStudent_Delete", p);
        }

        /// <summary>
        /// 登记期次学员调班（记入 Register_TrainingTermStudentAlter，待转入新期次）
        /// </summary>
        public ReturnCode StudentAlter_Save(string ids, long userID)
        {
            ParameterList p = new ParameterList();
            // This is the first step of a class change: it records the listed students so that
            // StudentAlter_MoveIn can move them later.
            p.addParameter("@IDs", SqlDbType.NVarChar, 0, IdList(ids));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingTermStudentAlter_Save", p);
        }
    }
}
