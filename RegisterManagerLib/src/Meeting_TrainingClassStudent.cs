/*
 * Adds to the inherited operations on Register_Meeting_TrainingClassStudent one call that hands a
 * class's student invoice text to a stored procedure and returns that procedure's ReturnCode.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会议报名培训班的学员（表 Register_Meeting_TrainingClassStudent）
    /// </summary>
    public class Meeting_TrainingClassStudent : RegisterBase
    {
        public Meeting_TrainingClassStudent()
            : base("Register_Meeting_TrainingClassStudent")
        {
        }

        /// <summary>
        /// 保存报名培训班学员的发票信息（页面提交的学员发票串交给存储过程 Register_Meeting_TrainingClassStudent_SaveInvoices 解析）
        /// </summary>
        public ReturnCode SaveInvoices(string MemberRegisterTrainingClassID, string students)
        {
            ParameterList p = new ParameterList();
            // The string ID is converted to Int64 before binding, because the procedure takes a
            // BigInt.
            p.addParameter("@MemberRegisterTrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberRegisterTrainingClassID));
            // A null students string is sent as an empty string, so the procedure always receives
            // a value rather than a database null.
            p.addParameter("@Students", SqlDbType.NVarChar, 0, students ?? "");
            return DataSource.RunProc("Register_Meeting_TrainingClassStudent_SaveInvoices", p);
        }
    }
}
