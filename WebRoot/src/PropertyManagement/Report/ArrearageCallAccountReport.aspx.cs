/*
 * Produces the arrearage call-account statistics workbook from request parameters. Page_Load calls
 * SetReport and shows any exception's message in the report viewer. SetReport runs
 * Charge_Calc_ArrearageCallAccount either once or across the chosen districts, then drops the
 * ObteLix_DbId column. It streams the rows to the response as an Excel 2003 workbook, split into
 * sheets of at most 65535 rows; with no rows it shows the viewer's no-data message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using WebRoot.ExtendControl;
using BelleRia;
using BelleRia.Tools;
using BelleRia.Base;
using AjaxPro;
using ArrayList = System.Collections.ArrayList;
using Microsoft.JScript;

namespace WebRoot.PropertyManagement.Report
{
    public class ArrearageCallAccountReport : BasePage
    {
        protected HtmlForm form1;
        protected ReportViewerControl ReportViewerControl1;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                SetReport();
            }
            catch (Exception ex)
            {
                ReportViewerControl1.SetExceptionMessage(ex.Message);
                return;
            }
        }
        private void SetReport()
        {
            string HouseArray = PublicFuction.CNullToStr(Request["HouseArray"]);
            string Precincts = PublicFuction.CNullToStr(Request["Precincts"]);
            string ChargeItemID = PublicFuction.CNullToStr(Request["ChargeItemID"]);
            string StartDate = PublicFuction.CNullToStr(Request["StartDate"]);
            string EndDate = PublicFuction.CNullToStr(Request["EndDate"]);
            string BeginChargeDate = PublicFuction.CNullToStr(Request["BeginChargeDate"]);
            string EndChargeDate = PublicFuction.CNullToStr(Request["EndChargeDate"]);
            string PaidEndDate = PublicFuction.CNullToStr(Request["PaidEndDate"]);
            string ProNameString = "Charge_Calc_ArrearageCallAccount"; //调用存储过程名称
            ParameterList ProParam = new ParameterList();       //存储过程参数列表
            DataTable UserDatatable = new DataTable();
            DataSet dsUser = new DataSet();
            ReturnCode result = new ReturnCode();

            ProParam.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, ChargeItemID);
            ProParam.addParameter("@StartDate", SqlDbType.VarChar, 0, StartDate);
            ProParam.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);
            // UserID comes from the session and must be present; it is declared as Int but passed
            // as a string.
            ProParam.addParameter("@UserID", SqlDbType.Int, 0, Session["UserID"].ToString());
            ProParam.addParameter("@BeginChargeDate", SqlDbType.VarChar, 0, BeginChargeDate);
            ProParam.addParameter("@EndChargeDate", SqlDbType.VarChar, 0, EndChargeDate);
            ProParam.addParameter("@PaidEndDate", SqlDbType.VarChar, 0, PaidEndDate);
            // A house list other than empty or 0 is sent as @HouseArray and clears Precincts. The
            // single-database call below is then used, and the district filter is ignored.
            if (HouseArray != "" && HouseArray != "0")
            {
                ProParam.addParameter("@HouseArray", SqlDbType.VarChar, 0, HouseArray);
                Precincts = "";
            }

            //执行存储过程
            if (string.IsNullOrEmpty(Precincts))
            {
                // The DataSet call below runs the procedure in the chosen districts' databases. An
                // empty table 0 there is not taken, so UserDatatable stays without columns.
                result = DataSource.RunProc(ProNameString, ProParam, UserDatatable);
            }
            else
            {
                // When table 0 has no rows, the row check below fails and the no-data message is
                // shown.
                result = DataSource.RunProc(ProNameString, ProParam, dsUser, Precincts, 0);
                if (dsUser.Tables[0].Rows.Count > 0)
                {
                    UserDatatable = dsUser.Tables[0];
                }
            }

            // The ObteLix_DbId column is removed when present, so it never reaches the sheet.
            if (UserDatatable != null && UserDatatable.Columns.Contains("ObteLix_DbId"))
            {
                UserDatatable.Columns.Remove(UserDatatable.Columns["ObteLix_DbId"]);
            }
            if (UserDatatable.Rows.Count > 0)
            {
                Aspose.Cells.Workbook wk = new Aspose.Cells.Workbook();


                // The sheet count is the row count divided by 65535 in integer arithmetic, plus 1.
                // For example, 70000 rows give 1 + 1 = 2 sheets, and 1000 rows give 1 sheet.
                int custList = System.Convert.ToInt32(Math.Floor(System.Convert.ToDouble(UserDatatable.Rows.Count / 65535)) + 1);
                for (int w = 1; w <= custList; w++)
                {
                    Aspose.Cells.Worksheet sheet;
                    if (w == 1)
                    {
                        sheet = wk.Worksheets[0];
                    }
                    else
                    {
                        sheet = wk.Worksheets.Add("sheet" + w);
                    }
                    Aspose.Cells.Cells cells = sheet.Cells;
                    // Row 0 of each sheet, across every column of the table, gets a solid gray
                    // fill with white text; this is the row that receives the column names.
                    Aspose.Cells.Style style = cells["A1"].GetStyle();
                    style.Pattern = Aspose.Cells.BackgroundType.Solid;
                    style.ForegroundColor = System.Drawing.Color.Gray;
                    style.BackgroundColor = System.Drawing.Color.Gray;
                    style.Font.Color = System.Drawing.Color.White;
                    for (int j = 0; j < UserDatatable.Columns.Count; j++)
                    {
                        cells[0, j].SetStyle(style);
                    }

                    // Past 65535 rows, each sheet takes its own slice, so with the header each
                    // sheet stays within the 65536-row limit of the .xls format. Sheet w gets rows
                    // (w-1)*65535 up to, but not including, min(w*65535, count). With 70000 rows,
                    // sheet 1 gets rows 0 to 65534 and sheet 2 gets the last 4465.
                    if (UserDatatable.Rows.Count > 65535)
                    {
                        DataTable newTable = new DataTable();
                        newTable = UserDatatable.Clone();

                        int imppageindex = ((w - 1) * 65535);
                        int imppagesize = (((w * 65535) > UserDatatable.Rows.Count) ? UserDatatable.Rows.Count : (w * 65535));
                        for (int sr = imppageindex; sr < imppagesize; sr++)
                        {
                            DataRow dr = UserDatatable.Rows[sr];
                            newTable.ImportRow(dr);
                        }
                        // ImportDataTable with true writes the column names at A1 and the data
                        // below them, and AutoFitColumns then sizes the columns to their content.
                        sheet.Cells.ImportDataTable(newTable,true, "A1");
                        sheet.AutoFitColumns();
                        newTable.Dispose();
                    }
                    else
                    {
                        sheet.Cells.ImportDataTable(UserDatatable, true, "A1");
                        sheet.AutoFitColumns();
                    }
                }

                // The URL-encoded UTF-8 name keeps the Chinese file name intact, and the workbook
                // is written to the current response before the table is disposed.
                wk.Save(System.Web.HttpUtility.UrlEncode("欠费催缴台账统计表", System.Text.Encoding.UTF8) + ".xls", Aspose.Cells.FileFormatType.Excel2003, Aspose.Cells.SaveType.OpenInExcel, System.Web.HttpContext.Current.Response);
                UserDatatable.Dispose();
            }
            else
            {
                ReportViewerControl1.SetNoDataMessage();
            }
        }
    }
}
