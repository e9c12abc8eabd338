/*
 * Attendance table class whose only own operation passes an uploaded import batch to its import
 * procedure through RegisterImport.Run. Querying and editing come from the base class.
 */
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 学员考勤（表 Register_StudentAttendance）
    /// </summary>
    public class StudentAttendance : RegisterBase
    {
        public StudentAttendance()
            : base("Register_StudentAttendance")
        {
        }

        /// <summary>
        /// 导入上传的考勤样表（存储过程 Register_StudentAttendance_Import，错误写入 Wygl_Charge_CalcError，类型 10602601）
        /// </summary>
        public ReturnCode Import(long ImportID)
        {
            return RegisterImport.Run("Register_StudentAttendance_Import", ImportID);
        }
    }
}
