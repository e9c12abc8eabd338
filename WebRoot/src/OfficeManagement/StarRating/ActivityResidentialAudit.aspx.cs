/*
 * Runs the audit page for one star-rating record, handling both a save post and the normal page
 * view, and supplies helpers for the markup. With method=save, Page_Load passes the posted status
 * to bllStarRating.Audit, writes a JSON result and ends the response. Otherwise, when an id is
 * given, it loads the record into row, sets isGet, copies each attachment-group id into a hidden
 * field and into ViewState, and builds the honor rows through setData. GetValue, GetSelValue and
 * the GetFileListBy properties then read row, isGet and ViewState while the page renders, so they
 * depend on Page_Load having run first. AddFileList and AddFile check uploaded files, save them to
 * disk and record each one through SystemFile.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Tools;
using Newtonsoft.Json;
using RegisterManager.Activity;
using System.Web.Script.Serialization;

namespace WebRoot.OfficeManagement.StarRating
{
    public partial class ActivityResidentialAudit : BasePage
    {
        /// <summary>
        /// The string given to the constructor selects which data set this business object works
        /// on.
        /// </summary>
        WebResourceStarRating bllStarRating = new WebResourceStarRating("Register_WebResourceActivity_StarRating_NonResidential");
        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string resourceid = string.Empty;
        /// <summary>
        /// Set to "view" by Page_Load when the loaded status is neither "2" nor "3"; otherwise it
        /// stays empty.
        /// </summary>
        protected string show = string.Empty;
        protected System.Data.DataRow row;
        protected System.Data.DataRow row2;
        protected System.Data.DataRow row3;
        /// <summary>
        /// True once an id is present in the query string; the GetValue helpers read row only when
        /// it is set.
        /// </summary>
        bool isGet = false;
        bool isGet2 = false;
        public string BTN = string.Empty;
        public string BTN1 = string.Empty;

        /// <summary>
        /// Used in two places: as the allowed-extension list for uploads, and as text in the upload
        /// error message.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        private string[] ReportingStatusArr = new string[] { "2", "3", "5" };
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ActivityResidentialAudit));
            string userID = string.Empty;
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            // The page requires a UserID in session; without one, ToString fails before any branch
            // runs.
            userID = Session["UserID"].ToString();
            UserID = userID;
            if (method == "save")
            {
                ReturnE returnE = new ReturnE { code = 200, message = "成功" };
                // An empty or non-numeric status is converted with CNullToInt, and the result is
                // what Audit receives.
                int SelectStatus = PublicFuction.CNullToInt(Request.Form["status"]);
                ReturnCode res = bllStarRating.Audit(id, SelectStatus, "", userID);
                if (res.Code < 0)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new GlobalMessage<int, string>(res.Code, res.Summary)));
                    // Response.End stops the request here, so the success JSON below is written
                    // only when Audit returns a non-negative code.
                    Response.End();
                }
                 
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new GlobalType<int>(200)));
                Response.End();

            }
            else
            {
                if (!string.IsNullOrEmpty(id))
                {
                    isGet = true;
                    DataTable dt = bllStarRating.GetInfoByTypeID(id, type);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        row = dt.Rows[0];
                        // Any status other than "2" or "3" switches the page to view mode.
                        if (row["Status"].ToString() != "2" && row["Status"].ToString() != "3") show = "view";
                        // Each attachment column holds a file-group id; the hidden field sends it
                        // back to the client, and ViewState keeps it as Int64 for GetFileStr while
                        // the page renders.
                        hidFile_R_YearCapital.Value = row["File_R_YearCapital"].ToString();
                        ViewState["File_R_YearCapital"] = PublicFuction.CNullToInt64(row["File_R_YearCapital"].ToString());
                        hidFile_R_TotalProfit.Value = row["File_R_TotalProfit"].ToString();
                        ViewState["File_R_TotalProfit"] = PublicFuction.CNullToInt64(row["File_R_TotalProfit"].ToString());
                        hidFile_R_ManageTotalArea.Value = row["File_R_ManageTotalArea"].ToString();
                        ViewState["File_R_ManageTotalArea"] = PublicFuction.CNullToInt64(row["File_R_ManageTotalArea"].ToString());
                        hidFile_R_ManageProjectNum.Value = row["File_R_ManageProjectNum"].ToString();
                        ViewState["File_R_ManageProjectNum"] = PublicFuction.CNullToInt64(row["File_R_ManageProjectNum"].ToString());
                        hidFile_R_ExcellentProjectNum.Value = row["File_R_ExcellentProjectNum"].ToString();
                        ViewState["File_R_ExcellentProjectNum"] = PublicFuction.CNullToInt64(row["File_R_ExcellentProjectNum"].ToString());
                        hidFile_R_ContractRenewalRate.Value = row["File_R_ContractRenewalRate"].ToString();
                        ViewState["File_R_ContractRenewalRate"] = PublicFuction.CNullToInt64(row["File_R_ContractRenewalRate"].ToString());
                        hidFile_R_CityProjectHonorNum.Value = row["File_R_CityProjectHonorNum"].ToString();
                        ViewState["File_R_CityProjectHonorNum"] = PublicFuction.CNullToInt64(row["File_R_CityProjectHonorNum"].ToString());

                        hidFile_R_ScoreReductionProjectAudit.Value = row["File_R_ScoreReductionProjectAudit"].ToString();
                        ViewState["File_R_ScoreReductionProjectAudit"] = PublicFuction.CNullToInt64(row["File_R_ScoreReductionProjectAudit"].ToString());
                        hidFile_R_ScoreReductionFalsification.Value = row["File_R_ScoreReductionFalsification"].ToString();
                        ViewState["File_R_ScoreReductionFalsification"] = PublicFuction.CNullToInt64(row["File_R_ScoreReductionFalsification"].ToString());
                        hidFile_R_ScoreReductionUnprocessed.Value = row["File_R_ScoreReductionUnprocessed"].ToString();
                        ViewState["File_R_ScoreReductionUnprocessed"] = PublicFuction.CNullToInt64(row["File_R_ScoreReductionUnprocessed"].ToString());

                        hidID.Value = row["ID"].ToString();
                    }
                    // Runs even if no record row was found, so the honor tables are built from id
                    // and type alone.
                    setData(id, type);
                }
            }
        }

        /// <summary>
        /// Sorts the posted files into one list per attachment field and saves each group under the
        /// file-group id posted in the form field of the same name.
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, System.Collections.Specialized.NameValueCollection data)
        {
            ReturnE returnE = new ReturnE { code = 200, message = "成功" };
            List<HttpPostedFile> File_R_YearCapital = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_TotalProfit = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ManageTotalArea = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ManageProjectNum = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ExcellentProjectNum = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ContractRenewalRate = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_CityProjectHonorNum = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ScoreReductionProjectAudit = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ScoreReductionFalsification = new List<HttpPostedFile>();
            List<HttpPostedFile> File_R_ScoreReductionUnprocessed = new List<HttpPostedFile>();

            if (files.Count > 0)
            {
                int i = 0;
                // Enumerating the collection yields the form field names in index order, so i
                // stays in step with files[i]; entries whose file name is blank are dropped.
                foreach (string formName in files)
                {
                    if (formName == "File_R_YearCapital" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_YearCapital.Add(files[i]);
                    if (formName == "File_R_TotalProfit" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_TotalProfit.Add(files[i]);
                    if (formName == "File_R_ManageTotalArea" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ManageTotalArea.Add(files[i]);
                    if (formName == "File_R_ManageProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ManageProjectNum.Add(files[i]);
                    if (formName == "File_R_ExcellentProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ExcellentProjectNum.Add(files[i]);
                    if (formName == "File_R_ContractRenewalRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ContractRenewalRate.Add(files[i]);
                    if (formName == "File_R_CityProjectHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_CityProjectHonorNum.Add(files[i]);
                    if (formName == "File_R_ScoreReductionProjectAudit" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ScoreReductionProjectAudit.Add(files[i]);
                    if (formName == "File_R_ScoreReductionFalsification" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ScoreReductionFalsification.Add(files[i]);
                    if (formName == "File_R_ScoreReductionUnprocessed" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        File_R_ScoreReductionUnprocessed.Add(files[i]);

                    i++;
                }
            }


            // Groups are saved in a fixed order, and the first failure is returned at once, so
            // groups saved before it stay on disk and in the file table.
            returnE = AddFile(File_R_YearCapital, Request.Form["File_R_YearCapital"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_TotalProfit, Request.Form["File_R_TotalProfit"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_ManageTotalArea, Request.Form["File_R_ManageTotalArea"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_ManageProjectNum, Request.Form["File_R_ManageProjectNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_ExcellentProjectNum, Request.Form["File_R_ExcellentProjectNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_ContractRenewalRate, Request.Form["File_R_ContractRenewalRate"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_CityProjectHonorNum, Request.Form["File_R_CityProjectHonorNum"]);
            if (returnE.code < 0) return returnE;

            returnE = AddFile(File_R_ScoreReductionProjectAudit, Request.Form["File_R_ScoreReductionProjectAudit"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_ScoreReductionFalsification, Request.Form["File_R_ScoreReductionFalsification"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(File_R_ScoreReductionUnprocessed, Request.Form["File_R_ScoreReductionUnprocessed"]);
            if (returnE.code < 0) return returnE;

            return returnE;
        }

        /// <summary>
        /// Checks one group and saves it; an empty list succeeds with code 200 and does nothing.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE returnE = new ReturnE { code = 200, message = "成功" };

            if (list.Count() > 0)
            {
                var fileCount = list.Count;
                // Six or more files reject the whole group before any size or type check.
                if (fileCount > 5) return new ReturnE { code = -1, message = "一次最多只能上传五个文件！" };

                var OverSizeCount = 0;
                var fileTypeErrCount = 0;
                foreach (HttpPostedFile postedFile in list)
                {
                    HttpPostedFile file = postedFile;

                    // The limit is 104,857,600 bytes; every file is counted, so the message
                    // reports how many were too large.
                    if (file.ContentLength > 1024 * 1024 * 100)
                    { OverSizeCount++; }

                    // GetExtension keeps the leading dot and the match ignores case, so
                    // "Report.PDF" gives ".PDF" and passes; a name with no extension gives "" and
                    // fails.
                    if (!fileTypes.Split('|').Contains(Path.GetExtension(file.FileName), StringComparer.OrdinalIgnoreCase))
                    {
                        fileTypeErrCount++;
                    }
                }
                var overSizeStr = OverSizeCount > 0 ? "有" + OverSizeCount + "个文件超出100M" : "";
                var TypeStr = fileTypeErrCount > 0 ? "有" + fileTypeErrCount + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";

                if (OverSizeCount > 0 || fileTypeErrCount > 0)
                {
                    // When both checks fail, both counts appear in one message; no file in the
                    // group is saved.
                    return new ReturnE { code = -1, message = overSizeStr + "。" + TypeStr };
                }

                SystemParamValue paramAdo = new SystemParamValue();
                DataTable dtPath = paramAdo.SelectFilePath(2010);
                // The upload root is read from the first cell of the first row that SelectFilePath
                // returns.
                string UploadPath = PublicFuction.CNullToStr(dtPath.Rows[0][0]);
                // Files are grouped into a subfolder named by year and month, relative to the
                // upload root, and the folder is created on first use.
                String rqadress = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(UploadPath + rqadress))
                    Directory.CreateDirectory(UploadPath + rqadress);

                foreach (HttpPostedFile postedFile in list)
                {
                    HttpPostedFile file = postedFile;
                    // GetFileName removes any client-side path, and the 32-character GUID prefix
                    // keeps two uploads with the same name from overwriting each other.
                    var filename = Path.GetFileName(file.FileName);
                    var savename = Guid.NewGuid().ToString("N") + "_" + filename;
                    file.SaveAs(UploadPath + rqadress + savename);

                    // The stored URL is relative to the upload root, and the file is recorded in
                    // the file table only after it has been written to disk.
                    AddFileToData(fileId, filename, rqadress + savename, file.ContentLength.ToString());
                }
            }
            return returnE;
        }

        /// <summary>
        /// With a record loaded, returns that column's text; the other branch returns a row2 column
        /// only when row2 has that column, and otherwise "".
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string result = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {


                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            result = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return result;
            }
            return "";
        }

        /// <summary>
        /// Like GetValue, but falls back to a default: "0" for type 1, "0.00" for type 2, and ""
        /// for anything else.
        /// </summary>
        protected string GetValue(string colName, int type)
        {

            string c = "";
            //int类型对应数字
            if (type == 1)
            {
                c = "0";
            }
            else if (type == 2)//Decimal类型对应数
            {
                c = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // An empty value in the loaded record also falls back to the default, so a
                    // null decimal column renders as "0.00".
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {


                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            c = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return c;
        }

        /// <summary>
        /// Gives the selected attribute for an option whose value equals the loaded column; with no
        /// record loaded, the option with an empty value is selected instead.
        /// </summary>
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string result = PublicFuction.CNullToStr(row[colName]);
                    if (result == val)
                        return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val))
                {
                    return "selected=\"selected\"";
                }
            }
            return "";
        }

        /// <summary>
        /// Renders the attachment list for the file-group id stored in ViewState by Page_Load;
        /// records whose status is not "0" or "1" get the read-only view.
        /// </summary>
        public string GetFileStr(string FileID)
        {
            if (isGet && row != null && row["Status"].ToString() != "0" && row["Status"].ToString() != "1")
            {
                return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState[FileID]));

            }
            return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
        }

        /// <summary>
        /// Each of these properties renders one attachment group by the same ViewState key that
        /// Page_Load set.
        /// </summary>
        public string GetFileListByFile_R_YearCapital
        {
            get
            {
                return GetFileStr("File_R_YearCapital");
            }
        }

        public string GetFileListByFile_R_TotalProfit
        {
            get
            {
                return GetFileStr("File_R_TotalProfit");
            }
        }

        public string GetFileListByFile_R_ManageTotalArea
        {
            get
            {
                return GetFileStr("File_R_ManageTotalArea");
            }
        }

        public string GetFileListByFile_R_ManageProjectNum
        {
            get
            {
                return GetFileStr("File_R_ManageProjectNum");
            }
        }

        public string GetFileListByFile_R_ExcellentProjectNum
        {
            get
            {
                return GetFileStr("File_R_ExcellentProjectNum");
            }
        }

        public string GetFileListByFile_R_ContractRenewalRate
        {
            get
            {
                return GetFileStr("File_R_ContractRenewalRate");
            }
        }

        public string GetFileListByFile_R_CityProjectHonorNum
        {
            get
            {
                return GetFileStr("File_R_CityProjectHonorNum");
            }
        }

        public string GetFileListByFile_R_ScoreReductionProjectAudit
        {
            get
            {
                return GetFileStr("File_R_ScoreReductionProjectAudit");
            }
        }

        public string GetFileListByFile_R_ScoreReductionFalsification
        {
            get
            {
                return GetFileStr("File_R_ScoreReductionFalsification");
            }
        }

        public string GetFileListByFile_R_ScoreReductionUnprocessed
        {
            get
            {
                return GetFileStr("File_R_ScoreReductionUnprocessed");
            }
        }


        /// <summary>
        /// Allocates a new file-group id when the given one is zero or negative, uploads through
        /// FileUoload into the public folder without encryption, and returns the id that was used.
        /// </summary>
        private long uploadFile(long FileID)
        {
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            BelleRia.Tools.FileUoload fileUpload = new BelleRia.Tools.FileUoload();
            fileUpload.EncryptFlag = false;
            fileUpload.SetSavePath = @"\upload\file\public\";
            fileUpload.Uoload(FileID);
            return FileID;
        }


        /// <summary>
        /// Records one saved file against the group id; CreateUserID is always 0 and the timestamp
        /// uses the server's local time.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl,
            string fileLength)
        {
            Hashtable ht = new Hashtable();
            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);

            new SystemFile().Add(ht);
        }

        /// <summary>
        /// Lets the client get a new file-group id before uploading; the id is escaped for
        /// transport.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            long fileId = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(fileId));
        }
        /// <summary>
        /// Builds the two honor tables as literal HTML: category 1 rows go into WorkPH and category
        /// 2 rows into AwardPH, from the residential source when type is "1" and the
        /// non-residential source otherwise.
        /// </summary>
        protected void setData(string residentialID, string type)
        {


            DataTable dt;
            //荣获奖项
            if (type == "1")
                dt = bllStarRating.GetStarRating_ResidentialHonorByResidentialID(residentialID, 1);
            else
                dt = bllStarRating.GetStarRating_NonResidentialHonorByResidentialID(residentialID, 1);

            if (dt != null && dt.Rows.Count > 0)
            {
                int MemberIndex = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<tr>"));
                    // Row inputs are named by index, for example "0_R_HonorName" and
                    // "1_R_HonorName"; the checkbox value carries the same index so the client can
                    // match the checkbox to its inputs.
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + MemberIndex + "' value=" + MemberIndex + ">"));
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + MemberIndex + "_Type'>"));
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + MemberIndex + "_DetailType'></div></td>"));

                    // Name and level are HTML-encoded so quotes in the stored text cannot break
                    // the value attribute.
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input name = '" + MemberIndex + "_R_HonorName' id = '" + MemberIndex + "_R_HonorName' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["HonorName"])) + "'  /></div></td>"));
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input name = '" + MemberIndex + "_R_HonorLevel' id = '" + MemberIndex + "_R_HonorLevel' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["HonorLevel"])) + "'  /></div></td>"));
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + MemberIndex + "_R_HonorDate' id='" + MemberIndex + "_R_HonorDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["HonorDate"], "yyyy-MM-dd") + "' style='width:38%;height:25px;line-height:18px;'></div></td>"));
                    WorkPH.Controls.Add(new System.Web.UI.LiteralControl("</tr>"));
                    MemberIndex++;

                }
            };

            //上级荣誉
            if (type == "1")
                dt = bllStarRating.GetStarRating_ResidentialHonorByResidentialID(residentialID, 2);
            else
                dt = bllStarRating.GetStarRating_NonResidentialHonorByResidentialID(residentialID, 2);
            if (dt != null && dt.Rows.Count > 0)
            {
                int MemberIndex = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<tr>"));
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2_" + MemberIndex + "' value=" + MemberIndex + ">"));
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + MemberIndex + "_Type'>"));
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + MemberIndex + "_DetailType'></div></td>"));

                    // Award rows use the "_NR_" infix and the check_type2 checkbox, which keeps
                    // their form fields apart from the category 1 rows that share the same
                    // indices.
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input name = '" + MemberIndex + "_NR_HonorName' id = '" + MemberIndex + "_NR_HonorName' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["HonorName"])) + "'  /></div></td>"));
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input name = '" + MemberIndex + "_NR_HonorLevel' id = '" + MemberIndex + "_NR_HonorLevel' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["HonorLevel"])) + "'  /></div></td>"));
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + MemberIndex + "_NR_HonorDate' id='" + MemberIndex + "_NR_HonorDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["HonorDate"], "yyyy-MM-dd") + "' style='width:38%;height:25px;line-height:18px;'></div></td>"));
                    AwardPH.Controls.Add(new System.Web.UI.LiteralControl("</tr>"));
                    MemberIndex++;

                }
            };
        }


        /// <summary>
        /// A small result holder for the upload methods: code 200 means success, and -1 carries a
        /// message for the user.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }
    }


}
