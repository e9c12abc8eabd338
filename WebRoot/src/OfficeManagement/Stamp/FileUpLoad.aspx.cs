/*
 * Receives the spreadsheet posted by the stamp-import page and turns it into a DataTable for the
 * import page. Each posted file is saved under Upload\Stamp with a GUID added to its name. When
 * exactly one file arrived, it is loaded as Excel and the file is deleted. The table is stored in
 * Session["TargetResult"], which the StampImport AJAX methods read. The result reaches the browser
 * as script statements added to jsHolder: saveSuccess with the saved name, saveError, or loadError
 * with a sanitized message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;
using System.Collections;
using BelleRia.Ado;
using AdministrationLib.Stamp;
using ServiceLib;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.Stamp
{
    /// <summary>
    /// 上传附件页面代码
    /// </summary>
    public class FileUpLoad : BasePage
    {
        /// <summary>
        /// Receives literal script statements that report the upload result to the browser when the
        /// page renders.
        /// </summary>
        protected PlaceHolder jsHolder;

        /// <summary>
        /// Work is done only when IsPostBack is false. If zero files or more than one file were
        /// posted, nothing is loaded and no script is written.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 如果页面不是第一次加载则返回
            if (!IsPostBack)
            {
                // An exception from saving, or the empty-sheet exception from
                // ProcessDataForUserSocialSecurity, ends here and is reported through saveError.
                try
                {
                    // 上传文件并保存
                    ArrayList arrFile = SaveFiles();
                    // 处理文件，因为只有一个文件上传，所以只处理第一个文件
                    if (arrFile.Count == 1)
                    {
                        string filePath = Request.PhysicalApplicationPath;
                        // This is the GUID-suffixed name SaveFiles saved under. It is an empty
                        // string when the posted file had no base name, because SaveFiles still
                        // adds an entry for it.
                        string fileName = arrFile[0].ToString();
                        DataTable dt = ProcessDataForUserSocialSecurity(filePath, fileName);
                        // StampImport's BindData, InitData and ImportData read this same session
                        // key, so this page must run before them.
                        Session["TargetResult"] = dt;
                        jsHolder.Controls.Add(new LiteralControl("saveSuccess('" + EscapeJs(fileName) + "'); \r\n"));
                    }
                }
                catch (Exception ex)
                {
                    // Strips quotes, parentheses, commas, CR/LF and colons so the text can sit
                    // inside a single-quoted script string without ending it. For example, "Can't
                    // open: x" becomes "Cant open x".
                    string msg = ex.Message.Replace("'", "").Replace("\"", "").Replace("(", "").Replace(")", "").Replace(",","").Replace("\r","").Replace("\n","").Replace(":","");
                    jsHolder.Controls.Add(new LiteralControl("saveError('" + msg + "'); \r\n"));
                }
            }
        }
        private static string EscapeJs(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in s)
            {
                if (char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_')
                    sb.Append(c);
                else
                    sb.Append("\\u" + ((int)c).ToString("x4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 保存上传的文件
        /// </summary>
        /// <returns>保存的文件名</returns>
        private ArrayList SaveFiles()
        {
            // Entries follow the order of Request.Files, one per posted input, including inputs
            // that were not saved.
            ArrayList arr = new ArrayList();
            // The folder sits under the application's physical root and is created on first use.
            // ProcessDataForUserSocialSecurity rebuilds the same path, so the two must stay in
            // step.
            string UpFileDir = Request.PhysicalApplicationPath + "\\Upload\\Stamp";     // 文件所在目录
            if (!Directory.Exists(UpFileDir))
            {
                Directory.CreateDirectory(UpFileDir);
            }

            HttpFileCollection hfc = Request.Files;
            for (int i = 0; i < hfc.Count; i++)
            {
                // 上传文件
                HttpPostedFile objPostedFile = hfc[i];
                // Path.GetFileNameWithoutExtension also strips any directory part some browsers
                // send with the client file name.
                string fileName = Path.GetFileNameWithoutExtension(objPostedFile.FileName);
                string fileEx = Path.GetExtension(objPostedFile.FileName);
                // An input with no file name is not saved, but its empty name is still added
                // below, so it counts toward arr.Count.
                if (fileName.Length > 0)
                {
                    // The GUID goes between the base name and the extension: "stamps.xls" becomes
                    // "stamps" + GUID + ".xls". Uploads with the same name then cannot overwrite
                    // each other, and the extension is kept.
                    fileName = fileName + Guid.NewGuid().ToString() + fileEx;
                    BelleRia.Tools.FileUoload.SaveAsFile(objPostedFile, UpFileDir + "\\" + fileName);
                }
                arr.Add(fileName);
            }
            return arr;
        }

        /// <summary>
        /// 处理上传文件
        /// </summary>
        /// <param name="FilePath">文件所在路径</param>
        /// <param name="FileName">文件名</param>
        /// <returns>操作结果</returns>
        private DataTable ProcessDataForUserSocialSecurity(string FilePath, string FileName)
        {
            DataTable dt = new DataTable();
            // Must match the directory SaveFiles wrote to, or the load fails.
            string fullFilePath=FilePath + "\\Upload\\Stamp\\" + FileName;
            try
            {
                BelleRia.Tools.Excel excel = new BelleRia.Tools.Excel();

                // 加载Excel到DataTable
                dt = excel.LoadFromExcel(fullFilePath);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.Replace("'", "").Replace("\"", "").Replace("(", "").Replace(")", "").Replace(",", "").Replace("\r", "").Replace("\n", "").Replace(":", "");
                // Reports the load failure through loadError and returns null instead of throwing,
                // so Page_Load's catch does not handle Excel load errors.
                jsHolder.Controls.Add(new LiteralControl("loadError('" + msg + "') \r\n"));

                return null;
            }
            finally
            {
                // Runs on success, on the null return and before the empty-sheet exception, so the
                // uploaded file never stays on disk after this method.
                File.Delete(fullFilePath);
            }

            // 处理错误判断
            if (dt.Rows.Count == 0)
            {
                // Thrown after the file is already deleted. Page_Load turns this message into
                // saveError.
                throw new Exception("上传文件没有发送数据！");
            }

            return dt;
        }

        /// <summary>
        /// Hooks Page_Load to Load before base.OnInit runs, so the handler is in place when the
        /// Load event fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }
    }
}
