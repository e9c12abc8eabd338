using BelleRia.Base;

namespace Obtelix.Interface
{
    /// <summary>
    /// 调用外部系统（如NC）的 SOAP WebService：把完整的 SOAP 报文 POST 到接口地址，返回应答报文。
    /// 外部系统不在此重建，地址取自系统参数。
    /// </summary>
    public partial class WebServiceSoap
    {
        /// <summary>
        /// 发送 SOAP 报文，返回应答（出错时为错误信息，已记日志）
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <param name="xml">SOAP 报文（soapenv:Envelope）</param>
        public static string XMLSoapWebService(string url, string xml)
        {
            return DoHttpPost.DoPost(xml, url, "text/xml; charset=utf-8");
        }
    }
}
