using System.Collections.Generic;
using BelleRia.Service;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：HttpHelper.cs
    ///  功能：HTTP 请求（GET 交给 DoHttpGet，POST 交给 DoPostHttps）
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// GET 请求，返回应答正文
        /// </summary>
        public static string Get(string url, string queryString)
        {
            return DoHttpGet.HttpGet(url, queryString);
        }

        /// <summary>
        /// POST 请求，返回应答正文
        /// </summary>
        public static string Post(string url, string data, string contentType)
        {
            return DoPostHttps.DoHttpPost(data, url, contentType);
        }

        /// <summary>
        /// 带请求头的 GET 请求，返回应答正文（queryString 非空时以 ? 接在地址后；交给 PublicFunction.GetWebRequest）
        /// </summary>
        public static string GetHeader(string url, string queryString, Dictionary<string, string> headers)
        {
            return PublicFunction.GetWebRequest(string.IsNullOrEmpty(queryString) ? url : url + "?" + queryString, headers);
        }
    }
}
