/*
 * Loads the department IDs a user has rights to from System_UserDepartmentRight and returns them
 * as a set of strings, which is empty when the user has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public class SystemUserDepartmentRight
    {
        public HashSet<string> GetByUser(Int64 userID)
        {
            string sql = "select DepartmentID from System_UserDepartmentRight  WITH(NOLOCK) where UserID = @UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);


            HashSet<string> result = new HashSet<string>();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Null or empty IDs are skipped. HashSet.Add would ignore a duplicate even
                    // without the Contains check.
                    string departmentID = PublicFuction.CNullToStr(dt.Rows[i][0]);
                    if (!string.IsNullOrEmpty(departmentID) && !result.Contains(departmentID))
                    {
                        result.Add(departmentID);
                    }
                }
            }
            return result;
        }
    }
}
