// Stand-in for the DevExpress grid exporter (DevExpress.Web.ASPxGridView.Export; outside product, not available): finds the grid named by GridViewID and writes its bound rows as an .xls workbook (NPOI) to the response.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using DevExpress.XtraPrinting;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace DevExpress.Web.ASPxGridView.Export
{
    public class ASPxGridViewExporter : Control
    {
        /// <summary>ID of the grid to export, found beside this exporter.</summary>
        public string GridViewID { get; set; }

        /// <summary>Writes the grid's rows (header row from the column names) as "fileName.xls" for download, then ends the response.</summary>
        public void WriteXlsToResponse(string fileName, XlsExportOptions options)
        {
            HSSFWorkbook workbook = BuildWorkbook(options);
            HttpResponse response = HttpContext.Current.Response;
            using (MemoryStream ms = new MemoryStream())
            {
                workbook.Write(ms);
                response.Clear();
                response.ContentType = "application/vnd.ms-excel";
                response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(fileName + ".xls"));
                response.BinaryWrite(ms.ToArray());
            }
            response.End();
        }

        private HSSFWorkbook BuildWorkbook(XlsExportOptions options)
        {
            ASPxGridView grid = FindGrid();
            if (grid == null)
                throw new InvalidOperationException("Grid '" + GridViewID + "' not found.");

            DataTable table = ToTable(grid.DataSource);
            HSSFWorkbook workbook = new HSSFWorkbook();
            string sheetName = options == null || string.IsNullOrEmpty(options.SheetName) ? "Sheet1" : options.SheetName;
            ISheet sheet = workbook.CreateSheet(sheetName);

            IRow head = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
                head.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);

            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    object value = table.Rows[r][c];
                    ICell cell = row.CreateCell(c);
                    if (value == null || value == DBNull.Value)
                        continue;
                    if (value is int || value is long || value is short || value is decimal || value is double || value is float)
                        cell.SetCellValue(Convert.ToDouble(value));
                    else
                        cell.SetCellValue(Convert.ToString(value));
                }
            }
            return workbook;
        }

        private ASPxGridView FindGrid()
        {
            Control container = NamingContainer ?? Parent;
            Control found = container == null ? null : container.FindControl(GridViewID);
            if (found == null && Parent != null)
                found = Parent.FindControl(GridViewID);
            return found as ASPxGridView;
        }

        /// <summary>The bound data as a table: a DataTable, the first table of a DataSet, or a DataView.</summary>
        private static DataTable ToTable(object source)
        {
            if (source is DataTable) return (DataTable)source;
            if (source is DataSet && ((DataSet)source).Tables.Count > 0) return ((DataSet)source).Tables[0];
            if (source is DataView) return ((DataView)source).ToTable();
            return new DataTable();
        }
    }
}
