// Stand-in for Aspose.Words (paid library, not to be used): Document (open a template, save it to a file or to the response) on NPOI's XWPF; templates must be Word 2007+ (OOXML) files.
using System;
using System.IO;
using System.Web;
using NPOI.XWPF.UserModel;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Doc,
        Docx
    }

    public enum SaveType
    {
        OpenInWord,
        OpenInApplication,
        OpenInBrowser
    }

    /// <summary>A Word document loaded from a file.</summary>
    public class Document
    {
        private readonly XWPFDocument _document;

        public Document(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                _document = new XWPFDocument(fs);
            }
        }

        internal XWPFDocument Inner { get { return _document; } }

        /// <summary>Writes the document to a file.</summary>
        public void Save(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                _document.Write(fs);
            }
        }

        /// <summary>Sends the document to the browser as a download named fileName (OpenInBrowser: shown inline).</summary>
        public void Save(string fileName, SaveFormat format, SaveType saveType, HttpResponse response)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                _document.Write(ms);
                response.Clear();
                response.ContentType = "application/msword";
                string disposition = saveType == SaveType.OpenInBrowser ? "inline" : "attachment";
                response.AddHeader("Content-Disposition", disposition + "; filename=" + HttpUtility.UrlEncode(fileName));
                response.BinaryWrite(ms.ToArray());
            }
            response.End();
        }
    }
}
