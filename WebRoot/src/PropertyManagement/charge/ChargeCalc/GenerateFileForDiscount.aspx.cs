/*
 * Builds an Excel sheet of receivable charges for discounts and streams it to the client as
 * "ChargeDiscountTemplateFile.xlsx". The request's "condition" value picks one of three
 * ShouldChargeDiscount queries. The page then writes a bold header row of fifteen columns and one
 * sheet row per result row. The discount type name comes from system parameter 30350016: either
 * one fixed name for every row, or a lookup per row through GetDiscountTypeList. AddValidation can
 * attach an in-cell dropdown list to one column of the first sheet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Tools;

using WyglClass.Charge;

using Aspose.Cells;

namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    public partial class GenerateFileForDiscount : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Runs the export on every request, postbacks included, so the response is always the
        /// workbook.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            CreateFileForExport();
        }

        /// <summary>
        /// 导出
        /// </summary>
        public void CreateFileForExport()
        {
            string expressionSql = Request["condition"];

            int templateType = 0;

            // A value of at most 16 characters is read as a single value. A longer value keeps
            // templateType 0 and goes to GetModifyInfo. For example, "25" converts to 25, which is
            // above 0, so it selects type 2; a short value that does not convert to a positive
            // number selects type 1.
            if (expressionSql.Length <= 16)
            {

                if (BelleRia.Base.PublicFuction.CNullToInt(expressionSql) > 0)
                {
                    templateType = 2;
                }
                else
                {
                    templateType = 1;
                }
            }

            DataTable dt = new DataTable();

            //如果是带入账失败信息的
            if (templateType == 2)
            {
                dt = new ShouldChargeDiscount().GetModifyInfoFailDetail(HttpUtility.UrlDecode(expressionSql));
            }
            else if (templateType == 1)
            {
                dt = new ShouldChargeDiscount().GetModifyInfoDetail(HttpUtility.UrlDecode(expressionSql));
            }
            else
            {
                // Each branch URL-decodes the condition before passing it on.
                dt = new ShouldChargeDiscount().GetModifyInfo(HttpUtility.UrlDecode(expressionSql));
            }

            Workbook workbook = new Workbook();
            Cells cells = workbook.Worksheets[0].Cells;


            // style1 centres text, style2 right-aligns it and style3 sets a bold font.
            Style style1 = new Style();
            style1.HorizontalAlignment = TextAlignmentType.Center;


            Style style2 = new Style();
            style2.HorizontalAlignment = TextAlignmentType.Right;

            Style style3 = new Style();
            style3.Font.IsBold = true;

            Style style4 = new Style();
            style4.Number = 2;

            Style style5 = new Style();
            style5.Font.Color = System.Drawing.Color.Red;


            cells["A1"].PutValue("应收款ID");

            cells["B1"].PutValue("房产");
            cells["B1"].SetStyle(style2);

            cells["C1"].PutValue("收费对象");
            cells["C1"].SetStyle(style2);

            cells["D1"].PutValue("收费标准");
            cells["D1"].SetStyle(style2);

            cells["E1"].PutValue("计费周期");
            cells["E1"].SetStyle(style2);

            cells["F1"].PutValue("应收金额");
            cells["F1"].SetStyle(style2);

            cells["G1"].PutValue("减免金额");
            cells["G1"].SetStyle(style2);

            cells["H1"].PutValue("挂账金额");
            cells["H1"].SetStyle(style2);

            cells["I1"].PutValue("实际应收");
            cells["I1"].SetStyle(style1);

            cells["J1"].PutValue("减免类型");
            cells["J1"].SetStyle(style1);

            cells["K1"].PutValue("本次减免金额");
            cells["K1"].SetStyle(style2);

            cells["L1"].PutValue("减免后金额");
            cells["L1"].SetStyle(style1);

            cells["M1"].PutValue("减免结果");
            cells["M1"].SetStyle(style1);

            cells["N1"].PutValue("客户ID");
            cells["N1"].SetStyle(style1);

            cells["O1"].PutValue("收费项目ID");
            cells["O1"].SetStyle(style1);

            // Columns 0 to 14 are the fifteen header cells A1 to O1 written above.
            for (int j = 0; j < 15; j++)
            {
                cells[0, j].SetStyle(style3);
            }

            // These widths are set first, but AutoFitColumns later resizes the columns to fit
            // their content.
            cells.SetColumnWidth(0, 38);
            cells.SetColumnWidth(1, 10);
            cells.SetColumnWidth(2, 15);
            cells.SetColumnWidth(3, 20);
            cells.SetColumnWidth(4, 10);
            cells.SetColumnWidth(5, 10);
            cells.SetColumnWidth(6, 10);
            cells.SetColumnWidth(7, 15);
            cells.SetColumnWidth(8, 25);
            cells.SetColumnWidth(9, 10);
            cells.SetColumnWidth(10, 10);
            cells.SetColumnWidth(11, 10);
            cells.SetColumnWidth(12, 10);
            cells.SetColumnWidth(13, 10);
            cells.SetColumnWidth(14, 10);


            DataTable dtDis = new DataTable();
            // Loaded once here for the type 0 branch, which reads only its first row. That
            // parameter must therefore have at least one row when templateType is 0.
            dtDis = new SystemParamValue().queryParam(30350016);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                // Data row i is written to sheet row i + 1 because row 0 holds the headers.
                cells[i + 1, 0].PutValue(dr["ID"].ToString().CNullToStr());
                cells[i + 1, 1].PutValue(dr["HouseName"].CNullToStr());
                cells[i + 1, 2].PutValue(dr["CustomerName"].CNullToStr());
                cells[i + 1, 3].PutValue(dr["ChargeName"]);
                cells[i + 1, 4].PutValue(dr["CalcDate"]);
                cells[i + 1, 5].PutValue(dr["ChargeSum"].CNullToStr());
                cells[i + 1, 6].PutValue(dr["Discount"].CNullToStr());
                cells[i + 1, 7].PutValue(dr["FrozenChargeSum"].CNullToStr());
                cells[i + 1, 8].PutValue(dr["ActualChargeSum"].CNullToStr());

                // Type 0 rows all get the first parameter name. Types 1 and 2 map each row's own
                // DiscountType code to its name.
                if (templateType == 0)
                    cells[i + 1, 9].PutValue(dtDis.Rows[0]["ParamValueName"].CNullToStr());
                else
                    cells[i + 1, 9].PutValue(GetDiscountTypeList(dt.Rows[i]["DiscountType"].CNullToStr()));

                string priceType = cells[i + 1, 9].StringValue;


                cells[i + 1, 9].PutValue(priceType);
                // Columns K and L start as the text "0" rather than a number.
                cells[i + 1, 10].PutValue("0");
                cells[i + 1, 11].PutValue("0");
                // Only some query results have an ErrorMsg column, so the column is checked first.
                // Without it, the result cell is left empty.
                cells[i + 1, 12].PutValue(!dt.Columns.Contains("ErrorMsg") ? "" : dt.Rows[i]["ErrorMsg"].CNullToStr());


                cells[i + 1, 13].PutValue(dr["CustomerID"].CNullToStr());
                cells[i + 1, 14].PutValue(dr["ChargeItemID"].CNullToStr());
            }

            // Resizes columns after all rows are written, so the widths reflect the data.
            workbook.Worksheets[0].AutoFitColumns();

            BelleRia.Tools.Excel.Export(workbook, "ChargeDiscountTemplateFile.xlsx");
        }

        /// <summary>
        /// 获得减免类型的名称
        /// </summary>
        /// <param name="discountType"></param>
        /// <returns></returns>
        public string GetDiscountTypeList(string discountType)
        {
            // Reloads the parameter table on each call, which means one query per exported row.
            // The loop keeps scanning after a match, so with duplicate codes the last matching
            // name wins. No match, or an empty or null table, returns "".
            string a = "";
            DataTable dtDis = new DataTable();
            dtDis = new SystemParamValue().queryParam(30350016);

            if (dtDis != null && dtDis.Rows.Count > 0)
            {
                for (int i = 0; i < dtDis.Rows.Count; i++)
                {
                    if (dtDis.Rows[i]["ParamValue"].CNullToStr() == discountType)
                    {
                        a = dtDis.Rows[i]["ParamValueName"].CNullToStr();
                    }
                }
            }
            return a.ToString();
        }


        /// <summary>
        /// Adds a list validation with an in-cell dropdown to the first worksheet. The validation
        /// shows a stop-style alert with errorMsg when a value outside the list is entered.
        /// </summary>
        public void AddValidation(Workbook workbook, System.Collections.Generic.List<string> content, string errorMsg, int column)
        {
            ValidationCollection validations = workbook.Worksheets[0].Validations;

            // Add returns the index of the new validation, and that index is used to fetch it.
            Validation validation = validations[validations.Add()];

            validation.Type = ValidationType.List;
            validation.Operator = OperatorType.None;
            validation.InCellDropDown = true;
            // The items are joined with commas into one list formula, so each item becomes one
            // dropdown entry.
            validation.Formula1 = string.Join(",", content);
            validation.ShowError = true;
            validation.AlertStyle = ValidationAlertType.Stop;
            validation.ErrorTitle = "Error";
            validation.ErrorMessage = errorMsg;


            // Rows are zero-based, so 1 to 9999 covers sheet rows 2 to 10000 and leaves the header
            // row unrestricted. Only the given column is affected.
            CellArea area;
            area.StartRow = 1;
            area.EndRow = 9999;
            area.StartColumn = column;
            area.EndColumn = column;
            validation.AreaList.Add(area);
        }
    }
}
