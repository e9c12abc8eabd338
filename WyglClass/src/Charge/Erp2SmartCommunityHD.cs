/*
 * Sends parking fee payments and refunds to a smart community system as JSON and turns its reply
 * into a "code|message" string. Both public methods go through Post and differ only in the method
 * value "charge.pay" or "charge.refund". Post reads the URL from appSettings, builds the body with
 * BuildJson, logs request and reply through a shared database logger, and parses the reply as
 * SmartCommunityResponse. Missing configuration, an unparseable reply or a reply without a code
 * all come back with the code -1.
 */
using System;
using BelleRia.Base;
using BelleRia.Log;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    /// <summary>
    /// ERP 抛送智慧社区（高点物业系统）：车位费缴费、退费的有效期
    /// 地址取 web.config appSettings["SmartCommunityHDUrl"]，回执 {"code":"0","msg":..}，code 0 为成功
    /// </summary>
    public class Erp2SmartCommunityHD
    {
        /// <summary>
        /// Static, so every instance writes to the same logger.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// 缴费抛送，返回 “回执编码|回执信息”
        /// </summary>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="HouseID">车位ID</param>
        /// <param name="Money">金额</param>
        /// <param name="CalcStartDate">计费开始日期</param>
        /// <param name="CalcEndDate">计费结束日期</param>
        /// <param name="CarNum">车牌</param>
        /// <param name="HouseShortName">车位简称</param>
        /// <param name="BizType">业务类型（1 车位费）</param>
        public string PostToSmartCommunity(string PrecinctID, string HouseID, decimal Money, string CalcStartDate, string CalcEndDate, string CarNum, string HouseShortName, int BizType)
        {
            // Payment and refund differ only in the method value placed in the message.
            return Post("charge.pay", PrecinctID, HouseID, Money, CalcStartDate, CalcEndDate, CarNum, HouseShortName, BizType);
        }

        /// <summary>
        /// 退费抛送，返回 “回执编码|回执信息”
        /// </summary>
        public string PostRefundToSmartCommunity(string PrecinctID, string HouseID, decimal Money, string CalcStartDate, string CalcEndDate, string CarNum, string HouseShortName, int BizType)
        {
            return Post("charge.refund", PrecinctID, HouseID, Money, CalcStartDate, CalcEndDate, CarNum, HouseShortName, BizType);
        }

        /// <summary>
        /// 报文：{"method":..,"data":{precinctID,houseID,houseShortName,carNum,money,calcStartDate,calcEndDate,bizType}}
        /// </summary>
        public static string BuildJson(string method, string PrecinctID, string HouseID, decimal Money, string CalcStartDate, string CalcEndDate, string CarNum, string HouseShortName, int BizType)
        {
            // Field names are fixed in lowercase; money is serialized as a JSON number and the
            // dates as the strings the caller passed.
            return JsonConvert.SerializeObject(new
            {
                method = method,
                data = new
                {
                    precinctID = PrecinctID,
                    houseID = HouseID,
                    houseShortName = HouseShortName,
                    carNum = CarNum,
                    money = Money,
                    calcStartDate = CalcStartDate,
                    calcEndDate = CalcEndDate,
                    bizType = BizType
                }
            });
        }

        private string Post(string method, string PrecinctID, string HouseID, decimal Money, string CalcStartDate, string CalcEndDate, string CarNum, string HouseShortName, int BizType)
        {
            string url = System.Configuration.ConfigurationManager.AppSettings["SmartCommunityHDUrl"];
            if (string.IsNullOrEmpty(url))
            {
                // No request is sent when the URL is missing.
                return "-1|未配置智慧社区地址";
            }
            string json = BuildJson(method, PrecinctID, HouseID, Money, CalcStartDate, CalcEndDate, CarNum, HouseShortName, BizType);
            dbLog.LogMessage("智慧社区[" + method + "]json:" + json);
            string result = DoHttpPost.DoPostJson(json, url);
            dbLog.LogMessage("智慧社区[" + method + "]返回:" + result);
            try
            {
                SmartCommunityResponse rsp = JsonConvert.DeserializeObject<SmartCommunityResponse>(result);
                // A reply counts only if it has a non-empty code; e.g. {"code":"0","msg":"ok"}
                // returns "0|ok".
                if (rsp != null && !string.IsNullOrEmpty(rsp.code))
                {
                    return rsp.code + "|" + rsp.msg;
                }
            }
            catch (Exception)
            {
            }
            // Reached when deserialization throws or the code is empty; the raw reply follows
            // "-1|" so callers can show it.
            return "-1|" + result;
        }
    }

    /// <summary>
    /// 智慧社区回执
    /// </summary>
    public class SmartCommunityResponse
    {
        public string code { get; set; }
        public string msg { get; set; }
    }
}
