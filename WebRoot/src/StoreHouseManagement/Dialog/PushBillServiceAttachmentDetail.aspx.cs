/*
 * Manages attachments for a storehouse bill batch named by the BatchNo query string. On the first
 * load the page picks its instruction text. Grid lists the batch's files as an escaped XML-like
 * table with download links and, for some rows, delete links. Delete and btnsave first call
 * CheckNCSyncStatus, which reads the batch's NCSyncStatus and allows the change only for a few
 * status values; btnsavePost sends the batch's files on without that check. Uploads are saved to
 * disk and registered through SystemFile and NcFileUpload with file type "2", the type for which
 * Grid offers deletion.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using BelleRia.Base;

namespace WebRoot.StoreHouseManagement.Dialog
{
    public class PushBillServiceAttachmentDetail : BasePage
    {
        /// <summary>
        /// Default instruction text, used when system parameter "3050202201" is empty.
        /// </summary>
        public string BillTypeStrRK = "1、采购入库单（原件）<br>" +
                        " 2、送货单（除晶东以外的供应商）或订货单（供应商为晶东）（二者均需要签名+签收日期，签收日期不得晚于入库日期）";
        protected System.Web.UI.HtmlControls.HtmlInputButton btnsave;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnsavePost;
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected System.Web.UI.HtmlControls.HtmlInputFile uploadfile;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PushBillServiceAttachmentDetail));

            // Only on the first request does the parameter value replace the default, and only
            // when it is non-empty; Windows line breaks then become <br> for HTML display. On
            // postbacks the field keeps the default text.
            if (!this.IsPostBack)
            {
                BillTypeStrRK = new BelleRia.Ado.SystemParamValue().getParamValue("3050202201", "1") == ""
                    ? BillTypeStrRK
                    : new BelleRia.Ado.SystemParamValue().getParamValue("3050202201", "1");
                BillTypeStrRK = BillTypeStrRK.Replace("\r\n", "<br>");
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public String Grid(Int32 pageSize, Int32 currentPage, String bindCondition)
        {
            // Page size is forced to Int32.MaxValue so every file is listed at once; currentPage
            // is made zero-based and clamped at 0, and it only feeds CurrentPage.
            pageSize = Int32.MaxValue;

            currentPage = currentPage - 1;
            if (currentPage < 0) currentPage = 0;
            Int32 nRecordCount = 0;
            DataTable dt = new DataTable();

            WyglClass.Charge.NcFileUpload nc = new WyglClass.Charge.NcFileUpload();
            // The first two '#' segments of bindCondition select the file list. When a row has
            // FileType "2" the third segment is read as well, and a string without it throws
            // IndexOutOfRangeException.
            dt = nc.GetFileList(bindCondition.Split('#')[0],
                                            bindCondition.Split('#')[1], 0);
            nRecordCount = dt.Rows.Count;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TABLE>");
            sb.AppendLine("<Count>" + nRecordCount.ToString() + "</Count>");
            sb.AppendLine("<PageSize>" + pageSize.ToString() + "</PageSize>");
            sb.AppendLine("<CurrentPage>" + currentPage.ToString() + "</CurrentPage>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.AppendLine("<Item>");

                sb.AppendLine("<C CLASS=\"ColC\"><![CDATA[\n");
                // Checkbox ids are numbered from 1 by row position, and each value is the row's
                // ID, which is the key Delete expects.
                sb.AppendLine("<input type=checkbox name=cbx id=cbx" + (i + 1) + "  value=" + PublicFuction.CNullToStr(dt.Rows[i]["ID"]) + " >");
                sb.AppendLine("\n]]></C>");

                sb.AppendLine("<RowIndex CLASS=\"ColC\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr((i + 1)));
                sb.AppendLine("\n]]></RowIndex>");

                sb.AppendLine("<VoucherBatchGuid CLASS=\"ColL\"><![CDATA[\n");

                // URL and AbsUrl have each backslash doubled so they stay intact inside the
                // single-quoted JavaScript arguments, and the third argument is URL with forward
                // slashes. For example "upload\file\a.pdf" is passed as "upload\\file\\a.pdf" and
                // "upload/file/a.pdf".
                sb.AppendLine("<a href=\"#\" onclick=\"downloadFile('" + PublicFuction.CNullToStr(dt.Rows[i]["URL"]).Replace("\\", "\\\\")
                    + "','" + PublicFuction.CNullToStr(dt.Rows[i]["AbsUrl"]).Replace("\\", "\\\\") + "','" + PublicFuction.CNullToStr(dt.Rows[i]["URL"]).Replace("\\", "/") + "')\">" + PublicFuction.CNullToStr(dt.Rows[i]["FileName"]) + "</a>");
                sb.AppendLine("\n]]></VoucherBatchGuid>");

                sb.AppendLine("<UserName CLASS=\"ColC\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["UserName"]));
                sb.AppendLine("\n]]></UserName>");

                sb.AppendLine("<CreateTime CLASS=\"ColC\"><![CDATA[\n");
                // CreateTime goes through CNullToDate and is printed in 24-hour form because of
                // the HH specifier.
                sb.AppendLine(PublicFuction.CNullToDate(dt.Rows[i]["CreateTime"]).ToString("yyyy-MM-dd HH:mm:ss"));
                sb.AppendLine("\n]]></CreateTime>");

                sb.AppendLine("<Action CLASS=\"ColC\"><![CDATA[\n");
                // A delete link appears only for FileType "2", the type btnsave assigns, and only
                // when the third bindCondition segment is not "2". Because && stops early, other
                // rows never read that segment.
                if (PublicFuction.CNullToStr(dt.Rows[i]["FileType"]) == "2" && bindCondition.Split('#')[2] != "2")
                {
                    sb.AppendLine("<a href=\"#\" onclick=\"doDelete('" + PublicFuction.CNullToStr(dt.Rows[i]["ID"]) + "')\">删除</a>");
                }
                else
                {
                    sb.AppendLine("");
                }
                sb.AppendLine("\n]]></Action>");
                sb.AppendLine("</Item>");
            }

            sb.AppendLine("</TABLE>");

            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string ID)
        {
            // Passing an empty bill number with the file ID makes CheckNCSyncStatus look up the
            // batch through System_NcFile. The client gets "0" when the status forbids the change.
            if (!CheckNCSyncStatus("", ID))
            {
                return "0";
            }
            WyglClass.StoreHouse.StoreHouseBill sb = new WyglClass.StoreHouse.StoreHouseBill();
            // ID is converted with CNullToInt64 before delNcFile, and whatever string delNcFile
            // returns goes straight back to the client.
            return sb.delNcFile(PublicFuction.CNullToInt64(ID), true);
        }

        #region Web 窗体设计器生成的代码

        /// <summary>
        /// InitializeComponent attaches the two button handlers and the Load handler before
        /// base.OnInit runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnsave.ServerClick += new System.EventHandler(this.btnsave_ServerClick);
            this.btnsavePost.ServerClick += new System.EventHandler(this.btnsavePost_ServerClick);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion
        /// <summary>
        /// 上传附件，通过入库批次号保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnsave_ServerClick(object sender, System.EventArgs e)
        {
            try
            {
                // The status check runs before any file is touched. Passing "0" as the file ID
                // makes CheckNCSyncStatus bind BatchNo directly as @BillNo. A missing BatchNo
                // query value throws at ToString, and the catch below reports it.
                if (!CheckNCSyncStatus(Request.QueryString["BatchNo"].ToString(), "0"))
                {
                    PublicFuction.PopMsg("无法操作，请检查NC同步状态！");
                    return;
                }

                if (uploadfile.PostedFile.ContentLength > 0)
                {
                    Random ran = new Random();//创建一个随机数对象
                    string savePath = BelleRia.Tools.FileUoload.FormatPath(new BelleRia.Ado.SystemParamValue().getParamValue("90100511", "1")); //项目文件上传路径

                    long ID = new BelleRia.Ado.SystemFile().getFileId();

                    string fileType = System.IO.Path.GetExtension(uploadfile.PostedFile.FileName).ToString().ToLower();
                    // The extension is checked before anything is written, so a blocked type
                    // leaves no file or record behind.
                    if (IsServerScriptType(fileType))
                    {
                        PublicFuction.PopMsg("不允许上传该类型的文件！");
                        return;
                    }
                    string filename = System.IO.Path.GetFileName(uploadfile.PostedFile.FileName).ToString().ToLower();

                    // The stored name does not reuse the client's file name: it is timestamp
                    // digits, a random number from 0 to 9998 and the lowercased extension. The
                    // lowercased original name is kept only in the database records.
                    string FileName = System.DateTime.Now.ToString("yyyyMMddhhmmsssss") + ran.Next(0, 9999) + fileType;

                    string SaveFullName = savePath + "\\NcFile\\" + FileName;
                    string FolderPath = savePath + "\\NcFile\\";
                    // The NcFile folder under the configured upload path is created on first use.
                    if (!System.IO.Directory.Exists(FolderPath))
                    {
                        System.IO.Directory.CreateDirectory(FolderPath);
                    }
                    //保存文件
                    uploadfile.PostedFile.SaveAs(SaveFullName);
                    //插入到附件信息表
                    new BelleRia.Ado.SystemFile().add(ID.ToString(), filename, "upload\\file\\NcFile\\" + FileName,
                        uploadfile.PostedFile.ContentLength);

                    WyglClass.Charge.NcFileUpload fi = new WyglClass.Charge.NcFileUpload();
                    // The file is recorded with type "2" and its absolute save path, which Grid
                    // later reads back as FileType and AbsUrl.
                    fi.InsertFile(filename, ID, Request.QueryString["BatchNo"].ToString(), Request.QueryString["BussinessType"].ToString(), "2", SaveFullName);


                    //修改附件上传时间
                    WyglClass.StoreHouse.StoreHouseNCSync nc = new WyglClass.StoreHouse.StoreHouseNCSync();

                    // The upload time is updated only after the file and both records are written;
                    // an exception in any earlier step skips it and ends in the catch.
                    nc.UpdateFileUploadTime(Request.QueryString["BatchNo"].ToString());
                    PublicFuction.PopMsg("上传附件成功！");
                }
                else
                {
                    PublicFuction.PopMsg("附件大小为零！");
                }

            }
            catch (Exception ex)
            {
                PublicFuction.PopMsg("上传附件失败,失败原因：" + ex.Message);
            }

        }

        /// <summary>
        /// 上传附件转存NC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnsavePost_ServerClick(object sender, System.EventArgs e)
        {
            try
            {
                WyglClass.Charge.NcFileUpload fi = new WyglClass.Charge.NcFileUpload();
                // BatchNo is passed for both arguments, and the JSON reply is read as a MsgEntity
                // in which code "1" means success; any other code shows msg.
                string as2 = fi.FileUpload(Request.QueryString["BatchNo"].ToString(), Request.QueryString["BatchNo"].ToString());
                WyglClass.Charge.MsgEntity me = Newtonsoft.Json.JsonConvert.DeserializeObject<WyglClass.Charge.MsgEntity>(as2);

                if (me.code == "1")
                {
                    PublicFuction.PopMsg("上传附件成功！");
                }
                else
                {
                    PublicFuction.PopMsg("上传附件失败,失败原因：" + me.msg);
                }
            }
            catch (Exception ex)
            {
                PublicFuction.PopMsg("上传附件失败,失败原因：" + ex.Message);
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void FileDownload(string Url, string absUrl)
        {
            string saveFile = AppDomain.CurrentDomain.BaseDirectory + Url;
            string savePath = BelleRia.Tools.FileUoload.FormatPath(new BelleRia.Ado.SystemParamValue().getParamValue("90100511", "1")); //项目文件上传路径
            if (!IsUnderFolder(saveFile, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload"))
                || !IsUnderFolder(absUrl, savePath))
            {
                throw new ArgumentException("文件路径无效！");
            }
            System.IO.File.Copy(absUrl, saveFile, true);
        }

        private static bool IsServerScriptType(string fileType)
        {
            string[] blocked = { ".aspx", ".asp", ".asa", ".ascx", ".ashx", ".asmx", ".axd", ".asax", ".cer", ".cdx",
                ".config", ".cs", ".vb", ".cshtml", ".vbhtml", ".svc", ".soap", ".rem", ".master", ".resx",
                ".php", ".jsp", ".shtml", ".shtm", ".stm", ".htr", ".idc", ".exe", ".dll", ".bat", ".cmd", ".ps1" };
            // Trailing dots and spaces are trimmed and null counts as empty, so ".aspx." matches
            // ".aspx". Array.IndexOf compares case-sensitively, so the caller's ToLower matters:
            // ".ASPX" would not match on its own.
            return Array.IndexOf(blocked, (fileType ?? "").Trim().TrimEnd('.')) >= 0;
        }

        private static bool IsUnderFolder(string path, string folder)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(folder))
            {
                return false;
            }
            string fullPath = System.IO.Path.GetFullPath(path);
            string root = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 验证入库/退库业务流程批次是否允许编辑NC文件上传
        /// </summary>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public bool CheckNCSyncStatus(string BillNo, string NcFileID)
        {
            string strSql = "";
            DataTable dt = new DataTable();
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();

            // With a positive file ID, the SQL declares @BillNo and sets it from
            // System_NcFile.BatchNo; the inlined value is the Int64 result, so only digits enter
            // the text. Otherwise BillNo is bound as a parameter. If no file has that ID, @BillNo
            // stays NULL and the query finds no rows under default ANSI_NULLS, so the result is
            // false.
            if (PublicFuction.CNullToInt64(NcFileID) > 0)
            {
                strSql = @" DECLARE @BillNo VARCHAR(100)
                SELECT @BillNo =BatchNo FROM System_NcFile WITH(NOLOCK) WHERE ID=" + PublicFuction.CNullToInt64(NcFileID) + "";
            }
            else
            {
                p.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 200, BillNo);
            }

            // The bill number is searched in both SH_StoreHouseBill.BillNo and
            // SH_Material_Returned.ReturnBillNo. Only the first row of the union is examined.
            strSql += "SELECT NCSyncStatus FROM SH_StoreHouseBill with (nolock) WHERE  BillNo=@BillNo \r\n";
            strSql += " UNION ALL \r\n";
            strSql += " SELECT NCSyncStatus FROM SH_Material_Returned with (nolock) WHERE  ReturnBillNo=@BillNo \r\n";
            BelleRia.DataSource.Query(strSql, p, dt);
            if (dt.Rows.Count > 0)
            {
                // Only status values 0, 9, -1, 5 and 6 allow the change; any other value, or no
                // row at all, gives false.
                if (PublicFuction.CNullToInt(dt.Rows[0]["NCSyncStatus"]).Equals(0)
                   || PublicFuction.CNullToInt(dt.Rows[0]["NCSyncStatus"]).Equals(9)
                  || PublicFuction.CNullToInt(dt.Rows[0]["NCSyncStatus"]).Equals(-1)
                  || PublicFuction.CNullToInt(dt.Rows[0]["NCSyncStatus"]).Equals(5)
                  || PublicFuction.CNullToInt(dt.Rows[0]["NCSyncStatus"]).Equals(6))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
