/*
 * Reads training plans from HR_Training_Plan and labels each plan's TrainingType with the
 * System_ParamValue entry of type '10405045' whose ParamValue matches. Both queries use a left
 * join, so a plan with no matching entry still appears, with NULL label columns.
 */
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;

namespace TrainingManagerLib
{
    public class TrainingPlan : BusinessBase
    {

        #region 培训计划

        public TrainingPlan()
                  : base("HR_Training_Plan")
        {
        }

        public DataTable Query(string Conditon)
        {
            // ParamText keeps its own name here but is aliased Color in the department overload,
            // so callers must read the right column. Conditon must start with " And ..."; null
            // returns all plans, in no set order.
            string strSql = 
@"select 
A.*,
P.ParamValueName as TrainingTypeName,
P.ParamText
From HR_Training_Plan A
Left Join System_ParamValue P WITH(NOLOCK) 
	On P.ParamTypeID='10405045' and A.TrainingType=P.ParamValue
Where 1=1
";
            if (Conditon != null)
                strSql = strSql + Conditon;
               

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;

        }


        /// <summary>
        ///  查询指定部门的计划
        /// </summary>
        /// <param name="DepartmentID">部门</param>
        /// <param name="Year">年份</param>
        public DataTable Query(long DepartmentID, int Year)
        {
            // DepartmentID, Year and Year + 1 are formatted into the text. For Year N, BeginDate
            // must fall from N-01-01 inclusive to (N+1)-01-01 exclusive, which covers that whole
            // calendar year.
            string strSql = string.Format(
@"Select 
A.*,
P.ParamValueName as TrainingTypeName,
P.ParamText As Color
from HR_Training_Plan A
Left Join System_ParamValue P WITH(NOLOCK) 
	On P.ParamTypeID='10405045' and A.TrainingType=P.ParamValue
Where DepartmentID={0}
And A.BeginDate>='{1}-01-01' And A.BeginDate<'{2}-01-01'
", DepartmentID, Year, Year + 1);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        #endregion
    }
}
