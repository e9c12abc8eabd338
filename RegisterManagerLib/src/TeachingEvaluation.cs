/*
 * Works with a teaching evaluation, its list of questions and the answers saved for it. Questions
 * are read in display order, answers are read per evaluation ID, and saving passes the whole
 * answer string to a stored procedure. The evaluation rows themselves go through the base class.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 教学评估（表 Register_TeachingEvaluation，评估题 Register_TeachingEvalQuestion，答题结果 Register_TeachingEvalQuestionResult）
    /// </summary>
    public class TeachingEvaluation : RegisterBase
    {
        public TeachingEvaluation()
            : base("Register_TeachingEvaluation")
        {
        }

        /// <summary>
        /// 评估题目
        /// </summary>
        public DataTable GetTeachingEvalQuestion()
        {
            DataTable dt = new DataTable();
            // Sorted by OrderID, with ID breaking ties.
            DataSource.Query("Select A.* From Register_TeachingEvalQuestion A WITH(NOLOCK) Order By A.OrderID,A.ID", null, dt);
            return dt;
        }

        /// <summary>
        /// 一次评估的答题结果
        /// </summary>
        public DataTable GetTeachingEvalQuestionResult(long teachingEvaluationID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TeachingEvaluationID", SqlDbType.BigInt, 0, teachingEvaluationID);
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_TeachingEvalQuestionResult A WITH(NOLOCK) Where A.TeachingEvaluationID=@TeachingEvaluationID", p, dt);
            return dt;
        }

        /// <summary>
        /// 保存答题结果（页面提交的结果串交给存储过程 Register_TeachingEvaluation_SaveQuestion 解析）
        /// </summary>
        public ReturnCode SaveTeachingEvalQuestion(long teachingEvaluationID, string saveStr)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TeachingEvaluationID", SqlDbType.BigInt, 0, teachingEvaluationID);
            // Null becomes an empty string. The format of the string is left entirely to the
            // procedure.
            p.addParameter("@SaveStr", SqlDbType.NVarChar, 0, saveStr ?? "");
            return DataSource.RunProc("Register_TeachingEvaluation_SaveQuestion", p);
        }
    }
}
