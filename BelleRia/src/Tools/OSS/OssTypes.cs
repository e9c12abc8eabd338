using Aliyun.OpenServices.OpenStorageService;

namespace BelleRia.Tools.OSS
{
    /// <summary>
    /// 附件存储服务类型（参数 90100512 第1项：无=0,阿里云OSS=1,亚马逊S3=2）
    /// </summary>
    public enum ServerType
    {
        None = 0,
        阿里云OSS = 1,
        亚马逊S3 = 2
    }

    /// <summary>
    /// 预览服务的转换类型（convertType）
    /// </summary>
    public enum ServerConvertFileType
    {
        pdf = 3,
        png = 4
    }

    /// <summary>
    /// 预览配置
    /// </summary>
    public static class ConfigPermission
    {
        /// <summary>
        /// PDF 预览方式（参数 10000001 第75项）及弹窗标志
        /// </summary>
        public static class PdfType
        {
            /// <summary>PDF 阅读器方式（转换类型）</summary>
            public const string PdfReader = "1";
            /// <summary>PDF.js 方式（转换类型），弹窗预览时使用</summary>
            public const string PdfX = "2";
            /// <summary>弹窗预览标志</summary>
            public const string Popups = "1";
        }
    }

    /// <summary>
    /// 阿里云OSS客户端
    /// </summary>
    public static class OssClientProvider
    {
        public static OssClient GetOssClient(string endpoint, string accessId, string accessKey)
        {
            return new OssClient(endpoint, accessId, accessKey);
        }
    }
}
