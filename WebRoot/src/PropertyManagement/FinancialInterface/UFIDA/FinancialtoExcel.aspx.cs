/*
 * Exports one voucher batch to an Excel 2003 file written straight to the browser. On every
 * request, Page_Load reads the batch id from the query string and calls CreateFile. CreateFile
 * runs Charge_UFIDA_VoucherExport for that batch and the session user, then lays the three result
 * tables into a single worksheet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Tools;
using BelleRia.Base;
using System.CodeDom;
using System.Drawing.Imaging;
using Aspose.Cells;

namespace WebRoot.PropertyManagement.FinancialInterface.UFIDA
{
    public class FinancialtoExcel : BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            long VouchBatchID = PublicFuction.CNullToInt64(Request.QueryString["VouchBatchID"]);
            CreateFile(VouchBatchID);
        }

        public void CreateFile(long VouchBatchID)
        {
            DataSet ResultDataSet = new DataSet();
            ParameterList myParamList = new ParameterList();
            myParamList.addParameter("@VouchBatchID", SqlDbType.BigInt, 0, VouchBatchID);
            // The session must hold UserID, since ToString is called on it directly.
            myParamList.addParameter("@UserID", SqlDbType.VarChar, 10, Session["UserID"].ToString());
            ReturnCode result = DataSource.RunProc("Charge_UFIDA_VoucherExport", myParamList, ResultDataSet);

            Workbook book = new Workbook();
            Worksheet sheet = book.Worksheets[0];
            Cells cells = sheet.Cells;
            // When any table comes back, the code expects at least three tables and a row in each
            // of the first two. Row 0 is left blank, with each column 30 wide; rows 1 and 2 take
            // the first rows of tables 0 and 1; row 3 takes table 2's columns; and table 2's data
            // starts at row 4.
            if (ResultDataSet.Tables.Count > 0)
            {
                DataTable dt1 = ResultDataSet.Tables[0];
                DataTable dt2 = ResultDataSet.Tables[1];
                DataTable dt3 = ResultDataSet.Tables[2];
                DataRow dr1 = dt1.Rows[0];
                DataRow dr2 = dt2.Rows[0];
                for (int n=0;n< dt1.Columns.Count;n++)
                {
                    cells[0, n].PutValue("");
                    cells[0, n].Style.HorizontalAlignment = TextAlignmentType.Center;
                    cells.SetColumnWidth(n, 30);
                    cells[1, n].PutValue(PublicFuction.CNullToStr(dr1[n]));
                    cells[1,n].Style.HorizontalAlignment = TextAlignmentType.Center;
                }
                for (int n = 0; n < dt2.Columns.Count; n++)
                {
                   cells[2, n].PutValue(PublicFuction.CNullToStr(dr2[n]));
                    cells[2, n].Style.HorizontalAlignment = TextAlignmentType.Center;
                }
                for (int n = 0; n < dt3.Columns.Count; n++)
                {
                    cells[3, n].PutValue(PublicFuction.CNullToStr(dt3.Columns[n]));
                    cells[3, n].Style.HorizontalAlignment = TextAlignmentType.Center;
                }
                for (int a = 0; a < dt3.Rows.Count; a++)
                {
                    DataRow tmpRow = dt3.Rows[a];
                    for (int n = 0; n < dt3.Columns.Count; n++)
                    {
                        // Data row a lands on sheet row a+4, below the heading rows; these values
                        // go in as stored, while the heading rows are converted to strings.
                        cells[a+4, n].PutValue(tmpRow[n]);
                        cells[a + 4, n].Style.HorizontalAlignment = TextAlignmentType.Center;
                    }
                }
            }

            // The file name is URL-encoded as UTF-8 so the Chinese name survives the response
            // header, and the workbook is written to the current response to open in Excel.
            book.Save(System.Web.HttpUtility.UrlEncode("凭证Excel", System.Text.Encoding.UTF8) + ".xls", FileFormatType.Excel2003, SaveType.OpenInExcel, HttpContext.Current.Response);
        }
    }
}
