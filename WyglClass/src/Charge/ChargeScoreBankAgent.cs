/*
 * Calls a remote JSON API in two steps: it first requests an access token from the auth endpoint,
 * then posts the request body with that token in the Authorization header. The base address and
 * credentials default to the field values and can be replaced together through the constructor.
 * Each doRequest call fetches a new token, so no token is kept between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
namespace WyglClass.Charge
{
    /// <summary>
    /// 积分对接银联数据交互
    /// </summary>
    public class ChargeScoreBankAgent
    {

        private string url = "http://203.0.113.10:8181/"; //签到url
        private string appid="YOUR_APP_ID";//applicationid
        private string secret="YOUR_APP_SECRET";//siginin key


        /// <summary>
        /// All three values are replaced only when url is non-empty; an empty url keeps the
        /// defaults even if appid and secret are supplied.
        /// </summary>
        public ChargeScoreBankAgent(string url,string appid,string secret){
           if(!string.IsNullOrEmpty(url)){
              this.url = url;
              this.appid= appid;
              this.secret = secret;
           }
        }
        public string doRequest(string ApiCode,string ReqData){
          string token = getToken();
          string dataResult = "";
          //Post请求访问服务器
          HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.url+ApiCode);
          request.Method = "POST";
          request.ContentType = "application/json";
          // The token is sent as the whole header value, with no scheme prefix in front of it.
          request.Headers["Authorization"] = token;
          byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(ReqData);
          Stream requestStream= request.GetRequestStream();
          requestStream.Write(requestBytes, 0, requestBytes.Length);
          requestStream.Close();
          using (WebResponse response = request.GetResponse())
          using (StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
          {
            dataResult = sr.ReadToEnd();
          }
          return dataResult;
        }

        private string getToken(){
          string dataResult ="";   
          HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url+"auth?appid="+this.appid+"&secret="+this.secret);
          request.Method = "GET";    
          using (WebResponse response = request.GetResponse())
          using (StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
          {
            dataResult=sr.ReadToEnd(); 
          }

          GetTokenResponseEntity tokenResponseobj = JsonConvert.DeserializeObject<GetTokenResponseEntity>(dataResult);

          // code is compared as a string, so only the exact text 200 counts as success. Any other
          // code throws an exception carrying the service's msg.
          if("200".Equals(tokenResponseobj.code)){
            return tokenResponseobj.data.token;
          }else{            
            throw new Exception(tokenResponseobj.msg);
          }

        }

        #region 获取token返回参数类
        /// <summary>
        /// Json.NET fills these public fields by matching them to the property names in the auth
        /// response.
        /// </summary>
        private class GetTokenResponseEntity{
          public string code;
          public string msg;
          public GetTokenResponseDataEntity data;
        }
        private class GetTokenResponseDataEntity{
          public string appId;
          public int expire;
          public string token;
        }
        #endregion
    }
}
