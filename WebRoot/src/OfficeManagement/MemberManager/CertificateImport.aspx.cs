/*
 * Takes uploaded Excel workbooks, stages their rows in a database table named by an
 * upload-settings record, and serves AjaxPro calls that page through staged rows, run the import
 * procedure and page through an error log. Page_Load loads the settings row chosen by the ID query
 * value into the page fields, then saves each posted file and has SaveDataToDB turn its sheets
 * into one SQL batch. That batch first deletes the current user's earlier staged rows and calc
 * errors, then inserts the new rows. Outcomes go to the parent frame's Upload object as script.
 * The Ajax methods do not use the page fields: Grid and GridLog take their table, columns or log
 * menu ID packed into a '#'-separated condition, and Import reads the settings row again.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using Aspose.Cells;
using BelleRia.Base;
using System.IO;
using BelleRia.Tools;
using BelleRia;
using BelleRia.Ado;
using ExamManagerLib;

namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class CertificateImport : BasePage
    {

        #region 字段
        /// <summary>
        /// Page_Load fills these fields from the settings row. They stay empty when the ID is not
        /// positive, and SaveFiles relies on them being set before any upload is handled.
        /// </summary>
        protected string DBTableName = "";
        protected string PageTitle = "";
        /// <summary>
        /// Comma-separated list of column names. CheckDt needs each one as a sheet header, while
        /// ConvertToSql keeps a sheet column whenever its name occurs anywhere in this string.
        /// </summary>
        protected string ColumsNames = "";
        protected string ProcName = "";
        protected string LogMenuID = "";
        #endregion

        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CertificateImport));
            Int64 ID = PublicFuction.CNullToInt64(Request["ID"]);
            if (ID > 0)
            {
                DataTable dt = GetSystemDataUpload(ID);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    // Returning here skips the file handling as well as the field setup.
                    Response.Write("<script>parent.Upload.Error(\"参数有误\");</script>");
                    return;
                }
                DBTableName = dt.Rows[0]["DBTableName"].ToString();
                LogMenuID = dt.Rows[0]["LogMenuID"].ToString();
                ProcName = dt.Rows[0]["ProcName"].ToString();
                ColumsNames = dt.Rows[0]["ColumsNames"].ToString();
                PageTitle = dt.Rows[0]["PageTitle"].ToString();
            }
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles();
                }
                catch (Exception error)
                {
                    // Line breaks and backslashes are stripped so the message fits inside the
                    // double-quoted script string.
                    Response.Write("<script>parent.Upload.Error(\"" + error.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }

        private void SaveFiles()
        {
            HttpFileCollection files = Request.Files;
            // Every file goes under upload\OfficeManagement\MemberManager in the site root, and
            // the folder is created on first use.
            string tempFilePath = Server.MapPath("~") + "\\upload\\OfficeManagement\\MemberManager\\";
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }
            string fileName = string.Empty;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile uploadFile = files[i];
                // The name is a per-second timestamp plus the loop index. For example, the second
                // file becomes Member<timestamp>_1.xls, which keeps names distinct within one
                // request.
                fileName = string.Format("Member{0}_{1}.xls", DateTime.Now.ToString("yyyyMMddHHmmss"), i.ToString());
                FileUoload.SaveAsFile(uploadFile, string.Format("{0}{1}", tempFilePath, fileName));
                // Each call's batch begins by deleting the user's staged rows, so when several
                // files are posted, only the last file's rows stay staged.
                SaveDataToDB(tempFilePath+fileName,DBTableName);
            }
        }
        #endregion

        #region 功能函数
        private void SaveDataToDB(string filePath, string dbTableName)
        {
            string sbSql=string.Empty;
            Workbook wb = new Workbook();
            wb.Open(filePath);
            foreach (Aspose.Cells.Worksheet ws in wb.Worksheets)
            {
                // MaxRow and MaxColumn are zero-based indexes of the last used cell. A sheet needs
                // at least a header row plus one data row, and two columns, or it is skipped.
                if (ws.Cells.MaxRow > 0 && ws.Cells.MaxColumn > 0)
                {
                    string trainingClassName = string.Empty;
                    // The first row becomes the column names. For example, MaxRow 10 exports 11
                    // rows, giving 10 data rows.
                    DataTable dt = ws.Cells.ExportDataTable(0, 0, ws.Cells.MaxRow + 1, ws.Cells.MaxColumn + 1, true);
                    if (CheckDt(dt))
                    {
                        // trainingClassName is always empty here, so ConvertToSql closes each
                        // column and value list.
                        sbSql += ConvertToSql(dt, dbTableName, trainingClassName) + "\n";
                    }
                    else
                    {
                        Response.Write("<script>parent.Upload.Error('上传的文件格式不正确');</script>");
                        // A single bad sheet ends the whole file, and nothing from its other
                        // sheets is executed.
                        return;
                    }
                }
            }
            if (Session["UserID"] == null)
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }
            // @UserID is declared once for the batch, and every INSERT refers to it. The deletes
            // run before the inserts, all in one Execute call.
            sbSql = "declare @UserID bigint set @UserID=" + Session["UserID"].ToString()
                   + "\n delete from  Wygl_Charge_CalcError where  ChargeItemTypeID='" + LogMenuID + "' and UserID =@UserID  "
                   + "\n delete from " + dbTableName + " Where UserID =@UserID   \n" + sbSql;
            ReturnCode rc = DataSource.Execute(sbSql);
            // A Code above zero is treated as success here.
            if (rc.Code > 0)
            {
                Response.Write("<script>alert('文件上传成功！   \\r\\n请点击“导入”按钮进行数据导入！');parent.Upload.Finish();</script>");
                return;
            }
            // Quotes are swapped and line breaks replaced so the summary fits in the single-quoted
            // script string.
            Response.Write("<script>parent.Upload.Error('" + rc.Summary.Replace("'", "\"").Replace("\r\n", "   ").Replace("\n", "   ").Replace("\r", "   ") + "');</script>");
        }

        /// <summary>
        /// Builds one INSERT per data row, with values for the matched sheet columns followed by
        /// UserID.
        /// </summary>
        private string ConvertToSql(DataTable dt, string dbTableName, string trainingClassName)
        {
            DataColumnCollection dcc = dt.Columns;
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                // Rows whose second column is empty are skipped, such as trailing blank rows.
                if (string.IsNullOrEmpty(row[1].ToString())) continue;
                string values = "(";
                string sbCln = "(";
                foreach (DataColumn dc in dcc)
                {
                    if (ColumsNames.IndexOf(dc.ColumnName) < 0) continue;
                    // Every value is sent as a quoted text literal with apostrophes doubled, so
                    // typing is left to the database column conversion.
                    values = values + "'" + row[dc].ToString().Trim().Replace("'", "''") + "'" + ",";
                    sbCln = sbCln + "[" + dc.ColumnName.Trim() + "]" + ",";
                }
                sbCln = sbCln+"UserID";
                values = values + "@UserID";
                // The lists are closed only when trainingClassName is empty.
                if (string.IsNullOrEmpty(trainingClassName))
                {
                    sbCln = sbCln + ")";
                    values = values + ")";
                }
                sb.AppendLine("insert into " + dbTableName);
                sb.AppendLine(sbCln);
                sb.AppendLine("Values");
                sb.AppendLine(values);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Passes only when every configured name is an exact header. The collection indexer
        /// returns null for a missing name, and extra sheet columns are allowed.
        /// </summary>
        private bool CheckDt(DataTable dt)
        {
            string[] cols = ColumsNames.Split(',');
            for (int i = 0; i < cols.Length; i++)
            {
                if (dt.Columns[cols[i]] == null)
                    return false;
            }
            return true;
        }
        #endregion

        #region ajax function
        ///<summary>
        /// 导入数据列表
        ///</summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // Condition is packed as "table#columns#filter", and all three parts must be present.
            string DBTableName = Condition.Split('#')[0];
            string ColumsNames = Condition.Split('#')[1];
            Condition = BelleRia.PublicFrame.FormatCondition(Condition.Split('#')[2]);
            StringBuilder sbXML = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 20;
            // The client's 1-based page becomes 0-based, and the 0-based value is also what is
            // sent back.
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            DataTable dt = Query(DBTableName, Condition);
            // Hidden inputs carry the IDs of all matching rows, not just this page, and are
            // written only into the page's first item.
            string CIDs = "";
            foreach (DataRow drCID in dt.Rows)
            {
                CIDs += "<input type='hidden' value='" + drCID["ID"].ToString() + "' ID=\"CID\" name=\"CID\" />";
            }
            // A page past the end snaps to the last partial page. For example, 45 rows with
            // PageSize 20 and page index 3 gives 60 > 45, so 45 - 5 = 40, showing rows 41 to 45.
            // With exactly 40 rows, the same request starts at 40 and yields an empty page.
            int i = CurrentPage * PageSize > dt.Rows.Count ? dt.Rows.Count - dt.Rows.Count % PageSize : CurrentPage * PageSize;
            int j = (i + PageSize) > dt.Rows.Count ? dt.Rows.Count : i + PageSize;
            sbXML.Append("<TABLE>");
            sbXML.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            sbXML.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            sbXML.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            string[] clns = ColumsNames.Split(',');
            int first = i;
            for (; i < j; i++)
            {
                sbXML.Append("<Item>");
                sbXML.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                if (i == first)
                {
                    sbXML.Append(CIDs);
                }
                // Shows the 1-based row number across all pages.
                sbXML.Append((i + 1).ToString());
                sbXML.Append("\n]]></ID>");
                for (int k = 0; k < clns.Length; k++)
                {
                    // Values are emitted as z0, z1 and so on, in ColumsNames order.
                    sbXML.Append("<z" + k + "><![CDATA[\n");
                    sbXML.Append(dt.Rows[i][clns[k]].ToString());
                    sbXML.Append("\n]]></z" + k + ">");

                }
                sbXML.Append("</Item>");
            }
            sbXML.Append("</TABLE>");
            // The result is escaped so the client can unescape the XML.
            return Microsoft.JScript.GlobalObject.escape(sbXML.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Import(string procName, long ImportID,long houseID,long userID)
        {
            int warningCount = 0;
            DataTable dtSetting = GetSystemDataUpload(ImportID);
            // The requested procedure must match the settings row's ProcName, ignoring case, or -1
            // is returned.
            if (dtSetting.Rows.Count <= 0 || !string.Equals(dtSetting.Rows[0]["ProcName"].ToString(), procName, StringComparison.OrdinalIgnoreCase))
            {
                return "({ErrCode:-1,ErrSummary:'参数有误',WarnCount:0})";
            }
            procName = dtSetting.Rows[0]["ProcName"].ToString();
            // The userID argument is replaced by the session user.
            userID = PublicFuction.CNullToInt64(Session["UserID"]);
            ReturnCode rc = RoomInfoUpload(procName, ImportID, houseID, userID, out warningCount);
            
            // Single quotes become double quotes, and then every double quote is
            // backslash-escaped, producing a parenthesised script object literal.
            return "({ErrCode:" + rc.Code + ",ErrSummary:'" + PublicFunction.Str2Html(rc.Summary).Replace("'", "\"").Replace("\"", "\\\"") + "',WarnCount:" + warningCount + "})";
        }

        private ReturnCode RoomInfoUpload(string procName, long id, long houseID, long userID, out int warningCount)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList paraOut = new ParameterList();
            // @WarningCount is parameter 0 and is read back after the procedure runs.
            paraOut.addParameter("@WarningCount", SqlDbType.Int, 0);
            paraOut.addParameter("@ID", SqlDbType.BigInt, 0, id);
            paraOut.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            paraOut.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            rc = DataSource.RunProc(procName, paraOut);
            warningCount = PublicFuction.CNullToInt(paraOut.getParameter(0).Value);
            paraOut.clareParameters();
            return rc;
        }

        private DataTable Query(string dBTableName, string Condition)
        {
            DataTable dt = new DataTable();
            ParameterList paraOut = new ParameterList();
            paraOut.addParameter("@DBTableName", SqlDbType.NVarChar, 200, dBTableName);
            // The table name is looked up as a parameter first, and only the stored name is put
            // into the query. An unregistered name returns an empty table, so Grid reports a Count
            // of 0.
            DataSource.Query("Select DBTableName From System_SystemDataUpload Where DBTableName=@DBTableName", paraOut, dt);
            if (dt.Rows.Count <= 0)
                return dt;
            // The filter is appended after "Where 1=1", so it must begin with a connective such as
            // AND.
            string Query = @"Select A.* 
 from " + dt.Rows[0]["DBTableName"] + @" a 
 Where 1=1 
";
            if (Condition != null)
                Query = Query + Condition;
            dt = new DataTable();
            DataSource.Query(Query, null, dt);
            return dt;
        }

        private DataTable GetSystemDataUpload(long id)
        {
            DataTable dt = new DataTable();
            ParameterList paraOut = new ParameterList();
            paraOut.addParameter("@ID", SqlDbType.BigInt, 0,id);
            // Returns whatever rows the procedure yields. Import checks only the row count, while
            // Page_Load also checks for null.
            DataSource.RunProc("System_SystemDataUpload_GetByID", paraOut, dt);
            paraOut.clareParameters();
            return dt;
        }

        ///<summary>
        /// 导入错误日志列表
        ///</summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridLog(int PageSize, int CurrentPage, string Condition)
        {
            // Condition is packed as "logMenuID#filter". An empty filter becomes an empty string
            // before the query.
            string LogMenuID = Condition.Split('#')[0];
            Condition = Condition.Split('#')[1];
            if (Condition != null && !Condition.Equals(""))
            {
                Condition = BelleRia.PublicFrame.FormatCondition(Condition);
            }
            else
            {
                Condition = "";
            }

            StringBuilder sbXML = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            DataTable dt = new Question().queryErrorLog(Condition, LogMenuID);
            // Uses the same end-of-range clamping as Grid.
            int i = CurrentPage * PageSize > dt.Rows.Count ? dt.Rows.Count - dt.Rows.Count % PageSize : CurrentPage * PageSize;
            int j = (i + PageSize) > dt.Rows.Count ? dt.Rows.Count : i + PageSize;
            sbXML.Append("<TABLE>");
            sbXML.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            sbXML.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            sbXML.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            for (; i < j; i++)
            {
                sbXML.Append("<Item >");
                sbXML.Append("<ID CLASS=\"Col0\" CID=\"" + dt.Rows[i]["ID"].ToString() + "\">");
                sbXML.Append("<![CDATA[\n" + (i + 1).ToString());
                sbXML.Append("\n]]></ID>");
                sbXML.Append("<Content WIDTH=\"1000px\" CLASS=\"WordWarp\" >");
                // Strips the "unknown application error" phrase, then XML-escapes the content.
                // OpDate below is written unescaped.
                sbXML.Append(System.Security.SecurityElement.Escape(dt.Rows[i]["Content"].ToString().Replace("未知应用程序错误!", "")));
                sbXML.Append("</Content>");
                sbXML.Append("<OpDate>");
                sbXML.Append(dt.Rows[i]["OpDate"].ToString());
                sbXML.Append("</OpDate>");
                sbXML.Append("</Item>");
            }
            sbXML.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(sbXML.ToString());
        }
        #endregion
    }
}
