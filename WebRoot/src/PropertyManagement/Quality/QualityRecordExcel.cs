/*
 * Exports quality-check records to Excel after reshaping them into a fixed set of string columns
 * with Chinese headers. ToQualityRecordExcel chooses the export route by row count.
 * QualityRecordFormatData supplies three parallel arrays of headers, source columns and formats.
 * GetQualityRecordTable then builds the new table row by row, using GetDataRow and GetFormat from
 * the base Excel class for plain columns.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using System.Data;
using System.Data.SqlClient;

using System.IO.Compression;

using BelleRia.Base;
using DevExpress.Web.ASPxGridView;
using BelleRia.Tools;
using DevExpress.Web.ASPxGridView.Export;

namespace WebRoot.PropertyManagement.Quality
{
    public class QualityRecordExcel : BelleRia.Tools.Excel
    {
        /// <summary>
        /// 将质量管理检查表导出Excel
        /// </summary>
        public void ToQualityRecordExcel(HtmlForm Cons, DataTable dt, string FileName)
        {
            // Above 600 rows the base class's ToExcelFast is used; otherwise a DevExpress grid is
            // built and exported. For example, 601 rows take the fast route and 600 rows take the
            // grid.
            if (dt.Rows.Count > 600)
            {
                base.ToExcelFast(Cons, QualityRecordFormatData(dt), FileName);
            }
            else
            {
                ASPxGridView ConsGrid = new ASPxGridView();
                // FileName is both the grid ID and the exporter's GridViewID, which is how the
                // exporter finds the grid; both controls are added to the form before the export.
                ConsGrid.ID = FileName;
                ConsGrid.DataSource = QualityRecordFormatData(dt);
                ConsGrid.DataBind();

                Cons.Controls.Add(ConsGrid);

                ASPxGridViewExporter ConsGridExporter = new ASPxGridViewExporter();
                ConsGridExporter.GridViewID = FileName;
                Cons.Controls.Add(ConsGridExporter);

                DevExpress.XtraPrinting.XlsExportOptions options = new DevExpress.XtraPrinting.XlsExportOptions();
                options.SheetName = FileName.Replace("-", "").Trim();
                ConsGridExporter.WriteXlsToResponse(FileName, options);
            }
        }

        /// <summary>
        /// 格式化处理质量管理检查表数据
        /// </summary>
        public DataTable QualityRecordFormatData(DataTable dt)
        {
            // The three arrays are read by index, so entry i of each describes one output column.
            // All formats are empty, so plain columns are copied through GetDataRow.
            string[] colums = new string[] { "#", "受检部门", "检查评分表", "偏差范围", "计划检查人", "检查人", "检查状态", "检查日期", "评分总分", "换算得分", "流程状态" };
            string[] values = new string[] { "ID", "DepartmentAncestorName", "QualityCheckStandardName", "CycErrDate", "SchduleCheckUserName", "CheckUserName", "CheckState", "CheckDate", "TotalScore", "CheckSumScore", "RevisePlanStatus" };
            string[] formats = new string[] { "", "", "", ""
                                                    , "", ""                        
                                                    , "", ""
                                                    , "", "", ""};

            // With the arrays above this check never holds, so the table is always rebuilt.
            if (colums.Length == 1 && string.IsNullOrEmpty(colums[0])) return dt;
            else return GetQualityRecordTable(dt, colums, values, formats);
        }

        /// <summary>
        /// 根据列数组、数据源数组、格式化字符串数组过滤数据源
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="Columns">列数组</param>
        /// <param name="Values">数据源列名数组</param>
        /// <param name="Formats">格式化字符串数组</param>
        public DataTable GetQualityRecordTable(DataTable dt, string[] Columns, string[] Values, string[] Formats)
        {
            DataTable table = new DataTable();
            string column;
            for (int i = 0; i < Columns.Length; i++)
            {
                column = Columns[i];
                // Empty headers get no column and are skipped again in the row loop, which keeps
                // the output columns aligned with their array entries.
                if (!string.IsNullOrEmpty(column))
                    table.Columns.Add(new DataColumn(column, System.Type.GetType("System.String")));
            }
            
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = table.NewRow();
                for (int j = 0; j < Columns.Length; j++)
                {
                    column = Columns[j];
                    string value = Values[j];
                    string format = Formats[j];
                    if (!string.IsNullOrEmpty(column))
                    {
                        switch (column)
                        {
                            // Each of the three index headers gets the 1-based row number; for
                            // example, the third source row gets 3.
                            case "序":
                            case "#":
                            case "序号":
                                dr[column] = i + 1;
                                break;
                            case "偏差范围":
                                // The deviation-range column joins CycErrBeginDate and
                                // CycErrEndDate as two yyyy-MM-dd values with ~ between them; its
                                // Values entry, CycErrDate, is never read.
                                dr[column] = PublicFuction.CNullToDate(dt.Rows[i]["CycErrBeginDate"], "yyyy-MM-dd") + "~" + PublicFuction.CNullToDate(dt.Rows[i]["CycErrEndDate"], "yyyy-MM-dd");
                                break;
                            case "检查状态":
                                // An IsChecked value of 1 shows the checked text, and any other
                                // value shows the unchecked text.
                                dr[column] = PublicFuction.CNullToInt(dt.Rows[i]["IsChecked"]) == 1 ? "已检查" : "未检查";
                                break;
                            default:
                                // With no format, the value comes from GetDataRow on the named
                                // source column, or is empty when no column is named. With a
                                // format, GetFormat receives the comma-split column names.
                                dr[column] = string.IsNullOrEmpty(format) ? (string.IsNullOrEmpty(value) ? string.Empty : (object)GetDataRow(dt.Rows[i], value)) : GetFormat(format, value.Split(','), dt.Rows[i]);
                                break;
                        }
                    }
                }
                table.Rows.Add(dr);
            }
            return table;
        }
    }
}
