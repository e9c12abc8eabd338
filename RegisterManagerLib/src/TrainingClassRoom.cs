/*
 * Reads the classrooms of training classes, including the three levels of a year, training class
 * and classroom tree. The three tree methods return flat tables that are linked by CreateYear and
 * by TrainingClassID, and the caller has to join them. Get hides the base lookup in order to add
 * the owning class's name.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训班的班级（表 Register_TrainingClassRoom）
    /// </summary>
    public class TrainingClassRoom : RegisterBase
    {
        public TrainingClassRoom()
            : base("Register_TrainingClassRoom")
        {
        }

        /// <summary>
        /// 按ID取班级及其培训班名称
        /// </summary>
        public new DataTable Get(long id)
        {
            // Because new hides the base Get, code holding a RegisterBase reference still calls
            // the base version, which has no TrainingClassName.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            // The left join keeps a classroom whose training class is missing, and
            // TrainingClassName is then DBNull.
            DataSource.Query("Select A.*,B.TrainingClassName From Register_TrainingClassRoom A WITH(NOLOCK) \n"
                + "Left Join Register_TrainingClass B WITH(NOLOCK) On B.ID=A.TrainingClassID Where A.ID=@ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 培训班的创建年份（树的第一层）
        /// </summary>
        public DataTable GetCreateYear()
        {
            DataTable dt = new DataTable();
            // Classes without a CreateDate are skipped both here and in GetTrainingClass, so the
            // first two levels agree. Years come newest first.
            DataSource.Query("Select Distinct Year(CreateDate) As CreateYear From Register_TrainingClass WITH(NOLOCK) Where CreateDate Is Not Null Order By CreateYear Desc", null, dt);
            return dt;
        }

        /// <summary>
        /// 培训班及其创建年份（树的第二层）
        /// </summary>
        public DataTable GetTrainingClass()
        {
            DataTable dt = new DataTable();
            // CreateYear is derived the same way as in GetCreateYear, so each class row matches
            // exactly one year row.
            DataSource.Query("Select ID,TrainingClassName,Year(CreateDate) As CreateYear From Register_TrainingClass WITH(NOLOCK) Where CreateDate Is Not Null Order By ID Desc", null, dt);
            return dt;
        }

        /// <summary>
        /// 全部班级（树的第三层）
        /// </summary>
        public DataTable GetTrainingClassRoom()
        {
            DataTable dt = new DataTable();
            // Every classroom is returned, including those whose class lacks a CreateDate and so
            // is absent from the second level.
            DataSource.Query("Select ID,TrainingClassID,ClassRoomName From Register_TrainingClassRoom WITH(NOLOCK) Order By ID", null, dt);
            return dt;
        }
    }
}
