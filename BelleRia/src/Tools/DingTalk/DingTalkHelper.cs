/*
 * Fetches a DingTalk access token and uses it to POST attendance-record queries. The app key and
 * secret go in a GET query, and the token is read from access_token in the JSON reply. The
 * parameterless overload reads the key and secret from system parameters. getCheckRecord calls
 * that overload on every request, so no token is kept between calls.
 */
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace BelleRia.Tools.DingTalk
{
    /// <summary>
    /// 钉钉辅助操作类
    /// </summary>
    public class DingTalkHelper
    {
        /// <summary>
        /// 获取钉钉的Token
        /// </summary>
        /// <param name="appKey">应用的唯一识别key</param>
        /// <param name="appSecret">应用的密钥</param>
        /// <returns></returns>
        public static string getToken(string appKey, string appSecret)
        {
            string url = "https://oapi.dingtalk.com/gettoken?appkey=" + appKey + "&appsecret=" + appSecret;
            string jonStr = BelleRia.Base.HttpHelper.Get(url, "");
            // A reply that is not a JSON object makes JObject.Parse throw, and the exception
            // reaches the caller.
            JObject jb = JObject.Parse(jonStr);
            string token = BelleRia.Base.PublicFuction.CNullToStr(jb["access_token"]); //获取token
            return token;
        }


        /// <summary>
        /// 获取钉钉的Token
        /// </summary>
        /// <returns></returns>
        public static string getToken()
        {
            // Items "1" and "2" of the same parameter group supply the key and the secret.
            string appKey = new BelleRia.Ado.SystemParamValue().getParamValue("90100695", "1");
            string appSecret = new BelleRia.Ado.SystemParamValue().getParamValue("90100695", "2");
            string url = "https://oapi.dingtalk.com/gettoken?appkey=" + appKey + "&appsecret=" + appSecret;
            string jonStr = BelleRia.Base.HttpHelper.Get(url, "");
            JObject jb = JObject.Parse(jonStr);
            string token = BelleRia.Base.PublicFuction.CNullToStr(jb["access_token"]); //获取token
            return token;
        }

        /// <summary>
        /// 获取考勤打卡数据
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static string getCheckRecord(string req)
        {
            string token = getToken();
            // The request text is sent unchanged as the JSON body, and the raw response text is
            // returned without parsing.
            string result = BelleRia.Base.HttpHelper.Post("https://oapi.dingtalk.com/attendance/listRecord?access_token=" + token, req, "application/json");
            return result;
        }

    }
}
