/*
 * Writes a DataTable to an Aspose.Cells workbook and spreads the data rows over as many worksheets
 * as needed, so that each sheet holds at most MaxRows rows counting its heading rows.
 * ExportExcelByRows builds the workbook with BuildByRows and passes it to Export in the legacy
 * .xls format. Each sheet repeats the optional Headers row and the gray title row, then takes the
 * next slice of data rows in their table order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web;
using Aspose.Cells;

namespace BelleRia.Tools
{
    /// <summary>
    /// 按行数分表导出 Excel：按给定的列（标题 -> 数据列名，按加入顺序）导出数据，每个工作表最多 MaxRows 行，
    /// 超出的行写到下一个工作表；Headers 不为空时在列标题上方加一行表头
    /// </summary>
    public partial class Excel
    {
        /// <summary>
        /// 按行数分表导出 .xls 并输出到浏览器（结束请求）
        /// </summary>
        /// <param name="dt">数据</param>
        /// <param name="MaxRows">每个工作表的最多行数（含表头行）</param>
        /// <param name="Columns">列标题 -> 数据列名</param>
        /// <param name="FileName">文件名（不含扩展名）</param>
        /// <param name="Headers">列标题上方的单行表头（空：没有）</param>
        public void ExportExcelByRows(DataTable dt, int MaxRows, Dictionary<string, string> Columns, string FileName, string[] Headers)
        {
            Workbook xTable = BuildByRows(dt, MaxRows, Columns, FileName, Headers);
            Export(xTable, ToHexString(FileName + ".xls"), SaveFormat.Excel97To2003);
        }

        /// <summary>
        /// 按行数分表生成工作簿
        /// </summary>
        public Workbook BuildByRows(DataTable dt, int MaxRows, Dictionary<string, string> Columns, string FileName, string[] Headers)
        {
            bool hasHeaders = Headers != null && Headers.Length > 0;
            // The heading count is one title row, plus one more when Headers has at least one
            // entry.
            int headRows = hasHeaders ? 2 : 1;
            // perSheet is the number of data rows per sheet once the heading rows are taken out.
            // For example, MaxRows 1000 with Headers gives 998, and a MaxRows at or below the
            // heading count still gives 1.
            int perSheet = Math.Max(1, MaxRows - headRows);
            List<string> titles = new List<string>(Columns.Keys);

            Workbook xTable = new Workbook();
            // This is ceiling division: 2500 rows at 998 per sheet give 3 sheets holding 998, 998
            // and 504 rows. An empty table still produces one sheet that carries only the
            // headings.
            int sheetCount = Math.Max(1, (dt.Rows.Count + perSheet - 1) / perSheet);
            for (int s = 0; s < sheetCount; s++)
            {
                // A new Workbook already contains one worksheet, so the first slice reuses it and
                // each later slice appends a sheet.
                Worksheet sheet = s == 0 ? xTable.Worksheets[0] : xTable.Worksheets[xTable.Worksheets.Add()];
                sheet.Name = GetSheetName(FileName, s + 1);
                Cells cells = sheet.Cells;

                // The title style is built on each sheet from that sheet's first cell, and it is
                // applied only to the column title row.
                Aspose.Cells.Style styleTitle = cells[0, 0].GetStyle();
                styleTitle.Pattern = BackgroundType.Solid;
                styleTitle.ForegroundColor = Color.Gray;
                styleTitle.BackgroundColor = Color.Gray;
                styleTitle.Font.Color = Color.White;

                int row = 0;
                if (hasHeaders)
                {
                    // Header texts go one per column starting at column 0, without the title
                    // style, whatever the number of entries in Columns.
                    for (int c = 0; c < Headers.Length; c++)
                        cells[row, c].PutValue(Headers[c]);
                    row++;
                }
                for (int c = 0; c < titles.Count; c++)
                {
                    cells[row, c].PutValue(titles[c]);
                    cells[row, c].SetStyle(styleTitle);
                }
                row++;

                // Sheet s covers data rows s*perSheet up to, but not including, end, while row
                // counts the sheet's own rows below the headings.
                int end = Math.Min(dt.Rows.Count, (s + 1) * perSheet);
                for (int r = s * perSheet; r < end; r++, row++)
                {
                    for (int c = 0; c < titles.Count; c++)
                    {
                        string column = Columns[titles[c]];
                        // A mapped column name that dt lacks writes a null value instead of
                        // throwing.
                        object value = dt.Columns.Contains(column) ? dt.Rows[r][column] : null;
                        // Only when excelTransfer is 1 does a string value beginning with "=" get
                        // a leading apostrophe before it is written.
                        if (excelTransfer == 1 && value is string && ((string)value).StartsWith("="))
                            value = "'" + value;
                        cells[row, c].PutValue(value);
                    }
                }
                // Columns are fitted after the data is written, so the widths reflect both the
                // titles and the values.
                sheet.AutoFitColumns();
            }
            return xTable;
        }
    }
}
