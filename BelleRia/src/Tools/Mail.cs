/*
 * Sends one HTML e-mail over SMTP, taking the server, port, sender and optional credentials from
 * appSettings, and reports the outcome as a ReturnCode instead of throwing. A missing host or
 * sender gives -201 without contacting a server. Any exception while building or sending gives
 * -200 with the exception message, and success gives 100.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Mail;
using System.Text;
using BelleRia.Base;

namespace BelleRia.Tools
{
    /// <summary>
    ///  类名：Mail.cs
    ///  功能：发送邮件。服务器取 appSettings：SmtpHost、SmtpPort（默认25）、SmtpUser、SmtpPassword、MailFrom
    /// </summary>
    public class Mail
    {
        /// <summary>
        /// 发送 HTML 邮件
        /// </summary>
        /// <returns>返回代码，100 成功，负数失败（Summary 为原因）</returns>
        public ReturnCode SendMail(string to, string title, string content)
        {
            ReturnCode rc = new ReturnCode();
            string host = ConfigurationManager.AppSettings["SmtpHost"];
            string from = ConfigurationManager.AppSettings["MailFrom"];
            // This check sits before the try, so a configuration gap is reported with its own
            // code, apart from send errors.
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(from))
            {
                rc.Code = -201;
                rc.Summary = "未配置邮件服务器";
                return rc;
            }
            try
            {
                // The message is built inside the try, so an address the constructor rejects also
                // ends as -200, and both objects are disposed after sending. The port falls back
                // to 25 whenever the converted SmtpPort value is not positive.
                using (MailMessage message = new MailMessage(from, to, title, content))
                using (SmtpClient client = new SmtpClient(host, PublicFuction.CNullToInt(ConfigurationManager.AppSettings["SmtpPort"]) > 0 ? PublicFuction.CNullToInt(ConfigurationManager.AppSettings["SmtpPort"]) : 25))
                {
                    message.IsBodyHtml = true;
                    // UTF-8 for the body and subject carries non-ASCII text such as Chinese.
                    message.BodyEncoding = Encoding.UTF8;
                    message.SubjectEncoding = Encoding.UTF8;
                    string user = ConfigurationManager.AppSettings["SmtpUser"];
                    // Without SmtpUser no credentials are set and SmtpPassword is never read.
                    if (!string.IsNullOrEmpty(user))
                        client.Credentials = new NetworkCredential(user, ConfigurationManager.AppSettings["SmtpPassword"]);
                    client.Send(message);
                }
                // The code is set to 100 only after Send returns without an exception.
                rc.Code = 100;
            }
            catch (Exception ex)
            {
                rc.Code = -200;
                rc.Summary = ex.Message;
            }
            return rc;
        }
    }
}
