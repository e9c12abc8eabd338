/*
 * Reads training categories from HR_TrainingClass and returns the rows sorted by OrderStr.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;


namespace TrainingManagerLib
{
    /// <summary>
    /// 培训分类，支持树形
    /// </summary>
    public class TrainingTree : BusinessBase
    {
        public TrainingTree()
            : base("HR_TrainingClass")
        {
        }

        public DataTable Query(string Condition)
        {
            string strSql = "Select A.* From HR_TrainingClass A WITH(NOLOCK) Where 1=1 ";
            // A null or empty Condition adds no filter; otherwise it follows "Where 1=1" and must
            // begin with " And ...".
            if (!String.IsNullOrEmpty(Condition))
            {
                strSql = strSql + Condition;
            }
            strSql = strSql + " Order By A.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


    }
}
