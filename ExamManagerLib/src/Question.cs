using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ExamManagerLib
{
    /// <summary>
    /// 考试题目（表 Exam_Question）
    /// </summary>
    public class Question : BusinessBase
    {
        public Question()
            : base("Exam_Question")
        {
        }

        /// <summary>
        /// 查询当前用户的导入错误提示（表 Wygl_Charge_CalcError，ChargeItemTypeID 为导入类型），同 CustomerChargeDetail.queryErrorLog
        /// </summary>
        /// <param name="Condition">过滤条件（别名 A）</param>
        /// <param name="TypeID">导入类型</param>
        public DataTable queryErrorLog(string Condition, string TypeID)
        {
            return new WyglClass.Charge.CustomerChargeDetail().queryErrorLog(Condition, TypeID);
        }
    }
}
