/*
 * Saves every non-empty file posted in the current request under the upload root plus the
 * SetSavePath subfolder, giving each one a generated name. For each file it records one attachment
 * row under the given FileID, holding the original name, a relative URL and the size. EncryptFlag
 * has to stay false, because Uoload refuses to run while it is set.
 */
using System;
using System.IO;
using System.Web;
using BelleRia.Ado;

namespace BelleRia.Tools
{
    /// <summary>
    /// 保存当前请求上传的文件：存到保存目录下的 SetSavePath 子目录，并按 FileID 登记到附件表（System_File）
    /// </summary>
    public partial class FileUoload
    {
        private bool _encryptFlag = false;
        /// <summary>
        /// This is the default subfolder; its leading and trailing separators are stripped before
        /// use.
        /// </summary>
        private string _setSavePath = "\\upload\\file\\";

        /// <summary>
        /// 是否加密保存（只支持不加密保存：页面均设为 false）
        /// </summary>
        public bool EncryptFlag
        {
            get { return _encryptFlag; }
            set { _encryptFlag = value; }
        }

        /// <summary>
        /// 保存的子目录（相对保存目录，如 \upload\file\public\）
        /// </summary>
        public string SetSavePath
        {
            get { return _setSavePath; }
            // A null is stored as empty, which puts files directly in the root folder.
            set { _setSavePath = value ?? string.Empty; }
        }

        /// <summary>
        /// 保存当前请求中所有上传的文件，登记在 FileID 下；返回保存的文件数
        /// </summary>
        public int Uoload(long FileID)
        {
            // The check runs before any file is written.
            if (_encryptFlag) throw new NotSupportedException("不支持加密保存附件");
            HttpContext context = HttpContext.Current;
            if (context == null) return 0;

            string root = SavePath;
            // When parameter 90100511 is empty, files go under the site root instead.
            if (string.IsNullOrEmpty(root)) root = ServerPath;
            string subPath = _setSavePath.Trim('\\', '/');
            string folder = Path.Combine(root.TrimEnd('\\', '/'), subPath.Replace('\\', Path.DirectorySeparatorChar));

            int count = 0;
            HttpFileCollection files = context.Request.Files;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile file = files[i];
                // File inputs that arrive with no name or zero length are skipped and not counted.
                if (file == null || string.IsNullOrEmpty(file.FileName) || file.ContentLength <= 0) continue;

                // GetFileName drops any client-side path, so only the bare name is recorded.
                string fileName = Path.GetFileName(file.FileName);
                // The stored name is a timestamp down to milliseconds, an underscore, 8 hex
                // characters of a new GUID and the original extension, so uploads sharing a name
                // get distinct stored names.
                string saveName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + Path.GetExtension(fileName);
                SaveAsFile(file, Path.Combine(folder, saveName));

                // The URL uses forward slashes and is relative to the save root, e.g.
                // "upload/file/public/<stored name>". An empty subfolder gives "/<stored name>".
                string url = subPath.Replace('\\', '/') + "/" + saveName;
                // The row is added only after the save, so a save that throws leaves no
                // registration for that file.
                new SystemFile().add(FileID.ToString(), fileName, url, file.ContentLength);
                count++;
            }
            return count;
        }
    }
}
