/*
 * Sends one text message to many mobile numbers through SystemSendMobile.PrepareToSend. The
 * numbers come either from a DataTable column or from a list; the DataTable overload only collects
 * the column values and passes them to the list overload.
 */
using System.Collections.Generic;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 报名、培训的短信：交给系统短信发送（SystemSendMobile.PrepareToSend）
    /// </summary>
    internal static class RegisterMessage
    {
        /// <summary>
        /// 向表中某列的手机号发送短信，同一号码只发一次；返回最后一次失败的代码，全部成功返回成功
        /// </summary>
        public static ReturnCode Send(DataTable dt, string phoneColumn, string msg)
        {
            List<string> phones = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                phones.Add(PublicFuction.CNullToStr(row[phoneColumn]));
            }
            return Send(phones, msg);
        }

        /// <summary>
        /// 向手机号列表发送短信
        /// </summary>
        public static ReturnCode Send(IEnumerable<string> phones, string msg)
        {
            ReturnCode rc = new ReturnCode();
            // Starts at 100, so an empty or fully skipped list still counts as success. Each send
            // with a negative Code replaces it, so the last failure is what gets returned.
            rc.Code = 100;
            List<string> sent = new List<string>();
            SystemSendMobile sender = new SystemSendMobile();
            foreach (string item in phones)
            {
                string phone = (item ?? "").Trim();
                // Numbers are trimmed first. Those of five characters or fewer are skipped, and so
                // are repeats: ["12345678901", " 12345678901 ", "123"] sends once.
                if (phone.Length <= 5 || sent.Contains(phone))
                {
                    continue;
                }
                sent.Add(phone);
                ReturnCode one = sender.PrepareToSend(phone, msg);
                if (one.Code < 0)
                {
                    rc = one;
                }
            }
            return rc;
        }
    }
}
