// Stand-in for the workflow-engine client library BPM.Client (outside product, not available): the engine's attachment download, which pages reach through the namespace PrideNex. No engine runs here: an attachment is the file named by its fileID in the folder given by the appSettings value "BPMAttachmentRoot" (default: the system temp folder's "bpmattachment").
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace PrideNex
{
    /// <summary>Up- and download of workflow-engine attachments.</summary>
    public static class BPMUpDownFile
    {
        /// <summary>Writes the attachment to the current response; an unknown fileID answers 404.</summary>
        /// <param name="fileID">the engine's attachment id</param>
        /// <param name="inline">true: shown in the browser; false: offered as a download</param>
        public static void DownloadFile(string fileID, bool inline)
        {
            HttpResponse response = HttpContext.Current.Response;
            string path = FindFile(fileID);
            if (path == null)
            {
                response.StatusCode = 404;
                response.End();
                return;
            }
            string name = Path.GetFileName(path);
            response.Clear();
            response.ContentType = MimeMapping.GetMimeMapping(name);
            response.AddHeader("Content-Disposition", (inline ? "inline" : "attachment") + "; filename=" + HttpUtility.UrlEncode(name));
            response.TransmitFile(path);
            response.End();
        }

        /// <summary>The stored file of an attachment: the file named fileID, or fileID.*, in the attachment folder.</summary>
        public static string FindFile(string fileID)
        {
            if (string.IsNullOrEmpty(fileID) || fileID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || fileID.Contains(".."))
            {
                return null;
            }
            string root = ConfigurationManager.AppSettings["BPMAttachmentRoot"];
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Path.GetTempPath(), "bpmattachment");
            }
            if (!Directory.Exists(root))
            {
                return null;
            }
            string exact = Path.Combine(root, fileID);
            if (File.Exists(exact))
            {
                return exact;
            }
            string[] found = Directory.GetFiles(root, fileID + ".*");
            return found.Length > 0 ? found[0] : null;
        }
    }
}
