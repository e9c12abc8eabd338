namespace BelleRia.Base
{
    /// <summary>
    ///  类名：RequestPackage.cs
    ///  功能：接口请求报文 {Request:{Head:{...},Data:{...}}} 的报文头部分
    /// </summary>
    public class RequestPackage
    {
        public Head Head { get; set; }
    }

    /// <summary>
    /// 报文头
    /// </summary>
    public class Head
    {
        /// <summary>
        /// 客户端服务码
        /// </summary>
        public string NWCode { get; set; }
    }
}
