/*
 * Asks the HR_WorkClass_VerifyEditByDeptUserID procedure whether a department and user pair may be
 * edited.
 */
using System;
using System.Data;
using System.Web;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// 系统用户
    /// </summary>
    public partial class SystemUsers : BusinessBase
    {
        public bool VerifyEditByDeptUserID(string Dept, string UserID)
        {
            DataTable dtResult = new DataTable();
            BelleRia.Base.ParameterList cParameter = new BelleRia.Base.ParameterList();
            cParameter.addParameter("@Dept", SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(Dept));
            cParameter.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(UserID));
            DataSource.RunProc("HR_WorkClass_VerifyEditByDeptUserID", cParameter, dtResult);
            // Both ids pass through CNullToInt64 before the call. The result is true only when the
            // first cell of the first returned row reads "100". If the procedure returns no rows,
            // Rows[0] throws.
            return dtResult.Rows[0][0].ToString().Equals("100");
        }

        private static int _OrderByType = -1;
    }
}
