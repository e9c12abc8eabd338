/*
 * Data access for answer sheets. Query returns sheet rows joined with their test paper and
 * candidate, and GetExportData returns the two result sets that ExportPDF turns into a PDF.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ExamManagerLib
{
    /// <summary>
    /// 考生答卷（表 Exam_UserTestPaper，试卷 Exam_TestPaper；TestStatus：2 未开始、3 考试中、4 阅卷中、5 已完成）
    /// </summary>
    public class UserTestPaper : BusinessBase
    {
        public UserTestPaper()
            : base("Exam_UserTestPaper")
        {
        }

        /// <summary>
        /// 查询答卷（A 答卷、T 试卷、U 考生）
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Condition is appended raw after Where 1=1, so it must start with And and may use the
            // aliases A, T and U. The left joins keep sheets whose paper or user row is missing,
            // with null names.
            string sql = "Select A.*,T.TestPaperName,T.PassScore,U.UserName \n"
                       + "From Exam_UserTestPaper A WITH(NOLOCK) \n"
                       + "Left Join Exam_TestPaper T WITH(NOLOCK) On T.ID=A.TestPaperID \n"
                       + "Left Join System_Users U WITH(NOLOCK) On U.UserID=A.UserID \n"
                       + "Where 1=1 " + Condition + " \nOrder By A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 一份答卷的导出内容：答卷信息、逐题作答两个结果集（存储过程 Exam_UserTestPaper_Export）
        /// </summary>
        public DataSet GetExportData(long userTestPaperId)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UserTestPaperID", SqlDbType.BigInt, 0, userTestPaperId);
            DataSet ds = new DataSet();
            DataSource.RunProc("Exam_UserTestPaper_Export", p, ds);
            return ds;
        }
    }
}
