using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    #region 发送收费信息实体
    /// <summary>
    /// 积分银行接口：发送收费信息实体
    /// </summary>
    public class SendMessageEntity
    {
        public Head Head { get; set; }
        /// <summary>
        /// Each item targets one Destination. Template fields and MessageContent sit side by side,
        /// so callers decide which of them to use.
        /// </summary>
        public List<Data> Data { get; set; }
    }
    #endregion

    #region 接收收费信息实体
    /// <summary>
    /// 积分银行接口：接收收费信息实体
    /// </summary>
    public class ReceiveMessageEntity
    {
        /// <summary>
        /// The reply is wrapped one level deeper than the request, under Response.
        /// </summary>
        public ReceiveMessageResponseEntity Response { get; set; }
    }
    #endregion

    #region 响应信息实体
    public class ReceiveMessageResponseEntity
    {
        public Head Head { get; set; }
        public DataReturn Data { get; set; }
    }
    #endregion

    #region Head
    /// <summary>
    /// The same header type is used both in requests and in replies.
    /// </summary>
    public class Head
    {
        /// <summary>
        /// 接口版本
        /// </summary>
        public string NWVersion { get; set; }
        /// <summary>
        /// 接口编号
        /// </summary>
        public string NWCode { get; set; }
        /// <summary>
        /// 接口唯一标识
        /// </summary>
        public string NWGUID { get; set; }
        /// <summary>
        /// 外部系统标识
        /// </summary>
        public string NWExID { get; set; }
        /// <summary>
        /// NW配置ID
        /// </summary>
        public string SubDBConfigID { get; set; }
    }
    #endregion

    #region Data
    public class Data
    {
        /// <summary>
        /// 账号
        /// </summary>
        public string Destination { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MessageContent { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerID { get; set; }
        /// <summary>
        /// 房屋编码
        /// </summary>
        public string HouseID { get; set; }
        /// <summary>
        /// 短信模板编号
        /// </summary>
        public string TemplateCode { get; set; }
        /// <summary>
        /// 短信模板参数
        /// </summary>
        public string TemplateParamJson { get; set; }
    }
    #endregion

    #region DataReturn
    /// <summary>
    /// RecordCount and TotalRecordCount are strings, so compare them only after parsing. Record may
    /// be null when nothing is returned.
    /// </summary>
    public class DataReturn
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public string NWRespCode { get; set; }
        /// <summary>
        /// 返回说明
        /// </summary>
        public string NWErrMsg { get; set; }
        /// <summary>
        /// 记录次数
        /// </summary>
        public string RecordCount { get; set; }
        /// <summary>
        /// 记录总数
        /// </summary>
        public string TotalRecordCount { get; set; }
        /// <summary>
        /// 返回记录
        /// </summary>
        public List<Record> Record { get; set; }
    }
    #endregion
}
