/*
 * Manages rows of the System_File attachment table and turns them into HTML fragments, JSON or
 * image carousels for web pages. Rows that share one FileID form an attachment group, ID
 * identifies a single row, and OrderNO orders rows within a group. Uploads are first staged as
 * rows with FileID 0 (or below) that belong to the session user. GetFilePoint creates or finds the
 * staging row, SetFilePoint records progress, and SaveFile marks the row complete with FilePoint
 * -2. SetFileID or UpdateFileByUserId then moves staged rows into a real group, such as a number
 * returned by getFileId. Most builders read the application root and the user ID from
 * HttpContext.Current, so they only work during a web request.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.IO;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using BelleRia.Base;
using Newtonsoft.Json;
using System.IO.Compression;
using BelleRia.Tools;
using BelleRia.Tools.OSS;


namespace BelleRia.Ado
{
    /// <summary>
    /// SystemFile 的摘要说明
    /// 系统附件管理类
    /// </summary>
    public partial class SystemFile : BusinessBase
    {
        /// <summary>
        /// Passes the table name System_File to BusinessBase. The inherited Parameters and submit
        /// calls in add, delete, del and update work through this base state.
        /// </summary>
        public SystemFile()
            : base("System_File")
        {
        }

        /// <summary>
        /// Copies one System_File row into a FileInfo. FileName, URL, FileSize, SavePath, OSS,
        /// BucketName and Endpoint must exist as columns, or the DataRow indexer throws. OSS
        /// becomes true only when the column converts to exactly 1.
        /// </summary>
        public static FileInfo GetFileInfo(DataRow dr)
        {
            var fi = new FileInfo();
            fi.FileName = dr["FileName"].ToString();
            fi.URL = dr["URL"].ToString();
            fi.FileSize = PublicFuction.CNullToInt64(dr["FileSize"]);
            fi.SavePath = dr["SavePath"].ToString();
            fi.OSS = PublicFuction.CNullToInt(dr["OSS"]) == 1;
            fi.BucketName = dr["BucketName"].ToString();
            fi.Endpoint = dr["Endpoint"].ToString();
            // PreviewURL and ID are optional columns. A row from a table without them gets an
            // empty PreviewURL and an ID of 0 instead of an exception.
            fi.PreviewURL = dr.Table.Columns.Contains("PreviewURL") ? dr["PreviewURL"].ToString() : "";
            fi.ID = dr.Table.Columns.Contains("ID") ? PublicFuction.CNullToInt64((dr["ID"])) : 0;
            return fi;
        }
        /// <summary>
        /// 取得附件列表，附件点击下载内容
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public StringBuilder GetFileName(DataRow dr)
        {
            StringBuilder sb = new StringBuilder();
            // Builds the name span, then the size span. The HTML-encoded name is followed by the
            // marker "(上传未完成)" unless FilePoint is "-2" (set by SaveFile) or empty. The size is
            // formatted by GetFileSize, so 2048 bytes shows as "(2K)".
            sb.Append(string.Format("<span class=\"FileName\">{0}{2}</span><span class=\"FileSize\">({1})</span>", HttpUtility.HtmlEncode(dr["FileName"].ToString()), GetFileSize(PublicFuction.CNullToInt64(dr["FileSize"])), (dr["FilePoint"].ToString().Equals("-2") || dr["FilePoint"].ToString().Equals(string.Empty)) ? "" : "(上传未完成)"));
            return sb;
        }

        /// <summary>
        /// JavaScriptStringEncode escapes quotes and backslashes for a JavaScript string literal,
        /// then HtmlAttributeEncode escapes that result for a double-quoted HTML attribute. The
        /// browser decodes the attribute layer before running the script, so the two encodings must
        /// be applied in this order.
        /// </summary>
        private static string EncodeJsAttribute(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value));
        }

        /// <summary>
        /// 获取附件下载列表（易工程专用：主要是需要预览方法不一样）
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetDowloadListYGC(long FileID)
        {
            // Reads two system parameter values. The first must equal "1" to show preview links.
            // The second holds the extensions that may be previewed, and is searched as ",ext,".
            SystemParamValue pv = new SystemParamValue();
            string IsPreview = pv.getParamValue("9010050005", "4");
            string PreviewFlagStr = pv.getParamValue("9010050005", "5");
            StringBuilder sbResult = new StringBuilder();
            // FileIDs above 1000000000000000 (16 or more digits) produce an empty list without a
            // query. This bound matches the LEN(FileID) < 16 filter that getFileId uses when it
            // picks the next group number.
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            // QueryFile returns the group's rows sorted by OrderNO, or a table with no rows when
            // FileID is 0. In that case the loop below adds nothing and the result is an empty
            // string.
            DataTable dt = QueryFile(FileID);

            // An application mounted at the site root reports "/" as its path. It is replaced by
            // "" so icon paths become "/images/file/doc.gif" rather than "//images/file/doc.gif".
            // Under "/app" the path is "/app/images/file/doc.gif".
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The encrypted row ID serves as both the anchor's element id and the argument to
                // _File.Download. The raw ID is kept out of this markup.
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // A URL containing "http" anywhere, case-insensitively, is treated as absolute.
                // Such a row gets a link that passes the URL itself to _File.GetGetImgeUrl. Every
                // other row gets the usual download anchor keyed by the encrypted ID.
                if (PublicFuction.CNullToStr(dt.Rows[i]["URL"]).ToLower().IndexOf("http") > -1 || PublicFuction.CNullToStr(dt.Rows[i]["URL"]).ToLower().IndexOf("https") > -1)
                {
                    sbResult.Append("<div type='SystemFile'><a href=\"#\" class=\"File\" onclick=\"_File.GetGetImgeUrl('" + EncodeJsAttribute(dt.Rows[i]["URL"].ToString()) + "')\">");
                }
                else
                {
                    sbResult.Append("<div type='SystemFile'><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\">");
                }
                sbResult.Append("<span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a>");
                // The preview link is added only when previews are enabled and the file's
                // extension is in the configured list.
                if (IsPreview.Equals("1"))
                {
                    string[] fileNameArray = dt.Rows[i]["FileName"].ToString().Split('.');
                    // The extension is the text after the last dot, in lower case: "Plan.v2.PDF"
                    // gives "pdf". A name with no dot yields the whole name, which normally
                    // matches nothing in the list.
                    string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
                    // The extension is wrapped in commas so that "doc" cannot match inside "docx".
                    // The configured list therefore needs a leading and a trailing comma;
                    // ",doc,pdf," matches "pdf" but "doc,pdf" would not.
                    if (PreviewFlagStr.IndexOf("," + kind + ",") > -1)
                    {
                        sbResult.Append("&nbsp;<a href=\"#\" onclick=\"_File.Preview('" + eid + "')\"> 预览</a>");
                    }
                }
                sbResult.Append("</div>");
            }
            return sbResult.ToString();
        }
        /// <summary>
        /// 获取附件下载列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetDowloadList(long FileID)
        {
            // Same markup as GetDowloadListYGC except that every row, absolute URL or not, gets
            // the standard download anchor with context-menu and hover handlers.
            SystemParamValue pv = new SystemParamValue();
            string IsPreview = pv.getParamValue("9010050005", "4");
            string PreviewFlagStr = pv.getParamValue("9010050005", "5");
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            DataTable dt = QueryFile(FileID);

            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div type='SystemFile'><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");

                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a>");
                if (IsPreview.Equals("1"))
                {
                    string[] fileNameArray = dt.Rows[i]["FileName"].ToString().Split('.');
                    string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
                    if (PreviewFlagStr.IndexOf("," + kind + ",") > -1)
                    {
                        sbResult.Append("&nbsp;<a href=\"#\" onclick=\"_File.Preview('" + eid + "')\"> 预览</a>");
                    }
                }
                sbResult.Append("</div>");
            }
            return sbResult.ToString();
        }
        /// <summary>
        //// 获取附件下载列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetDowloadList(long FileID, string flag)
        {
            SystemParamValue pv = new SystemParamValue();
            string IsPreview = pv.getParamValue("9010050005", "4");
            string PreviewFlagStr = pv.getParamValue("9010050005", "5");
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            DataTable dt = QueryFile(FileID);

            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                // When flag is "0", the anchor's click only shows an alert instead of downloading.
                // Its url attribute carries the file name rather than the stored URL, so the real
                // location is not written into the page.
                if (flag == "0")
                {
                    sbResult.Append("<div type='SystemFile'><a href=\"javascript:;\" id=\"" + eid + "\" class=\"File\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["FileName"].ToString()) + "\" onclick=\"alert('发布人设置不允许下载')\" title=\"发布人设置不允许下载\" ><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");

                    sbResult.Append(GetFileName(dt.Rows[i]));
                    sbResult.Append("</a>");
                }
                else
                {
                    sbResult.Append("<div type='SystemFile'><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                    sbResult.Append(GetFileName(dt.Rows[i]));
                    sbResult.Append("</a>");
                }
                if (IsPreview.Equals("1"))
                {
                    string[] fileNameArray = dt.Rows[i]["FileName"].ToString().Split('.');
                    string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
                    if (PreviewFlagStr.IndexOf("," + kind + ",") > -1)
                    {
                        // This preview call passes a second argument of 0, unlike the
                        // single-argument previews in the other list builders.
                        sbResult.Append("&nbsp;<a href=\"#\" onclick=\"_File.Preview('" + eid + "', 0)\"> 预览</a>");
                    }
                }
                sbResult.Append("</div>");
            }
            return sbResult.ToString();
        }
        /// <summary>
        /// 获取附件下载列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetDowloadListJson(long FileID)
        {
            // Produces the same information as the HTML lists, but as a JSON array of FileInfo
            // objects. This method has no check for FileIDs of 16 or more digits, so any non-zero
            // FileID is queried.
            SystemParamValue pv = new SystemParamValue();
            //是否可预览
            string IsPreview = pv.getParamValue("9010050005", "4");
            //预览格式
            string PreviewFlagStr = pv.getParamValue("9010050005", "5");

            DataTable dt = QueryFile(FileID);

            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;

            List<FileInfo> fileList = new List<FileInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());

                var fileInfo = new FileInfo();
                // Only EnID, URL, FileType, FileName, IsNeedPreview and FileSize are filled in.
                // The other public fields of FileInfo keep their defaults (null or 0) in the
                // serialized output.
                fileInfo.EnID = eid;
                fileInfo.URL = dt.Rows[i]["url"].ToString();
                string[] fileNameArray = dt.Rows[i]["FileName"].ToString().Split('.');
                fileInfo.FileType = fileNameArray[fileNameArray.Length - 1].ToLower();
                var fileName = dt.Rows[i]["FileName"].ToString();
                // Appends "(上传未完成)" to the name itself, following the same FilePoint rule as
                // GetFileName, because the JSON has no separate status field.
                if (!(dt.Rows[i]["FilePoint"].ToString().Equals("-2") || dt.Rows[i]["FilePoint"].ToString().Equals(string.Empty)))
                {
                    fileName += "(上传未完成)";
                }
                fileInfo.FileName = fileName;
                fileInfo.IsNeedPreview = 0;
                fileInfo.FileSize = PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"]);
                // IsNeedPreview stays 0 unless previews are enabled and ",ext," occurs in the
                // configured list, in which case it becomes 1.
                if (IsPreview.Equals("1"))
                {
                    if (PreviewFlagStr.IndexOf("," + fileInfo.FileType + ",") > -1)
                    {
                        fileInfo.IsNeedPreview = 1;
                    }
                }
                fileList.Add(fileInfo);
            }
            return JsonConvert.SerializeObject(fileList);
        }
        /// <summary>
        //// 获取附件下载列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetDownloadItem(long attachmentID,string attachmentURL,string attachmentName, long attachmentSize,bool showName)
        {
            // Builds a single download entry from the arguments alone, with no database lookup.
            // The attachment ID is encrypted the same way as in the table-driven lists.
            StringBuilder sbResult = new StringBuilder();
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
                string eid = PublicFuction.Encrypt(attachmentID.ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(attachmentURL) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(attachmentName) + ");\"></span>");
            // With showName false the name span is rendered empty but still present, and the size
            // is always shown. For example, 3,145,728 bytes appears as "(3M)".
            sbResult.Append(string.Format("<span class=\"FileName\">{0}</span><span class=\"FileSize\">({1})</span>", showName?HttpUtility.HtmlEncode(attachmentName):"", GetFileSize(attachmentSize)));
            sbResult.Append("</a></div>");
            return sbResult.ToString();
        }

        /// <summary>
        /// 获取附件编辑(删除)列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetEditList(long FileID)
        {
            // Like the download list, but each entry also gets a delete link. It has no
            // FilePoint-free name and no preview. The icon span is made static and padded with
            // spaces, so it takes up room inside the anchor.
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            DataTable dt = QueryFile(FileID);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");position:static;\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>");
                sbResult.Append(GetFileName(dt.Rows[i]));
                // The delete link uses the unencrypted row ID, both as its element id with an "F"
                // prefix and as the argument to _File.Del. Client code can therefore find it by
                // "F" + ID.
                sbResult.Append("</a> <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a></div>");
            }
            return sbResult.ToString();
        }

        /// <summary>
        /// 获取附件编辑(删除)列表
        /// </summary>
        /// <param name="FileID">FileIDs</param>
        /// <returns></returns>
        public string GetEditList2(string FileIDs)
        {
            StringBuilder sbResult = new StringBuilder();
            // Accepts several group numbers at once. FileIDs is a comma-separated string handed to
            // dbo.f_splitstr, and rows with FileID 0 are left out. No OrderNO sort is applied, so
            // rows arrive in the order the database returns them.
            string querysql = " select * from System_File With(NOLOCK) where FileID in (SELECT * FROM dbo.f_splitstr(@FileIDs,',')) and FileID!=0 ";
            ParameterList pms = new ParameterList();
            // A null FileIDs is sent as an empty string and the parameter is limited to 8000
            // characters. No 16-digit check is applied here.
            pms.addParameter("@FileIDs", SqlDbType.VarChar, 8000, FileIDs ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(querysql, pms, dt);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");position:static;\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</span>");
                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a> <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a></div>");
            }
            return sbResult.ToString();
        }
        /// <summary>
        /// 获取附件编辑(删除)列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string GetNewEditList(long FileID,int OrderNo)
        {
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            // Restricts the group to rows with the given OrderNO, so the list normally shows one
            // slot of the group.
            DataTable dt = QueryNewFile(FileID,OrderNo);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a> <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a></div>");
            }
            return sbResult.ToString();
        }

        /// <summary>
        /// 获取附件编辑(删除)列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="FCKEditor"></param>
        /// <returns></returns>
        public string GetEditList(long FileID, string FCKEditor)
        {
            // Adds, after each delete link, an "insert into content" link for the editor named by
            // FCKEditor. GetInsertContent builds that link and returns nothing for types it does
            // not handle.
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            DataTable dt = QueryFile(FileID);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a> <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a>" + GetInsertContent(dr, FileID, FCKEditor) + "</div>");
            }
            return sbResult.ToString();
        }

        /// <summary>
        /// 获取插入内容
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="FileID"></param>
        /// <param name="FCKEditor"></param>
        /// <returns></returns>
        public string GetInsertContent(DataRow dr, long FileID, string FCKEditor)
        {
            StringBuilder sbResult = new StringBuilder();
            // The checks run in the order pictures, flv videos, then office documents and PDFs.
            // The extension sets do not overlap, so at most one link is produced per row.
            if (IsPic(dr["FileName"].ToString()))
            {
                // The editor ID and the file name are JavaScript- and attribute-encoded, while
                // FileID is written as a bare number into the object literal passed to
                // _File.InsertPic.
                sbResult.Append("<a href=\"#\" id=F" + dr["ID"].ToString() + " onclick=\"_File.InsertPic({FCKID:'" + EncodeJsAttribute(FCKEditor) + "',FileID:" + FileID + "},'" + EncodeJsAttribute(dr["FileName"].ToString()) + "')\">添加到内容</a>");
            }
            else if (IsFlv(dr["FileName"].ToString()))
            {
                sbResult.Append("<a href=\"#\" id=F" + dr["ID"].ToString() + " onclick=\"_File.InsertFlv({FCKID:'" + EncodeJsAttribute(FCKEditor) + "',FileID:" + FileID + "},'" + EncodeJsAttribute(dr["FileName"].ToString()) + "')\">添加到内容</a>");
            }
            else if (IsWord(dr["FileName"].ToString()))
            {
                var siteId = (new SystemCompany()).CompanyID;
                // Office and PDF files get an InsertDown link only when the current
                // SystemCompany's CompanyID is 81. For any other company such rows get an empty
                // string.
                if (siteId == 81)
                    sbResult.Append("<a href=\"#\" id=F" + dr["ID"].ToString() + " onclick=\"_File.InsertDown({FCKID:'" + EncodeJsAttribute(FCKEditor) + "',FileID:" + FileID + "},'" + EncodeJsAttribute(dr["FileName"].ToString()) + "')\">添加到内容</a>");
            }
            return sbResult.ToString();
        }
        /// <summary>
        /// 通过条件获取附件列表
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public string GetUploadList(string Condition)
        {
            StringBuilder sbResult = new StringBuilder();
            // Condition is appended directly after "Where 1=1", so it must start with a connector
            // such as " And FileID=5". CopyFile passes a condition in that form.
            DataTable dt = Query(Condition);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\" onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");

                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a> <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a></div>");
            }
            return sbResult.ToString();            
        }

        /// <summary>
        /// 获取编辑或者下载列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string GetEditList(long FileID, long UserID)
        {
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            // Limits the rows to those created by UserID. The click handler is _File.iWebDownload,
            // which receives the encrypted ID and the encoded file name, instead of
            // _File.Download.
            DataTable dt = QueryFile(FileID, UserID);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\" onclick=\"_File.iWebDownload('" + eid + "','" + EncodeJsAttribute(dt.Rows[i]["FileName"].ToString()) + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");

                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a> <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a></div>");
            }
            return sbResult.ToString();
        }

        /// <summary>
        /// 根据条件获取对应附件列表
        /// </summary>
        /// <param name="FileID">附件ID</param>
        /// <param name="UserID">发件人ID</param>
        /// <returns></returns>
        public string GetEditOrDownLoadListByUserID(long FileID,long UserID)
        {
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            // Lists every row of the group for download. The delete link is added only for rows
            // whose CreateUserID, compared as text, equals UserID.
            DataTable dt = QueryFile(FileID);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\" onclick=\"_File.Download('" + eid + "','" + EncodeJsAttribute(dt.Rows[i]["FileName"].ToString()) + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");
                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a>");
                if(dt.Rows[i]["CreateUserID"].ToString().Equals(UserID.ToString()))
                    sbResult.Append(" <a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a>");
                sbResult.Append("</div>");
            }
            return sbResult.ToString();
        }

        
        /// <summary>
        /// 获取编辑附件或附件删除列表
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="DeleteFlag"></param>
        /// <returns></returns>
        public string GetEditList(long FileID, bool DeleteFlag)
        {
            StringBuilder sbResult = new StringBuilder();
            if (FileID > 1000000000000000)
                return sbResult.ToString();
            DataTable dt = QueryFile(FileID);
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eid = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                sbResult.Append("<div><a href=\"#\" class=\"File\" oncontextmenu=\"return _File.Mousedown(event);\" onmouseover=\"_File.onmouseover(event)\" id=\"" + eid + "\" url=\"" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString()) + "\"  onclick=\"_File.Download('" + eid + "')\"><span class=\"ico\" style=\"background-image:url(" + Root + "/images/file/" + GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\"></span>");

                sbResult.Append(GetFileName(dt.Rows[i]));
                sbResult.Append("</a>");
                // DeleteFlag alone decides whether a delete link is shown, and the link follows
                // the download anchor with no separating space.
                if (DeleteFlag)
                    sbResult.Append("<a href=\"#\" id=F" + dt.Rows[i]["ID"].ToString() + " onclick=\"_File.Del('" + dt.Rows[i]["ID"].ToString() + "',event)\">删除</a>");
                sbResult.Append("</div>");
            }
            return sbResult.ToString();            
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        public string GetFileSize(long FileSize)
        {
            string fileSize = string.Empty;
            // Sizes above 1 GiB and above 1 MiB are shown with two decimals. Sizes above 1 KiB use
            // integer division, so 1536 bytes shows as "1K", not "1.5K". For example, 1,572,864
            // bytes is greater than 1,048,576 and becomes "1.5M".
            if (FileSize > 1024 * 1024 * 1024)
            {
                fileSize = Math.Round(FileSize * 1.0 / (1024 * 1024 * 1024), 2).ToString() + "G";
            }
            else if (FileSize > 1024 * 1024)
            {
                fileSize = Math.Round(FileSize * 1.0 / (1024 * 1024), 2).ToString() + "M";
            }
            else if (FileSize > 1024)
            {
                fileSize = (FileSize / 1024).ToString() + "K";
            }
            else
            {
                // A size of exactly 1024 bytes or less is printed as a bare number with no unit:
                // 1024 shows as "1024".
                fileSize = FileSize.ToString();
            }
            return fileSize;
        }
        /// <summary>
        /// 是否是视频文件
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool IsFlv(string FileName)
        {
            // Only a final extension of "flv" counts, in any letter case. "clip.FLV" is true,
            // while "clip.flv.txt" is false because only the part after the last dot is checked.
            string[] fileNameArray = FileName.Split('.');
            string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
            switch (kind)
            {
                case "flv":
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 是否是图片文件
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool IsPic(string FileName)
        {
            string[] fileNameArray = FileName.Split('.');
            string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
            // "pic" is accepted alongside the common image extensions. The same six extensions are
            // used in the SQL filter of the image-list methods.
            switch (kind)
            {
                case "pic":
                case "jpg":
                case "jpeg":
                case "gif":
                case "png":
                case "bmp":
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 返回是否是word类型的文件
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool IsWord(string FileName)
        {
            string[] fileNameArray = FileName.Split('.');
            // Treats Word, Excel, PowerPoint and PDF extensions, old and new formats, as one
            // document class. Only GetInsertContent uses this check.
            string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
            switch (kind)
            {
                case "docx":
                case "doc":
                case "xlsx":
                case "xls":
                case "pptx":
                case "ppt":
                case "pdf":
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 返回单个文件的图片类型
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public string GetFileType(string FileName)
        {
            string[] fileNameArray = FileName.Split('.');
            // Maps the extension to an icon file name under /images/file. For example
            // "report.final.DOCX" gives "docx", which maps to "doc.gif". Unlisted extensions,
            // names without a dot and empty names fall to "unknow.gif". jpeg has no case of its
            // own and gets the unknown icon.
            string kind = fileNameArray[fileNameArray.Length - 1].ToLower();
            switch (kind)
            {
                case "docx":
                case "doc":
                    return "doc.gif";
                case "xlsx":
                case "xls":
                    return "xls.gif";
                case "pptx":
                case "ppt":
                    return "ppt.gif";
                case "zip":
                    return "zip.gif";
                case "log":
                case "txt":
                    return "txt.gif";
                case "swf":
                    return "swf.gif";
                case "rm":
                    return "rm.gif";
                case "rar":
                    return "rar.gif";
                case "pic":
                    return "pic.gif";
                case "pdf":
                    return "pdf.gif";
                case "mp":
                    return "mp.gif";
                case "mp3":
                    return "mp3.gif";
                case "mid":
                    return "mid.gif";
                case "mdb":
                    return "mdb.gif";
                case "jpg":
                    return "jpg.gif";
                case "htm":
                    return "htm.gif";
                case "hlp":
                    return "hlp.gif";
                case "gif":
                    return "gif.gif";
                case "png":
                    return "png.gif";
                case "exe":
                    return "exe.gif";
                case "code":
                    return "code.gif";
                case "bmp":
                    return "bmp.gif";
                case "avi":
                    return "avi.gif";
                case "audio":
                    return "audio.gif";
                default:
                    return "unknow.gif";
            }
        }
        /// <summary>
        /// 根据文件ID查出文件名称
        /// </summary>
        /// <param name="FileID">文件ID</param>
        /// <returns></returns>
        public string getFileName(long FileID)
        {
            // Despite its name, this returns the URL column of the row whose ID equals FileID. It
            // returns an empty string unless exactly one row matches.
            string sql = "select URL from System_File where ID=" + FileID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["URL"].ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 复制附件
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="ToFileID"></param>
        /// <returns></returns>
        public string CopyFile(long FileID, long ToFileID)
        {
            // In one batch, removes the current user's rows already in the target group, then
            // copies every row of the source group into it. The copies belong to the current user,
            // are dated now and have Hits reset to 0. FilePoint and the OSS location columns are
            // kept.
            string strSql = "IF Exists(Select 1 From System_File Where FileID=@ToFileID And CreateUserID=@UserID) \nDelete From System_File Where FileID=@ToFileID And CreateUserID=@UserID \nInsert Into System_File(FileID,[FileName],URL,[DateTime],CreateUserID,FileSize,Hits,SavePath,FilePoint,OSS,Endpoint,BucketName)\nSelect @ToFileID,[FileName],URL,GetDate(),@UserID,FileSize,0,SavePath,FilePoint,OSS,Endpoint,BucketName \nFrom System_File With(NOLOCK) Where FileID=@FileID ";
            ParameterList pms = new ParameterList();
            pms.addParameter("@ToFileID", SqlDbType.BigInt, 0, ToFileID);
            pms.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            // The session must hold UserID. Calling .ToString() on a missing session value throws
            // before any SQL runs.
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataSource.Execute(strSql, pms);

            // Returns the delete-enabled HTML list of the rows just copied, selected by target
            // group and current user.
            return GetUploadList(" And FileID=" + ToFileID + " And CreateUserID=" + PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]) + " ");
        }

        /// <summary>
        /// 复制不删除
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="ToFileID"></param>
        /// <returns></returns>
        public void CopyFileWithOutDelete(long FileID, long ToFileID)
        {
            // Same copy as CopyFile without first clearing the target. Calling it twice doubles
            // the rows in the target group.
            string strSql = "Insert Into System_File(FileID,[FileName],URL,[DateTime],CreateUserID,FileSize,Hits,SavePath,FilePoint,OSS,Endpoint,BucketName)\nSelect @ToFileID,[FileName],URL,GetDate(),@UserID,FileSize,0,SavePath,FilePoint,OSS,Endpoint,BucketName \nFrom System_File With(NOLOCK) Where FileID=@FileID ";
            ParameterList pms = new ParameterList();
            pms.addParameter("@ToFileID", SqlDbType.BigInt, 0, ToFileID);
            pms.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataSource.Execute(strSql, pms);
        }

        /// <summary>
        /// 查询附件
        /// </summary>
        /// <param name="FileID">附件ID</param>
        /// <returns></returns>
        public DataTable QueryFile(long FileID)
        {
            // FileID 0 marks staging rows, so it returns an empty table with no columns instead of
            // every user's unassigned uploads. Callers only loop over its rows.
            if (FileID == 0)
            {
                return new DataTable();
            }
            else
            {
                string sql = "select * from System_File With(NOLOCK) where FileID=@FileID";
                DataTable dt = new DataTable();
                var ps = new ParameterList();
                ps.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
                DataSource.Query(sql, ps, dt);

                DataTable sortedDT = dt.Copy();
                DataView theDataView = dt.DefaultView;
                // The query has no ORDER BY, so rows are sorted in memory by OrderNO through the
                // DataView. ToTable materializes that order into a new table, which is the one
                // returned.
                theDataView.Sort = "OrderNO";
                sortedDT = theDataView.ToTable();

                dt.Dispose();
                theDataView.Dispose();
                return sortedDT;
            }
        }
        /// <summary>
        /// 查询附件
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="OrderNO"></param>
        /// <returns></returns>
        public DataTable QueryNewFile(long FileID, int OrderNO)
        {
            if (FileID == 0)
            {
                return new DataTable();
            }
            else
            {
                // Same as QueryFile(FileID) but keeps only the rows with the given OrderNO. The
                // in-memory sort then changes nothing.
                string sql = "select * from System_File With(NOLOCK) where FileID=@FileID and OrderNO=@OrderNO";
                DataTable dt = new DataTable();
                var ps = new ParameterList();
                ps.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
                ps.addParameter("@OrderNO", SqlDbType.Int, 0, OrderNO);
                DataSource.Query(sql, ps, dt);

                DataTable sortedDT = dt.Copy();
                DataView theDataView = dt.DefaultView;
                theDataView.Sort = "OrderNO";
                sortedDT = theDataView.ToTable();

                dt.Dispose();
                theDataView.Dispose();
                return sortedDT;
            }
        }
        /// <summary>
        /// 查询附件
        /// </summary>
        /// <param name="FileID">文件ID</param>
        /// <param name="UserID">文件创建人</param>
        /// <returns></returns>
        public DataTable QueryFile(long FileID, long UserID)
        {
            // Unlike QueryFile(FileID), FileID 0 is not special-cased here. The query runs and
            // returns the given user's rows in that group, including staged ones.
            string sql = "select * from System_File With(NOLOCK) where FileID=" + FileID + " And CreateUserID=" + UserID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            DataTable sortedDT = dt.Copy();
            DataView theDataView = dt.DefaultView;
            theDataView.Sort = "OrderNO";
            sortedDT = theDataView.ToTable();

            dt.Dispose();
            theDataView.Dispose();
            return sortedDT;
        }
        /// <summary>
        /// 按条件查询附件信息
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            string sql = "select * from System_File With(NOLOCK) Where 1=1 ";
            // A null Condition is skipped and returns every row in the table. A non-null one must
            // begin with " And" or " Or" to follow "Where 1=1".
            if (null != Condition)
                sql += Condition;
            sql += " Order By OrderNO ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            DataTable sortedDT = dt.Copy();
            DataView theDataView = dt.DefaultView;
            theDataView.Sort = "OrderNO";
            sortedDT = theDataView.ToTable();

            dt.Dispose();
            theDataView.Dispose();
            return sortedDT;
        }
        /// <summary>
        /// 按条件查询附件信息
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        public DataTable QueryDesc(string Condition)
        {
            string sql = "Select * from System_File With(NOLOCK) Where 1=1 ";
            if (null != Condition)
                sql += Condition;
            // Sorted newest first by ID in SQL, with no in-memory re-sort.
            sql += " Order By ID Desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 按条件查询附件信息（指定数据库，strDbIds 为空时查当前库）
        /// </summary>
        public DataTable QueryDesc(string Condition, string strDbIds)
        {
            // A null or empty strDbIds falls back to the current database. Otherwise the same
            // query is run through DataSource.Query with strDbIds as an extra argument.
            if (string.IsNullOrEmpty(strDbIds))
                return QueryDesc(Condition);
            string sql = "Select * from System_File With(NOLOCK) Where 1=1 ";
            if (null != Condition)
                sql += Condition;
            sql += " Order By ID Desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt, strDbIds);
            return dt;
        }
        /// <summary>
        /// 按条件查询附件信息
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <param name="OrderStr">排序</param>
        /// <returns></returns>
        public DataTable Query(string Condition, string OrderStr)
        {
            string sql = "select * from System_File With(NOLOCK) Where 1=1 ";
            if (null != Condition)
                sql += Condition;
            // OrderStr is appended as given, so it must include its own " Order By ..." clause.
            // When it is null or empty no ordering is applied.
            if (!string.IsNullOrEmpty(OrderStr))
                sql += OrderStr;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable getFile(long ID)
        {
            // Returns the single row with this record ID, or an empty table when none matches.
            string sql = "select * from System_File With(NOLOCK) where ID=" + ID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 更改附件的文件ID
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="Condtion"></param>
        /// <returns></returns>
        public ReturnCode SetFileID(long FileID, string Condtion)
        {
            // Moves the current user's rows into the group FileID. Condtion is appended after the
            // CreateUserID test and must start with " And"; an empty Condtion updates every row of
            // that user.
            string sql = "Update System_File With(ROWLOCK) Set FileID=" + FileID + " Where CreateUserID=" + SystemUsers.UserID + Condtion;
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 更改附件的FileID
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public ReturnCode SetFileID(long FileID)
        {
            // Adopts all of the current user's staged uploads (FileID 0 or negative) into the
            // given group.
            return SetFileID(FileID, " And FileID<=0");
        }


        /// <summary>
        /// Caches the configured request limit for the process. A value of 0 means it has not been
        /// read yet; after the first read the cached value is returned on every later call.
        /// </summary>
        private static long _MaxRequestLength = 0;
        /// <summary>
        /// 获取最大附件大小
        /// </summary>
        /// <returns></returns>
        public static long GetMaxRequestLength
        {
            get
            {
                if (_MaxRequestLength > 0)
                    return _MaxRequestLength;
                XmlDocument doc = new XmlDocument();
                // Reads web.config from the application's physical folder as plain XML rather than
                // through the configuration API.
                doc.Load(Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "web.config"));
                XmlNode n = doc.SelectSingleNode("configuration/system.web/httpRuntime/@maxRequestLength");
                // The httpRuntime maxRequestLength attribute is in kilobytes. When it is absent
                // the default used is 1024.
                _MaxRequestLength = (n != null && n.Value != null) ? PublicFuction.CStrToInt64(n.Value) : 1024;
                return Math.Min(_MaxRequestLength, 2147483647);
            }
        }
        /// <summary>
        /// 验证附件大小
        /// </summary>
        /// <param name="hf"></param>
        /// <returns></returns>
        public bool CheckFileSize(HttpFileCollection hf)
        {
            // Converts the kilobyte limit to bytes, so 4096 KB gives 4,194,304 bytes. Returns true
            // as soon as any posted file is too large. A file with a negative length and a
            // non-empty name also returns true, because && binds tighter than ||.
            int fileSize = PublicFuction.CNullToInt(GetMaxRequestLength * 1024);
            for (int i = 0; i < hf.Count; i++)
            {
                if (fileSize < hf[i].ContentLength || hf[i].ContentLength < 0 && hf[i].FileName.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取附件开始下载序列号，获取fileId
        /// 顺序增加Id
        /// </summary>
        /// <returns></returns>
        public long getFileId()
        {
            // Hands out the next group number in one transaction. It takes the largest FileID
            // under 16 digits, with an exclusive lock, and compares it with the counter in
            // System_ParamValue type 20. If the counter is larger and under 16 digits, the counter
            // is incremented and returned: max 500, counter 700 gives 701. If the counter has 16
            // or more digits, max+1 is returned and stored. Otherwise the counter is set to max+1
            // and returned: max 500, counter 480 gives 501.
            string strSql = @" Begin TRANSACTION 
 DECLARE @fileId  bigint 
 Select @fileId=IsNull(Max(Convert(bigint,FileID)),0) From System_File with (xlock) WHERE LEN(FileID) < 16 
 IF Exists (Select * From System_ParamValue With(NOLOCK) WHERE ParamTypeID = 20 And CONVERT(bigint,ParamValue)>@fileId ) 
 Begin 
 IF Exists (Select 1 From System_ParamValue With(NOLOCK) WHERE ParamTypeID = 20 And LEN(ParamValue)>=16 ) 
 BEGIN 
 SELECT @fileId =@fileId+1  
 UPDATE System_ParamValue WITH(ROWLOCK) SET ParamValue = @fileId WHERE ParamTypeID = 20  
 END 
 ELSE 
 BEGIN 
 UPDATE System_ParamValue WITH(ROWLOCK) SET ParamValue = CONVERT(VARCHAR(30),(CONVERT(bigint,ParamValue)+1)) , @fileId = CONVERT(bigint,ParamValue)+1 WHERE ParamTypeID = 20  
 END 
 End 
 Else 
 Begin 
     UPDATE System_ParamValue WITH(ROWLOCK) SET ParamValue = @fileId+1, @fileId =@fileId+1 WHERE ParamTypeID = 20 
 End 
 SELECT ISNULL(@fileId,0) As fileId 
 Commit TRANSACTION ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // Returns 0 when the batch yields no row. Callers must treat 0 as "no group number",
            // because FileID 0 is the staging value.
            if (null != dt && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0]["fileId"]);

            }
            else
                return 0;
        }
        /// <summary>
        /// 设置文件为未上传成功
        /// </summary>
        /// <param name="FilePoint"></param>
        /// <param name="FileName"></param>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        public ReturnCode SetFilePoint(int FilePoint, string FileName, string FileSize)
        {
            // Records upload progress on the current user's staging row (FileID 0), matched by
            // file name and size. Size is compared as text, so "1024" and "1024.0" are different
            // rows.
            string strSql = "Update System_File WITH(ROWLOCK) Set FilePoint=" + FilePoint + " Where FileID=0 " +
            " And CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " And [FileName]=@FileName And FileSize=@FileSize";
            ParameterList pms = new ParameterList();
            pms.addParameter("@FileName", SqlDbType.VarChar, 2000, FileName ?? "");
            pms.addParameter("@FileSize", SqlDbType.VarChar, 50, FileSize ?? "");
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 获取文件未成功上传的开始下载位置
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="FileSize">文件大小</param>
        /// <returns></returns>
        public int GetFilePoint(string FileName, string FileSize)
        {
            // The oldest matching staging row is read first, by ID ascending, so a duplicate
            // staging row does not change the reported position.
            string strSql = "Select FilePoint From System_File WITH(NOLOCK) Where FileID=0 " +
            "And CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " And [FileName]=@FileName And FileSize=@FileSize Order By ID";
            ParameterList pms = new ParameterList();
            pms.addParameter("@FileName", SqlDbType.VarChar, 2000, FileName ?? "");
            pms.addParameter("@FileSize", SqlDbType.VarChar, 50, FileSize ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pms, dt);
            // When no staging row exists, one is created with FileID 0, the upload folder and URL
            // from FileUoload, and no FilePoint, and -1 is returned. The caller then uploads from
            // the start.
            if (dt.Rows.Count == 0)
            {
                Hashtable ht = new Hashtable();
                ht.Add("FileID", "0");
                ht.Add("FileName", FileName);
                // The staging URL is FileUoload.FilePath plus the original file name. SaveFile
                // later replaces it with the name actually saved on disk.
                ht.Add("URL", FileUoload.FilePath + FileName);
                ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                ht.Add("FileSize", FileSize);
                ht.Add("SavePath", FileUoload.SavePath);
                new SystemFile().Add(ht);
                return -1;
            }
            else if (dt.Rows.Count > 0 && !dt.Rows[0][0].ToString().Equals(string.Empty))
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return -1;
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="SaveFileName"></param>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        public ReturnCode SaveFile(string FileName, string SaveFileName, string FileSize)
        {
            // Marks the staging row finished by setting the stored URL, SavePath and FilePoint -2.
            // The same batch selects the row back, so its ID is known.
            string strSql = "Update System_File WITH(ROWLOCK) " +
            "\nSet URL=@URL,FilePoint=-2,SavePath=@SavePath \n" +
            " Where FileID=0 And CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " And [FileName]=@FileName And FileSize=@FileSize \n";
            strSql += "Select * From System_File WITH(NOLOCK) Where FileID=0 And CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " And [FileName]=@FileName And FileSize=@FileSize \n";
            ParameterList pms = new ParameterList();
            pms.addParameter("@URL", SqlDbType.VarChar, 2000, FileUoload.FilePath + SaveFileName);
            pms.addParameter("@SavePath", SqlDbType.VarChar, 2000, FileUoload.SavePath ?? "");
            pms.addParameter("@FileName", SqlDbType.VarChar, 2000, FileName ?? "");
            pms.addParameter("@FileSize", SqlDbType.VarChar, 50, FileSize ?? "");
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(strSql, pms, dt);
            // Requires that the staging row exists, since the first selected row's ID is read
            // directly. Each saved ID is appended to the comma-separated Session["UploadFileID"],
            // giving for example "12,15".
            HttpContext.Current.Session["UploadFileID"] = HttpContext.Current.Session["UploadFileID"] != null ? HttpContext.Current.Session["UploadFileID"].ToString() + "," + dt.Rows[0]["ID"].ToString() : dt.Rows[0]["ID"].ToString();
            return ret;
        }
        /// <summary>
        /// 返回指定文件名的 HTTP MIME 类型
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetResponseContentType(string fileName)
        {
            string contentType = "application/octet-stream";
            // Uses the text after the last dot, case-sensitively: "a.JPG" falls to
            // application/octet-stream. A name without a dot is compared as a whole, because
            // LastIndexOf returns -1 and the substring starts at 0.
            switch (fileName.Substring(fileName.LastIndexOf(".") + 1))
            {
                case "txt":
                    contentType = "text/plain";
                    break;
                case "xml":
                    contentType = "text/xml";
                    break;
                case "png":
                    contentType = "image/png";
                    break;
                case "jpeg":
                case "jpg":
                case "jpe":
                    contentType = "image/jpeg";
                    break;
                case "gif":
                    contentType = "image/gif";
                    break;
                case "bmp":
                    contentType = "image/bmp";
                    break;
                case "mp3":
                    contentType = "audio/mpeg";
                    break;
                case "mp4":
                    contentType = "video/mpeg4";
                    break;
                case "rar":
                    contentType = "application/zip";
                    break;
                case "zip":
                    contentType = "application/zip";
                    break;
                case "xls":
                    contentType = "application/vnd.ms-excel";
                    break;
                case "xlsx":
                    contentType = "application/vnd.ms-excel";
                    break;
                case "ppt":
                    contentType = "application/vnd.ms-powerpoint";
                    break;
                case "pptx":
                    contentType = "application/vnd.ms-powerpoint";
                    break;
                case "pdf":
                    contentType = "application/pdf";
                    break;
                case "doc":
                case "docx":
                    contentType = "application/msword";
                    break;
                case "apk":
                    contentType = " application/vnd.android.package-archive";
                    break;
            }
            return contentType;
        }
        /// <summary>
        /// 获取下载文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetDownloadFileName(string fileName)
        {
            string downloadName = "";
            string userAgent = HttpContext.Current.Request.UserAgent.ToLower();
            // Safari is detected by the browser name, while Android, iPhone and iPad are detected
            // by the user-agent string. These clients get a shortened plain name instead of
            // PublicFunction.ToHexString output.
            if (HttpContext.Current.Request.Browser.Browser.ToLower().IndexOf("safari") > -1 || userAgent.IndexOf("android")>-1 || userAgent.IndexOf("iphone") > -1 || userAgent.IndexOf("ipad") > -1)
            {
                //20190921 因为苹果会过滤一些字符，所以先截取文件名后20个字符
                if (fileName.Length > 20) {
                    // Keeps the last 20 characters so that the extension is always kept: a
                    // 25-character "quarterly_report_2_v3.pdf" becomes
                    // "rly_report_2_v3.pdf"-length text ending in ".pdf".
                    fileName = fileName.Substring(fileName.Length - 20);
                }
                //去掉空格
                downloadName = fileName.Replace(" ", "");
            } else {
                downloadName = PublicFunction.ToHexString(fileName);
            }
            string downloadFileName = fileName;
            // Any browser name containing "ie" takes this branch. Every dot before the final
            // extension becomes "%2e", so "a.b.txt" becomes "a%2eb.txt". A name without a dot has
            // an empty suffix and all of its text is treated as the prefix.
            if (HttpContext.Current.Request.Browser.Browser.ToLower().Contains("ie"))
            {
                int dotIndex = downloadName.LastIndexOf('.');
                string suffix = dotIndex >= 0 ? downloadName.Substring(dotIndex) : "";
                string preffix = downloadName.Remove(downloadName.Length - suffix.Length);
                preffix = preffix.Replace(".", "%2e");
                downloadFileName = preffix + suffix;
            }
            else
            {
                // All other browsers receive downloadName unchanged: the hex string, or the
                // shortened name on the mobile and Safari path.
                downloadFileName = downloadName;
            }
            return downloadFileName;
        }

        /// <summary>
        /// 通过文件ID获取附件地址
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public ArrayList GetFileURL(long FileID)
        {
            ArrayList list = new ArrayList();
            DataTable dt = QueryFile(FileID);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // An empty SavePath falls back to "~/" so that every entry is an
                // application-relative path. For example URL "up/a.doc" becomes "~/up/a.doc".
                string savePath = string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["SavePath"])) ? "~/" : PublicFuction.CNullToStr(dt.Rows[i]["SavePath"]);
                list.Add(savePath + dt.Rows[i]["url"].ToString());
            }

            return list;
        }
        /// <summary>
        /// 根据fileId获取图片地址列表
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public string GetImgList(long FileID, int IsNewCreate)
        {
            string Condition = "";
            if (IsNewCreate == 1) { 
                // With IsNewCreate 1, only today's images that the current user added to this
                // group are listed. Title and FileKind split the name at its last dot: for
                // "a.b.jpg" the reversed text has its first dot at position 4 of 7, giving Title
                // "a.b" and FileKind "jpg".
                Condition="select a.* ,SUBSTRING(a.FileName, 1, LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))) Title,SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName)) FileKind ,a.SavePath from system_file a WITH(NOLOCK)  where LOWER(SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName))) in('jpg','png','jpeg','gif','bmp','pic') and   FileID ="+FileID+" and DATEDIFF(DD,GETDATE(),DateTime)=0  and CreateUserID="+SystemUsers.UserID+"";
            }else
                Condition = "select a.* ,SUBSTRING(a.FileName, 1, LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))) Title,SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName)) FileKind ,a.SavePath from system_file a  WITH(NOLOCK)  where LOWER(SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName))) in('jpg','png','jpeg','gif','bmp','pic') and   (( FileID =" + FileID + " )or ( IsNull(FileID,0)=0 and  DATEDIFF(DD,GETDATE(),DateTime)=0  and CreateUserID=" + SystemUsers.UserID + " ))";

            string context="";
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            DataTable dtinfo = new DataTable();
            ReturnCode ret = DataSource.Query(Condition, null, dtinfo);
            if(dtinfo.Rows.Count > 0)
            {
                for(int i=0;i<dtinfo.Rows.Count;i++)
                {         
                    // 获取下载的图片地址
                    long ID = PublicFuction.CNullToInt64(dtinfo.Rows[i]["ID"]);
                    // By default each image is served through imgshow.aspx with the encrypted row
                    // ID and a 700 by 400 size request.
                    string savePath = Root + "/OfficeManagement/SystemManager/system/imgshow.aspx?ID=" + PublicFuction.Encrypt(ID.ToString()) + "&W=700&H=400";

                    //增加支持绝对地址
                    if (PublicFuction.CNullToStr(dtinfo.Rows[i]["URL"]).ToLower().IndexOf("http") == 0 || PublicFuction.CNullToStr(dtinfo.Rows[i]["URL"]).ToLower().IndexOf("https") == 0)
                    {
                        // A URL that starts with "http" is used directly as the image source
                        // instead of the imgshow.aspx link.
                        savePath = PublicFuction.CNullToStr(dtinfo.Rows[i]["URL"]);
                    }
                    // The first item gets class "active" so it is the slide shown first. The
                    // continue skips the plain li that later items receive.
                    if (i == 0)
                    {                        
                        context += "<li class=\"active\"  ><img src=\"" + HttpUtility.HtmlAttributeEncode(savePath) + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\"></li>";
                        continue;
                    }
                    context += "<li><img  src=\"" + HttpUtility.HtmlAttributeEncode(savePath) + "\" alt=\""+ HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) +"\" title=\""+ HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\"></li>";                
                }
            }
            return context;
             
        }
        /// <summary>
        /// 根据fileId获取图片地址列表
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public string GetImgListByOSS(long FileID, int IsNewCreate)
        {
            string Condition = "";
            if (IsNewCreate == 1)
            {
                Condition="select a.* ,SUBSTRING(a.FileName, 1, LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))) Title,SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName)) FileKind ,a.SavePath from system_file a WITH(NOLOCK)  where LOWER(SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName))) in('jpg','png','jpeg','gif','bmp','pic') and   FileID ="+FileID+" and DATEDIFF(DD,GETDATE(),DateTime)=0  and CreateUserID="+SystemUsers.UserID+"";
            } else
                Condition = "select a.* ,SUBSTRING(a.FileName, 1, LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))) Title,SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName)) FileKind ,a.SavePath from system_file a  WITH(NOLOCK)  where LOWER(SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName))) in('jpg','png','jpeg','gif','bmp','pic') and   (( FileID =" + FileID + " )or ( IsNull(FileID,0)=0 and  DATEDIFF(DD,GETDATE(),DateTime)=0  and CreateUserID=" + SystemUsers.UserID + " ))";

            string context="";
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            DataTable dtinfo = new DataTable();
            ReturnCode ret = DataSource.Query(Condition, null, dtinfo);
            if(dtinfo.Rows.Count > 0)
            {
                for(int i=0;i<dtinfo.Rows.Count;i++)
                {
                    // OSS rows are fetched server-side and embedded inline, so the page needs no
                    // direct access to the bucket. Other rows are handled exactly as in
                    // GetImgList.
                    if(dtinfo.Rows[i]["OSS"].ToString().Equals("1")) {
                        try {
                            string bucket = dtinfo.Rows[i]["BucketName"].ToString();
                            string key = dtinfo.Rows[i]["URL"].ToString();
                            // ImageToByte re-encodes the loaded image as JPEG. A null image gives
                            // an empty array, which produces an empty base64 source.
                            byte[] img = ImageToByte(OssHelper.LoadImage(bucket, key));
                            string b64 = Convert.ToBase64String(img);
                            // 获取下载的图片地址
                            if (i == 0) {
                                context += "<li class=\"active\"  ><img src=\"data:image/png;base64," + b64 + "\"  alt=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\"></li>";
                                continue;
                            }
                            context += "<li><img  src=\"data:image/png;base64," + b64 + "\"  alt=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\"></li>";
                        } catch {
                            // Any failure while loading or encoding an OSS image discards the
                            // whole list, including items already built, and returns an empty
                            // string.
                            return string.Empty;
                        }
                    } else {
                        long ID = PublicFuction.CNullToInt64(dtinfo.Rows[i]["ID"]);
                        string savePath = Root + "/OfficeManagement/SystemManager/system/imgshow.aspx?ID=" + PublicFuction.Encrypt(ID.ToString()) + "&W=700&H=400";
                        //增加支持绝对地址
                        if (PublicFuction.CNullToStr(dtinfo.Rows[i]["URL"]).ToLower().IndexOf("http") == 0 || PublicFuction.CNullToStr(dtinfo.Rows[i]["URL"]).ToLower().IndexOf("https") == 0)
                        {
                            savePath = PublicFuction.CNullToStr(dtinfo.Rows[i]["URL"]);
                        }
                        if (i == 0)
                        {
                            context += "<li class=\"active\"  ><img src=\"" + HttpUtility.HtmlAttributeEncode(savePath) + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\"></li>";
                            continue;
                        }
                        context += "<li><img  src=\"" + HttpUtility.HtmlAttributeEncode(savePath) + "\" alt=\""+ HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) +"\" title=\""+ HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtinfo.Rows[i]["Title"])) + "\"></li>";
                    }
                }
            }
            return context;
        }
        private byte[] ImageToByte(Image Picture)
        {
            // A null picture returns a zero-length array, since the new stream's length is 0.
            MemoryStream ms = new MemoryStream();
            if (Picture == null)
                return new byte[ms.Length];
            Picture.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] photo_bytes = new Byte[ms.Length];
            photo_bytes = ms.GetBuffer();
            return photo_bytes;
        }
        /// <summary>
        /// 根据fileId获取第一个图片地址
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public string GetImgFirstURL(long FileID)
        {
            // Uses the same image query as the IsNewCreate-0 case of GetImgList and returns a link
            // for the first row only. That link is always the imgshow.aspx one, even when the
            // row's URL is absolute; no rows gives an empty string.
            string Condition = "select a.* ,SUBSTRING(a.FileName, 1, LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))) Title,SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName)) FileKind ,a.SavePath from system_file a  WITH(NOLOCK)  where LOWER(SUBSTRING(a.FileName,  LEN(a.FileName) - CHARINDEX('.',REVERSE(a.FileName))+2 ,LEN(a.FileName))) in('jpg','png','jpeg','gif','bmp','pic') and   (( FileID =" + FileID + " )or ( IsNull(FileID,0)=0 and  DATEDIFF(DD,GETDATE(),DateTime)=0  and CreateUserID=" + SystemUsers.UserID + " ))";
            string context = string.Empty;
            string Root = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            DataTable dtinfo = new DataTable();
            ReturnCode ret = DataSource.Query(Condition, null, dtinfo);
            if(dtinfo.Rows.Count > 0)
            {
                long ID = PublicFuction.CNullToInt64(dtinfo.Rows[0]["ID"]);
                context = Root + "/OfficeManagement/SystemManager/system/imgshow.aspx?ID=" + PublicFuction.Encrypt(ID.ToString()) + "&W=700&H=400";
            }
            return context;
        }

        /// <summary>
        /// 根据条件获取数据条数
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public int GetCountByFileID(long FileID)
        {
            // FileID 0 returns 0 without a query, matching QueryFile's treatment of staging rows.
            if (FileID == 0)
            {
                return 0;
            }
            else
            {
                string sql = "select count(1) from System_File With(NOLOCK) where FileID=@FileID";
                DataTable dt = new DataTable();
                var ps = new ParameterList();
                ps.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
                DataSource.Query(sql, ps, dt);
                return int.Parse(dt.Rows[0][0].ToString());
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="fileId"></param>
        public void UpdateFileByUserId(string fileId)
        {
            // Moves only the current user's uploads staged today with FileID exactly 0 into the
            // group. Rows with negative FileIDs and earlier staged rows are left alone. fileId is
            // sent as text and converted by SQL Server.
            string strSql = " Update System_File set FileID= @FileID where FileID=0 and DateDiff(DD,getdate(),[DateTime])=0 and CreateUserID=" + SystemUsers.UserID + " \n";
            ParameterList pms = new ParameterList();
            pms.addParameter("@FileID", SqlDbType.VarChar, 50, fileId ?? "");
            DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 拷贝附件
        /// </summary>
        /// <param name="FromID"></param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public ReturnCode Copy(string FromID, long FileID)
        {
            // Copies the rows whose record IDs are listed in the comma-separated FromID into group
            // FileID, as the current user. Only FileName, URL, FileSize and SavePath are carried
            // over; FilePoint and the OSS columns are not.
            string strSql = " Insert Into System_File(FileID,[FileName],URL,[DateTime],CreateUserID,FileSize,Hits,SavePath)\n"
            + "Select " + FileID + ",[FileName],URL,GetDate()," + HttpContext.Current.Session["UserID"].ToString() + ",FileSize,0,SavePath From System_File Where ID IN(SELECT * FROM dbo.f_splitstr(@FromID,','))";
            ParameterList pms = new ParameterList();
            pms.addParameter("@FromID", SqlDbType.VarChar, 8000, FromID ?? "");
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode ret = new ReturnCode();
            try
            {
                System.Text.StringBuilder ss = new System.Text.StringBuilder();
                System.Text.StringBuilder vvv = new System.Text.StringBuilder();
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                strSql.Append("Begin Transaction \nInsert Into System_File\n(");
                // A missing CreateUserID is filled from the session, or "0" when there is none.
                // This means the column list is never empty and the caller's Hashtable gains the
                // key.
                if (ht["CreateUserID"] == null)
                {
                    ht.Add("CreateUserID", HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0");
                }
                // Column names and values are collected in the same enumeration, so they stay
                // paired even though Hashtable order is arbitrary.
                IDictionaryEnumerator ienu = ht.GetEnumerator();
                while (ienu.MoveNext())
                {
                    ss.Append("[" + PublicFuction.CStrToSqlStr(ienu.Key.ToString()).Replace(" ", "") + "],");
                    // Every value is written as a quoted string literal after
                    // PublicFuction.CStrToSqlStr, leaving type conversion to SQL Server. An empty
                    // value becomes ''.
                    if (!ienu.Value.ToString().Equals(""))
                    {
                        vvv.Append("'" + PublicFuction.CStrToSqlStr(ienu.Value.ToString()) + "',");
                    }
                    else
                    {
                        vvv.Append("'',");
                    }
                }
                if (!ss.ToString().Equals(""))
                {
                    // The Substring calls drop the trailing comma from both lists:
                    // "[FileID],[FileName]," becomes "[FileID],[FileName]".
                    strSql.Append(ss.ToString().Substring(0, ss.ToString().Length - 1) + "\n)Values(\n" + vvv.ToString().Substring(0, vvv.ToString().Length - 1) + ")\n");
                }
                strSql.Append("Commit Transaction");
                ret = DataSource.Execute(strSql.ToString(), null);
            }
            catch (Exception exc)
            {
                // Any exception is turned into code -100 with exc.Source as the summary, so
                // callers must check Code rather than catch.
                ret.Code = -100;
                ret.Summary = exc.Source;
            }
            return ret;
        }
        /// <summary>
        /// 附件
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht,out long ID)
        {
            ReturnCode ret = new ReturnCode();
            ID = 0;
            try
            {
                System.Text.StringBuilder ss = new System.Text.StringBuilder();
                System.Text.StringBuilder vvv = new System.Text.StringBuilder();
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                strSql.Append("Begin Transaction \nInsert Into System_File\n(");
                // Always adds CreateUserID. If ht already contains that key, Hashtable.Add throws,
                // and the method returns code -100 with ID 0.
                ht.Add("CreateUserID",HttpContext.Current.Session["UserID"]!=null?HttpContext.Current.Session["UserID"].ToString():"0");
                IDictionaryEnumerator ienu = ht.GetEnumerator();
                while (ienu.MoveNext())
                {                    
                    ss.Append("[" + PublicFuction.CStrToSqlStr(ienu.Key.ToString()).Replace(" ", "") + "],");
                    if (!ienu.Value.ToString().Equals(""))
                    {                        
                        vvv.Append("'" + PublicFuction.CStrToSqlStr(ienu.Value.ToString()) + "',");
                    }
                    else
                    {
                        vvv.Append("'',");
                    }                    
                }
                if(!ss.ToString().Equals(""))
                {   
                    // SCOPE_IDENTITY() returns the identity created by this INSERT in the same
                    // batch, which becomes the out ID.
                    strSql.Append(ss.ToString().Substring(0, ss.ToString().Length - 1) + "\n)Values(\n" + vvv.ToString().Substring(0, vvv.ToString().Length - 1) + ")\nSelect SCOPE_IDENTITY() \n");
                }
                strSql.Append("Commit Transaction");
                
                DataTable dt = new DataTable();
                ret = DataSource.Query(strSql.ToString(), null,dt);
                if (dt.Rows.Count > 0)
                {
                    // ID stays 0 when no row comes back, for example when the batch failed.
                    ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }
            catch (Exception exc)
            {
                ret.Code = -100;
                ret.Summary = exc.Source;
            }
            return ret;
        }

        /// <summary>
        /// 增加方法（无返回值）
        /// </summary>
        /// <param name="fileID"></param>
        /// <param name="fileName"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public int add(string fileID, string fileName, string url)
        {
            // Queues the values as named parameters on the inherited Parameters and hands them to
            // submit as an add, with no logging. The date is the server's current time in its
            // default string form.
            Parameters.addParameter("@fileID", fileID);
            Parameters.addParameter("@fileName", fileName);
            Parameters.addParameter("@url", url);
            Parameters.addParameter("@dateTime", DateTime.Now.ToString());
            Parameters.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0");
            return submit(OperatorType.addValue, LoggerType.nolog);
        }
        /// <summary>
        /// 增加方法
        /// </summary>
        /// <param name="fileID"></param>
        /// <param name="fileName"></param>
        /// <param name="url"></param>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public int add(string fileID, string fileName, string url,int fileSize)
        {
            // Same as the three-argument add, but also stores FileSize, passed as text.
            Parameters.addParameter("@fileID", fileID);
            Parameters.addParameter("@fileName", fileName);
            Parameters.addParameter("@url", url);
            Parameters.addParameter("@FileSize", fileSize.ToString());
            Parameters.addParameter("@dateTime", DateTime.Now.ToString());
            Parameters.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0");
            return submit(OperatorType.addValue, LoggerType.nolog);
        }
        /// <summary>
        /// 删除方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int delete(Int64 Id)
        {
            // Adds an "AND ID=…" condition and submits a delete with the default logger. The only
            // difference from del is that del passes LoggerType.nolog.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.delValue);
        }
        public ReturnCode Delete(long id)
        {
            // Deletes exactly one row by record ID through DataSource, bypassing the inherited
            // submit path.
            string strSql = "DELETE System_File WHERE 1=1  AND ID=" + id;
            return DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="FileID">文件ID</param>
        /// <returns></returns>
        public ReturnCode Del(string FileName, long FileID)
        {
            // For a non-zero FileID, removes the current user's oldest row in that group with the
            // given name. For FileID 0, it removes the user's newest row with that name in any
            // group. If nothing matches, @ID stays NULL and nothing is deleted.
            string strSql = "Declare @ID bigint \nIF(@FileID>0 or @FileID <0)\n"
            + "  Select Top 1 @ID=ID From System_File  With(NOLOCK) Where FileID=@FileID And CreateUserID=@UserID And FileName=@FileName " +
            " Order By ID\nElse \n"
            + "  Select Top 1 @ID=ID From System_File  With(NOLOCK)  Where CreateUserID=@UserID And FileName=@FileName Order By ID DESC \n"
            + "Delete From System_File  With(ROWLOCK)  Where ID=@ID ";
            ParameterList pms = new ParameterList();
            pms.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            pms.addParameter("@FileName", SqlDbType.VarChar, 2000, FileName);
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="FileID">文件ID</param>
        /// <returns></returns>
        public ReturnCode Del(long FileID)
        {
            string strSql = string.Empty;
            // A positive FileID deletes the whole group no matter who created each row. Zero or
            // negative values delete only the current user's rows with exactly that FileID.
            if (FileID > 0)
            {
                strSql = "Delete From System_File  With(ROWLOCK) Where FileID=@FileID ";
            }
            else
            {
                strSql = "Delete From System_File  With(ROWLOCK) Where FileID=@FileID and CreateUserID=@UserID ";
            }
            ParameterList pms = new ParameterList();
            pms.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="FileID">文件ID</param>
        /// <returns></returns>
        public ReturnCode DelAll(long FileID)
        {
            string strSql = string.Empty;
            // Unlike Del(FileID), any zero or negative argument deletes all of the current user's
            // staged rows (FileID <= 0), not just those equal to the argument.
            if (FileID > 0)
            {
                strSql = "Delete From System_File  With(ROWLOCK) Where FileID=@FileID ";
            }
            else
            {
                strSql = "Delete From System_File  With(ROWLOCK)  Where FileID<=0 And CreateUserID=@UserID ";
            }
            ParameterList pms = new ParameterList();
            pms.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <returns></returns>
        public ReturnCode DelInvalidFiles()
        {
            // Clears every staged upload of the session user, matching the non-positive branch of
            // DelAll.
            string strSql = "Delete From System_File  With(ROWLOCK) Where FileID<=0 And CreateUserID=@UserID ";
            ParameterList pms = new ParameterList();
            pms.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="ID">记录ID</param>
        /// <returns></returns>
        public int del(long ID)
        {
            // Adds an "AND ID=…" condition and submits a delete without logging through the
            // inherited submit path.
            Parameters.addConditions("AND","ID="+ID);
            return submit(OperatorType.delValue,LoggerType.nolog);
        }
        /// <summary>
        /// 更新方法
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string fileName, string url, string id)
        {
            // Queues a new name and URL plus an ID condition, then submits an update through the
            // inherited base.
            Parameters.addParameter("@fileName", fileName);
            Parameters.addParameter("@url", url);
            Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
            return submit(OperatorType.updateValue);
        }
        /// <summary>
        /// 更新预览地址（电子档案调用方法，其他都不要调用）
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="PreviewURL"></param>
        /// <returns></returns>
        public ReturnCode UpdatePreviewURL(long ID,string PreviewURL)
        {
            // Changes only the PreviewURL column of one row. The value is limited to 500
            // characters by its parameter size.
            string strSql = "update System_File set PreviewURL = @PreviewURL where ID = @ID";
            ParameterList pms = new ParameterList();
            pms.addParameter("@PreviewURL", SqlDbType.VarChar, 500, PreviewURL);
            pms.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 添加下载记录
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode AddDownLog(long ID, long UserID)
        {
            // Adds one row to System_File_DownLoadLog per call, so repeated downloads by the same
            // user are each recorded.
            string strSql = "Insert Into System_File_DownLoadLog(SysFile_ID,UserID) Values(@ID,@UserID)";
            ParameterList pms = new ParameterList();
            pms.addParameter("@UserID", SqlDbType.BigInt, 0,UserID);
            pms.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return DataSource.Execute(strSql, pms);
        }
        /// <summary>
        /// 文件对象类
        /// </summary>
        public class FileInfo
        {
            /// <summary>
            /// 文件名称
            /// </summary>
            public string FileName;
            /// <summary>
            /// 文件名称（带删除）
            /// </summary>
            public string ShortFileName;
            /// <summary>
            /// 存储路径
            /// </summary>
            public string SavePath;
            /// <summary>
            /// 文件路径
            /// </summary>
            public string FilePath;
            /// <summary>
            /// 服务器地址
            /// </summary>
            public string URL;
            /// <summary>
            /// OSS存储方式
            /// </summary>
            public bool OSS;
            /// <summary>
            /// 文件大小
            /// </summary>
            public long FileSize;
            /// <summary>
            /// 附件ID
            /// </summary>
            public long ID;
            /// <summary>
            /// 桶名
            /// </summary>
            public string BucketName;
            /// <summary>
            /// OSS端点
            /// </summary>
            public string Endpoint;
            /// <summary>
            /// 服务器路径
            /// </summary>
            public string ServerPath;
            /// <summary>
            /// 服务器对应文件名
            /// </summary>
            public string ServerFileName;
            /// <summary>
            /// OSS预览路径
            /// </summary>
            public string PreviewURL;
            /// <summary>
            /// 加密后的ID
            /// </summary>
            public string EnID;
            /// <summary>
            /// 是否需要预览
            /// </summary>
            public int IsNeedPreview;
            /// <summary>
            /// 文件类型
            /// </summary>
            public string FileType;
        }
    }
}
