/*
 * Posts one order's status as JSON to a service address read from configuration, and reports the
 * outcome as a ReturnCode rather than throwing. The status and kind enums are sent as their
 * integer values. Failures are logged through a shared database logger.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using BelleRia.Base;
using BelleRia.Log;
using Newtonsoft.Json;

namespace BelleRia.Tools
{
    /// <summary>
    ///  类名：ESB.cs
    ///  功能：向外部服务总线（ESB）同步单据状态。报文与缓存服务相同：[{Request:{Head:{NWCode},Data:{...}}}]，
    ///        地址取 appSettings ESBServiceUrl，未配置时不同步
    /// </summary>
    public class ESB
    {
        /// <summary>
        /// Shared by all calls and used only when a post fails.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// 单据状态
        /// </summary>
        public enum WorkStatus
        {
            待处理 = 0,
            处理中 = 1,
            已完成 = 2,
            已评价 = 3,
            作废 = 4,
            /// <summary>
            /// The English names are aliases equal to 0, 1 and 2, so either name sends the same
            /// integer.
            /// </summary>
            Submited = 待处理,
            Processing = 处理中,
            Disposaled = 已完成
        }

        /// <summary>
        /// 单据类别（参数 602060 的 ParamFlag）
        /// </summary>
        public enum KindID
        {
            其他 = 0,
            维修 = 1,
            投诉 = 2,
            送水 = 3
        }

        /// <summary>
        /// 同步单据状态
        /// </summary>
        /// <returns>返回代码，100 成功</returns>
        public static ReturnCode doAction(ESBProgress progress)
        {
            ReturnCode rc = new ReturnCode();
            string url = ConfigurationManager.AppSettings["ESBServiceUrl"];
            // With no address configured, returns code 0 without building or sending anything.
            if (string.IsNullOrEmpty(url))
            {
                rc.Code = 0;
                return rc;
            }
            // A one-element array that Newtonsoft.Json serializes as
            // [{"Request":{"Head":{"NWCode":..},"Data":{..}}}], with both enums cast to integers.
            var package = new[]
            {
                new
                {
                    Request = new
                    {
                        Head = new { NWCode = progress.NWCode },
                        Data = new { OrderID = progress.OrderID, OrderStatus = (int)progress.OrderStatus, KindID = (int)progress.KindID, Remark = progress.Remark }
                    }
                }
            };
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(package));
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json;charset=utf-8";
                req.ContentLength = data.Length;
                using (Stream stream = req.GetRequestStream())
                    stream.Write(data, 0, data.Length);
                // A 200 response gives 100, and any other status that GetResponse returns without
                // throwing gives -1; HttpWebRequest throws WebException for error statuses, so
                // those end in the catch.
                using (HttpWebResponse rsp = (HttpWebResponse)req.GetResponse())
                    rc.Code = rsp.StatusCode == HttpStatusCode.OK ? 100 : -1;
            }
            catch (Exception ex)
            {
                // Any failure while sending or reading, including error statuses, is logged with
                // the order id and reported as -2, with the exception message in Summary.
                dbLog.LogException("ESB同步单据状态失败,OrderID=" + progress.OrderID, ex);
                rc.Code = -2;
                rc.Summary = ex.Message;
            }
            return rc;
        }
    }

    /// <summary>
    /// 同步到服务总线的单据状态
    /// </summary>
    public class ESBProgress
    {
        /// <summary>
        /// 客户端服务码
        /// </summary>
        public string NWCode { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public string OrderID { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public ESB.WorkStatus OrderStatus { get; set; }

        /// <summary>
        /// 单据类别
        /// </summary>
        public ESB.KindID KindID { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Remark { get; set; }
    }
}
