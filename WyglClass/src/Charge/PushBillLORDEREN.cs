/*
 * Turns day-closed charge records into bills for a remote finance API and writes the API's answer
 * back to the database. PreCollection, for a caller-given date range, and SysExportCollection, for
 * yesterday, find bill numbers not yet pushed and have the stored procedure
 * Charge_API_PushCollectionBillServiceLORDEREN build one voucher batch per bill.
 * SysExportDataNewForLORDEREN, the timer entry point, runs that generation for voucher types 1 to
 * 3 in each precinct, then calls RealSendJson for every interface row still without a ReceiveID.
 * RealSendJson loads master and detail tables, turns them into JSON through GetU8CBillJson or
 * GetU8CBillJsonYS and the nested model classes, and posts it with SendU8CJson. It then writes
 * back either the returned bill number or the error text through the same procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using BelleRia.Base;
using WyglClass.Charge;

namespace WyglClass.Charge
{
    /// <summary>
    /// 财务接口
    /// </summary>
    public class PushBillLORDEREN
    {
        /// <summary>
        /// One static logger shared by all instances; PreCollection and RealSendJson write their
        /// debug-time messages through it, while other messages go to the system operation log
        /// through InsertSystemLog.
        /// </summary>
        private static BelleRia.Log.ILogger DBLog = new BelleRia.Log.DBLogger();
        /// <summary>
        /// 数据库连接串
        /// </summary>
        public static string mainConnStr = BelleRia.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// 调用生成预处理收款单函数
        /// </summary>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="EndDate">截至时间</param>
        /// <param name="VoucherType">凭证类型</param>
        /// <returns>1：成功，0：失败</returns>
        public string PreCollection(long PrecinctID, string BeginDate, string EndDate, int VoucherType)
        {
            // Starts as "0" and becomes "1" as soon as any bill's procedure call returns a table,
            // so one success among many bills is enough to return "1". An exception replaces it
            // with the message text instead of "0".
            string result = "0";
            try
            {
                // Unions payments, prepayment details and deposit details that have a non-empty
                // bill number, IsPush 0, an empty VoucherBatchGuid and IsDayClosing 1, within one
                // precinct. Appending ' 23:59:59' to EndDate makes the range include the whole end
                // day, so a yyyy-MM-dd EndDate covers that day up to its last second. The outer
                // distinct merges bills that occur in more than one table.
                string sql = @"
select distinct BillNum,BillType,BillCode
from(
select BillNo as BillNum,BillType,BillCode 
from Wygl_Charge_ChargePayment a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.RealDoDate>=@BeginDate and a.RealDoDate<=@EndDate+' 23:59:59'
and isnull(a.BillNo,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNo,BillType,BillCode 
union all
select BillNum,BillType,BillCode 
from Wygl_Charge_PrePaymentDetail a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.OperatorDate>=@BeginDate and a.OperatorDate<=@EndDate+' 23:59:59'
and isnull(a.BillNum,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNum,BillType,BillCode 
union all
select BillNum,BillType,BillCode 
from Wygl_Charge_ChargeDepositDetail a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.OperatorDate>=@BeginDate and a.OperatorDate<=@EndDate+' 23:59:59'
and isnull(a.BillNum,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNum,BillType,BillCode) gb
";
                // Only the {0} placeholders are filled here, both with the same PrecinctID; being
                // a long, it is inserted as digits. The dates travel as @BeginDate and @EndDate
                // parameters.
                sql = string.Format(sql, PrecinctID);
                BelleRia.Base.ParameterList queryParams = new BelleRia.Base.ParameterList();
                queryParams.addParameter("@BeginDate", SqlDbType.VarChar, 50, BeginDate);
                queryParams.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
                DataTable dt = new DataTable();
                // Fills dt on the default data source; the loop below runs once per distinct
                // (BillNum, BillType, BillCode) row.
                BelleRia.DataSource.Query(sql, queryParams, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string VoucherNo;
                    string BillNum;
                    string BillType;
                    string BillCode;
                    string VoucherBatchGuid;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Time stamp down to the second, so bills handled within the same second
                        // share a VoucherNo.
                        VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                        BillNum = BelleRia.Base.PublicFuction.CNullToStr(dr[0]);
                        BillType = BelleRia.Base.PublicFuction.CNullToStr(dr[1]);
                        BillCode = BelleRia.Base.PublicFuction.CNullToStr(dr[2]);
                        // Batch key is the bill number plus a yyMMddHHmm stamp; bill A001 gives
                        // A001_ followed by ten digits. Rows with the same BillNum but a different
                        // type or code, handled in the same minute, get the same key.
                        VoucherBatchGuid = BillNum + "_" + DateTime.Now.ToString("yyMMddHHmm");
                        BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
                        // Takes the logged-in session user; the timer path in SysExportCollection
                        // passes 1 instead.
                        paramList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                        paramList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                        paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                        paramList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                        // The date parameters here are varchar(10), which holds a yyyy-MM-dd value
                        // exactly.
                        paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
                        paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
                        paramList.addParameter("@BillNum", SqlDbType.VarChar, 200, BillNum);
                        paramList.addParameter("@BillType", SqlDbType.VarChar, 200, BillType);
                        paramList.addParameter("@BillCode", SqlDbType.VarChar, 200, BillCode);
                        paramList.addParameter("@VoucherType", SqlDbType.Int, 0, VoucherType);
                        DataSet ds = new DataSet();
                        // The procedure builds the voucher batch for this one bill; success is
                        // judged only by whether it returns at least one result table.
                        BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceLORDEREN", paramList, ds);
                        if (ds.Tables.Count > 0)
                        {
                            result = "1";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The try covers the whole loop, so an exception on one bill stops all bills after
                // it.
                DBLog.LogDebugTime("生成收款单到财务接口失败,postUrl:" + ex.Message);
                result = "生成收款单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 由GUID生成的16进制字符串
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Starts at 1 and multiplies by each of the GUID's 16 bytes plus one (1 to 256). The
            // long product wraps silently in the default unchecked context.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Subtracts the current tick count and formats the difference as lowercase hex; a
            // negative difference prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="ParamTypeID">参数编号</param>
        /// <param name="ParamValueID">参数名称</param>
        /// <returns>参数值</returns>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            // Opens against mainConnStr, the decrypted ConnectionString app setting, instead of
            // the default data source used elsewhere in this class.
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(mainConnStr);
            // Both ids are numeric types, so string.Format writes them into the statement as plain
            // digits.
            string sql = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ",ParamTypeID,ParamValueID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sqlConn, sql, null, dt);
            if (dt.Rows.Count > 0 )
            {
                // Returns the first row's first column, trimmed; a DBNull value gives an empty
                // string, because DBNull.ToString returns one.
                return  dt.Rows[0][0].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// 按物业料金生成的单据接口
        /// </summary>
        /// <param name="paramString">页面传送的ID</param>
        /// <param name="UserID">操作人ID</param>
        /// <returns>1：成功，0：失败</returns>
        public string RealSendJson(string v, string paramString, long UserID = 0)
        {
            // A UserID of 0 means "use the session user"; the timer passes 1, so it runs without a
            // logged-in user.
            if (UserID == 0)
            {
                UserID = BelleRia.Ado.SystemUsers.UserID;
            }
            string result = "0";
            string errorMessage = "";
            string BillNo = string.Empty; //票据号
            string postUrl = "";
            // Split always returns at least one element, so an empty paramString still makes one
            // pass with an empty id.
            string[] idArray = paramString.Split(',');

            System.Net.WebHeaderCollection headers = new WebHeaderCollection();

            // Credentials, the ledger code, the host and the port are read from system parameters
            // on every call, so changes to them apply without a restart.
            string username = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().GetParamValue(30352007051, 3)); // 用户编码
            string password = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().GetParamValue(30352007051, 4)); // 密码
            string system = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().GetParamValue(10000000, 162)); // 账套号
            string ip = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().GetParamValue(30352007051, 11));
            string port = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().GetParamValue(30352007051, 12));

            // The host and port are joined with the API path into one URL that is passed to
            // WebRequest.Create, which needs an absolute URL, so the ip parameter has to include
            // the scheme.
            postUrl = ip + ":" + port;

            // One header collection is built per call and reused for every id in idArray.
            headers.Add("trantype", "code");
            headers.Add("system", system);
            headers.Add("usercode", username);
            headers.Add("password", password);
            // Used only to parse the API's reply into result and BillNo.
            ExportUFIDAForWygl tool = new ExportUFIDAForWygl();
            if (idArray.Length > 0)
            {
                InsertSystemLog("进入方法,RealSendJson:" + idArray + " :VoucherType:" + v);
                foreach (string id in idArray)
                {
                    BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
                    // Each id becomes the @ID parameter; v, a string, is passed as the int
                    // @VoucherType.
                    paramList.addParameter("@ID", SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt(id));
                    paramList.addParameter("@VoucherType", SqlDbType.Int, 0, v);
                    //存储过程查询
                    DataSet ds = new DataSet();
                    // Expects table 0 to hold the bill header and table 1 its detail lines; with
                    // fewer than two tables the id is skipped and result keeps its earlier value.
                    BelleRia.DataSource.RunProc("Charge_API_GetBillService", paramList, ds);
                    if (ds.Tables.Count > 1)
                    {
                        // The try is per id, so a failing id does not stop the others. The method
                        // returns whatever the last handled id left in result.
                        try
                        {
                            DataTable dtMain = ds.Tables[0];//主表数据
                            DataTable dtDetail = ds.Tables[1];//子表数据
                            string data = GetU8CBillJson(ds);
                            // Voucher type "3" is sent as a receivable bill (GetU8CBillJsonYS);
                            // every other type is sent as a receipt bill (GetU8CBillJson). Both
                            // return an empty string if building the JSON throws.
                            if (v == "3")
                            {
                                data = GetU8CBillJsonYS(ds);
                            }
                            else
                            {
                                data = GetU8CBillJson(ds);
                            }
                            string returns = "";
                            string u8CApiPath = "";
                            // Types "1" and "2" post to the sk endpoint; any other value,
                            // including "3", posts to the ys endpoint.
                            if (v == "1" || v == "2")
                            {
                                u8CApiPath = "/u8cloud/api/arap/sk/insert";
                            }
                            else
                            {
                                u8CApiPath = "/u8cloud/api/arap/ys/insert";
                            }

                            // The password is masked here; SendU8CJson logs only header names, so
                            // the password value is not written to the log.
                            InsertSystemLog("发送用友参数配置,system:" + system + "  ,usercode:" + username + "  ,password:******  ,url:" + postUrl);
                             returns = SendU8CJson(headers, postUrl + u8CApiPath, data);
                            // Fills result and BillNo from the reply; the returned text goes to
                            // errorMessage.
                            errorMessage = tool.GetU8CJsonValue(returns, 1, 0, out result, out BillNo); //解析json串

                            // A reply that is not JSON, such as the HTTP-status text from
                            // SendU8CJson, makes deserialization throw, and the catch below sets
                            // result to "0".
                            RetU8Json u8Json = Newtonsoft.Json.JsonConvert.DeserializeObject<RetU8Json>(returns);
                            if (u8Json.status == "success") result = "1";//单据推送成功
                            // A non-empty BillNo is the test for a pushed bill, not the status
                            // field above.
                            if (!String.IsNullOrEmpty(BillNo))
                            {
                                //存储过程修改
                                BelleRia.Base.ParameterList paramList2 = new BelleRia.Base.ParameterList();
                                paramList2.addParameter("@ID", SqlDbType.BigInt,0,id);
                                paramList2.addParameter("@UserID", SqlDbType.BigInt,0,UserID);
                                // Batch key and precinct come from the first header row; an empty
                                // header table throws here and is caught below.
                                paramList2.addParameter("@VoucherBatchGuid", SqlDbType.VarChar,50,dtMain.Rows[0]["VoucherBatchGuid"]);
                                paramList2.addParameter("@PrecinctID", SqlDbType.BigInt,0,dtMain.Rows[0]["PrecinctID"]);
                                paramList2.addParameter("@NcBillNo", SqlDbType.VarChar,0, BillNo); //财务凭证编号
                                paramList2.addParameter("@IsPush", SqlDbType.Int, 0,1);
                                DataSet ds2 = new DataSet();
                                BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceLORDEREN", paramList2, ds2);
                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");
                                result = "1";
                            }
                            else
                            {
                                //更新推送失败的原因
                                BelleRia.Base.ParameterList paramList3 = new BelleRia.Base.ParameterList();
                                paramList3.addParameter("@ID", SqlDbType.BigInt, 0, id);
                                paramList3.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                                paramList3.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, dtMain.Rows[0]["VoucherBatchGuid"]);
                                paramList3.addParameter("@PrecinctID", SqlDbType.BigInt, 0, dtMain.Rows[0]["PrecinctID"]);
                                paramList3.addParameter("@VoucherNo", SqlDbType.VarChar, 50, "");
                                paramList3.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "上传失败," + u8Json.errormsg); //财务凭证编号
                                paramList3.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                DataSet ds5 = new DataSet();
                                BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceLORDEREN", paramList3, ds5);
                                // Names the first detail row's house in the log, which needs at
                                // least one detail row.
                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"])+ "]："+ u8Json.errormsg);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception during build, send, parse or writeback marks this id
                            // as failed.
                            result = "0";
                            errorMessage = ex.Message;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 发送用友U8C系统Json格式报文
        /// </summary>
        /// <param name="head">头</param>
        /// <param name="url">请求Url</param>
        /// <param name="json">Json报文</param>
        /// <returns>处理结果</returns>
        public string SendU8CJson(WebHeaderCollection head, string url, string json)
        {

            string retString = string.Empty;
            // ContentLength below has to be the UTF-8 byte count, not the character count, because
            // Chinese text takes several bytes per character.
            Byte[] bytes = Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentLength = bytes.Length;
            request.ContentType = "application/json";
            // Attaches the caller's shared trantype, system, usercode and password headers to this
            // request.
            request.Headers = head;
            // Logs the URL, the full JSON body and only the header names, so header values such as
            // the password are not logged.
            string log = string.Format("财务U8C接口,地址：{0},报文：{1},请求头:{2},request.ContentType:{3}", url, json, string.Join(",", request.Headers.AllKeys), "application/json");
            InsertSystemLog(log);
            using (System.IO.Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            // HttpWebRequest.GetResponse throws a WebException for 4xx and 5xx statuses; that
            // exception reaches RealSendJson's per-id catch, so the branch below handles only
            // other non-OK codes.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Returns a plain-text message instead of JSON; the caller's JSON parsing then
                // fails and the id is marked failed.
                string statusCode = string.Format("发送失败， HTTP错误码： {0}", response.StatusCode);
                retString = statusCode;
            }
            else
            {
                System.IO.Stream stream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                // Reads the whole reply body and logs it before returning it.
                string returnString = BelleRia.Base.PublicFuction.CNullToStr(reader.ReadToEnd());
                retString = returnString;
                log = string.Format("财务U8C接口返回，返回报文:{0}", returnString);
                InsertSystemLog(log);
                stream.Close();
            }
            return retString;
        }

        /// <summary>
        /// 获取U8C收款单数据
        /// </summary>
        /// <returns>Model</returns>

        public string GetU8CBillJson(DataSet ds)
        {
            try
            {
                // Builds a receipt bill from the tables returned by Charge_API_GetBillService: the
                // header from row 0 of table 0, the lines from every row of table 1.
                string result = string.Empty;
                string str = "";
                VoucherU8CBillModel ct = new VoucherU8CBillModel();
                U8Cbillvo ctd = new U8Cbillvo();
                U8Cparentvo ctdf = new U8Cparentvo();
                U8Cchildren ctdfa = new U8Cchildren();
                List<U8Cchildren> ctdfb = new List<U8Cchildren>();

                DataTable dt = ds.Tables[0];
                DataTable dt2 = ds.Tables[1];

                // Replaces the header object created above; only this instance reaches the JSON.
                ctdf = new U8Cparentvo();
                ctdf.deptid = PublicFuction.CNullToStr(dt.Rows[0]["Org_Name"]);//组织
                ctdf.wldx = "2";//对象类型 2是客户
                ctdf.pj_jsfs = PublicFuction.CNullToStr(dt.Rows[0]["SquareTypeCode"]);//支付方式
                ctdf.djrq = PublicFuction.CNullToStr(dt.Rows[0]["VoucherDate"]);
                ctdf.dwbm = PublicFuction.CNullToStr(dt.Rows[0]["Dept_Name"]);
                ctdf.lrr = PublicFuction.CNullToStr(dt.Rows[0]["VoucherUserName"]);
                ctdf.djbh = PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchGuid"]);
                // The bank field comes from the first detail row, so an empty detail table throws
                // here and the method returns "".
                ctdf.bfyhzh = PublicFuction.CNullToStr(dt2.Rows[0]["BankName"]);//银企账户
                ctdf.scomment = PublicFuction.CNullToStr(dt.Rows[0]["Remark"]);
                // A Remark containing "销账" selects the fixed type code D2, sets hbbm from
                // SubjectCode and sets xslxbm to ar01. Any other remark uses the fixed type 2347
                // and leaves hbbm and xslxbm unset.
                if (PublicFuction.CNullToStr(dt.Rows[0]["Remark"]).Contains("销账"))
                {
                    //销账的时候走指定的
                    ctdf.djlxbm = "D2";//单据类型
                    ctdf.hbbm = PublicFuction.CNullToStr(dt.Rows[0]["SubjectCode"]);//科目
                    ctdf.xslxbm = "ar01";
                }
                else
                {
                    ctdf.djlxbm = "2347";//单据类型
                }


                // The header's zyx4 and zyx5 take the closing day and the operator date of the
                // master row.
                ctdf.zyx4 = PublicFuction.CNullToStr(dt.Rows[0]["ClosingDay"]);
                ctdf.zyx5 = PublicFuction.CNullToStr(dt.Rows[0]["OperatorDate"]);
                #region  子表
                // One child line per detail row, in table order.
                for (int j = 0; j < dt2.Rows.Count; j++)//遍历得到的结果集，对应子表
                {
                    ctdfa = new U8Cchildren();
                    ctdfa.dfybje = PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);
                    ctdfa.dfybwsje = PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);
                    ctdfa.dfybsj = PublicFuction.CNullToStr(dt2.Rows[j]["TaxAmount"]);
                    ctdfa.sl = PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);
                    ctdfa.szxmid = PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);
                    ctdfa.fph = PublicFuction.CNullToStr(dt2.Rows[j]["BillNum"]);
                    // The summary is the item name followed directly by the CalcDate text, with no
                    // separator.
                    ctdfa.zy = PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemName"]) + PublicFuction.CNullToStr(dt2.Rows[j]["CalcDate"]);
                    // House and organisation come from the master row, so every line carries the
                    // same values.
                    ctdfa.zyx5 = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    ctdfa.zyx4 = PublicFuction.CNullToStr(dt.Rows[0]["Org_Name"]);
                    str = PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);
                    // The test is on text: a rate of exactly "0" leaves zyx6 empty, while "0.00"
                    // or "0.0" is copied through unchanged.
                    if (str == "0")
                    {
                        ctdfa.zyx6 = "";
                    }
                    else
                    {
                        ctdfa.zyx6 = str;
                    }

                    // Only receipt lines carry cashitem; the receivable lines have no such field.
                    ctdfa.cashitem = PublicFuction.CNullToStr(dt2.Rows[j]["BusinessCode"]);
                    ctdfb.Add(ctdfa);
                }
                #endregion
                ctd.parentvo = ctdf;
                ctd.children = ctdfb;

                ct.billvo = ctd;
                // Serializes the whole wrapper, so the JSON nests billvo, which holds parentvo and
                // the children list.
                result = BelleRia.Tools.Json.JsonHelper.ModelToJson(ct); //返回Json格式的字符串
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing column or an empty table, yields an empty string
                // instead of an exception.
                return "";
            }
        }
        /// <summary>
        /// 获取U8C应收单数据
        /// </summary>
        /// <returns>Model</returns>

        public string GetU8CBillJsonYS(DataSet ds)
        {
            try
            {
                // Same mapping as GetU8CBillJson, but for receivable bills: there is no bill type
                // code and no cashitem, and the amounts go into the jfyb fields instead of the
                // dfyb fields.
                string result = string.Empty;
                string str = "";
                VoucherU8CBillModelYS ct = new VoucherU8CBillModelYS();
                U8CbillvoYS ctd = new U8CbillvoYS();
                U8CparentvoYS ctdf = new U8CparentvoYS();
                U8CchildrenYS ctdfa = new U8CchildrenYS();
                List<U8CchildrenYS> ctdfb = new List<U8CchildrenYS>();

                DataTable dt = ds.Tables[0];
                DataTable dt2 = ds.Tables[1];

                ctdf = new U8CparentvoYS();
                ctdf.deptid = PublicFuction.CNullToStr(dt.Rows[0]["Org_Name"]);//组织
                ctdf.wldx = "2";//对象类型 2是客户
                ctdf.pj_jsfs = PublicFuction.CNullToStr(dt.Rows[0]["SquareTypeCode"]);//支付方式
                ctdf.djrq = PublicFuction.CNullToStr(dt.Rows[0]["VoucherDate"]);
                ctdf.dwbm = PublicFuction.CNullToStr(dt.Rows[0]["Dept_Name"]);
                ctdf.lrr = PublicFuction.CNullToStr(dt.Rows[0]["VoucherUserName"]);
                ctdf.djbh = PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchGuid"]);
                ctdf.bfyhzh = PublicFuction.CNullToStr(dt2.Rows[0]["BankName"]);//银企账户
                ctdf.scomment = PublicFuction.CNullToStr(dt.Rows[0]["Remark"]);
                // Here hbbm is always taken from SubjectCode, whatever the remark says.
                ctdf.hbbm = PublicFuction.CNullToStr(dt.Rows[0]["SubjectCode"]);
                string subjectName = PublicFuction.CNullToStr(dt.Rows[0]["SubjectName"]);
                if (subjectName == "挂账")
                {
                    ctdf.hbbm = PublicFuction.CNullToStr(dt.Rows[0]["SubjectCode"]);//科目
                }


                ctdf.zyx4 = PublicFuction.CNullToStr(dt.Rows[0]["ClosingDay"]);
                ctdf.zyx5 = PublicFuction.CNullToStr(dt.Rows[0]["OperatorDate"]);
                #region  子表
                // One receivable line per detail row, in table order; house and organisation come
                // from the master row.
                for (int j = 0; j < dt2.Rows.Count; j++)//遍历得到的结果集，对应子表
                {
                    ctdfa = new U8CchildrenYS();
                    ctdfa.jfybje = PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);
                    ctdfa.jfybwsje = PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);
                    ctdfa.jfybsj = PublicFuction.CNullToStr(dt2.Rows[j]["TaxAmount"]);
                    ctdfa.sl = PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);
                    ctdfa.szxmid = PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);
                    ctdfa.fph = PublicFuction.CNullToStr(dt2.Rows[j]["BillNum"]);
                    ctdfa.zy = PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemName"]) + PublicFuction.CNullToStr(dt2.Rows[j]["CalcDate"]);
                    ctdfa.zyx5 = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    ctdfa.zyx4 = PublicFuction.CNullToStr(dt.Rows[0]["Org_Name"]);
                    str = PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);
                    // Same text test as for receipts: only the exact text "0" clears zyx6.
                    if (str == "0")
                    {
                        ctdfa.zyx6 = "";
                    }
                    else
                    {
                        ctdfa.zyx6 = str;
                    }
                    ctdfb.Add(ctdfa);
                }
                #endregion
                ctd.parentvo = ctdf;
                ctd.children = ctdfb;

                ct.billvo = ctd;
                result = BelleRia.Tools.Json.JsonHelper.ModelToJson(ct); //返回Json格式的字符串
                return result;
            }
            catch (Exception ex)
            {
                // Any failure while building the bill returns an empty string, as in
                // GetU8CBillJson.
                return "";
            }
        }
        /// <summary>
        /// 生成凭证并推送，定时器调用
        /// </summary>
        public void SysExportDataNewForLORDEREN()
        {
            // Runs in two phases: first vouchers are generated for every precinct, then every
            // pending interface row is pushed. Because generation comes first, batches created in
            // this run are pushed in the same run.
            InsertSystemLog("进入方法,示例客户定时生成,方法SysExportDataNewForLORDEREN");
            DataTable dt = new DataTable();
            // Each distinct ID in CRM_HouseInfo with ResKind 1 is treated as a precinct.
            string sql = "select DISTINCT a.ID PrecinctID from CRM_HouseInfo a WITH(NOLOCK) where a.ResKind = 1 ";
            BelleRia.DataSource.Query(sql, null, dt);

            foreach (DataRow dr in dt.Rows)
            {
                // Runs voucher types 1, 2 and 3 for each precinct.
                for (int i = 1; i < 4; i++)
                {
                    this.SysExportCollection(BelleRia.Base.PublicFuction.CNullToInt(dr["PrecinctID"]), i);
                }
            }

            //推送
            string sql2 = "select * from Wygl_Charge_CW_Interface_Main where  ReceiveID='' ";
            // A fresh DataTable is used, so only the interface rows are read here.
            dt = new DataTable();
            // Pushes each interface row whose ReceiveID is empty, one at a time, with its own
            // VoucherType and user 1.
            BelleRia.DataSource.Query(sql2, null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                this.RealSendJson(BelleRia.Base.PublicFuction.CNullToStr(dr["VoucherType"]), BelleRia.Base.PublicFuction.CNullToStr(dr["ID"]), 1);
            }
        }
        /// <summary>
        /// 生成财务预处理过程
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="VoucherType"></param>
        public void SysExportCollection(long PrecinctID, int VoucherType)
        {
            try
            {
                //前一天的日期
                string BeginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                // Begin and end are both yesterday, so with the ' 23:59:59' suffix the window
                // covers all of yesterday.
                string EndDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                // Same selection as in PreCollection, but the precinct and both dates are written
                // straight into the text through {0}, {1} and {2}.
                string sql = @"
select distinct BillNum,BillType,BillCode
from(
select BillNo as BillNum,BillType,BillCode 
from Wygl_Charge_ChargePayment a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.RealDoDate>='{1}' and a.RealDoDate<='{2} 23:59:59'
and isnull(a.BillNo,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNo,BillType,BillCode 
union all
select BillNum,BillType,BillCode 
from Wygl_Charge_PrePaymentDetail a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.OperatorDate>='{1}' and a.OperatorDate<='{2} 23:59:59'
and isnull(a.BillNum,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNum,BillType,BillCode 
union all
select BillNum,BillType,BillCode 
from Wygl_Charge_ChargeDepositDetail a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.OperatorDate>='{1}' and a.OperatorDate<='{2} 23:59:59'
and isnull(a.BillNum,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNum,BillType,BillCode) gb
";

                sql = string.Format(sql, PrecinctID, BeginDate, EndDate);
                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string VoucherNo;
                    string BillNum;
                    string BillType;
                    string BillCode;
                    string VoucherBatchGuid;
                    foreach (DataRow dr in dt.Rows)
                    {
                        VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                        BillNum = BelleRia.Base.PublicFuction.CNullToStr(dr[0]);
                        BillType = BelleRia.Base.PublicFuction.CNullToStr(dr[1]);
                        BillCode = BelleRia.Base.PublicFuction.CNullToStr(dr[2]);
                        VoucherBatchGuid = BillNum + "_" + DateTime.Now.ToString("yyMMddHHmm");
                        BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
                        // A fixed user 1 is recorded, since timer runs have no session user.
                        paramList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                        paramList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                        paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                        paramList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                        paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
                        paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
                        paramList.addParameter("@BillNum", SqlDbType.VarChar, 200, BillNum);
                        paramList.addParameter("@BillType", SqlDbType.VarChar, 200, BillType);
                        paramList.addParameter("@BillCode", SqlDbType.VarChar, 200, BillCode);
                        paramList.addParameter("@VoucherType", SqlDbType.Int, 0, VoucherType);
                        DataSet ds = new DataSet();
                        BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceLORDEREN", paramList, ds);
                        // Only the log shows the outcome; the method returns nothing to
                        // SysExportDataNewForLORDEREN.
                        if (ds.Tables.Count > 0)
                        {
                            InsertSystemLog("示例客户-用友凭证定时生成凭证成功!");
                        }
                        else
                        {
                            InsertSystemLog("示例客户-用友凭证定时生成凭证失败!");
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception stops the remaining bills for this precinct and type, but the
                // caller goes on with the next type and precinct.
                InsertSystemLog("示例客户-用友凭证定时生成凭证失败!"+ ex.Message);
            }
        }

        /// <summary>
        /// 系统日志入库
        /// </summary>
        /// <param name="message">日志内容</param>
        private void InsertSystemLog(string message)
        {
            // Writes the message to the system operation log through SystemOperationLog.add.
            BelleRia.Ado.SystemOperationLog log = new BelleRia.Ado.SystemOperationLog();
            log.add(message);
        }

        /// <summary>
        /// 新增接口操作记录
        /// </summary>
        /// <param name="voucherBatchGuid">凭证批次号</param>
        /// <param name="type">类型：0:操作成功，1操作失败</param>
        /// <param name="userId">操作人id</param>
        /// <param name="reason">备注说明</param>
        /// <returns>返回值:1，成功，-1失败</returns>
        public int AddLog(string voucherBatchGuid, int type, long userId, string reason)
        {
            // Sends a log entry to Charge_API_GetBillServiceLog, the procedure that GetLog also
            // calls, with a different set of parameters.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, voucherBatchGuid);
            paramList.addParameter("@Reason", SqlDbType.VarChar, 5000, reason);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            paramList.addParameter("@Type", SqlDbType.Int, 0, type);
            // Returns the procedure's ReturnCode.Code as it comes, without interpreting it.
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Charge_API_GetBillServiceLog", paramList);
            return rc.Code;
        }

        /// <summary>
        /// 获取凭证接口操作记录
        /// </summary>
        /// <param name="PrecinctID">项目id</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="type">类型：0:成功，1失败</param>
        /// <returns>返回值:1</returns>
        public System.Data.DataSet GetLog(long PrecinctID, string beginDate, string endDate, int pageSize, int currentPage, int type)
        {
            // Passes the filter and paging values (@PageSize and @CurPage) to the log procedure.
            BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@Type", SqlDbType.Int, 0, type);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 10, beginDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 10, endDate);
            paramList.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            paramList.addParameter("@CurPage", SqlDbType.Int, 0, currentPage);
            DataSet table = new DataSet();
            // The filled DataSet is returned whatever code the procedure reports.
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Charge_API_GetBillServiceLog", paramList, table);
            return table;
        }


        /// <summary>
        /// Root of the receipt JSON built by GetU8CBillJson; the JSON keys are the lower-case
        /// property names, so renaming a property changes what is sent.
        /// </summary>
        public class VoucherU8CBillModel
        {
            private U8Cbillvo bja;
            /// <summary>
            /// 交易信息
            /// </summary>
            public U8Cbillvo billvo
            {
                get { return bja; }
                set { bja = value; }
            }

        }

        /// <summary>
        /// Holds the header (parentvo) and the line list (children) of one receipt bill.
        /// </summary>
        public class U8Cbillvo
        {
            private List<U8Cchildren> bjb;

            /// <summary>
            /// 明细
            /// </summary>
            public List<U8Cchildren> children
            {
                get { return bjb; }
                set { bjb = value; }
            }
            private U8Cparentvo bjc;

            /// <summary>
            /// 主表
            /// </summary> 
            public U8Cparentvo parentvo
            {
                get { return bjc; }
                set { bjc = value; }
            }

        }

        /// <summary>
        /// Receipt header; every value is filled from row 0 of the bill's master table, except
        /// bfyhzh, which comes from detail row 0.
        /// </summary>
        public class U8Cparentvo
        {
            private string bjd;
            /// <summary>
            /// 部门编码
            /// </summary>
            public string deptid { get { return bjd; } set { bjd = value; } }
            private string bje;
            /// <summary>
            /// 往来对象类型 1.供应商 2.客户
            /// </summary>
            public string wldx { get { return bje; } set { bje = value; } }

            private string bjf;
            /// <summary>
            /// 收款日期
            /// </summary>
            public string djrq { get { return bjf; } set { bjf = value; } }

            private string bjg;
            /// <summary>
            /// 录单组织编码
            /// </summary>
            public string dwbm { get { return bjg; } set { bjg = value; } }

            private string bjh;
            /// <summary>
            /// 录入人
            /// </summary>
            public string lrr { get { return bjh; } set { bjh = value; } }

            private string bji;
            /// <summary>
            /// 单据类型 和用友对应的单据类型
            /// </summary> 
            public string djlxbm { get { return bji; } set { bji = value; } }
            private string bjj;
            /// <summary>
            /// 单据号 收费系统唯一编码
            /// </summary>
            public string djbh { get { return bjj; } set { bjj = value; } }

            private string bjk;
            /// <summary>
            /// 结算方式编码
            /// </summary> 
            public string pj_jsfs { get { return bjk; } set { bjk = value; } }
            private string bjl;
            /// <summary>
            /// 选填
            /// </summary>
            public string bfyhzh { get { return bjl; } set { bjl = value; } }
            private string bjm;
            /// <summary>
            /// 备注
            /// </summary> 
            public string scomment { get { return bjm; } set { bjm = value; } }
            private string bjn;
            /// <summary>
            /// 科目编码
            /// </summary> 
            public string hbbm { get { return bjn; } set { bjn = value; } }
            private string bjo;
            /// <summary>
            /// 开始计费时间 yyyy-MM-dd HH:mm:ss
            /// </summary> 
            public string zyx4 { get { return bjo; } set { bjo = value; } }
            private string bjp;
            /// <summary>
            /// 截止计费时间 yyyy-MM-dd HH:mm:ss
            /// </summary> 
            public string zyx5 { get { return bjp; } set { bjp = value; } }
            /// <summary>
            /// 收款类型
            /// 销账  AR01
            /// </summary> 
            private string bjq;

            /// <summary>
            /// Set only for remarks containing "销账".
            /// </summary>
            public string xslxbm { get => bjq; set => bjq = value; }
        }

        /// <summary>
        /// One receipt line, filled from one row of the bill's detail table.
        /// </summary>
        public class U8Cchildren
        {

            private string bjr;
            /// <summary>
            /// 收费项目编码
            /// </summary>
            public string szxmid { get { return bjr; } set { bjr = value; } }
            private string bjs;
            /// <summary>
            /// 含税金额
            /// </summary> 
            public string dfybje { get { return bjs; } set { bjs = value; } }
            private string bjt;
            /// <summary>
            /// 税额
            /// </summary>
            public string dfybsj { get { return bjt; } set { bjt = value; } }
            private string bju;
            /// <summary>
            /// 无税金额
            /// </summary> 
            public string dfybwsje { get { return bju; } set { bju = value; } }
            private string bjv;
            /// <summary>
            /// 税率
            /// </summary>
            public string sl { get { return bjv; } set { bjv = value; } }
            private string bjw;
            /// <summary>
            /// 发票号
            /// </summary> 
            public string fph { get { return bjw; } set { bjw = value; } }
            private string bjx;
            /// <summary>
            /// 摘要
            /// </summary> 
            public string zy { get { return bjx; } set { bjx = value; } }
            private string bjy;
            /// <summary>
            /// 房间
            /// </summary> 
            public string zyx5 { get { return bjy; } set { bjy = value; } }

            private string bjz;
            /// <summary>
            /// 核算部门
            /// </summary> 
            public string zyx4 { get { return bjz; } set { bjz = value; } }

            private string bka;
            /// <summary>
            /// Holds the TaxRate text, or an empty string when the rate text is exactly "0".
            /// </summary>
            public string zyx6 { get { return bka; } set { bka = value; } }
            /// <summary>
            /// Backing field for cashitem, which GetU8CBillJson fills from the BusinessCode column.
            /// </summary>
            private string bkb;
            /// <summary>
            /// 现金流量
            /// </summary> 
            public string cashitem { get { return bkb; } set { bkb = value; } }

        }



        /// <summary>
        /// Root of the receivable JSON built by GetU8CBillJsonYS, shaped like VoucherU8CBillModel.
        /// </summary>
        public class VoucherU8CBillModelYS
        {
            private U8CbillvoYS bkc;
            /// <summary>
            /// 交易信息
            /// </summary>
            public U8CbillvoYS billvo
            {
                get { return bkc; }
                set { bkc = value; }
            }

        }

        /// <summary>
        /// 应收
        /// </summary>
        public class U8CbillvoYS
        {
            /// <summary>
            /// Line list of one receivable bill, one entry per detail row.
            /// </summary>
            private List<U8CchildrenYS> bkd;

            /// <summary>
            /// 明细
            /// </summary>
            public List<U8CchildrenYS> children
            {
                get { return bkd; }
                set { bkd = value; }
            }
            private U8CparentvoYS bke;

            /// <summary>
            /// 主表
            /// </summary> 
            public U8CparentvoYS parentvo
            {
                get { return bke; }
                set { bke = value; }
            }

        }

        /// <summary>
        /// 应收
        /// </summary>
        public class U8CparentvoYS
        {
            /// <summary>
            /// Backing field for deptid; the receivable header has no bill type or xslxbm field,
            /// unlike U8Cparentvo.
            /// </summary>
            private string bkf;
            /// <summary>
            /// 部门编码
            /// </summary>
            public string deptid { get { return bkf; } set { bkf = value; } }
            private string bkg;
            /// <summary>
            /// 往来对象类型 1.供应商 2.客户
            /// </summary>
            public string wldx { get { return bkg; } set { bkg = value; } }

            private string bkh;
            /// <summary>
            /// 收款日期
            /// </summary>
            public string djrq { get { return bkh; } set { bkh = value; } }

            private string bki;
            /// <summary>
            /// 录单组织编码
            /// </summary>
            public string dwbm { get { return bki; } set { bki = value; } }

            private string bkj;
            /// <summary>
            /// 录入人
            /// </summary>
            public string lrr { get { return bkj; } set { bkj = value; } }



            private string bkk;
            /// <summary>
            /// 单据号 收费系统唯一编码
            /// </summary>
            public string djbh { get { return bkk; } set { bkk = value; } }

            private string bkl;
            /// <summary>
            /// 结算方式编码
            /// </summary> 
            public string pj_jsfs { get { return bkl; } set { bkl = value; } }
            private string bkm;
            /// <summary>
            /// 选填
            /// </summary>
            public string bfyhzh { get { return bkm; } set { bkm = value; } }
            private string bkn;
            /// <summary>
            /// 备注
            /// </summary> 
            public string scomment { get { return bkn; } set { bkn = value; } }
            private string bko;
            /// <summary>
            /// 科目编码
            /// </summary> 
            public string hbbm { get { return bko; } set { bko = value; } }
            private string bkp;
            /// <summary>
            /// 开始计费时间 yyyy-MM-dd HH:mm:ss
            /// </summary> 
            public string zyx4 { get { return bkp; } set { bkp = value; } }
            private string bkq;
            /// <summary>
            /// 截止计费时间 yyyy-MM-dd HH:mm:ss
            /// </summary> 
            public string zyx5 { get { return bkq; } set { bkq = value; } }
        }
        /// <summary>
        /// 应收
        /// </summary>
        public class U8CchildrenYS
        {

            /// <summary>
            /// Backing field for szxmid; the receivable lines use the jfyb amount fields and have
            /// no cashitem.
            /// </summary>
            private string bkr;
            /// <summary>
            /// 收费项目编码
            /// </summary>
            public string szxmid { get { return bkr; } set { bkr = value; } }
            private string bks;
            /// <summary>
            /// 含税金额
            /// </summary> 
            public string jfybje { get { return bks; } set { bks = value; } }
            private string bkt;
            /// <summary>
            /// 税额
            /// </summary>
            public string jfybsj { get { return bkt; } set { bkt = value; } }
            private string bku;
            /// <summary>
            /// 无税金额
            /// </summary> 
            public string jfybwsje { get { return bku; } set { bku = value; } }
            private string bkv;
            /// <summary>
            /// 税率
            /// </summary>
            public string sl { get { return bkv; } set { bkv = value; } }
            private string bkw;
            /// <summary>
            /// 发票号
            /// </summary> 
            public string fph { get { return bkw; } set { bkw = value; } }
            private string bkx;
            /// <summary>
            /// 摘要
            /// </summary> 
            public string zy { get { return bkx; } set { bkx = value; } }
            private string bky;
            /// <summary>
            /// 房间
            /// </summary> 
            public string zyx5 { get { return bky; } set { bky = value; } }

            private string bkz;
            /// <summary>
            /// 核算部门
            /// </summary> 
            public string zyx4 { get { return bkz; } set { bkz = value; } }

            private string bla;
            /// <summary>
            /// Holds the TaxRate text, or an empty string when the rate text is exactly "0".
            /// </summary>
            public string zyx6 { get { return bla; } set { bla = value; } }

        }

    }


}
