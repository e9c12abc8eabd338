/*
 * Saves and checks training exam scores. Save passes a batch of scores, as XML, to a stored
 * procedure. ExistsScoreByExamID tells callers whether an exam subject has any score row.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 期次学员考试/考核成绩（表 Register_TrainingExamScore）
    /// </summary>
    public class ExamScore : RegisterBase
    {
        public ExamScore()
            : base("Register_TrainingExamScore")
        {
        }

        /// <summary>
        /// 保存成绩：xml 为 &lt;root&gt;&lt;item ID=.. Score=.. ScoreName=..&gt;&lt;/root&gt;，examKind 1 为考试、2 为考核
        /// </summary>
        public ReturnCode Save(string xml, string examKind, long userID)
        {
            // The XML is not parsed here. A null string becomes empty, and the examKind text is
            // converted to an int for the procedure.
            ParameterList p = new ParameterList();
            p.addParameter("@Xml", SqlDbType.NVarChar, 0, xml ?? "");
            p.addParameter("@ExamKind", SqlDbType.Int, 0, PublicFuction.CNullToInt(examKind));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_TrainingExamScore_Save", p);
        }

        /// <summary>
        /// 考试科目是否已有成绩（有成绩的科目不能删除）
        /// </summary>
        public bool ExistsScoreByExamID(string examID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ExamID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(examID));
            DataTable dt = new DataTable();
            // Only existence matters, so Top 1 stops at the first match, and any row returns true.
            DataSource.Query("Select Top 1 A.ID From Register_TrainingExamScore A WITH(NOLOCK) Where A.ExamID=@ExamID", p, dt);
            return dt.Rows.Count > 0;
        }
    }
}
