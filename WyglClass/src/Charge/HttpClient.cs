/*
 * Posts a JSON string to a URL and returns the reply body as text, keeping cookies in one
 * container per instance so a login made by one request carries into later requests on the same
 * object.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ConsoleApp1
{
    /// <summary>
    /// 财务系统 WebAPI 的 HTTP 请求：Content(json) 以 POST 发到 Url，返回应答文本。
    /// 同一实例的多次请求共用 Cookie，登录后的会话在后续查询、保存中沿用。
    /// </summary>
    public class HttpClient
    {
        private readonly CookieContainer cookies = new CookieContainer();

        /// <summary>
        /// 请求地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 请求内容（json 参数数组）
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 发送请求并返回应答
        /// </summary>
        public string AsyncRequest()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.CookieContainer = cookies;
            // A null Content sends an empty body; the body is UTF-8, and ContentLength is set
            // before the request stream is opened.
            byte[] data = Encoding.UTF8.GetBytes(Content ?? "");
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException for error status codes, so callers receive
            // exceptions rather than error text.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
