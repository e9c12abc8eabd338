/*
 * Wraps two stored procedures for mobile push messages. TimeingPush runs the scheduled
 * customer-tracking push with no parameters. SetPushMsgRead marks one user's pushes for a business
 * kind and record as read, returning the procedure's ReturnCode.
 */
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// 移动端消息推送服务类
    /// </summary>
    public class SystemMobileMessagePush
    {
        /// <summary>
        /// 定时推送移动端消息通知
        /// </summary>
        /// <returns></returns>
        public static ReturnCode TimeingPush()
        {
            ReturnCode rc = DataSource.RunProc("Sales_App_CustomerTrack_TimeingPushMessage", null);
            return rc;
        }

        /// <summary>
        /// 把用户在某业务（业务类型 kind，如 1 新闻、13 公文，见 MobileMsgComType）上的推送消息置为已读
        /// </summary>
        /// <returns>大于－1表示成功，小于0表示失败</returns>
        public ReturnCode SetPushMsgRead(int kind, long businessID, long userID)
        {
            // Kind, business ID and user ID are all passed as typed parameters; the procedure
            // decides how each kind is handled.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessKind", System.Data.SqlDbType.Int, 0, kind);
            pl.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, businessID);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("System_MobileMessagePush_SetRead", pl);
        }
    }
}
