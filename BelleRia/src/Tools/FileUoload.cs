/*
 * Shared helpers for file uploads: they find the site root and the configured upload directory,
 * make directory strings end in a separator, and write a posted file after creating its folder.
 * They also restore the request time-out from the httpRuntime configuration. Upload and
 * GetMaxFileID hand the attachment-ID work to SystemFile.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Configuration;
using BelleRia.Ado;

namespace BelleRia.Tools
{
    /// <summary>
    ///  类名：FileUoload.cs
    ///  功能：文件上传下载的公共处理：站点路径、上传保存路径（参数 90100511 第1项）、保存上传文件、执行超时复位
    /// </summary>
    public partial class FileUoload
    {
        /// <summary>
        /// 站点的物理根目录（不带结尾分隔符）
        /// </summary>
        public static string ServerPath
        {
            // TrimEnd removes trailing separators so callers can append their own, e.g. "D:\site\"
            // becomes "D:\site".
            get { return HttpRuntime.AppDomainAppPath.TrimEnd('\\', '/'); }
        }

        /// <summary>
        /// 上传文件的保存目录（参数 90100511 第1项）
        /// </summary>
        public static string SavePath
        {
            // The parameter is fetched and formatted on every access. An empty setting passes
            // through FormatPath unchanged, so callers can test for it and fall back.
            get { return FormatPath(new SystemParamValue().getParamValue("90100511", "1")); }
        }

        /// <summary>
        /// 上传文件在站点下的相对目录
        /// </summary>
        public static string FilePath
        {
            get { return "upload\\"; }
        }

        /// <summary>
        /// 附件所属模块
        /// </summary>
        public enum FILEMODULESOURCE
        {
            /// <summary>薪资（发薪）导入</summary>
            VAC_FEEDEFRAY
        }

        /// <summary>
        /// 上传完成：把当前用户已上传、尚未归属（FileID&lt;=0）的附件归到 FileID 下
        /// </summary>
        public BelleRia.Base.ReturnCode Upload(long FileID, FILEMODULESOURCE source)
        {
            // All work is delegated to SystemFile.SetFileID.
            return new SystemFile().SetFileID(FileID);
        }

        /// <summary>
        /// 新的文件ID
        /// </summary>
        public static long GetMaxFileID
        {
            // Each read of this property makes a new SystemFile.getFileId call.
            get { return new SystemFile().getFileId(); }
        }

        /// <summary>
        /// 目录统一以分隔符结尾，空目录原样返回
        /// </summary>
        public static string FormatPath(string path)
        {
            // A null or empty path is returned as it is.
            if (string.IsNullOrEmpty(path)) return path;
            // Trimming runs before the separator check, so "D:\files " becomes "D:\files\" and
            // "/data/" stays as it is. A string of only spaces trims to empty and comes back as a
            // single backslash.
            path = path.Trim();
            return path.EndsWith("\\") || path.EndsWith("/") ? path : path + "\\";
        }

        /// <summary>
        /// 保存上传的文件，目录不存在时创建
        /// </summary>
        public static void SaveAsFile(HttpPostedFile file, string fileName)
        {
            // A bare file name has no directory part, so no folder is created for it.
            string folder = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            file.SaveAs(fileName);
        }

        /// <summary>
        /// 初始化超时：把当前请求的执行超时恢复为配置值（httpRuntime executionTimeout）
        /// </summary>
        public static void InitMoney()
        {
            HttpContext context = HttpContext.Current;
            // Outside a request there is no timeout to adjust, so the method returns quietly.
            if (context == null) return;
            HttpRuntimeSection runtime = WebConfigurationManager.GetSection("system.web/httpRuntime") as HttpRuntimeSection;
            // If the section cannot be read as an HttpRuntimeSection, the timeout is left
            // unchanged. Otherwise executionTimeout is cut to whole seconds, e.g. 110 seconds sets
            // ScriptTimeout to 110.
            if (runtime != null)
                context.Server.ScriptTimeout = (int)runtime.ExecutionTimeout.TotalSeconds;
        }
    }
}
