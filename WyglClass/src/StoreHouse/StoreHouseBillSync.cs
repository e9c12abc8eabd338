/*
 * Sends the fill state of an apply bill to a remote HTTP endpoint when a system parameter is 1,
 * then writes a record of the exchange to SH_SyncLog. StoreHouseBillSyncToV10Service starts from
 * an outbound bill ID and loads the detail lines of the apply bill linked to it. It builds a
 * ToV10ServiceEntity with one detailList entry per line and serializes it to JSON.
 * SoapWebServiceApplicationJson posts the JSON, and InsertLog stores the request and the raw
 * reply. The HTTP helper turns its errors into returned text, so whatever comes back, including an
 * exception message, is logged as the response.
 */
using System.Data;
using System.Net;
using System.Text;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace WyglClass.StoreHouse
{
    public class StoreHouseBillSync
    {
        /// <summary>
        /// 同步申领单数据到V10
        /// </summary>
        /// <param name="OutBillID">出库单ID</param>
        public void StoreHouseBillSyncToV10Service(long OutBillID)
        {
            // The whole sync depends on a system parameter. Any value other than 1 makes the
            // method return without querying, sending or logging anything.
            if (BelleRia.Base.PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("30502020", "93")) == 1)
            {
                // The query joins each detail line of the apply bill (sl) to the outbound bill
                // (ck) whose ApplyBillID points at it, so OutBillID selects the apply bill
                // indirectly. Derived table t sums Amount and Balance over detail rows of bills
                // with IsCheck=1, grouped by ApplyBillDetailID. This gives the quantity and money
                // issued against each applied line, and ISNULL turns lines with no such rows into
                // 0. The join with ck filters only on OutBillID, so t totals across every checked
                // bill that references a line.
                string strSQL = $@"SELECT sl.ID,sl.BillNo,sld.ID AS DetailID,sld.Amount,ISNULL(t.actualAmount,0) actualAmount,ISNULL(actualMoney,0) actualMoney
                                FROM SH_StoreHouseBillDetail sld WITH(NOLOCK) 
                                INNER JOIN SH_StoreHouseBill sl WITH(NOLOCK) ON sld.StoreHouseBillID=sl.ID
                                INNER JOIN SH_StoreHouseBill ck WITH(NOLOCK) ON ck.ApplyBillID=sl.ID
                                LEFT JOIN 
                                (
	                                SELECT a.ApplyBillDetailID,SUM(a.Amount) actualAmount,SUM(a.Balance) actualMoney 
	                                FROM SH_StoreHouseBillDetail a WITH(NOLOCK) 
	                                LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID
	                                WHERE b.IsCheck=1 GROUP BY ApplyBillDetailID
                                ) t ON sld.ID=t.ApplyBillDetailID
                                WHERE sl.MaterialApplyClassify = 4 AND ck.ID = {BelleRia.Base.PublicFuction.CNullToInt64(OutBillID)}";
                DataTable dt_applyDetail = new DataTable();
                BelleRia.DataSource.Query(strSQL, null, dt_applyDetail);
                // If no rows match, nothing is sent and nothing is logged.
                if (dt_applyDetail != null && dt_applyDetail.Rows.Count > 0)
                {
                    decimal dc_Amount = 0;
                    decimal dc_actualAmount = 0;
                    ToV10ServiceEntity post = new ToV10ServiceEntity();
                    post.detailList = new List<detailList>();
                    // All rows come from the single apply bill reached through one outbound bill
                    // ID, so row 0 supplies the bill number.
                    post.formCode = BelleRia.Base.PublicFuction.CNullToStr(dt_applyDetail.Rows[0]["BillNo"]);
                    foreach (DataRow item in dt_applyDetail.Rows)
                    {
                        // These running totals over all lines decide the overall status below.
                        dc_Amount += BelleRia.Base.PublicFuction.CNullToDec(item["Amount"]);
                        dc_actualAmount += BelleRia.Base.PublicFuction.CNullToDec(item["actualAmount"]);
                        detailList detail = new detailList();
                        detail.id = BelleRia.Base.PublicFuction.CNullToStr(item["DetailID"]);
                        // Quantities and money go into the payload as strings produced by
                        // CNullToStr, not as JSON numbers.
                        detail.actualAmount = BelleRia.Base.PublicFuction.CNullToStr(item["actualAmount"]);
                        detail.money = BelleRia.Base.PublicFuction.CNullToStr(item["actualMoney"]);
                        post.detailList.Add(detail);
                    }
                    // Nothing issued gives status 1, equal totals give 3, and anything else gives
                    // 2. Example: lines of 10 and 5 with 10 and 0 issued give 15 against 10, so
                    // status 2. Issuing 5 on the second line makes 15 = 15 and status 3. Only
                    // totals are compared, so extra issue on one line can balance a shortfall on
                    // another.
                    if (dc_actualAmount == 0) post.status = 1;
                    else if (dc_Amount == dc_actualAmount) post.status = 3;
                    else post.status = 2;
                    Model.SHInterfaceLogE logE = new Model.SHInterfaceLogE();
                    // IsSuccess stays 0 unless the reply parses and resultCode is exactly "200".
                    logE.IsSuccess = 0;
                    // The endpoint URL is also read from system parameters.
                    string URL = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("30502020", "94"));
                    string dataparameter = JsonConvert.SerializeObject(post);
                    string returnValue = SoapWebServiceApplicationJson(URL, dataparameter);
                    Model.V10Return returnmodel;
                    // Any parse failure is swallowed here and leaves IsSuccess at 0, for example
                    // when the HTTP helper returned an exception message instead of JSON.
                    try
                    {
                        returnmodel = new Model.V10Return();
                        returnmodel = JsonConvert.DeserializeObject<Model.V10Return>(returnValue);
                        if (returnmodel.resultCode == "200")
                        {
                            logE.IsSuccess = 1;
                        }
                    }
                    catch (Exception) { }
                    // The log row is filled and written whether or not the call succeeded, keeping
                    // the exact request body and raw reply.
                    logE.BillID = BelleRia.Base.PublicFuction.CNullToInt64(dt_applyDetail.Rows[0]["ID"]);
                    logE.BillNo = BelleRia.Base.PublicFuction.CNullToStr(dt_applyDetail.Rows[0]["BillNo"]);
                    logE.BillTypeName = "申领单";
                    logE.InterfaceTypeName = "V10工单";
                    logE.RequestURL = URL;
                    logE.RequestData = dataparameter;
                    logE.ResponseData = returnValue;
                    logE.RequestURL = URL;
                    InsertLog(logE);
                }
            }

        }
        /// <summary>
        /// Writes one SH_SyncLog row through a parameter list. The creator is the current
        /// SystemUsers.UserID, and the timestamp comes from the database server's GETDATE().
        /// </summary>
        private static void InsertLog(Model.SHInterfaceLogE e)
        {
            var sql = @"INSERT INTO SH_SyncLog(BillID,BillNo, BillType,InterfaceType, URL, RequestData, ResponseData, IsSuccess, CreateUserID, CreateTime)
                                VALUES (@BillID, @BillNo, @BillType,@InterfaceType, @URL, @RequestData, @ResponseData, @IsSuccess,@CreateUserID, GETDATE()) ";

            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@BillID", System.Data.SqlDbType.BigInt, 8, e.BillID);
            pl.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 50, e.BillNo);
            pl.addParameter("@BillType", System.Data.SqlDbType.VarChar, 50, e.BillTypeName);
            pl.addParameter("@InterfaceType", System.Data.SqlDbType.VarChar, 50, e.InterfaceTypeName);
            pl.addParameter("@URL", System.Data.SqlDbType.VarChar, 500, e.RequestURL);
            pl.addParameter("@RequestData", System.Data.SqlDbType.VarChar, 0, e.RequestData);
            pl.addParameter("@ResponseData", System.Data.SqlDbType.VarChar, 0, e.ResponseData);
            pl.addParameter("@IsSuccess", System.Data.SqlDbType.Int, 2, e.IsSuccess);
            pl.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

            BelleRia.DataSource.Execute(sql, pl);
        }
        /// <summary>
        /// Posts the given string as a UTF-8 JSON body and returns the response body as text, with
        /// a 20-second timeout. ContentLength is taken from the encoded byte count, not the
        /// character count, so Chinese or other non-ASCII text is measured correctly.
        /// </summary>
        public static string SoapWebServiceApplicationJson(string URL, string XmlData)
        {
            string returnvalue = string.Empty;
            string parameter = "";
            try
            {
                var webReq = (HttpWebRequest)WebRequest.Create(@URL);
                webReq.Method = "POST";

                webReq.ContentType = "application/json; charset=utf-8";

                webReq.Timeout = 20000;
                parameter = XmlData;

                var param = Encoding.UTF8.GetBytes(XmlData);
                webReq.ContentLength = param.Length;

                using (var sendStream = webReq.GetRequestStream())
                {
                    sendStream.Write(param, 0, param.Length);
                }

                // HttpWebRequest throws WebException for most error statuses, and the catch below
                // turns that into the returned text.
                var webRes = (HttpWebResponse)webReq.GetResponse();
                if (webRes.StatusCode != HttpStatusCode.OK)
                {
                    string mes = string.Format("请求失败，返回状态为: {0}", webRes.StatusCode);
                }
                else
                {
                    var answerStream = webRes.GetResponseStream();
                    using (var answerReader = new StreamReader(answerStream, Encoding.UTF8))
                    {
                        returnvalue = answerReader.ReadToEnd();
                        answerReader.Close();
                    }

                    answerStream.Close();
                    webRes.Close();
                }
            }
            catch (WebException ex)
            {
                // Errors come back as the exception message instead of being thrown, so callers
                // can tell them from a real reply only by parsing the result.
                returnvalue = ex.Message;
            }
            catch (Exception ex)
            {
                returnvalue = ex.Message;
            }
            return returnvalue;
        }

        /// <summary>
        /// This is the JSON request body. Newtonsoft serializes the properties under the names
        /// formCode, status and detailList, since no attributes rename them.
        /// </summary>
        public class ToV10ServiceEntity
        {
            private string _formCode;
            private int _status;
            private List<detailList> _detailList;
            public  string formCode
            {
                set
                {
                    this._formCode = value;
                }
                get
                {
                    return this._formCode;
                }
            }
            public  int status
            {
                set
                {
                    this._status = value;
                }
                get
                {
                    return this._status;
                }
            }
            public  List<detailList> detailList
            {
                set
                {
                    this._detailList = value;
                }
                get
                {
                    return this._detailList;
                }
            }
        }

        /// <summary>
        /// Holds one payload entry per apply bill detail line: id is the detail ID, and
        /// actualAmount and money are the issued quantity and money, all kept as strings.
        /// </summary>
        public class detailList
        {
            private string _id;
            private string _actualAmount;
            private string _money;
            public  string id
            {
                set
                {
                    this._id = value;
                }
                get
                {
                    return this._id;
                }
            }
            public  string actualAmount
            {
                set
                {
                    this._actualAmount = value;
                }
                get
                {
                    return this._actualAmount;
                }
            }
            public  string money
            {
                set
                {
                    this._money = value;
                }
                get
                {
                    return this._money;
                }
            }
        }
    }
}
