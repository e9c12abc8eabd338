/*
 * Reads the departments a user manages, with their names and ancestor names, ordered by the
 * department's OrderStr. Saving is handed to the System_Department_UserManage stored procedure,
 * with the caller's hashtable turned into parameters and the logged-in user's ID added.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public class SystemUserDepartmentManage : BusinessBase
    {
        public SystemUserDepartmentManage()
            : base("System_UserDepartmentManage")
        {

        }

        /// <summary>
        /// 根据User，查询该人的某部门管理权限
        /// </summary>
        /// <returns></returns>
        public DataTable Query(Int64 UserID)
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.Append("Select A.*,D.DepartmentName,D.AncestorName \n");
            sbSql.Append("From System_UserDepartmentManage A  WITH(NOLOCK) \n");
            sbSql.Append("Left Join System_Department D WITH(NOLOCK)  On A.DepartmentID=D.DepartmentID \n");
            sbSql.Append("Where A.UserID=@UserID Order By D.OrderStr \n");

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            // Hashtable.Add throws if the caller already put "@UserID" in ht. The value comes from
            // SystemUsers.UserID, not from the caller.
            ht.Add("@UserID", SystemUsers.UserID);
            
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("System_Department_UserManage",pl, dt);

            // The table the procedure returns is passed to Data2Code together with code, which is
            // taken by ref so that Data2Code can change it.
            PublicFunction.Data2Code(dt, ref code);
            return code;
        }
    }
}
