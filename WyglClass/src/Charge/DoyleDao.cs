/*
 * Pushes paid parking-fee records from the charge database to outside parking-gate services and to
 * a work-order service, writing most requests and responses to both dbLog and the system log.
 * SendDoyle queries paid parking management fee payments and merges them per car. It sends each
 * row through one of two vendor branches chosen by DzCompany. The parking-space branch looks up
 * the space and extends it with signed GET calls through SendGet. The month-card branch queries a
 * card and then renews it or opens one through SendPOST. On success both branches set IsCarPush on
 * the covered charge details and widen the car's expiry window. A failed extension, renewal or
 * opening writes a DoyleLogs row through AddDoyleLog, and DoylePostAgain replays that row later.
 * SendGD separately posts one charge status JSON to a configured work-order URL.
 */
using Newsee.ElecInvoice;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using System.Collections.Specialized;
using System.Web;
using BelleRia.Base;
using BelleRia;
using BelleRia.Log;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no instance state; the constructor does nothing, so any instance behaves the same, and
    /// all shared state is in the two static fields.
    /// </summary>
    public class DoyleDao
    {
        
        /// <summary>
        /// Static, so every instance writes to one logger. Almost every message here goes both to
        /// this logger and to t.InsertSystemLog.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        /// <summary>
        /// Static helper used in this class only for InsertSystemLog.
        /// </summary>
        static PublicTools t = new PublicTools();
        public DoyleDao()
        {

        }
        #region 方法
        /// <summary>
        /// 传入注释好的字符MD5转化
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public string MD5Encrypt(string strText)
        {
            // Any exception, including a null strText failing in GetBytes, is logged to both logs,
            // and the method returns an empty string instead of a hash.
            try
            {
                // Hashes the UTF-8 bytes of the text, so non-ASCII characters such as Chinese
                // plate prefixes hash by their UTF-8 encoding.
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] result = Encoding.UTF8.GetBytes(strText);
                result = md5.ComputeHash(result);
                md5.Clear();
                string str = "";
                // Each of the 16 hash bytes becomes two lowercase hex digits, for example 0x0A
                // gives "a", padded to "0a". The result always has 32 characters.
                for (int i = 0; i < result.Length; i++)
                {
                    //Convert.ToString(result[i], 16) 把每个字节转为16进制 
                    //PadLeft(2,'0') 不足2位补0 
                    str += Convert.ToString(result[i], 16).PadLeft(2, '0');
                }
                // Because the loop already yields 32 characters, PadLeft changes nothing; ToUpper
                // turns "0a" into "0A", so signatures are uppercase hex.
                return str.PadLeft(32, '0').ToUpper();
            }
            catch (Exception ex)
            {
                t.InsertSystemLog("道尔道闸MD5转化报错:" + ex.Message);
                dbLog.LogMessage("道尔道闸MD5转化报错:" + ex.Message);
            }
            // Reached only after a caught exception, so callers then sign with an empty string.
            return "";
        }

        /// <summary>
        /// 转时间戳
        /// </summary>
        /// <returns></returns>
        public long   ConvertDateTimeToLong()
        {
            // TimeZone.ToLocalTime treats the unspecified epoch as UTC and converts it to local
            // time. Subtracting it from local DateTime.Now therefore gives Unix seconds; in UTC+8
            // the epoch becomes 08:00 local.
            DateTime dateTimeStart =TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = DateTime.Now.Subtract(dateTimeStart);
            // The cast truncates fractional seconds, so 12.9 seconds becomes 12.
            long timeStamp = (long)toNow.TotalSeconds;
            return timeStamp;
        }

        /// <summary>
        /// 向工单推送缴费状态信息
        /// </summary>
        /// <param name="ChargePaymentIDs">缴费流水ID,多个已，分割</param>
        /// <param name="chargeStatusStr">缴费状态</param>
        public void SendGD(string ChargePaymentIDs, string ChargeDetailIDs = "", string chargeStatusStr = "已支付")
        {
            // Every failure, including bad ID lists from SqlIDList and HTTP errors, is caught and
            // logged below, so the caller never learns whether the push happened.
            try
            {
                SystemParamValue sp = new SystemParamValue();
                 // The base URL is a system parameter. An empty value turns the whole push off,
                 // and no query runs.
                 string postUrl = PublicFuction.CNullToStr(sp.getParamValue("3035250510", "1"));
                if (postUrl != "")
                {
                    string sql = "";
                    DataTable Charges = new DataTable();
                    // ChargePaymentIDs takes precedence, and ChargeDetailIDs is read only when no
                    // payment IDs are given. When both are empty, nothing is sent.
                    if (!string.IsNullOrEmpty(ChargePaymentIDs))
                    {
                        // Only details with a nonzero ServicesID and IsCheck=1 qualify. The GROUP
                        // BY collapses several payments against one detail into one row.
                        sql = @"select a.PrecinctID,a.ChargeDetailID,b.ChargeSum from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargedetail b with(nolock) on a.ChargeDetailID=b.ID
where a.ID in({0}) and isnull(b.ServicesID,0)<>0 and b.IsCheck=1 group by a.PrecinctID,a.ChargeDetailID,b.ChargeSum";
                        // Only the default status adds IsPaid=2, so other status strings are
                        // pushed whether or not the detail is paid.
                        if (chargeStatusStr == "已支付")
                        {
                            sql = @"select a.PrecinctID,a.ChargeDetailID,b.ChargeSum from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargedetail b with(nolock) on a.ChargeDetailID=b.ID
where a.ID in({0}) and isnull(b.ServicesID,0)<>0 and b.IsCheck=1 and b.IsPaid=2 group by a.PrecinctID,a.ChargeDetailID,b.ChargeSum";
                        }
                        // SqlIDList rewrites the list as validated numbers, for example " 5,12"
                        // becomes "5,12". Text that does not parse throws an exception, which the
                        // outer catch logs.
                        sql = string.Format(sql, SqlIDList(ChargePaymentIDs));
                        DataSource.Query(sql, null, Charges);
                        if (Charges != null && Charges.Rows.Count > 0)
                        {
                            // Only the first row is sent, even when several IDs match. Columns are
                            // read by position: 0 is the precinct, 1 the detail ID and 2 the
                            // amount. orderPayTime is the time of this push in Unix seconds, not
                            // the payment time.
                            string JsonStr = "{\"chargeDetailId\":\"" + Charges.Rows[0][1].ToString()+ "\",\"orderAmount\":\"" + Charges.Rows[0][2].ToString()+ "\",\"orderPayTime\":" + this.ConvertDateTimeToLong()+ ",\"exPrecinctId\":\"" + Charges.Rows[0][0].ToString()+ "\",\"remark\":\"\",\"chargeStatusStr\":\"" + chargeStatusStr+ "\"}";
                            dbLog.LogMessage("应收款状态修改推送工单请求："+ JsonStr);
                            t.InsertSystemLog("应收款状态修改推送工单请求："+ JsonStr);
                            // The fixed endpoint path is appended to the configured base URL.
                            string postResult = DoHttpPost.DoPostJson(JsonStr, postUrl+ "/api/service/paid/third/chargeUpdate");
                            dbLog.LogMessage("应收款状态修改推送工单返回："+ postResult);
                            t.InsertSystemLog("应收款状态修改推送工单返回："+ postResult);
                        }
                    }
                    else if (!string.IsNullOrEmpty(ChargeDetailIDs))
                    {
                        // This path reads the detail table directly and never filters on IsPaid,
                        // whatever the status string.
                        sql = @"select b.PrecinctID,b.ID,b.ChargeSum from Wygl_Charge_CustomerChargedetail b with(nolock) 
where b.ID in({0}) and isnull(b.ServicesID,0)<>0 and b.IsCheck=1";
                        sql = string.Format(sql, SqlIDList(ChargeDetailIDs));
                        DataSource.Query(sql, null, Charges);
                        if (Charges != null && Charges.Rows.Count > 0)
                        {
                            // Same payload layout as the payment-ID path, with the detail's own ID
                            // as chargeDetailId.
                            string JsonStr = "{\"chargeDetailId\":\"" + Charges.Rows[0][1].ToString()+ "\",\"orderAmount\":\"" + Charges.Rows[0][2].ToString()+ "\",\"orderPayTime\":" + this.ConvertDateTimeToLong()+ ",\"exPrecinctId\":\"" + Charges.Rows[0][0].ToString()+ "\",\"remark\":\"\",\"chargeStatusStr\":\"" + chargeStatusStr+ "\"}";
                            dbLog.LogMessage("应收款状态修改推送工单请求："+ JsonStr);
                            t.InsertSystemLog("应收款状态修改推送工单请求："+ JsonStr);
                            string postResult = DoHttpPost.DoPostJson(JsonStr, postUrl+ "/api/service/paid/third/chargeUpdate");
                            dbLog.LogMessage("应收款状态修改推送工单返回："+ postResult);
                            t.InsertSystemLog("应收款状态修改推送工单返回："+ postResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                t.InsertSystemLog("应收款状态修改报错:" + ex.Message);
                dbLog.LogMessage("应收款状态修改报错:" + ex.Message);
            }
        }

       

        /// <summary>
        /// 查询已缴费的进行推送
        /// </summary>
        /// <param name="ChargePaymentIDs">缴费流水ID,多个已，分割</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="Today">处理当天数据 1是</param>
        public void SendDoyle(string ChargePaymentIDs,string HouseID="",int Today=0)
        {
            // The three fragments fill placeholders {0}, {1} and {2} of the main query: a CTE
            // prefix, an extra join and a leading WHERE condition ending in "and".
            string WhereSql = "";
            string JoinSql = "";
            string WhereSql1 = "";
            if (!string.IsNullOrEmpty(HouseID))
            {
                // Recursive CTE that starts at the given house and collects every descendant
                // through ParentID, so a building ID also covers its parking spaces. The leading
                // semicolon ends any preceding statement, as T-SQL requires before WITH.
                WhereSql = @";With House As (
		Select ID From CRM_HouseInfo Where ID ={0}
		Union All
		Select A.ID From CRM_HouseInfo A
		Inner Join House B On A.ParentID=B.ID
	)";
                WhereSql =string.Format(WhereSql,SqlIDList(HouseID));
                // Restricts payments to houses in that subtree.
                JoinSql = @"inner join House hh on hh.ID=a.HouseID";
                // In house mode, only details not yet pushed are picked up.
                WhereSql1 = @"isnull(a1.IsCarPush,0)=0 and ";
            }
            // Later assignments overwrite WhereSql1, so Today=1 wins over ChargePaymentIDs, and
            // ChargePaymentIDs wins over the house-mode filter. With explicit payment IDs, details
            // already marked IsCarPush are sent again.
            if(!string.IsNullOrEmpty(ChargePaymentIDs)){
                WhereSql1 = @"a.ID in(" + SqlIDList(ChargePaymentIDs) + ") and ";
            }
            if (Today == 1)
            {
                // Style 23 renders today as yyyy-mm-dd, so this takes today's payments not yet
                // pushed. When no mode sets WhereSql1 it stays empty, and every qualifying paid
                // row is selected.
                WhereSql1 = @"a.RealDoDate>=CONVERT(varchar(100), GETDATE(), 23) and isnull(a1.IsCarPush,0)=0 and ";
            }
            // The inner select yields one row per paid payment of the parking management fee item
            // on ResKind '9' houses that has an in-use car with a plate. Gate settings come from
            // the precinct record b. The outer query drops rows without DzUrl or DzSign. It groups
            // per customer, pay date, gate and car, summing the amounts and taking the earliest
            // start and latest end. Two same-day payments covering consecutive months therefore
            // merge into one push.
            string sql = @"
{0}
select CustomerName,MobilePhone,sum(ChargeSum) ChargeSum,RealDoDate,
MIN(CalcStartDate) CalcStartDate,MAX(CalcEndDate) CalcEndDate,DzCompany,DzID,DzUrl,
DzSign,CarNum,SquareTypeName,DzCompanyID,CarID,HouseName,HouseID
from(select e.CustomerName,f.MobilePhone,a1.ActualChargeSum ChargeSum,
convert(varchar(10),a1.CalcStartDate,120) as CalcStartDate,Convert(varchar(10),a1.CalcEndDate,120) as CalcEndDate,
b.DzCompany,b.DzID,b.DzUrl,b.DzSign,b.DzCompanyID,
sp.ParamValueName as SquareTypeName,
CONVERT(varchar(10), a.RealDoDate, 120) as RealDoDate,isnull(ar.AutoID,'') as CarNum,ar.ID as CarID,c.HouseName,a.HouseID
from Wygl_Charge_ChargePayment a with(nolock)
{1}
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {2} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>'')gb 
where isnull(DzUrl,'')<>'' and isnull(DzSign,'')<>''
group by CustomerName,MobilePhone,RealDoDate,DzCompany,DzID,DzUrl,DzSign,DzCompanyID,CarNum,CarID,HouseName,HouseID,SquareTypeName";
            // Order matters: CTE prefix first, then the join that uses it, then the condition.
            sql = string.Format(sql, WhereSql,JoinSql,WhereSql1);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            // No rows means nothing to push, and neither vendor branch runs.
            if (dt == null || dt.Rows.Count == 0)
                return;
            // The vendors of all rows are collected, and each row is then sent through its own
            // vendor's branch.
            string DzCompany = "";
            // The joined string only decides whether each branch's loop runs at all; each loop
            // still checks the row's own DzCompany.
            foreach (DataRow row in dt.Rows)
                DzCompany += PublicFuction.CNullToStr(row["DzCompany"]) + "|";

            #region 通通道闸
            if (DzCompany.Contains("通通"))
            {
                //添加日志
                foreach (DataRow item in dt.Rows)
                {
                    // Rows for other vendors are skipped in this loop.
                    if (!PublicFuction.CNullToStr(item["DzCompany"]).Contains("通通")) continue;
                    int DzCompanyID = PublicFuction.CNullToInt(item["DzCompanyID"]);//道闸公司ID
                    string signatureKey = PublicFuction.CNullToStr(item["DzSign"]);//道闸公司签名
                    // Captured once per row and reused for the lookup and the extension, so both
                    // signatures and query strings carry the same timestamp.
                    string datenow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//当前时间
                    int DzID = PublicFuction.CNullToInt(item["DzID"]);//道闸公司车场ID
                    string CarNum = PublicFuction.CNullToStr(item["CarNum"]);//车牌号(月租车为车牌号)
                    string Url = PublicFuction.CNullToStr(item["DzUrl"]);//车场二维码地址
                    decimal ChargeSum = PublicFuction.CNullToDec(item["ChargeSum"]);//缴费金额
                    string CalcEndDate = PublicFuction.CNullToStr(item["CalcEndDate"]);//结束日期
                    string CalcStartDate = PublicFuction.CNullToStr(item["CalcStartDate"]);//开始日期
                    long CarID = PublicFuction.CNullToInt64(item["CarID"]);//停车位ID

                    string HouseName = PublicFuction.CNullToStr(item["HouseName"]);
                    string CarHouseID = PublicFuction.CNullToStr(item["HouseID"]);

                    #region 查询车位ID

                    // Json.NET serializes the public properties, so the JSON keys are companyID,
                    // plate and parkID.
                    parkingspacebyplate parkingspacebyplate = new parkingspacebyplate();
                    parkingspacebyplate.companyID = DzCompanyID;
                    parkingspacebyplate.parkID = DzID;
                    parkingspacebyplate.plate = CarNum;
                    string jsonstr = JsonConvert.SerializeObject(parkingspacebyplate);
                    // The signature is the MD5 of "param=<json>&timestamp=<yyyy-MM-dd
                    // HH:mm:ss>&key=<DzSign>". The same datenow must appear in the query string,
                    // or the signature will not match.
                    string signature = MD5Encrypt("param=" + jsonstr + "&timestamp=" + datenow + "&key=" + signatureKey);//sign

                    string url = string.Format("{0}?param={1}&sign={2}&timestamp={3}", Url + "/getparkingspacebyplate", jsonstr, signature, datenow);
                    t.InsertSystemLog("通通道闸车位信息查询请求:" + url);
                    dbLog.LogMessage("通通道闸车位信息查询请求:" + url);
                    // SendGet returns an empty string on any failure. Json.NET deserializes that
                    // to null, which the check below treats as a failed lookup.
                    string result = SendGet(url);//请求
                    t.InsertSystemLog("通通道闸车位信息查询返回:" + result);
                    dbLog.LogMessage("通通道闸车位信息查询返回:" + result);
                    ResponseSpaceByPlate sp = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseSpaceByPlate>(result);

                    // A failed lookup skips this row, and the remaining rows in this run are still
                    // sent.
                    if (sp == null || !sp.success)
                    {
                        continue;
                    }
                    int parkingspaceID = 0;
                    try
                    {
                        // An empty or missing list skips this row as well. Nothing is logged to
                        // DoyleLogs for retry.
                        parkingspaceID = sp.data.list[0].parkingspaceID;
                    }
                    catch
                    {
                        continue;
                    }
                    // Only the first returned space is used. Its expiry drives the extension
                    // length below.
                    int paymentUnit = sp.data.list[0].paymentUnit;//有效期单位 1:天;2:月;3:周;4:年;5:学年
                    string validEndTime = sp.data.list[0].validEndTime;//到期时间
                    int unit = 0;//延期时长

                    // A zero ID is treated as no space found.
                    if (PublicFuction.CNullToInt(parkingspaceID) == 0)
                    {
                        continue;
                    }

                    #endregion

                    #region 延期
                    // Days: the paid end date minus the vendor's current expiry. An end on the
                    // 31st against an expiry on the 1st of the same month gives 30. A value
                    // DateTime.Parse cannot read throws out of SendDoyle and stops the remaining
                    // rows.
                    if (paymentUnit == 1)
                    {
                        unit = DateTime.Parse(CalcEndDate).Subtract(DateTime.Parse(validEndTime)).Days;//天数
                    }
                    // Weeks use the same calendar-month difference as months. An expiry in
                    // November and a paid end in February of the next year give (1×12)+2−11 = 3.
                    if (paymentUnit == 2 || paymentUnit == 3)//月 周
                    {
                        unit = (DateTime.Parse(CalcEndDate).Year - DateTime.Parse(validEndTime).Year) * 12 + DateTime.Parse(CalcEndDate).Month - DateTime.Parse(validEndTime).Month;
                    }
                    // Only the year numbers are compared, so an end late in the next year and an
                    // expiry early in this year still give 1.
                    if (paymentUnit == 4 || paymentUnit == 5)//年 学年
                    {
                        unit = (DateTime.Parse(CalcEndDate).Year - DateTime.Parse(validEndTime).Year);
                    }

                    // A negative count means the vendor already holds a later expiry, and this row
                    // is skipped without pushing or logging.
                    if (unit < 0)
                    {
                        continue;
                    }
                    // Any other paymentUnit leaves unit at 0, and the extension is still sent with
                    // a length of 0.
                    parkingspacedelay parkingspacedelay = new parkingspacedelay();
                    parkingspacedelay.companyID = DzCompanyID;
                    parkingspacedelay.parkID = DzID;
                    parkingspacedelay.plate = CarNum;
                    parkingspacedelay.parkingSpaceID = parkingspaceID;
                    parkingspacedelay.paid = ChargeSum;
                    parkingspacedelay.unit = unit;

                    jsonstr = JsonConvert.SerializeObject(parkingspacedelay);
                    signature = MD5Encrypt("param=" + jsonstr + "&timestamp=" + datenow + "&key=" + signatureKey);//sign

                    // The stored url is the fully signed GET, so a retry replays it with this
                    // attempt's timestamp and signature.
                    url = string.Format("{0}?param={1}&sign={2}&timestamp={3}", Url + "/parkingsapcedelay", jsonstr, signature, datenow);
                    t.InsertSystemLog("通通道闸车位延期请求:" + url);
                    dbLog.LogMessage("通通道闸车位延期请求:" + url);
                    string result2 = SendGet(url);//请求
                    t.InsertSystemLog("通通道闸车位延期返回:" + result2);
                    dbLog.LogMessage("通通道闸车位延期返回:" + result2);
                    ResponseSpaceByPlate sp2 = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseSpaceByPlate>(result2);
                    // A null response becomes an empty object whose success is false and message
                    // null, so it takes the failure path.
                    if (sp2 == null)
                        sp2 = new ResponseSpaceByPlate();

                    if (sp2.success)
                    {
                        // Marks pushed every paid detail of this car whose period lies within the
                        // merged window, which covers all payments folded into this row.
                        string sql2 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";
                        // The bounds come from the grouped MIN(CalcStartDate) and
                        // MAX(CalcEndDate).
                        string WhereSql2 = "a1.CalcStartDate>='" + CalcStartDate + "' and a1.CalcEndDate<='" + CalcEndDate + "' and ar.ID=" + CarID + " and ";
                        sql2 = string.Format(sql2, WhereSql2);
                        DataSource.Execute(sql2, null);
                        // The end date only moves later. The begin date moves earlier, or replaces
                        // a value that converts to 1900, which is how SQL Server reads the empty
                        // string that isnull substitutes for NULL.
                        string sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                        sql3 = string.Format(sql3, CalcEndDate, CalcStartDate, CarID);
                        DataSource.Execute(sql3, null);
                    }
                    else
                    {
                        // Type 1 logs only the signed URL. Key, park ID and payload stay empty
                        // because DoylePostAgain replays the URL as is.
                        AddDoyleLog(HouseName, CarHouseID, CalcStartDate, CalcEndDate, CarNum, sp2.message, url, 1, "", "", "", CarID);
                    }
                    #endregion
                }
            #endregion
            }
            // Month-card vendor branch: each row is checked for a card, then renewed or opened
            // with signed requests through SendPOST.
            if (DzCompany.Contains("道尔")) {
                //道尔道闸
                Dictionary<string,object> jsonData = new Dictionary<string, object>();
                foreach (DataRow item in dt.Rows)
                {
                    // Recreated per row so keys from the previous row do not cause duplicate-key
                    // errors on Add.
                    jsonData = new Dictionary<string, object>();

                    string rowCompany = PublicFuction.CNullToStr(item["DzCompany"]);
                    // A row whose company matches both vendor strings is handled only by the
                    // parking-space branch.
                    if (rowCompany.Contains("通通") || !rowCompany.Contains("道尔")) continue;
                    string signatureKey = PublicFuction.CNullToStr(item["DzSign"]);//道闸公司签名
                    string Url = PublicFuction.CNullToStr(item["DzUrl"]);//车场二维码地址
                    string DzID = PublicFuction.CNullToStr(item["DzID"]);//道闸公司车场ID
                    string CarNum = PublicFuction.CNullToStr(item["CarNum"]);//车牌号(月租车为车牌号)
                    string CalcStartDate = PublicFuction.CNullToStr(item["CalcStartDate"]);//开始日期
                    string CalcEndDate = PublicFuction.CNullToStr(item["CalcEndDate"]);//结束日期
                    decimal ChargeSum = PublicFuction.CNullToDec(item["ChargeSum"]);//缴费金额
                    string RealDoDate = PublicFuction.CNullToStr(item["RealDoDate"]);//缴费日期
                    string SquareTypeName = PublicFuction.CNullToStr(item["SquareTypeName"]);//缴费方式
                    string CustomerName = PublicFuction.CNullToStr(item["CustomerName"]);//客户名称
                    string MobilePhone = PublicFuction.CNullToStr(item["MobilePhone"]);//手机
                    long CarID = PublicFuction.CNullToInt64(item["CarID"]);//停车位ID

                    string HouseName = PublicFuction.CNullToStr(item["HouseName"]);
                    string CarHouseID = PublicFuction.CNullToStr(item["HouseID"]);

                    // The checks run in order, so if SquareTypeName matches more than one name,
                    // the last match wins. No match leaves payType 0.
                    int type = 0;
                    if (SquareTypeName.Contains("支付宝"))
                    {
                        type = 3;
                    }
                    if (SquareTypeName.Contains("微信"))
                    {
                        type = 2;
                    }
                    if (SquareTypeName.Contains("银联"))
                    {
                        type = 1;
                    }
                    string JsonStr = "";
                    string JsonUrl="";

                    // Starts at 1 and is set to 2 for a renewal or 3 for a new card. Both branches
                    // below assign it, so the later PostType>1 checks always hold here.
                    int PostType = 1;
                    
                    jsonData.Add("carNo", CarNum);
                    // type 1 makes SendPOST issue a signed GET, and parkID is appended to the
                    // path.
                    string str = SendPOST(DzID, Url + "/v2/car/monthlycar/monthlycarfee/parkid", signatureKey, jsonData, 1);
                    t.InsertSystemLog("道尔道闸获取月卡信息返回:" + str);
                    dbLog.LogMessage("道尔道闸获取月卡信息返回:" + str);
                    MonthResult sp = Newtonsoft.Json.JsonConvert.DeserializeObject<MonthResult>(str);
                    // A missing or headless response gets an empty head with status 0, which
                    // routes the row to opening a new card.
                    if (sp == null || sp.head == null)
                    {
                        sp = new MonthResult();
                        sp.head = new MotnHead();
                    }

                    // A card counts as existing only when status is 1 and cardId is non-empty. The
                    // check assumes body is present whenever status is 1.
                    if (sp.head.status == 1 && PublicFuction.CNullToStr(sp.body.cardId) != "")
                    {
                        //缴费续期
                        jsonData = new Dictionary<string, object>();
                        jsonData.Add("amount", ChargeSum);
                        jsonData.Add("carNo", CarNum);
                        jsonData.Add("cardTypeId", sp.body.cardTypeId);
                        jsonData.Add("endDate", CalcEndDate);
                        jsonData.Add("payDate", RealDoDate);
                        jsonData.Add("payType", type);
                        jsonData.Add("paymentNumber", Guid.NewGuid().ToString());
                        jsonData.Add("startDate", CalcStartDate);
                        // Pipe-joined copy stored for retry. DoylePostAgain reads exactly these
                        // eight fields by index, so the order must stay in step with it. It calls
                        // Guid.NewGuid again, so the stored payment number differs from the one
                        // sent now.
                        JsonStr = ChargeSum+"|"+CarNum+"|"+sp.body.cardTypeId+"|"+CalcEndDate+"|"+RealDoDate+"|"+type + "|" + Guid.NewGuid().ToString() + "|" + CalcStartDate;
                        PostType = 2; 
                        JsonUrl = Url + "/v2/car/monthlycar/payment/parkid";

                        str = SendPOST(DzID, Url + "/v2/car/monthlycar/payment/parkid", signatureKey, jsonData);
                        t.InsertSystemLog("道尔道闸月租续费返回:" + str);
                        dbLog.LogMessage("道尔道闸月租续费返回:" + str);
                        
                        
                    }
                    else
                    {
                        //月租卡开户
                        jsonData = new Dictionary<string, object>();
                        jsonData.Add("amount", ChargeSum);
                        jsonData.Add("carNo", CarNum);
                        // A new card always uses card type 11, and the plate doubles as the
                        // contact name.
                        jsonData.Add("cardTypeId", 11);
                        jsonData.Add("contactName", CarNum);
                        jsonData.Add("contactPhone", MobilePhone);
                        jsonData.Add("endDate", CalcEndDate);
                        jsonData.Add("payDate", RealDoDate);
                        jsonData.Add("payType", type);
                        jsonData.Add("paymentNumber", Guid.NewGuid().ToString());
                        jsonData.Add("startDate", CalcStartDate);
                        PostType = 3;
                        // Ten fields in the order DoylePostAgain reads for type 3, with the same
                        // separate Guid as for renewals.
                        JsonStr = ChargeSum + "|" + CarNum + "|11|" + CarNum + "|" + MobilePhone + "|" + CalcEndDate + "|" + RealDoDate + "|" + type + "|" + Guid.NewGuid().ToString() + "|" + CalcStartDate;
                        JsonUrl = Url + "/v2/car/monthlycar/newcard/parkid";

                        str = SendPOST(DzID, Url + "/v2/car/monthlycar/newcard/parkid", signatureKey, jsonData);
                        t.InsertSystemLog("道尔道闸月租卡开户返回:" + str);
                        dbLog.LogMessage("道尔道闸月租卡开户返回:" + str);
                    }
                    // Cleared so the lookup result cannot be mistaken for the renew or open
                    // response.
                    sp = null;
                    try
                    {
                        // str can be null when the POST fails in sendPostReturnStr, hence the
                        // fallback to an empty string. Malformed JSON is ignored and leaves sp
                        // null.
                        sp = Newtonsoft.Json.JsonConvert.DeserializeObject<MonthResult>(str ?? "");
                    }
                    catch (JsonException)
                    {
                    }
                    if (sp == null || sp.head == null)
                    {
                        sp = new MonthResult();
                        sp.head = new MotnHead();
                    }
                    // Same database updates as the other branch: mark the covered details pushed,
                    // then widen the car's expiry window.
                    if (sp.head.status == 1&&PostType>1)
                    {
                        string sql2 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";
                        string WhereSql2 = "a1.CalcStartDate>='" + CalcStartDate + "' and a1.CalcEndDate<='" + CalcEndDate + "' and ar.ID=" + CarID + " and ";
                        sql2 = string.Format(sql2, WhereSql2);
                        DataSource.Execute(sql2, null);
                        string sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                        sql3 = string.Format(sql3, CalcEndDate, CalcStartDate, CarID);
                        DataSource.Execute(sql3, null);
                    }
                    // A failed renewal or opening is logged with the endpoint, key, park ID and
                    // pipe payload that DoylePostAgain needs to resend it.
                    if (sp.head.status != 1&& PostType > 1)
                    {
                        AddDoyleLog(HouseName, CarHouseID, CalcStartDate, CalcEndDate, CarNum, sp.head.message, JsonUrl, PostType, signatureKey, DzID, JsonStr, CarID);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 车审失败重新进行推送处理
        /// </summary>
        /// <param name="dID">日志ID</param>
        /// <param name="url">推送地址</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="DoyleType">1车位下发/2月租续费/3开通月租卡</param>
        /// <param name="signatureKey">道尔签名</param>
        /// <param name="parkID">道尔车场ID</param>
        /// <param name="JsonStr">Post推送的数据</param>
        /// <param name="CarID">停车位ID</param>
        public string DoylePostAgain(string dID, string url, string startDate, string endDate, int DoyleType,string signatureKey,string parkID,string JsonStr,long CarID)
        {
            // Returns an empty string on success and a message starting with 下发失败 otherwise. On
            // success it also applies the same database updates as SendDoyle and marks the
            // DoyleLogs row posted. Type 1 replays the stored signed GET unchanged.
            if (DoyleType == 1)
            {
                string result2 = SendGet(url);//请求
                t.InsertSystemLog("通通道闸车位延期返回:" + result2);
                dbLog.LogMessage("通通道闸车位延期返回:" + result2);
                // This path has no null check, so an empty or unparsable response throws to the
                // caller instead of returning a message.
                ResponseSpaceByPlate sp2 = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseSpaceByPlate>(result2);

                if (sp2.success)
                {
                    string sql2 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";
                    // The dates come from the log row, so SqlText doubles any single quote before
                    // they go into the SQL literals.
                    string WhereSql1 = "a1.CalcStartDate>='" + SqlText(startDate) + "' and a1.CalcEndDate<='" + SqlText(endDate) + "' and ar.ID=" + CarID + " and ";
                    sql2 = string.Format(sql2, WhereSql1);
                    DataSource.Execute(sql2, null);
                    string sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                    sql3 = string.Format(sql3, SqlText(endDate), SqlText(startDate), CarID);
                    DataSource.Execute(sql3, null);
                    // IsPost is set only on success, so a failed row stays open and can be retried
                    // again.
                    string sql = "update DoyleLogs set IsPost=1 where ID=" + SqlIDList(dID);
                    DataSource.Execute(sql, null);
                    return "";
                }
                else
                {
                    // The vendor's message is passed back to the caller; nothing else is written.
                    return "下发失败:" + sp2.message;
                }
            }
            else{
                string str = "";
                if (DoyleType == 2)
                {
                    //月租续费
                    Dictionary<string, object> jsonData = new Dictionary<string, object>();
                    // The indexes assume the eight-field layout written by SendDoyle for renewals.
                    // A shorter string throws IndexOutOfRangeException. Values are resent as text,
                    // not as their original numeric types.
                    string[] jsons = JsonStr.Split('|');
                    jsonData.Add("amount", jsons[0]);
                    jsonData.Add("carNo", jsons[1]);
                    jsonData.Add("cardTypeId", jsons[2]);
                    jsonData.Add("endDate", jsons[3]);
                    jsonData.Add("payDate", jsons[4]);
                    jsonData.Add("payType", jsons[5]);
                    jsonData.Add("paymentNumber", jsons[6]);
                    jsonData.Add("startDate", jsons[7]);
                    str = SendPOST(parkID, url, signatureKey, jsonData);
                    t.InsertSystemLog("道尔道闸月租续费返回:" + str);
                    dbLog.LogMessage("道尔道闸月租续费返回:" + str);
                }
                if (DoyleType == 3)
                {
                    //开通月租卡
                    Dictionary<string, object> jsonData = new Dictionary<string, object>();
                    // Ten-field layout matching the new-card payload written in SendDoyle.
                    string[] jsons = JsonStr.Split('|');
                    jsonData.Add("amount", jsons[0]);
                    jsonData.Add("carNo", jsons[1]);
                    jsonData.Add("cardTypeId", jsons[2]);
                    jsonData.Add("contactName", jsons[3]);
                    jsonData.Add("contactPhone", jsons[4]);
                    jsonData.Add("endDate", jsons[5]);
                    jsonData.Add("payDate", jsons[6]);
                    jsonData.Add("payType", jsons[7]);
                    jsonData.Add("paymentNumber", jsons[8]);
                    jsonData.Add("startDate", jsons[9]);
                    str = SendPOST(parkID, url, signatureKey, jsonData);
                    t.InsertSystemLog("道尔道闸月租卡开户返回:" + str);
                    dbLog.LogMessage("道尔道闸月租卡开户返回:" + str);
                }
                // Any DoyleType other than 1, 2 or 3 leaves str empty, which deserializes to null.
                // A failed POST gives a null str.
                MonthResult sp = Newtonsoft.Json.JsonConvert.DeserializeObject<MonthResult>(str);
                // A status of 1 counts as success here, with the same updates as the type 1 path.
                if (sp.head.status == 1)
                {
                    string sql2 = @"
update a1 set a1.IsCarPush=1
from Wygl_Charge_ChargePayment a with(nolock)
inner join Wygl_Charge_CustomerChargeDetail a1 with(nolock) on a.ChargeDetailID=a1.ID and a1.IsPaid=2
inner join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID
inner join CRM_HouseInfo c with(nolock) on c.ID=a.HouseID
inner join Wygl_Charge_ChargeItem d with(nolock) on d.ID=a.ChargeItemID
inner join Wygl_tenement_CustomerInfo e with(nolock) on e.ID=a.CustomerID
left join Wygl_tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID
left join System_ParamValue sp with(nolock) on sp.ParamValue=a.SquareTypeID and sp.ParamTypeID=30350002
inner join Wygl_Tenement_AutoRecord ar with(nolock) on ar.ParkingSpaceID=a.HouseID and ar.IsUsing=1
where  {0} c.ResKind='9' and d.ChargeItemName='车位管理费' and a.IsCanceled=0
and isnull(ar.AutoID,'')<>''";
                    string WhereSql1 = "a1.CalcStartDate>='" + SqlText(startDate) + "' and a1.CalcEndDate<='" + SqlText(endDate) + "' and ar.ID=" + CarID + " and ";
                    sql2 = string.Format(sql2, WhereSql1);
                    DataSource.Execute(sql2, null);
                    string sql3 = @"update Wygl_Tenement_AutoRecord set ParkingExpiryEndDate=case when convert(datetime,isnull(ParkingExpiryEndDate,''))>'{0}' then ParkingExpiryEndDate else '{0}' end, 
ParkingExpiryBeginDate=case when convert(datetime,isnull(ParkingExpiryBeginDate,''))>'{1}' then '{1}' else (case when Year(convert(datetime,isnull(ParkingExpiryBeginDate,'')))=1900 then  '{1}' else ParkingExpiryBeginDate end) end
where ID={2}";
                    sql3 = string.Format(sql3, SqlText(endDate), SqlText(startDate), CarID);
                    DataSource.Execute(sql3, null);
                    string sql = "update DoyleLogs set IsPost=1 where ID=" + SqlIDList(dID);
                    DataSource.Execute(sql, null);

                    return "";
                }
                else
                {
                    return "下发失败:" + sp.head.message;
                }
            }
            
          
        }
        #region 月租车共用方法
        /// <summary>
        /// 添加道尔推送log
        /// </summary>
        /// <param name="HouseName"></param>
        /// <param name="HouseID"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <param name="CarNum"></param>
        /// <param name="ErrorMsg"></param>
        /// <param name="Url"></param>
        /// <param name="DoyleType"></param>
        /// <param name="signatureKey"></param>
        /// <param name="parkID"></param>
        /// <param name="JsonData"></param>
        public void AddDoyleLog(string HouseName, string HouseID, string CalcStartDate, 
            string CalcEndDate, string CarNum, string ErrorMsg, string Url, int DoyleType, string signatureKey,
            string parkID, string JsonData,long CarID)
        {


            // One row per failed push. Nothing here sets IsPost, so the row starts out unposted
            // for DoylePostAgain.
            string sql = @"INSERT INTO [dbo].[DoyleLogs]
           ([HouseID]
           ,[HouseName]
           ,[CalcStartDate]
           ,[CalcEndDate]
           ,[CarNum]
           ,[ErrorMsg]
           ,[Url]
           ,[DoyleType]
           ,[SignatureKey]
           ,[ParkingID]
           ,[JsonData]
           ,[CarID])
     VALUES
           ({0}
           ,'{1}'
           ,'{2}'
           ,'{3}'
           ,'{4}'
           ,'{5}'
           ,'{6}'
           ,{7}
           ,'{8}'
           ,'{9}'
           ,'{10}'
           ,{11})";

            // HouseID passes through SqlIDList, so an empty or non-numeric value throws before the
            // insert. string.Format renders a null from SqlText as nothing, so a null message is
            // stored as ''.
            sql = string.Format(sql, SqlIDList(HouseID)
            , SqlText(HouseName), SqlText(CalcStartDate), SqlText(CalcEndDate), SqlText(CarNum), SqlText(ErrorMsg), SqlText(Url), DoyleType, SqlText(signatureKey), SqlText(parkID), SqlText(JsonData), CarID);
            DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; it's becomes
        /// it''s. Null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims, parses each part as a long and rejoins, so " 12, 007" becomes
        /// "12,7". Null, empty input or a trailing comma leaves an empty part, and any unparsable
        /// part throws ArgumentException.
        /// </summary>
        private static string SqlIDList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long id;
                if (!long.TryParse(part.Trim(), out id))
                    throw new ArgumentException("ID格式不正确:" + ids);
                list.Add(id.ToString());
            }
            return string.Join(",", list.ToArray());
        }
        #region 道尔道闸月租车
        /// <summary>
        ///  道尔道闸月租车(POST)
        /// </summary>
        /// <param name="parkID">车场ID</param>
        /// <param name="url">URl</param>
        /// <param name="signatureKey">秘钥</param>
        /// <param name="JsonData">json形式数据(已转化)</param>
        /// <param name="type">0为post,1时GET</param>
        /// <returns></returns>
        public string SendPOST(string parkID, string url, string signatureKey, Dictionary<string, object> JsonData, int type = 0)
        {
            // The timestamp is Unix seconds in UTC; 621355968000000000 is the tick count of the
            // Unix epoch, and dividing by 10,000,000 converts ticks to seconds.
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            long timestamp = (dt.Ticks - 621355968000000000) / 10000000;

            // parkID is URL-encoded and uppercased, then added as the last path segment.
            url = string.Format(url + "/{0}", HttpUtility.UrlEncode(parkID).ToUpper());
            List<string> data = new List<string>();
            if (JsonData != null)
                foreach (string o in JsonData.Keys)
                {
                    // Each value is path-encoded and then the whole encoded text is uppercased, so
                    // letters in the value also become uppercase. Pairs follow the dictionary's
                    // enumeration order, which the signature depends on.
                    data.Add(string.Format("{0}={1}", o.ToString(), HttpUtility.UrlPathEncode(JsonData[o.ToString()].ToString()).ToUpper()));
                }

            url = string.Format("{0}?{1}", url, string.Join("&", data.ToArray()));
            // The signed text is the full URL with its query, then "@#", the timestamp, "@#" and
            // the key. Its MD5 becomes the signature parameter.
            string sign = string.Format("{0}@#{1}@#{2}", url, timestamp, signatureKey);//url 和signaturKey字符拼接
            string str = string.Empty;
            if (type == 1)
            {
                // For GET, the URL is decoded back before signature and t are appended, while the
                // signature itself was computed over the encoded form.
                url = string.Format("{0}&signature={1}&t={2}", HttpUtility.UrlDecode(url), MD5Encrypt(sign), timestamp);
                str = SendGet(url);
                return str;
            }
            else
            {
                t.InsertSystemLog("道尔道闸加密路径url:" + sign);
                dbLog.LogMessage("道尔道闸加密路径url:" + sign);
                // For POST, the same pairs are sent as form fields with decoded values, plus
                // signature and t.
                NameValueCollection vars = new NameValueCollection();
                foreach (string o in data)
                {
                    // Splits on '=' and keeps the first two pieces as key and value.
                    var split = o.Split('=');
                    vars.Add(split[0], HttpUtility.UrlDecode(split[1]));
                }
                vars.Add("signature", MD5Encrypt(sign));
                vars.Add("t", timestamp.ToString());
                str = string.Empty;
                t.InsertSystemLog("道尔道闸POST请求url:" + url + "/" + parkID);
                dbLog.LogMessage("道尔道闸POST请求url:" + url + "/" + parkID);
                // Builds a readable listing of the form fields for the logs only; str is then
                // replaced by the response.
                str = str + "{" + Environment.NewLine;
                foreach (string cf in vars.AllKeys)
                {
                    str = str + "  " + string.Format("'{0}':'{1}'", cf.ToString(), vars.Get(cf.ToString())) + Environment.NewLine;
                }
                str = str + "}" + Environment.NewLine;
                t.InsertSystemLog("道尔道闸POST请求:" + str);
                dbLog.LogMessage("道尔道闸POST请求:" + str);
                str = sendPostReturnStr(url + "/" + parkID, vars, "POST");
                return str;
            }
        }

        /// <summary>
        /// Posts the fields form-encoded and decodes the reply as UTF-8. Any exception returns
        /// null, so callers must handle a null result.
        /// </summary>
        private static string sendPostReturnStr(string url, NameValueCollection PostVars, string method)
        {
            string returnStr = null;
            try
            {
                WebClient wc = new WebClient();
                // ServicePointManager is process-wide, so turning off Expect: 100-continue affects
                // every later request in the process.
                ServicePointManager.Expect100Continue = false;
                string requestUrl = url;
                byte[] responseArray = wc.UploadValues(requestUrl, method, PostVars);
                returnStr = System.Text.Encoding.UTF8.GetString(responseArray);
            }
            catch (Exception)
            {

            }
            return returnStr;
        }
        #endregion

        #region 道尔道闸停车位
        /// <summary>
        /// 道尔道闸停车位(GET）
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string SendGet(string url)
        {
            // Returns the response body, or an empty string on any failure. A non-success HTTP
            // status also throws in GetResponse and lands here. The error goes only to the
            // console.
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

                string result = sr.ReadToEnd();
                sr.Close();
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return "";
            }
        }
        #endregion
        #endregion
        #region 月租卡实体信息

        /// <summary>
        /// 消息头
        /// </summary>
        public class MotnHead
        {
            /// <summary>
            /// 1表示成功
            /// </summary>
            private int __status;
            /// <summary>
            /// 1表示成功
            /// </summary>
            public int status { get { return this.__status; } set { this.__status = value; } }
            /// <summary>
            /// Error text from the month-card service, copied into logs and retry messages.
            /// </summary>
            private string __message;
            public string message { get { return this.__message; } set { this.__message = value; } }
        }
        /// <summary>
        /// 消息体
        /// </summary>
        public class MonthDate
        {
            /// <summary>
            /// 月卡卡号
            /// </summary>
            private string __cardId;
            /// <summary>
            /// 月卡卡号
            /// </summary>
            public string cardId { get { return this.__cardId; } set { this.__cardId = value; } }
            /// <summary>
            /// 月卡开始时间日期
            /// </summary>
            private string __startDate;
            /// <summary>
            /// Deserialized from responses but not read in this class.
            /// </summary>
            public string startDate { get { return this.__startDate; } set { this.__startDate = value; } }
            /// <summary>
            /// 月卡到期日期
            /// </summary>
            private string __endDate;
            public string endDate { get { return this.__endDate; } set { this.__endDate = value; } }
            /// <summary>
            /// 月卡类型
            /// </summary>
            private int __cardTypeId;
            /// <summary>
            /// Reused as cardTypeId when renewing an existing card.
            /// </summary>
            public int cardTypeId { get { return this.__cardTypeId; } set { this.__cardTypeId = value; } }
        }
        /// <summary>
        /// 月租卡返回值
        /// </summary>
        public class MonthResult
        {
            /// <summary>
            /// 消息头
            /// </summary>
            private MotnHead __head;
            /// <summary>
            /// Null when a response lacks a head; callers replace it before reading status.
            /// </summary>
            public MotnHead head { get { return this.__head; } set { this.__head = value; } }
            /// <summary>
            /// 消息体
            /// </summary>
            private MonthDate __body;
            /// <summary>
            /// Only cardId and cardTypeId are read, and only after a status of 1.
            /// </summary>
            public MonthDate body { get { return this.__body; } set { this.__body = value; } }
        }
        #endregion
        #region 月租车车位
        /// <summary>
        /// 车位延期实体类
        /// </summary>
        public class parkingspacedelay
        {
            /// <summary>
            /// Backing fields for the extension request. Json.NET serializes the public properties,
            /// so their names become the JSON keys.
            /// </summary>
            private int __companyID;
            private string __plate;
            private int __parkID;
            private int __unit;
            private decimal __paid;
            private int __parkingSpaceID;
            /// <summary>
            /// 道闸公司ID
            /// </summary>
            public int companyID
            {
                get { return this.__companyID; }
                set { this.__companyID = value; }
            }
            /// <summary>
            /// 车牌号
            /// </summary>

            public string plate
            {
                get { return this.__plate; }
                set { this.__plate = value; }
            }
            /// <summary>
            /// 道闸车场ID
            /// </summary>
            public int parkID
            {
                get { return this.__parkID; }
                set { this.__parkID = value; }
            }
            /// <summary>
            /// 延期时长
            /// </summary>
            public int unit
            {
                get { return this.__unit; }
                set { this.__unit = value; }
            }
            /// <summary>
            /// 总费用(结算费用--订单分摊费用)
            /// </summary>
            public decimal paid
            {
                get { return this.__paid; }
                set { this.__paid = value; }
            }
            /// <summary>
            /// 收费停车位ID
            /// </summary>
            public int parkingSpaceID
            {
                get { return this.__parkingSpaceID; }
                set { this.__parkingSpaceID = value; }
            }
        }
        /// <summary>
        /// 车位查询json
        /// </summary>
        public class parkingspacebyplate
        {

            /// <summary>
            /// Backing fields for the plate lookup request, serialized by property name the same
            /// way.
            /// </summary>
            private int __companyID;
            private string __plate;
            private int __parkID;
            public int companyID
            {
                get { return this.__companyID; }
                set { this.__companyID = value; }
            }
            public string plate
            {
                get { return this.__plate; }
                set { this.__plate = value; }
            }
            public int parkID
            {
                get { return this.__parkID; }
                set { this.__parkID = value; }
            }
        }
        /// <summary>
        /// 通通道闸json
        /// </summary>
        public class ResponseSpaceByPlate
        {

            /// <summary>
            /// Drives both the lookup and the extension checks. A missing value in the JSON leaves
            /// it false, which counts as failure.
            /// </summary>
            private bool __success;

            private string __message;

            /// <summary>
            /// Read only after success, and only its first list element.
            /// </summary>
            private ListParkingSpacees __data;

            public bool success
            {
                get { return this.__success; }
                set { this.__success = value; }
            }
            public string message
            {
                get { return this.__message; }
                set { this.__message = value; }
            }
            public ListParkingSpacees data
            {
                get { return this.__data; }
                set { this.__data = value; }
            }
        }
        /// <summary>
        /// 车位列表
        /// </summary>
        public class ListParkingSpacees
        {
            private List<ListParkingSpace> __list;

            /// <summary>
            /// An empty or missing list raises an exception on [0], which the lookup loop catches
            /// to skip the row.
            /// </summary>
            public List<ListParkingSpace> list
            {
                get { return this.__list; }
                set { this.__list = value; }
            }
        }

        public class ListParkingSpace
        {
            /// <summary>
            /// Zero is treated as no space found.
            /// </summary>
            private int __parkingspaceID;
            /// <summary>
            /// Unit code that chooses how the extension length is computed; codes other than 1 to 5
            /// give a length of 0.
            /// </summary>
            private int __paymentUnit;
            /// <summary>
            /// Parsed with DateTime.Parse and compared with the paid end date.
            /// </summary>
            private string __validEndTime;
            public int parkingspaceID
            {
                get { return this.__parkingspaceID; }
                set { this.__parkingspaceID = value; }
            }
            public int paymentUnit
            {
                get { return this.__paymentUnit; }
                set { this.__paymentUnit = value; }
            }
            public string validEndTime
            {
                get { return this.__validEndTime; }
                set { this.__validEndTime = value; }
            }
        }
        #endregion
    }
}
