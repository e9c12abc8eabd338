/*
 * A page class with a private method that saves every non-empty file posted with the current
 * request into an "upload" folder under FileUoload.ServerPath. Each file gets a name built from
 * the clock and its index, and its relative path is recorded in arrUploadFile at the same index.
 * The method returns true only when every posted file was either saved or empty.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using BelleRia.Base;

using BelleRia.Tools;

namespace BelleRia.Ado
{
    public class SystemUpload : System.Web.UI.Page
    {
        private FileInfo[] fileInfos = new FileInfo[20];
        /// <summary>
        /// Starts with four slots and grows to the posted file count. Slots for empty or failed
        /// files are not written.
        /// </summary>
        private string[] arrUploadFile = new string[4];
        public SystemUpload()
        {

        }
        private bool uploadFile()
        {
            HttpFileCollection uploadFiles = Request.Files;
            // Array.Resize keeps existing entries, so the array only ever grows.
            if (arrUploadFile.Length < uploadFiles.Count)
                Array.Resize(ref arrUploadFile, uploadFiles.Count);

            int uploadedCount = 0;

            for (int i = 0; i < uploadFiles.Count; i++)
            {
                HttpPostedFile uploadPostedFile = uploadFiles[i];
                int fileLength = uploadPostedFile.ContentLength;

                if (fileLength != 0)
                {
                    try
                    {
                        // The index i keeps names distinct within one request when several files
                        // share the same clock reading. No extension from the posted name is kept.
                        string fileNameWithoutPath = DateTime.Now.ToString("yyyyMMddhhmmss") + DateTime.Now.Millisecond.ToString() + i.ToString();

                        string serverPath = BelleRia.Tools.FileUoload.ServerPath + "\\upload";

                        if (!(Directory.Exists(serverPath)))
                            Directory.CreateDirectory(serverPath);

                        string serverSavePath = serverPath + "\\" + fileNameWithoutPath;

                        arrUploadFile[i] = "upload\\" + fileNameWithoutPath;
                        BelleRia.Tools.FileUoload.SaveAsFile(uploadPostedFile, serverSavePath);
                        uploadedCount++;
                    }
                    catch (Exception ex)
                    {
                        // A failure is only written to the console. The loop goes on with later
                        // files, but this file is not counted, so the method returns false.
                        Console.WriteLine(ex.ToString());
                    }
                }
                else
                    uploadedCount++;
            }

            if (uploadedCount == uploadFiles.Count)
                return true;
            else
                return false;

        }
    }
}
