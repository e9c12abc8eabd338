/*
 * Accepts uploaded Excel workbooks of Party-A material records, keeps the sheets that have the
 * template columns in session, and lets the client page through those rows and then save them in
 * batches. Page_Load registers the Ajax types, answers Action=GridLog with the user's error log as
 * JSON, and hands any posted files to SaveFiles. SaveFiles clears the user's previous session data
 * and error log, then stores each file and parses it through SaveDataToSession. The parsed tables
 * go into the session key PartyAMaterialS, which Grid and SaveList both read, so an upload must
 * come before either call; both use only the first table. SaveList checks each row of its page,
 * logs rows that fail, and inserts the rest as one list.
 */
using System;
using System.Web;
using AjaxPro;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using System.IO;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Tools;
using System.Text;
using BelleRia.Base;
using Microsoft.JScript;
using WyglClass.StoreHouseNew.Entity;
using WyglClass.StoreHouseNew;

namespace WebRoot.StoreHouseManagementNew
{
    public class PartyAMaterialUploadFull : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.PlaceHolder dataHolder;

        /// <summary>
        /// Comma-separated header names that every kept sheet must contain; CheckDt splits this
        /// list, and Grid and SaveList read cells by these same names, so a header renamed here
        /// must also be renamed in both of them.
        /// </summary>
        private string ColumsNames = "甲供材类型,材料类别,资产分类编码,SAP物料编码,品牌,规格,型号,色号,单位,单价,单位/最小单位换算比例,供应商编码,供应商,供应商版本,供货周期,使用位置,备注";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering these types with AjaxPro lets this page's client script call their
            // [AjaxMethod] members.
            Utility.RegisterTypeForAjax(typeof(PartyAMaterialUploadFull));
            Utility.RegisterTypeForAjax(typeof(PartyAMaterialUpload));
            Utility.RegisterTypeForAjax(typeof(PartyAMaterialDetail));
            // Action=GridLog writes the log and calls Response.End inside GridLog, so the file
            // handling below does not run for that request.
            string action = Request["Action"];
            switch (action)
            {
                case "GridLog":
                    GridLog(); break;
                default:
                    break;
            }
            // Results are returned as script that calls parent.Upload.Error or
            // parent.Upload.Finish rather than as page markup.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles();
                }
                catch (Exception ex)
                {
                    // Line breaks and backslashes are stripped before JavaScriptStringEncode so
                    // that the message stays a single quoted string argument inside the script
                    // tag.
                    Response.Write("<script>parent.Upload.Error(\"" + HttpUtility.JavaScriptStringEncode(ex.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "")) + "\");</script>");
                }
            }
        }
        /// <summary>
        /// Clears the user's earlier session data and error log rows first, so the grid and log
        /// that follow reflect only this upload; then saves every posted file under
        /// upload\StoreHouse\Material and parses it.
        /// </summary>
        private void SaveFiles()
        {
            //清空错误日志中的数据
            HttpContext.Current.Session["PartyAMaterialS"] = null;
            string sql = "DELETE FROM PartyAMaterialUploadErrorLog WHERE CreateUserID = @CreateUserID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@CreateUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
            DataSource.Execute(sql, pars);
            HttpFileCollection files = Request.Files;
            string savePath = FileUoload.ServerPath + "\\upload\\StoreHouse\\Material\\";
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            string fileName = string.Empty;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile f = files[i];
                // The name joins the time to the second, the user ID and the file index, e.g.
                // PartyAMaterial<yyyyMMddHHmmss>_42_1.xls for the second file from user 42, so
                // files from one request do not overwrite each other; the .xls extension is fixed
                // whatever the uploaded name was.
                fileName = "PartyAMaterial" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + SystemUsers.UserID + "_" + i + ".xls";
                FileUoload.SaveAsFile(f, savePath + fileName);
                // Each successful parse replaces PartyAMaterialS, so with several files the
                // session keeps the last one that produced a valid sheet.
                SaveDataToSession(savePath + fileName);
            }
        }

        /// <summary>
        /// Opens the saved workbook with Aspose.Cells, exports every sheet with data as a string
        /// table, keeps those that pass CheckDt under the names dt0, dt1 and so on, and stores the
        /// set in session. The file is deleted only in the success branch; in the other two
        /// branches it stays in the upload folder.
        /// </summary>
        private void SaveDataToSession(string filePath)
        {
            DataSet ds = new DataSet();

            Aspose.Cells.Workbook book = new Aspose.Cells.Workbook();
            book.Open(filePath);
            string errorDetail = string.Empty;
            int index_r = 0;
            foreach (Aspose.Cells.Worksheet sheet in book.Worksheets)
            {
                // MaxRow and MaxColumn are zero-based, so a sheet holding only a header row, or
                // only one column, reports 0 and is skipped along with empty sheets.
                if (sheet.Cells.MaxRow <= 0 || sheet.Cells.MaxColumn <= 0)
                {
                    continue;
                }
                string ss = string.Empty;
                // Exports MaxRow+1 rows by MaxColumn+1 columns starting at A1, every cell as text;
                // the final true makes the first row the column names that CheckDt and the later
                // lookups rely on.
                DataTable dt = sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxRow + 1, sheet.Cells.MaxColumn + 1, true);
                if (CheckDt(dt) == false)
                {
                    continue;
                }
                // index_r counts only kept sheets, so table names stay consecutive even when
                // earlier sheets were skipped.
                dt.TableName = "dt" + index_r;
                index_r++;
                ds.Tables.Add(dt.Copy());
            }
            // The session check runs after parsing, so an expired session still reads the whole
            // workbook but stores nothing.
            if (Session["UserID"] == null)
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
            }
            else if (ds.Tables.Count == 0)
            {
                Response.Write("<script>parent.Upload.Error('上传的文件格式不正确，请参照模板文件核对');</script>");
            }
            else
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                HttpContext.Current.Session["PartyAMaterialS"] = ds;
                Response.Write("<script>parent.Upload.Finish();</script>");
            }
        }
        /// <summary>
        /// Returns false at the first name from ColumsNames that the table lacks; extra columns are
        /// allowed and column order does not matter.
        /// </summary>
        private bool CheckDt(DataTable dt)
        {
            string[] names = ColumsNames.Split(',');
            for (int i = 0; i < names.Length; i++)
            {
                if (dt.Columns[names[i]] == null) return false;
            }
            return true;
        }


        /// <summary>
        /// 分页显示列表数据
        /// </summary>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Condition">查询条件</param>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // Builds the XML page the client grid reads: Count, PageSize and the zero-based
            // CurrentPage, then one Item per row with each cell filtered by ReplaceStr,
            // HTML-encoded and wrapped in CDATA.
            StringBuilder b = new StringBuilder();
            DataSet ds = HttpContext.Current.Session["PartyAMaterialS"] as DataSet;

            DataTable table = ds.Tables[0];
            int Count = table.Rows.Count;
            // PageSize 0 means a single page holding every row.
            if (PageSize == 0)
            {
                PageSize = Count;
            }
            CurrentPage--;//因为客户端第一页为1
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;//兼容处理第一页
            b.Append("<TABLE>");
            //在客户端用Count节点获取总数
            b.Append("<Count>" + Count + "</Count>");
            b.Append("<PageSize>" + PageSize + "</PageSize>");
            b.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
            //数据区
            int startRowIndex = CurrentPage * PageSize;
            // Example: PageSize 20 and client page 3 give CurrentPage 2 and rows 40 to 59, cut
            // short at Count.
            for (int i = startRowIndex; i < startRowIndex + PageSize && i < Count; i++)
            {
                DataRow row = table.Rows[i];
                b.Append("<Item>");
                b.Append("<ID CLASS=\"ColC\" >");
                // The checkbox value is the zero-based row index in the session table, while Num
                // shows i+1.
                b.Append("<![CDATA[\n" + "<input type=checkbox value='" + i + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                b.Append("\n]]></ID>");
                b.Append("<Num class='Num'>");
                b.Append("<![CDATA[\n " + ((i + 1).ToString()) + "\n]]>");
                b.Append("</Num>");
                b.Append("<MaterialType class=\"MaterialType\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["甲供材类型"]))) + "\n]]>");
                b.Append("</MaterialType>");
                b.Append("<MaterialCatagory class=\"MaterialCatagory\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["材料类别"]))) + "\n]]>");
                b.Append("</MaterialCatagory>");
                b.Append("<MaterialName class=\"MaterialName\">");
                b.Append("<![CDATA[\n ");
                // MaterialName is optional; when the sheet lacks that column the cell stays empty
                // instead of the row indexer throwing.
                if (table.Columns["MaterialName"] == null)
                {
                    b.Append("");
                }
                else
                {
                    b.Append(HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["MaterialName"]))));
                }
                b.Append("\n]]>");
                b.Append("</MaterialName>");
                b.Append("<MaterialCode class=\"MaterialCode\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["资产分类编码"]))) + "\n]]>");
                b.Append("</MaterialCode>");
                b.Append("<SAPCode class=\"SAPCode\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["SAP物料编码"]))) + "\n]]>");
                
                
                b.Append("</SAPCode>");
                b.Append("<Brand class=\"Brand\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["品牌"]))) + "\n]]>");
                b.Append("</Brand>");
                b.Append("<Spec class=\"Spec\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["规格"]))) + "\n]]>");
                b.Append("</Spec>");
                b.Append("<Model class=\"Model\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["型号"]))) + "\n]]>");
                b.Append("</Model>");
                b.Append("<ColorNo class=\"ColorNo\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["色号"]))) + "\n]]>");
                b.Append("</ColorNo>");
                b.Append("<Unit class=\"Unit\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["单位"]))) + "\n]]>");
                b.Append("</Unit>");
                b.Append("<Price class=\"Price\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["单价"]))) + "\n]]>");
                b.Append("</Price>");
                b.Append("<UnitConvertRate class=\"UnitConvertRate\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["单位/最小单位换算比例"]))) + "\n]]>");
                b.Append("</UnitConvertRate>");
                b.Append("<SupplierCode class=\"SupplierCode\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["供应商编码"]))) + "\n]]>");
                b.Append("</SupplierCode>");
                b.Append("<Supplier class=\"Supplier\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["供应商"]))) + "\n]]>");
                b.Append("</Supplier>");
                b.Append("<SupplierVersion class=\"SupplierVersion\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["供应商版本"]))) + "\n]]>");
                b.Append("</SupplierVersion>");
                b.Append("<SupplyCycle class=\"SupplyCycle\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["供货周期"]))) + "\n]]>");
                b.Append("</SupplyCycle>");
                b.Append("<UsePlace class=\"UsePlace\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["使用位置"]))) + "\n]]>");
                b.Append("</UsePlace>");
                b.Append("<Remark class=\"Remark\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(ReplaceStr(PublicFuction.CNullToStr(row["备注"]))) + "\n]]>");
                b.Append("</Remark>");
                b.Append("</Item>");
            }
            b.Append("</TABLE>");
            // GlobalObject.escape applies JavaScript escape() encoding to the whole XML string, so
            // the client has to unescape it before parsing.
            return GlobalObject.escape(b.ToString());
        }

        /// <summary>
        /// Reads a comma-separated list from a system parameter and removes every occurrence of
        /// each entry from str; an empty setting returns str unchanged. The parameter is fetched
        /// again on each call, which in Grid means once per cell.
        /// </summary>
        public string ReplaceStr(string str)
        {
            string ss = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("305020201013","1"));

            if (!string.IsNullOrEmpty(ss))
            {
                string[] s = ss.Split(',');

                foreach (string s1 in s)
                {
                    str = str.Replace(s1,"");
                }
            }
            return str;
        }

        /// <summary>
        /// Response.Clear drops any page output already buffered, so the body holds only the JSON:
        /// the user's log rows as an array of objects with SAPCode and Detail. With no rows nothing
        /// is written, leaving an empty body rather than an empty array.
        /// </summary>
        protected void GridLog()
        {
            Response.Clear();
            DataTable dt = new DataTable();
            string sql = "SELECT SAPCode,Detail FROM PartyAMaterialUploadErrorLog WHERE CreateUserID=@CreateUserID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@CreateUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
            DataSource.Query(sql, pars, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                Response.Write(JsonConvert.SerializeObject(dt));
            }
            Response.End();
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetMaterialTypeValue(string MaterialType)
        {
            // Looks up the ParamValue whose ParamValueName equals the given type name within one
            // fixed parameter type and returns it as JSON text; with no matching row the result
            // stays "0", which SaveList treats as an invalid type.
            int MaterialTypeInt = 0;
            string sql = "select ParamValue from System_ParamValue with (nolock) where ParamTypeID='305017' and ParamValueName=@ParamValueName";
            ParameterList pars = new ParameterList();
            pars.addParameter("@ParamValueName", MaterialType);
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(sql, pars, dt);

            if (dt.Rows.Count > 0)
            {
                MaterialTypeInt = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return JsonConvert.SerializeObject(MaterialTypeInt);
        }
        /// <summary>
        /// 分页保存导入材料档案数据
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string SaveList(int startIndex, int PageSize)
        {
            // Handles one page of the session table: startIndex is one-based, so startIndex 2 with
            // PageSize 50 covers rows 50 to 99. Checks run in a fixed order, and the first failing
            // check logs the row once and moves on; rows passing every check are inserted
            // together. Returns "success,fail", e.g. "48,2".
            int SuccessCount = 0;
            int FailCount = 0;
            int startRowIndex = (startIndex - 1) * PageSize;
            DataSet ds = HttpContext.Current.Session["PartyAMaterialS"] as DataSet;

            DataTable table = ds.Tables[0];
            int Count = table.Rows.Count;
            List<PartyAMaterialE> list = new List<PartyAMaterialE>();

            //数据区
            for (int i = startRowIndex; i < startRowIndex + PageSize && i < Count; i++)
            {
                PartyAMaterialE p = new PartyAMaterialE();
                DataRow row = table.Rows[i];
                p.SAPCode = PublicFuction.CNullToStr(row["SAP物料编码"]);
                p.MaterialCode = PublicFuction.CNullToStr(row["资产分类编码"]);
                // Reads the "资产名称" column, which is not in ColumsNames, so a sheet without it
                // passes CheckDt and the name is left empty.
                p.MaterialName = table.Columns["资产名称"] == null ? "" : PublicFuction.CNullToStr(row["资产名称"]);
                p.MaterialTypeName = PublicFuction.CNullToStr(row["甲供材类型"]);
                p.MaterialCatagory = PublicFuction.CNullToStr(row["材料类别"]);
                p.Brand = PublicFuction.CNullToStr(row["品牌"]);
                p.Spec = PublicFuction.CNullToStr(row["规格"]);
                p.Model = PublicFuction.CNullToStr(row["型号"]);
                p.ColorNo = PublicFuction.CNullToStr(row["色号"]);
                p.Unit = PublicFuction.CNullToStr(row["单位"]);
                p.Price = PublicFuction.CNullToDec(row["单价"]);
                p.UnitConvertRate = PublicFuction.CNullToStr(row["单位/最小单位换算比例"]);
                p.SupplierCode = PublicFuction.CNullToStr(row["供应商编码"]);
                p.Supplier = PublicFuction.CNullToStr(row["供应商"]);
                p.SupplierVersion = PublicFuction.CNullToStr(row["供应商版本"]);
                p.SupplyCycle = PublicFuction.CNullToStr(row["供货周期"]);
                p.UsePlace = PublicFuction.CNullToStr(row["使用位置"]);
                p.Remark = PublicFuction.CNullToStr(row["备注"]);
                //先验证数据是否合法,填入错误日志
                if (p.SAPCode == "")
                {
                    // i is the zero-based table index, so this row number is one less than the Num
                    // shown for the same row in Grid.
                    new Material().InsertInsertPartyErrorLog(p, "第" + i + "行SAP物料编码为空");
                    FailCount++;
                    continue;
                }

                //资产分类编码
                if (p.MaterialCode == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "资产分类编码为空");
                    FailCount++;
                    continue;
                }
                else
                {
                    // CheckMaterialCode must return exactly "1" for the code to pass; any other
                    // result fails the row.
                    if (new PartyAMaterialDetail().CheckMaterialCode(p.MaterialCode) != "1")
                    {
                        new Material().InsertInsertPartyErrorLog(p, "资产分类编码【" + p.MaterialCode + "】在资产名称管理中未找到对应的记录");
                        FailCount++;
                        continue;
                    }
                }

                //供应商编码
                if (p.SupplierCode == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "供应商编码为空");
                    FailCount++;
                    continue;
                }

                //供应商
                if (p.Supplier == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "供应商为空");
                    FailCount++;
                    continue;
                }

                //甲供材类型
                if (p.MaterialTypeName == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "甲供材类型为空");
                    FailCount++;
                    continue;
                }
                else
                {
                    // MaterialType holds the JSON text from GetMaterialTypeValue, so "0" here
                    // means no parameter matched the type name.
                    p.MaterialType = GetMaterialTypeValue(p.MaterialTypeName);
                    if (p.MaterialType == "0")
                    {
                        new Material().InsertInsertPartyErrorLog(p, "甲供材类型填写有误");
                        FailCount++;
                        continue;
                    }
                }

                //单位
                if (p.Unit == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "单位为空");
                    FailCount++;
                    continue;
                }

                //单价
                if (PublicFuction.CNullToStr(row["单价"]) == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "单价为空");
                    FailCount++;
                    continue;
                }

                //单位/最小单位换算比例
                if (p.UnitConvertRate == "")
                {
                    new Material().InsertInsertPartyErrorLog(p, "单位/最小单位换算比例为空");
                    FailCount++;
                    continue;
                }

                list.Add(p);
            }
            if (list.Count > 0)
            {
               
                // The batch counts as a whole: a positive code marks every listed row as saved;
                // otherwise every row is logged with code.Summary and added to FailCount.
                ReturnCode code = new Material().InsertPartyAList(list);
                if (code.Code > 0)
                {
                    SuccessCount = list.Count;
                }
                else
                {
                    new Material().InsertInsertPartyErrorLogList(list, code.Summary);
                    FailCount += list.Count;
                }
            }
            return SuccessCount + "," + FailCount;
        }
    }
}
