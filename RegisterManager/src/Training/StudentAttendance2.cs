/*
 * Works on trainee attendance records. Sign-in status is set directly from an ID list. Import,
 * per-student statistics and paged detail each run their own stored procedure.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 期次学员考勤（表 Register_TrainingStudentAttendance）
    /// </summary>
    public class StudentAttendance2 : RegisterBase
    {
        public StudentAttendance2()
            : base("Register_TrainingStudentAttendance")
        {
        }

        /// <summary>
        /// 设置签到状态，ids 为考勤记录ID（逗号分隔）
        /// </summary>
        public ReturnCode UpdateSignInStatus(string ids, int signInStatus)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@SignInStatus", SqlDbType.Int, 0, signInStatus);
            // Every record in the list gets the same status. The list goes into the SQL text and
            // the status goes in as a parameter.
            return DataSource.Execute("Update Register_TrainingStudentAttendance Set SignInStatus=@SignInStatus Where ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 导入一次上传的考勤记录
        /// </summary>
        public ReturnCode Import(long importID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ImportID", SqlDbType.BigInt, 0, importID);
            // Only the import batch ID is passed; all import work happens in the procedure.
            return DataSource.RunProc("Register_TrainingStudentAttendance_Import", p);
        }

        /// <summary>
        /// 考勤统计（按学员汇总各状态次数）
        /// </summary>
        public DataTable StudentAttendanceStat(string condition)
        {
            ParameterList p = new ParameterList();
            // The condition reaches the procedure as an NVarChar parameter of size 4000 instead of
            // being appended to SQL here. A null condition becomes empty.
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("Register_TrainingStudentAttendance_Stat", p, dt);
            return dt;
        }

        /// <summary>
        /// 考勤明细分页查询（按学员、日期展开）
        /// </summary>
        public DataTable GetByQuery2(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same paging contract as the other PageProc callers; this procedure expands the
            // detail by student and date.
            return PageProc("Register_TrainingStudentAttendance_GetByQuery2", pageSize, currentPage, condition, orderby, out totalCount);
        }
    }
}
