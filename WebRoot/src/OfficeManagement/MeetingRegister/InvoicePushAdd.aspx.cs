/*
 * Attaches a single file to a register_Invoice record and sets that invoice's BillState to 2. On a
 * normal load, the invoice id from the query string is looked up. Its file group id and its
 * existing attachment count go into hidden fields and ViewState, and the tid and kind parameters
 * are carried along for the final redirect. A posted "method=getFileID" request skips all of that
 * and returns a newly allocated file id as JSON. On save, getData copies the hidden fields into
 * pageData, and uploaded files are checked, written to disk and recorded under the posted file id
 * before the invoice row is updated.
 */
using BelleRia.Base;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebRoot.OfficeManagement.MeetingRegister
{
	/// <summary>
	/// InvoicePushAdd 的摘要说明。
	/// </summary>
	public class InvoicePushAdd : BasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlInputSubmit btnSave1;

		protected System.Web.UI.HtmlControls.HtmlInputHidden hidKind;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidTId;

		protected System.Web.UI.HtmlControls.HtmlInputHidden hidId;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidImageFileID;

		protected WebForms45.FileUpload ImageFile;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The query-string "id" is the invoice id, even though the local is named action; it
			// is what InitData parses.
			string action = Request.QueryString["id"];
			string method = Request.Form["method"];
			// Any non-empty form "method" takes this branch, so an unrecognised method value
			// renders the page without running InitData.
			if (!string.IsNullOrEmpty(method))
			{
				if (method == "getFileID")
				{
					string fileId = GetFileId();
					Response.Clear();
					BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
					// Response.End stops the request right after the JSON, so no page markup is
					// appended to the response.
					Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { result = 1, msg = fileId }));
					Response.End();
				}

			}
			else
			{
				// This also runs on the save postback, so ViewState FileCount and the hidden
				// controls are reloaded from the database before save_ServerClick reads them.
				InitData(action);
			}
		}

		private void InitData(string id)
		{
			long invoiceId;
			// A missing or non-numeric id leaves every hidden field and ViewState entry empty.
			if (!long.TryParse(id, out invoiceId))
				return;
			// The left join with COUNT(F1.ID) gives 0 when no system_file row shares the invoice's
			// ImageFileID, and the GROUP BY returns a single row for the invoice.
			string qsql = "select COUNT(F1.ID) AS FileCount,A.ID,A.ImageFileID from register_Invoice A with(nolock) left join system_file f1 with(nolock) on f1.FileID = A.ImageFileID where A.id = " + invoiceId + " GROUP BY A.ID,A.ImageFileID";
			
			DataTable dt = new DataTable();

			BelleRia.DataSource.Query(qsql, null, dt);

			if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
			{
				DataRow row = dt.Rows[0];
				hidId.Value = BelleRia.Base.PublicFuction.CNullToStr(row["ID"]);
				hidImageFileID.Value = BelleRia.Base.PublicFuction.CNullToStr(row["ImageFileID"]);

				// ViewState keeps the file id for GetEditImageFileList and the existing attachment
				// count for the one-file limit in save_ServerClick.
				this.ViewState["ImageFileID"] = BelleRia.Base.PublicFuction.CNullToStr(row["ImageFileID"]);
				this.ViewState["FileCount"] = BelleRia.Base.PublicFuction.CNullToStr(row["FileCount"]);
				hidTId.Value = Request.QueryString["tid"];
				hidKind.Value = Request.QueryString["kind"];
			}

		}

		#region 保存操作
		protected void save_ServerClick(object sender, System.EventArgs e)//添加信息
		{
			// This must run first, because the invoice id and file id used below are read from
			// pageData.
			getData();
			#region 项目附件
			string AllowFileFormat = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
			if (ImageFile.HasFile)
			{
				int nPost = ImageFile.PostedFiles.Count;
				// Existing plus newly posted files are counted together. For example, 1 stored
				// plus 1 posted gives 2 and is rejected, and 0 stored with 2 posted is also
				// rejected.
				int FileCount = nPost + BelleRia.Base.PublicFuction.CNullToInt(this.ViewState["FileCount"]);
				if (FileCount > 1)
				{
					Response.Write("<script>alert(\"最多只能上传一个文件！\");window.onload=function(){window.location = 'InvoicePushAdd.aspx?id=" + pageData.getValue("ID") + "';}</script>");
					Response.End();
					return;
				}

				string strError = string.Empty, strErrorNotAllow = string.Empty;
				ArrayList arraySizeErr = new ArrayList();       //文件大小超出规定
				ArrayList arrayFileTypeErr = new ArrayList();   //文件类型不对
				System.Text.StringBuilder sbErr = new System.Text.StringBuilder();
				sbErr.Append("<script>alert(\"");
				for (int i = 0; i < nPost; i++)
				{
					// The extension is lower-cased and matched against the whitelist; a name with
					// no extension yields "" and is rejected.
					if (Array.IndexOf(AllowFileFormat.Split('|'), Path.GetExtension(Path.GetFileName(ImageFile.PostedFiles[i].FileName)).ToLower()) < 0)
						arrayFileTypeErr.Add(i);
				}
				string szSizeErr = arraySizeErr.Count <= 0 ? "" : "有" + arraySizeErr.Count + "个文件超出10M。";
				string szTypeErr = arrayFileTypeErr.Count <= 0 ? "" : "有" + arrayFileTypeErr.Count + "个文件超出范围，请上传" + AllowFileFormat + "类型文件。";
				sbErr.AppendFormat("{0}<br/>{1}", szSizeErr, szTypeErr);
				sbErr.Append("\");</script>");

				// A single bad file rejects the whole batch before anything is written to disk.
				if (arraySizeErr.Count > 0 || arrayFileTypeErr.Count > 0)
				{
					Response.Write(sbErr.ToString());
					return;
				}


				// The base directory is the first cell of this parameter table and is concatenated
				// directly with the relative path; the code assumes at least one row comes back.
				DataTable dt = new BelleRia.Ado.SystemParamValue().SelectFilePath(2010);
				string fileDir = PublicFuction.CNullToStr(dt.Rows[0][0]);
				string fileShortDir = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
				if (!Directory.Exists(fileDir + fileShortDir))
				{
					Directory.CreateDirectory(fileDir + fileShortDir);
				}
				//上传图片
				for (int i = 0; i < nPost; i++)
				{
					string fileName = Path.GetFileName(ImageFile.PostedFiles[i].FileName);
					// The stored name is a GUID plus the original extension, so names do not
					// collide; the client file name survives only in the attachment record.
					string saveName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
					ImageFile.PostedFiles[i].SaveAs(fileDir + fileShortDir + saveName);
					// Every file is registered under the raw posted hidImageFileID, so that group
					// id must already hold a value when the form is saved.
					AddFileToData(Request.Form["hidImageFileID"].ToString(), fileName, fileShortDir + saveName, ImageFile.PostedFiles[i].ContentLength.ToString());
				}
			}

			#endregion
			//判断图纸上传是否有新的Fileid
			long ImageFileID = PublicFuction.CNullToInt64(pageData.getValue("ImageFileID"));
			// uploadFile is called only when no positive id was posted; otherwise the posted id is
			// written back unchanged.
			if (!(ImageFileID > 0))
				ImageFileID = uploadFile(ImageFileID);

			string BillState = "2";//开票中
			// BillState is set to 2 whether or not any file was uploaded in this request.
			string strSql = "update register_Invoice set ImageFileID = '" + ImageFileID + "',BillState=" + BillState + " where id = " + PublicFuction.CNullToInt64(pageData.getValue("ID"));
			DataTable dtnew = new DataTable();

			ReturnCode rc = BelleRia.DataSource.Query(strSql, null, dtnew);
					Response.Clear();


			if (rc.Code > 0)
			{
				Response.Write("<script>alert(\"数据保存成功！\");window.onload=function(){window.location = 'InvoicePushList.aspx?ID=" + System.Web.HttpUtility.UrlEncode(PublicFuction.CNullToStr(pageData.getValue("TId"))) + "&kind=" + System.Web.HttpUtility.UrlEncode(PublicFuction.CNullToStr(pageData.getValue("Kind"))) + "';}</script>");
			}
			else
			{
				// Backslashes, quotes and line breaks are escaped so the database message stays
				// inside the JavaScript string passed to alert.
				string summary = PublicFuction.CNullToStr(rc.Summary).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", " ").Replace("\n", " ");
				Response.Write("<script>alert(\"" + summary + "\");</script>");
			}
					Response.End();

		}
		/// <summary>
		/// ImageFileID is taken from Request.Form rather than the control, so it is the value the
		/// browser posted, not the one InitData just reloaded.
		/// </summary>
		protected override void getData()
		{
			pageData.add("ID", hidId.Value);
			pageData.add("TId", hidTId.Value);

			pageData.add("Kind", hidKind.Value);
			pageData.add("ImageFileID", Request.Form["hidImageFileID"].ToString());

		}

		#region 获取图纸信息
		/// <summary> 
		/// 将文件字节存储到文件服务器
		/// </summary>
		/// <returns></returns>
		private long uploadFile(long FileID)
		{
			// A non-positive id is replaced by a newly allocated one, and that new id is what the
			// caller stores on the invoice.
			FileID = FileID <= 0 ? new BelleRia.Ado.SystemFile().getFileId() : FileID;

			BelleRia.Tools.FileUoload fu = new BelleRia.Tools.FileUoload();
			fu.EncryptFlag = false;
			fu.SetSavePath = @"\upload\file\public\";

			fu.Uoload(FileID);

			return FileID;
		}
		#endregion

		#region 图纸
		/// <summary>
		/// 材料图纸ID
		/// </summary>
		public string GetEditImageFileList
		{
			get
			{
				// Builds the edit list for the file id that InitData put into ViewState.
				return new BelleRia.Ado.SystemFile().GetEditList(BelleRia.Base.PublicFuction.CNullToInt64(this.ViewState["ImageFileID"]));
			}
		}
		#endregion
		#region 文件处理

		public string GetFileId()
		{
			long fileId = new BelleRia.Ado.SystemFile().getFileId();
			// The new id is passed through escape before it is returned as the JSON msg.
			return PublicFunction.escape(BelleRia.Base.PublicFuction.CNullToStr(fileId));
		}
		/// <summary>
		/// 添加文件信息到附件表中
		/// </summary>
		/// <param name="fileId">文件ID</param>
		/// <param name="fileName">文件名</param>
		/// <param name="fileUrl">文件路径</param>
		/// <param name="fileLength">文件大小</param>
		private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
		{
			// The keys name the attachment fields. FileID links the row to the invoice's file
			// group, and URL is the path relative to the configured base directory.
			Hashtable jj = new Hashtable();
			jj.Add("CreateUserID", BelleRia.Ado.SystemUsers.UserID);
			jj.Add("FileID", fileId);
			jj.Add("FileName", fileName);
			jj.Add("URL", fileUrl);
			jj.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			jj.Add("FileSize", fileLength);
			new BelleRia.Ado.SystemFile().Add(jj);
		}
		#endregion
		#endregion
	}
}
