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
    }
}
