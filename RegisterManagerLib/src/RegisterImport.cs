/*
 * Runs an import stored procedure for one import batch, passing the batch ID and the signed-in
 * user's ID from the web session. Any exception is turned into a ReturnCode instead of being
 * thrown.
 */
using System;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 上传样表的导入：由存储过程检查样表数据、写入业务表，错误写入 Wygl_Charge_CalcError
    /// </summary>
    internal static class RegisterImport
    {
        public static ReturnCode Run(string procName, long importID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@ImportID", SqlDbType.BigInt, 0, importID);
                p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                rc = DataSource.RunProc(procName, p);
            }
            catch (Exception ex)
            {
                // Any exception, including one raised when there is no current HTTP context or
                // session, comes back as Code -999. Its message is passed through
                // GetReplacedMessage.
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return rc;
        }
    }
}
