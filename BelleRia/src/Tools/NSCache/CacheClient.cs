/*
 * Reads and writes key/value entries in a remote cache service over HTTP. GetData and PostData
 * build the same request body with GetPackageContent, resolve the endpoint with GetServerUrl and
 * POST the body. Each reads the reply as a JSON array whose first element carries
 * Response.Data.NWRespCode. GetData returns the first record's value or null, while PostData
 * reports the outcome in a ReturnCode. Both write problems to the shared database logger rather
 * than throwing them.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelleRia.Log;
using BelleRia.Ado;
using BelleRia.Base;
 
namespace BelleRia.Tools.NSCache
{
    /// <summary>
    /// 缓存客户端
    /// </summary>
    public class CacheClient
    {
        /// <summary>
        /// 数据库同步日志
        /// </summary>
        ILogger dbLog = new DBLogger();

        /// <summary>
        /// 获取缓存数据
        /// </summary>
        /// <param name="NWCode">客户端服务码</param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetData(string NWCode, string key, string value)
        {
            // The body is built before the try block, so an exception here, such as from a null
            // value, reaches the caller instead of being logged.
            string content = GetPackageContent(NWCode, key, value);
            string url = GetServerUrl(NWCode);
            // An empty string means no request was sent; every failure after this point ends in
            // the final return null.
            if (url == null)
                return "";
            string result = "";
            byte[] data = Encoding.UTF8.GetBytes(content);
            HttpWebRequest req = null;
            HttpWebResponse rsp = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentLength = data.Length;
                req.ContentType = "text/xml;charset=utf-8";
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                rsp = (HttpWebResponse)req.GetResponse();
                // GetResponse throws WebException for error statuses, which the catch logs; any
                // other non-OK status only fills result here, and the method still returns null.
                if (rsp.StatusCode != HttpStatusCode.OK)
                {
                    result = string.Format("请求失败，返回状态为: {0}", rsp.StatusCode);
                }
                else
                {
                    Stream mystream = rsp.GetResponseStream();
                    StreamReader sr = new StreamReader(mystream, Encoding.UTF8);
                    result = sr.ReadToEnd();
                    sr.Close();
                    mystream.Close();
                    // Line breaks are stripped before parsing, and the reply must be a JSON array.
                    // A token missing under Response.Data makes the ToString call on the null
                    // JValue throw, which the catch logs.
                    JArray list = JArray.Parse(result.Replace("\r\n", ""));
                    if (list.Count > 0)
                    {
                        JToken jt = list[0];
                        string NWRespCode = ((JValue)jt.SelectToken("Response.Data.NWRespCode")).ToString();
                        // The reply counts as success when NWRespCode is "0000" or when
                        // PublicFuction.CNullToInt maps it to zero or more.
                        if (NWRespCode.Equals("0000") || PublicFuction.CNullToInt(NWRespCode) >= 0)
                        {
                            // Record is itself JSON text, so it is parsed a second time; the value
                            // of the first record is returned.
                            JArray record = JArray.Parse(((JValue)jt.SelectToken("Response.Data.Record")).ToString());
                            if (record.Count > 0)
                            {
                                // Returning here still runs the finally block, which closes the
                                // response and aborts the request.
                                return ((JValue)record[0].SelectToken("value")).ToString();
                            }
                            else
                            {
                                dbLog.LogMessage("获取缓存发生异常,返回数据有误.key="+key+",value="+value+".data="+result);
                            }

                        }
                        else
                        {
                            string NWErrMsg = ((JValue)jt.SelectToken("Response.Data.NWErrMsg")).ToString();
                            dbLog.LogMessage(NWErrMsg);
                        }
                    }
                    else
                    {
                        dbLog.LogMessage("获取缓存发生异常,返回数据有误.key=" + key + ",value=" + value + ".data=" + result);
                    }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("获取缓存发生异常.key="+key+",value="+value+".", ex);
            }
            finally
            {
                if (rsp != null)
                {
                    rsp.Close();
                }
                if (req != null)
                {
                    req.Abort();
                }
            }
            return null;
        }

        /// <summary>
        /// 新增或修改数据
        /// </summary>
        /// <param name="NWCode">客户端服务码</param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReturnCode PostData(string NWCode, string key, string value)
        {
            // Code 100 stands for success and is kept unless a branch below replaces it: -1 for a
            // service error code, -3 for an empty reply array and -2 for an exception.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            string content = GetPackageContent(NWCode, key, value);
            string url = GetServerUrl(NWCode);
            string result = "";
            byte[] data = Encoding.UTF8.GetBytes(content);
            HttpWebRequest req = null;
            HttpWebResponse rsp = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentLength = data.Length;
                req.ContentType = "text/xml;charset=utf-8";
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                rsp = (HttpWebResponse)req.GetResponse();
                if (rsp.StatusCode != HttpStatusCode.OK)
                {
                    result = string.Format("请求失败，返回状态为: {0}", rsp.StatusCode);
                    
                }
                else
                {
                    Stream mystream = rsp.GetResponseStream();
                    StreamReader sr = new StreamReader(mystream, Encoding.UTF8);
                    result = sr.ReadToEnd();
                    sr.Close();
                    mystream.Close();
                    JArray list = JArray.Parse(result.Replace("\r\n", ""));
                    if (list.Count > 0)
                    {
                        JToken jt = list[0];
                        string NWRespCode = ((JValue)jt.SelectToken("Response.Data.NWRespCode")).ToString();
                        // The success branch is empty because rc already holds 100.
                        if (NWRespCode.Equals("0000") || PublicFuction.CNullToInt(NWRespCode) >= 0)
                        {
                        }
                        else
                        {
                            string NWErrMsg = ((JValue)jt.SelectToken("Response.Data.NWErrMsg")).ToString();
                            rc.Code = -1;
                            rc.Summary = NWErrMsg;
                            dbLog.LogMessage(NWErrMsg);
                        }
                    }
                    else
                    {
                        dbLog.LogMessage("操作缓存发生异常,返回数据有误.key=" + key + ",value=" + value + ".data=" + result);
                        rc.Code = -3;
                        rc.Summary = "操作缓存发生异常,返回数据有误";
                    }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("操作缓存发生异常.key=" + key + ",value=" + value + ".", ex);
                rc.Code = -2;
                // Summary carries the exception message followed directly by its stack trace.
                rc.Summary = ex.Message+ex.StackTrace;
            }
            finally
            {
                if (rsp != null)
                {
                    rsp.Close();
                }
                if (req != null)
                {
                    req.Abort();
                }
            }
            return rc;
        }

        /// <summary>
        /// 获取缓存服务器地址
        /// </summary>
        /// <param name="NWCode"></param>
        /// <returns></returns>
        private string GetServerUrl(string NWCode)
        {
            string serviceUrl = string.Empty;
            // Parameter item "7" is tried first, trimmed, and item "1" is the fallback when it is
            // empty or only whitespace.
            serviceUrl = new SystemParamValue().getParamValue("9010050005", "7").Trim();
            if (string.IsNullOrEmpty(serviceUrl))
            {
                serviceUrl = new SystemParamValue().getParamValue("9010050005", "1");
            }
            // The path starts with its own slash, so a base address ending in "/" yields "//".
            string url = serviceUrl+"/ns-face-cache/service";
            return url;
        }

        /// <summary>
        /// 报文体操作
        /// </summary>
        /// <param name="NWCode"></param>
        /// <returns></returns>
        private string GetPackageContent(string NWCode, string key, string value)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("key:\"" + key + "\",");
            // Backslashes are doubled first so that the backslashes added before single quotes are
            // not doubled again. Tabs and CRs become spaces, LFs become <br/>, and double quotes
            // become single quotes so the value cannot close its surrounding quotes. For example,
            // He said "hi" followed by a newline becomes He said 'hi'<br/>.
            sb.Append("value:\"" + value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\t", " ").Replace("\r", " ").Replace("\n", "<br/>").Replace("\"", "'") + "\"");
            // The body is a one-element array of the form [{Request: {Head: {NWCode: "..."}, Data:
            // {key:"...",value:"..."}}}], with unquoted property names.
            string content = "[{Request: {Head: {NWCode: \"" + NWCode+ "\"}, Data: {" + sb.ToString() + "}}}]";
            return content;
        }

    }
}
