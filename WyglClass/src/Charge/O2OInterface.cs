/*
 * Sends tenant records to an external O2O server as AES-encrypted JSON over HTTP POST and decrypts
 * the reply. UpdateRenetState reads rent records whose CeaseDate is today or earlier and looks up
 * each tenant's ID number and name. It nests them, with the house ID and a fixed Head, in Data,
 * Request and KRequest, and passes each to RequestO2OServer. RequestO2OServer returns an empty
 * string unless the IsO2O parameter is "1". Otherwise it serializes, encrypts and logs the
 * request, posts it through HttpRequest, then URL-decodes and decrypts the reply.
 */
using BelleRia;
using BelleRia.Ado;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
namespace WyglClass.Charge
{
    /// <summary>
    /// O2O接口
    /// </summary>
    public class O2OInterface
    {


        /// <summary>
        /// 请求大厦管理系统
        /// </summary>
        public static String RequestO2OServer(KRequest d)
        {
            //是否开通O2O
            if (!IsO2O)
                return "";

            // Serialized with Json.NET default settings, so the JSON keeps the declared casing of
            // names such as IDCardNo and name, nested as Request.Data and Request.Head.
            var m = Newtonsoft.Json.JsonConvert.SerializeObject(d);
            var key = "AES_KEY_PLACEHOLDER_0123456789AB";
            var encryptJson = BelleRia.AES.Encrypt(m, key);

            // The target URL is item "2" of parameter group 10000101, the same group whose item
            // "1" IsO2O reads.
            var url = new SystemParamValue().getParamValue("10000101", "2");
            // Only the plain-text length is logged, while the next line logs the full encrypted
            // body.
            new SystemOperationLog().add(string.Format("URL:{0}，[请求报文不加密]长度：{1}", url, m.Length));                                        //[自动化日志]
            new SystemOperationLog().add(string.Format("URL:{0}，[请求报文加密]：{1}", url, encryptJson));                                        //[自动化日志]
            // HttpRequest does not throw; on failure it returns an error text or exception
            // message, which still goes through the decoding and decryption below.
            var content = HttpRequest(encryptJson, url);
            new SystemOperationLog().add(string.Format("[未解码前返回结果]：{0}", content));                                        //[自动化日志]
            // Escaping '+' and spaces first keeps UrlDecode from turning a literal '+' into a
            // space; for example "ab+c" becomes "ab%2Bc" and decodes back to "ab+c".
            content = content.Replace("+", "%2B").Replace(" ", "%20");
            // Needs an active ASP.NET request, since HttpContext.Current is null outside one.
            content = HttpContext.Current.Server.UrlDecode(content); //服务端解码
            content = BelleRia.AES.Decrypt(content, key);
            
            new SystemOperationLog().add(string.Format("URL:{0}，[请求报文]：{1}，[返回结果]：{2}", url, encryptJson, content));       //[自动化日志]
            return content;
            
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        public static void UpdateRenetState()
        {
            // The date is formatted as yyyy-MM-dd and compared with <=, so a lease ending today is
            // included.
            var sql = "select * from Wygl_Tenement_RentMaster  where  CeaseDate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
            DataTable dataTable = new DataTable();
            BelleRia.DataSource.Query(sql, null, dataTable);
            
            // Each row is sent on its own; an empty result sends no requests.
            foreach (DataRow dr in dataTable.Rows)
            {
                //租客ID
                var RentCustomerID = dr["RentCustomerID"].ToString();
                //房间ID
                var HouseID = dr["HouseID"].ToString();
                //获取租客信息
                var cusInfo = new WyglClass.Tenement.CustomerInfo().GetCustomerInfo(long.Parse(RentCustomerID));
                // Only the first customer row is read. These lookups sit outside the try, so an
                // exception here, such as Rows[0] on an empty table, ends the whole loop.
                var IDNumber = cusInfo.Rows[0]["IDNumber"].ToString();
                var CustomerName = cusInfo.Rows[0]["CustomerName"].ToString();
                // The try covers only building and sending, so one failed call does not stop the
                // remaining rows.
                try
                {
                    //构建数据
                    Data sDatas = new Data
                    {
                        IDCardNo = IDNumber,
                        name = CustomerName,
                        houseID = long.Parse(HouseID)
                    };

                    // Fixed interface code and external ID for this notification.
                    Head pHead = new Head
                    {
                        NWCode = "101010",
                        NWExID = "1"
                    };

                    Request pRequest = new Request
                    {
                        Data = sDatas,
                        Head = pHead
                    };

                    KRequest restructure = new KRequest
                    {
                        Request = pRequest
                    };

                    // The decrypted reply is not inspected.
                    var deResult = RequestO2OServer(restructure);

                }
                catch
                {
                    //如果O2O调用失败的话，不影响线下操作
                }
            }
        }




        /// <summary>
        /// HttpRequest方法
        /// </summary>
        static string HttpRequest(string json, string url)
        {
            // Every path below assigns this, and an exception replaces it with the exception
            // message, so the caller cannot tell an error text from a server reply.
            var respContent = "";
            var sendPostData = Encoding.UTF8.GetBytes(json);
            try
            {
                var httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                httpRequest.Method = "POST";
                httpRequest.ContentLength = sendPostData.Length;
                httpRequest.ContentType = "text/xml";
                httpRequest.AllowAutoRedirect = false;

                using (var postStream = httpRequest.GetRequestStream())//写入参数 
                {
                    postStream.Write(sendPostData, 0, sendPostData.Length);
                }

                var resp = (System.Net.HttpWebResponse)httpRequest.GetResponse();
                // On 307 the same body is posted again, recursively, to the address in the "URI"
                // response header. Any other non-OK status that reaches here goes to the error
                // branch.
                if (resp.StatusCode == System.Net.HttpStatusCode.TemporaryRedirect)
                {
                    //发生重定向
                    respContent = HttpRequest(json, resp.GetResponseHeader("URI"));
                }
                else if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // This text replaces the body and is returned to the caller as if it were the
                    // reply.
                    var errorMsg = string.Format("POST failed. Received HTTP {0}", resp.StatusCode);
                    respContent = errorMsg;
                }
                else
                {
                    // grab the response  
                    var respStream = resp.GetResponseStream();
                    var sr = new System.IO.StreamReader(respStream);
                    respContent = sr.ReadToEnd();
                    sr.Close();
                    respStream.Close();
                }
                resp.Close();

            }
            catch (Exception ex)
            {
                respContent = ex.Message;
            }

            return respContent;
        }

        /// <summary>
        /// 是否开通O2O
        /// </summary>
        public static bool IsO2O
        {
            get
            {
                // The parameter is read on every access, so a change to it takes effect on the
                // next call.
                return new SystemParamValue().getParamValue("10000101", "1").Equals("1");                                
            }
        }


    }

    /// <summary>
    /// 对象
    /// </summary>
    public class Data
    {
        /// <summary>
        /// 查询标识
        /// </summary>
        public string IDCardNo { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 房源ID
        /// </summary>
        public long houseID { get; set; }
    }

    /// <summary>
    /// 头部
    /// </summary>
    public class Head
    {
        /// <summary>
        /// 大厦管理系统接口编码
        /// </summary>
        public string NWCode { get; set; }
        /// <summary>
        /// O2O外部接口ID,由O2O提供
        /// </summary>
        public string NWExID { get; set; }
    }

    /// <summary>
    /// 请求对象
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Data参数
        /// </summary>
        public Data Data { get; set; }
        /// <summary>
        /// 头
        /// </summary>
        public Head Head { get; set; }
    }

    /// <summary>
    /// 接口请求数据（最外层）
    /// </summary>
    public class KRequest
    {
        /// <summary>
        /// 请求数据
        /// </summary>
        public Request Request { get; set; }
    }
    /// <summary>
    /// Mem会员成功返回值
    /// </summary>
    public class Mem
    {
        /// <summary>
        /// flag and msg carry the outcome, and vdata holds the member records.
        /// </summary>
        public int flag { get; set; }
        public string msg { get; set; }
        public List<MemData> vdata { get; set; }
    }
    /// <summary>
    /// 用于Men会员中。
    /// </summary>
    public class MemData
    {
        /// <summary>
        /// 会员账户
        /// </summary>
        public string MemMobile { get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public string MemName { get; set; }
        public string MemPoint { get; set; }
        /// <summary>
        /// 会员等级
        /// </summary>
        public string LevelName { get; set; }
    }
    /// <summary>
    /// 停车账户储值返回实体
    /// </summary>
    public class SquareTypeIDEntity
    {

        /// <summary>
        /// 停车场ID
        /// </summary>
        public string SquareTypeID { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance { get; set; }
    }
}
