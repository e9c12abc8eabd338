/*
 * Sends a GET request to an HTTP or HTTPS URL with an optional query string and returns the
 * response body as UTF-8 text, or an empty string on failure. For https URLs it first sets
 * process-wide ServicePointManager options that affect every later request in the process, and
 * exceptions are logged rather than thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BelleRia.Base
{
    public class DoHttpGet
    {
        public static string HttpGet(string Url, string postDataStr)
        {
            // Stays empty when the request or read fails, so callers cannot tell a failure from an
            // empty body.
            string retString = "" ;
            
            HttpWebRequest request = null;
            try
            {
                //  判断是https还是http
                if (Url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    //添加https的适配
                    //解决错误：System.Net.WebException:“请求被中止: 未能创建 SSL/TLS 安全通道。”
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.CheckCertificateRevocationList = true;
                    ServicePointManager.DefaultConnectionLimit = 100;
                    // Accepts a server certificate only when the handshake reported no policy
                    // errors.
                    ServicePointManager.ServerCertificateValidationCallback = (param0, param1, param2, param3) => param3 == SslPolicyErrors.None;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // A "?" is added only when postDataStr is non-empty; Url "/p" with "a=1" gives
                    // "/p?a=1", and with "" stays "/p".
                    request = WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr) as HttpWebRequest;
                }
                else { 
                    request = WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr) as HttpWebRequest;
                }

                
                request.Method = "GET";
                request.ContentType = "text/html;charset=UTF-8";

                Stream myResponseStream;
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                myResponseStream = response.GetResponseStream();

                StreamReader streamReader = new StreamReader(myResponseStream, System.Text.Encoding.GetEncoding("utf-8"));
                retString = streamReader.ReadToEnd();
                streamReader.Close();

                myResponseStream.Close();
            }
            catch (Exception e)
            {
                // After logging the URL, query and exception message, control falls through and
                // returns the empty string.
                new Ado.SystemOperationLog().add("请求地址:" + Url + "?" + postDataStr + "，错误原因:" + e.Message);
            }

            return retString;
        }
        private static Log.ILogger logger_Err = new Log.Logger();
    }
}
