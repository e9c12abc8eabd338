/*
 * Reads and writes study evaluation rows for members. Query returns them joined with the member
 * name, training class name and user name. insertMore writes one evaluation for many members in a
 * single transaction batch, and Update rewrites one row. Both writers get their shared columns
 * from Values, so page text is converted the same way in each. Deleting goes through the base
 * class's comma-list delete.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员学习评价（表 Register_MemberStudyEvaluation）
    /// </summary>
    public class MemberStudyEvaluation : RegisterBase
    {
        public MemberStudyEvaluation()
            : base("Register_MemberStudyEvaluation")
        {
        }

        /// <summary>
        /// 查询学习评价
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Condition is appended after Where 1=1, so a non-empty condition must start with its
            // own And; a null condition adds nothing. The member's MemberID is renamed B_MemberID
            // because A.* already has a MemberID column, which holds the member row's ID. Rows
            // come newest first by ID.
            string sql = "Select A.*,B.MemberID As B_MemberID,B.MemberName,C.TrainingClassName,e.UserName \n"
                       + "From Register_MemberStudyEvaluation A WITH(NOLOCK) \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join Register_TrainingClass C WITH(NOLOCK) On C.ID=A.TrainingClassID \n"
                       + "Left Join System_Users e WITH(NOLOCK) On e.UserID=A.UserID \n"
                       + "Where 1=1 " + Condition + " \nOrder By A.ID Desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 给多个会员录入同一评价
        /// </summary>
        public ReturnCode insertMore(long[] MemberIDs, string TrainingClassID, string StudyEvaluation, string StudyTimes, string IsExam, string UserID, string Remark)
        {
            ParameterList p = Values(TrainingClassID, StudyEvaluation, StudyTimes, IsExam, UserID, Remark);
            StringBuilder sql = new StringBuilder("Begin Transaction\n");
            foreach (long memberID in MemberIDs)
            {
                // IDs of zero or below are skipped, so [5, 0, 7] gives two inserts. If every ID is
                // skipped, or the array is empty, the batch holds only the Begin and Commit lines.
                if (memberID <= 0) continue;
                sql.Append("Insert Into Register_MemberStudyEvaluation(MemberID,TrainingClassID,StudyEvaluation,StudyTimes,IsExam,UserID,Remark) \n");
                // The member ID is a long, so it goes into the text as digits. Every Insert in the
                // batch reuses the one shared parameter set.
                sql.Append("Values(" + memberID + ",@TrainingClassID,@StudyEvaluation,@StudyTimes,@IsExam,@UserID,@Remark)\n");
            }
            sql.Append("Commit Transaction");
            return DataSource.Execute(sql.ToString(), p);
        }

        /// <summary>
        /// 修改学习评价
        /// </summary>
        public ReturnCode Update(string ID, string MemberID, string TrainingClassID, string StudyEvaluation, string StudyTimes, string IsExam, string UserID, string Remark)
        {
            // Values supplies the same six columns as insertMore. ID and MemberID are added here
            // because only Update sets them.
            ParameterList p = Values(TrainingClassID, StudyEvaluation, StudyTimes, IsExam, UserID, Remark);
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberID));
            return DataSource.Execute("Update Register_MemberStudyEvaluation Set MemberID=@MemberID,TrainingClassID=@TrainingClassID,StudyEvaluation=@StudyEvaluation,"
                + "StudyTimes=@StudyTimes,IsExam=@IsExam,UserID=@UserID,Remark=@Remark Where ID=@ID", p);
        }

        /// <summary>
        /// 删除学习评价，编号用逗号分隔
        /// </summary>
        public ReturnCode DeleteMore(string IDCollection)
        {
            return Delete(IDCollection);
        }

        /// <summary>
        /// IDs and IsExam are converted with the shared helpers. StudyTimes goes through
        /// RegisterValue.Number, so text that is not a number is stored as NULL. Both text columns
        /// are NVarChar of size 500.
        /// </summary>
        private static ParameterList Values(string TrainingClassID, string StudyEvaluation, string StudyTimes, string IsExam, string UserID, string Remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(TrainingClassID));
            p.addParameter("@StudyEvaluation", SqlDbType.NVarChar, 500, StudyEvaluation);
            p.addParameter("@StudyTimes", SqlDbType.Decimal, 0, RegisterValue.Number(StudyTimes));
            p.addParameter("@IsExam", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsExam));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            p.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            return p;
        }
    }
}
