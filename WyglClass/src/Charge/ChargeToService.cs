/*
 * Sends payment details back to an external service. A stored procedure supplies the payment row,
 * which is turned into a JSON request, encrypted with AES and posted to an address read from
 * system parameters. The encryption key is static state shared by all instances; it comes from the
 * APIEncryptKey app setting or, failing that, from System_ServerConfig, and is loaded lazily
 * before first use. The reply is logged both raw and after decryption, and every failure in the
 * exchange is logged rather than thrown.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Configuration;
using BelleRia;
using BelleRia.Log;
using BelleRia.Ado;
using BelleRia.Base;
using System.Security.Cryptography;
using System.Net;
using System.IO;

namespace WyglClass.Charge
{
    /// <summary>
    /// 报事系统回调接口
    /// </summary>
    public class ChargeToService
    {

        /// <summary>
        /// Empty until GetConfig runs. DealRequest and the one-argument Decrypt call GetConfig
        /// whenever it is still empty.
        /// </summary>
        public static string EncryptKey = "";
        public static bool IsEncrypt = true;
        /// <summary>
        /// Evaluated once, when the type is first used: the connection string is stored encrypted
        /// in app settings and decrypted here. A missing setting makes that first use fail with a
        /// type initialization error.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// One SqlConnection is shared by all callers and handed to SystemParamValue when the
        /// service address is looked up.
        /// </summary>
        private static SqlConnection conn = new SqlConnection(ConnectionString);
        private static ILogger dbLog = new DBLogger();


        public static void GetConfig()
        {
            // The app setting takes precedence; the database is queried only when that setting is
            // missing or empty.
            EncryptKey = System.Configuration.ConfigurationManager.AppSettings["APIEncryptKey"];
            if (string.IsNullOrEmpty(EncryptKey))
            {
                string sql = "SELECT * FROM System_ServerConfig with(nolock) ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row of System_ServerConfig is read, and IsEncrypt is true
                    // just when that row's value is 1.
                    IsEncrypt = (PublicFuction.CNullToByte(dt.Rows[0]["IsEncrypt"]) == 1 ? true : false);
                    EncryptKey = PublicFuction.CNullToStr(dt.Rows[0]["EncryptKey"]);
                }
            }
        }


        
        #region 缴费时回传报事系统加密解密
        public string Encrypt(string toEncrypt, string key)
        {
            // The key's UTF-8 bytes are used directly as the AES key, so the key must be 16, 24 or
            // 32 bytes long or setting Key throws.
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            // ECB mode takes no IV, so the receiver needs only the shared key plus the same mode
            // and padding to decrypt.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);

        }
        /// <summary>
        /// Reverses Encrypt. On any failure, such as input that is not Base64 or a wrong key or
        /// padding, it returns the input unchanged, so plain-text replies pass through as they are.
        /// </summary>
        public string Decrypt(string toDecrypt, string key)
        {
            try
            {
                byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = rDel.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                return System.Text.Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception)
            {
                return toDecrypt;
            }
        }
        //缴费回传报事系统
        public void ChargeToS(long RowID)//入账明细ID
        { 
            string JsonValue = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowID);
            DataTable dt = new DataTable();
            // The procedure receives the entry ID as @RowID. Only its first result row is used,
            // and when it returns no rows nothing is sent.
            ReturnCode rc= DataSource.RunProc("Charge_API_ChargeToService", pl, dt);
            if(dt.Rows.Count>0){
              string PaidChargeSum = PublicFuction.CNullToStr(dt.Rows[0]["PaidChargeSum"]);
              string ServiceID = PublicFuction.CNullToStr(dt.Rows[0]["ServiceID"]);
              string TaxAmount = PublicFuction.CNullToStr(dt.Rows[0]["TaxAmount"]);
              string NotTaxAmount = PublicFuction.CNullToStr(dt.Rows[0]["NotTaxAmount"]);
              string DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
              string ChargeDetailID = PublicFuction.CNullToStr(dt.Rows[0]["ChargeDetailID"]);
              string PaymentMode = PublicFuction.CNullToStr(dt.Rows[0]["PaymentMode"]);
              string PayTime = PublicFuction.CNullToStr(dt.Rows[0]["PayTime"]);
              // The values are placed as JSON strings under a fixed request head, and NotTaxAmount
              // is sent under the name NoTaxAmount.
              JsonValue = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"252006\",\"NWGUID\":\"201109090001\",\"NWExID\":\"1\"},\"Data\":{\"PaidChargeSum\":\"" + PaidChargeSum + "\",\"ServiceID\":\"" + ServiceID + "\",\"TaxAmount\":\"" + TaxAmount + "\",\"NoTaxAmount\":\"" + NotTaxAmount + "\",\"DBID\":\"" + DBID + "\",\"PaymentMode\":\"" + PaymentMode + "\",\"ChargeDetailID\":\"" + ChargeDetailID + "\",\"PayTime\":\"" + PayTime + "\"}}}";
              DealRequest(JsonValue);
            }
       
        }
        public void ChargeToS2(long RowID)//入账明细ID
        {
            string JsonValue = "";
            ParameterList pl = new ParameterList();
            // Same as ChargeToS, except the ID is passed to the procedure as @RowID2, so the
            // procedure determines how the row is found.
            pl.addParameter("@RowID2", System.Data.SqlDbType.BigInt, 0, RowID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargeToService", pl, dt);
            if (dt.Rows.Count > 0)
            {
                string PaidChargeSum = PublicFuction.CNullToStr(dt.Rows[0]["PaidChargeSum"]);
                string ServiceID = PublicFuction.CNullToStr(dt.Rows[0]["ServiceID"]);
                string TaxAmount = PublicFuction.CNullToStr(dt.Rows[0]["TaxAmount"]);
                string NotTaxAmount = PublicFuction.CNullToStr(dt.Rows[0]["NotTaxAmount"]);
                string DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]).ToString();
                string ChargeDetailID = PublicFuction.CNullToStr(dt.Rows[0]["ChargeDetailID"]);
                string PaymentMode = PublicFuction.CNullToStr(dt.Rows[0]["PaymentMode"]);
                string PayTime = PublicFuction.CNullToStr(dt.Rows[0]["PayTime"]);
                JsonValue = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"252006\",\"NWGUID\":\"201109090001\",\"NWExID\":\"1\"},\"Data\":{\"PaidChargeSum\":\"" + PaidChargeSum + "\",\"ServiceID\":\"" + ServiceID + "\",\"TaxAmount\":\"" + TaxAmount + "\",\"NoTaxAmount\":\"" + NotTaxAmount + "\",\"DBID\":\"" + DBID + "\",\"PaymentMode\":\"" + PaymentMode + "\",\"ChargeDetailID\":\"" + ChargeDetailID + "\",\"PayTime\":\"" + PayTime + "\"}}}";
                DealRequest(JsonValue);
            }

        }
        //对报文进行加密后发送，并解密返回数据
        public void DealRequest(string json)
        {
            try
            {
              
               SystemParamValue spv=new SystemParamValue();
               // The target address is a system parameter. When it is not set, the skipped send is
               // logged and nothing is posted.
               string serviceUrl= spv.getParamValue(ChargeToService.conn, "60203006", "15");//获取设置的服务地址
                  if(string.IsNullOrEmpty(serviceUrl)){
                    new SystemOperationLog().add("252006回传报事系统地址未设置[60203006]");
                    return;

                  }
                // Loads the key lazily so that Encrypt below has the configured key on the first
                // call.
                if (string.IsNullOrEmpty(EncryptKey))
                {
                    GetConfig();
                }
                // The request is logged before and after encryption, giving both the readable JSON
                // and the exact body that is sent.
                new SystemOperationLog().add("252006回传报事系统请求:"+json);
                json = Encrypt(json, EncryptKey);
                new SystemOperationLog().add("252006回传报事系统请求:" + json);
                string strResult = "";
                #region ========HTTP POST请求接口========
                // The Base64 ciphertext is posted as UTF-8 text. ContentLength is taken from the
                // same byte array, so it matches what is written.
                byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(json);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serviceUrl);
                request.Method = "POST";
                request.ContentLength = requestBytes.Length;
                request.ContentType = "text/xml";
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(requestBytes, 0, requestBytes.Length);
                }

                // GetResponse throws WebException for error statuses, so those reach the catch
                // block; the else branch sees only other non-error statuses.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(responseStream);
                    strResult = sr.ReadToEnd();
                    sr.Close();
                    responseStream.Close();
                    new SystemOperationLog().add("252006回传报事系统返回:" + strResult);
                    // The reply is decrypted with the same key. When it is not valid ciphertext,
                    // Decrypt returns it unchanged, so the second log entry repeats the first.
                    strResult = Decrypt(strResult, EncryptKey);
                    new SystemOperationLog().add("252006回传报事系统返回:" + strResult);

                }
                else
                {
                    string strException = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    strResult = strException;
                    new SystemOperationLog().add("252006回传报事系统返回:" + strResult);
                }

                // Closing the response releases the connection after either the OK or the non-OK
                // branch.
                response.Close();
                #endregion

            }
            catch (Exception e)
            {
                // Every exception in the exchange ends here as a log entry, including network
                // errors and a key Encrypt cannot use, so callers of ChargeToS never see a
                // failure.
                new SystemOperationLog().add("252006回传报事系统:" + e.Message);
            }
        }

        /// <summary>
        /// Decrypts with the static key, loading configuration first if the key is empty. Like the
        /// two-argument overload, it returns the input unchanged on any failure.
        /// </summary>
        public string Decrypt(string toDecrypt)
        {
            try
            {
                if (string.IsNullOrEmpty(EncryptKey))
                {
                    GetConfig();
                }

                byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
                byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = rDel.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                return System.Text.Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception)
            {
                return toDecrypt;
            }
        }
        #endregion
    }
}
