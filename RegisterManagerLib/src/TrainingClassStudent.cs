/*
 * Lists, saves and removes the students attached to one member's training-class registration.
 * Query returns distinct pairs of member ID and name, filtered by a caller-supplied fragment that
 * may refer to aliases A, B and C. SaveStudents hands the submitted student text to a stored
 * procedure. Delete removes one member and then recounts Amount on the registration within the
 * same command.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 报名培训班的学员（表 Register_TrainingClassStudent，属于一条报名培训班记录 Register_MemberRegisterTrainingClass）
    /// </summary>
    public class TrainingClassStudent : RegisterBase
    {
        public TrainingClassStudent()
            : base("Register_TrainingClassStudent")
        {
        }

        /// <summary>
        /// 查询学员（A 学员、B 会员、C 报名培训班）
        /// </summary>
        public DataTable Query(string Condition)
        {
            // The inner joins drop students whose member or registration row is missing. Distinct
            // folds a member listed under several registrations into one row.
            string sql = "Select Distinct A.MemberID,B.MemberName \n"
                       + "From Register_TrainingClassStudent A WITH(NOLOCK) \n"
                       + "Inner Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Inner Join Register_MemberRegisterTrainingClass C WITH(NOLOCK) On C.ID=A.MemberRegisterTrainingClassID \n"
                       + "Where 1=1 " + Condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存报名培训班的学员（页面提交的学员串交给存储过程 Register_TrainingClassStudent_Save 解析）
        /// </summary>
        public ReturnCode SaveStudents(string MemberRegisterTrainingClassID, string students)
        {
            ParameterList p = new ParameterList();
            // Both IDs arrive as text and are converted before binding; a null student string is
            // sent as empty.
            p.addParameter("@MemberRegisterTrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberRegisterTrainingClassID));
            p.addParameter("@Students", SqlDbType.NVarChar, 0, students ?? "");
            return DataSource.RunProc("Register_TrainingClassStudent_Save", p);
        }

        /// <summary>
        /// 从报名培训班中删除学员，并重计该班学员人数（Amount）
        /// </summary>
        public ReturnCode Delete(string MemberID, string MemberRegisterTrainingClassID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberID));
            p.addParameter("@MemberRegisterTrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberRegisterTrainingClassID));
            // Amount is recomputed with Count(1) rather than decremented. It therefore matches the
            // table whether the delete removed zero, one or several rows.
            return DataSource.Execute("Delete From Register_TrainingClassStudent Where MemberID=@MemberID And MemberRegisterTrainingClassID=@MemberRegisterTrainingClassID\n"
                + "Update Register_MemberRegisterTrainingClass Set Amount=(Select Count(1) From Register_TrainingClassStudent Where MemberRegisterTrainingClassID=@MemberRegisterTrainingClassID) Where ID=@MemberRegisterTrainingClassID", p);
        }
    }
}
