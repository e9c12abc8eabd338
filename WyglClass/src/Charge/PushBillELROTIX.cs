/*
 * Pushes billing records to an external settlement service over HTTP, and builds, writes and
 * uploads daily payment files. PushBill (or AutoPush, which first runs a stored procedure for each
 * house and then gathers unpushed interface rows) loads configuration into static fields, fetches
 * one DataTable per interface ID and dispatches by reflection to GetEntityType1 to GetEntityType9
 * using the VoucherType column. Each of those sets document, receipt and store codes, then calls
 * PushBillBoth (sale order first, receipt only if the sale order succeeded) or PushReceipt. Those
 * build request entities from the table, post them with a bearer token cached in system
 * parameters, and record the outcome through a stored procedure. Results reach the caller through
 * the static RetMessage rather than through return values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using BelleRia.Base;
using BelleRia;
using BelleRia.Log;
using System.Web.Script.Serialization;
using static System.Web.Script.Serialization.JavaScriptSerializer;
using WyglClass.Charge.Entity;
using Newtonsoft.Json;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using static BelleRia.Util;
using Newtonsoft.Json.Linq;

namespace WyglClass.Charge
{
    ///<summary>
    ///按查询条件查询数据
    ///</summary>
    public class PushBillELROTIX
    {
        /// <summary>
        /// Source of all configuration in this class, looked up by parameter type and value ID,
        /// such as type 3035151070 with value 4; every URL, code and credential used below comes
        /// through it.
        /// </summary>
        BelleRia.Ado.SystemParamValue systemParamValue = new BelleRia.Ado.SystemParamValue();

        /// <summary>
        /// Both logs are static, and every message in this class is written to each of them, so
        /// each event appears in two places.
        /// </summary>
        static BelleRia.Log.ILogger dbLog = new BelleRia.Log.DBLogger();
        static BelleRia.Ado.SystemOperationLog dbOperationLog = new BelleRia.Ado.SystemOperationLog();
        /// <summary>
        /// These fields are static, so every instance and thread shares them. PushBill sets the
        /// request header, currency, unit and default store values, and the GetEntityTypeN methods
        /// set the document, receipt and store codes. GetSaleOrderEntity, GetReceiptEntity and
        /// GetSourceNum read them. A builder called before they are set reads null.
        /// </summary>
        static String _requestId;
        static String _targetId;
        static string _sourceSystem;
        static string _companyCode;
        static string _currencyCode;
        static string _currencyName;
        static string _unitCode;
        static string _unitCodeName;
        static string _storeId;
        static string _storeName;
        static string _distributionChannel;
        static string _salesOrganization;
        static string _productGroup;
        static string _incomeType;
        static string _documentTypeCode;
        static string _receiveTypeCode;
        static string _saleDocumentTypeCode;
        /// <summary>
        /// Maps a payment name (ParamValueName) to the code sent as receiptMethod. It stays empty
        /// until InitDictionary runs, and GetReceiptEntity throws KeyNotFoundException for any name
        /// not in it.
        /// </summary>
        public Dictionary<string,string> PayType = new Dictionary<string, string>();
        /// <summary>
        /// Batch result text returned by PushBill. It is reset to "1" at the start of each batch
        /// and set to "0|" plus a message by any failure that carries one; a later success does not
        /// set it back.
        /// </summary>
        public static string RetMessage;

        /// <summary>
        /// 初始化变量
        /// </summary>
        public void InitDictionary()
        {
            // Every row of parameter type 3035151071 becomes one dictionary entry.
            DataTable ds = systemParamValue.queryParam(3035151071);

            // ToDictionary throws ArgumentException if two rows share a ParamValueName; inside
            // PushBill that exception reaches the outer catch, and no ID of the batch is pushed.
            PayType = ds.Rows.Cast<DataRow>().ToDictionary(x => x["ParamValueName"].ToString(), x => x["ParamValue"].ToString());
        }

        /// <summary>
        /// 获取接口token
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {
            // Requests a new token with a form-encoded POST and returns the raw response body, or
            // an empty string on any exception.
            try
            {
                string responseFromServer = "";
                string grant_type = systemParamValue.getParamValue("3035151070", "4");
                string client_secret = systemParamValue.getParamValue("3035151070", "5");
                string grint_type = systemParamValue.getParamValue("3035151070", "6");
                string username = systemParamValue.getParamValue("3035151070", "7");
                string password = systemParamValue.getParamValue("3035151070", "8");

                // Value 4 (held in grant_type) fills client_id, value 5 fills client_secret, value
                // 6 (held in grint_type) fills grant_type, and values 7 and 8 fill username and
                // password.
                String strUrlPath = string.Format("client_id={0}&client_secret={1}&grant_type={2}&username={3}&password={4}", grant_type, client_secret, grint_type, username, password);
                // The logged copy leaves out client_secret and password.
                String logUrlPath = string.Format("client_id={0}&grant_type={1}&username={2}", grant_type, grint_type, username);
                dbLog.LogMessage(string.Format("示例公司结算系统接口，获取Token传递JSON：{0}", logUrlPath));
                dbOperationLog.add(string.Format("示例公司结算系统接口，获取Token传递JSON：{0}", logUrlPath));

                //定义请求的Byte数组。  
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strUrlPath);
                // Value 1 is the token URL; values 2 and 3 are the sale order and receipt URLs
                // used further down.
                String url = systemParamValue.getParamValue("3035151070", "1");
                //定义请求url   
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
                //设置请求方法为POST。  
                myReq.Method = "POST";
                myReq.ContentType = "application/x-www-form-urlencoded";
                //设置contentLength。  
                myReq.ContentLength = bytes.Length;
                //打开请求流，写入POST数据。  
                using (Stream stream = myReq.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                //定义httpWebResponse，发送请求并获取返回。  
                HttpWebResponse httpWebResponse = (HttpWebResponse)myReq.GetResponse();
                // HttpWebRequest.GetResponse throws WebException for error statuses such as 401 or
                // 500, so those go to the catch. This branch sees only non-200 statuses that do
                // not throw, and it returns a plain message rather than JSON.
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    responseFromServer = string.Format("POST failed. Received HTTP {0}", httpWebResponse.StatusCode);
                }
                else
                {
                    // Get the stream containing content returned by the server.
                    Stream dataStream = httpWebResponse.GetResponseStream();
                    // Open the stream using a StreamReader for easy access.
                    StreamReader reader = new StreamReader(dataStream);
                    // Read the content.
                    responseFromServer = reader.ReadToEnd();
                    // Clean up the streams.
                    reader.Close();
                    dataStream.Close();
                }

                httpWebResponse.Close();

                // Only the length of the token response is logged, not its content.
                dbLog.LogMessage(string.Format("示例公司结算系统接口，获取Token结束，返回长度：{0}", responseFromServer.Length));
                dbOperationLog.add(string.Format("示例公司结算系统接口，获取Token结束，返回长度：{0}", responseFromServer.Length));
                return responseFromServer;
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("示例公司结算系统接口，获取Token失败，错误原因：{0}", e.Message + "," + e.StackTrace));
                dbOperationLog.add(string.Format("示例公司结算系统接口，获取Token失败，错误原因：{0}", e.Message + "," + e.StackTrace));
                // An empty string is the signal GetTokenNew checks for to know that no token was
                // obtained.
                return "";
            }

           
        }

        /// <summary>
        /// 获取接口token
        /// </summary>
        /// <returns></returns>
        public string GetTokenNew()
        {
            // Value 74 caches the access token and value 75 its expiry time, stored as text.
            string access_token = systemParamValue.getParamValue("3035151070", "74");
            string expires_in = systemParamValue.getParamValue("3035151070", "75");
            // A new token is fetched when either value is empty or the stored expiry has passed.
            // DateTime.Parse throws on text it cannot read, and because this method has no catch,
            // the exception goes to the import method that called it, which returns an empty
            // string.
            if (string.IsNullOrEmpty(access_token) || string.IsNullOrEmpty(expires_in) || DateTime.Parse(expires_in) < DateTime.Now)
            {
                string token = GetToken();
                if (string.IsNullOrEmpty(token))
                    return "";
                // Only access_token and expires_in are read from the response.
                AuthToken authToken = JsonConvert.DeserializeObject<AuthToken>(token);
                access_token = authToken.access_token;
                ParameterList lstPar = new ParameterList();
                lstPar.addParameter("@AccessToken", SqlDbType.VarChar, 4000, access_token ?? "");
                StringBuilder sql = new StringBuilder();
                sql.AppendFormat(" Update System_ParamValue Set ParamValue = @AccessToken WHERE ParamTypeID = '{0}' AND ParamValueID = '{1}'; ", "3035151070", "74");
                // Expiry is stored as now plus expires_in seconds, in DateTime's default text
                // form. For example, expires_in 7200 stores a time two hours ahead, and the parse
                // above reads it back on later calls.
                sql.AppendFormat(" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", DateTime.Now.AddSeconds(PublicFuction.CNullToInt(authToken.expires_in)), "3035151070", "75");
                // The return code of the update is not checked; the new token is returned
                // regardless.
                DataSource.Execute(sql.ToString(), lstPar);
                return access_token;
            }
            // The cached token is still valid, so no token request is made.
            return access_token;
        }

        /// <summary>
        /// 销售单的推送服务
        /// </summary>
        /// <returns></returns>
        public string SaleOrderImport(SaleOrderEntity saleOrder)
        {
            // Posts a serialized SaleOrderEntity as JSON, with a bearer token, to the URL in value
            // 2 and returns the response body. It returns an empty string if no token is available
            // or if any step throws.
            try
            {
                // Without a token no request is sent, and the caller receives an empty string.
                string token = GetTokenNew();
                if (string.IsNullOrEmpty(token))
                    return "";
                string responseFromServer = "";

                // The body is the whole entity serialized by Json.NET, so the entity's member
                // names become the JSON keys exactly as spelled.
                string requestJson = JsonConvert.SerializeObject(saleOrder);
                // The full request body is logged before it is sent.
                dbLog.LogMessage(string.Format("示例公司结算系统接口，销售单业务数据接口传递JSON：{0}", requestJson));
                dbOperationLog.add(string.Format("示例公司结算系统接口，销售单业务数据接口传递JSON：{0}", requestJson));

                //定义请求的Byte数组。  
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(requestJson);
                String url = systemParamValue.getParamValue("3035151070", "2");
                //定义请求url   
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
                //设置请求方法为POST。  
                myReq.Method = "POST";
                myReq.ContentType = "application/json";
                //设置contentLength。  
                myReq.ContentLength = bytes.Length;
                // The header value is "Bearer " followed by the token from GetTokenNew.
                myReq.Headers.Add("Authorization", "Bearer " + token);
                //打开请求流，写入POST数据。  
                using (Stream stream = myReq.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                //定义httpWebResponse，发送请求并获取返回。  
                HttpWebResponse httpWebResponse = (HttpWebResponse)myReq.GetResponse();
                // A non-200 status that does not throw yields plain text here. PushBillBoth cannot
                // parse that text as JSON, and the resulting exception is caught around the
                // reflected call in PushBill.
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    responseFromServer = string.Format("POST failed. Received HTTP {0}", httpWebResponse.StatusCode);
                }
                else
                {
                    // Get the stream containing content returned by the server.
                    Stream dataStream = httpWebResponse.GetResponseStream();
                    // Open the stream using a StreamReader for easy access.
                    StreamReader reader = new StreamReader(dataStream);
                    // Read the content.
                    responseFromServer = reader.ReadToEnd();
                    // Clean up the streams.
                    reader.Close();
                    dataStream.Close();
                }

                httpWebResponse.Close();
                // The response is logged in full before it is returned, so retCode and ret
                // messages can be read from the log.
                dbLog.LogMessage(string.Format("示例公司结算系统接口，销售单业务数据接口返回值：{0}", responseFromServer));
                dbOperationLog.add(string.Format("示例公司结算系统接口，销售单业务数据接口返回值：{0}", responseFromServer));
                return responseFromServer;
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("示例公司结算系统接口，销售单业务数据传输接口出错，错误原因：{0}", e.Message + "," + e.StackTrace));
                dbOperationLog.add(string.Format("示例公司结算系统接口，销售单业务数据传输接口出错，错误原因：{0}", e.Message + "," + e.StackTrace));
                // Callers receive an empty string here rather than an exception.
                return "";
            }
            
        }

        /// <summary>
        /// 收款单的推送服务
        /// </summary>
        /// <returns></returns>
        public string ReceiptImport(ReceiptEntity saleOrder)
        {
            // Same request flow as SaleOrderImport, but the body is a ReceiptEntity and the URL
            // comes from value 3.
            try
            {
                // The token cache is shared with SaleOrderImport, so a sale order push immediately
                // before usually leaves a valid token here.
                string token = GetTokenNew();
                if (string.IsNullOrEmpty(token))
                    return "";
                string responseFromServer = "";

                string requestJson = JsonConvert.SerializeObject(saleOrder);
                dbLog.LogMessage(string.Format("示例公司结算系统接口，收款单业务数据接口传递JSON：{0}", requestJson));
                dbOperationLog.add(string.Format("示例公司结算系统接口，收款单业务数据接口传递JSON：{0}", requestJson));

                //定义请求的Byte数组。  
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(requestJson);
                String url = systemParamValue.getParamValue("3035151070", "3");
                //定义请求url   
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
                //设置请求方法为POST。  
                myReq.Method = "POST";
                myReq.ContentType = "application/json";
                //设置contentLength。  
                myReq.ContentLength = bytes.Length;
                myReq.Headers.Add("Authorization", "Bearer " + token);//Bearer 空格+token
                //打开请求流，写入POST数据。  
                using (Stream stream = myReq.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                //定义httpWebResponse，发送请求并获取返回。  
                HttpWebResponse httpWebResponse = (HttpWebResponse)myReq.GetResponse();
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    responseFromServer = string.Format("POST failed. Received HTTP {0}", httpWebResponse.StatusCode);
                }
                else
                {
                    // Get the stream containing content returned by the server.
                    Stream dataStream = httpWebResponse.GetResponseStream();
                    // Open the stream using a StreamReader for easy access.
                    StreamReader reader = new StreamReader(dataStream);
                    // Read the content.
                    responseFromServer = reader.ReadToEnd();
                    // Clean up the streams.
                    reader.Close();
                    dataStream.Close();
                }

                httpWebResponse.Close();
                dbLog.LogMessage(string.Format("示例公司结算系统接口，收款单业务数据接口返回值：{0}", responseFromServer));
                dbOperationLog.add(string.Format("示例公司结算系统接口，收款单业务数据接口返回值：{0}", responseFromServer));
                // The raw body goes back to PushBillBoth or PushReceipt, which read shead.retCode
                // from it.
                return responseFromServer;
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("示例公司结算系统接口，收款单业务数据传输接口出错，错误原因：{0}", e.Message + "," + e.StackTrace));
                dbOperationLog.add(string.Format("示例公司结算系统接口，收款单业务数据传输接口出错，错误原因：{0}", e.Message + "," + e.StackTrace));
                return "";
            }
            
        }

        /// <summary>
        /// 获取原系统单据单据编号
        /// </summary>
        /// <returns></returns>
        public string GetSourceNum(string uniquePosId,string chargePayId,string extraChargePayId,string type)
        {
            //直接使用单据编号
            string sourceNum = string.IsNullOrEmpty(uniquePosId) ? (extraChargePayId == "0" ? _sourceSystem + ExpandStr(chargePayId, type) : _sourceSystem + ExpandStr(extraChargePayId, type))+"_0" : uniquePosId;
            // When UniquePosID is set, it is returned unchanged. Otherwise ExtraPayID is used, or
            // ChargePayID if ExtraPayID is "0". The chosen ID is zero-padded to 15 characters,
            // prefixed by the type and then by _sourceSystem, and "_0" is appended. Example:
            // _sourceSystem "S", ChargePayID "123", ExtraPayID "0" and type "1" give
            // "S1000000000000123_0".
            return sourceNum;
        }

        /// <summary>
        /// 获取销售单Entity
        /// </summary>
        /// <returns></returns>
        public SaleOrderEntity GetSaleOrderEntity(DataTable ds, string serviceId)
        {
            // Row 0 supplies every header field, so the table must have at least one row or this
            // line throws.
            string sourceNum = GetSourceNum(ds.Rows[0]["UniquePosID"].ToString(), ds.Rows[0]["ChargePayID"].ToString(), ds.Rows[0]["ExtraPayID"].ToString(), ds.Rows[0]["PType"].ToString());

            SaleOrderEntity saleOrderEntity = new SaleOrderEntity();
            saleOrderEntity.shead = new shead();
            saleOrderEntity.shead.requestId = _requestId;
            saleOrderEntity.shead.targetId = _targetId;
            saleOrderEntity.shead.serviceId = serviceId;
            // Only the date is sent, with no time of day.
            saleOrderEntity.shead.timestamp = DateTime.Now.ToString("yyyy-MM-dd");
            // TradeRef from row 0 becomes the request's sequence number.
            saleOrderEntity.shead.seqNo = ds.Rows[0]["TradeRef"].ToString();
            saleOrderEntity.shead.transNo = "";
            arSalesOrders arSalesOrdersEntity = new arSalesOrders();
            arSalesOrdersEntity.status = "add";
            arSalesOrdersEntity.salesOrderStatus = ""; 
            arSalesOrdersEntity.orderOperatorNum = ds.Rows[0]["VoucherUserID"].ToString();
            arSalesOrdersEntity.orderOperatorName = ds.Rows[0]["VoucherUserName"].ToString();
            // PaidDate is parsed with DateTime.Parse under the current culture and reformatted;
            // record time and exchange time get the same value.
            arSalesOrdersEntity.orderRecordTimestamp = DateTime.Parse(ds.Rows[0]["PaidDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            arSalesOrdersEntity.orderExchangeTimestamp = DateTime.Parse(ds.Rows[0]["PaidDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            arSalesOrdersEntity.generationMethod = "";
            arSalesOrdersEntity.currencyCode = _currencyCode;
            arSalesOrdersEntity.currencyName = _currencyName;
            // SaleOrg must have two parts separated by '|'. The first is the signing company and
            // the second, used further down, the sales organization; a value with no '|' throws
            // IndexOutOfRangeException at that later line.
            arSalesOrdersEntity.signCompany = ds.Rows[0]["SaleOrg"].ToString().Split('|')[0];
            arSalesOrdersEntity.sourceSystem = _sourceSystem;
            // Only the part before the first '_' is sent, so a generated number loses its "_0"
            // suffix here.
            arSalesOrdersEntity.sourceSystemNum = sourceNum.Split('_')[0];
            arSalesOrdersEntity.documentType = _saleDocumentTypeCode;
            // The sign is dropped and the amount is rounded to 2 places, so -12.346 is sent as
            // "12.35".
            arSalesOrdersEntity.settleAmount = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[0]["VoucherBatchAmount"].ToString())), 2).ToString();
            arSalesOrdersEntity.merchantNumber = ds.Rows[0]["CustomerCode"].ToString();
            arSalesOrdersEntity.merchantName = ds.Rows[0]["CustomerName"].ToString();
            arSalesOrdersEntity.storeName = _storeName;
            arSalesOrdersEntity.storeId = _storeId;
            arSalesOrdersEntity.operationUnit = ds.Rows[0]["FormatID"].ToString();
            arSalesOrdersEntity.comments = "";
            arSalesOrdersEntity.distributionChannel = _distributionChannel;
            arSalesOrdersEntity.salesOrganization = ds.Rows[0]["SaleOrg"].ToString().Split('|')[1];
            arSalesOrdersEntity.productGroup = _productGroup;
            arSalesOrdersEntity.contractName = ds.Rows[0]["ContractName"].ToString();
            //销售单明细
            arSalesOrdersEntity.arSalesOrdersLinesList = new List<arSalesOrdersLinesList>();
            // For PType 5 or 6, only row 0 becomes a line, using its TotalAmount, however many
            // rows the table holds.
            if (ds.Rows.Count > 0 && (ds.Rows[0]["PType"].ToString() == "5" || ds.Rows[0]["PType"].ToString() == "6"))
            {
                //挂账和清账需要使用原冲销售单
                arSalesOrdersLinesList arSalesOrdersLinesList = new arSalesOrdersLinesList();
                arSalesOrdersLinesList.lineNum = "1";
                arSalesOrdersLinesList.amount = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[0]["TotalAmount"].ToString())), 2).ToString();
                arSalesOrdersLinesList.quantity = "1";
                arSalesOrdersLinesList.productNumber = ds.Rows[0]["ChargeItem"].ToString();
                arSalesOrdersLinesList.productName = ds.Rows[0]["ChargeItemName"].ToString();
                arSalesOrdersLinesList.unitCode = _unitCode;
                arSalesOrdersLinesList.unitCodeName = _unitCodeName;
                arSalesOrdersLinesList.unitPrice = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[0]["TotalAmount"].ToString())), 2).ToString();
                arSalesOrdersLinesList.comments = "";
                arSalesOrdersLinesList.incomeType = _incomeType;
                arSalesOrdersLinesList.status = "add";
                arSalesOrdersEntity.arSalesOrdersLinesList.Add(arSalesOrdersLinesList);
            }
            else
            {
                if (ds.Rows.Count > 0)
                {
                    // Otherwise each row becomes one line. Every line is numbered "1" and carries
                    // quantity "1", with a unit price equal to its amount.
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        arSalesOrdersLinesList arSalesOrdersLinesList = new arSalesOrdersLinesList();
                        arSalesOrdersLinesList.lineNum = "1";
                        arSalesOrdersLinesList.amount = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[i]["TotalAmount"].ToString())), 2).ToString();
                        arSalesOrdersLinesList.quantity = "1";
                        arSalesOrdersLinesList.productNumber = ds.Rows[i]["ChargeItem"].ToString();
                        arSalesOrdersLinesList.productName = ds.Rows[i]["ChargeItemName"].ToString();
                        arSalesOrdersLinesList.unitCode = _unitCode;
                        arSalesOrdersLinesList.unitCodeName = _unitCodeName;
                        arSalesOrdersLinesList.unitPrice = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[i]["TotalAmount"].ToString())), 2).ToString();
                        arSalesOrdersLinesList.comments = "";
                        arSalesOrdersLinesList.incomeType = _incomeType;
                        arSalesOrdersLinesList.status = "add";
                        arSalesOrdersEntity.arSalesOrdersLinesList.Add(arSalesOrdersLinesList);
                    }
                }
            }
            // The entity carries exactly one sales order.
            saleOrderEntity.arSalesOrders = new List<arSalesOrders>();
            saleOrderEntity.arSalesOrders.Add(arSalesOrdersEntity);

            return saleOrderEntity;
        }

        /// <summary>
        /// 获取收款单Entity
        /// </summary>
        /// <returns></returns>
        public ReceiptEntity GetReceiptEntity(DataTable ds, string serviceId)
        {
            // As with the sale order, every value is taken from row 0; the other rows of the table
            // are not read here.
            string sourceNum = GetSourceNum(ds.Rows[0]["UniquePosID"].ToString(), ds.Rows[0]["ChargePayID"].ToString(), ds.Rows[0]["ExtraPayID"].ToString(), ds.Rows[0]["PType"].ToString());

            ReceiptEntity receiptEntity = new ReceiptEntity();
            receiptEntity.shead = new shead();
            receiptEntity.shead.requestId = _requestId;
            receiptEntity.shead.targetId = _targetId;
            receiptEntity.shead.serviceId = serviceId;
            // Date only, matching the sale order header.
            receiptEntity.shead.timestamp = DateTime.Now.ToString("yyyy-MM-dd");
            receiptEntity.shead.seqNo = ds.Rows[0]["TradeRef"].ToString();
            receiptEntity.shead.transNo = "";
            arReceiptHeadersList arReceiptHeadersList = new arReceiptHeadersList();
            arReceiptHeadersList.status = "add";
            arReceiptHeadersList.receiptOperatorNum = ds.Rows[0]["VoucherUserID"].ToString();
            arReceiptHeadersList.receiptOperatorName = ds.Rows[0]["VoucherUserName"].ToString();
            arReceiptHeadersList.generationSource = "";
            // _documentTypeCode and _receiveTypeCode come from whichever GetEntityTypeN method is
            // running, so the same table yields different codes for different voucher types.
            arReceiptHeadersList.documentTypeCode = _documentTypeCode;
            arReceiptHeadersList.sourceSystemNum = sourceNum.Split('_')[0];
            arReceiptHeadersList.operationUnit = ds.Rows[0]["FormatID"].ToString();
            arReceiptHeadersList.sourceSystem = _sourceSystem;
            arReceiptHeadersList.receiptTimestamp = DateTime.Parse(ds.Rows[0]["PaidDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            arReceiptHeadersList.receiptRecordTimestamp = DateTime.Parse(ds.Rows[0]["PaidDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            arReceiptHeadersList.storeId = _storeId;
            arReceiptHeadersList.storeName = _storeName;
            arReceiptHeadersList.receiptStatusCode = "";
            // The first '|' part of SaleOrg, the same value the sale order sends as signCompany.
            arReceiptHeadersList.companyCode = ds.Rows[0]["SaleOrg"].ToString().Split('|')[0];
            arReceiptHeadersList.merchantNumber = ds.Rows[0]["CustomerCode"].ToString();
            arReceiptHeadersList.merchantName = ds.Rows[0]["CustomerName"].ToString();
            // PaidDate serves as receipt time, record time and accounting date.
            arReceiptHeadersList.accountingDate = DateTime.Parse(ds.Rows[0]["PaidDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            // The same absolute VoucherBatchAmount, rounded to 2 places, is used for the header,
            // the receipt line and the pay-type line.
            arReceiptHeadersList.receiptAmount = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[0]["VoucherBatchAmount"].ToString())), 2).ToString();
            arReceiptHeadersList.comments = "";
            arReceiptHeadersList.isVirtualReceipt = "N";
            //收款单明细
            arReceiptLinesList arReceiptLinesList = new arReceiptLinesList();
            arReceiptLinesList.status = "add";
            arReceiptLinesList.lineNum = "1";
            arReceiptLinesList.currencyCode = _currencyCode;
            arReceiptLinesList.currencyName = _currencyName;
            arReceiptLinesList.receiveTypeCode = _receiveTypeCode;
            arReceiptLinesList.virtualReceiptType = "";
            arReceiptLinesList.receiptAmount = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[0]["VoucherBatchAmount"].ToString())), 2).ToString();
            //收款付款方式 支付流水也需要对应来源单据号,目前先使用支付单号
            arReceiptPayTypeLines arReceiptPayTypeLines = new arReceiptPayTypeLines();
            arReceiptPayTypeLines.status = "add";
            arReceiptPayTypeLines.typeLineNum = "1";
            //根据推送的销售单判断是否为挂账、清账
            //如果为挂账，使用收款方式为挂账，直接使用根据对照表转换的数据
            //如果为清账，使用收款方式为清账，直接使用根据对照表转换的数据
            arReceiptPayTypeLines.receiptMethod = ds.Rows[0]["VoucherType"].ToString() == "5" || ds.Rows[0]["VoucherType"].ToString() == "6" ? PayType[ds.Rows[0]["CW_Name"].ToString()] : PayType[ds.Rows[0]["SquareTypeName"].ToString()];
            arReceiptPayTypeLines.receiptMethodMeaning = "";
            // Unlike sourceSystemNum, this field carries the full number, including any "_0"
            // suffix.
            arReceiptPayTypeLines.paymentOrderNum = sourceNum;
            // A bank account number is sent only when SquareTypeName is "转帐"; otherwise the field
            // is empty.
            arReceiptPayTypeLines.bankAccountNumber = ds.Rows[0]["SquareTypeName"].ToString() == "转帐" ? ds.Rows[0]["PayBankNo"].ToString() : "" ;
            arReceiptPayTypeLines.receiptAmount = Math.Round(Math.Abs(PublicFuction.CNullToDec(ds.Rows[0]["VoucherBatchAmount"].ToString())), 2).ToString(); 
            // One receipt line and one pay-type line go under one receipt header, inside one
            // header list.
            arReceiptHeadersList.arReceiptLinesList = new List<arReceiptLinesList>();
            arReceiptHeadersList.arReceiptLinesList.Add(arReceiptLinesList);
            arReceiptHeadersList.arReceiptPayTypeLines = new List<arReceiptPayTypeLines>();
            arReceiptHeadersList.arReceiptPayTypeLines.Add(arReceiptPayTypeLines);
            receiptEntity.arReceiptHeadersList = new List<arReceiptHeadersList>();
            receiptEntity.arReceiptHeadersList.Add(arReceiptHeadersList);

            return receiptEntity;
        }

        /// <summary>
        /// 获取ServiceList
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="pageSize">页数</param>
        /// <param name="currentPage">当前页</param>
        /// <returns></returns>
        public DataSet GetBillServiceList(string condition, string pageSize, string currentPage,string voucherType)
        {
            // 参数
            ParameterList lstPar = new ParameterList();

            // condition holds five '#'-separated fields in this order: house ID, begin date, end
            // date, NcBillNo and state. With fewer than five fields, one of these Split calls
            // throws IndexOutOfRangeException.
            lstPar.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(condition.Split('#')[0]));
            lstPar.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[1]));
            lstPar.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[2]));
            lstPar.addParameter("@NcBillNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition.Split('#')[3]));
            lstPar.addParameter("@State", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(condition.Split('#')[4]));
            // pageSize and currentPage arrive as strings and are bound to Int parameters as given.
            lstPar.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            lstPar.addParameter("@CurPage", SqlDbType.Int, 0, currentPage);
            lstPar.addParameter("@VoucherType", SqlDbType.Int, 0, voucherType);

            DataSet ds = new DataSet();
            // The procedure fills ds. Its return code is not checked, and the DataSet is returned
            // either way.
            ReturnCode rc = DataSource.RunProc("Charge_API_GetBillServiceList", lstPar, ds);
            
            return ds;
        }

        /// <summary>
        /// 创建推送数据
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="billType"></param>
        /// <param name="houseId"></param>
        /// <returns></returns>
        public int CreateBill(string userid, string billType, string houseId)
        {
            BelleRia.Base.ParameterList lstPar = new BelleRia.Base.ParameterList();

            // Unlike the calls made after a push, this call passes no @AfterPush, @IDS or @State;
            // the procedure's return code is handed back.
            lstPar.addParameter("@QueryUserID", System.Data.SqlDbType.BigInt, 0, userid);
            lstPar.addParameter("@HouseInfo", System.Data.SqlDbType.BigInt, 0, houseId);
            // @BillType is added only when billType is non-empty. AutoPush passes "", so the
            // parameter is left out there.
            if (!string.IsNullOrEmpty(billType)) lstPar.addParameter("@BillType", System.Data.SqlDbType.VarChar, 10, billType);

            BelleRia.Base.ReturnCode rc;
            rc = BelleRia.DataSource.RunProc("Charge_API_PushSaleBillServiceELROTIX", lstPar);

            return rc.Code;
        }

        /// <summary>
        /// 根据日结批次删除接口数据
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        public int DeleteBill(string voucherBatchGuid)
        {
            BelleRia.Base.ParameterList lstPar = new BelleRia.Base.ParameterList();
            // A null batch GUID becomes an empty string.
            lstPar.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 100, voucherBatchGuid ?? "");
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Detail rows, then main rows, are deleted for the batch in one command text of two
            // statements.
            sql.Append(" delete from Wygl_Charge_CW_Interface_Detail " +
                " WHERE VoucherBatchGuid = @VoucherBatchGuid ");
            sql.Append(" delete from Wygl_Charge_CW_Interface_Main " +
                " WHERE VoucherBatchGuid = @VoucherBatchGuid ");
            BelleRia.Base.ReturnCode rc;
            rc = BelleRia.DataSource.Execute(sql.ToString(), lstPar);

            return rc.Code;
        }
        /// <summary>
        /// 推送销售单和收款单
        /// </summary>
        /// <param name="ds"></param>
        public string PushBillBoth(DataTable ds, string saleServiceId, string receiptServiceId)
        {
            BelleRia.Base.ParameterList lstPar = new BelleRia.Base.ParameterList();
            // state ends as 1 or 0 and is returned as text. The GetEntityTypeN methods ignore it,
            // so callers learn of failures only through RetMessage and the logs.
            int state = 1;
            SaleOrderEntity saleOrderEntity = GetSaleOrderEntity(ds, saleServiceId);

            // The receipt is built and sent only after this call returns retCode "000000".
            string strResult = SaleOrderImport(saleOrderEntity);
            returnList returnList = JsonConvert.DeserializeObject<returnList>(strResult);
            // Computed the same way as inside the builders, so the number recorded matches the
            // number sent.
            string sourceNum = GetSourceNum(ds.Rows[0]["UniquePosID"].ToString(), ds.Rows[0]["ChargePayID"].ToString(), ds.Rows[0]["ExtraPayID"].ToString(), ds.Rows[0]["PType"].ToString());
            if (returnList.shead.retCode == "000000")
            {
                ReceiptEntity receiptEntity = GetReceiptEntity(ds, receiptServiceId);

                strResult = ReceiptImport(receiptEntity);
                returnList = JsonConvert.DeserializeObject<returnList>(strResult);
                // Only retCode "999999" counts as a receipt failure. Any other code leaves state
                // at 1 and records sourceNum without the failure prefix.
                if(returnList.shead.retCode == "999999")
                {
                    state = 0;
                    if (returnList.shead.ret.Count > 0)
                    {
                        dbLog.LogMessage(string.Format("示例公司结算系统接口，销售单业务数据传输接口出错，错误原因：{0}", returnList.shead.ret[0].retMessage));
                        dbOperationLog.add(string.Format("示例公司结算系统接口，销售单业务数据传输接口出错，错误原因：{0}", returnList.shead.ret[0].retMessage));
                        // A failure whose reply has no ret entries sets state to 0 but leaves
                        // RetMessage unchanged.
                        RetMessage = "0|" + returnList.shead.ret[0].retMessage;
                    }
                }

                string[] idStrings = new string[10000];
                string[] extraIDStrings = new string[10000];
                // One procedure call is made for each voucher type 1 to 9, with the ChargePayID
                // and ExtraPayID values of that type's rows joined by commas. For example, two
                // type-1 rows with ChargePayID 10 and 11 send @IDS "10,11" and @VoucherType 1.
                // Types with no rows are skipped.
                for (int i = 1; i <= 9; i++)
                {
                    // A fresh parameter list each time, because every call needs its own @IDS and
                    // @VoucherType values.
                    lstPar = new BelleRia.Base.ParameterList();
                    lstPar.addParameter("@AfterPush", System.Data.SqlDbType.BigInt, 0, 1);
                    lstPar.addParameter("@InterfaceID", System.Data.SqlDbType.BigInt, 0, ds.Rows[0]["IDPost"]);
                    // After a receipt failure, @ReceiveID holds "失败：" plus the source number;
                    // otherwise it holds the bare number.
                    if(returnList.shead.retCode == "999999")
                    {
                        lstPar.addParameter("@ReceiveID", System.Data.SqlDbType.VarChar, 1000, "失败：" + sourceNum);

                    }
                    else
                    {
                        lstPar.addParameter("@ReceiveID", System.Data.SqlDbType.VarChar, 1000, sourceNum);
                    }
                    lstPar.addParameter("@State", System.Data.SqlDbType.BigInt, 0, state);
                    // Field<long> requires ChargePayID and ExtraPayID to be non-null bigint
                    // columns; a DBNull or any other type throws InvalidCastException.
                    idStrings = ds.Select(" VoucherType = " + i).AsEnumerable().Select<DataRow, string>(d => d.Field<long>("ChargePayID").ToString()).ToArray();
                    // Unlike PushReceipt, this does not de-duplicate ExtraPayID values, so a value
                    // shared by several rows is listed once per row.
                    extraIDStrings = ds.Select(" VoucherType = " + i).AsEnumerable().Select<DataRow, string>(d => d.Field<long>("ExtraPayID").ToString()).ToArray();
                    lstPar.addParameter("@IDS", System.Data.SqlDbType.VarChar, 8000, string.Join(",", idStrings));
                    lstPar.addParameter("@ExtraIDS", System.Data.SqlDbType.VarChar, 8000, string.Join(",", extraIDStrings));
                    lstPar.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, i);
                    if (idStrings.Any()) BelleRia.DataSource.RunProc("Charge_API_PushSaleBillServiceELROTIX", lstPar);
                }

            }
            else //销售单同步失败
            {
                // Sale order rejected: the receipt is not sent, and a single call records the
                // failure with no @IDS or @VoucherType.
                state = 0;
                lstPar = new BelleRia.Base.ParameterList();
                lstPar.addParameter("@AfterPush", System.Data.SqlDbType.BigInt, 0, 1);
                lstPar.addParameter("@InterfaceID", System.Data.SqlDbType.BigInt, 0, ds.Rows[0]["IDPost"]);
                lstPar.addParameter("@ReceiveID", System.Data.SqlDbType.VarChar, 1000, "失败：" + sourceNum);
                lstPar.addParameter("@State", System.Data.SqlDbType.BigInt, 0, state);
                // The procedure's return code is not checked.
                BelleRia.DataSource.RunProc("Charge_API_PushSaleBillServiceELROTIX", lstPar);
                if (returnList.shead.ret.Count > 0)
                {
                    dbLog.LogMessage(string.Format("示例公司结算系统接口，收款单业务数据传输接口出错，错误原因：{0}", returnList.shead.ret[0].retMessage));
                    dbOperationLog.add(string.Format("示例公司结算系统接口，收款单业务数据传输接口出错，错误原因：{0}", returnList.shead.ret[0].retMessage));
                    RetMessage =  "0|" + returnList.shead.ret[0].retMessage;
                }
            }

            return state.ToString();
        }

        /// <summary>
        /// 推送收款单
        /// </summary>
        /// <param name="ds"></param>
        public string PushReceipt(DataTable ds, string receiptServiceId)
        {
            BelleRia.Base.ParameterList lstPar = new BelleRia.Base.ParameterList();
            // Same recording flow as PushBillBoth, but only a receipt is sent.
            int state = 1;
            
            ReceiptEntity receiptEntity = GetReceiptEntity(ds, receiptServiceId);

            string strResult = ReceiptImport(receiptEntity);
            // An empty or non-JSON reply makes this line or the retCode check below throw; that
            // exception is caught around the reflected call in PushBill.
            returnList returnList = JsonConvert.DeserializeObject<returnList>(strResult);
            string sourceNum = GetSourceNum(ds.Rows[0]["UniquePosID"].ToString(), ds.Rows[0]["ChargePayID"].ToString(), ds.Rows[0]["ExtraPayID"].ToString(), ds.Rows[0]["PType"].ToString());
            // Success requires retCode "000000"; any other code, not only "999999", takes the
            // failure branch.
            if (returnList.shead.retCode == "000000")
            {
                string[] idStrings = new string[10000];
                string[] extraIDStrings = new string[10000];
                for (int i = 1; i <= 9; i++)
                {
                    lstPar = new BelleRia.Base.ParameterList();
                    lstPar.addParameter("@AfterPush", System.Data.SqlDbType.BigInt, 0, 1);
                    lstPar.addParameter("@InterfaceID", System.Data.SqlDbType.BigInt, 0, ds.Rows[0]["IDPost"]);
                    lstPar.addParameter("@ReceiveID", System.Data.SqlDbType.VarChar, 1000, sourceNum);
                    lstPar.addParameter("@State", System.Data.SqlDbType.BigInt, 0, state);
                    idStrings = ds.Select(" VoucherType = " + i).AsEnumerable().Select<DataRow, string>(d => d.Field<long>("ChargePayID").ToString()).ToArray();
                    // ExtraPayID values are de-duplicated with Distinct, but ChargePayID values
                    // are not. Three rows sharing ExtraPayID 7 send "7" once.
                    extraIDStrings = ds.Select(" VoucherType = " + i).AsEnumerable().Select<DataRow, string>(d => d.Field<long>("ExtraPayID").ToString()).Distinct().ToArray();
                    lstPar.addParameter("@IDS", System.Data.SqlDbType.VarChar, 8000, string.Join(",", idStrings));
                    lstPar.addParameter("@ExtraIDS", System.Data.SqlDbType.VarChar, 8000, string.Join(",", extraIDStrings));
                    lstPar.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, i);
                    if (idStrings.Any()) BelleRia.DataSource.RunProc("Charge_API_PushSaleBillServiceELROTIX", lstPar);
                }

            }
            else //收款单同步失败
            {
                // Failure records one call with "失败：" before the source number and state 0,
                // without per-type ID lists.
                state = 0;
                lstPar = new BelleRia.Base.ParameterList();
                lstPar.addParameter("@AfterPush", System.Data.SqlDbType.BigInt, 0, 1);
                lstPar.addParameter("@InterfaceID", System.Data.SqlDbType.BigInt, 0, ds.Rows[0]["IDPost"]);
                lstPar.addParameter("@ReceiveID", System.Data.SqlDbType.VarChar, 1000, "失败：" + sourceNum);
                lstPar.addParameter("@State", System.Data.SqlDbType.BigInt, 0, state);
                BelleRia.DataSource.RunProc("Charge_API_PushSaleBillServiceELROTIX", lstPar);
                if (returnList.shead.ret.Count > 0)
                {
                    dbLog.LogMessage(string.Format("示例公司结算系统接口，收款单业务数据传输接口出错，错误原因：{0}", returnList.shead.ret[0].retMessage));
                    dbOperationLog.add(string.Format("示例公司结算系统接口，收款单业务数据传输接口出错，错误原因：{0}", returnList.shead.ret[0].retMessage));
                    RetMessage = "0|" + returnList.shead.ret[0].retMessage;
                }
            }
            return state.ToString();
        }

        /// <summary>
        /// 逐行取出要推送的数据  退款
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType1(DataTable ds)
        {
            // Values 9 and 10 are the service IDs placed in shead.serviceId for the sale order and
            // the receipt. The remaining values fill the static codes the builders read, so they
            // must be set before PushBillBoth runs.
            string serviceId = systemParamValue.getParamValue("3035151070", "9");
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "27");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "50");
            _saleDocumentTypeCode = systemParamValue.getParamValue("3035151070", "29");
            _distributionChannel = systemParamValue.getParamValue("3035151070", "25");
            _salesOrganization = systemParamValue.getParamValue("3035151070", "23");
            _productGroup = systemParamValue.getParamValue("3035151070", "24");
            _incomeType = systemParamValue.getParamValue("3035151070", "26");
            PushBillBoth(ds, serviceId, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   冲退款
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType2(DataTable ds)
        {
            string serviceId = systemParamValue.getParamValue("3035151070", "9");
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            // Differs from GetEntityType1 only in the document, receive and sale document codes:
            // values 28, 51 and 30 instead of 27, 50 and 29.
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "28");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "51");
            _saleDocumentTypeCode = systemParamValue.getParamValue("3035151070", "30");
            _distributionChannel = systemParamValue.getParamValue("3035151070", "25");
            _salesOrganization = systemParamValue.getParamValue("3035151070", "23");
            _productGroup = systemParamValue.getParamValue("3035151070", "24");
            _incomeType = systemParamValue.getParamValue("3035151070", "26");
            PushBillBoth(ds, serviceId, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   挂账
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType3(DataTable ds)
        {
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "27");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "52");
            // The store is chosen from ChargeItemAccountKind in row 0: "1" uses values 65 and 64,
            // "2" uses 61 and 60, and anything else uses 63 and 62. These static fields replace
            // the store PushBill set and stay in place for the following IDs of the same PushBill
            // call.
            if (ds.Rows.Count > 0)
            {
                if (ds.Rows[0]["ChargeItemAccountKind"].ToString() == "1")
                {
                    _storeId = systemParamValue.getParamValue("3035151070", "65");
                    _storeName = systemParamValue.getParamValue("3035151070", "64");
                }
                else if (ds.Rows[0]["ChargeItemAccountKind"].ToString() == "2")
                {
                    _storeId = systemParamValue.getParamValue("3035151070", "61");
                    _storeName = systemParamValue.getParamValue("3035151070", "60");
                }
                else
                {
                    _storeId = systemParamValue.getParamValue("3035151070", "63");
                    _storeName = systemParamValue.getParamValue("3035151070", "62");
                }
            }
            // Receipt only; the sale order codes are not touched here.
            PushReceipt(ds, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   清帐
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType4(DataTable ds)
        {
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "28");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "53");
            if (ds.Rows.Count > 0)
            {
                // Same choice as GetEntityType3 with the mapping rotated: "1" uses 61 and 60, "2"
                // uses 63 and 62, and anything else uses 65 and 64.
                if (ds.Rows[0]["ChargeItemAccountKind"].ToString() == "1")
                {
                    _storeId = systemParamValue.getParamValue("3035151070", "61");
                    _storeName = systemParamValue.getParamValue("3035151070", "60");
                }
                else if (ds.Rows[0]["ChargeItemAccountKind"].ToString() == "2")
                {
                    _storeId = systemParamValue.getParamValue("3035151070", "63");
                    _storeName = systemParamValue.getParamValue("3035151070", "62");
                }
                else
                {
                    _storeId = systemParamValue.getParamValue("3035151070", "65");
                    _storeName = systemParamValue.getParamValue("3035151070", "64");
                }
            }
            PushReceipt(ds, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   冲挂账
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType5(DataTable ds)
        {
            string serviceId = systemParamValue.getParamValue("3035151070", "9");
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "27");
            // Same codes as GetEntityType1, except that the receive code comes from value 54.
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "54");
            _saleDocumentTypeCode = systemParamValue.getParamValue("3035151070", "29");
            _distributionChannel = systemParamValue.getParamValue("3035151070", "25");
            _salesOrganization = systemParamValue.getParamValue("3035151070", "23");
            _productGroup = systemParamValue.getParamValue("3035151070", "24");
            _incomeType = systemParamValue.getParamValue("3035151070", "26");
            PushBillBoth(ds, serviceId, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   结清帐
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType6(DataTable ds)
        {
            string serviceId = systemParamValue.getParamValue("3035151070", "9");
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "28");
            // Same codes as GetEntityType2, except that the receive code comes from value 55.
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "55");
            _saleDocumentTypeCode = systemParamValue.getParamValue("3035151070", "30");
            _distributionChannel = systemParamValue.getParamValue("3035151070", "25");
            _salesOrganization = systemParamValue.getParamValue("3035151070", "23");
            _productGroup = systemParamValue.getParamValue("3035151070", "24");
            _incomeType = systemParamValue.getParamValue("3035151070", "26");
            PushBillBoth(ds, serviceId, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   只推送挂账
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType7(DataTable ds)
        {
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "27");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "56");
            // Receipt only. The store fields keep whatever was last assigned: PushBill's default,
            // or the choice of an earlier GetEntityType3 or GetEntityType4 in the same call.
            PushReceipt(ds, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   只推送清账
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType8(DataTable ds)
        {
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "28");
            // Receipt only, with document code 28 and receive code 57; the store is left as it is,
            // as in GetEntityType7.
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "57");
            PushReceipt(ds, receiptServiceId);
        }
        /// <summary>
        /// 逐行取出要推送的数据   日常挂账
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType9(DataTable ds)
        {
            string serviceId = systemParamValue.getParamValue("3035151070", "9");
            string receiptServiceId = systemParamValue.getParamValue("3035151070", "10");
            // Two pushes run in sequence: first a receipt with codes 28 and 57, then a sale order
            // plus a second receipt with codes 27, 58 and 29. If the first push throws, the second
            // does not run, and each push makes its own procedure calls for the same IDs.
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "28");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "57");
            PushReceipt(ds, receiptServiceId);

            // Reassigned after the first push because the second push's builders read these same
            // static fields.
            _documentTypeCode = systemParamValue.getParamValue("3035151070", "27");
            _receiveTypeCode = systemParamValue.getParamValue("3035151070", "58");
            _saleDocumentTypeCode = systemParamValue.getParamValue("3035151070", "29");
            _distributionChannel = systemParamValue.getParamValue("3035151070", "25");
            _salesOrganization = systemParamValue.getParamValue("3035151070", "23");
            _productGroup = systemParamValue.getParamValue("3035151070", "24");
            _incomeType = systemParamValue.getParamValue("3035151070", "26");
            PushBillBoth(ds, serviceId, receiptServiceId);
        }
        /// <summary>
        /// 自动进行推送
        /// </summary>
        public void AutoPush()
        {
            try
            {
                // Value 31 is the interval in hours and value 76 the time of the last run.
                int interval = PublicFuction.CNullToInt(systemParamValue.getParamValue("3035151070", "31"));
                string lastDate = systemParamValue.getParamValue("3035151070", "76");
                // Runs when the interval is positive and more than that many hours have passed
                // since value 76, for example with interval 24 and a last run 25 hours ago. An
                // empty value 76 runs at once, whatever the interval; every other case returns
                // without doing anything.
                if (interval > 0 && !string.IsNullOrEmpty(lastDate) && DateTime.Parse(lastDate).AddHours(interval) < DateTime.Now)
                {
                    StringBuilder sql = new StringBuilder();
                    // The run time is stored before any work, so a run that later throws still
                    // counts and waits for the next interval.
                    sql.AppendFormat(" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", DateTime.Now, "3035151070", "76");
                    DataSource.Execute(sql.ToString());
                }
                else if (string.IsNullOrEmpty(lastDate))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendFormat(" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", DateTime.Now, "3035151070", "76");
                    DataSource.Execute(sql.ToString());
                }
                else
                {
                    return;
                }
                dbLog.LogMessage(string.Format("示例公司结算系统接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("示例公司结算系统接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                StringBuilder queryStr = new StringBuilder();
                queryStr.Append(" SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ResKind = 1 ");
                DataTable  ds = new DataTable();
                DataSource.Query(queryStr.ToString(), null, ds);
                // ID is read as a bigint column.
                string[] houseIds = ds.AsEnumerable().Select(r=>r.Field<long>("ID").ToString()).ToArray();
                for (int i = 0; i < houseIds.Length; i++)
                {
                    // CreateBill runs once for each house with ResKind = 1, as user "1" and with
                    // no bill type.
                    CreateBill("1", "", houseIds[i]);
                }

                queryStr = new StringBuilder();
                // Collects interface rows whose ReceiveID is still empty.
                queryStr.Append(" SELECT ID FROM Wygl_Charge_CW_Interface_Main WITH(NOLOCK) WHERE ReceiveID = '' ");
                ds = new DataTable();
                DataSource.Query(queryStr.ToString(), null, ds);
                string[] infIds = ds.AsEnumerable().Select(r => r.Field<long>("ID").ToString()).ToArray();
                // With no rows the joined string is empty, and PushBill's Split then yields a
                // single empty ID.
                string infIDStr = string.Join(",", infIds);
                dbOperationLog.add(string.Format("示例公司结算系统接口，自动推送ID：{0}", infIDStr));
                // PushBill's result text is not used here; failures show up only in the logs.
                PushBill(infIDStr);

                dbLog.LogMessage(string.Format("示例公司结算系统接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("示例公司结算系统接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
            }
            catch (Exception e)
            {

                // Errors are only logged. A value 76 that DateTime.Parse cannot read makes every
                // run fail here before the timestamp is updated.
                dbLog.LogMessage(string.Format("示例公司结算系统接口，自动推送结束出错，错误原因：{0}", e.Message + "," + e.StackTrace));
                dbOperationLog.add(string.Format("示例公司结算系统接口，自动推送结束出错，错误原因：{0}", e.Message + "," + e.StackTrace));
                
            }
        }
        /// <summary>
        /// 逐行取出要推送的数据 
        /// </summary>
        /// <param name="paramString">传入id,已逗号分隔开</param>
        public string PushBill(string paramString)
        {
            try
            {

                // PayType must be loaded before any receipt is built.
                InitDictionary();

                // Each comma-separated ID is looked up and pushed in turn.
                string[] ids = paramString.Split(',');
                // Configuration shared by all IDs of the batch is loaded into the static fields
                // once per call.
                _requestId = systemParamValue.getParamValue("3035151070", "11");
                _targetId = systemParamValue.getParamValue("3035151070", "12");
                _sourceSystem = systemParamValue.getParamValue("3035151070", "14");
                _companyCode = systemParamValue.getParamValue("3035151070", "13");
                _currencyCode = systemParamValue.getParamValue("3035151070", "15");
                _currencyName = systemParamValue.getParamValue("3035151070", "16");
                _unitCode = systemParamValue.getParamValue("3035151070", "19");
                _unitCodeName = systemParamValue.getParamValue("3035151070", "20");
                // Default store, which GetEntityType3 and GetEntityType4 may overwrite for later
                // IDs in this loop.
                _storeId = systemParamValue.getParamValue("3035151070", "22");
                _storeName = systemParamValue.getParamValue("3035151070", "21");
                RetMessage = "1";
                for (int i = 0; i < ids.Count(); i++)
                {
                    //查询应推送的数据,存到ds中。
                    BelleRia.Base.ParameterList lstPar = new BelleRia.Base.ParameterList();
                    lstPar.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ids[i]);

                    DataTable ds = new DataTable();
                    BelleRia.Base.ReturnCode rc;
                    // The procedure returns the rows for one interface ID. The return code is
                    // ignored, and an empty result skips that ID without a message.
                    rc = BelleRia.DataSource.RunProc("Charge_API_GetBillServiceListELROTIX", lstPar, ds);

                    if (ds.Rows.Count > 0)
                    {
                        //逐行取出要推送的数据
                        string method = "GetEntityType" + ds.Rows[0]["VoucherType"];

                        // The method name is "GetEntityType" followed by row 0's VoucherType, so 3
                        // calls GetEntityType3. GetMethod finds only public methods, and a value
                        // with no matching method leaves mi null, so Invoke throws and is caught
                        // below.
                        Type t = this.GetType();

                        System.Reflection.MethodInfo mi = t.GetMethod(method);

                        object[] parametersArray = new object[] { ds };

                        try
                        {
                            // Exceptions thrown inside the invoked method arrive wrapped in
                            // TargetInvocationException, which is why the message below prefers
                            // InnerException.
                            mi.Invoke(this, parametersArray);
                        }
                        catch (Exception ex)
                        {
                            dbLog.LogMessage(string.Format("示例公司结算系统接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                            dbOperationLog.add(string.Format("示例公司结算系统接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                            // One failing ID does not stop the loop; the message of the last
                            // failure is what PushBill returns.
                            RetMessage = "0|" + (ex.InnerException ?? ex).Message;
                        }
                    }
                }
                return RetMessage;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("示例公司结算系统接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("示例公司结算系统接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                // Failures outside the per-ID call, such as loading PayType or reading
                // configuration, return "0|" with the message directly.
                return "0|"+ ex.Message;
            }
           
        }

        /// <summary>
        /// 支付信息传输接口
        /// </summary>
        /// <returns></returns>
        public string PostBillData(string filePath, string fileName, string fileType)
        {
            
            try
            {
                // batch_no is always 1, and file_date is yesterday's date as formatted by
                // PublicFuction.CNullToDateString.
                long batch_no = 1;
                string src_org = systemParamValue.getParamValue("3035151090", "5");
                string src_sys = systemParamValue.getParamValue("3035151090", "6");
                string responseFromServer = "";
                //获取文件的内容
                string fileContent = ReadingFromFile(filePath);
                //封装报文内容，保存获取的内容
                string url = systemParamValue.getParamValue("3035151090", "4");
                // Value 2 is appended after the file text and name before hashing.
                string magicString = systemParamValue.getParamValue("3035151090", "2");

                // file_sign hashes the joined lines from ReadingFromFile, not the raw file bytes,
                // so line breaks do not affect it; if reading failed, it hashes whatever text was
                // read.
                string file_sign = GetFileSign(fileContent, fileName, magicString);

                // The signed string lists the same fields as the JSON body, with keys in
                // alphabetical order and without sign itself. Value 4 is sent as file_path.
                string strUrlPath = string.Format("batch_no={0}&file_date={1}&file_name={2}&file_path={3}&file_sign={4}&file_type={5}&src_org={6}&src_sys={7}",
                    batch_no, PublicFuction.CNullToDateString(DateTime.Now.AddDays(-1d)), fileName, url, file_sign, fileType, src_org, src_sys);
                string key = systemParamValue.getParamValue("3035151090", "3");
                // sign is MD5_32 of that string plus "&key=" and value 3, lowercased. The key
                // itself is not part of the body.
                string sign = GetSign(strUrlPath, key);
                // The property names of the anonymous object become the JSON keys exactly as
                // written.
                String param = JsonConvert.SerializeObject(new
                {
                    batch_no = batch_no,
                    file_date = PublicFuction.CNullToDateString(DateTime.Now.AddDays(-1d)),
                    file_name = fileName,
                    file_path = url,
                    file_sign = file_sign,
                    file_type = fileType,
                    sign = sign,
                    src_org = src_org,
                    src_sys = src_sys
                });

                dbLog.LogMessage(string.Format("示例公司支付接口，传递JSON：{0}", param));
                dbOperationLog.add(string.Format("示例公司支付接口，传递JSON：{0}", param));
                //定义请求的Byte数组。  
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(param);
                //定义请求url   
                String postUrl = systemParamValue.getParamValue("3035151090", "1");
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(postUrl);
                //设置请求方法为POST。  
                myReq.Method = "POST";
                myReq.ContentType = "application/json";
                //设置contentLength。  
                myReq.ContentLength = bytes.Length;
                //打开请求流，写入POST数据。  
                using (Stream stream = myReq.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                //定义httpWebResponse，发送请求并获取返回。  
                HttpWebResponse httpWebResponse = (HttpWebResponse)myReq.GetResponse();
                // As in GetToken, error statuses throw WebException and end in the catch below.
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    responseFromServer = string.Format("POST failed. Received HTTP {0}", httpWebResponse.StatusCode);
                }
                else
                {
                    // Get the stream containing content returned by the server.
                    Stream dataStream = httpWebResponse.GetResponseStream();
                    // Open the stream using a StreamReader for easy access.
                    StreamReader reader = new StreamReader(dataStream);
                    // Read the content.
                    responseFromServer = reader.ReadToEnd();
                    // Clean up the streams.
                    reader.Close();
                    dataStream.Close();
                }

                httpWebResponse.Close();
                dbLog.LogMessage(string.Format("示例公司支付接口返回值：{0}", responseFromServer));
                dbOperationLog.add(string.Format("示例公司支付接口返回值：{0}", responseFromServer));
                return responseFromServer; 
            }
            catch (Exception e)
            {

                dbLog.LogMessage(string.Format("示例公司支付接口调用失败，错误原因：{0}", e.Message + "," + e.StackTrace));
                dbOperationLog.add(string.Format("示例公司支付接口调用失败，错误原因：{0}", e.Message + "," + e.StackTrace));
                // Failures return a JSON object with code -1 and the error text instead of
                // throwing.
                return JsonConvert.SerializeObject(new { code = -1, msg = e.Message + "," + e.StackTrace });
            }
            
        }

        /// <summary>
        /// 获取签名,转换成小写
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetSign(string str,string key)
        {
            // Example: str "a=1&b=2" with key "k" hashes "a=1&b=2&key=k".
            str = str + "&key="+key;
            return MD5_32(str).ToLower();
        }

        /// <summary>
        /// 读取文件内容签名
        /// </summary>
        /// <param name="fileContent"></param>
        /// <param name="fileName"></param>
        /// <param name="magicString"></param>
        /// <returns></returns>
        public string GetFileSign(string fileContent, string fileName,string magicString)
        {
            // The three parts are joined with no separator before hashing, and the result is
            // lowercased.
            return MD5_32_UTF8(fileContent +fileName+ magicString).ToLower();
        }

        /// <summary>
        /// 将读取的文本转换为字符串
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string ReadingFromFile(string filePath)
        {
            // Stays empty if the file cannot be opened.
            string str = "";//定义字符串
            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    String line;
                    // ReadLine strips line terminators, and the lines are joined with nothing
                    // between them, so a file holding "ab", CRLF, "cd" becomes "abcd".
                    while ((line = sr.ReadLine()) != null)
                    {
                        str += line;
                    }
                }
            }
            catch (Exception e)
            {
                // In the format string, {1} is the path and {0} the error, matching the order of
                // the message text.
                dbLog.LogMessage(string.Format("读取路径：{1}下的文件失败，错误原因：{0}",e.Message + "," + e.StackTrace, filePath));
                dbOperationLog.add(string.Format("读取路径：{1}下的文件失败，错误原因：{0}",e.Message + "," + e.StackTrace, filePath));
            }
            // After a read error this returns the lines read before it, and PostBillData still
            // signs and sends that text.
            return str;//返回
        }

        /// <summary>
        /// 每日传输文件保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string SavaFile(string data, string fileName)
        {
            string fileDir = systemParamValue.getParamValue("3035151090", "4");
            DateTime theTime = DateTime.Now;
            string dateStr = theTime.ToString("yyyyMMdd");
            // The path is the application base directory, then value 4, then a folder named by
            // today's yyyyMMdd date. Value 4 is also what PostBillData sends as file_path.
            string equipPath = AppDomain.CurrentDomain.BaseDirectory + fileDir + "\\"+ dateStr+ "\\";
            if (!Directory.Exists(equipPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(equipPath);
            }
           
            string addressOpts = equipPath + fileName;
            // append is false, so an existing file of the same name in today's folder is
            // overwritten.
            StreamWriter audioFile = new StreamWriter(addressOpts, false);
            audioFile.Write(data);
            audioFile.Close();
            audioFile.Dispose();
            // Returns the full path of the written file.
            return addressOpts;
        }

        /// <summary>
        /// 使用ftp上传文件
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool UploadFile(string filename, string FtpPath, string Login, string Password)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                string uri = "ftp://" + Path.Combine(FtpPath, fileInfo.Name);
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(uri));
                reqFTP.UseBinary = true;
                reqFTP.Credentials = new NetworkCredential(Login, Password);
                reqFTP.KeepAlive = false;

                reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
                reqFTP.ContentLength = fileInfo.Length;
                // The file is copied in 2048-byte chunks until Read returns 0.
                int buffLength = 2048;
                byte[] buff = new byte[buffLength];
                int contentLen;
                FileStream fs = fileInfo.OpenRead();
                // The FTP connection is upgraded to SSL before any data is sent.
                reqFTP.EnableSsl = true;
                // ServicePointManager's callback is process-wide, so setting it here also applies
                // to every later SSL request in the process.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                Stream strm = reqFTP.GetRequestStream();
                contentLen = fs.Read(buff, 0, buffLength);
                while (contentLen != 0)
                {
                    strm.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                }
                //关闭两个流
                strm.Close();
                fs.Close();

                dbLog.LogMessage(string.Format("示例公司上传文件{0}成功", fileInfo.Name));
                dbOperationLog.add(string.Format("示例公司上传文件{0}成功", fileInfo.Name));
                // Success is logged with the file name only.
                return true;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("示例公司上传文件{0}失败，错误原因：{1}", filename, ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("示例公司上传文件{0}失败，错误原因：{1}", filename, ex.Message + "," + ex.StackTrace));
                // Any failure is logged and reported as false; no exception leaves this method.
                return false;
            }
        }

        /// <summary>
        /// 文件上传回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when SslPolicyErrors reports no error.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 每日传输文件
        /// </summary>
        /// <returns></returns>
        public string DailyFileUpload()
        {
            return "";
        }

        /// <summary>
        /// 按公司号取出账单数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="org"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string GetFileData(DataTable dt, string org, out string fileName)
        {
            // Builds a '|'-separated text with a header row and one row per record of the given
            // company, each line ending in CRLF.
            StringBuilder str = new StringBuilder();
            string srcSys = systemParamValue.getParamValue("3035151090", "6");
            string storeId = systemParamValue.getParamValue("3035151090", "11");
            string storeName = systemParamValue.getParamValue("3035151090", "12");

            // Rows are filtered by exact SaleOrg match, with org placed inside single quotes in
            // the filter expression.
            DataRow[] dataRows = dt.Select("SaleOrg = '" + org+"'");

            // Name pattern: org, the source system, yesterday as yyyyMMdd, then the fixed ending
            // "_0_01.txt".
            fileName = string.Format("{0}_{1}_{2}_0_01.txt", org, srcSys, (DateTime.Now.AddDays(-1)).ToString("yyyyMMdd"));
            List<string> columns = new List<string>();
            columns.Add("交易日期");
            columns.Add("交易时间");
            columns.Add("业务订单号");
            columns.Add("支付订单号");
            columns.Add("关联订单号");
            columns.Add("支付批次");
            columns.Add("交易流水号");
            columns.Add("交易状态");
            columns.Add("交易类型");
            columns.Add("交易金额");
            columns.Add("币种");
            columns.Add("来源公司");
            columns.Add("来源系统");
            columns.Add("支付场景");
            columns.Add("支付方式");
            columns.Add("支付通道");
            columns.Add("客户代码");
            columns.Add("客户名称");
            columns.Add("门店代码");
            columns.Add("门店名称");
            columns.Add("业态代码"); 
            columns.Add("业态名称"); 
            columns.Add("备注");
            // 23 header names; each data row below adds 23 values in the same order.
            str.Append(string.Join("|", columns) + "\r\n");
            foreach (DataRow dr in dataRows)
            {
                columns = new List<string>();
                // RealDoDate is parsed twice, once written as yyyyMMdd and once as HHmmss.
                columns.Add(DateTime.Parse(dr["RealDoDate"].ToString()).ToString("yyyyMMdd"));
                columns.Add(DateTime.Parse(dr["RealDoDate"].ToString()).ToString("HHmmss"));
                // The business order number is the part of ChargePayID before the first '_'; the
                // payment order number is the whole value.
                columns.Add(dr["ChargePayID"].ToString().Split('_')[0]);
                columns.Add(dr["ChargePayID"].ToString());
                // RefPosID greater than 1 marks a refund: the related order is ChargePayIDRef and
                // the type is REFUND. Otherwise the related order is empty and the type is
                // PAYMENT, so RefPosID 0 and 1 both count as payments.
                columns.Add(PublicFuction.CNullToInt64(dr["RefPosID"]) > 1 ? dr["ChargePayIDRef"].ToString() : "");
                columns.Add("1");
                columns.Add(dr["TradeRef"].ToString());
                columns.Add("SUCCESS");
                columns.Add(PublicFuction.CNullToInt64(dr["RefPosID"]) > 1 ? "REFUND" : "PAYMENT");
                // ChargePaid is written in its default text form, without the rounding applied to
                // the billing push.
                columns.Add(dr["ChargePaid"].ToString());
                columns.Add("CNY");
                columns.Add(org);
                columns.Add(srcSys);
                columns.Add("OFFLINE");
                // PayType "0" and "1" map to their own codes; any other value, including empty,
                // gets Q02.
                columns.Add(dr["PayType"].ToString() == "0" ? "A02" : (dr["PayType"].ToString() == "1" ? "W02" : "Q02"));
                columns.Add("CHINAUMS");
                columns.Add(dr["CustomerID"].ToString());
                columns.Add(dr["CustomerName"].ToString());
                // Store code and name come from values 11 and 12 of type 3035151090 and are the
                // same for every row.
                columns.Add(storeId);
                columns.Add(storeName);
                columns.Add(dr["FormatID"].ToString());
                columns.Add(dr["FormatName"].ToString());
                columns.Add("");
                str.Append(string.Join("|", columns) + "\r\n");
            }
            return str.ToString();
        }

        /// <summary>
        /// 需要补足15位
        /// </summary>
        /// <param name="str">需要补位的字符串</param>
        public string ExpandStr(string str, string type)
        {
            // Pads str with leading zeros to 15 characters, then puts type in front: ("42", "2")
            // gives "2000000000000042". A str of 15 or more characters gets no padding.
            string newStr = str;
            // The bound uses the length of the original str, so exactly 15 minus that length zeros
            // are added.
            for (int i = 0; i < 15 - str.Length; i++)
            {
                newStr = "0" + newStr;
            }
            newStr = type + newStr;
            return newStr;
        }
    }
}
