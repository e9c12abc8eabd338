using System;
using System.Data;
using System.Web;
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
        /// 查询当前用户的导入错误提示（表 Wygl_Charge_CalcError，ChargeItemTypeID 为导入类型）
        /// </summary>
        /// <param name="Condition">过滤条件（别名 A）</param>
        /// <param name="TypeID">导入类型</param>
        public DataTable queryErrorLog(string Condition, string TypeID)
        {
            DataTable dt = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            string sql = "Select * From Wygl_Charge_CalcError A WITH(NOLOCK) Where A.UserID=@UserID \n";
            if (!string.IsNullOrEmpty(TypeID))
            {
                pList.addParameter("@TypeID", SqlDbType.VarChar, 0, TypeID);
                sql += " And A.ChargeItemTypeID=@TypeID \n";
            }
            if (Condition != null && !Condition.Trim().Equals(""))
            {
                sql += Condition;
            }
            sql += " Order By A.ID ";
            DataSource.Query(sql, pList, dt);
            return dt;
        }
    }
}
