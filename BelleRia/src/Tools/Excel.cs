/*
 * Reads spreadsheets and a bank return text file into DataTables, and writes DataTables out as
 * Excel workbooks streamed to the current HTTP response. Loading goes either through an
 * Aspose.Cells Workbook export or through an OLE DB SELECT on one sheet. Each export method builds
 * a workbook, gives its header row a gray fill with white text, and hands it to Export, which
 * saves to a MemoryStream via WorkBookToExcelStream and copies it to the response in chunks with
 * Read. Before export, the file name gets an Excel extension and is percent-encoded by ToHexString
 * for the Content-Disposition header, while GetSheetName derives the sheet name from the decoded
 * name. ToExcel(DataTable) first reshapes the table through FormatData, which reads a column
 * layout from request fields (FormatColumns) and builds a string-only table with GetTable,
 * GetFormat and GetDataRow.
 */
using System.Collections.Generic;
using Aspose.Cells;
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Drawing;
using BelleRia.Base;
using BelleRia.Ado;
using System.Text;
namespace BelleRia.Tools
{
    public partial class Excel
    {

        private const int BufferSize = 4096;
        /// <summary>
        /// Read once, when the class is first used, from system parameter "901025" and converted by
        /// CNullToInt. When it equals 1, three of the single-table exports put an apostrophe in
        /// front of any value whose text begins with "=", so the written cell no longer starts with
        /// "=".
        /// </summary>
        private static readonly int excelTransfer = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("901025", "1"));
        /// <summary>
        /// 构造函数
        /// </summary>
        public Excel()
        {
        }

        /// <summary>
        /// 加载Excel转换为DataTable，不能导入扩充XLSX
        /// </summary>
        /// <param name="FilePath">文件全路径</param>
        /// <param name="SheetName">工作表名</param>
        /// <returns></returns>
        public DataTable Load(string FilePath, string SheetName)
        {
            // Loads the whole workbook, whatever sheet is asked for, then exports just one sheet.
            Workbook workbook = new Workbook(FilePath);
            // The name indexer gives null for a sheet that does not exist, and in that case the
            // first sheet is used instead of failing.
            Worksheet worksheet = workbook.Worksheets[SheetName] != null ? workbook.Worksheets[SheetName] : workbook.Worksheets[0];
            DataTable dt = new DataTable();
            // MaxRow and MaxColumn are zero-based indexes, hence the +1 counts; for data in A1:C10
            // they are 9 and 2, giving 10 rows by 3 columns. With true, the first row becomes the
            // column names, so the table holds 9 rows.
            dt = worksheet.Cells.ExportDataTable(0, 0, worksheet.Cells.MaxRow + 1, worksheet.Cells.MaxColumn + 1, true);
            return dt;
        }

        /// <summary>
        /// 加载Excel转换为DataTable，可以导入扩充XLSX
        /// </summary>
        /// <param name="FilePath">文件全路径</param>
        /// <param name="SheetName">工作表名</param>
        /// <returns></returns>
        public DataTable LoadNew(string FilePath, string SheetName)
        {
            DataTable dt = new DataTable();
            // OLE DB route through the ACE provider; the sheet is read as a table by SQL rather
            // than through Aspose.Cells.
            string strCon = "Provider=Microsoft.ACE.OLEDB.12.0;Excel 8.0;IMEX=1;DATABASE=" + FilePath;

            OleDbConnection myConn = new OleDbConnection(strCon);

            // SheetName must not be null, since its Length is read directly. An empty name means a
            // sheet is chosen from the workbook's schema.
            if (SheetName.Length == 0)
            {
                // 打开连接 
                myConn.Open();
                DataTable worksheets;
                // The schema lists each worksheet or named range of type TABLE, one row each, with
                // its name in TABLE_NAME.
                worksheets = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new Object[] { null, null, null, "TABLE" });

                if (worksheets.Rows.Count > 0)
                {
                    // The last schema row is taken, not the first.
                    SheetName = worksheets.Rows[worksheets.Rows.Count - 1]["TABLE_NAME"].ToString();
                    // Cuts everything after the first '$' but keeps the '$' itself; for example
                    // "Data$Print_Area" becomes "Data$". A '$' at position 0 is left alone because
                    // the test is > 0.
                    if (SheetName != null && SheetName.IndexOf('$') > 0)
                    {
                        SheetName = SheetName.Substring(0, SheetName.IndexOf('$') + 1);
                    }

                }
            }
            // Still empty when the schema had no TABLE rows; the fixed name "Sheet1$" is then
            // tried.
            if (SheetName.Length == 0)
            {
                SheetName = "Sheet1$";
            }

            // Removing ']' keeps the whole name inside the bracketed identifier, so the name
            // cannot end the brackets early.
            OleDbCommand myCommand = new OleDbCommand("SELECT * FROM [" + SheetName.Replace("]", string.Empty) + "]", myConn);
            OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(myCommand);
            // When a sheet name was passed in, the connection has not been opened yet; Fill then
            // opens it itself and closes it again afterwards.
            myDataAdapter.Fill(dt);
            myConn.Close();
            return dt;
        }

        /// <summary>
        /// 加载Excel转换为DataTable
        /// </summary>
        /// <param name="FilePath">文件全路径</param>
        /// <param name="connStr">连接字段串</param>
        /// <param name="SheetName">工作表名</param>
        /// <returns></returns>
        public DataTable Load(string FilePath, string connStr, string SheetName)
        {
            DataTable dt = new DataTable();
            string strCon = connStr;
            // Same sheet resolution and query as LoadNew, except the connection string comes
            // entirely from the caller.
            OleDbConnection myConn = new OleDbConnection(strCon);

            if (SheetName.Length == 0)
            {
                // 打开连接 
                myConn.Open();
                DataTable worksheets;
                worksheets = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new Object[] { null, null, null, "TABLE" });

                if (worksheets.Rows.Count > 0)
                {
                    SheetName = worksheets.Rows[worksheets.Rows.Count - 1]["TABLE_NAME"].ToString();
                    if (SheetName != null && SheetName.IndexOf('$') > 0)
                    {
                        SheetName = SheetName.Substring(0, SheetName.IndexOf('$') + 1);
                    }

                }
            }
            if (SheetName.Length == 0)
            {
                SheetName = "Sheet1$";
            }

            OleDbCommand myCommand = new OleDbCommand("SELECT * FROM [" + SheetName.Replace("]", string.Empty) + "]", myConn);
            OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(myCommand);
            myDataAdapter.Fill(dt);
            myConn.Close();
            return dt;
        }

        /// <summary>
        /// 加载Excel转换为DataSet
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataSet LoadDataSet(string FilePath)
        {
            Workbook objWorkbook = new Workbook(FilePath);
            DataSet objDataSet = new DataSet();

            foreach (Worksheet objWorksheet in objWorkbook.Worksheets)
            {
                // A sheet whose used range ends in row index 0 or column index 0 (or has no cells)
                // is skipped. As a result, each table added here spans at least two rows and two
                // columns of the sheet.
                if (objWorksheet.Cells.MaxRow <= 0 || objWorksheet.Cells.MaxColumn <= 0)
                {
                    continue;
                }

                //Export in DataTable with Column Headers
                DataTable objTable =
                    objWorksheet.Cells.ExportDataTable(0, 0, objWorksheet.Cells.MaxRow + 1, objWorksheet.Cells.MaxColumn + 1, true);

                //Adding DataTable to DataSet
                objDataSet.Tables.Add(objTable);
            }


            return objDataSet;




        }

        /// <summary>
        /// 加载Excel转换为DataTable[文件路径]
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable Load(string FileName)
        {
            // Reads only the first worksheet.
            Workbook excel = new Workbook(FileName);
            Worksheet worksheet = excel.Worksheets[0];
            DataTable tb = new DataTable();

            // ExportAsString makes every column a string column, so each cell arrives as its text.
            // ExportColumnName turns row 1 into the column names.
            ExportTableOptions eo = new ExportTableOptions();
            eo.ExportColumnName = true;
            eo.ExportAsString = true;

            tb = worksheet.Cells.ExportDataTable(0, 0, worksheet.Cells.MaxRow + 1, worksheet.Cells.MaxColumn + 1, eo);
            return tb;
        }

        /// <summary>
        /// 加载Excel转换为DataTable
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable LoadFromExcel(string FileName)
        {
            // Same result as Load(string).
            return Load(FileName);
        }

        /// <summary>
        /// 加载Excel转换为DataTable[文件流]
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable Load(Stream FileStream)
        {
            // Stream variant: reads the first sheet with a header row, but without the as-string
            // option, so column types follow the cell values.
            Workbook excel = new Workbook(FileStream);
            Worksheet worksheet = excel.Worksheets[0];
            DataTable tb = new DataTable();
            tb = worksheet.Cells.ExportDataTable(0, 0, worksheet.Cells.MaxRow + 1, worksheet.Cells.MaxColumn + 1, true);
            return tb;
        }

        /// <summary>
        /// Parses a bank return text file into rows of card number, offer date, returned amount,
        /// result and, for one company, a room number. The line layout depends on the current
        /// company.
        /// </summary>
        public DataTable LoadFromTxt(string FileName)
        {
            DataTable dt = new DataTable();
            // The always-false WHERE clause returns no rows, so only the five column names are
            // expected in dt; the loops below fill them by name.
            DataSource.Query("select '' As 银行卡号,'' As 报盘日期, '' As 回盘金额,'' As 回盘结果,'' as 房号 Where 1<>1 ", null, dt);

            //读取日志文本文件
            StreamReader reader = new StreamReader(FileName, System.Text.Encoding.Default);

            // The reader above decodes with the system's default ANSI code page, not UTF-8.
            string line;
            string date = string.Empty;


            #region 指定公司处理

            // Space-separated layout, used only when the current company's ID is 221; every other
            // company uses the comma layout below.
            if (SystemCompany.Company.CompanyID == 221)
            {
                while ((line = reader.ReadLine()) != null)
                {
                    // Runs of spaces give empty entries here; the loop below packs the non-empty
                    // tokens into columns.
                    string[] arr = line.Split(' ');
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    // Lines starting with "304" carry the date for the data lines that follow. The
                    // date is the 8 characters starting 16 from the end of the trimmed line; for a
                    // 40-character line that is Substring(24, 8).
                    if (line.StartsWith("304", StringComparison.Ordinal))
                    {
                        date = line.Trim().Substring(line.Trim().Length - 16, 8);
                        continue;
                    }
                    // Only seven slots exist, so a data line must have at most seven non-empty
                    // tokens. The code also reads tokens 1, 2, 4 and 5, so it needs at least six.
                    string[] columns = new string[7];
                    int a = 0;
                    for (int k = 0; k < arr.Length; k++)
                    {
                        if (arr[k] != "")
                        {
                            columns[a] = arr[k];
                            a++;
                        }
                    }
                    DataRow dr = dt.NewRow();
                    dr["银行卡号"] = columns[2];
                    dr["报盘日期"] = date;
                    // Drops the last two characters and multiplies by 100. For example, "15.0000"
                    // becomes "15.00" and then 1500.00.
                    dr["回盘金额"] = (PublicFuction.CNullToDec(columns[1].Substring(0, columns[1].Length - 2)) * 100).ToString();
                    // Skips the first 8 characters of the fifth token and converts the rest with
                    // CNullToInt64; for "ABCDEFGH00123" the text "00123" is converted.
                    dr["房号"] = PublicFuction.CNullToInt64(columns[4].Substring(8, columns[4].Length - 8));
                    dr["回盘结果"] = columns[5];
                    dt.Rows.Add(dr);
                }
            }
            #endregion

            #region 其他公司处理
            else
            {
                // Comma-separated layout for every other company.
                while ((line = reader.ReadLine()) != null)
                {
                    string[] arr = line.Split(',');

                    // Short lines are headers or summaries, not data. If one has at least three
                    // fields, its third field becomes the date for the data lines after it.
                    if (arr.Length < 8)
                    {
                        if (arr.Length > 2)
                        {
                            date = arr[2];
                        }
                        continue;
                    }

                    // Data lines are read up to field index 23, so each line with 8 or more fields
                    // must have at least 24.
                    DataRow dr = dt.NewRow();
                    dr["银行卡号"] = arr[4];
                    dr["报盘日期"] = date;
                    dr["回盘金额"] = arr[10];
                    dr["回盘结果"] = arr[23];
                    dt.Rows.Add(dr);
                }
            }
            #endregion

            // The reader is closed only on this path, after both loops finish.
            reader.Close();
            return dt;
        }

        /// <summary>
        /// 导出Excel表格
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FileName"></param>
        public void ToExcel(DataSet ds, string FileName)
        {
            // The name as passed is kept for the sheet names; FileName itself gets the extension
            // and then the encoding.
            string xFileName = FileName;
            string excelTail;
            SaveFormat excelFormat;
            // ".xlsx" is tested before ".xls" because ".xls" is contained in ".xlsx". A match at
            // index 0 does not count, and a name with neither extension falls back to xlsx.
            if (FileName.ToLower().IndexOf(".xlsx") > 0)
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            else if (FileName.ToLower().IndexOf(".xls") > 0)
            {
                excelTail = ".xls";
                excelFormat = SaveFormat.Excel97To2003;
            }
            else
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            // The extension is appended only when no ".xls" appears after the first character, so
            // "Report" becomes "Report.xlsx" and "Report.xls" stays as it is.
            if (FileName.ToLower().IndexOf(".xls") <= 0)
            {
                FileName = FileName + excelTail;
            }

            Workbook xTable = new Workbook();




            // One worksheet for each table, in DataSet order.
            for (int j = 0, m = ds.Tables.Count; j < m; j++)
            {



                // Only the first worksheet exists in a new workbook, so a sheet is added for each
                // further table.
                Worksheet objWorksheet = j < xTable.Worksheets.Count ? xTable.Worksheets[j] : xTable.Worksheets[xTable.Worksheets.Add()];
                DataTable dt = ds.Tables[j];
                Cells cellsColl = objWorksheet.Cells;
                // The header style starts from A1's current style. It is set on the header cells
                // before the import, which writes only the values.
                Aspose.Cells.Style styleTitle = cellsColl["A1"].GetStyle();
                styleTitle.Pattern = BackgroundType.Solid;
                styleTitle.ForegroundColor = Color.Gray;
                styleTitle.BackgroundColor = Color.Gray;
                styleTitle.Font.Color = Color.White;
                for (int i = 0, n = dt.Columns.Count; i < n; i++)
                {
                    cellsColl[0, i].SetStyle(styleTitle);
                }

                // Writes the column names in row 1 and the data from row 2.
                objWorksheet.Cells.ImportDataTable(dt, true, "A1");
                objWorksheet.AutoFitColumns();
                objWorksheet.AutoFitRows();
                // Tables after the first get their index appended, which keeps sheet names
                // distinct. For "Report.xlsx", the second table's sheet is "Report1", because
                // GetSheetName returns short names unchanged except for the extension.
                objWorksheet.Name = GetSheetName(xFileName, j) + (j > 0 ? j.ToString() : string.Empty);

            }
            // The encoded name is used only in the response header; sheet names come from the
            // unencoded name.
            FileName = ToHexString(FileName);
            Export(xTable, FileName, excelFormat);
        }

        /// <summary>
        /// 导出流Excel表格
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FileName"></param>
        public void ToExcelFast(HtmlForm Cons, DataTable dt1, DataTable dt2, string FileName)
        {
            // Forwards to the overload that takes the file name first; the form is not used.
            ToExcelFast(FileName, dt1, dt2);
        }

        public void ToExcelFast(string FileName, DataTable dt1, DataTable dt2)
        {
            // The name is URL-decoded here and percent-encoded again by ToHexString before export.
            // This lets callers pass either an encoded or a plain name.
            FileName = HttpUtility.UrlDecode(FileName);
            string xFileName = FileName;

            string excelTail;
            SaveFormat excelFormat;
            // More than 65000 rows in the first table forces xlsx, because an .xls sheet holds at
            // most 65536 rows. Only dt1's row count is checked.
            if ((dt1.Rows.Count > 65000) || FileName.ToLower().IndexOf(".xlsx") > 0)
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            else if (FileName.ToLower().IndexOf(".xls") > 0)
            {
                excelTail = ".xls";
                excelFormat = SaveFormat.Excel97To2003;
            }
            else
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            if (FileName.ToLower().IndexOf(".xls") <= 0)
            {
                FileName = FileName + excelTail;
            }

            Workbook xTable = new Workbook();
            Aspose.Cells.Worksheet objWorksheet = xTable.Worksheets[0];
            // Both tables go onto the first and only worksheet.
            objWorksheet.Cells.ImportDataTable(dt1, true, 0, 0);
            Cells cellsColl = objWorksheet.Cells;
            Aspose.Cells.Style styleTitle = cellsColl[0, 0].GetStyle();
            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            styleTitle.Font.Color = Color.White;
            for (int i = 0, n = dt1.Columns.Count; i < n; i++)
            {
                cellsColl[0, i].SetStyle(styleTitle);
            }

            // The second table is written below the first, starting on the row after its last
            // data row.
            int dt2Row = dt1.Rows.Count + 1;
            // For example, with 5 rows in dt1, its header is row 0 and its data fills rows 1–5, so
            // dt2's header lands on row 6 with no blank row between.
            objWorksheet.Cells.ImportDataTable(dt2, true, dt2Row, 0);

            // Reuses the same style object, already set up for dt1's header, for dt2's header row.
            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            styleTitle.Font.Color = Color.White;
            for (int i = 0, n = dt2.Columns.Count; i < n; i++)
            {
                cellsColl[dt2Row, i].SetStyle(styleTitle);
            }

            objWorksheet.AutoFitColumns();
            objWorksheet.AutoFitRows();

            FileName = ToHexString(FileName);
            // Sheet name uses index 1 and gets no suffix, since there is only one sheet.
            objWorksheet.Name = GetSheetName(xFileName, 1);
            Export(xTable, FileName, excelFormat);

        }

        /// <summary>
        /// 导出流Excel表格
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FileName"></param>
        public void ToExcelFast(DataTable dt, string FileName)
        {
            FileName = HttpUtility.UrlDecode(FileName);
            string xFileName = FileName;
            string excelTail;
            SaveFormat excelFormat;
            if ((dt.Rows.Count > 65000) || FileName.ToLower().IndexOf(".xlsx") > 0)
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            else if (FileName.ToLower().IndexOf(".xls") > 0)
            {
                excelTail = ".xls";
                excelFormat = SaveFormat.Excel97To2003;
            }
            else
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            if (FileName.ToLower().IndexOf(".xls") <= 0)
            {
                FileName = FileName + excelTail;
            }

            Workbook xTable = new Workbook();
            Worksheet objWorksheet = xTable.Worksheets[0];

            // This changes the caller's DataTable in place, so the apostrophes stay in dt after
            // the export.
            if (excelTransfer == 1)
            {
                foreach (DataRow dtrow in dt.Rows)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Every column is checked by its text form; a DBNull gives an empty string
                        // and is left unchanged.
                        if (dtrow[i].ToString().StartsWith("="))
                        {
                            dtrow[i] = "'" + dtrow[i];
                        }
                    }

                }
            }
            // Header at row 0, data from row 1.
            objWorksheet.Cells.ImportDataTable(dt, true, 0, 0);
            Cells cellsColl = objWorksheet.Cells;

            Aspose.Cells.Style styleTitle = cellsColl[0, 0].GetStyle();
            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            styleTitle.Font.Color = Color.White;
            for (int i = 0, n = dt.Columns.Count; i < n; i++)
            {
                cellsColl[0, i].SetStyle(styleTitle);
            }

            objWorksheet.AutoFitColumns();
            objWorksheet.AutoFitRows();

            FileName = ToHexString(FileName);
            objWorksheet.Name = GetSheetName(xFileName, 1);

            Export(xTable, FileName, excelFormat);
        }

        /// <summary>
        /// 导出流Excel表格
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FileName"></param>
        public void ToExcelFastTitle(DataTable dt, string FileName, string titleName)
        {
            FileName = HttpUtility.UrlDecode(FileName);
            string xFileName = FileName;
            string excelTail;
            SaveFormat excelFormat;
            if ((dt.Rows.Count > 65000) || FileName.ToLower().IndexOf(".xlsx") > 0)
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            else if (FileName.ToLower().IndexOf(".xls") > 0)
            {
                excelTail = ".xls";
                excelFormat = SaveFormat.Excel97To2003;
            }
            else
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            if (FileName.ToLower().IndexOf(".xls") <= 0)
            {
                FileName = FileName + excelTail;
            }

            Workbook xTable = new Workbook();
            Aspose.Cells.Worksheet objWorksheet = xTable.Worksheets[0];

            if (excelTransfer == 1)
            {
                foreach (DataRow dtrow in dt.Rows)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        if (dtrow[i].ToString().StartsWith("="))
                        {
                            dtrow[i] = "'" + dtrow[i];
                        }
                    }

                }
            }
            // Data import starts at row 1, which leaves row 0 for the title.
            objWorksheet.Cells.ImportDataTable(dt, true, 1, 0);
            Cells cellsColl = objWorksheet.Cells;

            // The title goes into cell C1 (row 0, column 2), and it is not merged or styled.
            cellsColl[0, 2].PutValue(titleName);

            // The gray header is on row 1, where the column names were imported.
            Aspose.Cells.Style styleTitle = cellsColl[1, 0].GetStyle();
            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            styleTitle.Font.Color = Color.White;
            for (int i = 0, n = dt.Columns.Count; i < n; i++)
            {
                cellsColl[1, i].SetStyle(styleTitle);
            }

            objWorksheet.AutoFitColumns();
            objWorksheet.AutoFitRows();

            FileName = ToHexString(FileName);
            objWorksheet.Name = GetSheetName(xFileName, 1);

            Export(xTable, FileName, excelFormat);
        }

        public void ToExcelFast(DataTable dt, string FileName, List<TitleContent> TitleContents)
        {
            FileName = HttpUtility.UrlDecode(FileName);
            string xFileName = FileName;
            string excelTail;
            SaveFormat excelFormat;
            if ((dt.Rows.Count > 65000) || FileName.ToLower().IndexOf(".xlsx") > 0)
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            else if (FileName.ToLower().IndexOf(".xls") > 0)
            {
                excelTail = ".xls";
                excelFormat = SaveFormat.Excel97To2003;
            }
            else
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            if (FileName.ToLower().IndexOf(".xls") <= 0)
            {
                FileName = FileName + excelTail;
            }

            Workbook xTable = new Workbook();
            Aspose.Cells.Worksheet objWorksheet = xTable.Worksheets[0];

            if (excelTransfer == 1)
            {
                foreach (DataRow dtrow in dt.Rows)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        if (dtrow[i].ToString().StartsWith("="))
                        {
                            dtrow[i] = "'" + dtrow[i];
                        }
                    }

                }
            }
            Cells cells = objWorksheet.Cells;
            // Each item writes into row 0 or row 1, according to its Index; items with any other
            // Index are ignored. Two items with the same Index and side write the same cell, and
            // the later one wins.
            if (TitleContents != null && TitleContents.Count > 0)
            {
                foreach (TitleContent item in TitleContents)
                {
                    // Index 1 is a title centered over all columns of row 0.
                    if (item.Index == 1)
                    {
                        //第一行标题
                        cells[0, 0].PutValue(item.Content);
                        // Styles.Add returns the index of the new style, so each item gets its own
                        // style instead of changing a shared one.
                        Aspose.Cells.Style style = xTable.Styles[xTable.Styles.Add()];//新增样式 
                        style.HorizontalAlignment = TextAlignmentType.Center;//文字居中 
                        style.Font.Name = item.FontType;//文字字体 
                        style.Font.Size = item.FontSize;//文字大小 
                        style.IsJustifyDistributed = true;//两端分布 
                        cells[0, 0].SetStyle(style);

                        cells.Merge(0, 0, 1, dt.Columns.Count);
                    }
                    else if (item.Index == 2)
                    {
                        //第二行注释
                        if (item.StartCount == 0)
                        {
                            cells[1, 0].PutValue(item.Content);
                            Aspose.Cells.Style style = xTable.Styles[xTable.Styles.Add()];//新增样式 
                            style.HorizontalAlignment = TextAlignmentType.Left;//文字左对齐 
                            style.Font.Name = item.FontType;//文字字体 
                            style.Font.Size = item.FontSize;//文字大小 
                            style.IsJustifyDistributed = true;//两端分布 
                            cells[1, 0].SetStyle(style);

                            // Index 2 with StartCount 0 fills the left 3/5 of row 1, using integer
                            // division. With 10 columns it merges columns 0–5; with 7 columns,
                            // 21/5 = 4, so it merges columns 0–3.
                            cells.Merge(1, 0, 1, 3 * dt.Columns.Count / 5);
                        }
                        else
                        {
                            // Any other StartCount fills the rest of row 1, right-aligned. With 10
                            // columns it starts at column 6 and spans 4 columns; with 7 columns it
                            // starts at 4 and spans 3.
                            cells[1, 3 * dt.Columns.Count / 5].PutValue(item.Content);
                            Aspose.Cells.Style style = xTable.Styles[xTable.Styles.Add()];//新增样式 
                            style.HorizontalAlignment = TextAlignmentType.Right;//文字右对齐 
                            style.Font.Name = item.FontType;//文字字体 
                            style.Font.Size = item.FontSize;//文字大小 
                            style.IsJustifyDistributed = true;//两端分布 
                            cells[1, 3 * dt.Columns.Count / 5].SetStyle(style);

                            cells.Merge(1, 3 * dt.Columns.Count / 5, 1, dt.Columns.Count - 3 * dt.Columns.Count / 5);
                        }
                    }
                }


            }

            // The data always starts at row 2, so rows 0 and 1 stay blank when no title items are
            // given.
            objWorksheet.Cells.ImportDataTable(dt, true, 2, 0);
            Aspose.Cells.Style styleTitle = cells[2, 0].GetStyle();
            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            styleTitle.Font.Color = Color.White;
            for (int i = 0, n = dt.Columns.Count; i < n; i++)
            {
                cells[2, i].SetStyle(styleTitle);
            }

            objWorksheet.AutoFitColumns();
            objWorksheet.AutoFitRows();

            FileName = ToHexString(FileName);
            objWorksheet.Name = GetSheetName(xFileName, 1);

            Export(xTable, FileName, excelFormat);
        }

        public void ToExcelFastForMaterialInventory(DataTable dt, string FileName, DataTable dtTable)
        {
            FileName = HttpUtility.UrlDecode(FileName);
            string xFileName = FileName;
            string excelTail;
            SaveFormat excelFormat;
            if ((dt.Rows.Count > 65000) || FileName.ToLower().IndexOf(".xlsx") > 0)
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            else if (FileName.ToLower().IndexOf(".xls") > 0)
            {
                excelTail = ".xls";
                excelFormat = SaveFormat.Excel97To2003;
            }
            else
            {
                excelTail = ".xlsx";
                excelFormat = SaveFormat.Excel2007Xlsx;
            }
            if (FileName.ToLower().IndexOf(".xls") <= 0)
            {
                FileName = FileName + excelTail;
            }

            Workbook xTable = new Workbook();
            Aspose.Cells.Worksheet objWorksheet = xTable.Worksheets[0];

            // Data header on row 2; rows 0 and 1 hold the plan details written below.
            objWorksheet.Cells.ImportDataTable(dt, true, 2, 0);
            Cells cellsColl = objWorksheet.Cells;

            // Labels sit in A1, A2, H1 and H2, with their values beside them in columns B and I.
            cellsColl[0, 0].PutValue("盘点计划名称:");
            cellsColl[1, 0].PutValue("仓库名称:");
            cellsColl[0, 7].PutValue("计划开始时间:");
            cellsColl[1, 7].PutValue("计划结束时间:");
            // dtTable must have at least one row and the columns PlanName, StoreHouseName,
            // SatrtDate and EndDate, spelled exactly so; only its first row is used.
            cellsColl[0, 1].PutValue(PublicFuction.CNullToStr(dtTable.Rows[0]["PlanName"]));
            cellsColl[1, 1].PutValue(PublicFuction.CNullToStr(dtTable.Rows[0]["StoreHouseName"]));
            cellsColl[0, 8].PutValue(PublicFuction.CNullToDateString(dtTable.Rows[0]["SatrtDate"]));
            cellsColl[1, 8].PutValue(PublicFuction.CNullToDateString(dtTable.Rows[0]["EndDate"]));


            Aspose.Cells.Style styleTitle = cellsColl[2, 0].GetStyle();
            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = Color.Gray;
            styleTitle.BackgroundColor = Color.Gray;
            styleTitle.Font.Color = Color.White;
            for (int i = 0, n = dt.Columns.Count; i < n; i++)
            {
                cellsColl[2, i].SetStyle(styleTitle);
            }

            objWorksheet.AutoFitColumns();
            objWorksheet.AutoFitRows();

            FileName = ToHexString(FileName);
            objWorksheet.Name = GetSheetName(xFileName, 1);

            Export(xTable, FileName, excelFormat);
        }


        /// <summary>
        /// Workbook转换为Excel保存
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="fso"></param>
        /// <returns></returns>
        public static Stream WorkBookToExcelStream(Workbook workbook, SaveFormat fso)
        {
            try
            {
                // The caller owns the returned stream and must close it, as Export does in its
                // finally block.
                MemoryStream WorkBookStream = new MemoryStream();

                workbook.Save(WorkBookStream, fso);
                // Rewinds after saving so a reader starts at the first byte; Read relies on this.
                WorkBookStream.Seek(0, System.IO.SeekOrigin.Begin);

                return WorkBookStream;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public static void Export(Workbook workbook, string textname)
        {

            // Always xlsx here, and textname goes into the header exactly as given, without
            // ToHexString.
            Export(workbook, textname, SaveFormat.Excel2007Xlsx);

        }

        private static void Export(Workbook workbook, string textname, SaveFormat fso)
        {
            // 输出

            HttpResponse response = System.Web.HttpContext.Current.Response;

            // Clears anything already buffered so the response carries only the workbook.
            response.Clear();
            response.Buffer = true;
            response.AddHeader("Connection", "Keep-Alive");
            response.Charset = "UTF8";
            response.ContentEncoding = Encoding.UTF8;
            // The same content type is sent for both .xls and .xlsx output.
            response.ContentType = "application/vnd.ms-excel";

            // textname must already be fit for a header value; the instance exports pass the
            // ToHexString result.
            response.AppendHeader("Content-Disposition", "attachment;filename=" + textname);

            Stream fs = null;
            try
            {
                // Read sets Content-Length from the stream's length and copies the bytes.
                fs = WorkBookToExcelStream(workbook, fso);
                Read(fs, response);

            }
            catch (Exception ex)
            {

                // On failure the message is written into the response body, which still carries
                // the attachment headers set above.
                System.Web.HttpContext.Current.Response.Write("Error : " + ex.Message);
            }
            finally
            {

                // 关闭流...
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
            // Response.End stops the request by raising ThreadAbortException, so code after an
            // export call in the caller does not run.
            response.Flush();
            response.End();

        }

        /// <summary>
        /// 从IO流读取文件
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="response"></param>
        public static void Read(Stream fs, HttpResponse response)
        {

            // Copies the stream in 10000-byte chunks, flushing after each one.
            byte[] bytes = new byte[10000];
            int i;
            long initialLength = fs.Length;
            // The length is taken once, up front, so fs must report its length and be positioned
            // at its start.
            response.AddHeader("Content-Length", initialLength.ToString());

            while (initialLength > 0)
            {

                // Stops copying as soon as the client disconnects, instead of writing the
                // remaining chunks.
                if (response.IsClientConnected)
                {
                    i = fs.Read(bytes, 0, 10000);
                    response.OutputStream.Write(bytes, 0, i);
                    response.Flush();

                    // For a 25000-byte stream, the loop reads 10000, 10000 and then 5000, reaching
                    // 0 and stopping.
                    initialLength -= i;
                }
                else
                {
                    // prevents the while loop from continuing if the client isn't connected
                    initialLength = -1;
                }
            }
            bytes = null;

        }


        public void ToExcelFast(HtmlForm Cons, DataTable dt, string FileName)
        {

            // Forwards without reshaping; the form is not used.
            ToExcelFast(dt, FileName);
        }

        public void ToExcelFast(HtmlForm Cons, DataTable dt, string FileName, List<TitleContent> titleContents)
        {

            ToExcelFast(dt, FileName, titleContents);
        }

        /// <summary>
        /// 导出流Excel表格
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FileName"></param>
        public void ToExcel(DataTable dt, string FileName)
        {
            // Reshapes the table according to the request's column layout before export. With no
            // layout in the request, dt is exported as it is.
            DataTable newDt = this.FormatData(dt);

            this.ToExcelFast(newDt, FileName);
        }

        public void ToExcel(HtmlForm Cons, DataTable dt, string FileName)
        {
            DataTable newDt = this.FormatData(dt);

            this.ToExcelFast(newDt, FileName);
        }
        private string GetSheetName(string SheetName, int i)
        {
            // The decoded name has its hyphens removed, then is shortened and stripped of its
            // extension.
            SheetName = HttpUtility.UrlDecode(SheetName).Replace("-", string.Empty);

            // Names over 20 characters become their first 18 characters, then the index, then
            // "...". With index 1, a 25-character name becomes 22 characters.
            if (SheetName.Length > 20)
            {
                SheetName = string.Format("{0}{1}...", SheetName.Substring(0, 18), i);
            }
            else
            {
                string.Format("{0}{1}...", SheetName, i);
            }

            // Only names that kept their extension lose it here, for example "Sales-Report.xlsx"
            // becomes "SalesReport.xlsx" and then "SalesReport". A shortened name usually no
            // longer has it.
            if (SheetName.Contains(".xlsx") || SheetName.Contains(".xls"))
            {
                SheetName = SheetName.Replace(".xlsx", "").Replace(".xls", "");
            }

            return SheetName;
        }

        public void FormatRequest(ref string Condition, ref string FileName)
        {
            HttpRequest Request = HttpContext.Current.Request;

            // Condition is replaced whenever the field is present, even when it is empty.
            // Request[...] searches the query string, form, cookies and server variables.
            Condition = (Request["jzr_Grid_Condition"] != null) ? Request["jzr_Grid_Condition"].ToString() : Condition;
            // FileName, on the other hand, is replaced only when the field is present and
            // non-empty.
            FileName = (Request["jzr_Grid_FileName"] != null && !string.IsNullOrEmpty(Request["jzr_Grid_FileName"].ToString())) ? Request["jzr_Grid_FileName"].ToString() : FileName;
        }

        /// <summary>
        /// 动态导出列相关东西
        /// </summary>
        /// <param name="Columns">动态导出列集合</param>
        /// <param name="Values">动态导出列值集合(没有值的话Excel导出为空，有具体有针对性的格式化值存在)</param>
        /// <param name="Formats">动态导出列格式化集合(该列没有格式化需要)</param>
        public void FormatColumns(out string[] Columns, out string[] Values, out string[] Formats)
        {
            HttpRequest Request = HttpContext.Current.Request;

            // Reads the layout from the jzr_Grid_Format field; a missing field gives an empty
            // string and therefore no columns.
            string Format = (Request["jzr_Grid_Format"] != null) ? Request["jzr_Grid_Format"].ToString() : string.Empty;

            // Each segment between separators describes one output column.
            string[] Formats2 = Format.Split(PublicFunction.ars);

            StringBuilder column = new StringBuilder();
            StringBuilder value = new StringBuilder();
            StringBuilder format = new StringBuilder();

            for (int i = 0; i < Formats2.Length; i++)
            {
                string f = Formats2[i].Trim();

                if (string.IsNullOrEmpty(f)) continue;

                // Each segment is parsed into keys N (column name), V (source column or columns,
                // comma-separated) and F (format string).
                Hashtable ht = PublicFunction.Str2HashTable(f);

                // Segments without a name are skipped, and their V and F values with them.
                if (ht["N"] == null || string.IsNullOrEmpty(ht["N"].ToString().Trim())) continue;

                string n = ht["N"].ToString().Trim();
                string v = (ht["V"] != null && !string.IsNullOrEmpty(ht["V"].ToString())) ? ht["V"].ToString().Trim() : string.Empty;

                string t = (ht["F"] != null && !string.IsNullOrEmpty(ht["F"].ToString())) ? ht["F"].ToString().Trim() : string.Empty;


                // Every entry is followed by the separator, so the three arrays stay the same
                // length and index-aligned.
                column.Append(n + PublicFunction.ars);
                value.Append(v + PublicFunction.ars);
                format.Append(t + PublicFunction.ars);
            }

            // The trailing separator gives each array an extra empty last element. Two entries
            // give three elements, and no entries give a single empty string.
            Columns = column.ToString().Split(PublicFunction.ars);
            Values = value.ToString().Split(PublicFunction.ars);
            Formats = format.ToString().Split(PublicFunction.ars);
        }

        public DataTable FormatData(DataTable dt)
        {
            string[] Columns;
            string[] Values;
            string[] Formats;

            //格式化列数值
            this.FormatColumns(out Columns, out Values, out Formats);

            // A single empty element means the request listed no columns, so dt is returned
            // unchanged.
            if (Columns.Length == 1 && string.IsNullOrEmpty(Columns[0])) return dt;

            return this.GetTable(dt, Columns, Values, Formats);
        }

        /// <summary>
        /// 动态生成可导出列的数据表
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Columns">动态导出列名集合</param>
        /// <param name="Values">动态导出列值集合(没有值为空，有具体有针对性的格式化值存在)</param>
        /// <param name="Formats">动态导出列格式化集合(该列没有格式化需要)</param>
        /// <returns></returns>
        public DataTable GetTable(DataTable dt, string[] Columns, string[] Values, string[] Formats)
        {
            // Builds a new table; the source table is only read.
            DataTable dt2 = new DataTable();

            for (int j = 0; j < Columns.Length; j++)
            {
                string column = Columns[j];

                // Every output column is typed as string. Empty names, such as the trailing
                // element, are skipped, and a repeated name makes Columns.Add throw.
                if (!string.IsNullOrEmpty(column)) dt2.Columns.Add(new DataColumn(column, System.Type.GetType("System.String")));
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt2.NewRow();

                for (int j = 0; j < Columns.Length; j++)
                {
                    string column = Columns[j]; string value = Values[j]; string format = Formats[j];

                    if (!string.IsNullOrEmpty(column))
                    {
                        switch (column)
                        {
                            // Serial-number columns get the 1-based row position, so the third row
                            // gets 3, whatever V or F say.
                            case "序":
                            case "#":
                            case "序号":

                                dr[column] = i + 1;

                                continue;

                            default:

                                // With a format, the comma-separated V names fill its
                                // placeholders. Without one, V names a single source column, or
                                // gives an empty string when empty. For example, F "{0}-{1}" with
                                // V "A,B" yields A's value, "-" and B's value.
                                dr[column] = (!string.IsNullOrEmpty(format)) ? GetFormat(format, value.Split(','), dt.Rows[i]) : ((string.IsNullOrEmpty(value)) ? string.Empty : GetDataRow(dt.Rows[i], value));

                                break;
                        }
                    }
                }

                dt2.Rows.Add(dr);
            }

            return dt2;
        }

        public DataTable GetTable(DataTable dt, List<string> en, List<string> cn)
        {
            // Goes backwards so that removing a column does not shift the indexes still to be
            // visited.
            for (int j = dt.Columns.Count - 1; j >= 0; j--)
            {
                string[] title = new string[] { "" };

                // Columns whose names appear in en are renamed to the cn entry at the same
                // position, and all other columns are removed. This changes the caller's table,
                // which is also the one returned.
                int index = en.IndexOf(dt.Columns[j].ColumnName);
                if (index >= 0)
                {
                    dt.Columns[j].ColumnName = cn[index];
                }
                else
                {
                    //判断动态导出列中是否完全包含原数据表列中，不包含就移除原数据表中的列
                    dt.Columns.Remove(dt.Columns[j]);
                }
            }

            //设置修改后列的顺序
            for (int j = 0; j < cn.Count; j++)
            {
                // Orders the columns as listed in cn. Every name in cn must now exist, because the
                // indexer returns null for a missing name and SetOrdinal would then fail.
                dt.Columns[cn[j]].SetOrdinal(j);
            }

            return dt;
        }


        /// <summary>
        /// 获取格式化后的值
        /// </summary>
        /// <param name="Format">格式化标准</param>
        /// <param name="Values">相关值集合</param>
        /// <returns></returns>
        public string GetFormat(string Format, string[] Values, DataRow dr)
        {
            // With no value names, the format string itself is returned as the cell text.
            if (Values.Length == 1 && string.IsNullOrEmpty(Values[0])) return Format;

            //共有几个有效值
            int Length = (string.IsNullOrEmpty(Values[Values.Length - 1])) ? Values.Length - 1 : Values.Length;

            // Between one and five values fill placeholders {0} to {4}.
            switch (Length)
            {
                case 1:

                    return string.Format(Format, GetDataRow(dr, Values[0]));

                case 2:

                    return string.Format(Format, GetDataRow(dr, Values[0]), GetDataRow(dr, Values[1]));

                case 3:

                    return string.Format(Format, GetDataRow(dr, Values[0]), GetDataRow(dr, Values[1]), GetDataRow(dr, Values[2]));

                case 4:

                    return string.Format(Format, GetDataRow(dr, Values[0]), GetDataRow(dr, Values[1]), GetDataRow(dr, Values[2]), GetDataRow(dr, Values[3]));

                case 5:

                    return string.Format(Format, GetDataRow(dr, Values[0]), GetDataRow(dr, Values[1]), GetDataRow(dr, Values[2]), GetDataRow(dr, Values[3]), GetDataRow(dr, Values[4]));


                // More than five values leave the format string unfilled.
                default:

                    return Format;
            }
        }

        /// <summary>
        /// 获取数据行中的具体值
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="Column"></param>
        /// <returns></returns>
        public object GetDataRow(DataRow dr, string Column)
        {
            // DateTime columns are shown as text with as much precision as needed. Midnight, or an
            // empty value, gives only the date; zero seconds gives hours and minutes, so 14:30:00
            // shows as "yyyy-MM-dd HH:mm" and 14:30:15 also shows seconds. A column name not in
            // the table gives an empty string.
            if (dr.Table.Columns.Contains(Column) && dr.Table.Columns[Column].DataType.Name.Equals("DateTime"))
            {
                // This test relies on CNullToDate returning an empty string for an empty value, in
                // which case the empty date text is returned.
                if (PublicFuction.CNullToDate(dr[Column], "HH:mm:ss").Equals("00:00:00") || PublicFuction.CNullToDate(dr[Column], "yyyy-MM-dd").Equals(string.Empty))
                    return PublicFuction.CNullToDate(dr[Column], "yyyy-MM-dd");
                else if (PublicFuction.CNullToDate(dr[Column], "ss").Equals("00"))
                    return PublicFuction.CNullToDate(dr[Column], "yyyy-MM-dd HH:mm");
                else
                    return PublicFuction.CNullToDate(dr[Column], "yyyy-MM-dd HH:mm:ss");
            }
            else
                return (dr.Table.Columns.Contains(Column)) ? dr[Column] : string.Empty;
        }


        /// <summary>
        /// 判断字符是否已经被编码
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static bool IsToHexString(string s)
        {
            // True only when no character would be changed by ToHexString.
            char[] chars = s.ToCharArray();

            for (int i = 0; i < chars.Length; i++)
            {
                if (NeedToEncode(chars[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 字符串转化成utf8格式的字符串（%........） 
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ToHexString(string s)
        {
            // Percent-encodes each character that NeedToEncode flags, writing the UTF-8 bytes of
            // that one character; other characters are copied as they are.
            char[] chars = s.ToCharArray();
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < chars.Length; i++)
            {
                // For example, a space becomes "%20" and the character 中 becomes "%e4%b8%ad".
                bool needToEncode = NeedToEncode(chars[i]);
                if (needToEncode)
                {
                    string encodedString = ToHexString(chars[i]);
                    builder.Append(encodedString);
                }
                else
                {
                    builder.Append(chars[i]);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 判断该字符是否需要进行编码
        /// </summary>
        /// <param name="chr"></param>
        /// <returns></returns>
        private static bool NeedToEncode(char chr)
        {
            // '%' is not in this list, so it is encoded too; this makes an already-encoded name
            // come out encoded twice.
            string reservedChars = "$-_.+!*'(),@=&";

            // Any character above 127 is encoded, so letters and digits pass through unencoded
            // only in the ASCII range.
            if (chr > 127) return true;

            if (char.IsLetterOrDigit(chr) || reservedChars.IndexOf(chr) >= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 支持中文字符的编码
        /// </summary>
        /// <param name="chr"></param>
        /// <returns></returns>
        private static string ToHexString(char chr)
        {
            // Encodes one character to UTF-8, giving one to three bytes for characters in the
            // basic range.
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] encodedBytes = utf8.GetBytes(chr.ToString());
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // Convert.ToString with base 16 gives lowercase hex without zero padding.
                builder.AppendFormat("%{0}", Convert.ToString(encodedBytes[i], 16));
            }
            return builder.ToString();
        }
        /// <summary>
        /// 转换列名导出Excel
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="FileName"></param>
        public void ToExcelChangeColName(Dictionary<string, string> dic, DataTable dt, string FileName)
        {
            // Collects every dictionary value in key order; these become the exported columns.
            ArrayList arr = new ArrayList();
            foreach (string key in dic.Keys)
            {
                if (dt.Columns.Contains(key))
                {
                    // Renames each present key in the caller's table; keys absent from the table
                    // are still listed by their new names.
                    dt.Columns[key].ColumnName = dic[key];
                }

                arr.Add(dic[key]);
            }
            string[] column = (string[])arr.ToArray(typeof(string));
            // Keeps only the listed columns, in dictionary order, and with true drops duplicate
            // rows. Every value must name a column after the renaming, or ToTable throws.
            dt = dt.DefaultView.ToTable(true, column);

            // Goes through ToExcel, so any column layout sent in the request is applied on top of
            // this renaming.
            ToExcel(dt, FileName);
        }
    }


}
